/*
 * Process-wide logger: getInstance lazily creates the single instance and loads persisted
 * settings, and Log filters each entry by level and stamps it with UTC time. It then writes the
 * entry to the console, to the log file when one is open, and to LogEntryAvailable subscribers.
 * All state is static, so every caller shares one level, one configuration and one writer, and
 * changing LogLevel or LogToFile saves the configuration at once.
 */
namespace ATC4DCS_Common
{
    using System;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    ///   Main Logger class handling the severity level and the callback for GUI display
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Starts at INFORMATION and is replaced by the persisted level once getInstance loads it.
        /// </summary>
        private static LogType _logLevel = LogType.INFORMATION;
        private static LoggerConfiguration _config;
        private static readonly object _lock = new object();

        private static StreamWriter _writer;

        private static Logger _instance = null;

        public LogType LogLevel
        {
            get
            {
                return _logLevel;
            }

            set
            {
                _logLevel = value;
                _config.LogLevel = value;
                _config.Save();
            }
        }

        public bool LogToFile
        {
            get
            {
                return _config.LogToFile;
            }

            set
            {
                _config.LogToFile = value;
                if (value && _writer == null)
                {
                    // This StreamWriter constructor overwrites an existing log.txt rather than
                    // appending to it.
                    _writer = new StreamWriter(_config.LOG_FILENAME);
                }
                _config.Save();
            }
        }

        public event EventHandler<LoggerEventArgs> LogEntryAvailable;

        protected virtual void OnLogEntryAvailable(LoggerEventArgs e)
        {
            try {
                LogEntryAvailable?.Invoke(this, e);
            }
            catch (Exception exception)
            {
                // A throwing subscriber is caught so callers of Log never see it; its message is
                // logged again as ERROR through the same path.
                getInstance().Log(LogType.ERROR, exception.Message);
            }
        }

        public static Logger getInstance()
        {
            if (_instance == null)
            {
                // Assigned before loading because LoggerConfiguration.Load and the catch below
                // both call getInstance().Log; with the field already set, those calls return this
                // instance instead of recursing.
                _instance = new Logger();
                try
                {
                    _config = LoggerConfiguration.Load();
                    _logLevel = _config.LogLevel;
                    if (_config.LogToFile)
                    {
                        _writer = new StreamWriter(_config.LOG_FILENAME);
                    }
                }
                catch (Exception exception)
                {
                    getInstance().Log(LogType.ERROR, "Could not load persisted logger configuration: " + exception.Message);
                }
            }
            return _instance;
        }

        private Logger()
        {

        }

        /// Base method allowing access to the logger, checks the severity level
        /// of the log entry and sends a CB to the GUI with the formatted string
        public void Log(LogType type, string message)
        {
            var timestamp = DateTime.UtcNow;
            string output;
            // At DEBUG every type passes, and frame 1 of the stack trace is the method that called
            // Log, whose type, name and line go into the entry.
            if (_logLevel == LogType.DEBUG)
            {
                StackTrace stackTrace = new StackTrace(true);
                output = string.Format("{0}: [{1}] {2}{3}{4}{5} line {6} : {7}", timestamp.ToString("yyyy/MM/dd HH:mm:ss.fff"), type.ToString(), stackTrace.GetFrame(1).GetMethod().DeclaringType, ":", stackTrace.GetFrame(1).GetMethod().Name, ": ", stackTrace.GetFrame(1).GetFileLineNumber(), message);
            }
            else
            {
                // Lower values are more severe: with the level at WARNING (1), ERROR (0) and
                // ALWAYS (-1) are written, while INFORMATION (2) returns here.
                if (type <= _logLevel)
                {
                    output = string.Format("{0}: [{1}] {2}", timestamp.ToString("yyyy/MM/dd HH:mm:ss.fff"), type.ToString(), message);
                }
                else
                {
                    return;
                }
            }
            Console.WriteLine(output);
            if(_writer != null)
            {
                // Only the file write and flush are serialized; console output and the event run
                // outside the lock.
                lock (_lock)
                {
                    _writer.WriteLine(output);
                    _writer.Flush();
                }
            }
            OnLogEntryAvailable(new LoggerEventArgs(output));
        }
    }
}
