/*
 * Tests the script installer and what the installed scripts do in a live run. Each test first
 * resets the Saved Games folder under App.Home to a chosen set of folders. It then either starts
 * the program through Dcs.StartApp or calls ScriptInstaller directly, and compares the installed
 * files with their copies in the build output. The client install must add the loader line to
 * Export.lua exactly once, after the lines already there. A missing DCS folder must produce
 * prompts and leave Saved Games absent. The last test runs a Lua 5.1 script over the installed
 * scripts against a RelayServer, and checks the window through two scenarios in turn.
 */
using ATC4DCS_DCSdataReceiver;
using ATC4DCS_GeoTools;
using ATC4DCS_ScriptInstaller;
using CommunicationServerStandIn;
using System.Diagnostics;
using System.Net;

namespace DorreLio.Tests
{
    /// <summary>
    /// Job 8 (scripts installed into HOME/Saved Games) and the installed scripts run by the DCS
    /// stand-in against the running program (job 7).
    /// </summary>
    public class ScriptInstallerTests
    {
        /// <summary>
        /// The exact line the client install must add to Export.lua. Lines are trimmed before
        /// comparison, so surrounding whitespace is tolerated, but any other difference fails the
        /// single-occurrence check.
        /// </summary>
        private const string Loader = "local ARESlfs=require('lfs');dofile(ARESlfs.writedir()..'Scripts/BRAMERO/BRAMERO_export.lua')";
        private static readonly string SavedGames = Path.Combine(App.Home, "Saved Games");

        /// <summary>Empties Saved Games, then creates the given folders in it.</summary>
        private static void SavedGamesWith(params string[] folders)
        {
            // The recursive delete keeps any file from an earlier test from surviving. With no
            // arguments the folder stays absent, which the missing-folder test relies on.
            if (Directory.Exists(SavedGames))
                Directory.Delete(SavedGames, true);
            foreach (string folder in folders)
                Directory.CreateDirectory(Path.Combine(SavedGames, folder));
        }

        /// <summary>
        /// The source is looked up by file name only, directly under the scripts folder, while the
        /// target keeps the relative path. For example, BRAMERO/connectDCS.lua is read from Client
        /// Scripts/connectDCS.lua and compared with Scripts/BRAMERO/connectDCS.lua.
        /// </summary>
        private static void AssertInstalled(string scripts, string target, params string[] files)
        {
            foreach (string file in files)
                Assert.Equal(File.ReadAllText(Path.Combine(Dcs.Output, scripts, Path.GetFileName(file))), File.ReadAllText(Path.Combine(target, file)));
        }

        [Fact]
        public void Start_InstallsClientScripts_AndLoaderLineOnce()
        {
            SavedGamesWith("DCS/Scripts");
            string export = Path.Combine(Dcs.Folder, "Scripts", "Export.lua");
            // Export.lua already holds another dofile line, which must stay at the top after the
            // install.
            File.WriteAllText(export, "dofile(lfs.writedir()..'Scripts/TacviewGameExport.lua')\n");

            // The program is started twice. The text saved after the first run lets the last
            // assertion show that the second run appends nothing.
            using (Dcs.StartApp()) { }
            string installed = File.ReadAllText(export);
            using (Dcs.StartApp()) { }

            AssertInstalled("Client Scripts", Path.Combine(Dcs.Folder, "Scripts"), "BRAMERO/BRAMERO_export.lua", "BRAMERO/connectDCS.lua",
                "BRAMERO/BRAMERO_serialization.lua", "BRAMERO/F16export.lua", "BRAMERO/CH_47Fexport.lua", "BRAMERO/AH_64Dexport.lua",
                "BRAMERO/FA_18C_export.lua", "Hooks/BRAMERO_clientHook.lua");
            Assert.StartsWith("dofile(lfs.writedir()..'Scripts/TacviewGameExport.lua')", installed);
            // Exactly one line, once trimmed, may equal Loader.
            Assert.Single(installed.Split('\n'), line => line.Trim() == Loader);
            Assert.Equal(installed, File.ReadAllText(export));
        }

        [Fact]
        public void Start_WithoutDcsFolder_AsksForIt()
        {
            // No DCS folder at all, so the install must fail and say so.
            SavedGamesWith();
            using (App app = Dcs.StartApp())
            {
                Assert.Contains(app.Messages, m => m.Contains("Please select the DCS folder in your Saved Games folder"));
                Assert.Contains(app.Messages, m => m.Contains("Select the DCS folder"));
                Assert.Contains(app.Messages, m => m.Contains("Error installing DCS client scripts"));
            }
            // The failed install must not create Saved Games.
            Assert.False(Directory.Exists(SavedGames));
        }

        /// <summary>A hook in Server Scripts goes to Scripts/Hooks, which the install creates.</summary>
        [Fact]
        public void InstallServerScripts_CopiesServerScriptsAndHooks()
        {
            SavedGamesWith("DCS.dcs_serverrelease");
            // The installer takes no path, so the working directory is moved to the build output
            // that holds Server Scripts.
            Environment.CurrentDirectory = Dcs.Output;
            string hook = Path.Combine(Dcs.Output, "Server Scripts", "BRAMERO_AirTrafficControl_Hook.lua");
            // This hook exists only for this test and is deleted in finally, so the output folder
            // is unchanged for other tests.
            File.WriteAllText(hook, "-- hook\n");
            try
            {
                Assert.True(ScriptInstaller.InstallServerScripts());

                // The hook lands in Scripts/Hooks under DCS.dcs_serverrelease, a folder that did
                // not exist before the call.
                AssertInstalled("Server Scripts", Path.Combine(SavedGames, "DCS.dcs_serverrelease", "Scripts"),
                    "BRAMERO/connectDCS.lua", "BRAMERO/BRAMERO_serialization.lua", "BRAMERO/MissionExportScript.lua", "Hooks/BRAMERO_AirTrafficControl_Hook.lua");
            }
            finally
            {
                File.Delete(hook);
            }
        }

        [Fact]
        public void DcsStandIn_OnInstalledScripts_DrivesTheProgram()
        {
            SavedGamesWith("DCS");
            // Port 0 lets the system pick a free port, which is later handed to the app through
            // server.Port.
            var server = new RelayServer(IPAddress.Loopback, 0);
            server.Start();
            string stubs = Dcs.Output;
            while (!File.Exists(Path.Combine(stubs, "stubs", "DCS", "dcs_standin.lua")))
                stubs = Path.GetDirectoryName(stubs.TrimEnd('/'))!;
            stubs = Path.Combine(stubs, "stubs", "DCS");
            // The DCS folder is passed in quotes because its path contains the space in Saved
            // Games. Standard error is redirected so that a failing run's message can go into the
            // assertion.
            Process Run(string scenario) => Process.Start(new ProcessStartInfo("lua5.1", "dcs_standin.lua \"" + Dcs.Folder + "\" " + scenario)
                { WorkingDirectory = stubs, UseShellExecute = false, RedirectStandardError = true })!;
            try
            {
                using (App app = Dcs.StartApp(server.Port))
                {
                    string Status() => app.Get<Label>("lDCSconnectionStatusValue").Text;
                    // Every child of flpRadios is cast to RadioControls; the list is read afresh
                    // on each call.
                    List<RadioControls> Panels() => app.Get<FlowLayoutPanel>("flpRadios").Controls.Cast<RadioControls>().ToList();
                    List<string> Log() => app.Get<ListBox>("lbLog").Items.Cast<string>().ToList();
                    // DCS ends: its status returns to waiting and every connection is closed.
                    void Ends(Process dcs)
                    {
                        // Allows up to 20 s for the Lua process to exit, and shows its standard
                        // error if the exit code is not 0.
                        Assert.True(dcs.WaitForExit(20000), "the DCS stand-in did not end");
                        Assert.True(dcs.ExitCode == 0, dcs.StandardError.ReadToEnd());
                        // Besides the label and the button, the receiver's private _clients
                        // collection is read by reflection and must be empty. The status text is
                        // shown if the wait times out.
                        Assert.True(app.WaitFor(() => Status() == "Waiting for mission start..." && app.Get<Button>("bConnect").Text == "Connect"
                            && RadioPanelTests.Field<System.Collections.ICollection>(app.Get<DCSdataReceiver>("_receiver"), "_clients").Count == 0), Status());
                    }

                    using (Process dcs = Run("scenario_f16.lua"))
                    {
                        // The scenario's player sits in the F-16C_50 from 0.5 s to 5 s.
                        Assert.True(app.WaitFor(() => app.Get<Button>("bConnect").Text == "Connected"), "radios not connected");
                        // Both controls are read on the UI thread in a single call.
                        Assert.Equal(("Mission started", "F-16C_50"), app.Ui(() => (Status(), app.Get<ComboBox>("cbProfile").Text)));
                        List<RadioControls> panels = app.Ui(Panels);
                        // One frequency per panel, in panel order and in Hz: 305 MHz and 127.5
                        // MHz.
                        Assert.Equal(new ulong[] { 305000000, 127500000 }, panels.Select(p => p.Frequency));
                        (double x, double y, double z) = GeoTools.GeodeticToECEF(41.93, 41.86, 10000); // 3048 m
                        // Every panel must hold this callsign and exactly these ECEF coordinates,
                        // since the doubles are compared without tolerance.
                        Assert.All(panels, p => Assert.Equal(("Viper 1-1", x, y, z), (p.Callsign, p.AntennaLocation.x, p.AntennaLocation.y, p.AntennaLocation.z)));
                        Ends(dcs);
                    }

                    // The next aircraft, in the second seat of an AH-64D_BLK_II whose transponder sends no
                    // reply: its own cockpit data, callsign and seat on every panel, the chat line logged,
                    // the player behind the ridge unheard.
                    app.Ui(() => app.Get<ListBox>("lbLog").Items.Clear());
                    using (Process dcs = Run("scenario_ah64.lua"))
                    {
                        // Waits for the logged chat line and for six panels, each showing the
                        // second seat's callsign with the other callsign listed as out of line of
                        // sight. The whole log is printed on timeout.
                        Assert.True(app.WaitFor(() => Log().Any(l => l.Contains("Text message received: Batumi Tower: Gunfighters, radio check"))
                            && Panels().Count == 6 && Panels().All(p => p.Callsign == "Gunfighter 2-1" && string.Join(",", p.NoLOSCallsigns.Callsigns) == "Gunfighter 2-2")),
                            string.Join("\n", app.Ui(Log)));
                        // Each panel reports seat 1 and the value 1.0 at cockpit-data index 377.
                        Assert.All(app.Ui(Panels), p => Assert.Equal((1, 1.0), (p.Seat, p.CockpitControls.CockpitData[377])));
                        Ends(dcs);
                    }
                    // The log was cleared before the second run, so this covers only the lines
                    // logged since then.
                    Assert.DoesNotContain(app.Ui(Log), l => l.Contains("[ERROR"));
                }
            }
            finally
            {
                // The server is stopped in finally, so a failed assertion does not leave its
                // listener open.
                server.Stop();
            }
        }
    }
}
