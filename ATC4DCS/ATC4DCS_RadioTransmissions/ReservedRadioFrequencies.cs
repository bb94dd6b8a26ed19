namespace ATC4DCS_RadioTransmissions;

public static class ReservedRadioFrequencies
{
    /// <summary>
    /// Values 0, 1 and 2 are reserved markers and never real frequencies, so real frequencies must
    /// avoid them.
    /// </summary>
    public const ulong NO_FREQUENCY = 0; // Not actual frequency - for comms with communications server
    public const ulong FREQUENCY_ALL = 1; // Not actual frequency - receive all communication messages
    public const ulong IFF_INTERROGATION = 960000000; // 960Mhz
    public const ulong IFF_RESPONSE = 1090000000; // 1090Mhz
    public const ulong INTERCOM = 2UL; // Not actual frequency - simulates "virtual" radio for naval, armor and air unit
}
