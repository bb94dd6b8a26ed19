/*
 * Drives the main window end to end through App, which runs Main, runs lambdas on the UI thread,
 * answers modal dialogs through a handler and calls private members by name. Most tests run two
 * App instances in turn. The first changes something and closes, which writes the data folder, and
 * the second checks that the change came back. freshData starts the first instance from an empty
 * folder. Press, Descendants and Fill are the helpers that dialog handlers use to find, fill and
 * confirm controls.
 */
using System.Drawing;
using ATC4DCS_Common;
using System.Diagnostics;

namespace DorreLio.Tests
{
    /// <summary>
    /// The main window's own jobs, through Main as Program creates it: start, profiles, servers,
    /// window state, help links, log and licence.
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>Clicks the button with this text on a dialog, if it has one.</summary>
        internal static bool Press(Form dialog, string text)
        {
            // Ampersands mark access keys in Windows Forms button text, so they are stripped
            // before comparing. The first match in depth-first order is clicked, and a null match
            // means the dialog has no such button.
            Button? button = Descendants(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == text);
            button?.PerformClick();
            return button != null;
        }

        /// <summary>
        /// Yields every control below this one, each parent before its own children, at every
        /// nesting level; the control passed in is not itself included.
        /// </summary>
        internal static IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>
        /// Sets the text of each named control, searching all nesting levels; a name that is not
        /// found throws on the [0] index. Returning true lets a dialog handler chain it with Press
        /// using &amp;&amp;.
        /// </summary>
        private static bool Fill(Form dialog, params (string Name, string Text)[] fields)
        {
            foreach (var (name, text) in fields)
                dialog.Controls.Find(name, true)[0].Text = text;
            return true;
        }

        [Fact]
        public void FirstStartShowsBuiltInProfilesAndKeepsThem()
        {
            // freshData starts from an empty data folder, so these counts are what a first start
            // shows.
            using (var app = new App(freshData: true))
            {
                Assert.Equal(5, app.Ui(() => app.Get<ComboBox>("cbProfile").Items.Count));
                Assert.True(app.Ui(() => app.Get<FlowLayoutPanel>("flpRadios").Controls.Count) > 0);
                Assert.NotNull(app.Ui(() => app.Get<PictureBox>("pbHeader").Image));
                Assert.NotNull(app.Ui(() => app.Form.Icon));
                Assert.Equal(6, app.Ui(() => app.Get<TabControl>("tcGeneral").TabCount));
                Assert.Contains(app.Ui(() => app.Get<ListBox>("lbLog").Items.Cast<string>().ToList()), entry => entry.Contains("Application started"));
                // The profile chosen here before closing is what the second start must select
                // again.
                app.Ui(() => app.Get<ComboBox>("cbProfile").Text = "CH-47Fbl1");
            }
            // Read after the first App is disposed, once the profiles have been written; each
            // built-in name must appear as a quoted JSON string.
            string profiles = File.ReadAllText(Path.Combine(App.DataFolder, "RadioProfiles.cfg"));
            foreach (string name in new[] { "F-16C_50", "AH-64D_BLK_II", "CH-47Fbl1", "Controller", "FA_18C" })
                Assert.Contains("\"" + name + "\"", profiles);
            using (var app = new App())
            {
                Assert.Equal("CH-47Fbl1", app.Ui(() => app.Get<ComboBox>("cbProfile").Text));
                // The CH-47 profile brings six radio panels.
                Assert.Equal(6, app.Ui(() => app.Get<FlowLayoutPanel>("flpRadios").Controls.Count));
            }
        }

        [Fact]
        public void UnreadableProfilesFileIsLeftAsItIs()
        {
            string file = Path.Combine(App.DataFolder, "RadioProfiles.cfg");
            // An empty run first creates the data folder; the profiles file is then overwritten
            // with truncated JSON.
            using (new App(freshData: true)) { }
            File.WriteAllText(file, "{ \"Tower\": ");
            using (var app = new App())
                Assert.Empty(app.Ui(() => app.Get<ComboBox>("cbProfile").Items));
            // The file must come back byte for byte: loading failed, and nothing was saved over it
            // on close.
            Assert.Equal("{ \"Tower\": ", File.ReadAllText(file));
        }

        [Fact]
        public void CustomProfilesAndRadiosAreAddedRemovedAndKept()
        {
            using (var app = new App(freshData: true))
            {
                var profiles = app.Get<ComboBox>("cbProfile");
                var radios = app.Get<FlowLayoutPanel>("flpRadios");
                string? name = null;
                // Each modal form the window opens goes to this handler. The profile form is
                // cancelled while name is null and filled and confirmed otherwise, and a
                // confirmation titled Question gets Yes.
                app.Dialog = f =>
                {
                    if (f is NewProfileForm)
                    {
                        if (name == null) return Press(f, "Cancel");
                        return Fill(f, ("tbProfileName", name)) && Press(f, "OK");
                    }
                    return f.Text == "Question" && Press(f, "Yes");
                };
                app.Click("bAddProfile");
                Assert.True(app.WaitFor(() => !app.Form.OwnedForms.Any()), "line 72");
                // Cancelling adds nothing, so the five built-in profiles remain.
                Assert.Equal(5, app.Ui(() => profiles.Items.Count));

                name = "Tower";
                app.Click("bAddProfile");
                Assert.True(app.WaitFor(() => profiles.Text == "Tower" && radios.Controls.Count == 1), "line 77 " + app.Ui(() => profiles.Text + radios.Controls.Count + string.Join("|", app.Messages) + string.Join(",", profiles.Items.Cast<string>())));
                Assert.True(app.Ui(() => app.Get<Button>("bAddRadio").Enabled));
                // name is still Tower, so this is a duplicate and the count stays at the five
                // built-ins plus Tower.
                app.Click("bAddProfile");
                Assert.Equal(6, app.Ui(() => profiles.Items.Count));

                app.Click("bAddRadio");
                Assert.Equal(2, app.Ui(() => radios.Controls.Count));
                // The added radio gets the next number, 2.
                Assert.Equal(new byte[] { 1, 2 }, app.Ui(() => radios.Controls.Cast<RadioControls>().Select(rc => rc.RadioNumber).ToArray()));
                app.Click("bDeleteRadio");
                Assert.Equal(1, app.Ui(() => radios.Controls.Count));
                // Each box gets its text and then loses focus to the next control, before the
                // profile is switched away and saved; the second App checks that the values were
                // stored.
                app.Ui(() =>
                {
                    var callsign = radios.Controls[0].Controls.Find("tbCallsign", true)[0];
                    callsign.Text = "Batumi Tower";
                    callsign.Focus();
                    var frequency = radios.Controls[0].Controls.Find("tbFrequency", true)[0];
                    // Typed in MHz, read back later as 128010000 Hz.
                    frequency.Text = "128.010";
                    frequency.Focus();
                    app.Get<Button>("bAddRadio").Focus();
                });

                app.Ui(() => profiles.Text = "F-16C_50");
                app.Click("bRemoveProfile");
                // A built-in profile is refused with a message, so F-16C_50 stays.
                Assert.Contains(app.Messages, m => m.Contains("You cannot delete a non-custom profile"));
            }
            using (var app = new App())
            {
                var radios = app.Get<FlowLayoutPanel>("flpRadios");
                app.Ui(() => app.Get<ComboBox>("cbProfile").Text = "Tower");
                Assert.Equal("Batumi Tower", app.Ui(() => ((RadioControls)radios.Controls[0]).RadioConfiguration.Callsign));
                Assert.Equal(128010000UL, app.Ui(() => ((RadioControls)radios.Controls[0]).RadioConfiguration.Frequency));
                app.Dialog = f => f.Text == "Question" && Press(f, "Yes");
                app.Click("bRemoveProfile");
                Assert.True(app.WaitFor(() => !app.Get<ComboBox>("cbProfile").Items.Contains("Tower")), "line 106");
                // After Tower is removed, the selection lands on AH-64D_BLK_II with its six
                // radios.
                Assert.Equal(("AH-64D_BLK_II", 6), app.Ui(() => (app.Get<ComboBox>("cbProfile").Text, radios.Controls.Count)));
            }
            Assert.DoesNotContain("\"Tower\"", File.ReadAllText(Path.Combine(App.DataFolder, "RadioProfiles.cfg")));
        }

        [Fact]
        public void ServersAreAddedSelectedRemovedAndKept()
        {
            using (var app = new App(freshData: true))
            {
                var servers = app.Get<ComboBox>("cbCommunicationServer");
                foreach (var (name, address, port) in new[] { ("Home", "127.0.0.1", "60000"), ("Club", "127.0.0.2", "60005") })
                {
                    // The lambda captures this iteration's name, address and port, so each Add
                    // opens the server form and fills it with that entry.
                    app.Dialog = f => f is CommunicationServerForm && Fill(f, ("tbName", name), ("tbIPAddress", address), ("tbPort", port)) && Press(f, "OK");
                    app.Click("bAddServer");
                    Assert.True(app.WaitFor(() => servers.Items.Contains(name)), "line 121");
                }
                app.Ui(() => servers.Text = "Home");
                // Choosing a server by name fills the address and port boxes from its stored
                // entry.
                Assert.Equal(("127.0.0.1", "60000"), app.Ui(() => (app.Get<TextBox>("tbIPAddress").Text, app.Get<TextBox>("tbPort").Text)));
            }
            Assert.Contains("\"Club\"", File.ReadAllText(Path.Combine(App.DataFolder, "CommunicationServers.cfg")));
            using (var app = new App())
            {
                var servers = app.Get<ComboBox>("cbCommunicationServer");
                // The selected server is kept across runs.
                Assert.Equal("Home", app.Ui(() => servers.Text));
                Assert.Equal("60000", app.Ui(() => app.Get<TextBox>("tbPort").Text));
                app.Dialog = f => f.Text == "Question" && Press(f, "Yes");
                app.Click("bRemoveServer");
                // Removing the selected server leaves one entry and selects it, and its address
                // then shows.
                Assert.True(app.WaitFor(() => servers.Items.Count == 1 && servers.Text == "Club"), "line 134");
                Assert.Equal("127.0.0.2", app.Ui(() => app.Get<TextBox>("tbIPAddress").Text));
            }
            Assert.DoesNotContain("\"Home\"", File.ReadAllText(Path.Combine(App.DataFolder, "CommunicationServers.cfg")));
        }

        [Fact]
        public void WindowSizePositionAndTabComeBack()
        {
            using (var app = new App(freshData: true))
            {
                // Set on the UI thread and saved when the window closes.
                app.Ui(() =>
                {
                    app.Form.Size = new Size(700, 640);
                    app.Form.Location = new Point(40, 50);
                    // Index 5 is the last of the six tabs counted in the first-start test.
                    app.Get<TabControl>("tcGeneral").SelectedIndex = 5;
                });
            }
            using (var app = new App())
            {
                Assert.Equal(new Size(700, 640), app.Ui(() => app.Form.Size));
                Assert.Equal(new Point(40, 50), app.Ui(() => app.Form.Location));
                Assert.Equal(5, app.Ui(() => app.Get<TabControl>("tcGeneral").SelectedIndex));
            }
        }

        [Fact]
        public void DisSettingsAreKept()
        {
            using (var app = new App())
            {
                Assert.Contains("Netherlands", app.Ui(() => app.Get<ComboBox>("cbDIScountry").Items.Cast<string>().ToList()));
                app.Ui(() =>
                {
                    app.Get<NumericUpDown>("nudSiteID").Value = 7;
                    app.Get<NumericUpDown>("nudExerciseID").Value = 3;
                    app.Get<NumericUpDown>("nudRadioNumber").Value = 4;
                    app.Get<ComboBox>("cbDIScountry").Text = "Netherlands";
                });
            }
            using (var app = new App())
            {
                // All three numeric settings and the country must come back from the saved
                // configuration.
                Assert.Equal(new decimal[] { 7, 3, 4 }, app.Ui(() => new[] { app.Get<NumericUpDown>("nudSiteID").Value, app.Get<NumericUpDown>("nudExerciseID").Value, app.Get<NumericUpDown>("nudRadioNumber").Value }));
                Assert.Equal("Netherlands", app.Ui(() => app.Get<ComboBox>("cbDIScountry").Text));
            }
        }

        [Fact]
        public void HelpLinksOpenThroughTheDesktop()
        {
            // A script named xdg-open goes into a temporary folder that is put first on PATH, so
            // opening a link runs it instead; the script appends each argument to opened.txt.
            string bin = Path.Combine(Path.GetTempPath(), "dorrelio-xdg");
            string record = Path.Combine(bin, "opened.txt");
            Directory.CreateDirectory(bin);
            // Deleting the record first means only this run's openings are read.
            File.Delete(record);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + record + "\n");
            // The script must be executable, or the PATH lookup will not run it.
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open"))!.WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH")!;
            // Colon is the PATH separator on Linux and other Unix systems.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                using (var app = new App())
                {
                    foreach (string link in new[] { "llHelpLink", "llHelpLinkOffline" })
                        app.Call(link + "_LinkClicked", app.Get<LinkLabel>(link), new LinkLabelLinkClickedEventArgs(app.Get<LinkLabel>(link).Links[0]));
                    // Opening happens in another process, so this polls up to 50 x 100 ms = 5 s
                    // for both lines to appear.
                    for (int i = 0; i < 50 && (!File.Exists(record) || File.ReadAllLines(record).Length < 2); i++)
                        Thread.Sleep(100);
                }
                string[] opened = File.ReadAllLines(record);
                // The first line is the online help address and the second is the offline manual
                // as a path.
                Assert.StartsWith("https://", opened[0]);
                Assert.EndsWith("/Manual/BRAMERO-Product-Manual-V1.0.pdf", opened[1]);
                // The offline link must name a manual that exists in a Manual folder next to the
                // main assembly.
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(Main).Assembly.Location)!, "Manual", Path.GetFileName(opened[1]))));
            }
            finally
            {
                // PATH is restored even when an assertion fails, so later tests do not pick up the
                // script.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void LogLevelFiltersEntriesAndIsKept()
        {
            // The log file name is taken from a new LoggerConfiguration, which must match the file
            // the program writes.
            string logFile = new LoggerConfiguration().LOG_FILENAME;
            using (var app = new App())
            {
                Assert.Contains("Application started", File.ReadAllText(logFile));
                Assert.Equal(new[] { "ERROR", "WARNING", "INFORMATION", "INFO_DETAILED", "DEBUG", "ALWAYS" }, app.Ui(() => app.Get<ComboBox>("cbLoglevel").Items.Cast<string>().ToArray()));
                app.Ui(() => app.Get<ComboBox>("cbLoglevel").Text = "WARNING");
                // Logged through the shared Logger right after the level is switched: the
                // INFORMATION entry is filtered out and the WARNING entry is shown.
                Logger.getInstance().Log(LogType.INFORMATION, "not shown");
                Logger.getInstance().Log(LogType.WARNING, "shown");
                var entries = app.Ui(() => app.Get<ListBox>("lbLog").Items.OfType<string>().ToList());
                Assert.DoesNotContain(entries, e => e.EndsWith("not shown"));
                // "not shown" also ends in "shown", but the check above has ruled it out, so this
                // match can only be the warning.
                Assert.Contains(entries, e => e.EndsWith("shown"));
            }
            using (var app = new App())
            {
                Assert.Equal("WARNING", app.Ui(() => app.Get<ComboBox>("cbLoglevel").Text));
                // Set back to INFORMATION and saved on close, so later starts use that level
                // again.
                app.Ui(() => app.Get<ComboBox>("cbLoglevel").Text = "INFORMATION");
            }
        }

        [Fact]
        public void WithoutAValidLicenceDISStaysOffAndConnectRefuses()
        {
            // A file whose content the licence check rejects, as the message awaited below shows.
            string chosen = Path.Combine(Path.GetTempPath(), "my-license.txt");
            File.WriteAllText(chosen, "bm90IGEgbGljZW5jZQ==\n");
            using (var app = new App())
            {
                Assert.Contains(app.Messages, m => m.Contains("License file (license.txt) not found"));
                Assert.False(app.Ui(() => app.Get<CheckBox>("cbDISenabled").Enabled));
                // Selecting the DIS tab inside the lambda returns a non-null tab, so the result
                // rests on the label being visible.
                Assert.True(app.Ui(() => (app.Get<TabControl>("tcGeneral").SelectedTab = app.Get<TabPage>("tpDIS")) != null && app.Get<Label>("lLicenseDoesNotIncludeDIS").Visible));

                app.Dialog = f =>
                {
                    if (f.Text != "Open") return false;
                    // The editable, visible combo box of the Open dialog takes the path as if it
                    // were typed.
                    Descendants(f).OfType<ComboBox>().First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = chosen;
                    return Press(f, "Open");
                };
                app.Click("bInstallLicense");
                Assert.True(app.WaitFor(() => app.Messages.Any(m => m.Contains("License not valid."))), "line 230");
                // Installing copies the chosen file as license.txt into the log file's folder,
                // even though the check then fails.
                Assert.Equal(File.ReadAllText(chosen), File.ReadAllText(Path.Combine(Path.GetDirectoryName(new LoggerConfiguration().LOG_FILENAME)!, "license.txt")));

                // Without a valid licence, Connect leaves the Connect button enabled and
                // Disconnect disabled, and gives no panel a Radio.
                app.Click("bConnect");
                Assert.True(app.Ui(() => app.Get<Button>("bConnect").Enabled));
                Assert.False(app.Ui(() => app.Get<Button>("bDisconnect").Enabled));
                Assert.All(app.Ui(() => app.Get<FlowLayoutPanel>("flpRadios").Controls.Cast<RadioControls>().ToList()), rc => Assert.Null(rc.Radio));
            }
        }
    }
}
