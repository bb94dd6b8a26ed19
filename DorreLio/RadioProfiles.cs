using ATC4DCS_Common;
using System.Reflection;
using System.Text.Json;

namespace DorreLio
{
    /// <summary>
    /// Class-wrapper for RadioProfile objects.
    /// This class constructs JSON-based complete radio profile with all the option selection the user configured
    /// </summary>
    internal class RadioProfiles : Dictionary<string, RadioProfile>
    {
        /// <summary>
        /// Resolves to Documents\Seldezo\ plus the entry assembly's simple name, which is the text
        /// before the first comma of its full name.
        /// </summary>
        public static string DATA_DIRECTORY = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\Seldezo\\" + Assembly.GetEntryAssembly().FullName.Split(',')[0];
        public const string PROFILES_FILENAME = "\\RadioProfiles.cfg";

        /// <summary>
        /// Performs the serialization of the RadioProfiles to a JSON-based file in the specified path
        /// </summary>
        public void Save()
        {
            // IncludeFields is required because RadioProfile.RadioConfigurations is a field.
            // WriteAllText does not create the directory, so it is created first.
            Directory.CreateDirectory(RadioProfiles.DATA_DIRECTORY);
            File.WriteAllText(RadioProfiles.DATA_DIRECTORY + RadioProfiles.PROFILES_FILENAME, JsonSerializer.Serialize(this, new JsonSerializerOptions() { WriteIndented = true, IncludeFields = true }));
        }

        /// <summary>
        /// Performs the deserialization of the JSON-based file with the existing radio profiles.
        /// This method outputs a nes RadioProfiles instance, with the deserialized values from file.
        /// This method does not make any checks regarding existing radio names, modulations, RadioSet names, etc from the registry, incase those values make have changed.
        /// If you wish to perform checks, please cast this RadioProfiles Instance to the Dictionary it inherites from, and perform any required checks manually.
        /// </summary>
        /// <returns></returns>
        public static RadioProfiles Load()
        {
            RadioProfiles profiles = null;
            try
            {
                // Only a missing file lands in the catch below. A file that cannot be read or
                // parsed is left as it is, and the exception goes to the caller.
                profiles = JsonSerializer.Deserialize<RadioProfiles>(File.ReadAllText(RadioProfiles.DATA_DIRECTORY + RadioProfiles.PROFILES_FILENAME), new JsonSerializerOptions() { IncludeFields = true });
            }
            catch (Exception ex) when (!File.Exists(RadioProfiles.DATA_DIRECTORY + RadioProfiles.PROFILES_FILENAME))
            {
                //did not find a file. Create a new RadioProfiles config
                try
                {
                    // profiles is assigned before Save, so an empty instance is returned even when
                    // saving fails; the log at the end runs in both cases.
                    profiles = new RadioProfiles();
                    profiles.Save();
                }
                catch (Exception ex2)
                {
                    Logger.getInstance().Log(LogType.INFORMATION, "Could not load an existing radio profiles nor save a new configuration with default values");
                }
                Logger.getInstance().Log(LogType.INFORMATION, "Could not load " + RadioProfiles.DATA_DIRECTORY + RadioProfiles.PROFILES_FILENAME + ". Created and loaded a new file with default values");
            }
            return profiles;
        }
    }
}
