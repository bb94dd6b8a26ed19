/*
 * Runs the program's radio panels against a RelayServer on loopback, with WAV files for sound. Rig
 * points the microphone at a generated 1 kHz sine and the speaker at a file, and writes a data
 * folder whose only server is the relay. It then reads the speaker back as stereo floats for RMS
 * and zero-crossing checks. Tests open the window with App, connect a profile through Connect, and
 * key panels with Press and Release or with cockpit snapshots. Test radios that Relay.Listen
 * connects and records show what reaches the wire, and fixed sleeps let the program's threads
 * catch up.
 */
using ATC4DCS_DCSdataReceiver;
using ATC4DCS_DIS.DIS7;
using ATC4DCS_GeoTools;
using ATC4DCS_Radio;
using ATC4DCS_RadioTransmissions;
using CommunicationServerStandIn;
using NAudio.Wave;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace DorreLio.Tests
{
    /// <summary>The stand-in server on a free port and the test's own radios on it.</summary>
    internal class Relay : IDisposable
    {
        /// <summary>
        /// Port 0 lets the server take a free port, which NewRadio reads back from Server.Port.
        /// </summary>
        public readonly RelayServer Server = new RelayServer(IPAddress.Loopback, 0);
        /// <summary>
        /// Radios handed to Listen, all closed on Dispose.
        /// </summary>
        private readonly List<Radio> _radios = new();

        public Relay()
        {
            Server.Start();
        }

        /// <summary>A radio of the test on the server; what it receives is collected.</summary>
        public BlockingCollection<RadioTransmissionContainer> Listen(Radio radio)
        {
            var received = new BlockingCollection<RadioTransmissionContainer>();
            // The handler is attached before Listen, so nothing sent right after the connect is
            // lost.
            radio.RadioTransmissionReceived += (s, e) => received.Add(e.Container);
            _radios.Add(radio);
            Assert.True(radio.Listen());
            return received;
        }

        /// <summary>
        /// Only builds the radio; passing it to Listen connects it and records what it receives.
        /// </summary>
        public Radio NewRadio(ulong frequency, string callsign) => new Radio(frequency, callsign, IPAddress.Loopback, Server.Port, false, 500);

        /// <summary>
        /// Virtual so that Rig can close the radios and server first and then add its own cleanup.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (Radio radio in _radios)
                radio.CloseConnection();
            Server.Stop();
        }
    }

    /// <summary>
    /// Sound stand-ins and the program's data folder for a test: a sine for the microphone, a file for
    /// the speaker, a free port for the DCS data receiver and the stand-in server as the only server.
    /// </summary>
    internal sealed class Rig : Relay
    {
        /// <summary>
        /// The speaker file's rate, asserted in Frames and used by Crossings for its 10 ms blocks.
        /// </summary>
        public const int Rate = 44100;
        public readonly string Microphone, Speaker;
        private readonly List<string> _files = new();

        public Rig()
        {
            // A one-second 1 kHz sine becomes the microphone and a temporary file the speaker,
            // each handed over through an environment variable.
            Microphone = Sine(1000);
            Speaker = Temp();
            Environment.SetEnvironmentVariable("STANDIN_MICROPHONE_WAV", Microphone);
            Environment.SetEnvironmentVariable("STANDIN_SPEAKER_WAV", Speaker);
            // The data folder is emptied so each test starts from only the two files written
            // below.
            if (Directory.Exists(App.DataFolder))
                Directory.Delete(App.DataFolder, true);
            Directory.CreateDirectory(App.DataFolder);
            // The DCS data receiver gets a free loopback port, so tests do not contend for a fixed
            // one.
            File.WriteAllText(Path.Combine(App.DataFolder, "DCSdataReceiverConfiguration.cfg"), "{\"DCSclientIP\":\"127.0.0.1\",\"DCSclientPort\":" + FreePort() + "}");
            // Lists the relay as the only communication server, under the name that Connect
            // selects.
            File.WriteAllText(Path.Combine(App.DataFolder, "CommunicationServers.cfg"), "[{\"Name\":\"Stand-in\",\"IPAddress\":\"127.0.0.1\",\"Port\":\"" + Server.Port + "\"}]");
        }

        public string Temp()
        {
            // Each WAV gets a unique temporary name and is remembered so that Dispose deletes it.
            _files.Add(Path.Combine(Path.GetTempPath(), "dorrelio-" + Guid.NewGuid().ToString("N") + ".wav"));
            return _files.Last();
        }

        /// <summary>A second of a sine at half scale, 8 kHz mono 16-bit.</summary>
        public string Sine(int hz)
        {
            string path = Temp();
            // 8000 samples at 8 kHz make one second; WriteSample stores each float as a 16-bit
            // sample in this format.
            using (var wav = new WaveFileWriter(path, new WaveFormat(8000, 16, 1)))
                for (int i = 0; i < 8000; i++)
                    wav.WriteSample((float)(0.5 * Math.Sin(2 * Math.PI * hz * i / 8000)));
            return path;
        }

        private static int FreePort()
        {
            // Binding port 0 reveals a free port, which is then released for the program to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Stereo frames the speaker has written so far.</summary>
        public int Written => Frames(0).Length / 2;

        /// <summary>The speaker's interleaved stereo samples from frame 'from' on.</summary>
        public float[] Frames(int from, string? speaker = null)
        {
            var copy = new MemoryStream();
            // The program may still have the speaker file open, so it is opened with read, write
            // and delete sharing and copied into memory before parsing.
            using (var file = new FileStream(speaker ?? Speaker, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                file.CopyTo(copy);
            copy.Position = 0;
            using (var reader = new WaveFileReader(copy))
            {
                // The speaker must write 44.1 kHz stereo float; any other format fails here.
                Assert.Equal(WaveFormat.CreateIeeeFloatWaveFormat(Rate, 2), reader.WaveFormat);
                var samples = new float[reader.SampleCount * 2];
                int read = reader.ToSampleProvider().Read(samples, 0, samples.Length);
                // read counts floats, not frames, so the start is doubled: from = 100 skips 200
                // floats.
                return samples.Skip(from * 2).Take(read - from * 2).ToArray();
            }
        }

        /// <summary>
        /// Channel 0 is left and 1 is right; squares of every second float are summed and divided
        /// by the frame count, which is at least 1, so an empty array gives 0.
        /// </summary>
        public static double Rms(float[] stereo, int channel)
        {
            double sum = 0;
            for (int i = channel; i < stereo.Length; i += 2)
                sum += stereo[i] * stereo[i];
            return Math.Sqrt(sum / Math.Max(1, stereo.Length / 2));
        }

        /// <summary>Mean sign changes per 10 ms among the 10 ms blocks with sound (20 for 1 kHz).</summary>
        public static double Crossings(float[] stereo, int channel)
        {
            var counts = new List<int>();
            // 441 frames make 10 ms at 44100 Hz; a 1 kHz tone changes sign twice per millisecond,
            // so it gives 20 per block.
            int block = Rate / 100;
            for (int start = 0; start + block <= stereo.Length / 2; start += block)
            {
                int count = 0;
                double sum = 0;
                for (int i = start; i < start + block; i++)
                {
                    sum += stereo[i * 2 + channel] * stereo[i * 2 + channel];
                    // The first frame of a block has no predecessor inside it, so a sign change
                    // across a block border is not counted.
                    if (i > start && Math.Sign(stereo[i * 2 + channel]) != Math.Sign(stereo[i * 2 - 2 + channel]))
                        count++;
                }
                // Blocks with an RMS at or below 0.05 count as silence and are left out of the
                // mean.
                if (Math.Sqrt(sum / block) > 0.05)
                    counts.Add(count);
            }
            return counts.Count == 0 ? 0 : counts.Average();
        }

        /// <summary>
        /// Radios and server close first, then the variables are cleared and every temporary WAV is
        /// deleted.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Environment.SetEnvironmentVariable("STANDIN_MICROPHONE_WAV", null);
            Environment.SetEnvironmentVariable("STANDIN_SPEAKER_WAV", null);
            _files.ForEach(File.Delete);
        }
    }

    /// <summary>
    /// Jobs 4 to 6 through the program's window: its radio panels connected to the stand-in server,
    /// keyed with the Transmit button, the stand-in microphone sent and what they receive played
    /// into the stand-in speaker.
    /// </summary>
    public class RadioPanelTests
    {
        /// <summary>
        /// 305 MHz.
        /// </summary>
        private const ulong Uhf = 305000000;

        /// <summary>
        /// Reads a non-public field by reflection using the App.Any flags; the call throws when the
        /// field does not exist.
        /// </summary>
        internal static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, App.Any)!.GetValue(owner)!;

        /// <summary>
        /// Panels in the order of the radios panel's controls.
        /// </summary>
        internal static RadioControls[] Panels(App app) => app.Ui(() => app.Get<FlowLayoutPanel>("flpRadios").Controls.Cast<RadioControls>().ToArray());

        internal static string Status(App app, RadioControls panel) => app.Ui(() => Field<Label>(panel, "lStatusValue").Text);

        /// <summary>Selects the profile and the stand-in server and connects as Connect does once the licence passed.</summary>
        internal static RadioControls[] Connect(App app, string profile, Action<RadioControls[]>? before = null)
        {
            // The radios tab is shown, then the profile and server are chosen by name; 'before'
            // can edit the panels built for that profile while they are still disconnected.
            app.Ui(() => app.Get<TabControl>("tcGeneral").SelectedTab = app.Get<TabPage>("tpRadios"));
            app.Ui(() => app.Get<ComboBox>("cbProfile").Text = profile);
            app.Ui(() => app.Get<ComboBox>("cbCommunicationServer").Text = "Stand-in");
            RadioControls[] panels = Panels(app);
            before?.Invoke(panels);
            // Calls Connect by name instead of clicking the button.
            app.Call("Connect");
            // Waits until every panel reads Connected and has its Transmit button enabled.
            Assert.True(app.WaitFor(() => panels.All(p => Field<Label>(p, "lStatusValue").Text == "Connected" && Field<Button>(p, "bTransmit").Enabled)));
            Thread.Sleep(300); // the subscriptions reach the server
            return panels;
        }

        /// <summary>
        /// Keying happens on mouse down, which Button offers no public way to raise, so the
        /// protected OnMouseDown is invoked by reflection.
        /// </summary>
        internal static void Press(App app, RadioControls panel) => app.Ui(() =>
            typeof(Control).GetMethod("OnMouseDown", App.Any)!.Invoke(Field<Button>(panel, "bTransmit"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) }));

        /// <summary>
        /// A click ends what Press started.
        /// </summary>
        internal static void Release(App app, RadioControls panel) => app.Ui(() => Field<Button>(panel, "bTransmit").PerformClick());

        /// <summary>
        /// 10000 ft on the 41E meridian, so latitude alone sets the separation: 0.2 degrees is
        /// about 12 NM.
        /// </summary>
        private static (double X, double Y, double Z) At(double latitude) => GeoTools.GeodeticToECEF(latitude, 41, 10000);

        private static void Place(RadioControls panel, double latitude)
        {
            var (x, y, z) = At(latitude);
            panel.AntennaLocation = new AntennaLocation { x = x, y = y, z = z };
        }

        /// <summary>A snapshot of cockpit values as DCS data brings it.</summary>
        internal static DCSdataExportCockpitControls Cockpit(params (int Index, double Value)[] values)
        {
            // Indices that are not given keep the array's default value.
            var cockpit = new DCSdataExportCockpitControls();
            // Later pairs overwrite earlier ones at the same index, which the tests use to
            // override one value of a base list with Append.
            foreach (var (index, value) in values)
                cockpit.CockpitData[index] = value;
            return cockpit;
        }

        /// <summary>Gives every panel the snapshot, as Main does with DCS cockpit data.</summary>
        private static void Send(RadioControls[] panels, DCSdataExportCockpitControls cockpit)
        {
            // Every panel gets the same snapshot object.
            foreach (RadioControls panel in panels)
                panel.CockpitControls = cockpit;
        }

        /// <summary>Takes what the radio got up to the first message of the type (null when nothing came).</summary>
        internal static List<RadioTransmissionContainer>? Until(BlockingCollection<RadioTransmissionContainer> received, RadioTransmissionType type, int seconds = 5)
        {
            var taken = new List<RadioTransmissionContainer>();
            // Takes messages until the last one taken has the wanted type; the empty list gives
            // null at first, so the loop runs at least once. Given Begin, Voice, Voice, End and
            // the type End, it returns all four.
            while (taken.LastOrDefault()?.RadioTransmissionType != type)
            {
                // Waiting longer than 'seconds' for any single message returns null and drops what
                // was already taken.
                if (!received.TryTake(out var container, TimeSpan.FromSeconds(seconds)))
                    return null;
                taken.Add(container);
            }
            return taken;
        }

        /// <summary>Both feeding threads of a sender's stream have ended.</summary>
        internal static bool Stopped(SourceStreams stream) => Field<ATC4DCS_Common.AudioFeeder>(stream, "_audioFeeder").IsStopped && Field<ATC4DCS_Common.AudioFeeder>(stream, "_noiseAudioFeeder").IsStopped;

        /// <summary>The largest magnitude of 16-bit samples, full scale 1.</summary>
        private static double Peak(byte[] pcm) => Enumerable.Range(0, pcm.Length / 2).Max(i => Math.Abs(BitConverter.ToInt16(pcm, i * 2) / 32768.0));

        /// <summary>
        /// Keys the sender for about a second and returns what the test radio got and what the
        /// speaker played meanwhile; 'during' is checked on the UI thread while the key is held.
        /// </summary>
        private static (List<RadioTransmissionContainer> Sent, float[] Played) Transmission(App app, Rig rig, RadioControls sender,
            BlockingCollection<RadioTransmissionContainer> listener, Func<bool> during)
        {
            // Only speaker output written after this frame counts as played.
            int from = rig.Written;
            Press(app, sender);
            // After 300 ms the key has had time to take effect; 'during' must then hold, and the
            // key stays down 500 ms longer.
            Thread.Sleep(300);
            Assert.True(app.WaitFor(during));
            Thread.Sleep(500);
            Release(app, sender);
            // Collects at the test radio everything up to the sender's end message: the Begin and
            // every voice message.
            List<RadioTransmissionContainer>? sent = Until(listener, RadioTransmissionType.EndTransmision);
            Assert.True(sent != null, "the transmission did not end");
            Thread.Sleep(400); // what was received is played
            return (sent!, rig.Frames(from));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PanelsOnOneFrequency_HearEachOther_WithinHorizonAndLineOfSight_OnTheChosenEar(bool dis)
        {
            List<SourceStreams> streams;
            using (var rig = new Rig())
            using (var app = new App())
            {
                // The window's configuration is changed in place before connecting, so the radios
                // that Connect builds carry these DIS identifiers.
                var configuration = app.Get<DorreLioConfiguration>("_configuration");
                configuration.DISenabled = dis;
                (configuration.SiteID, configuration.ApplicationID, configuration.EntityID, configuration.ExerciseID, configuration.Country) = (7, 8, 9, 3, Country.Norway);
                // VIPER 1 sits at 42N and VIPER 2 at 42.2N, about 12 NM north, both at 10000 ft.
                RadioControls[] panels = Connect(app, "F-16C_50", p =>
                {
                    (p[0].Callsign, p[1].Callsign, p[1].Frequency) = ("VIPER 1", "VIPER 2", Uhf);
                    Place(p[0], 42);
                    Place(p[1], 42.2);
                    // F-16: transmitting allowed, radio 1 ciphered, both volumes full.
                    Send(p, Cockpit((417, 1), (542, 0), (430, 1), (431, 1), (707, 0.5), (701, 1)));
                });
                RadioControls sender = panels[0], receiver = panels[1];
                // A test radio on the same frequency records what the sender puts on the wire.
                var listener = rig.Listen(rig.NewRadio(Uhf, "TEST"));

                // Heard in the right ear (the profile's balance of radio 2) with the sender on the status line.
                var (sent, played) = Transmission(app, rig, sender, listener, () => Status(app, receiver) == "Receiving from VIPER 1");
                Assert.True(Rig.Rms(played, 1) > 0.1, "right " + Rig.Rms(played, 1));
                Assert.True(Rig.Rms(played, 0) < 0.01, "left " + Rig.Rms(played, 0));
                // 17 to 23 sign changes per 10 ms, around 20, show the 1 kHz sine came through.
                Assert.InRange(Rig.Crossings(played, 1), 17, 23);
                // Once the transmission ends, the status returns to Connected.
                Assert.Equal("Connected", Status(app, receiver));

                var begin = new RadioTransmissionBeginTransmission();
                // The first message taken is the Begin and the last is the End.
                begin.deserialize(sent[0].Payload);
                var end = new RadioTransmissionEndTransmission();
                end.deserialize(sent.Last().Payload);
                Assert.Equal("VIPER 1", begin.Callsign);
                Assert.Equal(CryptoSystem.KY_28, begin.TransmitterPdu.CryptoSystem);
                Assert.Equal(At(42).X, begin.TransmitterPdu.AntennaLocation.x, 3);
                // Everything between the Begin and the End is voice.
                var voices = sent.Skip(1).Take(sent.Count - 2).Select(c => { var v = new RadioTransmissionContentVoice(); v.deserialize(c.Payload); return v; }).ToList();
                Assert.True(voices.Count >= 3);
                // Sent through the radio effects: the sine at half scale comes out overdriven.
                Assert.All(voices, v => Assert.InRange(Peak(dis ? v.SignalPDU.Data : v.VoiceData), 0.75, 0.95));
                if (dis)
                {
                    foreach (TransmitterPdu pdu in new[] { begin.TransmitterPdu, end.TransmitterPdu })
                    {
                        // Site, application and entity come from the configuration; 1 is the
                        // sender panel's radio number and 3 the exercise.
                        Assert.Equal(new[] { 7, 8, 9, 1, 3 }, new int[] { pdu.RadioReferenceID.SiteNumber, pdu.RadioReferenceID.ApplicationNumber, pdu.RadioReferenceID.ReferenceNumber, pdu.RadioNumber, pdu.Header.ExerciseID });
                        Assert.Equal(Country.Norway, pdu.RadioType.Country);
                    }
                    // Each Signal PDU carries between 2 and 1492 audio bytes.
                    Assert.All(voices, v => Assert.InRange(v.SignalPDU.Data.Length, 2, 1492));
                    // Voice goes out at 44100 Hz, not at the 8 kHz of the microphone file.
                    Assert.All(voices, v => Assert.Equal(new[] { 7, 1, 44100 }, new int[] { v.SignalPDU.RadioReferenceID.SiteNumber, v.SignalPDU.RadioNumber, (int)v.SignalPDU.SampleRate }));
                }
                else
                {
                    // Without DIS, each voice message carries the antenna position, 10 W and 4410
                    // bytes: 2205 16-bit samples, or 50 ms at 44100 Hz.
                    Assert.All(voices, v => Assert.Equal((At(42).X, 10f, 4410), (v.AntennaLocation.x, v.Power, v.VoiceData.Length)));
                }

                // The balance moves it to the left ear.
                app.Ui(() => Field<RadioButton>(receiver, "rbLeft").Checked = true);
                // The same transmission again, now checking that the left channel carries the
                // sound.
                played = Transmission(app, rig, sender, listener, () => Status(app, receiver) == "Receiving from VIPER 1").Played;
                Assert.True(Rig.Rms(played, 0) > 0.1 && Rig.Rms(played, 1) < 0.01, "left " + Rig.Rms(played, 0) + ", right " + Rig.Rms(played, 1));

                // Beyond the radio horizon (five degrees north at 10000 ft) nothing is heard.
                Place(receiver, 47);
                // Five degrees north is about 300 NM at 60 NM per degree; only the sender's keying
                // is awaited, because the receiver should not react.
                played = Transmission(app, rig, sender, listener, () => sender.Radio!.IsTransmitting).Played;
                Assert.True(Rig.Rms(played, 0) < 0.01, "beyond the horizon " + Rig.Rms(played, 0));

                // A sender without line of sight is dropped: neither heard nor shown.
                Place(receiver, 42.2);
                // Naming the sender in the receiver's no-line-of-sight list must both silence it
                // and keep the status at Connected.
                receiver.NoLOSCallsigns = new DCSdataExportNoLOSCallsigns { CallsignsInput = "VIPER 1" };
                played = Transmission(app, rig, sender, listener, () => sender.Radio!.IsTransmitting && Status(app, receiver) == "Connected").Played;
                Assert.True(Rig.Rms(played, 0) < 0.01, "no line of sight " + Rig.Rms(played, 0));

                // Read before the window closes: the one sender heard left one stream.
                streams = Field<Dictionary<Guid, SourceStreams>>(receiver, "_sourceStreams").Values.ToList();
            }
            // Closing the window stopped what fed the speaker.
            Assert.Single(streams);
            // A short wait lets the feeder threads end after the window is disposed.
            Thread.Sleep(100);
            Assert.All(streams, s => Assert.True(Stopped(s)));
        }

        [Fact]
        public void FA18_CipherSwitchesOn_MarkTheTransmitterPduKY28_AndKeyUpPlaysTheCipherTone()
        {
            using (var rig = new Rig())
            using (var app = new App())
            {
                // Panel 0 of the F/A-18 profile sends with these cockpit values; its Begin must
                // carry KY_28.
                RadioControls sender = Connect(app, "FA_18C", p => Send(p, Cockpit((108, 1), (123, 1), (707, 0.5), (447, 0.1f))))[0];
                var listener = rig.Listen(rig.NewRadio(sender.Frequency, "TEST"));
                var begin = new RadioTransmissionBeginTransmission();
                begin.deserialize(Transmission(app, rig, sender, listener, () => sender.Radio!.IsTransmitting).Sent[0].Payload);
                Assert.Equal(CryptoSystem.KY_28, begin.TransmitterPdu.CryptoSystem);
                // IsEncrypted is private, so it is invoked by reflection.
                Assert.True((bool)typeof(RadioControls).GetMethod("IsEncrypted", App.Any)!.Invoke(sender, null), "the key-up tone is not KY_58_TX");
            }
        }

        [Fact]
        public void DisconnectedWhileSending_SendsNothingAfterItConnectsAgain()
        {
            using (var rig = new Rig())
            using (var app = new App())
            {
                // Local echo is switched on for radio 1 before connecting.
                RadioControls sender = Connect(app, "Controller", p => app.Ui(() => Field<CheckBox>(p[0], "cbLocalEcho").Checked = true))[0];
                var listener = rig.Listen(rig.NewRadio(sender.Frequency, "TEST"));
                // One complete transmission first, so the path is known to work before the
                // disconnect.
                Transmission(app, rig, sender, listener, () => sender.Radio!.IsTransmitting);
                Press(app, sender);
                Thread.Sleep(500);
                // Disconnects while the key is still held.
                app.Click("bDisconnect");
                Thread.Sleep(5500); // longer than the echo buffers while the speaker is stopped
                // Everything already received is drained before reconnecting.
                while (listener.TryTake(out _)) { }
                app.Call("Connect");
                Assert.True(app.WaitFor(() => Status(app, sender) == "Connected"));
                // Once reconnected, no voice may arrive; the loop ends after one second without
                // any message.
                while (listener.TryTake(out var container, TimeSpan.FromSeconds(1)))
                    Assert.NotEqual(RadioTransmissionType.ContentVoice, container.RadioTransmissionType);
                // No buffer overflow was logged while the speaker was stopped.
                Assert.DoesNotContain(app.Ui(() => app.Get<ListBox>("lbLog").Items.Cast<string>().ToList()), l => l.Contains("Buffer full"));
            }
        }

        [Fact]
        public void AddedRadio_SendsWithItsEcho_DeletedItStopsWhatItFedTheSpeaker()
        {
            using (var rig = new Rig())
            using (var app = new App())
            {
                app.Ui(() => app.Get<TabControl>("tcGeneral").SelectedTab = app.Get<TabPage>("tpRadios"));
                app.Ui(() => app.Get<ComboBox>("cbProfile").Text = "Controller");
                // Adds a radio to the Controller profile before connecting; Connect then selects
                // the same profile and the added radio is panel 1.
                app.Click("bAddRadio");
                RadioControls added = Connect(app, "Controller", p =>
                {
                    p[1].Frequency = Uhf;
                    app.Ui(() => Field<CheckBox>(p[1], "cbLocalEcho").Checked = true);
                })[1];
                Radio other = rig.NewRadio(Uhf, "OTHER");
                var received = rig.Listen(other);

                int from = rig.Written;
                Press(app, added);
                Thread.Sleep(500);
                Release(app, added);
                // Item 1 is the message right after the Begin, so voice was sent.
                Assert.Equal(RadioTransmissionType.ContentVoice, Until(received, RadioTransmissionType.EndTransmision)![1].RadioTransmissionType);
                // The echo played the microphone on the left channel.
                Assert.True(Rig.Rms(rig.Frames(from), 0) > 0.1, "no echo");

                // OTHER begins on Uhf, so the added panel opens a stream for it.
                other.TransmitMessage(new RadioTransmissionBeginTransmission { Frequency = Uhf });
                Assert.True(app.WaitFor(() => Field<Label>(added, "lStatusValue").Text == "Receiving from OTHER"));
                var streams = Field<Dictionary<Guid, SourceStreams>>(added, "_sourceStreams").Values.ToList();

                // Deletes the added panel; the stream it opened must stop feeding.
                app.Click("bDeleteRadio");
                Assert.Single(Panels(app));
                Assert.True(streams.Count == 1 && app.WaitFor(() => streams.All(Stopped)), "the deleted radio's stream still feeds");
            }
        }

        [Fact]
        public void CockpitData_GatesTheButton_KeysByVoiceAndHotMic_HalfDuplexWaits_EchoPlaysBack()
        {
            using (var rig = new Rig())
            using (var app = new App())
            {
                // Every panel of the Apache profile uses the callsign RAIDER 1.
                RadioControls[] panels = Connect(app, "AH-64D_BLK_II", p => { foreach (RadioControls panel in p) panel.Callsign = "RAIDER 1"; });
                var vhf = rig.Listen(rig.NewRadio(300000000, "TEST"));
                // A second test radio on the intercom frequency watches hands-free keying.
                var intercom = rig.Listen(rig.NewRadio(ReservedRadioFrequencies.INTERCOM, "TEST"));
                (int, double)[] apache = { (344, 1), (334, 1), (335, 1), (336, 1), (337, 1), (338, 1), (449, 0), (450, 0), (451, 0), (452, 0), (453, 0), (345, 0.7), (346, 1), (1002, 0), (1003, 0), (1004, 0), (1005, 0) };

                // The button keys radio 1 only while the cockpit selects it; its echo plays the microphone back.
                Send(panels, Cockpit(apache.Append((999, 2)).ToArray()));
                // With index 999 at 2, pressing radio 1's button sends nothing and the speaker
                // stays silent.
                int from = rig.Written;
                Press(app, panels[0]);
                Thread.Sleep(500);
                Release(app, panels[0]);
                // A one-second timeout: no Begin arrives within it.
                Assert.Null(Until(vhf, RadioTransmissionType.BeginTransmission, 1));
                Assert.True(Rig.Rms(rig.Frames(from), 0) < 0.01);
                Send(panels, Cockpit(apache.Append((999, 1)).ToArray()));
                from = rig.Written;
                Press(app, panels[0]);
                Thread.Sleep(500);
                Release(app, panels[0]);
                Assert.Equal(RadioTransmissionType.ContentVoice, Until(vhf, RadioTransmissionType.EndTransmision)![1].RadioTransmissionType);
                float[] echo = rig.Frames(from);
                // The echo plays on both channels.
                Assert.True(Rig.Rms(echo, 0) > 0.1 && Rig.Rms(echo, 1) > 0.1, "echo " + Rig.Rms(echo, 0));

                // Half duplex: no sending while another radio is heard; a quick tap afterwards still ends.
                panels[0].RadioConfiguration.DuplexMode = DuplexMode.HalfDuplex;
                Radio other = rig.NewRadio(300000000, "OTHER");
                rig.Listen(other);
                other.TransmitMessage(new RadioTransmissionBeginTransmission { Frequency = 300000000 });
                // The panel is receiving once OTHER's Begin has arrived.
                Assert.True(app.WaitFor(() => panels[0].Radio!.IsReceiving));
                Press(app, panels[0]);
                // In half duplex, pressing while receiving does not start a transmission.
                Assert.False(panels[0].Radio!.IsTransmitting);
                other.TransmitMessage(new RadioTransmissionEndTransmission { Frequency = 300000000 });
                Assert.True(app.WaitFor(() => !panels[0].Radio!.IsReceiving));
                // A press and an immediate release after reception ended still send a whole
                // transmission through to its end message.
                Press(app, panels[0]);
                Release(app, panels[0]);
                Assert.NotNull(Until(vhf, RadioTransmissionType.EndTransmision));

                // ICS mode VOX (0) keys the intercom while the voice is over the threshold (1 - 0.7).
                Send(panels, Cockpit(apache.Append((999, 1)).Append((346, 0)).ToArray()));
                // With 346 at 0 and 345 at 0.7, the microphone keys the intercom without any
                // press.
                Assert.NotNull(Until(intercom, RadioTransmissionType.BeginTransmission));
                Thread.Sleep(1000);
                // Still keyed a second later while the sine keeps playing.
                Assert.True(panels[5].Radio!.IsTransmitting);
                // 345 at 0 raises the threshold to 1 - 0 = 1, which the half-scale sine does not
                // reach, so the intercom ends.
                Send(panels, Cockpit(apache.Append((999, 1)).Append((346, 0)).Append((345, 0)).ToArray()));
                Assert.NotNull(Until(intercom, RadioTransmissionType.EndTransmision));
                // Hot mic (-1) keys it whatever the level.
                Send(panels, Cockpit(apache.Append((999, 1)).Append((346, -1)).Append((345, 0)).ToArray()));
                // Voice flows even with the threshold at 1.
                Assert.NotNull(Until(intercom, RadioTransmissionType.ContentVoice));
                // Without the overrides, 346 is back at 1 and the transmission ends.
                Send(panels, Cockpit(apache.Append((999, 1)).Append((345, 0)).ToArray()));
                Assert.NotNull(Until(intercom, RadioTransmissionType.EndTransmision));
                Assert.False(panels[5].Radio!.IsTransmitting);

                // CH-47: the ICS transmit selector at 0.5 latches hot mic, leaving it ends the transmission.
                var streams = Field<Dictionary<Guid, SourceStreams>>(panels[0], "_sourceStreams").Values.ToList();
                // Connecting the CH-47 profile rebuilds the panels; the Apache panel's streams
                // must stop.
                panels = Connect(app, "CH-47Fbl1");
                Assert.True(streams.Count > 0 && app.WaitFor(() => streams.All(Stopped)), "the old profile's streams still feed");
                (int, double)[] chinook = { (591, 1), (593, 1), (595, 1), (597, 1), (599, 1), (614, 0.5), (616, 0), (617, 0), (618, 0), (1302, 0), (1466, 0) };
                // Index 613 at 0.5 keys the intercom without any press; setting it back to 0 ends
                // the transmission.
                Send(panels, Cockpit(chinook.Append((613, 0.5)).ToArray()));
                Assert.NotNull(Until(intercom, RadioTransmissionType.ContentVoice));
                Send(panels, Cockpit(chinook.Append((613, 0)).ToArray()));
                Assert.NotNull(Until(intercom, RadioTransmissionType.EndTransmision));
            }
        }

        [Fact]
        public void Chinook_VoxSwitchHeldTwoSeconds_TurnsVoxOn_AndKeepsTheVolume()
        {
            using (var rig = new Rig())
            using (var app = new App())
            {
                RadioControls[] panels = Connect(app, "CH-47Fbl1");
                (int, double)[] chinook = { (591, 0.5), (593, 1), (595, 1), (597, 1), (599, 1), (613, 0), (614, 0.7), (617, 0), (618, 0), (1302, 0), (1466, 0) };
                // Held for more than two seconds, then released: VOX stays on and keys by voice
                // over the threshold (1 - 0.7), across later cockpit updates.
                foreach (int vox in Enumerable.Repeat(1, 9).Concat(Enumerable.Repeat(0, 6)))
                {
                    // Nine updates 300 ms apart hold 616 at 1 for about 2.7 s, longer than two
                    // seconds; six more release it for about 1.8 s.
                    Send(panels, Cockpit(chinook.Append((616, vox)).ToArray()));
                    Thread.Sleep(300);
                }
                // VOX stays on after the release, and the microphone keys panel 5.
                Assert.True(panels[5].Radio!.IsTransmitting);
                // The knob (0.7) was the base volume before VOX; radio 1's own knob halves it once.
                Assert.Equal(0.35f, Field<float>(panels[0], "_volume"), 3);
            }
        }

        [Fact]
        public void InputGainAboveOne_ClipsTheMicrophoneInsteadOfWrapping()
        {
            using (var rig = new Rig())
            using (var app = new App())
            {
                // Gain 2 doubles the half-scale sine to full scale, so its peaks must clip.
                app.Get<DorreLioConfiguration>("_configuration").InputGain = 2;
                RadioControls sender = Connect(app, "Controller")[0];
                var listener = rig.Listen(rig.NewRadio(sender.Frequency, "TEST"));
                var sent = Transmission(app, rig, sender, listener, () => sender.Radio!.IsTransmitting).Sent;
                foreach (var container in sent.Where(c => c.RadioTransmissionType == RadioTransmissionType.ContentVoice))
                {
                    var voice = new RadioTransmissionContentVoice();
                    voice.deserialize(container.Payload);
                    short[] samples = Enumerable.Range(0, voice.VoiceData.Length / 2).Select(i => BitConverter.ToInt16(voice.VoiceData, i * 2)).ToArray();
                    // Clipping puts the maximum exactly at 32767.
                    Assert.Equal(short.MaxValue, samples.Max());
                    // Pairs each sample with the one before it; a wrap from 32767 to -32768 would
                    // give a step of 65535, above the 32767 allowed.
                    Assert.All(samples.Skip(1).Select((s, i) => Math.Abs(s - samples[i])), step => Assert.InRange(step, 0, 32767));
                }
            }
        }

        [Fact]
        public void ReceivedDisVoice_BigEndianThenMuLawAtAnotherRate_IsPlayed()
        {
            using (var rig = new Rig())
            using (var app = new App())
            {
                RadioControls receiver = Connect(app, "Controller")[0];
                Radio other = rig.NewRadio(receiver.Frequency, "OTHER");
                rig.Listen(other);
                int from = rig.Written;
                // Everything is sent at once, so the 8 kHz packets arrive while the 44.1 kHz ones
                // are still playing.
                other.TransmitMessage(new RadioTransmissionBeginTransmission { Frequency = receiver.Frequency });
                // Half a second of 1 kHz each, sent at once: 16-bit big-endian at 44100 Hz, then
                // µ-law at 8000 Hz while the first still plays.
                foreach (var (type, rate) in new[] { (EncodingType.SIXTEEN_bitLinearPCM2sComplement_BigEndian, 44100), (EncodingType.EIGHT_bitmu_law_ITU_TG, 8000) })
                    for (int packet = 0; packet < 10; packet++)
                    {
                        // rate / 20 samples is 50 ms: 2205 samples at 44100 Hz or 400 at 8000 Hz,
                        // so ten packets make half a second per encoding.
                        short[] sine = Enumerable.Range(0, rate / 20).Select(i => (short)(16000 * Math.Sin(2 * Math.PI * 1000 * i / rate))).ToArray();
                        // mu-law gives one byte per sample; the big-endian branch writes the high
                        // byte first.
                        byte[] data = type == EncodingType.EIGHT_bitmu_law_ITU_TG ? sine.Select(NAudio.Codecs.MuLawEncoder.LinearToMuLawSample).ToArray()
                            : sine.SelectMany(s => new[] { (byte)(s >> 8), (byte)s }).ToArray();
                        var signal = new SignalPDU { EncodingScheme = new EncodingScheme { EncodingType = type }, SampleRate = (uint)rate, Data = data, DataLength = (ushort)(data.Length * 8), Samples = (ushort)sine.Length };
                        other.TransmitMessage(new RadioTransmissionContentVoice { Frequency = receiver.Frequency, SignalPDU = signal });
                    }
                other.TransmitMessage(new RadioTransmissionEndTransmission { Frequency = receiver.Frequency });
                // The status returns to Connected after the End, which shows the receiving thread
                // got through both encodings.
                Assert.True(app.WaitFor(() => Status(app, receiver) == "Connected"), "the receiving thread hangs");
                Thread.Sleep(1500);
                float[] played = rig.Frames(from);
                // The left channel keeps about 20 crossings per 10 ms, the 1 kHz tone, across both
                // rates.
                Assert.InRange(Rig.Crossings(played, 0), 17, 23);
                // Both halves are heard: 10 ms blocks with sound.
                int sounding = Enumerable.Range(0, played.Length / 882).Count(b => Rig.Rms(played.Skip(b * 882).Take(882).ToArray(), 0) > 0.05);
                Assert.InRange(sounding, 85, 115);
            }
        }

        [Fact]
        public void Reconnects_FollowABadPortTheRadioNumberAndADeletedRadio_AndServerChoiceWhileDisconnected()
        {
            using (var rig = new Rig())
            {
                // Two server entries, both on the relay's port, so switching between them can be
                // told apart only in the log.
                File.WriteAllText(Path.Combine(App.DataFolder, "CommunicationServers.cfg"), "[{\"Name\":\"Stand-in\",\"IPAddress\":\"127.0.0.1\",\"Port\":\"" + rig.Server.Port
                    + "\"},{\"Name\":\"Other\",\"IPAddress\":\"127.0.0.1\",\"Port\":\"" + rig.Server.Port + "\"}]");
                using (var app = new App())
                {
                    var port = app.Get<TextBox>("tbPort");
                    // A port that does not parse connects nothing, and the next connect still runs.
                    RadioControls old = Connect(app, "Controller", p =>
                    {
                        // A port that does not parse makes Connect throw; the port is restored
                        // before the helper runs its own Connect.
                        app.Ui(() => port.Text = "none");
                        Assert.ThrowsAny<Exception>(() => app.Call("Connect"));
                        app.Ui(() => port.Text = rig.Server.Port.ToString());
                    })[0];

                    // A new radio number rebuilds the panels, and the new ones are connected.
                    app.Ui(() => app.Get<NumericUpDown>("nudRadioNumber").Value = 5);
                    Assert.True(app.WaitFor(() => Panels(app).All(p => p != old && p.Radio?.IsConnected == true)), "the new panels are not connected");
                    Assert.False(old.Radio!.IsConnected);

                    // After a deleted radio, losing the server is still reported.
                    app.Click("bAddRadio");
                    app.Click("bDeleteRadio");
                    // Stopping the relay drops every connection, which must be reported.
                    rig.Server.Stop();
                    Assert.True(app.WaitFor(() => app.Messages.Any(m => m.StartsWith("Unexpected radio disconnect"))), "the lost server is not reported");
                    // Connect is enabled again after the loss.
                    Assert.True(app.Ui(() => app.Get<Button>("bConnect").Enabled));

                    // Choosing a server while disconnected does not connect.
                    int Connects() => app.Ui(() => app.Get<ListBox>("lbLog").Items.Cast<string>().Count(l => l.Contains("Connecting radio's")));
                    // Counts the log lines that announce a connect; choosing Other must not add
                    // one.
                    int connects = Connects();
                    app.Ui(() => app.Get<ComboBox>("cbCommunicationServer").Text = "Other");
                    Assert.Equal(connects, Connects());
                }
            }
        }

        /// <summary>
        /// Native SDL2 calls that create a virtual joystick which the program's input loop sees as
        /// a real device.
        /// </summary>
        private const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] private static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [DllImport(Sdl)] private static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(Sdl)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] private static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualHat(IntPtr joystick, int hat, byte value);

        [Fact]
        public void JoystickButtonAndHat_BoundWithSet_KeyTheirRadios()
        {
            using (var rig = new Rig())
            using (var app = new App())
            {
                // SDL started without a pad and its poll loop runs.
                Assert.DoesNotContain(app.Messages, m => m.Contains("controllers"));
                Assert.Equal(TaskStatus.Running, app.Get<Task>("inputListener").Status);
                RadioControls[] panels = Connect(app, "F-16C_50");
                var uhf = rig.Listen(rig.NewRadio(Uhf, "TEST"));
                var vhf = rig.Listen(rig.NewRadio(120000000, "TEST"));
                int index = SDL_JoystickAttachVirtual(1, 0, 4, 1); // a game controller, plugged in now
                // Opening the device gives the handle that the button and hat setters need.
                IntPtr stick = SDL_JoystickOpen(index);
                Assert.NotEqual(IntPtr.Zero, stick);
                // Each change waits 200 ms for the poll loop to see it.
                void Button(byte down) { SDL_JoystickSetVirtualButton(stick, 2, down); Thread.Sleep(200); }
                void Hat(byte up) { SDL_JoystickSetVirtualHat(stick, 0, up); Thread.Sleep(200); }
                try
                {
                    // Clicking bSet on panel 0 and then pressing button 2 binds that button; panel
                    // 1 is bound to the hat in the same way.
                    app.Ui(() => Field<Button>(panels[0], "bSet").PerformClick());
                    Button(1);
                    Button(0);
                    app.Ui(() => Field<Button>(panels[1], "bSet").PerformClick());
                    Hat(1);
                    Hat(0);
                    // The binding labels read 2 for the button and 1 for the hat.
                    Assert.Equal(new[] { "2", "1" }, app.Ui(() => panels.Select(p => Field<Label>(p, "lBindingValue").Text).ToArray()));

                    Button(1);
                    Thread.Sleep(300);
                    Button(0);
                    // The button keys only panel 0: voice follows the Begin at the UHF test radio,
                    // and the 120 MHz radio has received nothing.
                    Assert.Equal(RadioTransmissionType.ContentVoice, Until(uhf, RadioTransmissionType.EndTransmision)![1].RadioTransmissionType);
                    Assert.Equal(0, vhf.Count);
                    Hat(1);
                    Thread.Sleep(300);
                    Hat(0);
                    // The hat keys panel 1 on 120 MHz; the UHF radio sees no new Begin.
                    Assert.Equal(RadioTransmissionType.ContentVoice, Until(vhf, RadioTransmissionType.EndTransmision)![1].RadioTransmissionType);
                    Assert.DoesNotContain(uhf, c => c.RadioTransmissionType == RadioTransmissionType.BeginTransmission);
                }
                finally
                {
                    // The virtual device is closed and detached even when an assertion fails.
                    SDL_JoystickClose(stick);
                    SDL_JoystickDetachVirtual(index);
                }
            }
        }
    }
}
