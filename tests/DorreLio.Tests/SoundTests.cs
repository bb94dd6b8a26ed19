/*
 * Checks audio through the program's window, using a Rig that feeds the microphone and records the
 * speaker to a file. Most tests open the settings tab, press Test, and measure the RMS level and
 * the zero crossings of what reaches the speaker. Listen is shared by every playback check: it
 * skips what was already buffered and returns a fresh window of output. Other tests cover the
 * device lists and the re-creation of a device when it is chosen, the peak normalization in
 * AudioEffects, and the per-profile noise held in static backgroundBuffer fields of RadioControls
 * and Main.
 */
using NAudio.Wave;
using static DorreLio.Tests.RadioPanelTests;

namespace DorreLio.Tests
{
    /// <summary>
    /// Job 9 (audio settings) and the cockpit noise of the profiles, through the program's window
    /// with the stand-in microphone and speaker.
    /// </summary>
    public class SoundTests
    {
        /// <summary>
        /// Raises ComboBox.OnSelectedIndexChanged by reflection on the UI thread, so the program's
        /// selection handler runs even though the selected index does not change.
        /// </summary>
        private static void Choose(App app, string comboBox) => app.Ui(() =>
            typeof(ComboBox).GetMethod("OnSelectedIndexChanged", App.Any)!.Invoke(app.Get<ComboBox>(comboBox), new object[] { EventArgs.Empty }));

        private static float[] Listen(Rig rig, string? speaker = null)
        {
            Thread.Sleep(300); // what was in the buffers is played
            // Halving the length of what Frames returns gives the start index for the next read,
            // matching the two channels that Rms reads.
            int from = rig.Frames(0, speaker).Length / 2;
            Thread.Sleep(600);
            // Returns only what was written during the last 600 ms.
            return rig.Frames(from, speaker);
        }

        [Fact]
        public void TestButton_PlaysTheMicrophoneWithEffectsAndGains_UntilPressedAgain_ClosingStopsTheSpeaker()
        {
            using (var rig = new Rig())
            {
                var app = new App();
                try
                {
                    app.Ui(() => app.Get<TabControl>("tcGeneral").SelectedTab = app.Get<TabPage>("tbSettings"));
                    Assert.True(Rig.Rms(Listen(rig), 0) < 0.001);

                    // The sine at 0.5 comes back in both ears through the radio effects (overdriven:
                    // louder than its 0.35 RMS).
                    app.Click("bTest");
                    float[] played = Listen(rig);
                    double level = Rig.Rms(played, 0);
                    Assert.InRange(level, 0.5, 0.7);
                    // The two ears must agree to three decimal places.
                    Assert.Equal(level, Rig.Rms(played, 1), 3);
                    Assert.InRange(Rig.Crossings(played, 0), 17, 23);

                    // Input gain scales the voice after the effects; output gain scales what is played.
                    app.Ui(() => app.Get<TrackBar>("tbInputGain").Value = 50);
                    // An input gain of 50 halves the level.
                    Assert.InRange(Rig.Rms(Listen(rig), 0) / level, 0.45, 0.55);
                    app.Ui(() => app.Get<TrackBar>("tbOutputGain").Value = 300);
                    // Input stays at 50 and output is set to 300, so the expected ratio is 0.5 × 3
                    // = 1.5, hence the range 1.4 to 1.6.
                    Assert.InRange(Rig.Rms(Listen(rig), 0) / level, 1.4, 1.6);

                    app.Click("bTest");
                    // A second press of Test stops playback, so only silence is recorded.
                    Assert.True(Rig.Rms(Listen(rig), 0) < 0.001);
                }
                finally
                {
                    app.Dispose();
                }
                // After the window is disposed, the speaker file must not grow for 500 ms.
                long written = new FileInfo(rig.Speaker).Length;
                Thread.Sleep(500);
                Assert.Equal(written, new FileInfo(rig.Speaker).Length);
            }
        }

        [Fact]
        public void DeviceLists_ShowTheStandIns_AMissingDeviceFallsBackToTheFirst_ChoosingOneRecreatesIt()
        {
            using (var rig = new Rig())
            {
                // The saved settings name devices that are not listed, so each list must fall back
                // to its first entry.
                File.WriteAllText(Path.Combine(App.DataFolder, "DorreLioConfiguration.cfg"), "{\"SelectedMicrophone\":\"Gone microphone\",\"SelectedSpeaker\":\"Gone speaker\"}");
                using (var app = new App())
                {
                    foreach (var (list, device) in new[] { ("cbMicrophone", "Stand-in microphone"), ("cbSpeaker", "Stand-in speaker") })
                    {
                        Assert.Equal(new[] { device }, app.Ui(() => app.Get<ComboBox>(list).Items.Cast<string>().ToArray()));
                        Assert.Equal(device, app.Ui(() => app.Get<ComboBox>(list).Text));
                    }
                    app.Ui(() => app.Get<TabControl>("tcGeneral").SelectedTab = app.Get<TabPage>("tbSettings"));
                    app.Click("bTest");
                    Assert.InRange(Rig.Crossings(Listen(rig), 0), 17, 23);

                    // Chosen again, each device is made anew and takes what its stand-in reads now.
                    var microphone = app.Get<WaveInEvent>("_inputDevice");
                    // A new speaker file and a new microphone signal are put into the environment
                    // variables that a device reads when it is created.
                    string speaker = rig.Temp();
                    Environment.SetEnvironmentVariable("STANDIN_MICROPHONE_WAV", rig.Sine(500));
                    Environment.SetEnvironmentVariable("STANDIN_SPEAKER_WAV", speaker);
                    Choose(app, "cbMicrophone");
                    Choose(app, "cbSpeaker");
                    // The microphone is a new instance, and every panel shares it.
                    Assert.NotSame(microphone, app.Get<WaveInEvent>("_inputDevice"));
                    Assert.All(Panels(app), p => Assert.Same(app.Get<WaveInEvent>("_inputDevice"), p.InputDevice));
                    Assert.InRange(Rig.Crossings(Listen(rig, speaker), 0), 8, 12);
                    // Nothing more reaches the first speaker file.
                    Assert.Empty(Listen(rig));
                }
            }
        }

        /// <summary>Job 15: AudioEffects.NormalizeAudio brings the peak to 89.1 % of full scale, a full-scale negative one too.</summary>
        [Fact]
        public void NormalizeAudio_ScalesThePeakTo89Percent()
        {
            // Three 16-bit little-endian samples whose peak magnitude is 32768, from -32768.
            byte[] audio = new short[] { 1000, -32768, 16384 }.SelectMany(BitConverter.GetBytes).ToArray();

            byte[] normalized = new ATC4DCS_Common.AudioEffects(8000).NormalizeAudio(audio);

            // The expected values fit a peak target of 0.891 × 32767 ≈ 29195, a factor of about
            // 0.89097, truncated toward zero: 1000 becomes 890.97 and then 890, and 16384 becomes
            // 14597.5 and then 14597.
            Assert.Equal(new short[] { 890, -29195, 14597 }, Enumerable.Range(0, 3).Select(i => BitConverter.ToInt16(normalized, i * 2)));
        }

        [Fact]
        public void Profiles_BuildTheirRadioPanels_WithTheirCockpitNoiseAtTheMicrophoneRate()
        {
            using (var rig = new Rig())
            using (var app = new App())
            {
                foreach (var (profile, radios) in new[] { ("F-16C_50", 2), ("AH-64D_BLK_II", 6), ("CH-47Fbl1", 6), ("FA_18C", 2) })
                {
                    // Setting the profile text rebuilds the panels for that profile.
                    app.Ui(() => app.Get<ComboBox>("cbProfile").Text = profile);
                    RadioControls[] panels = Panels(app);
                    // The first nine characters of each panel name are "Radio n: ", with n running
                    // from 1 to the radio count.
                    Assert.Equal(Enumerable.Range(1, radios).Select(n => "Radio " + n + ": "), app.Ui(() => panels.Select(p => p.RadioName.Substring(0, 9)).ToArray()));
                    Assert.All(panels, p => Assert.Equal(profile, p.DCSaircraftType));
                    // The 0.1 s noise resource at 8 kHz becomes 4410 samples at the microphone's 44.1 kHz,
                    // for the panels and, but for the FA_18C, for the Test, without the WAV header.
                    Assert.InRange(((byte[])typeof(RadioControls).GetField("backgroundBuffer", App.Any)!.GetValue(null)!).Length, 8800, 8840);
                    // The pattern is true only for a buffer of that size, so for FA_18C, Main's
                    // field must be null or a buffer of another size.
                    Assert.Equal(profile != "FA_18C", typeof(Main).GetField("backgroundBuffer", App.Any)!.GetValue(null) is byte[] { Length: >= 8800 and <= 8840 });
                }
            }
        }
    }
}
