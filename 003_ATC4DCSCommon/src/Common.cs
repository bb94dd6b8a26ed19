namespace ATC4DCS_Common
{
    /// <summary>
    /// Order matters: Logger passes an entry when its type is at or before the current level, so
    /// ERROR always passes and DEBUG passes only at DEBUG.
    /// </summary>
    public enum LogType
    {
        ERROR,
        WARNING,
        INFO,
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
