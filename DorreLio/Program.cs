/*
 * Starts the WinForms application after making sure a saved profile set holds a default radio
 * profile for each of five names. Main first calls CreateRadioProfiles, which loads the existing
 * set if its file is present, adds any missing default built by the create…profile factories, and
 * saves the set back. Only then is the application configured and the Main form run. Each factory
 * builds a RadioProfile, fills its RadioConfigurations keyed by each radio's RadioType string,
 * logs the creation and returns the profile. Failures while loading, building or saving are logged
 * and do not stop startup.
 */
using ATC4DCS_Common;
using ATC4DCS_DCSdataReceiver;
using ATC4DCS_DIS;
using ATC4DCS_Radio;
using ATC4DCS_RadioTransmissions;

namespace DorreLio
{
	static class Program
	{
		/// <summary>
		///  The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
            // Profiles are prepared before any UI exists. CreateRadioProfiles catches its own
            // exceptions, so an unreadable or unwritable profile file only produces an error log
            // entry and the form still opens.
            CreateRadioProfiles();
            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            ApplicationConfiguration.Initialize();
			// Blocks on the message loop until the Main form closes.
			Application.Run(new Main());
		}

        /// <summary>
        /// Merges the defaults into the saved profiles without overwriting them. A profile already
        /// present under one of the five names keeps its saved radios, so changes to these
        /// factories reach only files that lack that name.
        /// </summary>
        private static void CreateRadioProfiles()
        {
            try
            {
                // Starts from an empty set, so when no file exists yet, every default below is
                // added and the first Save creates the file.
                RadioProfiles profiles = new RadioProfiles();
                // The path is the two constants joined directly, with no separator inserted
                // between them.
                if (File.Exists(RadioProfiles.DATA_DIRECTORY + RadioProfiles.PROFILES_FILENAME))
                {
                    Logger.getInstance().Log(LogType.INFORMATION, "Loading radio profiles...");
                    profiles = RadioProfiles.Load();

                }
                else
                {
                    Logger.getInstance().Log(LogType.INFORMATION, "Creating radios profiles...");
                }

                // The key tested here must equal the Name assigned by the matching factory,
                // because the profile is stored under profile.Name rather than under this literal.
                if (!profiles.ContainsKey("F-16C_50"))
                {
                    Logger.getInstance().Log(LogType.INFORMATION,"Adding profile for F-16C_50");

                    var profile = createF_16C_50_profile();
                    profiles.Add(profile.Name, profile);
                }

                if (!profiles.ContainsKey("AH-64D_BLK_II"))
                {
                    Logger.getInstance().Log(LogType.INFORMATION, "Adding profile for AH-64D_BLK_II");

                    var profile = createAH_64D_profile();
                    profiles.Add(profile.Name, profile);
                }

                if (!profiles.ContainsKey("CH-47Fbl1"))
                {
                    Logger.getInstance().Log(LogType.INFORMATION, "Adding profile for CH-47Fbl1");

                    var profile = createCH_47Fbl1_profile();
                    profiles.Add(profile.Name, profile);
                }

                if (!profiles.ContainsKey("Controller"))
                {

                    Logger.getInstance().Log(LogType.INFORMATION, "Adding profile for a Generic Controller");

                    var profile = createControllerProfile();
                    profiles.Add(profile.Name, profile);
                }

                if (!profiles.ContainsKey("FA_18C"))
                {
                    Logger.getInstance().Log(LogType.INFORMATION, "Adding profile for FA_18C");

                    var profile = createFA_18C_profile();
                    profiles.Add(profile.Name, profile);
                }

                // Runs even when nothing was added, so the loaded set is rewritten on every start.
                profiles.Save();
                Logger.getInstance().Log(LogType.INFORMATION,"Profiles created.");
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack trace. If the exception occurs before
                // Save, profiles added to the in-memory set so far are not written.
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Builds two radios: 305 × 1,000,000 = 305,000,000 with AM and AudioBalance -1, and
        /// 120,000,000 with FM and AudioBalance 1. These balances are the two ends of the range
        /// RadioConfiguration accepts.
        /// </summary>
        private static RadioProfile createFA_18C_profile()
        {
            RadioConfiguration comm1 = new RadioConfiguration() { RadioType = "AN/ARC‑210 RT-1556 (VHF/UHF)", AudioBalance = -1f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 305 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.AmplitudeModulation };
            RadioConfiguration comm2 = new RadioConfiguration() { RadioType = "AN/ARC-210 RT-1556 (VHF/UHF)", AudioBalance = 1f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 120 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.FrequencyModulation };
            RadioProfile fa_18cProfile = new RadioProfile() { Name = "FA_18C" };

            // Entries are keyed by RadioType, so two radios in one profile need different
            // RadioType strings.
            fa_18cProfile.RadioConfigurations.Add(comm1.RadioType, comm1);
            fa_18cProfile.RadioConfigurations.Add(comm2.RadioType, comm2);

            Logger.getInstance().Log(LogType.INFORMATION, "Created profile for " + fa_18cProfile.Name);

            return fa_18cProfile;
        }

        /// <summary>
        /// This is the only default profile marked IsCustomProfile, and it holds a single
        /// IsCustomRadio radio with a callsign set. TxPower and ModulationDetail are not assigned,
        /// so the radio keeps RadioConfiguration's defaults of 50 and AmplitudeModulation. Its
        /// Frequency is 100 × 1,000,000 = 100,000,000.
        /// </summary>
        private static RadioProfile createControllerProfile()
        {
            RadioProfile profile = new RadioProfile() { Name = "Controller" , IsCustomProfile = true};
            RadioConfiguration radio = new RadioConfiguration() { RadioType = "Simple Radio", AudioBalance = 0f, Callsign = "Example Tower", IsCustomRadio = true, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 100 * 1_000_000 };
            profile.RadioConfigurations.Add(radio.RadioType, radio);

            Logger.getInstance().Log(LogType.INFORMATION, "Created profile for " + profile.Name);

            return profile;
        }

        /// <summary>
        /// Builds five radios plus an intercom, all with AudioBalance 0 and TxPower 10. In
        /// insertion order the frequencies are 30,000,000, 300,000,000, 120,000,000, 31,000,000 and
        /// 32,000,000.
        /// </summary>
        private static RadioProfile createCH_47Fbl1_profile()
        {
            RadioProfile profile = new RadioProfile() { Name = "CH-47Fbl1" };
            RadioConfiguration radio = new RadioConfiguration();
            
            // The same local is reassigned for each radio. Every Add stores the newly created
            // object, so earlier entries are unaffected by the reassignment.
            radio = new RadioConfiguration() { RadioType = "AN/ARC‑201D (SINCGARS) 1", AudioBalance = 0f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 30 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.FrequencyModulation };
            profile.RadioConfigurations.Add(radio.RadioType, radio);
            
            radio = new RadioConfiguration() { RadioType = "AN/ARC‑164 (UHF AM)", AudioBalance = 0f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 300 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.AmplitudeModulation };
            profile.RadioConfigurations.Add(radio.RadioType, radio);
            
            radio = new RadioConfiguration() { RadioType = "AN/ARC‑186 (VHF AM/FM)", AudioBalance = 0f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 120 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.AmplitudeModulation };
            profile.RadioConfigurations.Add(radio.RadioType, radio);
            
            radio = new RadioConfiguration() { RadioType = "AN/ARC‑220 (HF)", AudioBalance = 0f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 31 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.AmplitudeModulation };
            profile.RadioConfigurations.Add(radio.RadioType, radio);
            
            radio = new RadioConfiguration() { RadioType = "AN/ARC‑201D (SINCGARS) 2", AudioBalance = 0f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 32 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.FrequencyModulation };
            profile.RadioConfigurations.Add(radio.RadioType, radio);

            //intercom
            radio = new RadioConfiguration() { RadioType = "Intercom", AudioBalance = 0f, TxPower = 10, Type = RadioType.Intercom, DuplexMode = DuplexMode.Intercom, Frequency = ReservedRadioFrequencies.INTERCOM}; 
            // The intercom uses Intercom for both Type and DuplexMode and takes the shared
            // ReservedRadioFrequencies.INTERCOM value instead of a multiplied frequency.
            profile.RadioConfigurations.Add(radio.RadioType, radio);
            
     
            Logger.getInstance().Log(LogType.INFORMATION, "Created profile for " + profile.Name);

            return profile;
        }

        /// <summary>
        /// Uses the same six RadioType keys as CH-47Fbl1, but every radio, the intercom included,
        /// has echo set to true. In insertion order the frequencies here are 300,000,000,
        /// 120,000,000, 30,000,000, 31,000,000 and 32,000,000.
        /// </summary>
        private static RadioProfile createAH_64D_profile()
        {
            RadioProfile profile = new RadioProfile() { Name = "AH-64D_BLK_II" };
            RadioConfiguration radio = new RadioConfiguration() { RadioType = "AN/ARC‑186 (VHF AM)", AudioBalance = 0f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 300 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.AmplitudeModulation , echo = true};
            profile.RadioConfigurations.Add(radio.RadioType, radio);
            
            radio = new RadioConfiguration() { RadioType = "AN/ARC‑164 (UHF AM)", AudioBalance = 0f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 120 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.AmplitudeModulation, echo = true };
            profile.RadioConfigurations.Add(radio.RadioType, radio);
            
            radio = new RadioConfiguration() { RadioType = "AN/ARC‑201D (SINCGARS) 1", AudioBalance = 0f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 30 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.FrequencyModulation , echo = true };
            profile.RadioConfigurations.Add(radio.RadioType, radio);

            radio = new RadioConfiguration() { RadioType = "AN/ARC‑201D (SINCGARS) 2", AudioBalance = 0f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 31 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.FrequencyModulation, echo = true };
            profile.RadioConfigurations.Add(radio.RadioType, radio);

            radio = new RadioConfiguration() { RadioType = "AN/ARC‑220 (HF)", AudioBalance = 0f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 32 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.AmplitudeModulation, echo = true };
            profile.RadioConfigurations.Add(radio.RadioType, radio);

            radio = new RadioConfiguration() { RadioType = "Intercom", AudioBalance = 0f, TxPower = 10, Type = RadioType.Intercom, DuplexMode = DuplexMode.Intercom, Frequency = ReservedRadioFrequencies.INTERCOM, echo = true };
            profile.RadioConfigurations.Add(radio.RadioType, radio);

            Logger.getInstance().Log(LogType.INFORMATION, "Created profile for " + profile.Name);

            return profile;
        }

        /// <summary>
        /// Built like FA_18C: a radio at 305,000,000 with AM and balance -1, and one at 120,000,000
        /// with FM and balance 1. The profile's Name matches the "F-16C_50" key checked in
        /// CreateRadioProfiles.
        /// </summary>
        private static RadioProfile createF_16C_50_profile()
        {
            RadioConfiguration uHF_AN_ARC_164 = new RadioConfiguration() { RadioType = "AN/ARC‑164 (UHF)", AudioBalance = -1f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 305 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.AmplitudeModulation };
            RadioConfiguration vHF_AN_ARC_186 = new RadioConfiguration() { RadioType = "AN/ARC‑186 (VHF AM/FM)", AudioBalance = 1f, TxPower = 10, Type = RadioType.SimpleRadio, DuplexMode = DuplexMode.FullDuplex, Frequency = 120 * 1_000_000, ModulationDetail = DIS7.ModulationDetail.FrequencyModulation };
            RadioProfile f_16C_50Profile = new RadioProfile() { Name = "F-16C_50" };

            f_16C_50Profile.RadioConfigurations.Add(uHF_AN_ARC_164.RadioType, uHF_AN_ARC_164);
            f_16C_50Profile.RadioConfigurations.Add(vHF_AN_ARC_186.RadioType, vHF_AN_ARC_186);

            Logger.getInstance().Log(LogType.INFORMATION, "Created profile for " + f_16C_50Profile.Name);

            return f_16C_50Profile;
        }
    }
}
