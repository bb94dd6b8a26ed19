/*
 * Persists the logger's settings as indented JSON in LoggerConfiguration.cfg inside a
 * per-application folder under the user's Documents. Save serializes the public properties:
 * LogLevel as its number, LogToFile, and the read-only LOG_FILENAME. Load reads them back, and
 * when the file is missing or unreadable it falls back to a default instance that it tries to
 * save.
 */
namespace ATC4DCS_Common
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Text.Json;

    /// <summary>
    ///   Persisted logger settings
    /// </summary>

    public class LoggerConfiguration
    {
        /// <summary>
        /// The leading backslash lets it be appended straight onto DATA_DIRECTORY.
        /// </summary>
        private const string CONFIG_FILENAME = @"\LoggerConfiguration.cfg";
        /// <summary>
        /// The folder is named after the entry assembly, so each application sharing this library
        /// keeps its own settings and log, e.g. Documents\Seldezo\&lt;AppName&gt;.
        /// </summary>
        private static string DATA_DIRECTORY = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\Aerosimics\" + Assembly.GetEntryAssembly().FullName.Split(',')[0];

        public string LOG_FILENAME
        {
            get
            {
                // Split(',')[0] keeps only the simple name from an assembly full name of the form
                // "Name, Version=..., Culture=...", giving the same folder as DATA_DIRECTORY plus
                // log.txt.
                return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\Aerosimics\" + Assembly.GetEntryAssembly().FullName.Split(',')[0] + @"\log.txt";
            }
        }

        private LogType _logLevel = LogType.INFORMATION;

        /// <summary>
        /// Static, so every instance shares this flag and deserializing a file sets it for all of
        /// them.
        /// </summary>
        private static bool _logToFile = true;

        public bool LogToFile
        {
            get
            {
                return _logToFile;
            }

            set
            {
                _logToFile = value;
            }
        }

        public void Save()
        {
            // File.WriteAllText does not create folders, so the directory must exist first.
            if (!Directory.Exists(DATA_DIRECTORY))
            {
                Directory.CreateDirectory(DATA_DIRECTORY);
            }
            var options = new JsonSerializerOptions { WriteIndented = true };
            var json = JsonSerializer.Serialize(this, options);
            File.WriteAllText(DATA_DIRECTORY + CONFIG_FILENAME, json);
        }

        public static LoggerConfiguration Load()
        {
            LoggerConfiguration result = null;
            try
            {
                // A missing file, an IO error or malformed JSON all land in the catch below.
                var json = File.ReadAllText(DATA_DIRECTORY + CONFIG_FILENAME);
                result = JsonSerializer.Deserialize<LoggerConfiguration>(json);
            }
            catch (Exception)
            {
                try
                {
                    result = new LoggerConfiguration();
                    result.Save();
                }
                catch (Exception)
                {
                    // When reached from Logger.getInstance, the instance already exists but has no
                    // configuration or writer yet, so these warnings go only to the console and
                    // subscribers.
                    Logger.getInstance().Log(LogType.WARNING, "Could not load an existing configuration nor save a new configuration with default values");
                }
                Logger.getInstance().Log(LogType.WARNING, "Could not load " + DATA_DIRECTORY + CONFIG_FILENAME + ". Created and loaded a new file with default values");
            }
            return result;
        }

        public LogType LogLevel
        {
            get
            {
                return _logLevel;
            }

            set
            {
                _logLevel = value;
            }
        }
    }
}
