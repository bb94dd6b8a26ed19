/*
 * Runs the main window of a radio client. At construction it loads the license, configuration,
 * radio profiles, servers and audio devices in a fixed order. It then builds one RadioControls
 * panel per radio of the selected profile, and starts a joystick polling task and a receiver for
 * simulator data. Messages from that receiver switch the profile and pass seat, callsigns,
 * frequencies and IFF replies to the panels; once a callsign and radio settings are known, they
 * trigger Connect. Connect creates a Radio per panel against the address and port shown, and
 * DisconnectRadios tears them down, with the flags _allRadiosConnected, _userInvokedDisconnect and
 * _reconnect keeping both in step with the radios' Disconnected events. Control handlers write
 * settings into _configuration and reconnect when a change needs new radios, but only after
 * _windowReady is set when the window is first shown.
 */
using ATC4DCS_DCSdataReceiver;
using ATC4DCS_License;
using ATC4DCS_ScriptInstaller;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using SDL2;
using ATC4DCS_Common;
using ATC4DCS_Radio;
using ATC4DCS_RadioTransmissions;
using NAudio.Dsp;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using ATC4DCS_DIS;
using DorreLio.Properties;
using System.Threading.Tasks;
using ATC4DCS_GeoTools;

namespace DorreLio
{
    public partial class Main : Form
    {
        /// <summary>
        /// The SKU this build requires; CheckAndReportLicense rejects a license of version 2 or
        /// later that was issued for any other SKU.
        /// </summary>
        private readonly BRAMERO_SKU sku = BRAMERO_SKU.DCSradioClient;

        /// <summary>
        /// Set by CheckAndReportLicense before anything else reads it. When no license file is
        /// found it becomes an empty LicenseStructure, so SetDISenablement can still read
        /// DISenabled instead of meeting null.
        /// </summary>
        private LicenseStructure _license = null!;
        private const string APPLICATION_NAME = "A.R.E.S. DCS Radio";

        // Background noise
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float BackgroundNoiseVolume { get; set; } = DEFAULT_BACKGROUND_NOISE_VOLUME;
        /// <summary>
        /// Scale applied to every background sample in MixAudioBuffers: a noise sample of 10000
        /// adds 500 to the voice sample it is mixed with.
        /// </summary>
        private const float DEFAULT_BACKGROUND_NOISE_VOLUME = 0.05f;
        /// <summary>
        /// Raw 16-bit mono samples of the aircraft noise, resampled to the input rate by
        /// LoadAircraftSpecificBackgroundNoise, with no WAV header. It is null when the profile has
        /// no noise resource. Being static, it is shared by every Main instance.
        /// </summary>
        private static byte[] backgroundBuffer = null!;
        /// <summary>
        /// Byte offset in backgroundBuffer of the next noise sample. It carries over from one input
        /// buffer to the next, so the noise plays on continuously instead of restarting with each
        /// microphone buffer.
        /// </summary>
        private int backgroundPosition = 0;

        // FX  
        private AudioEffects _audioEffects = null!;
        private static BiQuadFilter _filterLow = null!;
        private static BiQuadFilter _filterHigh = null!;

        /// <summary>
        /// Profiles keyed by name. The keys are the entries of cbProfile, and cbProfile.Text is the
        /// key used to look up the selected profile.
        /// </summary>
        private RadioProfiles _profiles = null!;
        /// <summary>
        /// Loaded first in the settings phase of the constructor and read or written by nearly
        /// every handler. It is saved after a script install, before each profile rebuild once the
        /// window is ready, and on close.
        /// </summary>
        private DorreLioConfiguration _configuration = null!;
        /// <summary>
        /// Servers in stored order. ShowSelectedServer matches cbCommunicationServer.Text against
        /// each entry's Name to fill the address and port boxes.
        /// </summary>
        private CommunicationServers _communicationServers = null!;

        /// <summary>
        /// Background task started by ListenToJoystickInput; it runs until CloseJoysticks sets
        /// gracefullStopButtonListener.
        /// </summary>
        private Task inputListener = null!;

        /// <summary>
        /// SDL joystick handles stored as nint, opened by OpenJoysticks and closed again by
        /// CloseJoysticks.
        /// </summary>
        private ArrayList _joysticks = null!;
        /// <summary>
        /// Set at the start of Connect and cleared by DisconnectRadios and Radio_Disconnected.
        /// Connect returns at once while it is set, so the many calls made from the data receiver
        /// connect only once.
        /// </summary>
        private bool _allRadiosConnected = false;
        /// <summary>
        /// Read by the polling loop on each pass; once it is true the loop ends after its current
        /// delay.
        /// </summary>
        private bool gracefullStopButtonListener = false;

        private WaveOut _outputDevice = null!;
        /// <summary>
        /// Created once by CreateOutputStream and kept across output device changes, so the radio
        /// panels and the Test stream keep feeding the same mixer. Format: IEEE float, 44100 Hz,
        /// stereo.
        /// </summary>
        private MixingSampleProvider _mixingSampleProvider = null!;
        /// <summary>
        /// Sample rate of the microphone. The background noise is resampled to this rate so that
        /// its samples line up one to one with the voice samples.
        /// </summary>
        private int _inputSamplingRate = 44100;
        private WaveInEvent _inputDevice = null!;
        /// <summary>
        /// False until ResizeWindow runs from OnShown. Handlers that store settings or reconnect
        /// return early while it is false, so values set on controls during construction do not
        /// feed back into the configuration or the connection.
        /// </summary>
        bool _windowReady = false;

        /// <summary>
        /// Null while no receiver runs. ConnectDCSdataReceiver creates one only when it is null,
        /// and FailedToStart and DisconnectDCS clear it so a later call can start a new one.
        /// </summary>
        private DCSdataReceiver _receiver = null!;
        /// <summary>
        /// Latest cockpit control values. The aircraft-specific IFF handlers read them and return
        /// null while no values are held; SwitchRadioProfile clears them when the aircraft type
        /// changes.
        /// </summary>
        private DCSdataExportCockpitControls _controls = null!;
        /// <summary>
        /// Radio settings last applied to the panels. It is null until the first settings message
        /// that follows an IFF message. Disconnect, player stop and hook disconnect reset it to
        /// null, so the next settings message is applied in full again.
        /// </summary>
        private DCSdataExportRadioSettings _DCSradioSettings = null!;
        // Seat and no-LOS callsigns come only when they change; panels rebuilt later get them too.
        private int _seat;
        /// <summary>
        /// Starts as an empty instance, so panels built before the first message still get a
        /// non-null list.
        /// </summary>
        private DCSdataExportNoLOSCallsigns _noLOScallsigns = new();
        /// <summary>
        /// Most recent IFF transmission built from simulator data. Its Callsign goes to the panels,
        /// and it must be non-null before radio settings are applied or an automatic connect runs.
        /// </summary>
        private RadioTransmission _lastReceivedRx = null!;
        /// <summary>
        /// Type string of the current aircraft. It starts empty, so the first Mode S message
        /// switches the profile. It also selects the background noise.
        /// </summary>
        private string _DCSAircraftType = string.Empty;
        /// <summary>
        /// Radio that sends IFF replies. SendTransponderMessage creates it on first use and
        /// DisconnectTransponder closes it.
        /// </summary>
        private Radio _transponder = null!;
        /// <summary>
        /// Time of the previous position used for ground speed. MinValue means no position has been
        /// seen yet, so the first message only records its time.
        /// </summary>
        private DateTime _lastReceived = DateTime.MinValue;

        /// <summary>
        /// Buffers microphone samples for the Test stream. It is set only between the two presses
        /// of the Test button.
        /// </summary>
        private BufferedWaveProvider _bufferedWaveProvider = null!;
        private VolumeSampleProvider _outputGainProvider = null!;
        private ISampleProvider _stereoSampleProvider = null!;
        /// <summary>
        /// True while the Test button is active; _inputDevice_DataAvailable drops microphone data
        /// while it is false.
        /// </summary>
        private bool _audioGainTesting = false;

        /// <summary>
        /// Set before any intended teardown, so Radio_Disconnected ignores the Disconnected events
        /// that the teardown itself raises.
        /// </summary>
        private bool _userInvokedDisconnect = false;
        /// <summary>
        /// Set by handlers that disconnect in order to reconnect straight away. Connect clears it
        /// together with _userInvokedDisconnect, so the new radios count as user-connected.
        /// </summary>
        private bool _reconnect = false;
        /// <summary>
        /// Limits the unexpected-disconnect message to one per connect; Connect resets it.
        /// </summary>
        private bool _unexpectedDisconnectReported = false;
        private string HELP_URL = "https://docs.example/product-manual";
        private string HELP_URL_OFFLINE = "Manual\\BRAMERO-Product-Manual-V1.0.pdf";

        /// <summary>
        /// Exposes _userInvokedDisconnect. The attribute keeps the form designer from serializing
        /// the value into designer code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UserInvokedDisconnect
        {
            get => _userInvokedDisconnect;
            set => _userInvokedDisconnect = value;
        }


        /// <summary>
        /// The order of calls matters. InitializeComponent must create lbLog before LinkLogger
        /// hooks the log, and the license is read before SetDISenablement uses it. _configuration
        /// is loaded before anything reads it. The input device and output mixer must exist before
        /// ShowRadioProfiles hands them to new panels and loads noise at the input rate.
        /// OpenJoysticks runs SDL_Init before the polling task starts.
        /// </summary>
        public Main()
        {
            try
            {
                _windowReady = false;
                // A failure to build the controls is logged, and construction goes on with the
                // remaining steps.
                try
                {
                    InitializeComponent();
                    SetHelpLink();
                }
                catch (Exception ex)
                {
                    Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
                }

                // Log entries written before this call, including an error from the block above,
                // do not reach the list box.
                LinkLogger();

                Logger.getInstance().Log(LogType.ALWAYS, string.Format("{0}, version: {1}", APPLICATION_NAME, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()));

                // The result is not used here. The window opens even without a valid license;
                // checkLicense is what blocks Connect.
                CheckAndReportLicense();
                SetDISenablement();

                // Nearly every later step reads _configuration, so it is loaded before them.
                LoadConfiguration();
                // Needs the loaded configuration for the stored install path, and saves it again
                // when the installer changes that path.
                InstallDCSClientScripts();
                LoadSettings();
                ShowDISconfiguration();

                LoadProfiles();
                LoadCommunicationServers();
                // Fills the device combos and disables Connect when either kind of audio device is
                // missing.
                DetectAudioDevices();
                // Must run before ShowRadioProfiles, which passes _inputDevice to every panel and
                // reads its sample rate when loading the background noise.
                InitializeInputDevice();
                // Creates the mixer that ShowRadioProfiles gives to each new panel.
                CreateOutputStream();
                ShowRadioProfiles();
                OpenJoysticks();

                // The panels exist by now, so the polling task has controls to forward SDL events
                // to.
                ListenToJoystickInput();
                // Started here so simulator data is received even before the user presses Connect.
                ConnectDCSdataReceiver();

                lVersionValue.Text = System.Reflection.Assembly.GetEntryAssembly()!.GetName().Version!.ToString();
                // Sets the stored tab while _windowReady is still false; only the tab handler,
                // which has no such guard, reacts and stores the same index back.
                SetLastUsedTab();

                Logger.getInstance().Log(LogType.ALWAYS, string.Format("Application started"));
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error starting application: " + ex.Message);
            }
        }

        /// <summary>
        /// Passes the stored install path by ref; the installer may change it. Only on success is
        /// the new path stored and the configuration saved. On failure the user is told, and the
        /// stored path stays as it was.
        /// </summary>
        private void InstallDCSClientScripts()
        {
            try
            {
                string customDCSinstallPath = _configuration.CustomDCSinstallPath;
                if (!ScriptInstaller.InstallClientScripts(ref customDCSinstallPath))
                {
                    string message = "Error installing DCS client scripts. The radio application will not work with DCS.";
                    Logger.getInstance().Log(LogType.ERROR, message);
                    MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    _configuration.CustomDCSinstallPath = customDCSinstallPath;
                    _configuration.Save();
                    Logger.getInstance().Log(LogType.ALWAYS, "DCS client scripts are installed successfully.");
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error installing DCS client scripts: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns false when the license file is missing, the SKU differs or the license has
        /// expired; each of these is logged and shown in a dialog. Otherwise it returns true, and
        /// it also returns true when reading the license throws, after logging the error. The
        /// caller that installs a license uses the result.
        /// </summary>
        private bool CheckAndReportLicense()
        {
            try
            {
                _license = LicenseChecker.GetLicense()!;
                // A missing file leaves an empty LicenseStructure in _license, so the readers that
                // follow see a license without DIS.
                if (_license == null) 
                {
                    string message = "License file (license.txt) not found. You can buy a license online.";
                    Logger.getInstance().Log(LogType.ERROR, message);
                    MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _license = new LicenseStructure();
                    return false;
                }

                // A version 1 license carries no SKU. It is stamped with this client's SKU, raised
                // to version 2 and saved, so the SKU check below passes for it.
                if (_license.Version == 1)
                {
                    _license.SKU = BRAMERO_SKU.DCSradioClient;
                    _license.Version = 2;
                    _license.Save();
                }

                // Applies only to version 2 and later; after the stamping above, that covers every
                // license that reaches this point.
                if (_license.Version > 1 && _license.SKU != sku)
                {
                    string message = "The installed license is valid for SKU '" + _license.SKU.ToString()
                                    + "', you need a license for SKU '" +sku.ToString() + "'" ;
                    Logger.getInstance().Log(LogType.ERROR, message);
                    MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                
                // Compared with local time: a license valid until 12:00 fails from 12:00:01 local
                // time onward.
                if (DateTime.Now > _license.ValidUntil)
                {
                    string message = "Your license has expired. You can buy a new license online." +
                                      "\nYour license for " + _license.ConcurrentUsers.ToString() + " radio's was valid until " + _license.ValidUntil.ToString("yyyy/MM/dd HH:mm");
                    Logger.getInstance().Log(LogType.ERROR, message);
                    MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                else
                {
                    string message = "Your license for " +_license.ConcurrentUsers.ToString() + " radio's is valid until " + _license.ValidUntil.ToString("yyyy/MM/dd HH:mm");
                    Logger.getInstance().Log(LogType.ALWAYS, message);
                    // DIS support is only reported here; SetDISenablement applies it to the
                    // controls.
                    if (_license.DISenabled)
                    {
                        Logger.getInstance().Log(LogType.ALWAYS, "Your license includes Distributed Interactive Simulation support.");
                    }
                }
            }
            catch (Exception ex2)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error checking license" + ex2.Message);
            }
            return true;
        }

        /// <summary>
        /// Enables the DIS controls only when the license includes DIS, and shows the red notice
        /// otherwise. It runs at startup and again after a valid license is installed.
        /// </summary>
        private void SetDISenablement()
        {
            cbDISenabled.Enabled = _license.DISenabled;
            lLicenseDoesNotIncludeDIS.Visible = !_license.DISenabled;
            nudSiteID.Enabled = _license.DISenabled;
            nudApplicationID.Enabled = _license.DISenabled;
            nudEntityID.Enabled = _license.DISenabled;
            nudExerciseID.Enabled = _license.DISenabled;
            nudRadioNumber.Enabled = _license.DISenabled;
            cbDIScountry.Enabled = _license.DISenabled;
        }

        /// <summary>
        /// A LinkLabel's text is one link by default, so Links[0] exists. Its LinkData carries the
        /// target that the click handlers read.
        /// </summary>
        private void SetHelpLink()
        {
            llHelpLink.Links[0].LinkData = HELP_URL;
            llHelpLinkOffline.Links[0].LinkData = HELP_URL_OFFLINE;
        }

        /// <summary>
        /// Restores the stored size and position once the window is first shown. ResizeWindow also
        /// sets _windowReady, which arms the handlers.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ResizeWindow();
        }

        /// <summary>
        /// The designer already selects tab 0, so only a stored index of 1 or more that is below
        /// TabCount is applied. For example, 5 with six tabs selects Help, and 6 is ignored.
        /// </summary>
        private void SetLastUsedTab()
        {
            try
            {
                if (_configuration.SelectedTab != 0 && _configuration.SelectedTab < tcGeneral.TabCount)
                {
                    tcGeneral.SelectedIndex = _configuration.SelectedTab;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error resizing application: " + ex.Message);
            }
        }

        /// <summary>
        /// A stored width or height of 0 means none was stored. The Move and SizeChanged handlers
        /// ignore the changes made here, because _windowReady is set only at the end.
        /// </summary>
        private void ResizeWindow()
        {
            try
            {
                if (_configuration.WindowWidth != 0)
                {
                    this.Width = _configuration.WindowWidth;
                }

                if (_configuration.WindowHeight != 0)
                {
                    this.Height = _configuration.WindowHeight;
                }

                // The position is restored only when both coordinates are non-zero and the
                // top-left corner lies inside the primary screen. For example, x 2500 on a screen
                // 1920 wide is skipped, so the window opens at its default spot. A window stored
                // exactly at x 0 is also not restored.
                if (_configuration.WindowXPosition != 0 && _configuration.WindowYPosition != 0)
                {
                    if (_configuration.WindowXPosition < Screen.PrimaryScreen.Bounds.Width )
                    {
                        if (_configuration.WindowYPosition < Screen.PrimaryScreen.Bounds.Height)
                        {
                            this.Location = new Point(_configuration.WindowXPosition, _configuration.WindowYPosition);
                        }
                    }
                }

                _windowReady = true;
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error resizing application: " + ex.Message);
            }
        }

        /// <summary>
        /// Fills the log level combo from the LogType names and moves the track bars to the stored
        /// values. The ValueChanged handlers return early because the window is not ready yet.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                foreach (var type in Enum.GetNames(typeof(LogType)))
                {
                    cbLoglevel.Items.Add(type);
                }

                cbLoglevel.Text = Logger.getInstance().LogLevel.ToString();

                // Gains are stored as factors and shown as integer hundredths on a 0 to 1000 bar:
                // 1.25 becomes 125. A stored value outside the bar's range throws, which is logged
                // and skips the assignments after it.
                tbInputGain.Value = (int)(_configuration.InputGain * 100);
                tbOutputGain.Value = (int)(_configuration.OutputGain * 100);
                // The threshold bar keeps the default TrackBar maximum of 10, so a stored 0.3
                // becomes 3.
                tbVOXthreshold.Value = (int)(_configuration.VOXthreshold * 10);
                // The stop delay is stored in the bar's own units, 0 to 1000, and copied
                // unchanged.
                tbVOXstopDelay.Value = _configuration.VOXstopDelay;
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Hooks the list box to the shared logger; entries logged from then on also appear on the
        /// Log tab.
        /// </summary>
        private void LinkLogger()
        {
            try
            {
                Logger.getInstance().LogEntryAvailable += new EventHandler<LoggerEventArgs>(Main_LogEntryAvailable);
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Log entries can come from any thread, so the list box is updated on its own thread. The
        /// form is asked: under Mono a list box on a tab never shown has no handle and says no.
        /// </summary>
        private void Main_LogEntryAvailable(object sender, LoggerEventArgs e)
        {
            // Any failure to add the entry is swallowed; logging it from here would raise this
            // same handler again.
            try
            {
                if (InvokeRequired)
                {
                    lbLog.Invoke(new Action(() =>
                    {
                        lbLog.Items.Add(e.logEntry);
                    }));
                }
                else
                {
                    lbLog.Items.Add(e.logEntry);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Stops and disposes the current output, then looks up the configured speaker by product
        /// name. The mixer is created only on the first call and handed to the panels that exist.
        /// Each call wraps the mixer in a new VolumeSampleProvider at the stored output gain and
        /// starts playback on the chosen device.
        /// </summary>
        private void CreateOutputStream()
        {
            try
            {
                StopAudioPlayback();

                int selectedAudioOutputDevice = -1;
                for (int i = 0; i < WaveOut.DeviceCount; i++)
                {
                    if (WaveOut.GetCapabilities(i).ProductName.Equals(_configuration.SelectedSpeaker))
                    {
                        selectedAudioOutputDevice = i;
                        break;
                    }
                }

                // No device matches the stored name but some exist: device 0 is used, and its name
                // becomes the stored selection and the shown speaker.
                if (selectedAudioOutputDevice == -1 && WaveOut.DeviceCount > 0)
                {
                    Logger.getInstance().Log(LogType.WARNING, "The configured audio device is not/ no longer available. Selected another device");
                    selectedAudioOutputDevice = 0;
                    WaveOutCapabilities deviceInfo = WaveOut.GetCapabilities(selectedAudioOutputDevice);
                    _configuration.SelectedSpeaker = deviceInfo.ProductName;
                    cbSpeaker.Text = deviceInfo.ProductName;
                }
                else if(selectedAudioOutputDevice == -1 && WaveOut.DeviceCount == 0)
                {
                    Logger.getInstance().Log(LogType.ERROR, "You need at least one audio output device for this application to work properly");
                    MessageBox.Show("You need at least one audio output device for this application to work properly", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                Logger.getInstance().Log(LogType.INFORMATION, "Creating audio output device '" + _configuration.SelectedSpeaker + "'...");
                _outputDevice = new WaveOut();
                _outputDevice.DeviceNumber = selectedAudioOutputDevice;
                // WaveOut takes this latency in milliseconds; larger values add delay but leave
                // more room before the buffer runs empty.
                _outputDevice.DesiredLatency = _configuration.AudioOutputLatency;
                

                if (_mixingSampleProvider == null)
                {
                    // ReadFully makes the mixer return silence instead of ending when no input is
                    // attached, so playback keeps running between transmissions.
                    _mixingSampleProvider = new MixingSampleProvider(WaveFormat.CreateIeeeFloatWaveFormat(44100, 2));
                    _mixingSampleProvider.ReadFully = true;

                    foreach (RadioControls rc in flpRadios.Controls)
                    {
                        rc.MixingSampleProvider = _mixingSampleProvider;
                    }
                }

                // The gain stage is replaced on each call, and tbOutputGain_ValueChanged changes
                // its Volume directly: a bar value of 150 plays at 1.5 times.
                _outputGainProvider = new VolumeSampleProvider(_mixingSampleProvider);
                _outputGainProvider.Volume = _configuration.OutputGain;

                _outputDevice.Init(_outputGainProvider);
                _outputDevice.Play();

                Logger.getInstance().Log(LogType.INFORMATION, "Audio output device ready for use.");
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// The disposed instance stays in _outputDevice; CreateOutputStream replaces it right
        /// after, and DisconnectRadios and Dispose only call Stop on it.
        /// </summary>
        private void StopAudioPlayback()
        {
            if (_outputDevice != null)
            {
                Logger.getInstance().Log(LogType.INFORMATION, "Stopping audio playback...");
                _outputDevice.Stop();
                _outputDevice.Dispose();
                Logger.getInstance().Log(LogType.INFORMATION, "Audio playback stopped");
            }
        }

        /// <summary>
        /// Copies the stored DIS values into the controls; their ValueChanged handlers do not react
        /// yet. The country names come from the DIS7.Country enum, and setting Text selects the
        /// stored one.
        /// </summary>
        private void ShowDISconfiguration()
        {
            try
            {
                cbDISenabled.Checked = _configuration.DISenabled;
                nudSiteID.Value = _configuration.SiteID;
                nudApplicationID.Value = _configuration.ApplicationID;
                nudEntityID.Value = _configuration.EntityID;
                nudExerciseID.Value = _configuration.ExerciseID;
                nudRadioNumber.Value = _configuration.RadioNumber;
                
                foreach (var country in Enum.GetNames(typeof(DIS7.Country)))
                {
                    cbDIScountry.Items.Add(country);
                }
                cbDIScountry.Text = _configuration.Country.ToString();
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Starts a thread-pool task. Each pass drains every pending SDL event, hands each event to
        /// every radio panel, and then sleeps 10 ms, so a button press reaches the panels within
        /// about 10 ms. The panels are called from this background thread, not from the UI thread.
        /// </summary>
        private void ListenToJoystickInput()
        {
            try
            {
                inputListener = new Task(() =>
                {
                    while (!gracefullStopButtonListener)
                    {
                        while (SDL.SDL_PollEvent(out SDL.SDL_Event sdlEvent) != 0)
                        {
                            foreach (RadioControls rc in flpRadios.Controls)
                            {
                                rc.SDLEvent(sdlEvent);
                            }
                        }
                        SDL.SDL_Delay(10);
                    }
                });
                inputListener.Start();
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Initializes the SDL joystick subsystem. On failure the user is told, SDL is shut down,
        /// and the list stays empty. Every joystick present at this moment is opened and its handle
        /// kept; this method does not open devices connected later.
        /// </summary>
        private void OpenJoysticks()
        {
            try
            {
                _joysticks = new ArrayList();
                Logger.getInstance().Log(LogType.INFORMATION, "Initializing joysticks...");
                if (SDL.SDL_Init(SDL.SDL_INIT_JOYSTICK) < 0)
                {
                    MessageBox.Show("Could not initialize controllers", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    SDL.SDL_Quit();
                    return;
                }

                int numJoysticks = SDL.SDL_NumJoysticks();
                for (int i = 0; i < numJoysticks; i++)
                {
                    nint joystick = SDL.SDL_JoystickOpen(i);
                    Logger.getInstance().Log(LogType.INFORMATION, "Opened joystick: " + SDL.SDL_JoystickNameForIndex(i));
                    _joysticks.Add(joystick);
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Sets the stop flag before anything else, so the polling loop ends even when no joysticks
        /// were opened.
        /// </summary>
        private void CloseJoysticks()
        {
            try
            {
                gracefullStopButtonListener = true;

                if (_joysticks == null)
                {
                    return;
                }

                for (int i = 0; i < _joysticks.Count; i++)
                {
                    SDL.SDL_JoystickClose((nint)_joysticks[i]);
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.INFORMATION, "Error closing joysticks: " + ex.Message);
            }
        }

        /// <summary>
        /// Fills the profile combo with the profile names and selects the stored one. The selection
        /// handler ignores this because the window is not ready; the constructor builds the panels
        /// itself through ShowRadioProfiles.
        /// </summary>
        private void LoadProfiles()
        {
            try
            {
                Logger.getInstance().Log(LogType.INFORMATION, "Loading radio profiles...");
                _profiles = RadioProfiles.Load();
                foreach (KeyValuePair<string, RadioProfile> profile in _profiles)
                {
                    cbProfile.Items.Add(profile.Key);
                }

                cbProfile.Text = _configuration.SelectedProfile;
                Logger.getInstance().Log(LogType.INFORMATION, "Radio profiles loaded");
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Fills the server combo with the server names and shows the stored selection's address
        /// and port.
        /// </summary>
        private void LoadCommunicationServers()
        {
            try
            {
                Logger.getInstance().Log(LogType.INFORMATION, "Loading communication servers...");
                _communicationServers = CommunicationServers.Load();
                foreach (CommunicationServer server in _communicationServers)
                {
                    cbCommunicationServer.Items.Add(server.Name);
                }

                // With no stored selection, the first server in stored order is chosen. For
                // servers stored as "B" then "A", that is "B", even though the sorted combo lists
                // "A" first.
                if (_configuration.SelectedCommunicationServer.Equals("") && _communicationServers.Count > 0)
                {
                    _configuration.SelectedCommunicationServer = _communicationServers[0].Name;
                }

                cbCommunicationServer.Text = _configuration.SelectedCommunicationServer;
                ShowSelectedServer();

                Logger.getInstance().Log(LogType.INFORMATION, "Communication servers loaded");
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the radio panels for cbProfile.Text from scratch. Each panel gets the input
        /// device, mixer, configuration, aircraft type, last seat and last no-LOS list. Adding and
        /// removing radios is enabled only for custom profiles. The aircraft noise is reloaded at
        /// the end.
        /// </summary>
        private void ShowRadioProfiles()
        {
            try
            {
                if (_windowReady)
                {
                    // Before switching to a new profile, save the configuration
                    _configuration.Save();
                }

                // The old panels are removed before the new ones are built.
                flpRadios.Controls.Clear();
                flpRadios.FlowDirection = FlowDirection.TopDown;
                flpRadios.WrapContents = false;
                flpRadios.AutoScroll = true;

                // Select a profile when none is set
                if (cbProfile.Text.Equals(""))
                {
                    // With no text, the first profile in the sorted list is selected.
                    cbProfile.SelectedIndex = 0;
                }

                // Get selected profile
                RadioProfile rp = _profiles[cbProfile.Text];
                // Zero-based position of the radio within the profile, used to number the panels.
                byte radioNumber = 0;

                // Add controls
                foreach (KeyValuePair<string, RadioConfiguration> radioConfiguration in rp.RadioConfigurations)
                {
                    RadioControls rc = new RadioControls();
                    rc.InputDevice = _inputDevice;
                    // Lets a panel that changes height push the panels below it up or down.
                    rc.Resize += Rc_Resize;
                    rc.DorreLioConfiguration = _configuration;
                    if (_configuration.DISenabled)
                    {
                        // With DIS, numbers start at the configured base: base 4 with three radios
                        // gives 4, 5 and 6. Without DIS they are 1, 2 and 3. The byte cast keeps
                        // the low 8 bits.
                        rc.RadioNumber = (byte)(_configuration.RadioNumber + radioNumber);
                    }
                    else
                    {
                        rc.RadioNumber = (byte)(radioNumber + 1);
                    }
                    rc.MixingSampleProvider = _mixingSampleProvider;
                    rc.RadioConfiguration = radioConfiguration.Value;
                    rc.DCSaircraftType = cbProfile.Text;
                    // Seat and no-LOS list come from the last received messages, because those
                    // messages arrive only when the values change.
                    rc.Seat = _seat;
                    rc.NoLOSCallsigns = _noLOScallsigns;
                    flpRadios.Controls.Add(rc);

                    radioNumber++;
                }

                // Add and remove radio's only enalbed on custom profiles
                bAddRadio.Enabled = rp.IsCustomProfile;
                bDeleteRadio.Enabled = rp.IsCustomProfile;
                // Kept equal to the shown profile, so the noise matches it and SwitchRadioProfile
                // can compare against it.
                _DCSAircraftType = cbProfile.Text;
                LoadAircraftSpecificBackgroundNoise();
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// A panel that changes size makes the flow panel lay out again, so the panels below it
        /// move.
        /// </summary>
        private void Rc_Resize(object sender, EventArgs e)
        {
            flpRadios.PerformLayout();
        }

        /// <summary>
        /// Lists every input and output device by product name and applies the stored selections by
        /// text. With no input device or no output device, the Connect button is disabled and the
        /// user is told.
        /// </summary>
        private void DetectAudioDevices()
        {
            try
            {
                Logger.getInstance().Log(LogType.INFORMATION, "Detecting audio devices...");

                for (int i = 0; i < WaveInEvent.DeviceCount; i++)
                {
                    WaveInCapabilities deviceInfo = WaveInEvent.GetCapabilities(i);
                    cbMicrophone.Items.Add(deviceInfo.ProductName);
                }
                for (int i = 0; i < WaveOut.DeviceCount; i++)
                {
                    WaveOutCapabilities deviceInfo = WaveOut.GetCapabilities(i);
                    cbSpeaker.Items.Add(deviceInfo.ProductName);
                }
                cbMicrophone.Text = _configuration.SelectedMicrophone;
                cbSpeaker.Text = _configuration.SelectedSpeaker;

                Logger.getInstance().Log(LogType.INFORMATION, "Audio devices detected");

                if (WaveInEvent.DeviceCount == 0)
                {
                    bConnect.Enabled = false;
                    Logger.getInstance().Log(LogType.ERROR, "No input devices found.");
                    MessageBox.Show("No input devices found. Connect at least one audio input device to be able to use this application.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (WaveOut.DeviceCount == 0)
                {
                    bConnect.Enabled = false;
                    Logger.getInstance().Log(LogType.ERROR, "No output devices found.");
                    MessageBox.Show("No output devices found. Connect at least one audio output device to be able to use this application.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// On a load error only a log entry is written, and _configuration stays as it was.
        /// </summary>
        private void LoadConfiguration()
        {
            try
            {
                Logger.getInstance().Log(LogType.INFORMATION, "Loading configuration...");
                _configuration = DorreLioConfiguration.Load();
                Logger.getInstance().Log(LogType.INFORMATION, "Configuration loaded");
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Mono cancels the close when any child fails validation, hidden ones included (an
            // empty, hidden callsign box). Validate decides instead; Mono's runs no Validating
            // handler and returns true.
            e.Cancel = !Validate(true);
            // Profiles are written before the configuration, on every close attempt.
            SaveRadioConfiguration();
            SaveConfiguration();
            base.OnClosing(e);
        }

        /// <summary>
        /// Writes every profile, including custom radios added or removed since startup.
        /// </summary>
        private void SaveRadioConfiguration()
        {
            // Null when the stored profiles could not be loaded; the file is then left as it is.
            _profiles?.Save();
        }

        /// <summary>
        /// Copies the combo selections and DIS fields back into _configuration and saves it. The
        /// casts fit the designer maxima: site and application up to 65534 and entity up to 65533
        /// fit a ushort, exercise up to 255 fits a byte, and radio number up to 127 fits a byte.
        /// </summary>
        private void SaveConfiguration()
        {
            Logger.getInstance().Log(LogType.INFORMATION, "Saving configuration...");
            _configuration.SelectedProfile = cbProfile.Text;
            _configuration.SelectedMicrophone = cbMicrophone.Text;
            _configuration.SelectedSpeaker = cbSpeaker.Text;
            _configuration.SelectedCommunicationServer = cbCommunicationServer.Text;

            _configuration.DISenabled = cbDISenabled.Checked;
            _configuration.SiteID = (ushort)nudSiteID.Value;
            _configuration.ApplicationID = (ushort)nudApplicationID.Value;
            _configuration.EntityID = (ushort)nudEntityID.Value;
            _configuration.ExerciseID = (byte)nudExerciseID.Value;
            _configuration.RadioNumber = (byte)nudRadioNumber.Value;

            _configuration.Save();
            Logger.getInstance().Log(LogType.INFORMATION, "Configuration saved");
        }
        
        /// <summary>
        /// When connected, the radios are dropped, the panels rebuilt for the new profile, and the
        /// radios connected again. The local flag remembers the connection, because
        /// DisconnectRadios disables the Disconnect button that was just checked.
        /// </summary>
        private void cbProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_windowReady) { return; } // Window not initialized, return
                
                bool reconnect = false;
                // If already connecteds, disconnect and reconnect with changed profile
                if (bDisconnect.Enabled)
                {
                    _userInvokedDisconnect = true;
                    // Makes Connect reset _userInvokedDisconnect, so later losses of the new
                    // radios are reported.
                    _reconnect = true;
                    reconnect = true;
                    DisconnectRadios();
                }

                ShowRadioProfiles();

                if (reconnect)
                {
                    Connect();
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// The new server is added to the list and combo, selected, stored as the selection and
        /// saved. Setting the combo text raises the selection handler, so the address boxes, and a
        /// live connection, move to the new server.
        /// </summary>
        private void bAddServer_Click(object sender, EventArgs e)
        {
            try
            {
                CommunicationServerForm communicationServerForm = new CommunicationServerForm();
                if (communicationServerForm.ShowDialog() == DialogResult.OK)
                {
                    _communicationServers.Add(communicationServerForm.CommunicationServer);
                    cbCommunicationServer.Items.Add(communicationServerForm.CommunicationServer.Name);
                    cbCommunicationServer.Text = communicationServerForm.CommunicationServer.Name;
                    _configuration.SelectedCommunicationServer = communicationServerForm.CommunicationServer.Name;
                    _communicationServers.Save();
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// After confirmation, removes the first server whose name matches the shown one, then the
        /// selected combo entry, and saves. Selecting the first remaining entry raises the
        /// selection handler, which shows that server's address.
        /// </summary>
        private void bRemoveServer_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show("Are your sure to delete server '" + cbCommunicationServer.Text + "'", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    for (int i = 0; i < _communicationServers.Count; i++)
                    {
                        if (_communicationServers[i].Name == cbCommunicationServer.Text)
                        {
                            _communicationServers.RemoveAt(i);
                            break;
                        }

                    }
                    cbCommunicationServer.Items.RemoveAt(cbCommunicationServer.SelectedIndex);
                    _communicationServers.Save();

                    if (cbCommunicationServer.Items.Count > 0)
                    {
                        cbCommunicationServer.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Shows the newly selected server. When connected, the radios are dropped and, because
        /// _reconnect is set, Connect runs against the new address. Connect also runs here when
        /// _reconnect was left set earlier.
        /// </summary>
        private void cbCommunicationServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(!_windowReady) { return; }
            try
            {
                ShowSelectedServer();
                if (bDisconnect.Enabled)
                {
                    _userInvokedDisconnect = true;
                    _reconnect = true;
                    DisconnectRadios();
                }
                if (_reconnect)
                {
                    Connect();
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// The boxes are disabled in the designer, so their text changes only here. ConnectRadios,
        /// AddRadioControl and SendTransponderMessage parse that text.
        /// </summary>
        private void ShowSelectedServer()
        {
            if (_communicationServers.Count == 0)
            {
                tbIPAddress.Text = "";
                tbPort.Text = "";
                return;
            }

            int server = 0;
            for (; server < _communicationServers.Count; server++)
            {
                if (_communicationServers[server].Name.Equals(cbCommunicationServer.Text))
                {
                    break;
                }
            }
            // A name that matches no server shows no address.
            tbIPAddress.Text = server < _communicationServers.Count ? _communicationServers[server].IPAddress : "";
            tbPort.Text = server < _communicationServers.Count ? _communicationServers[server].Port : "";
        }

        /// <summary>
        /// The flag is set first, so the Disconnected events raised while the radios close are not
        /// treated as unexpected. The transponder is closed too, and the data receiver keeps
        /// running.
        /// </summary>
        private void Disconnect_Click(object sender, EventArgs e)
        {
            try
            {
                _userInvokedDisconnect = true;
                DisconnectRadios();
                DisconnectTransponder();
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }
        
        /// <summary>
        /// The license is read again on every press. Any exception, such as an address that does
        /// not parse, is shown to the user, and the radios are dropped.
        /// </summary>
        private void bConnect_Click(object sender, EventArgs e)
        {
            try
            {
                _userInvokedDisconnect = false;
                if (!checkLicense())
                {
                    return;
                }
                Connect();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error connecting: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
                DisconnectRadios();
            }
        }

        /// <summary>
        /// Creates and starts a receiver only when none exists. It is called at startup and on
        /// every Connect, and returns at once while a receiver is held. The handlers are attached
        /// before start so no early event is missed.
        /// </summary>
        private void ConnectDCSdataReceiver()
        {
            try
            {
                if (_receiver != null)
                {
                    // Already connected
                    return;
                }

                SetDCSstatusWaiting();

                _receiver = new DCSdataReceiver();
                _receiver.DCS_Connected += _receiver_DCS_Connected;
                _receiver.DCS_Disconnected += _receiver_DCS_Disconnected;
                _receiver.DCSdataReceived += _receiver_DCSdataReceived;
                _receiver.FailedToStart += _receiver_FailedToStart;
                _receiver.start();
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in " + System.Reflection.MethodBase.GetCurrentMethod()?.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Clears _receiver so the next Connect creates a new receiver. The status label shows the
        /// failure, through Invoke when the event comes from another thread.
        /// </summary>
        private void _receiver_FailedToStart(object? sender, FailedToStartEventArgs e)
        {
            try
            {
                _receiver = null!;
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        lDCSconnectionStatusValue.Text = "Failed to connect, see log";
                        lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Red;
                    }));
                }
                else
                {
                    lDCSconnectionStatusValue.Text = "Failed to connect, see log";
                    lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Red;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error handling DCS receiver Failed to Start event: " + ex.Message);
            }
        }

        /// <summary>
        /// Stops and drops the receiver; Dispose calls this, and a second call does nothing.
        /// </summary>
        private void DisconnectDCS()
        {
            try
            {
                if (_receiver == null) { return; }
                _receiver.stop();
                _receiver = null!;
                Logger.getInstance().Log(LogType.ALWAYS, "Disconnected the DCS data receiver.");
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error while disconnecting from DCS: " + ex.Message);
            }
        }

        /// <summary>
        /// Handles one message from the simulator. The payload is deserialized into the export type
        /// matching MessageType, and the result is stored in fields and passed to the panels.
        /// </summary>
        private void _receiver_DCSdataReceived(object? sender, DCSdataReceivedEventArgs e)
        {
            try
            {
                switch (e.Data.MessageType)
                {
                    case DCSexportDataType.Control_CONNECT:
                        Logger.getInstance().Log(LogType.ALWAYS, "DCS Connect event");
                        break;
                    case DCSexportDataType.CLIENT_HOOK_CONNECT:
                        Logger.getInstance().Log(LogType.ALWAYS, "DCS Client hook connected");
                        break;
                    // A control disconnect closes the radios and transponder; a hook disconnect
                    // below only updates status and flags.
                    case DCSexportDataType.Control_DISCONNECT:
                        Logger.getInstance().Log(LogType.ALWAYS, "DCS disconnect event");
                        SetDCSMissionStatus(false);
                        // Marked as intended, so the Disconnected events of the closing radios
                        // raise no error dialog.
                        _userInvokedDisconnect = true;
                        DisconnectRadios();
                        DisconnectTransponder();
                        _DCSradioSettings = null!;
                        break;
                    case DCSexportDataType.CLIENT_HOOK_DISCONNECT:
                        Logger.getInstance().Log(LogType.ALWAYS, "DCS Client hook disconnected");
                        SetDCSMissionStatus(false);
                        _userInvokedDisconnect = true;
                        _DCSradioSettings = null!;
                        break;
                    case DCSexportDataType.Control_PLAYERSTART:
                        Logger.getInstance().Log(LogType.ALWAYS, "Player occupied a unit");
                        SetDCSMissionStatus(true);
                        // Cleared again, so once radios are connected an unexpected loss is
                        // reported.
                        _userInvokedDisconnect = false;
                        break;
                    case DCSexportDataType.Control_PLAYERSTOP:
                        Logger.getInstance().Log(LogType.ALWAYS, "Player stopped");
                        _userInvokedDisconnect = true;
                        DisconnectRadios();
                        DisconnectTransponder();
                        SetDCSMissionStatus(false);
                        _DCSradioSettings = null!;
                        break;
                    case DCSexportDataType.TextMessage:
                        DCSdataExportTextMessage textMessage = new(); 
                        textMessage.deserialize(e.Data.Payload);
                        Logger.getInstance().Log(LogType.ALWAYS, "Text message received: " + textMessage.Message);
                        break;
                    case DCSexportDataType.IFF_MODE_A:
                        DCSdataExport_IFF_ModeA modeA = new();
                        modeA.deserialize(e.Data.Payload);
                        HandleDCS_IFF_MODE_A(modeA);
                        break;
                    case DCSexportDataType.IFF_MODE_C:
                        DCSdataExport_IFF_ModeC modeC = new();
                        modeC.deserialize(e.Data.Payload);
                        HandleDCS_IFF_MODE_C(modeC);
                        break;
                    case DCSexportDataType.IFF_MODE_S:
                        DCSdataExport_IFF_ModeS modeS = new();
                        modeS.deserialize(e.Data.Payload);
                        HandleDCS_IFF_MODE_S(modeS);
                        break;
                    case DCSexportDataType.COCKPIT_CONTROLS:
                        DCSdataExportCockpitControls cockpitControls = new();
                        cockpitControls.deserialize(e.Data.Payload);
                        // Stored for the aircraft-specific IFF handlers and shared with every
                        // panel.
                        _controls = cockpitControls;
                        foreach (RadioControls rc in flpRadios.Controls)
                        {
                            rc.CockpitControls = _controls;
                        }
                        break;
                    case DCSexportDataType.RADIO_SETTINGS:
                        DCSdataExportRadioSettings dcsRadioSettings = new();
                        dcsRadioSettings.deserialize(e.Data.Payload);
                        // The first radio settings message is applied only once an IFF message has
                        // set _lastReceivedRx, so a callsign is known. Entry i of
                        // RadioSettingsList goes to the i-th radio control; controls beyond the
                        // list get the callsign only.
                        if(_lastReceivedRx != null && _DCSradioSettings == null) // Invoke first time
                        {
                            for (int radio = 0; radio < flpRadios.Controls.Count; radio++)
                            {
                                RadioControls rc = (RadioControls)flpRadios.Controls[radio];
                                rc.Callsign = _lastReceivedRx.Callsign;
                                if (radio < dcsRadioSettings.RadioSettingsList.Count)
                                    rc.Frequency = (ulong)dcsRadioSettings.RadioSettingsList[radio].Frequency;
                            }
                            _DCSradioSettings = dcsRadioSettings;
                        }
                        // Later settings messages update only the frequencies that differ from the
                        // previous message. If radio 1 changes and radio 2 does not, only panel 1
                        // gets a new Frequency, and the new message becomes the reference.
                        if (_DCSradioSettings != null)
                        {
                            for (int radio = 0; radio < dcsRadioSettings.RadioSettingsList.Count; radio++)
                            {
                                if (_DCSradioSettings.RadioSettingsList[radio].Frequency != dcsRadioSettings.RadioSettingsList[radio].Frequency)
                                {
                                    RadioControls rc = (RadioControls)flpRadios.Controls[radio];
                                    rc.Frequency = (ulong)dcsRadioSettings.RadioSettingsList[radio].Frequency;
                                }
                            }
                            _DCSradioSettings = dcsRadioSettings;
                        }
                        break;
                    case DCSexportDataType.CLIENT_HOOK_SLOT_INFO:
                        DCSdataExportSlotInfo slotInfo = new();
                        slotInfo.deserialize(e.Data.Payload);
                        Logger.getInstance().Log(LogType.ALWAYS, "Player occupied seat: " + slotInfo.Seat);
                        // Stored so panels built later, after a profile switch, get the seat as
                        // well.
                        _seat = slotInfo.Seat;
                        foreach (RadioControls radio in flpRadios.Controls)
                        {
                            radio.Seat = slotInfo.Seat;
                        }
                        break;
                    case DCSexportDataType.NoLOSCallsigns:
                        DCSdataExportNoLOSCallsigns noLOScallsigns = new();
                        noLOScallsigns.deserialize(e.Data.Payload);
                        // Stored for the same reason as the seat: panels rebuilt later receive
                        // this list in ShowRadioProfiles.
                        _noLOScallsigns = noLOScallsigns;
                        foreach (RadioControls radio in flpRadios.Controls)
                        {
                            radio.NoLOSCallsigns = noLOScallsigns;
                        }
                        break;
                    case DCSexportDataType.EngineInfo:
                        DCSdataExportEngineInfo engineInfo = new();
                        engineInfo.deserialize(e.Data.Payload);
                        // Engine info is not stored; only the current panels get it.
                        foreach (RadioControls radio in flpRadios.Controls)
                        {
                            radio.EngineInfo = engineInfo;
                        }
                        break;
                    default:
                        Logger.getInstance().Log(LogType.WARNING, "unknown DSCdataExport message received. Wrong messageType specified in DCS export lua?\nMessage content below:");
                        break;
                }

                // When not receiving a radio update, transponder info is missing and so are callsigns, perform fresh connect
                if (_lastReceivedRx != null && _DCSradioSettings != null && _receiver != null && _receiver.IsPlayerInSlot && _lastReceivedRx.Callsign != string.Empty)
                {
                    // Connect returns at once while _allRadiosConnected is set, so this connects
                    // once per session even though it runs after every message.
                    Connect();
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error handling DCS export message: " + ex.Message);
            }
        }

        /// <summary>
        /// Shows mission start or end on the status label; from another thread the update runs
        /// through Invoke.
        /// </summary>
        private void SetDCSMissionStatus(bool connected)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        if (connected)
                        {
                            lDCSconnectionStatusValue.Text = "Mission started";
                            lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Green;
                        }
                        else
                        {
                            lDCSconnectionStatusValue.Text = "Mission ended";
                            lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Green;
                        }
                    }));
                }
                else if (connected)
                {
                    lDCSconnectionStatusValue.Text = "Connected - mission started";
                    lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Green;
                }
                else
                {
                    lDCSconnectionStatusValue.Text = "Connected = mission ended";
                    lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Green;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error setting DCS connection state: " + ex.Message);
            }
        }

        /// <summary>
        /// Mode A carries only an identification, and no callsign is set here. The callsign check
        /// before an automatic connect then fails until a Mode S message supplies one.
        /// </summary>
        private void HandleDCS_IFF_MODE_A(DCSdataExport_IFF_ModeA modeA)
        {
            RadioTransmission_IFF_ModeA rtModeA = new RadioTransmission_IFF_ModeA();
            rtModeA.Identification = modeA.Identification;
            _lastReceivedRx = rtModeA;
        }

        /// <summary>
        /// Like Mode A, with the altitude added; this also sets no callsign.
        /// </summary>
        private void HandleDCS_IFF_MODE_C(DCSdataExport_IFF_ModeC modeC)
        {
            RadioTransmission_IFF_ModeC rtModeC = new RadioTransmission_IFF_ModeC();
            rtModeC.Altitude = modeC.Altitude;
            rtModeC.Identification = modeC.Identification;
            _lastReceivedRx = rtModeC;
        }

        /// <summary>
        /// Switches the profile to the reported aircraft type first. The two named types go to
        /// handlers that read cockpit controls and may send an IFF reply. Any other type gets a
        /// Mode S transmission built here and sent nowhere. Every panel then gets the callsign and
        /// an antenna location converted from latitude, longitude and altitude to ECEF coordinates.
        /// </summary>
        private void HandleDCS_IFF_MODE_S(DCSdataExport_IFF_ModeS modeS)
        {
            SwitchRadioProfile(modeS.AircraftTypeDesignator);

            RadioTransmission_IFF_ModeS rtModeS;
            switch (modeS.AircraftTypeDesignator)
            {
                case "F-16C_50":
                    // A null result (no cockpit data yet, or a control value that sends no reply)
                    // clears _lastReceivedRx. That holds off radio settings and the automatic
                    // connect.
                    _lastReceivedRx = HandleF16C_50_IFF_ModeS(modeS);
                    break;
                case "AH-64D_BLK_II":
                    _lastReceivedRx = HandleAH_64D_BLK_II_ModeS(modeS);
                    break;
                default:
                    rtModeS = new RadioTransmission_IFF_ModeS();
                    rtModeS.Longitude = modeS.Longitude;
                    rtModeS.Latitude = modeS.Latitude;
                    rtModeS.Altitude = modeS.Altitude;
                    // Converts the type string of the simulator to the transmission's own
                    // designator value.
                    rtModeS.AircraftTypeDesignator = AircraftTypeDesignatorTools.fromDCStypeString(modeS.AircraftTypeDesignator);
                    rtModeS.Heading = (ushort)modeS.Heading;
                    rtModeS.Identification = modeS.Identification;
                    rtModeS.Callsign = modeS.Callsign;

                    if (_lastReceived.Equals(DateTime.MinValue) == false)
                    {
                        // Ground speed is 3600 times the distance between the two positions,
                        // divided by the seconds between them. For example, 0.1 over 2 seconds
                        // gives 180. The time of the position is taken forward only when the
                        // previous transmission was Mode S as well.
                        TimeSpan delta = rtModeS.TimeReceived - _lastReceived;
                        if (_lastReceivedRx != null && _lastReceivedRx.GetType().Equals(typeof(RadioTransmission_IFF_ModeS)))
                        {
                            RadioTransmission_IFF_ModeS previous = (RadioTransmission_IFF_ModeS)_lastReceivedRx;
                            rtModeS.GroundSpeed = (3600 * GeoTools.CalculateDistanceBetweenPosistions(rtModeS.Latitude, rtModeS.Longitude, rtModeS.Altitude, previous.Latitude, previous.Longitude, previous.Altitude)) / delta.TotalSeconds;
                            _lastReceived = rtModeS.TimeReceived;
                        }
                    }
                    else
                    {
                        _lastReceived = rtModeS.TimeReceived;
                    }
                    _lastReceivedRx = rtModeS;
                    break;
            }

            foreach (RadioControls rc in flpRadios.Controls)
            {
                rc.Callsign = modeS.Callsign;
                (double ECEFX, double ECEFY, double ECEFZ) = GeoTools.GeodeticToECEF(modeS.Latitude, modeS.Longitude, modeS.Altitude);
                rc.AntennaLocation.x = ECEFX;
                rc.AntennaLocation.y = ECEFY;
                rc.AntennaLocation.z = ECEFZ;
            }
        }

        /// <summary>
        /// Reads cockpit value 1001 and answers on IFF_RESPONSE through the transponder radio. It
        /// returns the transmission that was sent, or null when no cockpit data is held or no reply
        /// applies. Ground speed is derived as in the general Mode S case.
        /// </summary>
        private RadioTransmission? HandleAH_64D_BLK_II_ModeS(DCSdataExport_IFF_ModeS modeS)
        {
            if(_controls == null)
            {
                return null;
            }

            RadioTransmission? rt = null;

            if (_controls.CockpitData[1001] == 0)
            {
                return null; // No IFF/ Transponder power
            }
            // Value 3 sends a Mode C reply and value 5 a Mode S reply. Any other non-zero value
            // sends nothing.
            if (_controls.CockpitData[1001] == 3)
            {
                RadioTransmission_IFF_ModeC rtModeC = new RadioTransmission_IFF_ModeC();
                rtModeC.Identification = modeS.Identification;
                rtModeC.Altitude = modeS.Altitude;
                // The time is taken from the Mode C reply, so the next Mode S reply finds a
                // previous transmission that is not Mode S and skips the speed.
                _lastReceived = rtModeC.TimeReceived;
                rt = rtModeC;
            }
            else if (_controls.CockpitData[1001] == 5)
            {
                RadioTransmission_IFF_ModeS rtModeS = new RadioTransmission_IFF_ModeS();
                rtModeS.Longitude = modeS.Longitude;
                rtModeS.Latitude = modeS.Latitude;
                rtModeS.Altitude = modeS.Altitude;
                rtModeS.Identification = modeS.Identification;
                rtModeS.AircraftTypeDesignator = AircraftTypeDesignatorTools.fromDCStypeString(modeS.AircraftTypeDesignator);
                rtModeS.Heading = (ushort)modeS.Heading;
                rtModeS.Callsign = modeS.Callsign;
                rtModeS.TimeReceived = DateTime.UtcNow;
                if (_lastReceived.Equals(DateTime.MinValue) == false)
                {
                    TimeSpan delta = rtModeS.TimeReceived - _lastReceived;
                    if (_lastReceivedRx != null && _lastReceivedRx.GetType().Equals(typeof(RadioTransmission_IFF_ModeS)))
                    {
                        RadioTransmission_IFF_ModeS previous = (RadioTransmission_IFF_ModeS)_lastReceivedRx;
                        rtModeS.GroundSpeed = (3600 * GeoTools.CalculateDistanceBetweenPosistions(rtModeS.Latitude, rtModeS.Longitude, rtModeS.Altitude, previous.Latitude, previous.Longitude, previous.Altitude)) / delta.TotalSeconds;
                        _lastReceived = rtModeS.TimeReceived;
                    }
                }
                else
                {
                    _lastReceived = rtModeS.TimeReceived;
                }
                rt = rtModeS;
            }

            if (rt == null)
            {
                return null;
            }
            // Every reply goes out on the reserved IFF frequency, not on any panel's frequency.
            rt.Frequency = ReservedRadioFrequencies.IFF_RESPONSE;
            SendTransponderMessage(rt);

            return rt;
        }

        /// <summary>
        /// Acts only when the aircraft type differs from the current one. The combo is changed
        /// through Invoke when called from the receiver thread. Setting Text raises the profile
        /// handler, which rebuilds the panels and reconnects if connected. With no profile of
        /// exactly that name, the old panels stay but still get the new type.
        /// </summary>
        private void SwitchRadioProfile(string DCSaircraftType)
        {
            try
            {
                if (_DCSAircraftType.Equals(DCSaircraftType))
                {
                    return;
                }
                _DCSAircraftType = DCSaircraftType;
                // The cockpit controls held are the previous aircraft's; its IFF handler waits for
                // the new aircraft's.
                _controls = null!;

                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        if (cbProfile.Items.Contains(DCSaircraftType))
                        {
                            cbProfile.Text = DCSaircraftType;
                        }
                    }
                ));
                }
                else
                {
                    if (cbProfile.Items.Contains(DCSaircraftType))
                    {
                        cbProfile.Text = DCSaircraftType;
                    }
                }

                // Invoke waits for the UI thread, so after a profile change these are already the
                // rebuilt panels.
                foreach (RadioControls rc in flpRadios.Controls)
                {
                    rc.DCSaircraftType = DCSaircraftType;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error switching radio profile: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads cockpit values 553 and 539, rounded to one decimal, so small offsets still match.
        /// For example, 0.96 becomes 1.0 and gives a Mode S reply, and -1.04 becomes -1.0 and gives
        /// Mode C. Any other value returns null and sends nothing.
        /// </summary>
        private RadioTransmission? HandleF16C_50_IFF_ModeS(DCSdataExport_IFF_ModeS modeS)
        {
            if(_controls == null)
            {
                return null;
            }
            RadioTransmission? rt = null;

            if (Math.Round(_controls.CockpitData[553], 1) == 1)
            {
                RadioTransmission_IFF_ModeS rtModeS = new RadioTransmission_IFF_ModeS();
                rtModeS.Longitude = modeS.Longitude;
                rtModeS.Latitude = modeS.Latitude;
                rtModeS.Altitude = modeS.Altitude;
                rtModeS.Identification = modeS.Identification;
                rtModeS.AircraftTypeDesignator = AircraftTypeDesignatorTools.fromDCStypeString(modeS.AircraftTypeDesignator);
                rtModeS.Heading = (ushort)modeS.Heading;
                rtModeS.Callsign = modeS.Callsign;
                rtModeS.TimeReceived = DateTime.UtcNow;
                if (_lastReceived.Equals(DateTime.MinValue) == false)
                {
                    TimeSpan delta = rtModeS.TimeReceived - _lastReceived;
                    if (_lastReceivedRx != null && _lastReceivedRx.GetType().Equals(typeof(RadioTransmission_IFF_ModeS)))
                    {
                        RadioTransmission_IFF_ModeS previous = (RadioTransmission_IFF_ModeS)_lastReceivedRx;
                        rtModeS.GroundSpeed = (3600 * GeoTools.CalculateDistanceBetweenPosistions(rtModeS.Latitude, rtModeS.Longitude, rtModeS.Altitude, previous.Latitude, previous.Longitude, previous.Altitude)) / delta.TotalSeconds;
                        _lastReceived = rtModeS.TimeReceived;
                    }
                }
                else
                {
                    _lastReceived = rtModeS.TimeReceived;
                }
                rt = rtModeS;
            }
            else if (Math.Round(_controls.CockpitData[553], 1) == -1)
            {
                RadioTransmission_IFF_ModeC rtModeC = new RadioTransmission_IFF_ModeC();
                rtModeC.Identification = modeS.Identification;
                rtModeC.Altitude = modeS.Altitude;
                _lastReceived = rtModeC.TimeReceived;
                rt = rtModeC;
            }
            else
            {
                return null;
            }

            // A rounded 0.2 or less returns the transmission without sending it. For example, 0.24
            // rounds to 0.2 and is not sent, while 0.26 rounds to 0.3 and is.
            if(Math.Round(_controls.CockpitData[539], 1) <= 0.2)
            {
                // If the receive knob is off, don't transmit
                return rt;
            }

            rt.Frequency = ReservedRadioFrequencies.IFF_RESPONSE;
            SendTransponderMessage(rt);

            return rt;
        }

        /// <summary>
        /// Creates the transponder radio on first use, from the shown address and port and the
        /// callsign of that first transmission; it keeps that callsign until closed. A parse error
        /// is thrown to the caller. When Listen fails, nothing is sent and the next call tries
        /// again.
        /// </summary>
        private void SendTransponderMessage(RadioTransmission rt)
        {
            if (_transponder == null)
            {
                IPAddress ipAddress = IPAddress.Parse(tbIPAddress.Text);
                int port = int.Parse(tbPort.Text);

                _transponder = new Radio(ReservedRadioFrequencies.IFF_RESPONSE, rt.Callsign, ipAddress, port, _configuration.DISenabled, 500);

                if (_transponder.Listen() == false)
                {
                    Logger.getInstance().Log(LogType.ERROR, "Unable to create the transpoder radio.");
                    _transponder = null!;
                }
            }
            if (_transponder != null)
            {
                _transponder.TransmitMessage(rt);
            }
        }

        /// <summary>
        /// Once the receiver loses the simulator, the label shows the waiting text again.
        /// </summary>
        private void _receiver_DCS_Disconnected(object? sender, EventArgs e)
        {
            SetDCSstatusWaiting();
        }

        /// <summary>
        /// Closes the transponder and drops it, so the next IFF reply creates a new one against the
        /// current server.
        /// </summary>
        private void DisconnectTransponder()
        {
            try
            {
                if (_transponder != null)
                {
                    _transponder.CloseConnection();
                    _transponder = null!;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error disconnecting the transponder: " + ex.Message);
            }
        }

        /// <summary>
        /// Raised by the receiver when the simulator connects; only the status and log change, and
        /// no radios are connected here.
        /// </summary>
        private void _receiver_DCS_Connected(object? sender, EventArgs e)
        {
            try
            {
                Logger.getInstance().Log(LogType.ALWAYS, "DCS Mission started");
                SetDCSConnectionStatus(true);
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in DCS Connected event: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the license file again, so one installed since startup counts. It fails when the
        /// file is missing, when the profile has more radios than ConcurrentUsers (three radios
        /// with two licenses are refused), or when the license has expired. The SKU is not checked
        /// here.
        /// </summary>
        private bool checkLicense()
        {
            LicenseStructure license = LicenseChecker.GetLicense()!;
            if (license == null) { return false; }

            RadioProfile rp = _profiles[cbProfile.Text];
            if (license.ConcurrentUsers < rp.RadioConfigurations.Count)
            {
                Logger.getInstance().Log(LogType.ERROR, "Insufficient concurrent radio licenses available to launch all radio's. You have " + license.ConcurrentUsers.ToString() + " licenses which are valid until " + license.ValidUntil.ToString());
                MessageBox.Show("Insufficient concurrent radio licenses available to launch all radio's. You have " + license.ConcurrentUsers.ToString() + " licenses which are valid until " + license.ValidUntil.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if(license.ValidUntil.CompareTo(DateTime.Now) < 0)
            {
                // License expired
                Logger.getInstance().Log(LogType.ERROR, "License expired. Your license was valid until " + license.ValidUntil.ToString());
                MessageBox.Show("License expired. Your license was valid until " + license.ValidUntil.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns at once while connected. It starts the data receiver if needed and sets
        /// _allRadiosConnected before the radios listen, so a Radio_Disconnected during Listen
        /// clears it and ConnectRadios sees the failure. Output playback restarts at the end,
        /// because DisconnectRadios stopped it.
        /// </summary>
        private void Connect()
        {
            if (_allRadiosConnected) // prevent 2x connection
            {
                return;
            }

            // A reconnect requested by a handler counts as a user connect: losses of the new
            // radios will be reported.
            if (_reconnect)
            {
                _userInvokedDisconnect = false;
                _reconnect = false;
            }

            _unexpectedDisconnectReported = false; // Initialize

            ConnectDCSdataReceiver();
            _allRadiosConnected = true;
            // Connect is also reached from the receiver's thread, so the button is changed through
            // Invoke when needed.
            if (bConnect.InvokeRequired)
            {
                bConnect.Invoke(new Action(() =>
                {
                    bConnect.Enabled = false;
                    bConnect.Text = "Connecting...";
                }));
            }
            else
            {
                bConnect.Enabled = false;
                bConnect.Text = "Connecting...";
            }

            try
            {
                ConnectRadios();
            }
            catch
            {
                // An address or port that does not parse connects nothing: the flag and the
                // buttons are reset, so a later Connect can try again.
                DisconnectRadios();
                throw;
            }

            if (_outputDevice != null)
            {
                _outputDevice.Play();
            }
        }

        /// <summary>
        /// Stops and disposes the previous input device, then opens the selected microphone at
        /// 44100 Hz, 16-bit mono, with 50 ms buffers. Each DataAvailable therefore carries about
        /// 4410 bytes (2205 samples of 2 bytes). Recording starts at once and runs continuously,
        /// and every panel gets the new device.
        /// </summary>
        private void InitializeInputDevice()
        {
            try
            {
                // Clean up existing input device
                if (_inputDevice != null)
                {
                    _inputDevice.StopRecording();
                    _inputDevice.Dispose();
                }

                Logger.getInstance().Log(LogType.INFORMATION, "Initializing audio input device...");
                _inputDevice = new WaveInEvent();
                _inputDevice.WaveFormat = new WaveFormat(_inputSamplingRate, 16, 1);

                int selectedDevice = getSelectedInputDevice();
                if(selectedDevice == -1)
                {
                    MessageBox.Show("No input devices found. You need at least one input device to use this application", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // With no device, the new WaveInEvent stays unstarted in _inputDevice, without
                    // a DataAvailable handler.
                    return;
                }
                _inputDevice.DeviceNumber = selectedDevice;

                _inputDevice.DataAvailable += _inputDevice_DataAvailable;
                _inputDevice.BufferMilliseconds = 50;
                _inputDevice.StartRecording();

                foreach (RadioControls rc in flpRadios.Controls)
                {
                    rc.InputDevice = _inputDevice;
                }
                Logger.getInstance().Log(LogType.INFORMATION, "Input device initialized.");
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error initializing input device: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the combo text on the UI thread. Empty text with entries present selects the first
        /// entry. It returns the index of the device whose product name matches, 0 when none
        /// matches, and -1 only when there is no text and no entries.
        /// </summary>
        private int getSelectedInputDevice()
        {
            // Get input device
            string selectedMicrophone = "";
            if (cbMicrophone.InvokeRequired)
            {
                cbMicrophone.Invoke(new Action(() =>
                {
                    selectedMicrophone = cbMicrophone.Text;
                }));
            }
            else
            {
                selectedMicrophone = cbMicrophone.Text;
            }
            if (selectedMicrophone.Equals("") && cbMicrophone.Items.Count > 0)
            {
                cbMicrophone.SelectedIndex = 0;
                selectedMicrophone = cbMicrophone.Text;
            }
            else if (selectedMicrophone.Equals("") && cbMicrophone.Items.Count == 0)
            {
                return -1;
            }

            int deviceCount = WaveInEvent.DeviceCount;
            for (int device = 0; device < deviceCount; device++)
            {
                WaveInCapabilities deviceInfo = WaveInEvent.GetCapabilities(device);
                if (selectedMicrophone.Equals(deviceInfo.ProductName))
                {
                    return device;
                }
            }
            return 0;
        }

        /// <summary>
        /// Creates and starts a new Radio for every panel on that panel's frequency. A malformed
        /// address or port throws here, and Connect then drops the radios.
        /// </summary>
        private void ConnectRadios()
        {
            Logger.getInstance().Log(LogType.INFORMATION, "Connecting radio's...");
            foreach (RadioControls rc in flpRadios.Controls)
            {
                if (rc.InputDevice == null)
                {
                    rc.InputDevice = _inputDevice;
                }

                IPAddress ipAddress = IPAddress.Parse(tbIPAddress.Text);
                int port = int.Parse(tbPort.Text);
                string callsign;
                // Custom radios use the callsign from their own configuration; the others use the
                // one the panel received from simulator IFF data.
                if(rc.RadioConfiguration.IsCustomRadio)
                {
                    callsign = rc.RadioConfiguration.Callsign;
                }
                else
                {
                    callsign = rc.Callsign;
                }

                rc.Radio = new Radio(rc.Frequency, callsign, ipAddress, port, _configuration.DISenabled, 500);
                rc.Radio.RadioType = rc.RadioConfiguration.Type;
                rc.Radio.DuplexMode = rc.RadioConfiguration.DuplexMode;
                rc.Radio.RadioTransmissionReceived += Radio_RadioTransmissionReceived;
                rc.Radio.Disconnected += Radio_Disconnected;
                rc.Radio.Listen();
            }
            // Connect set the flag before this loop. It reads false only if Radio_Disconnected or
            // DisconnectRadios ran while the radios were listening; then every radio is dropped
            // and the user is told.
            if (!_allRadiosConnected)
            {
                Logger.getInstance().Log(LogType.ERROR, "Not all radio's connected, disconnecting all radio's");
                _userInvokedDisconnect = true;
                DisconnectRadios();
                MessageBox.Show("Not all radio's could be connected. See the log for more information", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (bDisconnect.InvokeRequired)
            {
                bDisconnect.Invoke(new Action(() =>
                {
                    bDisconnect.Enabled = true;
                    bConnect.Text = "Connected";
                    bDisconnect.Text = "Disconnect";
                }));
            }
            else
            {
                bDisconnect.Enabled = true;
                bConnect.Text = "Connected";
                bDisconnect.Text = "Disconnect";
            }
            Logger.getInstance().Log(LogType.ALWAYS, "Radio's are connected.");
        }

        /// <summary>
        /// Losing any one radio drops all of them. The flag is set before DisconnectRadios, so the
        /// events raised by closing the other radios return at the top. The dialog appears once per
        /// connect.
        /// </summary>
        private void Radio_Disconnected(object sender, EventArgs e)
        {
            try
            {
                if (_userInvokedDisconnect)
                {
                    return;
                }
                _allRadiosConnected = false;
                _userInvokedDisconnect = true;
                DisconnectRadios();
                DisconnectTransponder();
                _DCSradioSettings = null!;

                if(!_unexpectedDisconnectReported) 
                {
                    _unexpectedDisconnectReported = true;
                    MessageBox.Show("A radio disconnected unexpectely, because:\n- the network to the communication server was lost, or\n- the communication server was shut down, or\n- your license is invalid,or \n- your license is already in use. You can try to reconnect manually.", "Unexpected radio disconnect", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in radio disconnect event: " + ex.Message);
            }
        }

        /// <summary>
        /// Stops output, disconnects every panel, clears the connected flag and resets the buttons,
        /// through Invoke when off the UI thread. It contains no await, so it finishes before
        /// returning to its callers.
        /// </summary>
        private async Task DisconnectRadios()
        {
            if (_outputDevice != null)
            {
                _outputDevice.Stop();
            }
            foreach (RadioControls rc in flpRadios.Controls)
            {
                rc.Disconnect();
            }
            _allRadiosConnected = false;

            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    bDisconnect.Enabled = false;
                    bConnect.Enabled = true;
                    bConnect.Text = "Connect";
                    bDisconnect.Text = "Disconnected";
                }));
            }
            else
            {
                bDisconnect.Enabled = false;
                bConnect.Enabled = true;
                bConnect.Text = "Connect";
                bDisconnect.Text = "Disconnected";
            }
            Logger.getInstance().Log(LogType.ALWAYS, "Radio's are disconnected.");
        }

        /// <summary>
        /// Only a Rejected reply acts: the reason is logged and shown with the rejected radio's
        /// frequency in millions, so 251000000 shows as 251.000. All radios are then dropped as an
        /// intended disconnect, so no second dialog about an unexpected loss appears.
        /// </summary>
        private void Radio_RadioTransmissionReceived(object sender, RadioTransmissionReceivedEventArgs e)
        {
            try
            {
                switch (e.Container.RadioTransmissionType)
                {
                    case RadioTransmissionType.EndTransmision:
                        break;
                    case RadioTransmissionType.BeginTransmission:
                        break;
                    case RadioTransmissionType.IFF_ModeA:
                        break;
                    case RadioTransmissionType.IFF_ModeC:
                        break;
                    case RadioTransmissionType.IFF_ModeS:
                        break;
                    case RadioTransmissionType.Rejected:
                        RadioTransmissionRejected rtRejected = new RadioTransmissionRejected();
                        rtRejected.deserialize(e.Container.Payload);
                        Logger.getInstance().Log(LogType.ERROR, "Could not connect all radio's: " + rtRejected.RejectReason);
                        Radio radio = (Radio)sender;
                        MessageBox.Show(rtRejected.Reason + " (Radio on frequency: " + String.Format("{0:000.000}", (radio.Frequency / 1000000)) + " Mhz )", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _userInvokedDisconnect = true;
                        DisconnectRadios();
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error receiving radio tranmssion on frequency " + e.Container.Frequency.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Only custom profiles can be removed. After confirmation the profile leaves both the list
        /// and the combo, the profiles are saved, and selecting the first remaining entry rebuilds
        /// the panels through the selection handler.
        /// </summary>
        private void bRemoveProfile_Click(object sender, EventArgs e)
        {
            try
            {
                RadioProfile rp = _profiles[cbProfile.Text];

                if (rp == null) 
                { 
                    return; 
                }

                if (!rp.IsCustomProfile)
                {
                    MessageBox.Show("You cannot delete a non-custom profile", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                DialogResult answer = MessageBox.Show("Are your sure to delete profile '" + cbProfile.Text + "'", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (bDisconnect.Enabled)
                {
                    _userInvokedDisconnect = true;
                    DisconnectRadios();
                }

                if (answer == DialogResult.Yes)
                {
                    _profiles.Remove(cbProfile.Text);
                    // Removing the selected item raises SelectedIndexChanged while the item is
                    // still listed; the radios are rebuilt once, when index 0 is selected below.
                    cbProfile.SelectedIndexChanged -= cbProfile_SelectedIndexChanged;
                    cbProfile.Items.RemoveAt(cbProfile.SelectedIndex);
                    cbProfile.SelectedIndexChanged += cbProfile_SelectedIndexChanged;
                    _profiles.Save();
                    if (cbProfile.Items.Count > 0)
                    {
                        cbProfile.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Adds a custom profile with one custom radio of type "Generic" under key "0". Items.Add
        /// on a sorted combo returns the sorted position: adding "B" to "A" and "C" returns 1.
        /// Selecting that position raises the profile handler, which builds the panels. Profiles
        /// are written to disk on close.
        /// </summary>
        private void bAddProfile_Click(object sender, EventArgs e)
        {
            try
            {
                NewProfileForm npf = new NewProfileForm();
                npf.ShowDialog();
                if (npf.DialogResult == DialogResult.OK)
                {
                    RadioProfile rp = new RadioProfile();
                    rp.Name = npf.ProfileName;
                    rp.IsCustomProfile = true;
                    RadioConfiguration radioConfiguration = new RadioConfiguration();
                    radioConfiguration.RadioType = "Generic";
                    radioConfiguration.IsCustomRadio = true;
                    rp.RadioConfigurations.Add(rp.RadioConfigurations.Count.ToString(), radioConfiguration);
                    _profiles.Add(rp.Name, rp);
                    int index = cbProfile.Items.Add(rp.Name);
                    cbProfile.SelectedIndex = index;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// The key is the current count as text, so the third radio gets "2". The button is enabled
        /// only for custom profiles.
        /// </summary>
        private void bAddRadio_Click(object sender, EventArgs e)
        {
            try
            {
                RadioProfile rp = _profiles[cbProfile.Text];

                if (rp == null) { return; }

                RadioConfiguration rc = new RadioConfiguration();
                rc.RadioType = "Generic";
                rc.IsCustomRadio = true;
                rp.RadioConfigurations.Add(rp.RadioConfigurations.Count.ToString(), rc);
                AddRadioControl(rc);
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// The number follows the current panel count. With DIS, base 4 and two panels, the new
        /// radio gets 6; without DIS it gets 3. When connected, the new radio connects at once with
        /// the frequency and callsign from its configuration.
        /// </summary>
        private void AddRadioControl(RadioConfiguration radioConfiguration)
        {
            try
            {
                RadioControls rc = new RadioControls();
                rc.DorreLioConfiguration = _configuration;

                if (_configuration.DISenabled)
                {
                    rc.RadioNumber = (byte)(_configuration.RadioNumber + flpRadios.Controls.Count);
                }
                else
                {
                    rc.RadioNumber = (byte)(flpRadios.Controls.Count + 1);
                }

                rc.RadioConfiguration = radioConfiguration;
                rc.MixingSampleProvider = _mixingSampleProvider;
                rc.DCSaircraftType = cbProfile.Text;
                flpRadios.Controls.Add(rc);

                // If connected, already
                if (bDisconnect.Enabled)
                {
                    IPAddress ipAddress = IPAddress.Parse(tbIPAddress.Text);
                    int port = int.Parse(tbPort.Text);
                    rc.Radio = new Radio(rc.RadioConfiguration.Frequency, rc.RadioConfiguration.Callsign, ipAddress, port, _configuration.DISenabled, 500);
                    rc.Radio.RadioType = rc.RadioConfiguration.Type;
                    rc.Radio.DuplexMode = rc.RadioConfiguration.DuplexMode;
                    rc.Radio.RadioTransmissionReceived += Radio_RadioTransmissionReceived;
                    rc.Radio.Disconnected += Radio_Disconnected;
                    rc.Radio.Listen();
                    rc.InputDevice = _inputDevice;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error creating additional radio: " + ex.Message);
            }
        }

        /// <summary>
        /// At least one panel always remains. The last panel is disconnected if connected, and both
        /// it and the profile's last configuration entry are removed.
        /// </summary>
        private void bDeleteRadio_Click(object sender, EventArgs e)
        {
            try
            {
                if (flpRadios.Controls.Count == 1) 
                {
                    return;
                }
                RadioControls rc = (RadioControls)flpRadios.Controls[flpRadios.Controls.Count - 1];
                if (rc.Radio != null && rc.Radio.IsConnected)
                {
                    // Unhooked before closing, so this radio's Disconnected event does not tear
                    // down the others, while a later loss of the others is still reported.
                    rc.Radio.Disconnected -= Radio_Disconnected;
                    rc.Disconnect();
                }

                RadioProfile rp = _profiles[cbProfile.Text];

                if (rp == null) 
                { 
                    return; 
                }
                
                KeyValuePair<string, RadioConfiguration> p = rp.RadioConfigurations.Last();
                rp.RadioConfigurations.Remove(p.Key);
                flpRadios.Controls.Remove(flpRadios.Controls[flpRadios.Controls.Count - 1]);
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Reopens the input device with the new selection. The selection is written to the
        /// configuration only on close, by SaveConfiguration.
        /// </summary>
        private void cbMicrophone_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(!_windowReady) { return; }
            try
            {
                InitializeInputDevice();
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// The name is stored first, because CreateOutputStream looks the device up by the stored
        /// name.
        /// </summary>
        private void cbSpeaker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_windowReady) { return; }
            try
            {
                _configuration.SelectedSpeaker = cbSpeaker.Text;
                CreateOutputStream();
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// A new site ID needs new radios, so a connection is dropped and made again with the
        /// stored value.
        /// </summary>
        private void nudSiteID_ValueChanged(object sender, EventArgs e)
        {
            if (!_windowReady) { return; }
            try
            {
                _configuration.SiteID = (ushort)nudSiteID.Value;
                if (bDisconnect.Enabled)
                {
                    _userInvokedDisconnect = true;
                    _reconnect = true;
                    DisconnectRadios();
                    Connect();
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Same as the site ID: the value is stored, and a live connection is rebuilt so the radios
        /// use it.
        /// </summary>
        private void nudApplicationID_ValueChanged(object sender, EventArgs e)
        {
            if (!_windowReady) { return; }
            try
            {
                _configuration.ApplicationID = (ushort)nudApplicationID.Value;
                if (bDisconnect.Enabled)
                {
                    _userInvokedDisconnect = true;
                    _reconnect = true;
                    DisconnectRadios();
                    Connect();
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Stored, and applied to a live connection by disconnecting and connecting again.
        /// </summary>
        private void nudEntityID_ValueChanged(object sender, EventArgs e)
        {
            if (!_windowReady) { return; }
            try
            {
                _configuration.EntityID = (ushort)nudEntityID.Value;
                if (bDisconnect.Enabled)
                {
                    _userInvokedDisconnect = true;
                    _reconnect = true;
                    DisconnectRadios();
                    Connect();
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// The exercise ID fits a byte because the field's maximum is 255.
        /// </summary>
        private void nudExerciseID_ValueChanged(object sender, EventArgs e)
        {
            if (!_windowReady) { return; }
            try
            {
                _configuration.ExerciseID = (byte)nudExerciseID.Value;
                if (bDisconnect.Enabled)
                {
                    _userInvokedDisconnect = true;
                    _reconnect = true;
                    DisconnectRadios();
                    Connect();
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        private void nudRadioNumber_ValueChanged(object sender, EventArgs e)
        {
            if (!_windowReady) { return; }
            try
            {
                _configuration.RadioNumber = (byte)nudRadioNumber.Value;
                bool reconnect = bDisconnect.Enabled;
                if (reconnect)
                {
                    _userInvokedDisconnect = true;
                    _reconnect = true;
                    DisconnectRadios();
                }
                // Radio numbers are assigned when controls are built, so a new base number needs a
                // rebuild, between the disconnect and the connect of the new controls.
                ShowRadioProfiles();
                if (reconnect)
                {
                    Connect();
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// The Radio constructor takes the DIS flag from the configuration, so a connection is
        /// rebuilt to apply it. The radio numbers of the panels stay as they were built.
        /// </summary>
        private void cbDISenabled_CheckedChanged(object sender, EventArgs e)
        {
            if (!_windowReady) { return; }
            try
            {
                _configuration.DISenabled = cbDISenabled.Checked;
                if (bDisconnect.Enabled)
                {
                    _userInvokedDisconnect = true;
                    _reconnect = true;
                    DisconnectRadios();
                    Connect();
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// The shown name is parsed back into DIS7.Country; it always parses because the combo
        /// holds only enum names.
        /// </summary>
        private void cbDIScountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_windowReady) { return; }
            try
            {
                _configuration.Country = (DIS7.Country)Enum.Parse(typeof(DIS7.Country), cbDIScountry.Text);
                if (bDisconnect.Enabled)
                {
                    _userInvokedDisconnect = true;
                    _reconnect = true;
                    DisconnectRadios();
                    Connect();
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// The level takes effect on the shared logger at once and is not stored in the
        /// configuration here.
        /// </summary>
        private void cbLoglevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_windowReady) { return; }
            try
            {
                LogType logLevel = (LogType)Enum.Parse(typeof(LogType), cbLoglevel.Text);
                Logger.getInstance().LogLevel = logLevel;
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Shows the simulator connection state on the status label, through Invoke when off the UI
        /// thread.
        /// </summary>
        private void SetDCSConnectionStatus(bool connected)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        if (connected)
                        {
                            lDCSconnectionStatusValue.Text = "Connected";
                            lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Green;
                        }
                        else
                        {
                            lDCSconnectionStatusValue.Text = "Disconnected";
                            lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Red;
                        }
                    }));
                }
                else if (connected)
                {
                    lDCSconnectionStatusValue.Text = "Connected";
                    lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Green;
                }
                else
                {
                    lDCSconnectionStatusValue.Text = "Disconnected";
                    lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Red;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error setting DCS connection state: " + ex.Message);
            }
        }

        /// <summary>
        /// Shows the orange waiting text unless the receiver already reports a connection.
        /// </summary>
        private void SetDCSstatusWaiting()
        {
            try
            {
                if (_receiver != null && _receiver.IsConnected)
                {
                    return;
                }

                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        lDCSconnectionStatusValue.Text = "Waiting for mission start...";
                        lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Orange;
                    }));
                }
                else
                {
                    lDCSconnectionStatusValue.Text = "Waiting for mission start...";
                    lDCSconnectionStatusValue.ForeColor = System.Drawing.Color.Orange;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error setting DCS connection state: " + ex.Message);
            }
        }

        /// <summary>
        /// Records the size once the window is ready; it is written to disk with the configuration
        /// on close.
        /// </summary>
        private void Main_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (_windowReady == false)
                {
                    return;
                }
                _configuration.WindowWidth = this.Width;
                _configuration.WindowHeight = this.Height;
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error handling resizing of the main window: " + ex.Message);
            }
        }

        /// <summary>
        /// Has no _windowReady check, so the index set by SetLastUsedTab during startup is stored
        /// back unchanged.
        /// </summary>
        private void tcGeneral_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                _configuration.SelectedTab = tcGeneral.SelectedIndex;
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error handling persisting the tab number" + ex.Message);
            }
        }

        /// <summary>
        /// Records the position once the window is ready; ResizeWindow reads it back at the next
        /// start.
        /// </summary>
        private void Main_Move(object sender, EventArgs e)
        {
            try
            {
                if (_windowReady == false)
                {
                    return;
                }
                _configuration.WindowXPosition = this.Location.X;
                _configuration.WindowYPosition = this.Location.Y;
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error saving window position:" + ex.Message);
            }
        }

        /// <summary>
        /// The bar runs from 0 to 1000, so the gain is 0.0 to 10.0: 150 gives 1.5. MixAudioBuffers
        /// reads it for every sample.
        /// </summary>
        private void tbInputGain_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_windowReady == false)
                {
                    return;
                }
                _configuration.InputGain = (float)tbInputGain.Value / 100;
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error setting input gain:" + ex.Message);
            }
        }

        /// <summary>
        /// Besides storing the gain, updates the live gain stage, so the change is heard at once.
        /// </summary>
        private void tbOutputGain_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_windowReady == false)
                {
                    return;
                }
                _configuration.OutputGain = (float)tbOutputGain.Value / 100;
                _outputGainProvider.Volume = _configuration.OutputGain;
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error setting input gain:" + ex.Message);
            }
        }

        /// <summary>
        /// Microphone data reaches the Test stream only while testing. The buffer is copied, so
        /// effects processed in place do not change the device's own buffer.
        /// </summary>
        private void _inputDevice_DataAvailable(object? sender, WaveInEventArgs e)
        {
            try
            {
                if (_audioGainTesting == false)
                {
                    return;
                }

                // Apply effects
                byte[] ForegroundAudio = new byte[e.Buffer.Length];
                Array.Copy(e.Buffer, ForegroundAudio, e.Buffer.Length);
                ForegroundAudio = MixAudioBuffers(ForegroundAudio, backgroundBuffer);

                _bufferedWaveProvider.AddSamples(ForegroundAudio, 0, ForegroundAudio.Length);
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error processing audio input:" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the effects on the voice in place, then mixes it sample by sample with the looping
        /// aircraft noise and clamps each result to the 16-bit range.
        /// </summary>
        private byte[] MixAudioBuffers(byte[] foregroundAudio, byte[] backGroundAudio)
        {
            // Apply effects to voice
            _audioEffects!.ProcessBuffer(foregroundAudio, foregroundAudio.Length);

            // Init fx buffer  
            if (backgroundBuffer == null)
            {
                backgroundBuffer = new byte[foregroundAudio.Length];
                backGroundAudio = new byte[foregroundAudio.Length];
            }

            // Mix effect buffer with voice
            byte[] mixedBuffer = new byte[foregroundAudio.Length];
            // Steps two bytes at a time: each 16-bit sample is read, mixed and written back at the
            // same offset.
            for (int i = 0; i < foregroundAudio.Length; i += 2)
            {
                short foregroundSample = BitConverter.ToInt16(foregroundAudio, i);

                short backGroundSample = 0;
                // At the end of the noise buffer, that one sample contributes 0 and the position
                // returns to 0, so the noise loops.
                if (backgroundPosition < backGroundAudio.Length)
                {
                    backGroundSample = BitConverter.ToInt16(backGroundAudio, backgroundPosition);
                    backgroundPosition += 2;
                }
                else
                {
                    backgroundPosition = 0;
                }

                backGroundSample = (short)(backGroundSample * BackgroundNoiseVolume);

                // The voice is scaled by the input gain before the noise is added. For example,
                // 20000 at gain 2.0 plus 200 of noise gives 40200, which is clamped to 32767;
                // -30000 at gain 1.5 gives -45000, clamped to -32768.
                int mixedSample = (int)(foregroundSample * _configuration.InputGain) + backGroundSample;
                if (mixedSample > short.MaxValue)
                {
                    mixedSample = short.MaxValue;
                }
                if (mixedSample < short.MinValue)
                {
                    mixedSample = short.MinValue;
                }

                byte[] mixedBytes = BitConverter.GetBytes((short)mixedSample);
                mixedBuffer[i] = mixedBytes[0];
                mixedBuffer[i + 1] = mixedBytes[1];
            }

            return mixedBuffer;
        }

        /// <summary>
        /// Toggles the Test stream. Starting creates the effects and a buffer at the input rate,
        /// resamples to the output rate when the two differ, duplicates mono to stereo and adds the
        /// result to the shared mixer. Stopping removes it from the mixer and drops the buffer.
        /// </summary>
        private void bTest_Click(object sender, EventArgs e)
        {
            try
            {
                if (_audioGainTesting == false)
                {
                    _audioEffects = new AudioEffects(_inputDevice.WaveFormat.SampleRate);
                    _bufferedWaveProvider = new BufferedWaveProvider(new WaveFormat(_inputDevice.WaveFormat.SampleRate, 16, 1));

                    // With both rates at 44100, as set in this class, no resampler is used.
                    if (_inputDevice.WaveFormat.SampleRate != _outputDevice.OutputWaveFormat.SampleRate)
                    {
                        WdlResamplingSampleProvider monoSampleprovider = new WdlResamplingSampleProvider(_bufferedWaveProvider.ToSampleProvider(), _outputDevice.OutputWaveFormat.SampleRate);
                        _stereoSampleProvider = monoSampleprovider.ToStereo(1.0f, 1.0f);
                    }
                    else
                    {
                        _stereoSampleProvider = _bufferedWaveProvider.ToSampleProvider().ToStereo(1.0f, 1.0f);
                    }
                    
                    _mixingSampleProvider.AddMixerInput(_stereoSampleProvider);

                    _audioGainTesting = true;
                    bTest.Text = "Testing...";

                }
                else
                {
                    _audioGainTesting = false;
                    _mixingSampleProvider.RemoveMixerInput(_stereoSampleProvider);
                    _bufferedWaveProvider.ClearBuffer();
                    _bufferedWaveProvider = null!;
                    bTest.Text = "Test";
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error testing audio:" + ex.Message);
            }
        }

        private void llHelpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The target comes from SetHelpLink; an empty or missing value opens nothing.
                string? targetUrl = e.Link!.LinkData as string;
                if (!string.IsNullOrEmpty(targetUrl))
                {
                    // Mono does not hand a shell-executed document to the desktop, so on Unix
                    // xdg-open is started directly.
                    Process.Start(Environment.OSVersion.Platform == PlatformID.Unix
                        ? new ProcessStartInfo("xdg-open", "\"" + targetUrl + "\"")
                        : new ProcessStartInfo(targetUrl) { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error showing ONLINE manual: " + ex.Message);
            }
        }

        private void llHelpLinkOffline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The stored relative path is resolved against the program folder, with
                // backslashes turned into the platform's separator, so it also works on Unix.
                string? targetUrl = Path.Combine(Application.StartupPath, e.Link!.LinkData!.ToString()!.Replace('\\', Path.DirectorySeparatorChar));
                if (!string.IsNullOrEmpty(targetUrl))
                {
                    Process.Start(Environment.OSVersion.Platform == PlatformID.Unix
                        ? new ProcessStartInfo("xdg-open", "\"" + targetUrl + "\"")
                        : new ProcessStartInfo(targetUrl) { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error showing OFFLINE manual: " + ex.Message);
            }
        }

        /// <summary>
        /// The bar keeps the default maximum of 10, so the threshold is 0.0 to 1.0 in steps of 0.1.
        /// It is stored and passed to every panel.
        /// </summary>
        private void tbVOXthreshold_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_windowReady == false)
                {
                    return;
                }
                _configuration.VOXthreshold = (float)tbVOXthreshold.Value / 10;
                foreach (RadioControls rc in flpRadios.Controls)
                {
                    rc.VOXthreshold = (float)tbVOXthreshold.Value / 10;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// The delay is passed to every panel in the bar's units, 0 to 1000, starting at 500.
        /// </summary>
        private void tbVOXstopDelay_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_windowReady == false)
                {
                    return;
                }
                _configuration.VOXstopDelay = tbVOXstopDelay.Value;
                foreach (RadioControls rc in flpRadios.Controls)
                {
                    rc.VoxStopDelay = tbVOXstopDelay.Value;
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Copies the chosen file over any existing license in a fixed folder under the user's
        /// documents, named after the entry assembly. It then checks the license again, and on
        /// success re-enables the DIS controls.
        /// </summary>
        private void bInstallLicense_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFolderDialog = new OpenFileDialog();
                openFolderDialog.Filter = "License file (*.txt) | *.txt";

                if (openFolderDialog.ShowDialog() == DialogResult.OK)
                {
                    if (openFolderDialog.FileName.EndsWith(".txt") == true)
                    {
                        string licenseFileDestination = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\Aerosimics\\" + System.Reflection.Assembly.GetEntryAssembly()!.FullName!.Split(',')[0] + "\\license.txt";
                        System.IO.File.Copy(openFolderDialog.FileName, licenseFileDestination, true);
                        if (CheckAndReportLicense() == true)
                        {
                            MessageBox.Show("License installed and valid, you are good to go!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            SetDISenablement();
                        }
                        else
                        {
                            MessageBox.Show("License not valid.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Picks a noise resource for three known aircraft types; any other type, or a missing
        /// resource, leaves backgroundBuffer null. The noise is resampled to the input device's
        /// rate as 16-bit mono, so it must run after InitializeInputDevice.
        /// </summary>
        private void LoadAircraftSpecificBackgroundNoise()
        {
            Stream? audioStream = null;
            var assembly = typeof(Main).Assembly;

            switch (_DCSAircraftType)
            {
                case "F-16C_50":
                    audioStream = assembly.GetManifestResourceStream("DorreLio.Resources.AudioEffects.Ambient.F16.wav")!;
                    break;
                case "AH-64D_BLK_II":
                    audioStream = assembly.GetManifestResourceStream("DorreLio.Resources.AudioEffects.Ambient.AH64.wav")!;
                    break;
                case "CH-47Fbl1":
                    audioStream = assembly.GetManifestResourceStream("DorreLio.Resources.AudioEffects.Ambient.CH47.wav")!;
                    break;
                default:
                    backgroundBuffer = null!;
                    return;

            }
            if (audioStream == null)
            {
                backgroundBuffer = null!;
                return;
            }

            using (WaveFileReader audioReader = new WaveFileReader(audioStream))
            {
                WaveFormat newForamt = new WaveFormat(_inputDevice.WaveFormat.SampleRate, 16, 1);
                using (var resampler = new MediaFoundationResampler(audioReader, newForamt))
                {
                    // 60 is the highest quality this resampler accepts.
                    resampler.ResamplerQuality = 60;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Only the samples are kept as the noise byte array, without the WAV header.
                        byte[] chunk = new byte[resampler.WaveFormat.AverageBytesPerSecond];
                        int read;
                        while ((read = resampler.Read(chunk, 0, chunk.Length)) > 0)
                            ms.Write(chunk, 0, read);
                        backgroundBuffer = ms.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Stops the joystick task first, then drops any live radios and the transponder as an
        /// intended disconnect, stops the data receiver, and closes the input and output devices
        /// before the base class disposes the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            CloseJoysticks();
            if (bDisconnect.Enabled)
            {
                _userInvokedDisconnect = true;
                DisconnectRadios();
                DisconnectTransponder();
            }
            DisconnectDCS();
            Logger.getInstance().Log(LogType.ALWAYS, "Application closed");
            // Clean up audio resources
            if (_inputDevice != null)
            {
                _inputDevice.StopRecording();
                _inputDevice.Dispose();
            }
            StopAudioPlayback();

            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
