/*
 * Runs one simulated radio as a WinForms control. Microphone buffers from the input device are
 * keyed by push-to-talk (joystick or the Transmit button), VOX or hot mic, mixed with aircraft
 * noise and sent through a Radio. They go either as DIS Signal PDUs or as plain voice messages,
 * framed by begin and end transmitter messages. Incoming transmissions are split per sender into
 * SourceStreams that feed the shared MixingSampleProvider, which also carries the local echo and
 * the start and end sound effects. Cockpit snapshots pushed through CockpitControls set volume,
 * VOX threshold, hot mic and crypto for four DCS airframes, and decide whether keying is allowed.
 * RadioConfiguration's setter reads RadioNumber, the mixer's sample rate and the input device, so
 * setting those later leaves the title, filters and echo built from the earlier values.
 */
using RadioType = ATC4DCS_Radio.RadioType;
using ATC4DCS_Common;

using ATC4DCS_DCSdataReceiver;

using ATC4DCS_DIS.DIS7;
using ATC4DCS_DIS.Utilities;

using ATC4DCS_GeoTools;

using ATC4DCS_Radio;

using ATC4DCS_RadioTransmissions;

using NAudio.Dsp;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

using SDL2;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;


namespace DorreLio
{
    public partial class RadioControls: UserControl
	{
		/// <summary>
		/// Crew station, 0 or 1, that picks which block of cockpit data the CH-47 and AH-64
		/// branches read; the CH-47 code uses the 591-based block for every value except 1.
		/// </summary>
		private int _seat = 0;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Seat
        {
            get { return _seat; }
            set { _seat = value; }
        }

        /// <summary>
        /// Scale applied to the aircraft noise mixed into outgoing audio; EngineInfo sets it to 0
        /// while both engines report zero RPM.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float BackgroundNoiseVolume
        {
            get; set;
        } = DEFAULT_BACKGROUND_NOISE_VOLUME;
        /// <summary>
        /// Normalized sample level (0 to 1) a microphone sample must exceed to count as speech; the
        /// CH-47 and AH-64 cockpit branches overwrite it on every snapshot.
        /// </summary>
        private float _voxThreshold = 0.1f;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float VOXthreshold
		{
			get { return _voxThreshold; }
			set
			{
				// Values outside 0..1 are dropped without error and the previous threshold stays.
				if (value < 0 || value > 1) return;
				_voxThreshold = value;
			}
		}

		/// <summary>
		/// Start times of the CH-47 two-second switch timers; DateTime.MinValue means the timer is
		/// not running.
		/// </summary>
		DateTime _hotMicPressed = DateTime.MinValue;
		DateTime _hotMicDisablePressed = DateTime.MinValue;

		DateTime _voxPressed = DateTime.MinValue;
		DateTime _voxDisablePressed = DateTime.MinValue;

        /// <summary>
        /// Stamped by IsVoxThresholdMet whenever a buffer passes the threshold; VOX silence is
        /// measured from this time.
        /// </summary>
        private DateTime _lastVOXdetection = DateTime.MinValue;

		/// <summary>
		/// Silence in milliseconds before VOX ends a transmission.
		/// </summary>
		private int _voxStopTransmissionDelay = 500; //ms

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int VoxStopDelay
        {
			get { return _voxStopTransmissionDelay; }
			set
            {
				// Only 100 to 1000 ms is accepted; other values are ignored and the old delay
				// stays.
				if (value < 100 || value > 1000) return;
				_voxStopTransmissionDelay = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AntennaLocation AntennaLocation
            { get { return _antennaLocation; } 
            set { 
                _antennaLocation = value;
                // Pushes the new location into every existing sender stream; streams created later
                // receive it in the receive handler.
                foreach (KeyValuePair<Guid, SourceStreams> info in _sourceStreams)
                {
                    info.Value.AntennaLocation = _antennaLocation;
                }
                }  }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DorreLioConfiguration DorreLioConfiguration
        {
            get { return _configuration; }
            set { _configuration = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public byte RadioNumber { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ulong Frequency
        {
            get { return _frequency; }
            set
            {
                // Each stream whose configuration is already on the new frequency has its buffered
                // audio cleared; streams on other frequencies keep theirs.
                foreach (KeyValuePair<Guid, SourceStreams> info in _sourceStreams)
                {
                    if (info.Value.RadioConfiguration.Frequency == value) // we can have multiple sourceStreams with the same radioConfiguration, on joint aircraft
                    {
                        info.Value.ClearAudioBuffer();
                    }
                }
                _frequency = value;
                if (_radio != null)
                    _radio.Frequency = value;

                // The text box is written on its own thread when called from elsewhere; for
                // example 251000000 Hz is shown as "251.000".
                if (tbFrequency.InvokeRequired)
                {
                    tbFrequency.Invoke(new Action(() => { tbFrequency.Text = string.Format("{0:000.000}", _frequency / 1000000d); }));
                }
                else
                    tbFrequency.Text = string.Format("{0:000.000}", _frequency / 1000000d);

                ShowConnectionStatus();

            }
        }
 


        private AntennaLocation _antennaLocation = new AntennaLocation();
        private float _volume = 1f;
        private string _callsign = "Callsign not set";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Callsign
		{
			get { return _callsign; }
			set 
            {
                // An equal value returns at once, so neither the radio nor the text box is
                // touched.
                if (this._callsign.Equals(value)) return;
                this._callsign = value;
				if (_radio != null)
					_radio.Callsign = value;
                // From a non-UI thread the text is set through Invoke and the method ends there.
                if (tbCallsign.InvokeRequired)
                {
                    tbCallsign.Invoke(new Action(() => { tbCallsign.Text = value; }));
                    return;
                }
                tbCallsign.Text = value;
            }
		}

        private string _DCSaircraftType = string.Empty;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DCSaircraftType
        {
            get { return _DCSaircraftType; }
            set
            {
                // Noise is reloaded only when the type changes; loading reads the input device's
                // sample rate, so InputDevice has to be set before a supported aircraft type is
                // assigned.
                if (this._DCSaircraftType.Equals(value)) return;
                this._DCSaircraftType = value;
                LoadAircraftSpecificBackgroundNoise();
            }
        }

        /// <summary>
        /// The stream dictionary is created here so that setters which loop over it find it
        /// non-null.
        /// </summary>
        public RadioControls()
        {
            InitializeComponent();
            _sourceStreams = new Dictionary<Guid, SourceStreams>();
        }

        /// <summary>
        /// Loads the embedded ambient noise for the current aircraft type and converts it to raw
        /// 16-bit mono PCM at the microphone's sample rate, so MixAudioBuffers can pair it sample
        /// for sample with the microphone audio.
        /// </summary>
        private void LoadAircraftSpecificBackgroundNoise()
        {
            Stream? audioStream = null;
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Four aircraft types have noise; any other type clears the shared buffer, and
            // MixAudioBuffers then mixes in silence.
            switch (this._DCSaircraftType)
            {
                case "F-16C_50":
                    audioStream = assembly.GetManifestResourceStream("DorreLio.Resources.AudioEffects.Ambient.F16.wav");
                    break;
                case "AH-64D_BLK_II":
                    audioStream = assembly.GetManifestResourceStream("DorreLio.Resources.AudioEffects.Ambient.AH64.wav");
                    break;
                case "CH-47Fbl1":
                    audioStream = assembly.GetManifestResourceStream("DorreLio.Resources.AudioEffects.Ambient.CH47.wav");
                    break;
                case "FA_18C":
                    audioStream = assembly.GetManifestResourceStream("DorreLio.Resources.AudioEffects.Ambient.FA18.wav");
                    break;
                default:
                    backgroundBuffer = null;
                    return;
            }
            // A missing resource also leaves no background noise rather than failing.
            if (audioStream == null)
            {
                backgroundBuffer = null;
                return;
            }
            using (WaveFileReader wav = new WaveFileReader(audioStream))
            {
                // Mono 16-bit at the device rate matches the 16-bit sample pairs MixAudioBuffers
                // reads from both buffers.
                WaveFormat targetFormat = new WaveFormat(_inputDevice.WaveFormat.SampleRate, 16, 1);
                using (MediaFoundationResampler conversionStream = new MediaFoundationResampler(wav, targetFormat))
                {
                    // 60 is the top of NAudio's 1 to 60 quality range for this resampler.
                    conversionStream.ResamplerQuality = 60; // highest I think

                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        // Only the samples are kept, without the WAV header.
                        byte[] chunk = new byte[conversionStream.WaveFormat.AverageBytesPerSecond];
                        int read;
                        // Reads about one second of converted audio per pass until Read returns 0.
                        while ((read = conversionStream.Read(chunk, 0, chunk.Length)) > 0)
                            memoryStream.Write(chunk, 0, read);
                        // The field is static, so the noise last loaded by any instance is used by
                        // every RadioControls.
                        backgroundBuffer = memoryStream.ToArray();
                    }
                }
            }
        }

        private ulong _frequency;
        /// <summary>
        /// True while VOX mode is active; set from the CH-47 and AH-64 cockpit data or the hidden
        /// VOX check box.
        /// </summary>
        private bool _vox;
        /// <summary>
        /// Set while the CH-47 call button keyed radio 6, so that its release stops only a
        /// transmission that the button started.
        /// </summary>
        private bool _CH47FBl1_Call;
        /// <summary>
        /// Last CH-47 radio volume read while VOX was off; it stays fixed while VOX turns the knob
        /// into a threshold.
        /// </summary>
        private float _CH47FBl1_Volume = 1f;
        /// <summary>
        /// True while hot-mic mode is active, holding the radio keyed without push-to-talk.
        /// </summary>
        private bool _hotMic;
        private DCSdataExportCockpitControls _controls;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DCSdataExportCockpitControls CockpitControls
        {
            get { return _controls; }
            set
            {
                // The outgoing snapshot is compared with the incoming one before being replaced;
                // on the first assignment there is nothing to compare.
                if (_controls != null)
                    ProcessCockpitSettingsBeforeUpdate(value);

                _controls = value;

                // Each new snapshot is turned into volume, threshold and keying changes.
                ProcessCockpitSettings();
            }
        }

        /// <summary>
        /// Compares the previous cockpit snapshot with the new one to catch the CH-47 PTT value
        /// dropping from 0.5 while neither VOX nor hot mic was set.
        /// </summary>
        private void ProcessCockpitSettingsBeforeUpdate(DCSdataExportCockpitControls value)
        {
            try
            {
                switch (DCSaircraftType)
                {
                    case "F-16C_50":
                        break;
                    case "FA_18C":
                        break;
                    case "CH-47Fbl1":
                        // Seat 1 reads the same offsets from a block starting at 624 instead of
                        // 591.
                        int baseIndex = 591;
                        if (_seat == 1)
                        {
                            baseIndex = 624;
                        }
                        //CH-47Fbl1 VHF AM handler and Atlas ICS sometimes turn off the PTT trigger of the VHF AM. These are overridden here
                        if (Math.Round(_controls.CockpitData[baseIndex + 22], 1) == 0.5 && Math.Round(value.CockpitData[baseIndex + 22], 1) != 0.5 //check if PTT trigger for transmission was turned off
                            && Math.Round(_controls.CockpitData[baseIndex + 25], 1) == 0 //VOX
                            && Math.Round(_controls.CockpitData[baseIndex + 26], 1) == 0) //Hotmic
                        {
                            // Both mode flags are cleared along with the stop, so the next
                            // ProcessCockpitSettings does not treat the mode as still active.
                            StopTransmission();
                            _vox = false;
                            _hotMic = false;
                        }
                        break;
                    case "AH-64D_BLK_II":
                        break;

                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error in ProcessCockpitSettingsBeforeUpdate: " + ex.Message);
            }
        }


        /// <summary>
        /// Maps the current cockpit snapshot to volume, VOX threshold and keying state per
        /// airframe, then pushes the volume out; an unknown airframe returns before SetVolume, so
        /// the volume stays as it was.
        /// </summary>
        private void ProcessCockpitSettings()
        {
            try
            {
                switch (DCSaircraftType)
                {
                    case "F-16C_50":
                        // F-16 radios 1 and 2 each take their volume from one element; other radio
                        // numbers keep the last volume.
                        if (RadioNumber == 1)
                        {
                            _volume = DCSvolumeToRadioVolume(_controls.CockpitData[430]);
                        }
                        else if (RadioNumber == 2)
                        {
                            _volume = DCSvolumeToRadioVolume(_controls.CockpitData[431]);
                        }
                        break;
                    case "FA_18C":
                        if (RadioNumber == 1)
                        {
                            _volume = DCSvolumeToRadioVolume(_controls.CockpitData[108]);
                        }
                        else if (RadioNumber == 2)
                        {
                            _volume = DCSvolumeToRadioVolume(_controls.CockpitData[123]);
                        }
                        break;
                    case "CH-47Fbl1":
                        int baseIndex = 591;
                        if (_seat == 1)
                        {
                            baseIndex = 624;
                        }
                        // VOX is read as on when element base+25, rounded to one decimal, equals
                        // 1.
                        var vox = Math.Round(_controls.CockpitData[baseIndex + 25], 1) == 1;
                        // Turning the VOX switch off while VOX has the radio keyed stops the
                        // transmission at once.
                        if (!vox && _vox && _transmitting)
                            StopTransmission();

                        // The same knob becomes the threshold, inverted: a knob at 0.7 gives a
                        // threshold of 0.3, so a higher knob setting keys on quieter speech.
                        _voxThreshold = 1 - DCSvolumeToRadioVolume(_controls.CockpitData[baseIndex + 23]);

                        // VOX mode is switched by the 2-second timers below. While it is on, the
                        // knob is the threshold, so the base volume stays the last one set.
                        if (!_vox)
                            _CH47FBl1_Volume = DCSvolumeToRadioVolume(_controls.CockpitData[baseIndex + 23]);
                        _volume = _CH47FBl1_Volume;
                        var hotmic = Math.Round(_controls.CockpitData[baseIndex + 26], 1) == 1;
                        // The transmit switch counts as pressed when base+22 reads 0.5.
                        var xmit = Math.Round(_controls.CockpitData[baseIndex + 22], 1) == 0.5;

                        // Pressing transmit while hot mic is off keys the radio, marks hot mic on
                        // and clears all four timers, so no pending toggle fires afterwards.
                        if (xmit && !_hotMic)
                        {
                            _hotMic = true;
                            StartTransmission();
                            _hotMicPressed = DateTime.MinValue;
                            _hotMicDisablePressed = DateTime.MinValue;
                            _voxPressed = DateTime.MinValue;
                            _voxDisablePressed = DateTime.MinValue;
                        }
                        //NOTE: When this radio is not only receiving but also transmitting, DCS doesn't send the updated radio settings to the input device until the transmission has otherwise ended

                        if (hotmic && !_hotMic && _hotMicPressed == DateTime.MinValue && !xmit)
                        {
                            // The first snapshot that reports hot mic while the mode is off starts
                            // the enable timer; later snapshots leave the stamp alone.
                            _hotMicPressed = DateTime.UtcNow; // Start timer when change to hotmic has been signaled
                        }

                        if (vox && !_vox && _voxPressed == DateTime.MinValue && !xmit)
                        {
                            // The same enable timer, for VOX.
                            _voxPressed = DateTime.UtcNow; // Start timer when change to hotmic has been signaled
                        }

                        if (hotmic && _hotMic && _hotMicDisablePressed == DateTime.MinValue && !xmit)
                        {
                            // While hot mic is already on and the switch still reports it, the
                            // disable timer starts.
                            _hotMicDisablePressed = DateTime.UtcNow; // Start timer when change to hotmic has been signaled
                        }
                        if (vox && _vox && _voxDisablePressed == DateTime.MinValue && !xmit)
                        {
                            // The same disable timer, for VOX.
                            _voxDisablePressed = DateTime.UtcNow; // Start timer when change to hotmic has been signaled
                        }

                        if (hotmic && !_hotMic && !xmit)
                        {
                            // Example: stamp at t=0 s, a snapshot at 1.2 s waits, one at 2.1 s
                            // turns hot mic on, keys the radio and clears the disable stamp so a
                            // new two-second disable timer begins.
                            if ((DateTime.UtcNow - _hotMicPressed).TotalSeconds >= 2.0 && _hotMicPressed != DateTime.MinValue)
                            {
                                // 2 seconds passed
                                _hotMic = hotmic;
                                StartTransmission();
                                _hotMicDisablePressed = DateTime.MinValue;
                            }
                        }
                        if (vox && !_vox && !xmit)
                        {
                            // The same two-second rule turns VOX on and keys the radio.
                            if ((DateTime.UtcNow - _voxPressed).TotalSeconds >= 2.0 && _voxPressed != DateTime.MinValue)
                            {
                                // 2 seconds passed
                                _vox = vox;
                                StartTransmission();
                                _voxDisablePressed = DateTime.MinValue;
                            }
                        }

                        if (hotmic && _hotMic && !xmit)
                        {
                            // Two seconds after the disable timer started, hot mic is turned off
                            // and the enable stamp is cleared, so a switch still reporting hot mic
                            // toggles the mode about every two seconds.
                            if ((DateTime.UtcNow - _hotMicDisablePressed).TotalSeconds >= 2.0 && _hotMicDisablePressed != DateTime.MinValue)
                            {
                                // 2 seconds passed
                                _hotMic = false;
                                StopTransmission();
                                _hotMicPressed = DateTime.MinValue;
                            }
                        }
                        if (vox && _vox && !xmit)
                        {
                            // VOX is turned off the same way.
                            if ((DateTime.UtcNow - _voxDisablePressed).TotalSeconds >= 2.0 && _voxDisablePressed != DateTime.MinValue)
                            {
                                // 2 seconds passed
                                _vox = false;
                                StopTransmission();
                                _voxPressed = DateTime.MinValue;
                            }
                        }

                        // Radios 1 to 5 scale the base volume by an element two apart from the
                        // previous one, starting at base; for example a base of 0.8 and an element
                        // of 0.5 give 0.4. Radio 6 keeps the base volume.
                        if (RadioNumber == 1)
                        {
                            _volume *= (float)(Math.Round(_controls.CockpitData[baseIndex], 1));
                        }
                        else if (RadioNumber == 2) //VHF_AM
                        {
                            _volume *= (float)(Math.Round(_controls.CockpitData[baseIndex + 2], 1));
                        }
                        else if (RadioNumber == 3) //VHF_FM 
                        {
                            _volume *= (float)(Math.Round(_controls.CockpitData[baseIndex + 4], 1));
                        }
                        else if (RadioNumber == 4)  //UHF
                        {
                            _volume *= (float)(Math.Round(_controls.CockpitData[baseIndex + 6], 1));
                        }
                        else if (RadioNumber == 5) // HF
                        {
                            _volume *= (float)(Math.Round(_controls.CockpitData[baseIndex + 8], 1));
                        }

                        // The call button at base+27 keys radio 6; its release stops the
                        // transmission only when the button started it.
                        if (Math.Round(_controls.CockpitData[baseIndex + 27], 1) == 1 && RadioNumber == 6) //Call button for ICS prowords PTT :-(
                        {
                            _CH47FBl1_Call = true;
                            StartTransmission();
                        }
                        else if (Math.Round(_controls.CockpitData[baseIndex + 27], 1) == 0 && _CH47FBl1_Call)
                        {
                            _CH47FBl1_Call = false;
                            StopTransmission();
                        }

                        break;
                    case "AH-64D_BLK_II":
                        // Seat 0 reads the front block of AH-64 elements; the else branch uses the
                        // same layout at 385, 374+n, 458+n, 386 and 387.
                        if (_seat == 0)
                        {
                            // Master volume times the radio's own knob for radios 1 to 5; for
                            // example 0.8 × 0.5 gives 0.4.
                            _volume = DCSvolumeToRadioVolume(Math.Round(_controls.CockpitData[344], 2));

                            if (RadioNumber <= 5)
                                _volume *= DCSvolumeToRadioVolume(Math.Round(_controls.CockpitData[333 + RadioNumber], 2));

                            // A value of 1 at 448+n mutes that radio entirely.
                            if (RadioNumber <= 5 && Math.Round(_controls.CockpitData[448 + RadioNumber], 1) == 1)
                            {
                                _volume = 0;
                            }
                            // Threshold is the inverted knob, rounded to one decimal.
                            _voxThreshold = 1 - (float)Math.Round(_controls.CockpitData[345], 1);
                            var voxvalue = Math.Round(_controls.CockpitData[346], 1);
                            // A selector value of 0 puts radio 6 in VOX and -1 puts it in hot mic;
                            // leaving either value stops the transmission that mode started.
                            if (!_vox && voxvalue == _AH64_voxSetting && RadioNumber == 6)
                            {
                                _vox = true;
                                StartTransmission();
                            }
                            else if (_vox && voxvalue != _AH64_voxSetting && RadioNumber == 6)
                            {
                                _vox = false;
                                StopTransmission();
                            }

                            if (!_hotMic && voxvalue == _AH64_hotmicSetting && RadioNumber == 6)
                            {
                                _hotMic = true;
                                StartTransmission();
                            }
                            else if (_hotMic && voxvalue != _AH64_hotmicSetting && RadioNumber == 6)
                            {
                                _hotMic = false;
                                StopTransmission();
                            }
                        }
                        else
                        {
                            // Seat-1 equivalent of the volume, mute, threshold and mode rules
                            // above.
                            _volume = DCSvolumeToRadioVolume(Math.Round(_controls.CockpitData[385], 2));

                            if (RadioNumber <= 5)
                                _volume *= DCSvolumeToRadioVolume(Math.Round(_controls.CockpitData[374 + RadioNumber], 2));

                            if (RadioNumber <= 5 && Math.Round(_controls.CockpitData[458 + RadioNumber], 1) == 1)
                            {
                                _volume = 0;
                            }

                            _voxThreshold = 1 - (float)Math.Round(_controls.CockpitData[386], 1);
                            var voxvalue = Math.Round(_controls.CockpitData[387], 1);
                            if (!_vox && voxvalue == _AH64_voxSetting && RadioNumber == 6)
                            {
                                _vox = true;
                                StartTransmission();
                            }
                            else if (_vox && voxvalue != _AH64_voxSetting && RadioNumber == 6)
                            {
                                _vox = false;
                                StopTransmission();
                            }

                            if (!_hotMic && voxvalue == _AH64_hotmicSetting && RadioNumber == 6)
                            {
                                _hotMic = true;
                                StartTransmission();
                            }
                            else if (_hotMic && voxvalue != _AH64_hotmicSetting && RadioNumber == 6)
                            {
                                _hotMic = false;
                                StopTransmission();
                            }
                        }
                        break;
                    default:
                        return;
                }
                // Reached for all four known airframes, so every change to _volume above takes
                // effect.
                SetVolume();
            }
            catch (Exception ex)
            {
                // Any failure, such as an index beyond CockpitData, is logged, and the values
                // already set in this pass remain.
                Logger.getInstance().Log(LogType.ERROR, "Error in ProcessCockpitSettings: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies _volume to every sender stream and to the echo chain; streams created later start
        /// with the current _volume.
        /// </summary>
        private void SetVolume()
        {
            foreach (KeyValuePair<Guid, SourceStreams> info in _sourceStreams)
            {
                info.Value.Volume = _volume;
            }
            if (_echoVolumeProvider != null)
                _echoVolumeProvider.Volume = _volume;
        }

        /// <summary>
        /// Passes the cockpit value through unchanged as a float, for example 0.75 stays 0.75.
        /// </summary>
        private float DCSvolumeToRadioVolume(double v)
        {
            return (float)(v);
        }

        /// <summary>
        /// Selector values compared against the rounded AH-64 mode element.
        /// </summary>
        private const float _AH64_voxSetting = 0;
        private const float _AH64_hotmicSetting = -1;

        private RadioConfiguration _radioConfiguration;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RadioConfiguration RadioConfiguration
        {
            get { return _radioConfiguration; }
            set
            {
                // Raised while the controls are filled below so that their change handlers do not
                // write the values back into the configuration.
                ignoreEvents = true;
                _radioConfiguration = value;

                // The field is set directly, not through the Frequency setter, so no stream
                // buffers are cleared and the radio is not told.
                _frequency = _radioConfiguration.Frequency;
                cbLocalEcho.Checked = _radioConfiguration.echo;
                gbRadio.Text = "Radio " + RadioNumber.ToString() + ": " + _radioConfiguration.RadioType;
                // -1 selects left, 1 right, 0 both; any other value also shows both.
                switch (_radioConfiguration.AudioBalance)
                {
                    case -1:
                        rbLeft.Checked = true;
                        break;
                    case 1:
                        rbRightEar.Checked = true;
                        break;
                    case 0:
                        rbBothEars.Checked = true;
                        break;
                    default:
                        rbBothEars.Checked = true;
                        break;
                }
                tbFrequency.Text = string.Format("{0:000.000}", _radioConfiguration.Frequency / 1000000d);

                tbLatitude.Text = _radioConfiguration.Latitude.ToString();
                tbLongitude.Text = _radioConfiguration.Longitude.ToString();
                tbAltitude.Text = _radioConfiguration.Altitude.ToString();
                // A custom radio's antenna position comes from the entered latitude, longitude and
                // altitude.
                if (_radioConfiguration.IsCustomRadio)
                {
                    (_antennaLocation.x, _antennaLocation.y, _antennaLocation.z) = GeoTools.GeodeticToECEF(_radioConfiguration.Latitude, _radioConfiguration.Longitude, _radioConfiguration.Altitude);
                }
                showBinding();

                // Enum names are shown with spaces; the change handler removes the spaces again to
                // parse them, for example "AIRrelay" shows as "A I Rrelay".
                foreach (String typeName in Enum.GetNames(typeof(RadioType)))
                {
                    this.cbRadioType.Items.Add(AddSpacesBeforeCapitals(typeName));
                }
                this.cbRadioType.Text = AddSpacesBeforeCapitals(_radioConfiguration.Type.ToString());
                // Relay and intercom radios show a fixed frequency text of 2 and cannot be edited.
                if (_radioConfiguration.Type.Equals(RadioType.AIRrelay) || _radioConfiguration.Type.Equals(RadioType.Intercom))
                {
                    this.tbFrequency.Text = 2.ToString();
                    this.tbFrequency.Enabled = false;
                }

                foreach (String mode in Enum.GetNames(typeof(DuplexMode)))
                {
                    this.cbDuplexMode.Items.Add(AddSpacesBeforeCapitals(mode));
                }
                this.cbDuplexMode.Text = AddSpacesBeforeCapitals(_radioConfiguration.DuplexMode.ToString());

                ignoreEvents = false;
                // Non-custom radios hide the location, callsign, type and duplex fields and shrink
                // the group box; with the designer sizes of 339 and 23 that gives 339 − 5×23 −
                // 4×10 − 20 = 164.
                if (!_radioConfiguration.IsCustomRadio)
                {
                    this.tbCallsign.Hide();
                    this.lCallsign.Hide();
                    this.lLatitude.Hide();
                    this.tbLatitude.Hide();
                    this.lLatitudeUOM.Hide();
                    this.lLongitude.Hide();
                    this.tbLongitude.Hide();
                    this.lLongitudeUOM.Hide();
                    this.lAltitude.Hide();
                    this.tbAltitude.Hide();
                    this.lAltitudeUOM.Hide();
                    this.lRadioType.Hide();
                    this.cbRadioType.Hide();
                    this.lDuplexMode.Hide();
                    this.cbDuplexMode.Hide();
                    this.gbRadio.Height = gbRadio.Height - tbCallsign.Height - 10 - tbLongitude.Height - 10 - tbLatitude.Height - 10 - cbRadioType.Height - 10 - cbDuplexMode.Height - 20;
                }
                else
                {
                    this.tbCallsign.Text = this._radioConfiguration.Callsign;
                }
                if (_radioConfiguration.Type == RadioType.AIRrelay || _radioConfiguration.Type == RadioType.Intercom)
                {
                    this.tbFrequency.Enabled = false;
                }
                // Voice band filters at 300 Hz and 3 kHz built for the current target rate; the
                // fields are static, so the last instance configured sets them for all.
                _filterLow = BiQuadFilter.HighPassFilter(targetSampleRate, 300, 1);
                _filterHigh = BiQuadFilter.LowPassFilter(targetSampleRate, 3000, 1);
                // The echo chain is built here even when echo is off; microphone audio only
                // reaches it while echo is enabled.
                CreateEchoProvider();

            }
        }

        private BufferedWaveProvider? _echoWaveProvider;
        private VolumeSampleProvider? _echoVolumeProvider;
        private PanningSampleProvider? _echoPanningProvider;

        /// <summary>
        /// Builds the local echo chain: microphone buffers go into a BufferedWaveProvider, are
        /// resampled to the mixer rate when the rates differ, then panned and volume-scaled before
        /// joining the mixer. Without an input device nothing is built; the mixer has to be set
        /// already.
        /// </summary>
        private void CreateEchoProvider()
		{

			if (_inputDevice == null)
				return;
			_echoWaveProvider = new BufferedWaveProvider(_inputDevice.WaveFormat);
			// only resample if needed
			if (this._inputDevice.WaveFormat.SampleRate != targetSampleRate)
			{
				var resampler = new WdlResamplingSampleProvider(_echoWaveProvider.ToSampleProvider(), targetSampleRate);

				_echoPanningProvider = new PanningSampleProvider(resampler);
			}
			else
			{
				_echoPanningProvider = new PanningSampleProvider(this._echoWaveProvider.ToSampleProvider());
			}
			// Pan follows the configured balance: -1 left, 0 centre, 1 right.
			_echoPanningProvider.Pan = this._radioConfiguration.AudioBalance;

			_echoVolumeProvider = new VolumeSampleProvider(this._echoPanningProvider);
			_echoVolumeProvider.Volume = this._volume;


			// The echo plays through the same mixer as received audio.
			_mixingSampleProvider.AddMixerInput(_echoVolumeProvider);
		}

		/// <summary>
		/// The group box title; RadioConfiguration's setter overwrites it with the radio number and
		/// type.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string RadioName
		{
			get
			{
				return gbRadio.Text;
			}
			set
			{
				gbRadio.Text = value;
			}
		}

        private Radio? _radio;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Radio? Radio
		{
			get { return _radio; }
			set
			{
				// A connected previous radio is closed before the new one takes its place.
				if (_radio != null && _radio.IsConnected)
					_radio.CloseConnection();
				_radio = value;

				// The callsign field is taken from the radio without updating the text box.
				_callsign = _radio.Callsign;

				_radio.Disconnected += _radio_Disconnected;
				_radio.Connected += _radio_Connected;
				_radio.RadioTransmissionReceived += _radio_RadioTransmissionReceived;
			}
		}

		/// <summary>
		/// Most recent accepted incoming message, used by ShowConnectionStatus to show the sender.
		/// </summary>
		RadioTransmission? currentIncomingTransmission;
		/// <summary>
		/// Set by the set button; the next joystick button release or hat motion becomes the
		/// push-to-talk binding.
		/// </summary>
		bool captureKey = false;
		/// <summary>
		/// Keyed state; the microphone handler sends audio only around it, as shaped by the delay
		/// counters.
		/// </summary>
		bool _transmitting = false;
		/// <summary>
		/// Suppresses the control change handlers while RadioConfiguration fills the controls.
		/// </summary>
		bool ignoreEvents = false;


        private DorreLioConfiguration _configuration;

		private WaveInEvent? _inputDevice;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WaveInEvent? InputDevice
		{
			get { return _inputDevice; }
			set
			{
				// Every assignment subscribes the buffer handler to the device.
				_inputDevice = value;
				_inputDevice.DataAvailable += _inputDevice_DataAvailable;
				// A radio added to a custom profile gets its device on connect; its echo is made then.
				if (_radioConfiguration?.echo == true && _echoWaveProvider == null)
					CreateEchoProvider();
			}
		}

		private MixingSampleProvider? _mixingSampleProvider;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MixingSampleProvider? MixingSampleProvider
		{
			get { return _mixingSampleProvider; }
			set {
				// The target rate follows the mixer, and the outgoing audio effects are rebuilt
				// for that rate.
				_mixingSampleProvider = value;
				targetSampleRate = _mixingSampleProvider.WaveFormat.SampleRate;
				_audioEffects = new AudioEffects(targetSampleRate);
			}
		}

		/// <summary>
		/// 44100 Hz until a mixer is assigned.
		/// </summary>
		private int targetSampleRate = 44100;
		private AudioEffects? _audioEffects;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DCSdataExportEngineInfo EngineInfo
		{
			get { return _engineInfo; }
			set
			{
				_engineInfo = value;
                // Both engines at zero RPM mute the background noise; any other reading restores
                // the default 0.05.
                if (_engineInfo.RPMleftEngine == 0 && _engineInfo.RPMrightEngine == 0)
                {
                    BackgroundNoiseVolume = 0;
                }
                else
                {
                    BackgroundNoiseVolume = DEFAULT_BACKGROUND_NOISE_VOLUME;
                }

            }
		}

        /// <summary>
        /// Incoming transmissions whose callsign is in this list are dropped by the receive
        /// handler.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DCSdataExportNoLOSCallsigns NoLOSCallsigns { get; set; } = new DCSdataExportNoLOSCallsigns();

        /// <summary>
        /// Raw 16-bit PCM of the aircraft noise shared by every instance; null means no noise.
        /// </summary>
        private static byte[]? backgroundBuffer;
        /// <summary>
        /// Byte offset into the noise buffer; it advances by 2 per sample and wraps to the start.
        /// </summary>
        private int backgroundPosition = 0;
        /// <summary>
        /// Default noise scale, restored when an engine is running.
        /// </summary>
        private const float DEFAULT_BACKGROUND_NOISE_VOLUME = 0.05f;
        private DCSdataExportEngineInfo _engineInfo = new DCSdataExportEngineInfo();


        /// <summary>
        /// Handles every microphone buffer: runs VOX keying, delays the start and end of sending by
        /// a few buffers, feeds the echo, then sends the audio as DIS chunks or as one voice
        /// message.
        /// </summary>
        private void _inputDevice_DataAvailable(object? sender, WaveInEventArgs e)
        {
            try
            {
                // VOX keys the radio on the first buffer with any sample over the threshold.
                if (!_transmitting && _vox && IsVoxThresholdMet(e.Buffer))
                {
                    StartTransmission();
                }
                // VOX stops only once silence has lasted the stop delay since the last loud
                // sample; with 500 ms, a quiet buffer 300 ms later keeps sending and one at 520 ms
                // stops.
                if (_transmitting && _vox && !IsVoxThresholdMet(e.Buffer))
                {
                    if ((DateTime.UtcNow - _lastVOXdetection).TotalMilliseconds >= _voxStopTransmissionDelay)
                    {
                        StopTransmission();
                    }
                }

                //Handle addition and removal of 2 buffers. Addition and removal of outgoing transmissions can be 1 buffer off.
                if (!_transmitting && !_isReceivingAudio)
                {
                    // Neither keyed nor finishing a transmission: nothing is sent.
                    return;
                }
                if (!_transmitting && _isReceivingAudio)
                {
                    // After release two more buffers pass; the end message is sent while handling
                    // the second of them.
                    _stopTransmissionDelayCounter++;
                    if (_stopTransmissionDelayCounter == 2)
                    {
                        _isReceivingAudio = false;
                        sendEndTransmission();
                    }
                }
                if (_transmitting && !_isReceivingAudio)
                {
                    _startTransmissionDelayCounter++;
                    // After keying, the first two buffers are dropped and the third sets the flag
                    // and is the first one sent, so voice follows the begin message.
                    if (_startTransmissionDelayCounter == 3)
                    {
                        _isReceivingAudio = true;
                    }
                }
                if (_transmitting && !_isReceivingAudio)
                {
                    return;
                }
                // The echo receives the raw microphone buffer, before effects and noise.
                if (_radioConfiguration.echo)
                {
                    this._echoWaveProvider.AddSamples(e.Buffer, 0, e.Buffer.Length);
                }

                RadioTransmissionContentVoice trans = new RadioTransmissionContentVoice();
                // With DIS enabled the buffer is split into Signal PDUs, each carrying its own
                // copy of the header fields.
                if (_configuration.DISenabled)
                {
                    int bytesPerSample = _inputDevice.WaveFormat.BitsPerSample / 8;
                    // At most 1492 bytes per chunk, cut to whole samples: 2-byte samples give
                    // 1492, 3-byte samples give 1491.
                    int maxChunkSize = 1492 - (1492 % bytesPerSample);

                    int offset = 0;
                    while (offset < e.BytesRecorded)
                    {
                        int remainingBytes = e.BytesRecorded - offset;
                        // Example with 3528 recorded 16-bit bytes: chunks of 1492, 1492 and 544
                        // bytes.
                        int chunkSize = Math.Min(maxChunkSize, remainingBytes - (remainingBytes % bytesPerSample));

                        byte[] chunkBuffer = new byte[chunkSize];
                        Array.Copy(e.Buffer, offset, chunkBuffer, 0, chunkSize);

                        // Each chunk gets the effects and the noise separately, continuing the
                        // noise position across chunks.
                        chunkBuffer = MixAudioBuffers(chunkBuffer, backgroundBuffer);
                        trans.Frequency = _radio.Frequency;
                        trans.SampleRate = (UInt32)_inputDevice.WaveFormat.SampleRate;
                        // Sample count is bytes divided by bytes per sample; a 1492-byte 16-bit
                        // chunk holds 746 samples.
                        trans.Samples = (UInt16)(chunkBuffer.Length / (_inputDevice.WaveFormat.BitsPerSample / 8));
                        trans.SignalPDU = new SignalPDU();

                        trans.SignalPDU.Data = chunkBuffer;
                        // DIS gives the data length in bits, so 1492 bytes become 11936.
                        trans.SignalPDU.DataLength = (UInt16)(chunkBuffer.Length * 8);
                        trans.SignalPDU.RadioReferenceID.SiteNumber = _configuration.SiteID;
                        trans.SignalPDU.RadioReferenceID.ApplicationNumber = _configuration.ApplicationID;
                        trans.SignalPDU.RadioReferenceID.ReferenceNumber = _configuration.EntityID;
                        trans.SignalPDU.RadioNumber = (UInt16)RadioNumber;
                        trans.SignalPDU.EncodingScheme = getDISencoding(_inputDevice.WaveFormat.Encoding, _inputDevice.WaveFormat);
                        trans.SignalPDU.Samples = trans.Samples;
                        trans.SignalPDU.SampleRate = trans.SampleRate; // Hz
                        trans.SignalPDU.TDLType = 0;  //none.

                        trans.SignalPDU.Header.ProtocolVersion = 7;
                        trans.SignalPDU.Header.PduType = PDUType.SignalPDU;
                        trans.SignalPDU.Header.ExerciseID = _configuration.ExerciseID;
                        trans.SignalPDU.Header.ProtocolFamily = ProtocolFamily.RadioCommunicationsFamily;
                        trans.SignalPDU.Header.Timestamp = DisTime.DisAbsoluteTimestamp;

                        trans.SignalPDU.Header.PDUstatus.TransferredEntityIndicator = TransferredEntityIndicator.NoDifference;
                        trans.SignalPDU.Header.PDUstatus.LVCIndicator = LVCIndicator.Live;
                        trans.SignalPDU.Header.PDUstatus.CoupledExtensionIndicator = CoupledExtensionIndicator.NotCoupled;
                        // An entity ID of 0 marks the radio as not attached to an entity.
                        if (_configuration.EntityID == 0)
                        {
                            trans.SignalPDU.Header.PDUstatus.RadioAttachedIndicator = RadioAttachedIndicator.Unattached;
                        }
                        else
                        {
                            trans.SignalPDU.Header.PDUstatus.RadioAttachedIndicator = RadioAttachedIndicator.Attached;
                        }
                        trans.SignalPDU.Header.Padding = 0;

                        _radio.TransmitMessage(trans);

                        offset += maxChunkSize;
                    }
                }
                else
                {
                    // Only BytesRecorded bytes are copied, since the device buffer can be longer
                    // than the recorded data.
                    byte[] buffer = new byte[e.BytesRecorded];
                    Array.Copy(e.Buffer, 0, buffer, 0, e.BytesRecorded);

                    buffer = MixAudioBuffers(buffer, backgroundBuffer);

                    trans.VoiceData = buffer;
                    trans.Frequency = _radio.Frequency;
                    trans.SampleRate = (UInt32)_inputDevice.WaveFormat.SampleRate;
                    trans.Samples = (UInt16)(buffer.Length / (_inputDevice.WaveFormat.BitsPerSample / 8));

                    // Only this path sends the antenna location and power with each voice message.
                    trans.AntennaLocation.x = this._antennaLocation.x;
                    trans.AntennaLocation.y = this._antennaLocation.y;
                    trans.AntennaLocation.z = this._antennaLocation.z;

                    trans.Power = (float)_radioConfiguration.TxPower;

                    _radio.TransmitMessage(trans);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the device number and control name; the next buffer is
                // handled normally.
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error recording from inputdevice '" + _inputDevice.DeviceNumber.ToString() + "' for radio '" + this.gbRadio.Name + "': " + ex.Message);
            }
        }

        /// <summary>
        /// True while microphone audio is going out, from the third buffer after keying until the
        /// second buffer after release.
        /// </summary>
        private bool _isReceivingAudio = false;
        /// <summary>
        /// Buffers seen since keying; sending begins when it reaches 3.
        /// </summary>
        private int _startTransmissionDelayCounter = 0;
        /// <summary>
        /// Buffers seen since release; the end message goes out when it reaches 2.
        /// </summary>
        private int _stopTransmissionDelayCounter = 0;
        /// <summary>
        /// Sends the end-of-transmission message: the DIS identity and header are filled only when
        /// DIS is enabled, while location, frequency and power are always set; then the end sound
        /// plays and the status label is refreshed.
        /// </summary>
        private void sendEndTransmission()
        {
            var trans = new RadioTransmissionEndTransmission();

            if (_configuration.DISenabled)
            {
                trans.TransmitterPdu.RadioReferenceID.SiteNumber = _configuration.SiteID;
                trans.TransmitterPdu.RadioReferenceID.ApplicationNumber = _configuration.ApplicationID;
                trans.TransmitterPdu.RadioReferenceID.ReferenceNumber = _configuration.EntityID;
                trans.TransmitterPdu.RadioNumber = (UInt16)RadioNumber;

                //Entity Type
                trans.TransmitterPdu.RadioType.EntityKind = EntityKind.Radio;
                trans.TransmitterPdu.RadioType.Domain = Domain.Air;
                trans.TransmitterPdu.RadioType.Country = _configuration.Country;
                trans.TransmitterPdu.RadioType.Category = Category.VoiceTransmissionReception;
                trans.TransmitterPdu.RadioType.SubCategory = SubCategory.JETDSARCSet1;
                trans.TransmitterPdu.RadioType.Specific = 0;
                trans.TransmitterPdu.RadioType.Extra = 0;

                trans.TransmitterPdu.ModulationType = new ModulationType();
                trans.TransmitterPdu.ModulationType.MajorModulation = ModulationMajor.AmplitudeAngle; 
                trans.TransmitterPdu.ModulationType.Detail = 2;
                trans.TransmitterPdu.ModulationType.RadioSystem = RadioSystem.GenericRadioorSimpleIntercom;
                trans.TransmitterPdu.ModulationType.RadioSystem = RadioSystem.Other;

                trans.TransmitterPdu.padding1 = 0;
                trans.TransmitterPdu.NumberOfVariableTransmitterParameterRecords = 0;
                trans.TransmitterPdu.InputSource = InputSource.Pilot;
                trans.TransmitterPdu.LengthOfModulationParameters = 0;
                trans.TransmitterPdu.padding1 = 0;
                trans.TransmitterPdu.padding2 = new byte[2];

                trans.TransmitterPdu.TransmitFrequencyBandwidth = 10e3f;
                // The Off state marks the end of the transmission to receivers.
                trans.TransmitterPdu.TransmitState = TransmitState.Off;
                trans.TransmitterPdu.Header.ProtocolVersion = 7;
                trans.TransmitterPdu.Header.ExerciseID = _configuration.ExerciseID;
                trans.TransmitterPdu.Header.PduType = PDUType.TransmitterPDU;
                trans.TransmitterPdu.Header.ProtocolFamily = ProtocolFamily.RadioCommunicationsFamily;
                trans.TransmitterPdu.Header.Timestamp = DisTime.DisAbsoluteTimestamp;
                trans.TransmitterPdu.Header.PDUstatus.TransferredEntityIndicator = TransferredEntityIndicator.NoDifference;
                trans.TransmitterPdu.Header.PDUstatus.LVCIndicator = LVCIndicator.Live;
                trans.TransmitterPdu.Header.PDUstatus.CoupledExtensionIndicator = CoupledExtensionIndicator.NotCoupled;

                if (_configuration.EntityID == 0)
                {
                    trans.TransmitterPdu.Header.PDUstatus.RadioAttachedIndicator = RadioAttachedIndicator.Unattached;
                }
                else
                {
                    trans.TransmitterPdu.Header.PDUstatus.RadioAttachedIndicator = RadioAttachedIndicator.Attached;
                }
                trans.TransmitterPdu.Header.Padding = 0;
            }

            // Outside the DIS branch, so both network modes carry location, frequency and power.
            trans.TransmitterPdu.AntennaLocation = this._antennaLocation;
            trans.TransmitterPdu.Frequency = _radio.Frequency;
            trans.Frequency = _radio.Frequency;
            trans.TransmitterPdu.Power = (float)_radioConfiguration.TxPower;

            this._radio.TransmitMessage(trans);

            // The end sound plays locally after the message has gone out.
            PlayStopTransmissionSound();
            ShowConnectionStatus();
        }

        /// <summary>
        /// Reads the buffer as little-endian 16-bit samples scaled to 0..1; the first sample over
        /// the threshold stamps the detection time and returns true. With a threshold of 0.1, a
        /// sample magnitude of 3277 passes and 3276 does not.
        /// </summary>
        private bool IsVoxThresholdMet(byte[] buffer)
        {
            float peakVolume = 0;
            for (int i = 0; i < buffer.Length; i += 2)
            {
                float volume = Math.Abs((short)((buffer[i + 1] << 8) | buffer[i]) / 32768f); // int16
                if (volume > _voxThreshold)
                {
                    _lastVOXdetection = DateTime.UtcNow;
                    return true;
                }
                else if (volume > peakVolume)
                {
                    peakVolume = volume;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the outgoing audio effects on the buffer in place, then adds the looping noise to
        /// each 16-bit sample, applies the input gain and clamps the result into a new buffer.
        /// </summary>
        private byte[] MixAudioBuffers(byte[] foregroundAudio, byte[] backGroundAudio)
        {
            _audioEffects.ProcessBuffer(foregroundAudio, foregroundAudio.Length);

            // Without aircraft noise a zeroed buffer of the same length is used, so the mix adds
            // nothing.
            if (backgroundBuffer == null)
            {
                backgroundBuffer = new byte[foregroundAudio.Length];
                backGroundAudio = new byte[foregroundAudio.Length];
            }
            byte[] mixedAudioBuffer = new byte[foregroundAudio.Length];

            for (int i = 0; i < foregroundAudio.Length; i += 2)
            {
                // Convert bytes to Int16
                short foregroundSample = BitConverter.ToInt16(foregroundAudio, i);
                // When the noise position reaches the end, this sample gets no noise and the loop
                // starts over on the next one.
                short backgroundSample = 0;
                if (backgroundPosition < backGroundAudio.Length)
                {
                    backgroundSample = BitConverter.ToInt16(backGroundAudio, backgroundPosition);
                    backgroundPosition += 2;
                }
                else
                {
                    backgroundPosition = 0;
                }
                // Noise is scaled down; a noise sample of 10000 at 0.05 adds 500.
                backgroundSample = (short)(backgroundSample * BackgroundNoiseVolume);

				// Add samples
				int mixedSample = (int)(foregroundSample * _configuration.InputGain) + backgroundSample;
                // Clamp to 16 bit range to prevent overflow when adding
                if (mixedSample > short.MaxValue)
                {
                    // Clamping stops wrap-around: a foreground sample of 20000 at gain 2 plus 500
                    // noise is 40500, stored as 32767.
                    mixedSample = short.MaxValue;
                }
                if (mixedSample < short.MinValue)
                {
                    mixedSample = short.MinValue;
                }

                // Store mixed sample
                byte[] mixedBytes = BitConverter.GetBytes((short)mixedSample);
                // BitConverter uses the machine byte order, matching the order used to read the
                // samples.
                mixedAudioBuffer[i] = mixedBytes[0];
                mixedAudioBuffer[i + 1] = mixedBytes[1];
            }
            return mixedAudioBuffer;
        }

        /// <summary>
        /// One stream per remote sender, keyed by the sender's license GUID; created on first
        /// receipt and cleared by Disconnect.
        /// </summary>
        private Dictionary<Guid, SourceStreams> _sourceStreams;

        /// <summary>
        /// Routes each received message to its sender's stream: begin messages set propagation
        /// effects and may play the crypto sound, voice is played, end messages update status, and
        /// rejected and text messages are only parsed or logged.
        /// </summary>
        private void _radio_RadioTransmissionReceived(object sender, RadioTransmissionReceivedEventArgs e)
        {
            try
            {
                SourceStreams? sourceStreams = null;
                // A sender seen for the first time gets a stream that plays into the shared mixer
                // with the current balance, volume and frequency.
                this._sourceStreams.TryGetValue(e.Container.licenseGuid, out sourceStreams);
                if (sourceStreams == null)
                {
                    sourceStreams = new SourceStreams(this._mixingSampleProvider, this._radioConfiguration.AudioBalance, _volume,
                        this.targetSampleRate, 16, 2, this._radioConfiguration, _frequency);
                    this._sourceStreams.Add(e.Container.licenseGuid, sourceStreams);
                }
                // Refreshed on every message so the stream uses the latest location, cockpit data
                // and aircraft type.
                sourceStreams.AntennaLocation = _antennaLocation;
                sourceStreams.CockpitControls = _controls;
                sourceStreams.DCSAircraftType = _DCSaircraftType;

                switch (e.Container.RadioTransmissionType)
                {
                    case RadioTransmissionType.BeginTransmission:
                        RadioTransmissionBeginTransmission tx = new RadioTransmissionBeginTransmission();
                        tx.deserialize(e.Container.Payload);

                        // Senders in the no-line-of-sight list are ignored before any state is
                        // stored.
                        if (NoLOSCallsigns.Callsigns.Contains(tx.Callsign))
                            return;

                        currentIncomingTransmission = tx;

                        // Plays the encrypted receive tone when
                        // PlayReceiveEncryptedTransmissionSound's conditions hold.
                        PlayReceiveEncryptedTransmissionSound(tx);

                        sourceStreams.BeginTransmission = tx;
                        // The status label is refreshed only when SetPropagationEffects returns
                        // true.
                        if (sourceStreams.SetPropagationEffects(tx))
                        {
                            ShowConnectionStatus();
                        };
                        break;
                    case RadioTransmissionType.EndTransmision:
                        // The sender is cleared only when the radio reports no more reception, so
                        // another sender still heard keeps the status text.
                        if (!_radio.IsReceiving)
                        {
                            currentIncomingTransmission = null;
                        }
                        ShowConnectionStatus();
                        break;
                    case RadioTransmissionType.ContentVoice:
                        RadioTransmissionContentVoice txv = new RadioTransmissionContentVoice();
                        txv.deserialize(e.Container.Payload);

						if (NoLOSCallsigns.Callsigns.Contains(txv.Callsign))
							return;

						currentIncomingTransmission = txv;
                        ShowConnectionStatus();

                        sourceStreams.AntennaLocation = this._antennaLocation;
                        sourceStreams.CockpitControls = _controls;
                        sourceStreams.DCSAircraftType = _DCSaircraftType;
                        if (sourceStreams.BeginTransmission == null)
                        {
                            // This happens when the beginning of the transmission was lost. Some vital parameters like e.g. Frequency are in the beginning
                            sourceStreams.BeginTransmission = new RadioTransmissionBeginTransmission();
                        }
                        if (sourceStreams.SetPropagationEffects(txv))
                        {
                            ShowConnectionStatus();
                        };
                        // Voice is handed to the stream after its begin message and effects are in
                        // place.
                        sourceStreams.HandleContentVoice(txv);
                        break;
                    case RadioTransmissionType.Rejected:
                        // Rejections are parsed and otherwise ignored.
                        RadioTransmissionRejected rt = new RadioTransmissionRejected();
                        rt.deserialize(e.Container.Payload);
                        break;
                    case RadioTransmissionType.ContentText:
                        RadioTransmissionContentText txt = new RadioTransmissionContentText();
                        txt.deserialize(e.Container.Payload);
                        // Text messages are only logged.
                        Logger.getInstance().Log(LogType.INFORMATION, "Received text message: " + txt.Content);
                        break;
                    default:
                        Logger.getInstance().Log(LogType.WARNING, "Received transmission of type '" + e.Container.RadioTransmissionType.ToString() + " for which no suitable handling is defined in the radio.");
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error handling transmission received event on radio '" + this.gbRadio.Name + "': " + ex.Message);
            }
        }

		/// <summary>
		/// Refreshes the status and enables the Transmit button on the UI thread once the radio
		/// connects.
		/// </summary>
		private void _radio_Connected(object? sender, EventArgs e)
		{
			try
			{
				ShowConnectionStatus();

				// The label and button belong to the same thread, so the label's InvokeRequired
				// decides for the button.
				if (lStatusValue.InvokeRequired)
				{
					bTransmit.Invoke(new Action(() => { this.bTransmit.Enabled = true; }));
				}
				else
					this.bTransmit.Enabled = true;
			}
			catch (Exception ex)
			{
				Logger logger = Logger.getInstance();
				logger.Log(LogType.ERROR, "Error handling radio connect event: " + ex.Message);
			}
		}

        private void _radio_Disconnected(object sender, EventArgs e)
        {
            try
            {
                // Clearing the keyed flag makes the microphone handler treat the transmission as
                // released.
                _transmitting = false;
                ShowConnectionStatus();
                if (lStatusValue.InvokeRequired)
                {
                    bTransmit.Invoke(new Action(() => { this.bTransmit.Enabled = false; }));
                }
                else
                    this.bTransmit.Enabled = false;
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error handling radio disconnected event: " + ex.Message);
            }
        }

        /// <summary>
        /// Shared handler for all three balance buttons; it runs for the button losing its check
        /// and for the one gaining it, and both calls compute the balance from the current state.
        /// </summary>
        private void rbLeft_CheckedChanged(object sender, EventArgs e)
        {
            if (ignoreEvents)
                return;

            if (rbLeft.Checked)
                _radioConfiguration.AudioBalance = -1;
            else if (rbRightEar.Checked)
                _radioConfiguration.AudioBalance = 1;
            else
                _radioConfiguration.AudioBalance = 0;

            // New balance goes to every sender stream and the echo; the effect sounds read it each
            // time they play.
            foreach (KeyValuePair<Guid, SourceStreams> info in _sourceStreams)
            {
                info.Value.AudioBalance = _radioConfiguration.AudioBalance;
            }
            if (_echoPanningProvider != null)
            {
                _echoPanningProvider.Pan = _radioConfiguration.AudioBalance;
            }
        }

        /// <summary>
        /// Arms binding capture; SDLEvent stores the next joystick input and clears the flag.
        /// </summary>
        private void bSet_Click(object sender, EventArgs e)
        {
            try
            {
                captureKey = true;
                lBindingValue.Text = "Listening...";
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error setting control binding for radio: " + _radioConfiguration.RadioType + ": " + ex.Message);
            }
        }
        /// <summary>
        /// Shows the bound input: a button number takes precedence, else the stored hat value; with
        /// neither bound the label keeps its text.
        /// </summary>
        private void showBinding()
        {
            try
            {
                if (lBindingValue.InvokeRequired)
                {
                    if (_radioConfiguration.ControllerButton > -1)
                    {
                        lBindingValue.Invoke(new Action(() => { lBindingValue.Text = _radioConfiguration.ControllerButton.ToString(); }));
                    }
                    else if (_radioConfiguration.ControllerHat > -1)
                    {
                        lBindingValue.Invoke(new Action(() => { lBindingValue.Text = _radioConfiguration.ControllerHatValue.ToString(); }));
                    }
                }
                else
                {
                    if (_radioConfiguration.ControllerButton > -1)
                    {
                        lBindingValue.Text = _radioConfiguration.ControllerButton.ToString();
                    }
                    else if (_radioConfiguration.ControllerHat > -1)
                    {
                        lBindingValue.Text = _radioConfiguration.ControllerHatValue.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error showing binding: " + ex.Message);
            }
        }

        /// <summary>
        /// Accepts a comma or a point: "251,5" parses to 251.5 MHz, is stored as 251500000 Hz and
        /// shown as "251.500".
        /// </summary>
        private void tbFrequency_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                double dValue = double.Parse(tbFrequency.Text.Replace(',', '.'), CultureInfo.InvariantCulture);

                _radioConfiguration.Frequency = (UInt32)Math.Round(dValue * 1000000);
                tbFrequency.Text = string.Format("{0:000.000}", _radioConfiguration.Frequency / 1000000d);

                // Going through the property clears matching stream buffers and updates the radio
                // and label.
                this.Frequency = _radioConfiguration.Frequency;

                ShowConnectionStatus();
            }
            catch (Exception)
            {
                // Cancelling keeps focus in the box until a valid number is entered.
                e.Cancel = true;
                MessageBox.Show("Entered frequency is not a valid decimal value in Mhz.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Entered frequency is not a valid decimal value in Mhz.");
            }
        }

        /// <summary>
        /// Click fires when the mouse is released, so together with the MouseDown start the button
        /// acts as push-to-talk.
        /// </summary>
        private void bTransmit_Click(object sender, EventArgs e)
        {
            try
            {
                StopTransmission();
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error transmitting: " + ex.Message);
            }
        }

        /// <summary>
        /// Receives SDL joystick events from the host; while capturing, the event becomes the
        /// binding, otherwise a matching button or hat keys and releases the radio.
        /// </summary>
        public void SDLEvent(SDL.SDL_Event sdlEvent)
        {
            try
            {
                SDL.SDL_EventType eventType = sdlEvent.type;

                // Binding uses the release, so the press that ends capture does not also key the
                // radio; the controller name is stored and any hat binding cleared.
                if (captureKey && eventType == SDL.SDL_EventType.SDL_JOYBUTTONUP)
                {
                    captureKey = false;
                    _radioConfiguration.ControllerName = SDL.SDL_JoystickNameForIndex(sdlEvent.jdevice.which);
                    _radioConfiguration.ControllerButton = sdlEvent.jbutton.button;
                    _radioConfiguration.ControllerHat = -1;
                    _radioConfiguration.ControllerHatValue = 0;
                    showBinding();

                    return;
                }
                else if (captureKey && eventType == SDL.SDL_EventType.SDL_JOYHATMOTION)
                {
                    // A hat binding stores the hat index and direction value and clears the
                    // button; the controller name is left as it was.
                    captureKey = false;
                    _radioConfiguration.ControllerHat = sdlEvent.jhat.which;
                    _radioConfiguration.ControllerHatValue = sdlEvent.jhat.hatValue;
                    _radioConfiguration.ControllerButton = -1;
                    showBinding();
                    return;
                }

                // No keying unless a radio is connected.
                if (_radio == null || !_radio.IsConnected)
                    return;

                if (eventType == SDL.SDL_EventType.SDL_JOYBUTTONDOWN)
                {
                    // The button number and the controller's name must both match.
                    if (sdlEvent.jbutton.button.Equals((byte)_radioConfiguration.ControllerButton))
                    {
                        if (SDL.SDL_JoystickNameForIndex(sdlEvent.jdevice.which).Equals(_radioConfiguration.ControllerName))
                        {
                            StartTransmission();
                        }
                    }
                }
                else if (eventType == SDL.SDL_EventType.SDL_JOYBUTTONUP)
                {
                    if (sdlEvent.jbutton.button.Equals((byte)_radioConfiguration.ControllerButton))
                    {
                        if (SDL.SDL_JoystickNameForIndex(sdlEvent.jdevice.which).Equals(_radioConfiguration.ControllerName))
                        {
                            StopTransmission();
                        }
                    }
                }
                else if (eventType == SDL.SDL_EventType.SDL_JOYHATMOTION)
                {
                    // The bound direction keys the radio; returning the hat to 0, the centre,
                    // releases it; other directions are ignored.
                    if (sdlEvent.jhat.which == _radioConfiguration.ControllerHat)
                    {
                        if (sdlEvent.jhat.hatValue == _radioConfiguration.ControllerHatValue)
                        {
                            StartTransmission();
                        }
                        else if (sdlEvent.jhat.hatValue.Equals((byte)0))
                        {

                            StopTransmission();

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error handling joystick event: " + ex.Message);
            }
        }

        /// <summary>
        /// Clears the flag, arms the two-buffer stop counter and marks audio as received, so the end
        /// message is sent later from _inputDevice_DataAvailable even when released before voice
        /// began. Does nothing when disconnected or not transmitting.
        /// </summary>
        private void StopTransmission()
        {
            if (_radio == null || !_radio.IsConnected)
                return;
            if (!_transmitting)
                return;
            _transmitting = false;
            _stopTransmissionDelayCounter = 0;
            _isReceivingAudio = true; // released before voice began: the end still goes out
        }

        /// <summary>
        /// Keys the radio when it is connected, not already transmitting, allowed by the duplex
        /// mode, has a callsign when custom and passes the airframe check, then sends the begin
        /// message with DIS fields when enabled.
        /// </summary>
        private void StartTransmission()
        {
            if (_radio == null || !_radio.IsConnected)
                return;
            if (_transmitting)
                return;
            // In half duplex, keying is refused while the radio is receiving; full duplex carries
            // on.
            if (_radio.IsReceiving)
            {
                if (_radioConfiguration.DuplexMode.Equals(DuplexMode.HalfDuplex))
                {
                    return;
                }

            }
            // A custom radio with an empty callsign box shows an error and does not key.
            if (_radioConfiguration.IsCustomRadio)
            {
                if (tbCallsign.Text == string.Empty)
                {
                    MessageBox.Show("Enter a callsign before transmitting.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            //Check aircraft specific arming for considering this radio to be transmitting
            if (!AirframeSpecificRequirementsMetForTransmission())
                return;



            // An empty callsign on the radio is replaced so the begin message always carries one.
            if (_radio.Callsign == string.Empty)
            {
                _radio.Callsign = "callsign not set";
            }
            RadioTransmissionBeginTransmission trans;
            // A custom radio's antenna is recomputed from its configured position every time it is
            // keyed.
            if (_radioConfiguration.IsCustomRadio)
            {
                (this._antennaLocation.x, this._antennaLocation.y, this._antennaLocation.z) = GeoTools.GeodeticToECEF(_radioConfiguration.Latitude, _radioConfiguration.Longitude, _radioConfiguration.Altitude);
            }
            trans = new RadioTransmissionBeginTransmission();
            // DIS identity, entity type, modulation and header are filled only with DIS enabled;
            // the rest of the message is set below in both modes.
            if (_configuration.DISenabled)
            {
                trans.TransmitterPdu.RadioReferenceID.SiteNumber = _configuration.SiteID;
                trans.TransmitterPdu.RadioReferenceID.ApplicationNumber = _configuration.ApplicationID;
                trans.TransmitterPdu.RadioReferenceID.ReferenceNumber = _configuration.EntityID;
                trans.TransmitterPdu.RadioNumber = (UInt16)RadioNumber;

                //DIS EntityType
                trans.TransmitterPdu.RadioType.EntityKind = EntityKind.Radio;
                trans.TransmitterPdu.RadioType.Domain = Domain.Air;
                trans.TransmitterPdu.RadioType.Country = _configuration.Country;
                trans.TransmitterPdu.RadioType.Category = Category.VoiceTransmissionReception;
                trans.TransmitterPdu.RadioType.SubCategory = SubCategory.Other;
                trans.TransmitterPdu.RadioType.Specific = 0;
                trans.TransmitterPdu.RadioType.Extra = 0;

                //Modulation
                trans.TransmitterPdu.ModulationType = new ModulationType();
                trans.TransmitterPdu.ModulationType.SpreadSpectrum = new byte[2];
                trans.TransmitterPdu.ModulationType.MajorModulation = ModulationMajor.AmplitudeAngle; // default to Amplitude-ngle modulation like ARC-164 UHF (AM)
                trans.TransmitterPdu.ModulationType.Detail = 2;
                trans.TransmitterPdu.ModulationType.RadioSystem = RadioSystem.GenericRadioorSimpleIntercom;

                trans.TransmitterPdu.padding1 = 0;
                trans.TransmitterPdu.NumberOfVariableTransmitterParameterRecords = 0;
                trans.TransmitterPdu.InputSource = InputSource.Pilot;
                trans.TransmitterPdu.LengthOfModulationParameters = 0;
                trans.TransmitterPdu.padding1 = 0;
                trans.TransmitterPdu.padding2 = new byte[2];
                trans.TransmitterPdu.AntennaPatternType = AntennaPatternType.Omnidirectional_ToroidalRadiationPattern_; //spec says Omnidirectional is default
                trans.TransmitterPdu.AntennaPatternLength = 0;

                trans.TransmitterPdu.TransmitFrequencyBandwidth = 10e3f; // default. Rejected signals return negative values.
                trans.TransmitterPdu.TransmitState = TransmitState.OnAndTransmitting;
                trans.TransmitterPdu.CryptoKey = [0, 0]; // This is an arbitrary value. Despite the cryptosystem being set to None, the receiver rejects the message for security violation if the number is not 4 characters in length
                trans.TransmitterPdu.CryptoSystem = CryptoSystem.NoEncryptionDevice; // This is an enumerated value and identifies a specific encryption system used. Error correction is done separately.
                trans.TransmitterPdu.Header.ProtocolVersion = 7;
                trans.TransmitterPdu.Header.ExerciseID = _configuration.ExerciseID;
                trans.TransmitterPdu.Header.PduType = PDUType.TransmitterPDU;
                trans.TransmitterPdu.Header.ProtocolFamily = ProtocolFamily.RadioCommunicationsFamily;
                trans.TransmitterPdu.Header.Timestamp = DisTime.DisAbsoluteTimestamp;

                trans.TransmitterPdu.Header.PDUstatus.TransferredEntityIndicator = TransferredEntityIndicator.NoDifference;
                trans.TransmitterPdu.Header.PDUstatus.LVCIndicator = LVCIndicator.Live;
                trans.TransmitterPdu.Header.PDUstatus.CoupledExtensionIndicator = CoupledExtensionIndicator.NotCoupled;
                if (_configuration.EntityID == 0)
                {
                    trans.TransmitterPdu.Header.PDUstatus.RadioAttachedIndicator = RadioAttachedIndicator.Unattached;
                }
                else
                {
                    trans.TransmitterPdu.Header.PDUstatus.RadioAttachedIndicator = RadioAttachedIndicator.Attached;
                }
                trans.TransmitterPdu.Header.Padding = 0;
            }

            //The begintrans official spec wants to be transmitted as independent structure, not as a Pdu, but this SRWII implements it as a PDU....

            trans.TransmitterPdu.AntennaLocation.x = this._antennaLocation.x;
            trans.TransmitterPdu.AntennaLocation.y = this._antennaLocation.y;
            trans.TransmitterPdu.AntennaLocation.z = this._antennaLocation.z;
            // Frequency goes into both the PDU and the wrapper message.
            trans.TransmitterPdu.Frequency = _radio.Frequency;
            trans.Frequency = _radio.Frequency;
            trans.TransmitterPdu.Power = (float)_radioConfiguration.TxPower;

            // Relay and intercom radios override the modulation with Other, a zero bandwidth and a
            // zero antenna location.
            if (_radioConfiguration.Type.Equals(RadioType.AIRrelay) || _radioConfiguration.Type.Equals(RadioType.Intercom))
            {
                // override anything if INTERCOM- Reference: SRW ICD
                trans.TransmitterPdu.AntennaPatternType = AntennaPatternType.Omnidirectional_ToroidalRadiationPattern_;
                trans.TransmitterPdu.TransmitFrequencyBandwidth = 0;
                trans.TransmitterPdu.ModulationType.MajorModulation = ModulationMajor.Other;//1=AM
                trans.TransmitterPdu.ModulationType.Detail = 0;//0=default
                trans.TransmitterPdu.ModulationType.RadioSystem = RadioSystem.GenericRadioorSimpleIntercom;
                trans.TransmitterPdu.CryptoSystem = CryptoSystem.NoEncryptionDevice;//x01=1.KY-28(not supported 8-1000hex)
                trans.TransmitterPdu.CryptoKey = new byte[2];
                trans.TransmitterPdu.LengthOfModulationParameters = 0;

                trans.TransmitterPdu.AntennaLocation.x = 0;
                trans.TransmitterPdu.AntennaLocation.y = 0;
                trans.TransmitterPdu.AntennaLocation.z = 0;
            }
			else
			{
				trans.TransmitterPdu.AntennaLocation.x = this._antennaLocation.x;
				trans.TransmitterPdu.AntennaLocation.y = this._antennaLocation.y;
				trans.TransmitterPdu.AntennaLocation.z = this._antennaLocation.z;
				// FM carrier and VHF set the major modulation; CVSD embedded and PSK store their
				// enum value as the detail; other details keep the values set above.
				if (_radioConfiguration.ModulationDetail.Equals(ModulationDetail.FM_Carrier) || _radioConfiguration.ModulationDetail.Equals(ModulationDetail.VHF))
				{
					trans.TransmitterPdu.ModulationType.MajorModulation = ModulationMajor.AmplitudeAngle;
				}
				else if (_radioConfiguration.ModulationDetail.Equals(ModulationDetail.CVSD_EMBEDDED) || _radioConfiguration.ModulationDetail.Equals(ModulationDetail.PhaseShiftKeying)) //"CVSD_EMBEDDED" ModulationDetail
																																							 //"PSK" Modulation Detail)
				{
					trans.TransmitterPdu.ModulationType.Detail = (UInt16)_radioConfiguration.ModulationDetail;
				}
			}
			// Crypto is applied last, after all other PDU fields.
			SetCrypto(trans.TransmitterPdu);

			// Keyed state with the start counter reset, so the microphone handler drops two
			// buffers before sending voice.
			_transmitting = true;
            _isReceivingAudio = false;
            _startTransmissionDelayCounter = 0;

            // The start sound is queued before the begin message is sent.
            PlayStartTransmissionSound();

            this._radio.TransmitMessage(trans);

            ShowConnectionStatus();
        }

        /// <summary>
        /// Marks the PDU as encrypted from cockpit data for the F-16, FA-18 and AH-64; other cases
        /// leave the crypto system as already set.
        /// </summary>
        private void SetCrypto(TransmitterPdu pdu)
        {
            if (_controls == null) return;
            switch (_DCSaircraftType)
            {
                case "F-16C_50":
                    if ((Math.Round(_controls.CockpitData[707], 1) == 0.5 && RadioNumber == 1 && Math.Round(_controls.CockpitData[701], 1) == 1 ||
                        (RadioNumber == 2 && Math.Round(_controls.CockpitData[701], 1) == -1)))
                    {
                        pdu.CryptoSystem = CryptoSystem.KY_28;
                        break;
                    }
                    break;
                case "FA_18C":
                    if (Math.Round(_controls.CockpitData[707], 1) == 0.5 && Math.Round(_controls.CockpitData[447], 1) == 0.1)
                    {
                        pdu.CryptoSystem = CryptoSystem.KY_28;
                        break;
                    }
                    break;
                case "CH-47Fbl1":
                    break;
                case "AH-64D_BLK_II":
                    // AH-64 radios 2 to 4 use KY_28 and radio 5 uses KY_58 when element 1000 plus
                    // the radio number is exactly 1; radios 1 and 6 are never marked.
                    if (RadioNumber > 1 && RadioNumber < 5)
                    {
                        if (_controls.CockpitData[1000 + RadioNumber] == 1)
                        {
                            pdu.CryptoSystem = CryptoSystem.KY_28;
                        }
                    }
                    else if (RadioNumber == 5)
                    {
                        if (_controls.CockpitData[1000 + RadioNumber] == 1)
                        {
                            pdu.CryptoSystem = CryptoSystem.KY_58;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Decides from cockpit data whether this radio may key; no cockpit data or an unknown
        /// airframe allows it, and an exception refuses it.
        /// </summary>
        private bool AirframeSpecificRequirementsMetForTransmission()
        {
            try
            {
                if (CockpitControls == null)
                    return true;

                switch (_DCSaircraftType)
                {
                    case "F-16C_50":
                        // A zero frequency blocks keying on the F-16, FA-18 and CH-47.
                        if (this.Frequency == 0)
                            return false;
                        if (CockpitControls == null)
                            break;
                        // On the F-16, elements 417 and 542 both at 0 or both at 1 block keying,
                        // as does the radio's own volume element at 0 while 542 is 1.
                        if (Math.Round(CockpitControls.CockpitData[417], 1) == 0 && Math.Round(CockpitControls.CockpitData[542], 1) == 0)
                            return false;
                        if (Math.Round(CockpitControls.CockpitData[417], 1) == 1 && Math.Round(CockpitControls.CockpitData[542], 1) == 1)
                            return false;
                        if (Math.Round(CockpitControls.CockpitData[430], 1) == 0 && RadioNumber == 1 && Math.Round(CockpitControls.CockpitData[542], 1) == 1)
                            return false;
                        if (Math.Round(CockpitControls.CockpitData[431], 1) == 0 && RadioNumber == 2 && Math.Round(CockpitControls.CockpitData[542], 1) == 1)
                            return false;
                        break;
                    case "FA_18C":
                        if (this.Frequency == 0)
                            return false;
                        if (CockpitControls == null)
                            break;
                        // On the FA-18 a radio whose volume element is 0 cannot key.
                        if (Math.Round(CockpitControls.CockpitData[108], 1) == 0 && RadioNumber == 1)
                            return false;
                        if (Math.Round(CockpitControls.CockpitData[123], 1) == 0 && RadioNumber == 2)
                            return false;
                        break;
                    case "CH-47Fbl1":
                        if (this.Frequency == 0)
                            return false;
                        if (_controls == null)
                            return false;

                        // The CH-47 radio is chosen from the seat's selector value, with extra
                        // rules for the two VHF radios.
                        bool radioSelected = false;
                        int selectorIndex = 0;
                        double selectorValue = 0;
                        double vhfSwitch = Math.Round(_controls.CockpitData[1466], 1);
                        bool xmitPressed = false;
                        bool firstVhfSelected = false;
                        if (_seat == 0)
                        {
                            selectorIndex = 613;
                            firstVhfSelected = Math.Round(_controls.CockpitData[1302], 1) == 0;
                            xmitPressed = Math.Round(_controls.CockpitData[613], 1) == 0.5;
                        }
                        else if (_seat == 1)
                        {
                            selectorIndex = 646;
                            firstVhfSelected = Math.Round(_controls.CockpitData[1315], 1) == 0;
                            xmitPressed = Math.Round(_controls.CockpitData[646], 1) == 0.5;
                        }
                        // The selector is rounded to two decimals, and scaled by 100/5 to a
                        // position number compared with RadioNumber below positions 6.
                        selectorValue = Math.Round(_controls.CockpitData[selectorIndex], 2);
                        // Positions 8 and 9 (0.40 and 0.45) serve radios 2 and 3, split by further
                        // switches.
                        bool selectorAtPosition8 = selectorValue == 0.4;
                        bool selectorAtPosition9 = selectorValue == 0.45;
                        selectorValue = selectorValue * 100 / 5;

                        if (selectorValue == RadioNumber && selectorValue < 6)
                        {
                            radioSelected = true;
                        }
                        else if (selectorAtPosition8 && (RadioNumber == 2 || RadioNumber == 3) || selectorAtPosition9 && (RadioNumber == 2 || RadioNumber == 3))
                        {
                            // At position 8, the seat's VHF selector at 0 keys radio 2; any other
                            // value keys radio 3.
                            if (selectorAtPosition8)
                            {
                                if (firstVhfSelected && RadioNumber == 2)
                                    radioSelected = true;
                                else if (!firstVhfSelected && RadioNumber == 3)
                                    radioSelected = true;
                            }
                            else if (selectorAtPosition9)
                            {
                                // At position 9 the shared switch picks the radio, inverted
                                // between seats: seat 0 with the switch at 1, or seat 1 at 0, keys
                                // radio 2; the opposite settings key radio 3.
                                if (_seat == 0 && vhfSwitch == 1 && RadioNumber == 2 || _seat == 1 && vhfSwitch == 0 && RadioNumber == 2)
                                    radioSelected = true;
                                if (_seat == 0 && vhfSwitch == 0 && RadioNumber == 3 || _seat == 1 && vhfSwitch == 1 && RadioNumber == 3)
                                    radioSelected = true;
                            }
                        }
                        else if (xmitPressed && RadioNumber == 6)
                        {
                            // Radio 6 may key whenever the seat's transmit element reads 0.5.
                            return true;
                        }

                        // Active VOX or hot mic also allow keying without a selected radio.
                        return _vox || _hotMic || radioSelected;
                    case "AH-64D_BLK_II":
                        // The AH-64 allows the radio whose number equals the seat's selector
                        // element, and radio 6 while VOX or hot mic is on.
                        if (Math.Round(CockpitControls.CockpitData[999 + _seat], 1) == RadioNumber || (RadioNumber == 6 && (_vox || _hotMic)))
                            return true;
                        return false;
                }
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error checking aircraft specific condition for transmission: " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Plays the start tone, the KY_58 transmit tone when IsEncrypted is true, by adding a new
        /// mixer input that is resampled to the mixer rate and panned like the radio.
        /// </summary>
        private void PlayStartTransmissionSound()
        {
            try
            {
                string resourceName = "DorreLio.Resources.AudioEffects.RADIO_TRANS_START.wav";
                if (IsEncrypted())
                {
                    resourceName = "DorreLio.Resources.AudioEffects.KY_58_TX.wav";
                }

                // The embedded resource is read anew each time the sound plays.
                WaveFileReader wav = new WaveFileReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));

                ISampleProvider sampleProvider = wav.ToSampleProvider();
                if (!this.targetSampleRate.Equals(wav.WaveFormat))
                {
                    sampleProvider = new WdlResamplingSampleProvider(sampleProvider, targetSampleRate);
                }
                // Panned with the radio's balance so the tone comes from the same ear as the
                // radio.
                PanningSampleProvider panningSampleProvider = new PanningSampleProvider(sampleProvider);
                panningSampleProvider.Pan = _radioConfiguration.AudioBalance;

                // NAudio's mixer drops an input once it has been read to its end, so each tone
                // plays once.
                this._mixingSampleProvider.AddMixerInput(panningSampleProvider);

            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Cannot load audio effect for start transmission: " + ex.Message);
            }
        }

        /// <summary>
        /// Plays the encrypted receive tone for a begin message, skipping it when the sender
        /// reports no encryption, there is no cockpit data, or element 707 is above 0 while 701 is
        /// 0.
        /// </summary>
        private void PlayReceiveEncryptedTransmissionSound(RadioTransmissionBeginTransmission begin)
        {
            try
            {
                if (begin.TransmitterPdu.CryptoSystem == CryptoSystem.NoEncryptionDevice) //Transmission not encrypted
                    return;

                if (_controls == null)
                    return;
                if (_controls != null && Math.Round(_controls.CockpitData[707], 1) > 0 && Math.Round(_controls.CockpitData[701], 1) == 0) // Transmission MAIN / BACKUP not matching
                    return;

                string resourceName = "DorreLio.Resources.AudioEffects.KY_58_RX.wav";
                WaveFileReader wav = new WaveFileReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));

                ISampleProvider sampleProvider = wav.ToSampleProvider();
                if (!this.targetSampleRate.Equals(wav.WaveFormat))
                {
                    sampleProvider = new WdlResamplingSampleProvider(sampleProvider, targetSampleRate);
                }
                PanningSampleProvider panningSampleProvider = new PanningSampleProvider(sampleProvider);
                panningSampleProvider.Pan = _radioConfiguration.AudioBalance;

                this._mixingSampleProvider.AddMixerInput(panningSampleProvider);
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Cannot load audio effect for start transmission: " + ex.Message);
            }
        }

        /// <summary>
        /// Only the F-16 and FA-18 can report encryption; the F-16 needs element 707 at 0.5 plus
        /// element 701 at 1 for radio 1 or at -1 for radio 2.
        /// </summary>
        private bool IsEncrypted()
        {
            if (_controls == null)
                return false;
            bool Enc = true;
            switch (_DCSaircraftType)
            {
                case "F-16C_50":
                    Enc &= _controls.CockpitData[707] == 0.5;
                    Enc &= (RadioNumber == 1 && Math.Round(_controls.CockpitData[701], 1) == 1) ||
                        (RadioNumber == 2 && Math.Round(_controls.CockpitData[701], 1) == -1);
                    break;
                case "FA_18C":
                    Enc &= Math.Round(_controls.CockpitData[707], 1) == 0.5;
                    Enc &= Math.Round(_controls.CockpitData[447], 1) == 0.1;
                    break;
                case "CH-47Fbl1":
                    return false;
                case "AH-64D_BLK_II":
                    return false;
                default:
                    return false;
            }
            return Enc;
        }
        /// <summary>
        /// Plays the end tone the same way as the start tone, through a new mixer input.
        /// </summary>
        private void PlayStopTransmissionSound()
        {
            try
            {
                string resourceName = "DorreLio.Resources.AudioEffects.RADIO_TRANS_END.wav";

                WaveFileReader wav = new WaveFileReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));

                ISampleProvider sampleProvider = wav.ToSampleProvider();
                if (!this.targetSampleRate.Equals(wav.WaveFormat))
                {
                    sampleProvider = new WdlResamplingSampleProvider(sampleProvider, targetSampleRate);
                }
                PanningSampleProvider panningSampleProvider = new PanningSampleProvider(sampleProvider);
                panningSampleProvider.Pan = _radioConfiguration.AudioBalance;

                this._mixingSampleProvider.AddMixerInput(panningSampleProvider);
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Cannot load audio effect for start transmission: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the status text, where later checks override earlier ones: a radio that is
        /// connected, receiving and transmitting shows "Transmitting...", and a frequency of 0 on a
        /// connected radio shows "Off" above all else.
        /// </summary>
        private void ShowConnectionStatus()
        {
            String status;
            try
            {
                status = "";
                if (this._radio != null)
                {
                    if (this._radio.IsConnected)
                        status = "Connected";
                    else
                        status = "Disconnected";

                    if (_radio.IsReceiving && currentIncomingTransmission != null)
                        status = "Receiving from " + currentIncomingTransmission.Callsign;
                    if (_radio.IsTransmitting)
                        status = "Transmitting...";

                    if (_frequency == 0 && _radio.IsConnected)
                    {
                        status = "Off";
                    }
                }
                else
                    status = "Disconnected";

                // The label is written on its own thread when called from audio or network
                // threads.
                if (lStatusValue.InvokeRequired)
                {
                    lStatusValue.Invoke(new Action(() => { lStatusValue.Text = status; }));
                }
                else
                    lStatusValue.Text = status;
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error setting connection status: " + ex.Message);
            }
        }


        /// <summary>
        /// Pressing the mouse keys the radio; the Click that follows on release stops it.
        /// </summary>
        private void bTransmit_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                StartTransmission();
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error transmitting: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps the capture format to a DIS encoding: PCM at 8 or 16 bits gets the matching linear
        /// PCM type; other formats are logged.
        /// </summary>
        private EncodingScheme getDISencoding(WaveFormatEncoding encoding, WaveFormat format)
        {
            EncodingScheme encodingScheme = new EncodingScheme();

            if (encoding == WaveFormatEncoding.Pcm)
            {
                encodingScheme.isEncodingSpecification = true;

                switch (format.BitsPerSample)
                {
                    case 8:
                        encodingScheme.EncodingType = EncodingType.EIGHT_bitLinearPCM;
                        break;
                    case 16:
                        encodingScheme.EncodingType = EncodingType.SIXTEEN_bitLinearPCM2sComplement_LittleEndian;
                        break;
                    // Unsupported bit depths leave the encoding type at its default.
                    default:
                        Logger logger = Logger.getInstance();
                        logger.Log(LogType.ERROR, "Unsupported BitsPerSample " + format.BitsPerSample.ToString() + " for DIS7");
                        break;
                }
            }
            else
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Cannot convert from audio encoding " + encoding.ToString() + " to a DIS EncodingScheme because the encoding is not supported in DIS7. Selecting a default value");
            }

            // The class is always encoded audio, whatever the input format.
            encodingScheme.EncodingClass = EncodingClass.Encodedaudio;

            return encodingScheme;
        }

        /// <summary>
        /// Parses with the current culture and returns 0 for text that does not parse.
        /// </summary>
        private double ValidateLatLongInput(string input)
        {
            double result = 0;
            if (double.TryParse(input, out result))
                return result;
            else
                return 0;
        }

        /// <summary>
        /// Stores a new longitude, recomputes the antenna position and pushes it to every sender
        /// stream.
        /// </summary>
        private void tbLongitude_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (ignoreEvents)
                    return;
                // A comma is accepted as the decimal mark: "12,5" becomes 12.5, then is written
                // back in the current culture.
                double dValue = double.Parse(tbLongitude.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                tbLongitude.Text = dValue.ToString();
                _radioConfiguration.Longitude = dValue;

                (this._antennaLocation.x, this._antennaLocation.y, this._antennaLocation.z) = GeoTools.GeodeticToECEF(_radioConfiguration.Latitude, _radioConfiguration.Longitude, _radioConfiguration.Altitude);
                foreach (KeyValuePair<Guid, SourceStreams> info in _sourceStreams)
                {
                    info.Value.AntennaLocation = _antennaLocation;
                }
            }
            catch (Exception)
            {
                // Invalid input keeps focus in the box and is logged.
                e.Cancel = true;
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Invalid lat/long input, value: " + tbLongitude.Text);

            }
        }

        /// <summary>
        /// Stores a new altitude and recomputes the antenna position the same way as longitude.
        /// </summary>
        private void tbAltitude_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (ignoreEvents)
                    return;
                // Only whole numbers parse, so "1500.5" is rejected.
                int iValue = int.Parse(tbAltitude.Text);

                _radioConfiguration.Altitude = iValue;
                (this._antennaLocation.x, this._antennaLocation.y, this._antennaLocation.z) = GeoTools.GeodeticToECEF(_radioConfiguration.Latitude, _radioConfiguration.Longitude, _radioConfiguration.Altitude);
                foreach (KeyValuePair<Guid, SourceStreams> info in _sourceStreams)
                {
                    info.Value.AntennaLocation = _antennaLocation;
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Invalid altitude input, value: " + tbAltitude.Text);

            }
        }

        /// <summary>
        /// Stores a new latitude and recomputes the antenna position the same way as longitude.
        /// </summary>
        private void tbLatitude_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (ignoreEvents)
                    return;
                double dValue = double.Parse(tbLatitude.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                tbLatitude.Text = dValue.ToString();
                _radioConfiguration.Latitude = dValue;
                (this._antennaLocation.x, this._antennaLocation.y, this._antennaLocation.z) = GeoTools.GeodeticToECEF(_radioConfiguration.Latitude, _radioConfiguration.Longitude, _radioConfiguration.Altitude);
                foreach (KeyValuePair<Guid, SourceStreams> info in _sourceStreams)
                {
                    info.Value.AntennaLocation = _antennaLocation;
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Invalid latitude input, value: " + tbLatitude.Text);

            }
        }

        /// <summary>
        /// Ends sending (no microphone buffer passes until the radio is keyed again), closes the
        /// connection, then stops and drops every remote-sender stream. New streams are
        /// created on the next received transmission.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (_radio != null)
                {
                    _transmitting = false;
                    _isReceivingAudio = false;
                    _radio.CloseConnection();

                }
                if (this._sourceStreams != null)
                {
                    foreach (KeyValuePair<Guid, SourceStreams> info in this._sourceStreams)
                    {
                        info.Value.Stop();
                    }
                    this._sourceStreams.Clear();
                }
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error closing the radio connection: " + ex.Message);
            }
        }

        /// <summary>
        /// Parses the combo text back to the enum by removing the spaces ("Half Duplex" becomes
        /// "HalfDuplex") and passes it to the radio.
        /// </summary>
        private void cbDuplexMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ignoreEvents)
                return;
            try
            {
                _radioConfiguration.DuplexMode = (DuplexMode)Enum.Parse(typeof(DuplexMode), cbDuplexMode.Text.Replace(" ", ""));
                this._radio.DuplexMode = _radioConfiguration.DuplexMode;
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error handling duplex mode change: " + ex.Message);
            }
        }

        /// <summary>
        /// Parses the chosen type the same way and resets the frequency: relay and intercom get a
        /// fixed 2 shown as "2", every other type gets 100000000 Hz, shown as "100.000".
        /// </summary>
        private void cbRadioType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ignoreEvents)
                return;
            try
            {
                _radioConfiguration.Type = (RadioType)Enum.Parse(typeof(RadioType), cbRadioType.Text.Replace(" ", ""));

                _radioConfiguration.RadioType = cbRadioType.Text;
                if (_radioConfiguration.Type.Equals(RadioType.AIRrelay) || _radioConfiguration.Type.Equals(RadioType.Intercom))
                {
                    this._radioConfiguration.Frequency = 2;
                    // The setter shows "000.000" for 2 Hz, so the text is then overwritten with
                    // "2".
                    this.Frequency = 2;
                    this.tbFrequency.Text = 2.ToString();
                    this.tbFrequency.Enabled = false;
                }
                else
                {
                    this._radioConfiguration.Frequency = 100000000; //an obscure number, to force the radio instance to update the cockpit device id
                    this.tbFrequency.Enabled = true;
                    this.Frequency = 100000000; //an obscure number, to force the radio instance to update the cockpit device id
                }
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error handling radio type change: " + ex.Message);
            }
        }
        /// <summary>
        /// Puts a space before every capital after the first character: "HalfDuplex" gives "Half
        /// Duplex" and "AIRrelay" gives "A I Rrelay"; null or empty input is returned as is.
        /// </summary>
        public static string AddSpacesBeforeCapitals(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            StringBuilder result = new StringBuilder();
            result.Append(input[0]);

            for (int i = 1; i < input.Length; i++)
            {
                char currentChar = input[i];

                if (char.IsUpper(currentChar))
                {
                    result.Append(' ');
                }

                result.Append(currentChar);
            }

            return result.ToString();
        }
        /// <summary>
        /// Stores a non-empty callsign and passes it on to a connected radio.
        /// </summary>
        private void tbCallsign_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // An empty box cancels validation, so focus stays until a callsign is entered.
                if (tbCallsign.Text.Length == 0)
                {
                    e.Cancel = true;
                    return;
                }
                _radioConfiguration.Callsign = tbCallsign.Text;
                if (this._radio != null && _radio.IsConnected)
                {
                    this._radio.Callsign = tbCallsign.Text;
                }
            }
            catch(Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, ex.Message);


            }
        }

        /// <summary>
        /// InitializeComponent hides this box; unchecking it while transmitting stops the
        /// transmission.
        /// </summary>
        private void cbVox_CheckedChanged(object sender, EventArgs e)
        {
            _vox = cbVox.Checked;
            if (!_vox && this._transmitting)
                StopTransmission();

        }

        /// <summary>
        /// Voice band filters shared by all instances because the fields are static.
        /// </summary>
        private static BiQuadFilter _filterLow;
        private static BiQuadFilter _filterHigh;
        private static int _lastSampleRate = 0;

        /// <summary>
        /// Turning echo on builds a new echo chain; turning it off removes the chain from the
        /// mixer.
        /// </summary>
        private void cbLocalEcho_CheckedChanged(object sender, EventArgs e)
        {
            if (ignoreEvents)
                return;
            try
            {
                _radioConfiguration.echo = cbLocalEcho.Checked;
                if (cbLocalEcho.Checked)
                {
                    CreateEchoProvider();
                }
                else
                {
                    RemoveEchoWaveProvider();
                }
            }
            catch (Exception ex)
            {
                Logger logger = Logger.getInstance();
                logger.Log(LogType.ERROR, "Error handling echo on/off: " + ex.Message);
            }
        }

        /// <summary>
        /// Removes the echo from the mixer and drops the chain; microphone buffers are written to
        /// it only while echo is enabled.
        /// </summary>
        private void RemoveEchoWaveProvider()
        {
            _mixingSampleProvider.RemoveMixerInput(_echoVolumeProvider);
            _echoVolumeProvider = null;
            _echoPanningProvider = null;
            _echoWaveProvider = null;
        }

        /// <summary>
        /// Enter moves focus on, which raises Validating and applies the frequency; suppressing the
        /// key press keeps Enter from reaching the text box.
        /// </summary>
        private void tbFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Move to the next control in the tab order
                this.SelectNextControl(this.ActiveControl, true, true, true, true);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Disposes the designer's component container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
    }
}
