namespace ATC4DCS_DIS.DIS7;

/// <summary>
/// Despite its name, this list holds the angle modulation codes (FM, FSK, PM, MSK). Its values
/// overlap those of AmplitudeModulation, so a raw number means nothing without knowing which list
/// it belongs to.
/// </summary>
public enum AmplitudeModulationUID158 : ushort
{
    /// <summary>
    /// Other - Std 1278.1 Enumeration
    /// </summary>
    Other = 0,

    /// <summary>
    /// FM (Frequency Modulation) - Std 1278.1 Enumeration
    /// (AM und FM "CARRIER MODULATION"-Werte definiert in UID 158)
    /// </summary>
    FM_FrequencyModulation_ = 1,

    /// <summary>
    /// FSK (Frequency Shift Keying) - Std 1278.1 Enumeration
    /// </summary>
    FSK_FrequencyShiftKeying_ = 2,

    /// <summary>
    /// PM (Phase Modulation) - Std 1278.1 Enumeration
    /// </summary>
    PM_PhaseModulation_ = 3,

    /// <summary>
    /// MSK (Minimum Shift Keying) - Std 1278.1 Enumeration
    /// </summary>
    MSK_MinimumShiftKeying_ = 4
}
