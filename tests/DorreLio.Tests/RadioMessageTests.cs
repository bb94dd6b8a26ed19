/*
 * Checks the wire format of radio messages. Every message kind is wrapped in a container frame,
 * read back and serialized again byte for byte, and voice audio has its 16-bit samples
 * byte-swapped. A Radio on a raw TCP socket must reassemble frames that arrive split or joined,
 * and Transmitter and Signal PDUs must put their fields big-endian at the expected offsets.
 * Messages holds one factory per kind and Frame wraps a message as a Radio sends it, so the
 * round-trip and socket tests share the same inputs.
 */
using ATC4DCS_Common;
using ATC4DCS_DIS.DIS7;
using ATC4DCS_DIS.Utilities;
using ATC4DCS_Radio;
using ATC4DCS_RadioTransmissions;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using ProtocolFamily = ATC4DCS_DIS.DIS7.ProtocolFamily;
using Xunit;

namespace DorreLio.Tests
{
    /// <summary>
    /// Jobs 5 and 10 on the wire: radio messages inside RadioTransmissionContainer frames, and the
    /// DIS PDUs they carry, big-endian.
    /// </summary>
    public class RadioMessageTests
    {
        /// <summary>
        /// 251 MHz in Hz, the frequency of every non-IFF message here; its big-endian bytes are
        /// checked in the PDU test.
        /// </summary>
        private const ulong F = 251000000;

        /// <summary>
        /// Byte i holds i*7 wrapped to 8 bits, so neighbouring bytes differ and any swap or shift
        /// changes the data: 0, 7, 14, ... 252, 3, 10.
        /// </summary>
        private static byte[] Audio(int length) => Enumerable.Range(0, length).Select(i => (byte)(i * 7)).ToArray();

        /// <summary>A Transmitter PDU with every field away from its default, as a DIS begin message sends it.</summary>
        private static TransmitterPdu Transmitter()
        {
            var pdu = new TransmitterPdu
            {
                RadioReferenceID = new RadioReferenceID { SiteNumber = 1, ApplicationNumber = 13, ReferenceNumber = 7 },
                RadioNumber = 2,
                RadioType = new ATC4DCS_DIS.DIS7.RadioType { Country = Country.Russia, SubCategory = SubCategory.JETDSARCSet1 },
                TransmitState = TransmitState.OnAndTransmitting,
                InputSource = InputSource.Pilot,
                AntennaLocation = new AntennaLocation { x = 3500000.5, y = 3100000.25, z = 4200000 },
                RelativeAntennaLocation = new VectorRecord { FirstVectorComponent = 1, SecondVectorComponent = 2, ThirdVectorComponent = 3 },
                AntennaPatternType = AntennaPatternType.Omnidirectional_ToroidalRadiationPattern_,
                Frequency = F,
                TransmitFrequencyBandwidth = 10e3f,
                Power = 5,
                ModulationType = new ModulationType
                {
                    SpreadSpectrum = new byte[] { 1, 2 }, MajorModulation = ModulationMajor.AmplitudeAngle, Detail = 2,
                    RadioSystem = RadioSystem.GenericRadioorSimpleIntercom,
                },
                CryptoSystem = CryptoSystem.KY_58,
                CryptoKey = new byte[] { 0x12, 0x34 },
            };
            // Set through the PDU's own Header after the initializer; the three status values end
            // up as the 0x25 status byte checked in the PDU test.
            pdu.Header.ProtocolVersion = 7;
            pdu.Header.ExerciseID = 1;
            pdu.Header.ProtocolFamily = ProtocolFamily.RadioCommunicationsFamily;
            pdu.Header.PDUstatus.TransferredEntityIndicator = TransferredEntityIndicator.Difference;
            pdu.Header.PDUstatus.LVCIndicator = LVCIndicator.Virtual;
            pdu.Header.PDUstatus.RadioAttachedIndicator = RadioAttachedIndicator.Attached;
            return pdu;
        }

        private static SignalPDU Signal(byte[] data)
        {
            // DataLength counts bits and Samples counts 16-bit samples: 1492 bytes give 11936 bits
            // and 746 samples.
            var pdu = new SignalPDU
            {
                RadioReferenceID = new RadioReferenceID { SiteNumber = 1, ApplicationNumber = 13, ReferenceNumber = 7 },
                RadioNumber = 2,
                EncodingScheme = new EncodingScheme { EncodingType = EncodingType.SIXTEEN_bitLinearPCM2sComplement_LittleEndian },
                SampleRate = 8000,
                DataLength = (ushort)(data.Length * 8),
                Samples = (ushort)(data.Length / 2),
                Data = data,
            };
            pdu.Header.ProtocolVersion = 7;
            pdu.Header.ProtocolFamily = ProtocolFamily.RadioCommunicationsFamily;
            return pdu;
        }

        /// <summary>
        /// One factory per message kind, so every use builds a new object; the keys drive the
        /// round-trip theory through MessageNames.
        /// </summary>
        private static readonly Dictionary<string, Func<RadioTransmission>> Messages = new()
        {
            ["subscribe"] = () => new RadioTransmission(RadioTransmissionType.Subscribe) { Frequency = F },
            ["begin"] = () => new RadioTransmissionBeginTransmission { Frequency = F, TransmitterPdu = Transmitter() },
            ["end"] = () => new RadioTransmissionEndTransmission { Frequency = F },
            ["voice"] = () => new RadioTransmissionContentVoice
            {
                Frequency = F, VoiceData = Audio(3200), SampleRate = 8000, Samples = 1600, Power = 5,
                EncodingScheme = new EncodingScheme { EncodingType = EncodingType.SIXTEEN_bitLinearPCM2sComplement_LittleEndian },
                AntennaLocation = new AntennaLocation { x = 1.5, y = -2.25, z = 3 },
            },
            ["voice DIS"] = () => new RadioTransmissionContentVoice { Frequency = F, SignalPDU = Signal(Audio(1492)) },
            ["text"] = () => new RadioTransmissionContentText("Tower, VIPER 1, ready") { Frequency = F },
            ["IFF A"] = () => new RadioTransmission_IFF_ModeA { Frequency = ReservedRadioFrequencies.IFF_RESPONSE, Identification = 7500 },
            ["IFF C"] = () => new RadioTransmission_IFF_ModeC { Frequency = ReservedRadioFrequencies.IFF_RESPONSE, Identification = 1200, Altitude = 25000 },
            ["IFF S"] = () => new RadioTransmission_IFF_ModeS
            {
                Frequency = ReservedRadioFrequencies.IFF_RESPONSE, Identification = 4321, Altitude = -30, CalibratedAirSpeed = 350.5,
                GroundSpeed = 420.25, Heading = 271, AircraftTypeDesignator = AircraftTypeDesignator.F35, Latitude = 41.9, Longitude = 41.7,
            },
            ["rejected"] = () => new RadioTransmissionRejected(RejectReason.Blocked),
        };

        /// <summary>
        /// Each key is wrapped as a one-argument row for MemberData.
        /// </summary>
        public static IEnumerable<object[]> MessageNames => Messages.Keys.Select(name => new object[] { name });

        /// <summary>A frame as Radio sends it.</summary>
        private static byte[] Frame(RadioTransmission message)
        {
            // The callsign is written into the message itself, so a later serialize of the same
            // message includes it as well.
            message.Callsign = "VIPER 1";
            // Type and frequency are copied from the message, the payload is the message's own
            // serialized bytes, and each frame gets a new licence GUID.
            return new RadioTransmissionContainer
            {
                RadioTransmissionType = message.RadioTransmisionType,
                Frequency = message.Frequency,
                licenseGuid = Guid.NewGuid(),
                Payload = message.serialize(),
            }.Serialize();
        }

        [Theory]
        [MemberData(nameof(MessageNames))]
        public void Message_ReadsBackEqual_FromItsFrame(string name)
        {
            RadioTransmission message = Messages[name]();
            byte[] frame = Frame(message);
            var container = new RadioTransmissionContainer();

            // Deserialize returns false when the frame cannot be read.
            Assert.True(container.Deserialize(frame));

            Assert.Equal(message.RadioTransmisionType, container.RadioTransmissionType);
            Assert.Equal(message.Frequency, container.Frequency);
            // Built from the message's runtime type, so deserialize runs the subclass that wrote
            // the payload.
            var copy = (RadioTransmission)Activator.CreateInstance(message.GetType());
            copy.deserialize(container.Payload);
            Assert.Equal(message.RadioTransmisionType, copy.RadioTransmisionType);
            Assert.Equal("VIPER 1", copy.Callsign);
            // Every field read back is written again: equal bytes mean equal messages.
            Assert.Equal(message.serialize(), copy.serialize());
        }

        /// <summary>Swapping to or from big-endian turns each 16-bit sample of the audio, with or without a Signal PDU.</summary>
        [Fact]
        public void Voice_EndianConversion_SwapsEachSample()
        {
            // Five bytes: the two full pairs swap and the fifth byte, which has no partner, stays
            // where it is.
            var voice = new RadioTransmissionContentVoice { VoiceData = new byte[] { 1, 2, 3, 4, 5 } };
            var voiceDis = new RadioTransmissionContentVoice { SignalPDU = Signal(new byte[] { 1, 2, 3, 4, 5 }) };

            voice.convertEndianIn16bitVoiceSamples();
            voiceDis.convertEndianIn16bitVoiceSamples();

            Assert.Equal(new byte[] { 2, 1, 4, 3, 5 }, voice.VoiceData);
            Assert.Equal(new byte[] { 2, 1, 4, 3, 5 }, voiceDis.SignalPDU.Data);
        }

        /// <summary>
        /// Frames reach a Radio in pieces: part of a header, a whole frame with half the next, then
        /// the rest of two frames together.
        /// </summary>
        [Fact]
        public void Radio_SplitsFramesArrivingInPiecesAndTogether()
        {
            // Three frames of one transmission, begin, DIS voice and end, joined into a single
            // byte stream.
            byte[][] frames = new[] { "begin", "voice DIS", "end" }.Select(name => Frame(Messages[name]())).ToArray();
            byte[] all = frames.SelectMany(frame => frame).ToArray();
            // Port 0 lets the system pick a free port; the Radio connects to it as a client, and
            // the test plays the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var radio = new Radio(F, "VIPER 2", IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port, false, 500);
            var received = new BlockingCollection<RadioTransmissionContainer>();
            // Attached before Listen so that no early frame is missed.
            radio.RadioTransmissionReceived += (s, e) => received.Add(e.Container);
            try
            {
                Assert.True(radio.Listen());
                using TcpClient server = listener.AcceptTcpClient();
                // NoDelay sends each write at once instead of letting TCP merge the pieces.
                server.NoDelay = true;
                // Three writes result: bytes 0 to 10, which are part of the first header; the rest
                // of frame 0 with the first half of frame 1; and the rest of frame 1 with all of
                // frame 2.
                int[] cuts = { 0, 10, frames[0].Length + frames[1].Length / 2, all.Length };
                for (int i = 1; i < cuts.Length; i++)
                {
                    server.GetStream().Write(all, cuts[i - 1], cuts[i] - cuts[i - 1]);
                    Thread.Sleep(100); // lets the radio read each piece on its own
                }

                // Frames must come out in order, and serializing each container again must give
                // exactly the bytes sent, GUID included.
                foreach (byte[] frame in frames)
                {
                    Assert.True(received.TryTake(out RadioTransmissionContainer container, TimeSpan.FromSeconds(5)), "frame not received");
                    Assert.Equal(frame, container.Serialize());
                }
            }
            finally
            {
                // The radio closes before the listener stops, in the finally block so that a
                // failed assertion still frees the port.
                radio.CloseConnection();
                listener.Stop();
            }
        }

        [Fact]
        public void Pdus_AreBigEndianOnTheWire_AndReadBack()
        {
            var writer = new DISstreamWriter();
            TransmitterPdu transmitter = Transmitter();
            transmitter.Serialize(writer);
            byte[] bytes = writer.ToArray();

            // 104 bytes: a 12-byte header and a 92-byte body.
            Assert.Equal(104, bytes.Length);
            // Protocol version 7, exercise 1, the PDU type, then 4 as the protocol family for
            // radio communications.
            Assert.Equal(new byte[] { 7, 1, (byte)PDUType.TransmitterPDU, 4 }, bytes.Take(4));
            Assert.Equal(new byte[] { 0, 104, 0x25 }, bytes.Skip(8).Take(3)); // length, then status: difference, virtual, attached
            // The offset skips the 12-byte header, 8 bytes of radio reference ID and radio number,
            // and the 2 bytes of entity kind and domain; the country follows as 0x0104 = 260.
            Assert.Equal(new byte[] { 1, 4 }, bytes.Skip(12 + 8 + 2).Take(2)); // Russia, 260
            // A 64-bit big-endian frequency at byte 72: 0x0EF5F4C0 = 251,000,000.
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0x0E, 0xF5, 0xF4, 0xC0 }, bytes.Skip(72).Take(8)); // 251 MHz
            var transmitterCopy = new TransmitterPdu();
            transmitterCopy.Deserialize(new DISstreamReader(bytes));
            var copyWriter = new DISstreamWriter();
            transmitterCopy.Serialize(copyWriter);
            // Reading the bytes back and writing them again must reproduce every byte.
            Assert.Equal(bytes, copyWriter.ToArray());

            writer = new DISstreamWriter();
            Signal(Audio(160)).Serialize(writer);
            bytes = writer.ToArray();

            Assert.Equal((byte)PDUType.SignalPDU, bytes[2]);
            // 192 = 12 header bytes + 20 bytes of Signal fields + 160 audio bytes.
            Assert.Equal(new byte[] { 0, 12 + 20 + 160 }, bytes.Skip(8).Take(2));
            // encoding class 0 with type 100, TDL type 0, 8000 Hz, 1280 bits, 80 samples
            Assert.Equal(new byte[] { 0, 100, 0, 0, 0, 0, 0x1F, 0x40, 0x05, 0x00, 0, 80 }, bytes.Skip(20).Take(12));
            // The audio, rate and encoding survive a read-back: 160 bytes were declared as 1280
            // bits (0x0500) and 80 samples.
            var signalCopy = new SignalPDU();
            signalCopy.Deserialize(new DISstreamReader(bytes));
            Assert.Equal(Audio(160), signalCopy.Data);
            Assert.Equal(8000u, signalCopy.SampleRate);
            Assert.Equal(EncodingType.SIXTEEN_bitLinearPCM2sComplement_LittleEndian, signalCopy.EncodingScheme.EncodingType);
        }
    }
}
