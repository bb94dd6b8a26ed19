namespace ATC4DCS_DIS.DIS7;

/// <summary>
/// Values are carried as 16-bit codes, so each member's number must stay fixed. Several names share
/// one number, so converting a value back to text may yield either alias.
/// </summary>
public enum AmplitudeModulation : ushort
{
    /// <summary>
    /// Other - Std 1278.1 Enumeration
    /// </summary>
    Other = 0,

    /// <summary>
    /// AFSK (Audio Frequency Shift Keying) - Std 1278.1 Enumeration
    /// </summary>
    AFSK_AudioFrequencyShiftKeying_ = 1,

    /// <summary>
    /// AM (Amplitude Modulation) - Std 1278.1 Enumeration
    /// (AM und FM "CARRIER MODULATION"-Werte definiert in UID 158)
    /// </summary>
    AM_AmplitudeModulation_ = 2,

    /// <summary>
    /// CW (Continuous Wave Modulation); 
    /// Modulation is interpreted as Amplitude. CW is a form of modulation that starts and stops the 
    /// transmitted carrier (typically RF) at predefined times to represent, most often, Morse code.
    /// (CW und LSB "CARRIER MODULATION"-Werte definiert in UID 356) - Std 1278.1 Enumeration
    /// </summary>
    CW_ContinuousWaveModulation_ = 3,

    /// <summary>
    /// DSB (Double Sideband) - Std 1278.1 Enumeration
    /// </summary>
    DSB_DoubleSideband_ = 4,

    /// <summary>
    /// ISB (Independent Sideband) - Std 1278.1 Enumeration
    /// </summary>
    ISB_IndependentSideband_ = 5,

    /// <summary>
    /// LSB (Single Band Suppressed Carrier - Lower Sideband Mode) - Std 1278.1 Enumeration
    /// (CW und LSB "CARRIER MODULATION"-Werte definiert in UID 356)
    /// </summary>
    LSB_SingleBandSuppressedCarrier = 6,

    /// <summary>
    /// Alias of LSB_SingleBandSuppressedCarrier with the same value 6, so both names compare equal
    /// and switch statements cannot list both.
    /// </summary>
    LowerSidebandMode_ = 6,

    /// <summary>
    /// SSB Full (Single Sideband, Full Carrier) 1 - Std 1278.1 Enumeration
    /// </summary>
    SSB_Full_SingleSidebandFullCarrier_ = 7,

    /// <summary>
    /// SSB Reduc (Single Band Reduced Carrier) 2 - Std 1278.1 Enumeration
    /// </summary>
    SSB_Reduc_SingleBandReducedCarrier_ = 8,

    /// <summary>
    /// USB (Single Band Suppressed Carrier - Upper Sideband Mode) - Std 1278.1 Enumeration
    /// </summary>
    USB_SingleBandSuppressedCarrier = 9,

    /// <summary>
    /// Alias of USB_SingleBandSuppressedCarrier with the same value 9, so a switch may list only
    /// one of the two names.
    /// </summary>
    UpperSidebandMode_ = 9,

    /// <summary>
    /// VSB (Vestigial Sideband) - Std 1278.1 Enumeration
    /// </summary>
    VSB_VestigialSideband_ = 10
}
