namespace ATC4DCS_Common
{
    using System;
    /// <summary>
    ///   Event for GUI callback
    /// </summary>
    public class LoggerEventArgs : EventArgs
    {
        /// <summary>
        /// Carries one fully formatted line, timestamp and level included.
        /// </summary>
        public LoggerEventArgs(string entry)
        {
            logEntry = entry;
        }

        public string logEntry { get; set; }
    }
}
