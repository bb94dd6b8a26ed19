namespace ATC4DCS_DIS.DIS7;

/// <summary>
/// Only Other and Amplitude_Angle_Pulse are named. Any other 16-bit value read from the network has
/// no member and falls through to a default branch.
/// </summary>
public enum CombinationModulation : ushort
{
    /// <summary>
    /// Std 1278.1 Enumeration
    /// </summary>
    Other = 0,

    /// <summary>
    /// Amplitude / Angle/ Pulse modulation: AM amplitude, FM and PM Angle; Pulse is do not care - Std 1278.1 Enumeration
    /// (Carrier Modulation values defined in UID 158 )
    /// </summary>
    Amplitude_Angle_Pulse = 1
}
