using ATC4DCS_Common;
using ATC4DCS_DCSdataReceiver;
using ATC4DCS_DIS.DIS7;
using ATC4DCS_GeoTools;
using ATC4DCS_Radio;
using RadioType = ATC4DCS_Radio.RadioType;
using ATC4DCS_RadioTransmissions;
using NAudio.Codecs;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using System.ComponentModel;
using System.Net.Sockets;

namespace DorreLio
{
	/// <summary>
	/// Class wrapper for audio streaming stream information
	/// </summary>
	public class SourceStreams
	{
		private ATC4DCS_Common.AudioFeeder _audioFeeder;
		private ATC4DCS_Common.AudioFeeder _noiseAudioFeeder;
        /// <summary>
        /// Current transmission frequency (in Hz)
        /// </summary>
		private ulong _frequency;
        /// <summary>
        /// Getter/Setter of the current transmission frequency (in Hz)
        /// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ulong Frequency {
			get => _frequency;
			set => _frequency = value;
		}
        /// <summary>
        /// Getter/Setter of the Network-based computed audio volume factor
        /// </summary>
        private float _volume = 1.0f;
        /// <summary>
        /// Setting Volume reapplies SetVolume at once, so the change reaches both voice and noise
        /// chains.
        /// </summary>
        public float Volume { get => _volume; set { _volume = value; SetVolume(); } }
		private Socket _remoteEndPoint;
        /// <summary>
        /// Getter of the socket on which VoIP messages are received
        /// </summary>
		public Socket RemoteEndPoint { get => _remoteEndPoint; }
	
		private BufferedWaveProvider _bufferedWaveProvider;
		private BufferedWaveProvider _bufferedNoiseWaveProdiver;
		private PanningSampleProvider _panningSampleProvider;
		private PanningSampleProvider _panningNoiseSampleProvider;
		private VolumeSampleProvider _volumeSampleProvider;
		private VolumeSampleProvider _volumeNoiseSampleProvider;
		private float _audioBalance;

        /// <summary>
        /// t bsic audio mixer for every tracked unit audio streams. A audio (up to) 2 channel source
        /// </summary>
		private MixingSampleProvider _mixingSampleProvider;
		public MixingSampleProvider MixingSampleProvider { get => _mixingSampleProvider; set => _mixingSampleProvider = value; }

        /// <summary>
        /// Getter/Setter of the audio balance (pan) of transmissions and subjacent noise
        /// </summary>
		public float AudioBalance
		{
			get => _audioBalance;
			set
			{
				_audioBalance = value;
				// Writes to the current panning providers; a sample-rate rebuild in
				// HandleContentVoice creates a new voice panner that takes _audioBalance.
				this._panningSampleProvider.Pan = _audioBalance;
				this._panningNoiseSampleProvider.Pan = _audioBalance;
			}
		}

		/// <summary>
		/// Builds two chains, voice and noise, each a 16-bit mono buffer at sampleRate, panned to
		/// stereo and scaled. NAudio's mixer requires inputs to share its format, so the mixer must
		/// be stereo IEEE float at sampleRate.
		/// </summary>
		public SourceStreams(MixingSampleProvider mixer, float audioBalance, float volume, int sampleRate, int bitsPerSample, int channels, RadioConfiguration radioConfiguration, ulong frequency)
		{
			this._mixingSampleProvider = mixer;
			this._remoteEndPoint = RemoteEndPoint;

			this._targetSampleRate = sampleRate;
			this._audioBalance = audioBalance;
			this._volume = volume;
            this.RadioConfiguration = radioConfiguration;
            _frequency = frequency;
            this._bufferedWaveProvider = new BufferedWaveProvider(new WaveFormat(this._targetSampleRate, 16, 1));
            this._bufferedNoiseWaveProdiver = new BufferedWaveProvider(new WaveFormat(this._targetSampleRate, 16, 1));
            this._panningSampleProvider = new PanningSampleProvider(this._bufferedWaveProvider.ToSampleProvider());
			this._panningSampleProvider.Pan = audioBalance;
			this._panningNoiseSampleProvider = new PanningSampleProvider(this._bufferedNoiseWaveProdiver.ToSampleProvider());
			this._panningNoiseSampleProvider.Pan = audioBalance;

			this._volumeSampleProvider = new VolumeSampleProvider(this._panningSampleProvider);
			this._volumeNoiseSampleProvider = new VolumeSampleProvider(this._panningNoiseSampleProvider);
            // Volumes are set before the inputs join the mixer, so the first samples read already
            // use them.
            SetVolume();
            this._mixingSampleProvider.AddMixerInput(this._volumeSampleProvider);
			this._mixingSampleProvider.AddMixerInput(this._volumeNoiseSampleProvider);

			_audioFeeder = new ATC4DCS_Common.AudioFeeder(this._bufferedWaveProvider);
			_noiseAudioFeeder = new ATC4DCS_Common.AudioFeeder(this._bufferedNoiseWaveProdiver);
		}

        /// <summary>
        /// Sets the audio volume for transmissions and subjacent noise based on GeoSpatial calculations and Radio Simulation configured properties
        /// </summary>
        public void SetVolume()
        {
            //ensure we do not break prior builds.

            //if we're using newer configs make use of the new simulation settings
            if (this.RadioConfiguration.ModulationDetail == ModulationDetail.ANALOG_o_BACKGROUND_AND_INTERFERENCE_PROPAGATION ||
                this.RadioConfiguration.ModulationDetail == ModulationDetail.ANALOG_o_BACKGROUND_AND_INTERFERENCE_NO_PROPAGATION)
            {
                // Voice and noise share the volume: multiplier 0.7 at volume 1 gives voice 0.7 and
                // noise 0.3.
                this._volumeSampleProvider.Volume = this._volume * (float)_propagationMultiplier;
                this._volumeNoiseSampleProvider.Volume = this._volume * (1 - (float)_propagationMultiplier);
            }
            else if (this.RadioConfiguration.ModulationDetail == ModulationDetail.ANALOG_x_BACKGROUD_NO_INTERFERENCE_PROPAGATION ||
                this.RadioConfiguration.ModulationDetail == ModulationDetail.ANALOG_x_BACKGROUND_NO_INTERFERENCE_NO_PROPAGATION)
            {
                this._volumeSampleProvider.Volume = this._volume;
                this._volumeNoiseSampleProvider.Volume = 0.0f;
            }
            else
            {
                // Any other mode falls back to the same split as the background-and-interference
                // modes.
                this._volumeSampleProvider.Volume = this._volume * (float)_propagationMultiplier;
                this._volumeNoiseSampleProvider.Volume = this._volume * (1 - (float)_propagationMultiplier);
            }
        }

        /// <summary>
        /// A Network-based callculated value from gto Earth Centered Earth Fixed X,Y,Z trespective coordenates
        /// </summary>
        private double _propagationMultiplier = 1;


		private void AddNoise(byte[] data)
		{
            // The step is always even, 2 to 30 bytes, so i stays on 16-bit sample boundaries; with
            // an even-length buffer i + 1 is always in range.
            Random rnd = new Random();
            int noiseFrequency = 2 + 2 * rnd.Next(15);

            // Only every step-th sample gets noise; the skipped bytes keep their value, which is
            // zero in the fresh buffer HandleContentVoice passes.
            for (var i = 0; i < data.Length;)
			{
				Int16 sample = BitConverter.ToInt16(data, i);
				Int16 noise = GenerateNoiseSample16Bit(this._propagationMultiplier);

				int combined = sample + noise;
				// Clamping keeps the sum from wrapping when cast back to Int16, e.g. 32000 + 1500
				// becomes 32767.
				if (combined > Int16.MaxValue) combined = Int16.MaxValue;
				if (combined < Int16.MinValue) combined = Int16.MinValue;

				Int16 noisySample = (Int16)combined;
				byte[] bytes = BitConverter.GetBytes(noisySample);

                data[i] = bytes[0];
                data[i + 1] = bytes[1];
                i += noiseFrequency;
            }
		}

        /// <summary>
        /// Class private pseude randor number generator for simulated transmsission noise
        /// </summary>
        private static readonly Random rnd = new Random();
        /// <summary>
        /// Produces audio PCM 16bit samples of background noise signal
        /// </summary>
        /// <param name="audioVolumeFactor">Value between 0 and 1, representing percentage of signal from no-signal to clear perception.</param>
        /// <param name="maxAmplitude">Maximum amplitude (Higher end of damping factor)</param>
        /// <returns>PCM 16-bit Sample</returns>
        public static short GenerateNoiseSample16Bit(double audioVolumeFactor, short maxAmplitude = 3000)
        {
            // Clamp volumeFactor between 0 and 1
            double factor = Math.Min(Math.Max(audioVolumeFactor, 0.0), 1.0);

            // Compute inverse noise scaling factor
            double noiseFactor = 1.0 - factor;
            
            // Generate noise between -maxAmplitude and +maxAmplitude
            double noise = (rnd.NextDouble() * 2.0 - 1.0) * noiseFactor * maxAmplitude;

            // The magnitude never exceeds maxAmplitude, so the cast fits; it truncates toward
            // zero. Factor 0.7 with the default 3000 gives noise within ±900.
            return (short)noise;
        }

        /// <summary>
        /// Entrypoint for incoming voice data
        /// </summary>
        /// <param name="voice"></param>
		public void HandleContentVoice(RadioTransmissionContentVoice voice)
		{
			// Mute any transmission until we know for SURE we can start receiving current Voice Transmission trespective Begin Transmission
			if (!this._canReceiveCurrentTransmission) return;

            //Decoding received stream, base on signal modulation
            //only encrypted or clear PCM16-bit encoded samples comply with AVP to DIS data model conversion

			// Check encryption
            if (!canHearTransmissionBasedOnEncryption())
            {
                // Muted audio keeps its length: the payload is replaced with zeros of the same
                // size, so buffer timing stays the same.
                if (voice.SignalPDU == null)
                    voice.VoiceData = new byte[voice.VoiceData.Length];
                else
                    voice.SignalPDU.Data = new byte[voice.SignalPDU.Data.Length];
            }

            int sampleRate;
            byte[] noiseBuffer;
            if (voice.SignalPDU == null)
            {
			    sampleRate = (int)voice.SampleRate;
                noiseBuffer = new byte[voice.VoiceData.Length * 2];
            }
			else
            {
                sampleRate = (int)voice.SignalPDU.SampleRate;
                // DataLength counts bits: 1280 bits is 160 bytes, giving a 320-byte noise buffer.
                // Both branches size noise at twice the payload byte count.
                noiseBuffer = new byte[voice.SignalPDU.DataLength / 8 * 2];
            }
            // Noise is queued for every packet that passes the receive gate, before the voice.
            AddNoise(noiseBuffer);
            this._noiseAudioFeeder.AddAudio(noiseBuffer);

			// When the incoming rate differs from the voice buffer's, the voice chain is rebuilt
			// at that rate behind a resampler to _targetSampleRate, so the mixer format never
			// changes. The noise chain always stays at the target rate.
			if (this._bufferedWaveProvider.WaveFormat.SampleRate != sampleRate)
			{
				// The old voice input plays out what it holds, then leaves the mixer before its
				// replacement is added, so two voice chains never play together.
				this._audioFeeder.Finish();

				while (this._bufferedWaveProvider.BufferedBytes > 0)
				{
					Thread.Sleep(this._bufferedWaveProvider.BufferedBytes / (this._bufferedNoiseWaveProdiver.WaveFormat.BitsPerSample * this._bufferedNoiseWaveProdiver.WaveFormat.SampleRate));
				}
				this._mixingSampleProvider.RemoveMixerInput(this._volumeSampleProvider);

				this._bufferedWaveProvider = new BufferedWaveProvider(new WaveFormat(sampleRate, 16, 1));
				this._audioFeeder = new ATC4DCS_Common.AudioFeeder(this._bufferedWaveProvider);

				var audioSampleProvider = new WdlResamplingSampleProvider(this._bufferedWaveProvider.ToSampleProvider(), this._targetSampleRate);

				this._panningSampleProvider = new PanningSampleProvider(audioSampleProvider);
				this._panningSampleProvider.Pan = this._audioBalance;
				this._volumeSampleProvider = new VolumeSampleProvider(this._panningSampleProvider);
                SetVolume();
                this._mixingSampleProvider.AddMixerInput(this._volumeSampleProvider);
			}

            // µ-law is decoded and big-endian PCM is swapped to this host's little-endian order;
            // every other case queues the payload bytes as received. A Signal PDU carries its own
            // encoding scheme.
            switch (voice.getEncodingType())
			{
                case EncodingType.EIGHT_bitmu_law_ITU_TG:

                    // Decodes the G.711 µ-Law Codec received buffer, converts it to PCM-16 
                    // This method was produced due to the fact, that using codec compressed samples and ensuring WaveFormat to corresponding PCM16 bits perfomed poor quality
                    // this new method uses NAudio PCMU Codec with decoded PCM-16 output samples

					var audio = convertMuLawToPCM(voice.SignalPDU == null ? voice.VoiceData : voice.SignalPDU.Data);
					this._audioFeeder.AddAudio(audio);
					break;

                case EncodingType.SIXTEEN_bitLinearPCM2sComplement_LittleEndian:
				case EncodingType.Opus361:
                    if (voice.SignalPDU == null)
                        this._audioFeeder.AddAudio(voice.VoiceData);
                    else
                        this._audioFeeder.AddAudio(voice.SignalPDU.Data);

                    break;

				case EncodingType.SIXTEEN_bitLinearPCM2sComplement_BigEndian:
                    byte[] bigEndianData;
                    if (voice.SignalPDU == null)
                        bigEndianData = voice.VoiceData;
                    else
                        bigEndianData = voice.SignalPDU.Data;

                    var littleEndianData = new byte[bigEndianData.Length];
					for (int i = 0; i + 1 < bigEndianData.Length; i+=2)
					{
						littleEndianData[i + 0] = bigEndianData[i + 1];
						littleEndianData[i + 1] = bigEndianData[i + 0];
					}
                    this._audioFeeder.AddAudio(littleEndianData);
                    break;
                default:
                    if (voice.SignalPDU == null)
                        this._audioFeeder.AddAudio(voice.VoiceData);
                    else
                        this._audioFeeder.AddAudio(voice.SignalPDU.Data);
                    break;
            }
		}

        /// <summary>
        /// Evaluates whether the current transmission can be heard, based on its encryption and the cockpit crypto and tune selectors
        /// </summary>
        /// <returns></returns>
        private bool canHearTransmissionBasedOnEncryption()
        {
            // Without cockpit data or an aircraft type, only unencrypted transmissions are heard.
            if (CockpitControls == null)
                return BeginTransmission.TransmitterPdu.CryptoSystem.Equals(CryptoSystem.NoEncryptionDevice);
            if (this.DCSAircraftType == string.Empty)
                return BeginTransmission.TransmitterPdu.CryptoSystem.Equals(CryptoSystem.NoEncryptionDevice);
            //enable for F-16C
            if (this.DCSAircraftType == "F-16C_50") { 
                // F-16C: cockpit value 707 rounding to 0 rejects any encrypted transmission; above
                // 0, value 701 at 1 or -1 also requires the transmission frequency to match this
                // stream's. Every other case, including unencrypted, returns true.
                if (Math.Round(CockpitControls.CockpitData[707],1) == 0 && BeginTransmission.TransmitterPdu.CryptoSystem != CryptoSystem.NoEncryptionDevice)
                    return false;
                else if (Math.Round(CockpitControls.CockpitData[707], 1) > 0 && BeginTransmission.TransmitterPdu.CryptoSystem != CryptoSystem.NoEncryptionDevice)
                {
                    if (Math.Round(CockpitControls.CockpitData[701], 1) == 1 && BeginTransmission.Frequency != Frequency)
                        return false;
                    if (Math.Round(CockpitControls.CockpitData[701], 1) == -1 && BeginTransmission.Frequency != Frequency)
                        return false;
                }
                return true;
            }
            // Other aircraft types hear only unencrypted transmissions.
            return BeginTransmission.TransmitterPdu.CryptoSystem == CryptoSystem.NoEncryptionDevice;
        }

        //converts G.711 µ-Law samples to little-endian PCM 16-bit samples
        private byte[] convertMuLawToPCM(byte[] voiceData)
        {
            // Each µ-law byte decodes to one 16-bit sample written low byte first: 160 input bytes
            // yield 320 output bytes.
            byte[] audio = new byte[voiceData.Length * 2];
            for (int i = 0; i < voiceData.Length; i++)
            {
                var sample = MuLawDecoder.MuLawToLinearSample(voiceData[i]);
                audio[i * 2] = (byte)(sample & 0xFF);
                audio[i * 2 + 1] = (byte)(sample >> 8);
            }
            return audio;
        }

        // radio modulation algorithms, like power, frequency and atenuation regarding TOA
        public RadioConfiguration RadioConfiguration { get; set; }
        public DCSdataExportCockpitControls CockpitControls { get; set; }
        public RadioTransmissionBeginTransmission BeginTransmission { get; internal set; }
        public string DCSAircraftType { get; set; }
        /// <summary>
        /// Getter/Setter of the receiver antenna location (Earth Centered Earth Fixed coordinates)
        /// </summary>
        public AntennaLocation AntennaLocation { get; set; } = new AntennaLocation();

        /// <summary>
        /// Set the Modulation Propagation Effect, based on Voice power
        /// </summary>
        /// <param name="begin"></param>
        /// <returns></returns>
        public bool SetPropagationEffects(RadioTransmissionBeginTransmission begin)
        {
            // Radiosets skip propagation and return true without touching the multiplier or the
            // receive flag.
            if (this.RadioConfiguration.Type == RadioType.UHF_RADIOSET || this.RadioConfiguration.Type == RadioType.VHF_RADIOSET)
                return true;

            // An all-zero location at either end also skips the calculation, leaving the previous
            // multiplier and receive flag in place.
            if (AntennaLocation.x == 0 & AntennaLocation.y == 0 & AntennaLocation.z == 0)
                return true;
            if (begin.TransmitterPdu.AntennaLocation.x == 0 & begin.TransmitterPdu.AntennaLocation.y == 0 & begin.TransmitterPdu.AntennaLocation.z == 0)
                return true;
            this._propagationMultiplier = GeoTools.AudioVolumeFactor_ECEF(begin.TransmitterPdu.AntennaLocation.x, begin.TransmitterPdu.AntennaLocation.y, begin.TransmitterPdu.AntennaLocation.z, AntennaLocation.x, AntennaLocation.y, AntennaLocation.z, this._frequency, begin.TransmitterPdu.Power);
            SetVolume();

			// A multiplier at or below 0.1 mutes the transmission: HandleContentVoice returns
			// early until a later call raises it above 0.1. The return value mirrors the flag.
			if (this._propagationMultiplier <= 0.1f)
			{
                this._canReceiveCurrentTransmission = false;
			}
			else
			{
                this._canReceiveCurrentTransmission = true;
			}

			return this._propagationMultiplier > 0.1f;
        }

        /// <summary>
        /// Set the Modulation Propagation Effect, based on Voice power
        /// </summary>
        /// <param name="voice"></param>
        /// <returns></returns>
        public bool SetPropagationEffects(RadioTransmissionContentVoice voice)
		{
			// Same rules as the begin-transmission overload, using the position and power carried
			// by the voice packet.
			if (this.RadioConfiguration.Type == RadioType.UHF_RADIOSET || this.RadioConfiguration.Type == RadioType.VHF_RADIOSET)
				return true;

			if (AntennaLocation.x == 0 & AntennaLocation.y == 0 & AntennaLocation.z == 0)
				return true;
            if (voice.AntennaLocation.x == 0 & voice.AntennaLocation.y == 0 & voice.AntennaLocation.z == 0)
                return true;
            this._propagationMultiplier = GeoTools.AudioVolumeFactor_ECEF(voice.AntennaLocation.x, voice.AntennaLocation.y, voice.AntennaLocation.z, AntennaLocation.x, AntennaLocation.y, AntennaLocation.z, this._frequency, voice.Power);
            SetVolume();

			if (this._propagationMultiplier <= 0.1f)
			{
                this._canReceiveCurrentTransmission = false;
			}
			else
			{
                this._canReceiveCurrentTransmission = true;
			}

			return this._propagationMultiplier > 0.1f;
        }

        /// <summary>
        /// Target sample rate of the mixed audio output, defaults to 44100hz
        /// </summary>
		private int _targetSampleRate = 44100;
        /// <summary>
        /// Mutes the current transmission when the propagation multiplier goes to or below 0.1
        /// </summary>
		private bool _canReceiveCurrentTransmission = true;


		public void Stop()
		{
			this._audioFeeder?.Stop();
            this._noiseAudioFeeder?.Stop();
		}

        /// <summary>
        /// Drops any queued voice and noise samples in both buffers.
        /// </summary>
        internal void ClearAudioBuffer()
        {
            // proper way to clear buffer
            this._bufferedNoiseWaveProdiver?.ClearBuffer();
            this._bufferedWaveProvider?.ClearBuffer();
        }
    }
}
