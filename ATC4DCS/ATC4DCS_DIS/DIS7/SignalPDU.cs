/*
 * Models a signal PDU that carries a radio's data after the shared header. The SampleRate,
 * DataLength and Samples setters depend on EncodingScheme.EncodingClass, so the scheme must be set
 * before them, an order Deserialize keeps. getRadioIdentifier builds the same key TransmitterPdu
 * does, so signals can be matched to a transmitter.
 */
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_DIS.DIS7
{
    public class SignalPDU : PDU
    {
        private uint _sampleRate;
        private ushort _dataLength;
        private ushort _samples;
        private byte[] _data;

        public SignalPDU()
        {
            Header = new PDUHeader();
            EncodingScheme = new EncodingScheme();
            // Setting the type here also stamps it into the header's status record.
            Header.PduType = PDUType.SignalPDU;
        }

        public RadioReferenceID RadioReferenceID { get; set; } = new RadioReferenceID();

        public ushort RadioNumber { get; set; }

        public EncodingScheme EncodingScheme { get; set; } = new EncodingScheme();

        public TDLType TDLType { get; set; }

        public UInt32 SampleRate
        {
            get { return _sampleRate; }
            set {
                // A database-index encoding forces the sample rate to zero whatever is assigned.
                if (this.EncodingScheme.EncodingClass.Equals(EncodingClass.Databaseindex))
                {
                    _sampleRate = 0;
                }
                else
                {
                    _sampleRate = value;
                }
            }
        }
        public UInt16 DataLength
        {
            get { return _dataLength; }
            set
            {
                if (this.EncodingScheme.EncodingClass.Equals(EncodingClass.Databaseindex))
                {
                    // A database-index encoding forces 96, which Deserialize turns into 12 data
                    // bytes.
                    _dataLength = 96;
                }
                else
                {
                    _dataLength = value;
                }
            }
        }
        public UInt16 Samples
        {
            get { return _samples; }
            set
            {
                // Only encoded audio keeps a sample count; every other class stores zero.
                if (this.EncodingScheme.EncodingClass.Equals(EncodingClass.Encodedaudio))
                {
                    _samples = value;
                }
                else
                {
                    _samples = 0;
                }
            }
        }
        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public override void Serialize(DISstreamWriter writer)
        {
            // The body goes to its own writer first so its size is known before the header. Its
            // fixed part is 20 bytes, so 32 data bytes give Length = 12 + 20 + 32 = 64. Data must
            // be set, since writing a null array makes BinaryWriter throw.
            DISstreamWriter bodyWriter = new DISstreamWriter();
            this.RadioReferenceID.Serialize(bodyWriter);
            bodyWriter.Write(RadioNumber);
            this.EncodingScheme.Serialize(bodyWriter);
            bodyWriter.Write((ushort)TDLType);
            bodyWriter.Write(SampleRate);
            bodyWriter.Write(DataLength);
            bodyWriter.Write(Samples);
            bodyWriter.Write(Data);
            
            this.Header.Length = (ushort)(Header.GetLength() + bodyWriter.Position);
            Header.Serialize(writer);
            writer.Write(bodyWriter.ToArray());
        }

        public override void Deserialize(DISstreamReader reader)
        {
            // At position 0 the header is read here; otherwise the reader is taken to be past it
            // and the current Header is kept.
            if (reader.Position == 0)
            {
                Header = new PDUHeader();
                Header.Deserialize(reader);
            }
            this.RadioReferenceID = new RadioReferenceID();
            this.RadioReferenceID.Deserialize(reader);
            this.RadioNumber = reader.ReadUInt16();
            this.EncodingScheme = new EncodingScheme();
            this.EncodingScheme.Deserialize(reader);
            this.TDLType = (TDLType)reader.ReadUInt16();
            this.SampleRate = reader.ReadUInt32();
            this.DataLength = reader.ReadUInt16();
            this.Samples = reader.ReadUInt16();
            // DataLength is divided by 8 with integer division to get the byte count: 256 gives 32
            // bytes, 100 gives 12; near the buffer's end fewer bytes may come back.
            this.Data = reader.ReadBytes(DataLength / 8);
        }

        public RadioIdentifier getRadioIdentifier()
        {
            return new RadioIdentifier {
                SiteNumber = this.RadioReferenceID.SiteNumber,
                ApplicationNumber = this.RadioReferenceID.ApplicationNumber,
                ReferenceNumber = this.RadioReferenceID.ReferenceNumber,
                RadioNumber = this.RadioNumber
            };
        }
    }
}
