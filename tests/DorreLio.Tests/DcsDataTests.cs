using ATC4DCS_Common;
using ATC4DCS_DCSdataReceiver;
using ATC4DCS_Radio;
using ATC4DCS_RadioTransmissions;
using CommunicationServerStandIn;
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;

namespace DorreLio.Tests
{
    /// <summary>
    /// Job 7 (DCS data): the bytes the export scripts send, over TCP to the program's receiver on
    /// 127.0.0.1:60001, with the stand-in communication server selected.
    /// </summary>
    public class DcsDataTests : IDisposable
    {
        /// <summary>
        /// These are cockpit argument numbers for each aircraft; Cockpit gives every number listed
        /// here a value, so the program gets a full set for that aircraft.
        /// </summary>
        private static readonly int[] F16Args = { 417, 430, 431, 539, 542, 553, 701, 707 };
        private static readonly int[] AH64Args = { 334, 335, 336, 337, 338, 344, 345, 346, 375, 376, 377, 378, 379, 385, 386, 387,
            449, 450, 451, 452, 453, 459, 460, 461, 462, 463, 999, 1000, 1001, 1002, 1003, 1004, 1005 };
        /// <summary>
        /// Port 0 lets the system pick a free port, which StartApp writes into the program's server
        /// list.
        /// </summary>
        private readonly RelayServer _server = new RelayServer(IPAddress.Loopback, 0);
        private readonly App _app;
        private readonly TcpClient _dcs;

        /// <summary>
        /// The order matters: the server must be listening before the program reads its
        /// configuration, and the receiver exists only once the window is open.
        /// </summary>
        public DcsDataTests()
        {
            _server.Start();
            _app = Dcs.StartApp(_server.Port);
            _dcs = Dcs.ConnectToReceiver();
            // The status text doubles as the failure message, so a timeout shows what the label
            // said.
            Assert.True(_app.WaitFor(() => Status == "Connected"), Status);
        }

        /// <summary>
        /// This is the reverse of the start order; the window closes before the relay stops.
        /// </summary>
        public void Dispose()
        {
            _dcs.Close();
            _app.Dispose();
            _server.Stop();
        }

        private string Status => _app.Ui(() => _app.Get<Label>("lDCSconnectionStatusValue").Text);
        /// <summary>
        /// Every control in the panel must be a RadioControls, or the cast throws.
        /// </summary>
        private List<RadioControls> Panels => _app.Ui(() => _app.Get<FlowLayoutPanel>("flpRadios").Controls.Cast<RadioControls>().ToList());

        private void Send(DCSdataExport data)
        {
            // Each message goes out wrapped in a DCSexportDataContainer, as the export scripts
            // send it.
            byte[] bytes = new DCSexportDataContainer(data).serialize();
            _dcs.GetStream().Write(bytes, 0, bytes.Length);
        }

        private static DCSdataExport Control(DCSexportDataType type) => new DCSdataExport { MessageType = type, MessageVersion = 1 };

        private static DCSdataExport_IFF_ModeS ModeS(string type, string callsign, uint code = 1200) => new DCSdataExport_IFF_ModeS
        {
            Identification = code, Altitude = 10000, playerID = 16777472, Callsign = callsign,
            Latitude = 41.93, Longitude = 41.86, Heading = 90, AircraftTypeDesignator = type
        };

        /// <summary>
        /// Every listed argument is 0 except arg. Example: Cockpit(F16Args, 553, 1) sets 553 to 1
        /// and the other seven to 0.
        /// </summary>
        private static DCSdataExportCockpitControls Cockpit(int[] args, int arg, double value)
        {
            var controls = new DCSdataExportCockpitControls();
            foreach (int a in args)
                controls.CockpitData[a] = a == arg ? value : 0;
            return controls;
        }

        private static DCSdataExportRadioSettings Radios(params double[] frequencies)
        {
            var settings = new DCSdataExportRadioSettings();
            settings.RadioSettingsList.AddRange(frequencies.Select(f => new DCSRadioSettings { Frequency = f }));
            return settings;
        }

        /// <summary>
        /// Sends the messages again every second, as the export script reports, until done (at most
        /// ten times): a radio that misses the program's 500 ms connect timeout is retried so.
        /// </summary>
        private bool Report(Func<bool> done, params DCSdataExport[] messages)
        {
            // There are 100 checks at 100 ms, with the messages sent at i = 0, 10, …, 90. That is
            // ten sends and about ten seconds in all.
            for (int i = 0; i < 100; i++)
            {
                if (i % 10 == 0)
                    foreach (DCSdataExport message in messages)
                        Send(message);
                Thread.Sleep(100);
                if (done())
                    return true;
            }
            return false;
        }

        [Fact]
        public void PlayerInSlotWithIffAndRadioSettings_ConnectsRadios_PlayerStopDisconnects()
        {
            // PLAYERSTART comes first and is not repeated; only the identity and radio reports are
            // resent.
            Send(Control(DCSexportDataType.Control_PLAYERSTART));

            Assert.True(Report(() => _app.Ui(() => _app.Get<Button>("bConnect").Text == "Connected"), ModeS("FA_18C", "Hornet 1-1"), Radios(251000000, 127500000)));
            foreach (RadioControls panel in Panels)
            {
                Assert.True(panel.Radio.IsConnected);
                Assert.Equal("Hornet 1-1", panel.Radio.Callsign);
                // Each radio is tuned to its own panel's frequency, not to the order of the
                // frequencies sent.
                Assert.Equal(panel.Frequency, panel.Radio.Frequency);
            }

            Send(Control(DCSexportDataType.Control_PLAYERSTOP));
            // PLAYERSTOP alone must disconnect everything; no other message follows it.
            Assert.True(_app.WaitFor(() => _app.Get<Button>("bConnect").Text == "Connect"));
            Assert.All(Panels, panel => Assert.False(panel.Radio.IsConnected));
        }

        /// <summary>A radio on 1090 MHz that keeps every reply the transponder sends, read as Mode S.</summary>
        private Radio Interrogator(ConcurrentQueue<(RadioTransmissionContainer Container, RadioTransmission_IFF_ModeS Reply)> replies)
        {
            // The interrogator joins the same relay as the program's radios, so it hears what the
            // transponder sends on 1090 MHz.
            var interrogator = new Radio(1090000000, "Interrogator", IPAddress.Loopback, _server.Port, false, 500);
            interrogator.RadioTransmissionReceived += (s, e) =>
            {
                var reply = new RadioTransmission_IFF_ModeS();
                // Replies of any other type are still queued, with an empty reply object. The Mode
                // C test matches them by container type alone.
                if (e.Container.RadioTransmissionType == RadioTransmissionType.IFF_ModeS)
                    reply.deserialize(e.Container.Payload);
                replies.Enqueue((e.Container, reply));
            };
            // Listen must succeed here, or no reply could ever arrive and the wait would only time
            // out.
            Assert.True(interrogator.Listen());
            return interrogator;
        }

        [Fact]
        public void ModeS_WithTransponderOn_SendsIffReplyOn1090MHz_AndNothingWhenOff()
        {
            var replies = new ConcurrentQueue<(RadioTransmissionContainer Container, RadioTransmission_IFF_ModeS Reply)>();
            Radio interrogator = Interrogator(replies);
            try
            {
                // Each aircraft: the transponder off (code 7000), then on (code 1200); only replies
                // with code 1200 may come.
                foreach ((string type, int[] args, int arg, double on) in new[] { ("F-16C_50", F16Args, 539, 1.0), ("AH-64D_BLK_II", AH64Args, 1001, 5.0) })
                {
                    // Each aircraft gets a distinct callsign, so replies from the earlier aircraft
                    // are kept out of the checks.
                    string callsign = "Callsign of " + type;
                    var cockpit = Cockpit(args, 553, 1); // F-16C_50: Mode S selected
                    Send(cockpit);
                    // This report is sent once while the transponder argument is still 0. Any
                    // reply from this state would carry code 7000 and fail the check below.
                    Send(ModeS(type, callsign, 7000));
                    // The same object is changed in place, so every resend by Report carries the
                    // "on" value.
                    cockpit.CockpitData[arg] = on;

                    Assert.True(Report(() => replies.Any(r => r.Reply.Callsign == callsign), cockpit, ModeS(type, callsign)), "no IFF reply from " + type);
                    // This check covers every reply with this callsign, not just the first one
                    // that ended Report.
                    Assert.All(replies.Where(r => r.Reply.Callsign == callsign), r => Assert.Equal((RadioTransmissionType.IFF_ModeS, 1090000000UL, 1200u),
                        (r.Container.RadioTransmissionType, r.Container.Frequency, r.Reply.Identification)));
                    Send(Control(DCSexportDataType.Control_PLAYERSTOP)); // closes the transponder
                }
            }
            finally
            {
                interrogator.CloseConnection();
            }
        }

        [Fact]
        public void TransponderFirstInModeC_ThenModeS_RadiosConnect_AndReplyCarriesCallsign()
        {
            var replies = new ConcurrentQueue<(RadioTransmissionContainer Container, RadioTransmission_IFF_ModeS Reply)>();
            Radio interrogator = Interrogator(replies);
            try
            {
                Send(Control(DCSexportDataType.Control_PLAYERSTART));
                var cockpit = Cockpit(AH64Args, 1001, 3); // Mode C: the transponder starts with no callsign
                // Report stops at the first Mode C transmission; its reply is never deserialized.
                Assert.True(Report(() => replies.Any(r => r.Container.RadioTransmissionType == RadioTransmissionType.IFF_ModeC), cockpit, ModeS("AH-64D_BLK_II", "Hawk 1-1")));
                // The value 5 is the one the Mode S test uses for the AH-64.
                cockpit.CockpitData[1001] = 5;

                Assert.True(Report(() => _app.Ui(() => _app.Get<Button>("bConnect").Text == "Connected"), cockpit, ModeS("AH-64D_BLK_II", "Hawk 1-1"), Radios(127000000, 251000000, 30000000, 30050000, 5000000, 2)));
                // No report is resent during this wait; it relies on the cockpit and identity
                // already sent.
                Assert.True(_app.WaitFor(() => replies.Any(r => (r.Container.RadioTransmissionType, r.Reply.Callsign) == (RadioTransmissionType.IFF_ModeS, "Hawk 1-1"))));
            }
            finally
            {
                interrogator.CloseConnection();
            }
        }

        /// <summary>
        /// The count is read on the UI thread from the receiver's private _clients collection.
        /// </summary>
        private int Clients => _app.Ui(() => RadioPanelTests.Field<System.Collections.ICollection>(_app.Get<DCSdataReceiver>("_receiver"), "_clients").Count);

        [Fact]
        public void ConnectionResetWhileAccepted_OthersStillAccepted_AndWindowCloseClosesThem()
        {
            // The UI thread held: the receiver waits in its connected event for the second
            // connection, so the third resets before it is accepted.
            TcpClient second = null!;
            // Both connections are made while the UI thread is blocked inside this delegate.
            _app.Ui(() =>
            {
                second = Dcs.ConnectToReceiver();
                TcpClient third = Dcs.ConnectToReceiver();
                // A linger time of zero makes Close send a reset instead of a normal shutdown.
                third.Client.LingerState = new LingerOption(true, 0);
                third.Close(); // a reset
                Thread.Sleep(300);
            });
            using TcpClient fourth = Dcs.ConnectToReceiver();
            // Three connections are expected: _dcs, second and fourth. The reset one must not be
            // counted, nor may it stop the later ones.
            Assert.True(_app.WaitFor(() => Clients == 3), "connections accepted: " + Clients);

            // Closing the window here is what must close the connections. The test's own Dispose
            // calls it again; that call finds the UI thread already ended.
            _app.Dispose();
            foreach (TcpClient dcs in new[] { _dcs, second, fourth })
            {
                // With the timeout, a connection that is still open fails the Read after five
                // seconds instead of blocking it.
                dcs.ReceiveTimeout = 5000;
                // A read of 0 bytes means the receiver closed its end.
                Assert.Equal(0, dcs.GetStream().Read(new byte[1], 0, 1));
            }
        }
    }

    /// <summary>Job 7: DCS messages read back through the base type, as a handler holding a DCSdataExport reads them.</summary>
    public class DcsMessageTests
    {
        private static T ReadBack<T>(T sent) where T : DCSdataExport, new()
        {
            // The variable is typed as the base class, so deserialize is reached as a handler
            // holding a DCSdataExport would reach it.
            DCSdataExport read = new T();
            Assert.True(read.deserialize(sent.serialize()));
            return (T)read;
        }

        [Fact]
        public void Messages_ReadThroughTheBaseType_KeepTheirFields()
        {
            var cockpit = ReadBack(new DCSdataExportCockpitControls { CockpitData = { [539] = 1.0 } });
            var engines = ReadBack(new DCSdataExportEngineInfo { RPMleftEngine = 80, RPMrightEngine = 81 });
            var mission = ReadBack(new DCSdataExportMissionNameAndTheatre { MissionName = "Training", Theatre = "Caucasus" });
            var weather = ReadBack(new DCSdataExportMissionWeather { Temperature = 15, CloudPreset = "Preset1", Visibility = 80000 });

            // Fields from the four message types are compared in one tuple, so one failure shows
            // them all.
            Assert.Equal((1.0, 80.0, 81.0, "Training", "Caucasus", 15.0, "Preset1", 80000), (cockpit.CockpitData[539], engines.RPMleftEngine, engines.RPMrightEngine,
                mission.MissionName, mission.Theatre, weather.Temperature, weather.CloudPreset, weather.Visibility));
        }

        [Fact]
        public void TimeCoordination_ReadBack_KeepsTheUtcTime()
        {
            // 14:00 local time on the Caucasus map is 10:00 UTC.
            var time = ReadBack(new DCSdataExport_TimeCoordination { MissionTimeUTC = "2016 6 21 14 0 0 Caucasus" });

            // The map is expected as the string's last word, apart from the time.
            Assert.Equal((new DateTime(2016, 6, 21, 10, 0, 0), "Caucasus"), (time.MissionTimeUTC_DateTime, time.Map));
        }
    }

    /// <summary>Job 15: DCSmissionImporter on a .miz file.</summary>
    public class DcsMissionImporterTests
    {
        [Fact]
        public void MissionImporter_ReadsMissionEntry_AndThrowsWithoutIt()
        {
            string miz = Path.Combine(App.Home, "test.miz");
            // ZipFile.Open in Create mode will not overwrite a file, so any earlier test.miz is
            // removed first.
            File.Delete(miz);
            // The writer is disposed before the archive, so the entry is written out before the
            // archive is closed.
            using (ZipArchive zip = ZipFile.Open(miz, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("mission").Open()))
                writer.Write("{\"theatre\":\"Caucasus\",\"sortie\":\"DictKey_sortie_4\",\"date\":{\"Day\":21,\"Year\":2016,\"Month\":6},\"start_time\":43200}");

            Mission mission = new DCSmissionImporter(miz).Mission;

            Assert.Equal(("Caucasus", "DictKey_sortie_4", 2016, 6, 21, 43200), (mission.theatre, mission.sortie, mission.date.Year, mission.date.Month, mission.date.Day, mission.start_time));
            // The file is deleted again before the second archive, for the same reason.
            File.Delete(miz);
            using (ZipArchive zip = ZipFile.Open(miz, ZipArchiveMode.Create))
                zip.CreateEntry("options");
            // This archive has no "mission" entry, only "options", and the importer must throw.
            Assert.Throws<InvalidOperationException>(() => new DCSmissionImporter(miz));
        }
    }

    /// <summary>
    /// Starts the program for the DCS tests: fresh data with the stand-in server selected, started
    /// from the test output folder, which holds "Client Scripts" and "Server Scripts" (copied there
    /// through the program's project reference) as the installer expects.
    /// </summary>
    internal static class Dcs
    {
        /// <summary>
        /// This port is fixed, so only one window's receiver can be listening at a time.
        /// </summary>
        public const int ReceiverPort = 60001;
        public static readonly string Folder = Path.Combine(App.Home, "Saved Games", "DCS");
        public static readonly string Output = Path.GetDirectoryName(typeof(Dcs).Assembly.Location)!;

        public static App StartApp(int? serverPort = null)
        {
            // The program resolves its script folders from the current directory, so it must be
            // the test output folder.
            Environment.CurrentDirectory = Output;
            // A plain delete is used here, not App's retrying one, and the folder is then
            // recreated empty.
            if (Directory.Exists(App.DataFolder))
                Directory.Delete(App.DataFolder, true);
            Directory.CreateDirectory(App.DataFolder);
            // The port is written as a JSON string in the single server entry.
            if (serverPort != null)
                File.WriteAllText(Path.Combine(App.DataFolder, "CommunicationServers.cfg"),
                    "[{\"Name\":\"Stand-in\",\"IPAddress\":\"127.0.0.1\",\"Port\":\"" + serverPort + "\"}]");
            // An earlier window's receiver frees the port shortly after it closes.
            Assert.True(SpinWait.SpinUntil(() =>
            {
                // Starting and stopping a listener on the port shows that no earlier receiver
                // still holds it.
                try { var probe = new TcpListener(IPAddress.Loopback, ReceiverPort); probe.Start(); probe.Stop(); return true; }
                catch (SocketException) { return false; }
            }, TimeSpan.FromSeconds(10)), "port " + ReceiverPort + " stays in use");
            // The data folder is already fresh here, so App is not asked to delete it.
            return new App();
        }

        public static TcpClient ConnectToReceiver()
        {
            // Attempts 0–49 that fail wait 100 ms and retry. A failure on attempt 50 escapes the
            // filter and throws, so the receiver gets about five seconds to appear.
            for (int i = 0; ; i++)
            {
                try { return new TcpClient("127.0.0.1", ReceiverPort); }
                catch (SocketException) when (i < 50) { Thread.Sleep(100); }
            }
        }
    }
}
