/*
 * Holds the application's DIS identifiers and its audio, device and window settings, and stores
 * them as indented JSON in the same Documents\Seldezo folder as the server list. Load deserializes
 * that file through the parameterless constructor, so the property initializers supply defaults
 * for any value the file omits. If reading or parsing fails, Load returns an all-default instance
 * and tries to save it.
 */
using ATC4DCS_DIS.DIS7;
using System;
using System.IO;
using System.Security.Permissions;
using System.Text.Json;

namespace DorreLio
{
    public class DorreLioConfiguration
    {
        private const string CONFIG_FILENAME = "\\DorreLioConfiguration.cfg";
        
        /// <summary>
        /// Backing fields for the two HBT properties. Serialization here covers public properties
        /// only, so these values are written and read through those properties, not directly.
        /// </summary>
        private int _HBT_PDU_TRANSMITTER = 2;
        private int _HBT_STATIONARY = 60;
        private static string DATA_DIRECTORY = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\Seldezo\\" + System.Reflection.Assembly.GetEntryAssembly().FullName.Split(',')[0];

        /// <summary>
        /// Creates the folder on first use, then overwrites the whole file with the current
        /// property values.
        /// </summary>
        public void Save() 
        {
            if (!Directory.Exists(DATA_DIRECTORY))
            {
                Directory.CreateDirectory(DATA_DIRECTORY);
            }

            File.WriteAllText(DATA_DIRECTORY + CONFIG_FILENAME, 
                JsonSerializer.Serialize(this, 
                    new JsonSerializerOptions() { WriteIndented = true }));            
        }

        public static DorreLioConfiguration Load()
        {
            DorreLioConfiguration ret = null;
            try
            {
                // A missing file, an unreadable file or malformed JSON all throw here and fall
                // through to the default-creating branch below.
                ret = JsonSerializer.Deserialize<DorreLioConfiguration>(File.ReadAllText(DATA_DIRECTORY + CONFIG_FILENAME));
            }
            catch (System.Exception)
            {
                try
                {
                    // ret is assigned before saving, so even if Save throws, the caller still
                    // receives this default instance.
                    ret = new DorreLioConfiguration();
                    ret.Save();
                }
				catch (System.Exception)
				{
                    ATC4DCS_Common.Logger.getInstance().Log(ATC4DCS_Common.LogType.WARNING, "Could not load an existing configuration nor save a new configuration with default values");
                }
                // Logged after the inner try in every fallback, even when the inner save failed
                // and the first warning was already written.
                ATC4DCS_Common.Logger.getInstance().Log(ATC4DCS_Common.LogType.WARNING, "Could not load " + DATA_DIRECTORY + CONFIG_FILENAME + ". Created and loaded a new file with default values");
            }
            return ret;
        }

        //DIS settings
        public bool DISenabled { get; set; } = false;
        public Country Country { get; set; } = Country.Switzerland;
        public ushort SiteID { get; set; } = 1;
        public ushort ApplicationID { get; set; } = 13;
        public ushort EntityID { get; set; } = 1;
        public byte RadioNumber { get; set; } = 1;
        public byte ExerciseID { get; set; } = 1;
        public int HBT_PDU_TRANSMITTER
        {
            get
            {
                return _HBT_PDU_TRANSMITTER;
            }
            set
            {
                _HBT_PDU_TRANSMITTER = value;
            }
        }
        public int HBT_STATIONARY
        {
            get
            {
                return _HBT_STATIONARY;
            }
            set
            {
                _HBT_STATIONARY = value;
            }
        }

        //other config
        public string SelectedProfile { get; set; } = "";
        public string SelectedMicrophone { get; set; } = "";
        public string SelectedSpeaker { get; set; } = "";
        public int AudioOutputLatency { get; set; } = 100;
        public bool RecordAudio { get; set; }
        public float InputGain { get; set; } = 1.0f;
        public float OutputGain { get; set; } = 1.0f;
        public float VOXthreshold { get; set; } = 0.20f;
        public int VOXstopDelay { get; set; } = 500;
        public string CustomDCSinstallPath { get; set; } = "";
        public string SelectedCommunicationServer { get; set; } = "";

        public int WindowWidth { get; set; }
        public int WindowHeight { get; set; }
        public int SelectedTab { get; set; }
        public int WindowXPosition { get; set; }
        public int WindowYPosition { get; set; }

    }
}
