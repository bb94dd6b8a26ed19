/*
 * Keeps the receiver's connection settings as indented JSON in a per-application folder under the
 * user's Documents folder. When that file can't be read, Load falls back to built-in defaults and
 * tries to write them out.
 */
namespace ATC4DCS_DCSdataReceiver
{
    using ATC4DCS_Common;

    using System;
    using System.IO;
    using System.Reflection;
    using System.Text.Json;


    /// <summary>
    /// Holds the configuration of the DCS data receiver
    /// </summary>
    public class DCSdataReceiverConfiguration
    {
        private const string CONFIG_FILENAME = "\\DCSdataReceiverConfiguration.cfg";
        /// <summary>
        /// The folder name ends with the entry assembly's simple name, the text before the first
        /// comma of its full name, so each host application keeps its own file. CONFIG_FILENAME
        /// starts with a backslash so the two parts join by plain concatenation.
        /// </summary>
        private static string DATA_DIRECTORY = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) +
                                               "\\Seldezo" + "\\" + Assembly.GetEntryAssembly().FullName.Split(',')[0];

        public string CommunicationServerIP
        {
            get;
            set;
        }

        public string CommunicationServerPort
        {
            get;
            set;
        }

        public string DCSclientIP
        {
            get;
            set;
        } = "127.0.0.1";

        /// <summary>
        /// These defaults are what Load writes when no file exists, and doWork binds to them unless
        /// the receiver was given a non-zero port.
        /// </summary>
        public int DCSclientPort
        {
            get;
            set;
        } = 60001;

        /// <summary>
        /// Initializes a new instance of this class
        /// </summary>
        public DCSdataReceiverConfiguration()
        {
            
        }

        public void Save()
        {
            // File.WriteAllText creates no folders, so the directory must exist first; an existing
            // file is overwritten.
            if (!Directory.Exists(DATA_DIRECTORY))
            {
                Directory.CreateDirectory(DATA_DIRECTORY);
            }

            File.WriteAllText(DATA_DIRECTORY + CONFIG_FILENAME, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static DCSdataReceiverConfiguration Load()
        {
            DCSdataReceiverConfiguration configuration = null;
            try
            {
                configuration = JsonSerializer.Deserialize<DCSdataReceiverConfiguration>(File.ReadAllText(DATA_DIRECTORY + CONFIG_FILENAME));
            }
            catch (Exception ex)
            {
                // Any read or parse failure lands here; even if saving fails, the unsaved defaults
                // are returned.
                try
                {
                    configuration = new DCSdataReceiverConfiguration();
                    configuration.Save();
                }
                catch (Exception ex2)
                {
                    Logger.getInstance().Log(LogType.WARNING, "Could not load an existing configuration nor save a new configuration with default values");
                }

                Logger.getInstance().Log(LogType.WARNING, "Could not load " + DATA_DIRECTORY + CONFIG_FILENAME + ". Created and loaded a new file with default values");
            }

            return configuration;
        }
    }
}
