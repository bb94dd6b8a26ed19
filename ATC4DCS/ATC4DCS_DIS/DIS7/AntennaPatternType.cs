namespace ATC4DCS_DIS.DIS7;

/// <summary>
/// Value 3 is not defined, so a received 3 casts to an unnamed member. Code that relies on
/// Enum.IsDefined will reject it.
/// </summary>
public enum AntennaPatternType : ushort
{
    /// <summary>
    /// Kugelförmige Strahlung
    /// Isotropic - Spherical Radiation Pattern (356) - Std 1278.1 Enumeration
    /// </summary>
    Isotropic_SphericalRadiationPattern_356 = 0,

    /// <summary>
    /// Beam - Std 1278.1 Enumeration
    /// </summary>
    Beam = 1,

    /// <summary>
    /// Sphericalharmonic-deprecated(*) - Std 1278.1 Enumeration
    /// (*/) deprecated - disapproved, no longer supported, use UID 163 instead
    /// </summary>
    Sphericalharmonic_deprecated_ = 2,

    /// <summary>
    /// Radiation pattern is coincident with the volume that contains a transmitter and its antenna (288)
    /// Transmitter Radiation Volume - Std 1278.1 Enumeration
    /// </summary>
    TransmitterRadiationVolume = 4,

    /// <summary>
    /// Irregular Radiation pattern, anterior to the source, truncated by the source volume as above.
    /// Beam and Transmitter Radiation Volume - Std 1278.1 Enumeration
    /// </summary>
    BeamandTransmitterRadiationVolume = 5,

    /// <summary>
    /// Erweiterung für Omnidirektionale, toroidale Strahlung
    /// Omnidirectional - Toroidal Radiation Pattern (322) - Std 1278.1 Enumeration
    /// </summary>
    Omnidirectional_ToroidalRadiationPattern_ = 6
}
