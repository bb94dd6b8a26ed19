/*
 * Turns aircraft type strings reported by DCS into a small enum of known airframes, falling back
 * to UNKNOWN for anything unlisted.
 */
namespace ATC4DCS_Common
{
    public enum AircraftTypeDesignator
    {
        F16,
        F35,
        H64,
        H47,
        FA18C,
        /// <summary>
        /// Pinned at 9999 so it stays clear of the implicit values 0 to 4 above and of any airframe
        /// appended after FA18C.
        /// </summary>
        UNKNOWN = 9999
    };

    public static class AircraftTypeDesignatorTools
    {
        public const string DCS_F_16C_50 = "F-16C_50";
        public const string DCS_FA_18C = "FA_18C";
        public const string DCS_AH_64D_BLK_II = "AH-64D_BLK_II";
        public const string DCS_CH_47Fbl1 = "CH-47Fbl1";
        public const string DCS_F_35 = "F-35 under construction";

        /// <summary>
        /// Matching is exact and case-sensitive: "F-16C_50" gives F16, but "f-16c_50", an empty
        /// string or null all fall to UNKNOWN.
        /// </summary>
        public static AircraftTypeDesignator fromDCStypeString(string value)
        {
            switch (value)
            {
                case DCS_F_16C_50:
                    return AircraftTypeDesignator.F16;
                case DCS_FA_18C:
                    return AircraftTypeDesignator.FA18C;
                case DCS_AH_64D_BLK_II:
                    return AircraftTypeDesignator.H64;
                case DCS_CH_47Fbl1:
                    return AircraftTypeDesignator.H47;
                case DCS_F_35:
                    return AircraftTypeDesignator.F35;
                default: return AircraftTypeDesignator.UNKNOWN;
            }
        }
    }
}
