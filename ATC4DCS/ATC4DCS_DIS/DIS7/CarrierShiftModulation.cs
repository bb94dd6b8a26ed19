namespace ATC4DCS_DIS.DIS7;

/// <summary>
/// Only Other is defined. Any other received value still casts to this type without error but has
/// no name.
/// </summary>
public enum CarrierShiftModulation : ushort
{
    /// <summary>
    /// StdDIS_Other - Std 1278.1 Enumeration
    /// </summary>
    Other = 0
}
