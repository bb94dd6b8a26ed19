namespace ATC4DCS_Radio
{
    /// <summary>
    /// Enumeration that holds the possible radio types
    /// </summary>
    public enum RadioType
    {
        SimpleRadio,
        SimpleIntercom,
        Intercom,
        AIRrelay,
        UHF_RADIOSET,
        VHF_RADIOSET
    }

    /// <summary>
    /// Mixes band names (UHF, VHF) with modulation names (AM, FM). UNDEFINED covers neither.
    /// </summary>
    public enum FrequencyModulation
    {
        UHF,
        VHF,
        AM,
        FM,
        UNDEFINED
    }

    public enum DuplexMode
    {
        HalfDuplex,
        FullDuplex,
        Intercom
    }

}
