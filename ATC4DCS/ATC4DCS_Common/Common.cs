namespace ATC4DCS_Common
{
    /// <summary>
    /// Order matters: Logger passes an entry when its type is at or before the current level, so
    /// ALWAYS always passes, ERROR passes at every level but ALWAYS and DEBUG passes only at
    /// DEBUG. The numbers are stored in LoggerConfiguration.cfg, so ALWAYS sits before ERROR as -1.
    /// </summary>
    public enum LogType
    {
        ALWAYS = -1,
        ERROR,
        WARNING,
        INFORMATION,
        INFO_DETAILED,
        DEBUG
    }
    public static class Common
    {
        /// <summary>
        /// Display name for the application.
        /// </summary>
        public const string APPLICATION_NAME = "ATC 4 DCS - Communication Server";
    }
}
