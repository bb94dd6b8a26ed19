/*
 * Streams queued PCM audio buffers to a Radio on a dedicated thread, bracketing each burst with
 * begin and end transmission messages. Callers push byte arrays through AddAudio, and the
 * FeedAudio loop started by the constructor dequeues them only after SynthesizeComplete has marked
 * the current synthesis done; StartSynthesis holds them back again. Each buffer goes through
 * Transmit, which either splits it into DIS Signal PDUs or sends it whole, then sleeps for about
 * the audio's playback time so data leaves at roughly real-time speed. Pause, Resume,
 * CancelCurrent, Finish and Stop steer the loop through shared flags and the queue. The DIS
 * identifiers, antenna position and power given at construction fill the outgoing messages.
 */
using ATC4DCS_DIS.DIS7;
using ATC4DCS_DIS.Utilities;
using ATC4DCS_RadioTransmissions;
using NAudio.Wave;
using System.Collections.Concurrent;


namespace ATC4DCS_Radio
{
    public class RadioFeeder
    {
        /// <summary>
        /// These public identifiers are copied into the radio reference and header of every
        /// Transmitter and Signal PDU; the constructor overwrites these defaults.
        /// </summary>
        public ushort _siteID { get; set; } = 1;
        public ushort _applicationID { get; set; } = 13;
        public ushort _entityID { get; set; } = 1;
        public byte _radioNumber { get; set; } = 1;
        public byte _exerciseID { get; set; } = 1;
        /// <summary>
        /// Geodetic antenna position, converted to earth-centred coordinates by
        /// GeoTools.GeodeticToECEF each time a transmission begins and for every non-DIS voice
        /// message.
        /// </summary>
        private double _antennaLatitude = 0;
        private double _antennaLongitude = 0;
        private int _antennaElevation = 0;
        private ATC4DCS_DIS.DIS7.Country _country;
        private float _power = 5;

        private System.Threading.Thread _feederThread;
        /// <summary>
        /// Set by Stop; it ends both loops in FeedAudio and makes AddAudio drop new buffers.
        /// </summary>
        private bool _gracefulStopRequested = false;
        /// <summary>
        /// Set by Finish; AddAudio then drops new buffers, and FeedAudio leaves its outer loop the
        /// next time the inner loop is not running.
        /// </summary>
        private bool _stopWhenDone;
        private Radio _radio;
        private int _sampleRate;
        private ConcurrentQueue<byte[]> _byteQueue;
        /// <summary>
        /// True from the begin message until the matching end message, and it decides whether the
        /// next buffer opens a new transmission.
        /// </summary>
        private bool _isTransmitting;
        public bool _DISenabled { get; set; }
        private WaveFormat _waveFormat;
        /// <summary>
        /// Gate for the inner loop: while false, queued buffers wait, and the last buffer ends the
        /// transmission only once this is true.
        /// </summary>
        private bool _synthesisComplete = false;
        /// <summary>
        /// Sample width in bits; it is divided by 8 to get bytes per sample, so 16 gives 2.
        /// </summary>
        private int _bitsPerSample = 16;
        private bool _isPaused = false;
        /// <summary>
        /// Reports whether a transmission is open, not whether bytes are still queued.
        /// </summary>
        public bool IsFeeding { get { return _isTransmitting; } }

        /// <summary>
        /// Stores the settings and builds a mono WaveFormat that is used only to pick the DIS
        /// encoding. It starts the feeder thread at once, so the object is live as soon as it
        /// exists.
        /// </summary>
        public RadioFeeder(Radio radio, int sampleRate, int bitsPerSample, bool DISenabled, ushort SiteID, ushort ApplicationID, ushort EntityID, byte RadioNumber, byte ExerciseID, Country country, double antennaLatitude, double antennaLongitude, int antennaElevation, float power)
        {
            _radio = radio;
            _DISenabled = DISenabled;
            _siteID = SiteID;
            _applicationID = ApplicationID;
            _entityID = EntityID;
            _radioNumber = RadioNumber;
            _exerciseID = ExerciseID;
            _country = country;
            _antennaLatitude = antennaLatitude;
            _antennaLongitude = antennaLongitude;
            _antennaElevation = antennaElevation;
            _power = power;

            // Capture parameters
            _sampleRate = sampleRate;
            _bitsPerSample = bitsPerSample;
            _waveFormat = new WaveFormat(_sampleRate, _bitsPerSample, 1);

            // Setup of transmitter and byte buffers
            _byteQueue = new ConcurrentQueue<byte[]>();

            // Start thread that feeds the audio
            _feederThread = new System.Threading.Thread(FeedAudio);
            // A new Thread is a foreground thread by default, so the process stays up until
            // FeedAudio returns through Stop or Finish.
            _feederThread.Start();
        }

        public void AddAudio(byte[] audioBytes)
        {
            // Buffers offered after Finish or Stop are discarded without any notice.
            if (_stopWhenDone == true || _gracefulStopRequested == true)
                return;
            _byteQueue.Enqueue(audioBytes);
        }

        /// <summary>
        /// Closes the gate so queued audio is held until SynthesizeComplete. A running inner loop
        /// stops after its current buffer without sending the end message, so the open transmission
        /// continues once the gate reopens.
        /// </summary>
        public void StartSynthesis()
        {
            _synthesisComplete = false;
        }

        public void SynthesizeComplete()
        {
            _synthesisComplete = true;
        }

        /// <summary>
        /// The FeedAudio function is the main function in a thread. It monitors a queue for incoming byte arrays to transmit.
        /// When Stop is called, this thread will exit (gracefully, but without waiting for current transmission to complete).
        /// </summary>
        public void FeedAudio()
        {
            // The outer loop polls every millisecond while nothing can be sent.
            while (_gracefulStopRequested == false)
            {
                while (_byteQueue.Count > 0 && _gracefulStopRequested == false && _synthesisComplete == true)
                {
                    // While paused, the loop sleeps one second per check without dequeuing. The
                    // transmission stays open, so resuming continues the same burst.
                    if (_isPaused == true && _gracefulStopRequested == false)
                    {
                        System.Threading.Thread.Sleep(1000);
                        continue;
                    }
                    // Determining whether this is a new stream or if we're continuing one
                    if (_isTransmitting == false)
                    {
                        // This is set before the begin message so that later buffers in the same
                        // burst skip this block.
                        _isTransmitting = true;
                        RadioTransmissionBeginTransmission BeginTransmission = new RadioTransmissionBeginTransmission();
                        // The Transmitter PDU fields are filled only for DIS; the antenna
                        // location, frequency and power below are set either way.
                        if (_DISenabled == true)
                        {
                            BeginTransmission.TransmitterPdu.RadioReferenceID.SiteNumber = _siteID;
                            BeginTransmission.TransmitterPdu.RadioReferenceID.ApplicationNumber = _applicationID;
                            BeginTransmission.TransmitterPdu.RadioReferenceID.ReferenceNumber = _entityID;
                            BeginTransmission.TransmitterPdu.RadioNumber = _radioNumber;
                            BeginTransmission.TransmitterPdu.RadioType.EntityKind = EntityKind.Radio;
                            BeginTransmission.TransmitterPdu.RadioType.Domain = Domain.Air;
                            BeginTransmission.TransmitterPdu.RadioType.Country = _country;
                            BeginTransmission.TransmitterPdu.RadioType.Category = Category.VoiceTransmissionReception;
                            BeginTransmission.TransmitterPdu.RadioType.SubCategory = ATC4DCS_DIS.DIS7.SubCategory.Other;
                            BeginTransmission.TransmitterPdu.RadioType.Specific = 0x00;
                            BeginTransmission.TransmitterPdu.RadioType.Extra = 0x00;
                            BeginTransmission.TransmitterPdu.ModulationType = new ATC4DCS_DIS.DIS7.ModulationType();
                            BeginTransmission.TransmitterPdu.ModulationType.SpreadSpectrum = new byte[2] { 0, 0 };
                            BeginTransmission.TransmitterPdu.ModulationType.MajorModulation = ModulationMajor.Amplitude;
                            BeginTransmission.TransmitterPdu.ModulationType.Detail = 2;
                            BeginTransmission.TransmitterPdu.ModulationType.RadioSystem = RadioSystem.GenericRadioorSimpleIntercom;
                            BeginTransmission.TransmitterPdu.padding1 = 0x00;
                            BeginTransmission.TransmitterPdu.NumberOfVariableTransmitterParameterRecords = 0;
                            BeginTransmission.TransmitterPdu.InputSource = InputSource.Pilot;
                            BeginTransmission.TransmitterPdu.LengthOfModulationParameters = 0x00;
                            BeginTransmission.TransmitterPdu.padding1 = 0x00;
                            BeginTransmission.TransmitterPdu.padding2 = new byte[2] { 0x00, 0x00 };
                            BeginTransmission.TransmitterPdu.AntennaPatternType = AntennaPatternType.Isotropic_SphericalRadiationPattern_356;
                            BeginTransmission.TransmitterPdu.AntennaPatternLength = 0;
                            BeginTransmission.TransmitterPdu.TransmitFrequencyBandwidth = 10 * 1000;
                            BeginTransmission.TransmitterPdu.TransmitState = TransmitState.OnAndTransmitting;
                            BeginTransmission.TransmitterPdu.CryptoKey = new byte[2] { 0x00, 0x00 };
                            BeginTransmission.TransmitterPdu.CryptoSystem = CryptoSystem.NoEncryptionDevice;
                            // COMMON HEADER
                            BeginTransmission.TransmitterPdu.Header.ProtocolVersion = 7; // IEEE 1278.1-2012
                            BeginTransmission.TransmitterPdu.Header.ExerciseID = _exerciseID;
                            BeginTransmission.TransmitterPdu.Header.PduType = PDUType.TransmitterPDU;
                            BeginTransmission.TransmitterPdu.Header.ProtocolFamily = ProtocolFamily.RadioCommunicationsFamily;
                            BeginTransmission.TransmitterPdu.Header.Timestamp = DisTime.DisAbsoluteTimestamp;
                            BeginTransmission.TransmitterPdu.Header.PDUstatus.TransferredEntityIndicator = ATC4DCS_DIS.DIS7.TransferredEntityIndicator.Difference;
                            BeginTransmission.TransmitterPdu.Header.PDUstatus.LVCIndicator = ATC4DCS_DIS.DIS7.LVCIndicator.Virtual;
                            BeginTransmission.TransmitterPdu.Header.PDUstatus.CoupledExtensionIndicator = ATC4DCS_DIS.DIS7.CoupledExtensionIndicator.NotCoupled;
                            // Entity ID 0 marks the radio as unattached and any other value marks
                            // it attached; Transmit applies the same rule to Signal PDUs.
                            if (_entityID == 0)
                                BeginTransmission.TransmitterPdu.Header.PDUstatus.RadioAttachedIndicator = ATC4DCS_DIS.DIS7.RadioAttachedIndicator.Unattached;
                            else
                                BeginTransmission.TransmitterPdu.Header.PDUstatus.RadioAttachedIndicator = ATC4DCS_DIS.DIS7.RadioAttachedIndicator.Attached;
                            BeginTransmission.TransmitterPdu.Header.Padding = 0;
                        }
                        // AntennaLocation
                        double x = 0;
                        double y = 0;
                        double z = 0;
                        (x, y, z) = ATC4DCS_GeoTools.GeoTools.GeodeticToECEF(_antennaLatitude, _antennaLongitude, _antennaElevation);
                        BeginTransmission.TransmitterPdu.AntennaLocation.x = x;
                        BeginTransmission.TransmitterPdu.AntennaLocation.y = y;
                        BeginTransmission.TransmitterPdu.AntennaLocation.z = z;
                        BeginTransmission.TransmitterPdu.Frequency = _radio.Frequency;
                        BeginTransmission.Frequency = _radio.Frequency;
                        BeginTransmission.TransmitterPdu.Power = _power;
                        _radio.TransmitMessage(BeginTransmission);
                    }

                    // Feed with data
                    byte[] AudioBytes = null;
                    // If Stop or CancelCurrent emptied the queue after the Count check, AudioBytes
                    // is null, and the exception this causes in Transmit is caught and logged
                    // there.
                    _byteQueue.TryDequeue(out AudioBytes);
                    Transmit(AudioBytes);
                    // The burst ends after the buffer that empties the queue once synthesis is
                    // complete, or after any buffer sent while Stop was requested. The 250 ms wait
                    // comes before the end message.
                    if ((_byteQueue.Count == 0 && _synthesisComplete == true) || (_gracefulStopRequested == true))
                    {
                        // NO MORE DATA - Stop transmitting
                        System.Threading.Thread.Sleep(250);
                        _isTransmitting = false;
                        RadioTransmissionEndTransmission EndTransmission = new RadioTransmissionEndTransmission();
                        EndTransmission.Frequency = _radio.Frequency;
                        _radio.TransmitMessage(EndTransmission);
                    }
                }

                // On the first pass after Finish in which the inner loop is not running (queue
                // empty or synthesis not complete), the thread exits.
                if (_stopWhenDone == true)
                    break;
                System.Threading.Thread.Sleep(1);
            }
            // Nulling the queue after exit is why Stop and CancelCurrent test it for null before
            // draining.
            _feederThread = null;
            _byteQueue = null;
            _isTransmitting = false;
        }

        /// <summary>
        /// Sends one buffer and blocks for about its playback time, so the feeder thread paces the
        /// radio at roughly the audio rate.
        /// </summary>
        private void Transmit(byte[] audioBytes)
        {
            try
            {
                RadioTransmissionContentVoice voiceData = new RadioTransmissionContentVoice();
                if (_DISenabled == true)
                {
                    // 1492 is trimmed down to a whole number of samples. At 16-bit, 1492 % 2 = 0
                    // keeps 1492 bytes (746 samples); at 24-bit it would give 1491.
                    int maxChunkSize = 1492 - (1492 % (_bitsPerSample / 8)); // Making 16-bit value possible
                    int index = 0;
                    while (index < audioBytes.Length)
                    {
                        int remainingBytes = audioBytes.Length - index;
                        // Each slice is at most maxChunkSize bytes, rounded down to whole samples;
                        // for example, 3000 bytes at 16-bit go out as slices of 1492, 1492 and 16.
                        int sendLength = Math.Min(maxChunkSize, (remainingBytes - (remainingBytes % (_bitsPerSample / 8))));
                        byte[] slicedBytes = new byte[sendLength];
                        Array.Copy(audioBytes, index, slicedBytes, 0, sendLength);
                        voiceData.Frequency = _radio.Frequency;
                        voiceData.SampleRate = (uint)_sampleRate;
                        voiceData.Samples = (ushort)(slicedBytes.Length / (_bitsPerSample / 8));
                        // Populate SignalPDU (except additional padding in ATC4DCS_DIS)
                        SignalPDU signalpdu = new SignalPDU();
                        signalpdu.Data = slicedBytes;
                        // DataLength counts bits, so 1492 bytes give 11936.
                        signalpdu.DataLength = (ushort)(slicedBytes.Length * 8);
                        signalpdu.RadioReferenceID.SiteNumber = _siteID;
                        signalpdu.RadioReferenceID.ApplicationNumber = _applicationID;
                        signalpdu.RadioReferenceID.ReferenceNumber = _entityID;
                        signalpdu.RadioNumber = _radioNumber;
                        signalpdu.EncodingScheme = getDISencoding(WaveFormatEncoding.Pcm, _waveFormat);
                        signalpdu.Samples = voiceData.Samples;
                        signalpdu.SampleRate = voiceData.SampleRate;
                        signalpdu.TDLType = TDLType.Other;
                        // Common header below
                        signalpdu.Header.ProtocolVersion = 7; // IEEE 1278.1-2012
                        signalpdu.Header.PduType = PDUType.SignalPDU;
                        signalpdu.Header.ExerciseID = _exerciseID;
                        signalpdu.Header.ProtocolFamily = ProtocolFamily.RadioCommunicationsFamily;
                        signalpdu.Header.Timestamp = DisTime.DisAbsoluteTimestamp;
                        signalpdu.Header.PDUstatus.TransferredEntityIndicator = ATC4DCS_DIS.DIS7.TransferredEntityIndicator.Difference;
                        signalpdu.Header.PDUstatus.LVCIndicator = ATC4DCS_DIS.DIS7.LVCIndicator.Virtual;
                        signalpdu.Header.PDUstatus.CoupledExtensionIndicator = ATC4DCS_DIS.DIS7.CoupledExtensionIndicator.NotCoupled;
                        if (_entityID == 0)
                            signalpdu.Header.PDUstatus.RadioAttachedIndicator = ATC4DCS_DIS.DIS7.RadioAttachedIndicator.Unattached;
                        else
                            signalpdu.Header.PDUstatus.RadioAttachedIndicator = ATC4DCS_DIS.DIS7.RadioAttachedIndicator.Attached;
                        signalpdu.Header.Padding = 0;
                        voiceData.SignalPDU = signalpdu;
                        DateTime start = DateTime.Now;
                        _radio.TransmitMessage(voiceData);
                        TimeSpan difference = DateTime.Now - start;
                        float slowdownFactor = 0.8F; // To handle potential differences between transmit rate and voice data rate
                        // The wait is bytes*8/bits/rate seconds, scaled by 0.8, minus the time
                        // spent sending. At 16-bit and 16000 Hz, 1492 bytes last 46.6 ms; times
                        // 0.8 that is 37 ms, and 5 ms of sending leaves 32 ms. The wait is never
                        // negative.
                        System.Threading.Thread.Sleep(Math.Max(0, (int)((((slicedBytes.Length * 8.0F) / _bitsPerSample / _sampleRate) * 1000.0F) * slowdownFactor) - (int)difference.TotalMilliseconds)); // To wait so we don't send too much data at once
                        // Advances by the full maxChunkSize, not by sendLength.
                        index = index + maxChunkSize;
                    }
                }
                else // All in one packet
                {
                    // Without DIS, the whole buffer goes in one message that carries its own
                    // antenna location and power.
                    byte[] slicedBytes = new byte[audioBytes.Length];
                    Array.Copy(audioBytes, 0, slicedBytes, 0, audioBytes.Length);
                    voiceData.VoiceData = slicedBytes;
                    voiceData.Frequency = _radio.Frequency;
                    voiceData.SampleRate = (uint)_sampleRate;
                    voiceData.Samples = (ushort)(slicedBytes.Length / (_bitsPerSample / 8));
                    double x = 0;
                    double y = 0;
                    double z = 0;
                    (x, y, z) = ATC4DCS_GeoTools.GeoTools.GeodeticToECEF(_antennaLatitude, _antennaLongitude, _antennaElevation);
                    voiceData.AntennaLocation.x = x;
                    voiceData.AntennaLocation.y = y;
                    voiceData.AntennaLocation.z = z;
                    voiceData.Power = _power;
                    DateTime start = DateTime.Now;
                    _radio.TransmitMessage(voiceData);
                    TimeSpan difference = DateTime.Now - start;
                    // Here the full playback time is waited, with no slowdown factor: 32000 bytes
                    // at 16-bit and 16000 Hz is 1000 ms, minus the send time.
                    System.Threading.Thread.Sleep(Math.Max(0, (int)(((slicedBytes.Length * 8.0F) / _bitsPerSample / _sampleRate) * 1000.0F) - (int)difference.TotalMilliseconds)); // To wait so we don't send too much data at once
                }
            }
            catch (Exception ex)
            {
                // A failure drops the rest of this buffer, and FeedAudio carries on with the next
                // one.
                ATC4DCS_Common.Logger.getInstance().Log(ATC4DCS_Common.LogType.DEBUG, "Error transmitting audio bytes: " + ex.Message);
            }
        }

        /// <summary>
        /// Does not wait for the thread. If a buffer is being sent, it finishes, the end message
        /// follows, and then the loop exits. Draining the queue discards all audio not yet sent.
        /// </summary>
        public void Stop()
        {
            _gracefulStopRequested = true;
            while (_byteQueue != null && _byteQueue.TryDequeue(out _)) { }
        }

        /// <summary>
        /// Lets the feeder exit once nothing is left for the inner loop, and refuses further audio
        /// from then on.
        /// </summary>
        public void Finish()
        {
            _stopWhenDone = true;
        }

        /// <summary>
        /// Maps PCM at 8 or 16 bits to the matching DIS encoding type. Other widths or encodings
        /// are logged and leave EncodingType at its default; FeedAudio's caller path always passes
        /// Pcm here.
        /// </summary>
        private EncodingScheme getDISencoding(NAudio.Wave.WaveFormatEncoding encoding, WaveFormat format)
        {
            EncodingScheme retValue = new EncodingScheme();
            if (encoding == NAudio.Wave.WaveFormatEncoding.Pcm)
            {
                retValue.isEncodingSpecification = true;
                switch (format.BitsPerSample)
                {
                    case 8:
                        retValue.EncodingType = ATC4DCS_DIS.DIS7.EncodingType.EIGHT_bitLinearPCM;
                        break;
                    case 16:
                        retValue.EncodingType = ATC4DCS_DIS.DIS7.EncodingType.SIXTEEN_bitLinearPCM2sComplement_LittleEndian;
                        break;
                    default:
                        ATC4DCS_Common.Logger.getInstance().Log(ATC4DCS_Common.LogType.DEBUG, "Unsupported BitsPerSample " + format.BitsPerSample.ToString() + " for DIS7");
                        break;
                }
            }
            else ATC4DCS_Common.Logger.getInstance().Log(ATC4DCS_Common.LogType.DEBUG, "Cannot convert from audio encoding " + encoding.ToString() + " to a DIS EncodingScheme because the encoding is not supported in DIS7. Selecting a default value");
            // The class is always Encodedaudio, even when no type could be mapped.
            retValue.EncodingClass = EncodingClass.Encodedaudio;
            return retValue;

        }

        /// <summary>
        /// Drops queued audio without stopping the thread. The buffer being sent still completes,
        /// and if synthesis is complete, the emptied queue makes the loop send the end message
        /// after it.
        /// </summary>
        public void CancelCurrent()
        {
            while (_byteQueue != null && _byteQueue.TryDequeue(out _)) { }
        }

        /// <summary>
        /// Takes effect at the next inner-loop pass; the buffer already in progress finishes first.
        /// </summary>
        public void Pause()
        {
            _isPaused = true;
        }

        public void Resume()
        {
            _isPaused = false;
        }
    }
}
