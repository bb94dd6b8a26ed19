/*
 * Models a transmitter PDU describing a radio's identity, type, state, antenna, frequency, power,
 * modulation and crypto settings, and moves it to and from a DIS stream after the shared header.
 * Serialize builds the body in a separate writer to learn its size, then fills in Header.Length
 * and writes header and body; Deserialize reads the header only when the reader is at its start.
 * With two-byte CryptoKey, padding2 and SpreadSpectrum arrays the body is 92 bytes, so Length
 * comes to 104.
 */
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_DIS.DIS7
{
    public class TransmitterPdu : PDU
    {
        /// <summary>
        /// Replaces the objects the property initializers made with fresh ones and marks the
        /// header, and through it the status record, as a transmitter PDU.
        /// </summary>
        public TransmitterPdu()
        {
            RadioReferenceID = new RadioReferenceID();
            RadioType = new RadioType();
            AntennaLocation = new AntennaLocation();
            RelativeAntennaLocation = new VectorRecord();
            ModulationType = new ModulationType();
            CryptoKey = new byte[2];
            padding2 = new byte[2];
            Header.PduType = PDUType.TransmitterPDU;
        }

        public RadioReferenceID RadioReferenceID { get; set; } = new RadioReferenceID();

        public ushort RadioNumber { get; set; }

        public RadioType RadioType { get; set; } = new RadioType();

        public TransmitState TransmitState { get; set; }

        public InputSource InputSource { get; set; }

        public UInt16 NumberOfVariableTransmitterParameterRecords { get; set; }

        public AntennaLocation AntennaLocation { get; set; } = new AntennaLocation();

        public VectorRecord RelativeAntennaLocation { get; set; } = new VectorRecord();

        public AntennaPatternType AntennaPatternType { get; set; }

        public UInt16 AntennaPatternLength { get; set; }

        /// <summary>
        /// Carried as an unsigned 64-bit integer, eight big-endian bytes on the wire.
        /// </summary>
        public UInt64 Frequency { get; set; }

        public float TransmitFrequencyBandwidth { get; set; }

        public float Power { get; set; }

        public ModulationType ModulationType { get; set; } = new ModulationType();

        public CryptoSystem CryptoSystem { get; set; }

        /// <summary>
        /// CryptoKey and padding2 are written as raw arrays without byte swapping, so each must
        /// hold two bytes to match the fixed two-byte reads.
        /// </summary>
        public byte[] CryptoKey { get; set; } = new byte[2];

        public byte LengthOfModulationParameters { get; set; }

        public byte padding1 { get; set; }

        public byte[] padding2 { get; set; } = new byte[2];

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
            // RadioType is filled in place rather than replaced, unlike the other nested records,
            // so a caller holding that object sees the new values.
            this.RadioType.Deserialize(reader);
            this.TransmitState = (TransmitState)reader.ReadByte();
            this.InputSource = (InputSource)reader.ReadByte();
            this.NumberOfVariableTransmitterParameterRecords = reader.ReadUInt16();
            this.AntennaLocation = new AntennaLocation();
            this.AntennaLocation.Deserialize(reader);
            this.RelativeAntennaLocation = new VectorRecord();
            this.RelativeAntennaLocation.Deserialize(reader);
            this.AntennaPatternType = (AntennaPatternType)reader.ReadUInt16();
            this.AntennaPatternLength = reader.ReadUInt16();
            // Multi-byte numbers come through DISstreamReader, which turns the big-endian wire
            // bytes into host values.
            this.Frequency = reader.ReadUInt64();
            this.TransmitFrequencyBandwidth = reader.ReadFloat();
            this.Power = reader.ReadFloat();
            this.ModulationType = new ModulationType();
            this.ModulationType.Deserialize(reader);
            this.CryptoSystem = (CryptoSystem)reader.ReadUInt16();
            this.CryptoKey = reader.ReadBytes(2);
            this.LengthOfModulationParameters = reader.ReadByte();
            this.padding1 = reader.ReadByte();
            this.padding2 = reader.ReadBytes(2);

            //Deserialize Modulation Parameters
            for (int i = 0; i < LengthOfModulationParameters; i++)
            {
            }

            //Deserialize Antenna Pattern
            for (int i = 0; i < AntennaPatternLength; i++)
            {
            }

            //Deserialize Variable transmitter records
            for (int i = 0; i < NumberOfVariableTransmitterParameterRecords; i++)
            {
            }
        }

        public override void Serialize(DISstreamWriter writer)
        {
            // Field order here mirrors Deserialize exactly; moving, adding or dropping one write
            // shifts every later field for the reader.
            DISstreamWriter pduBodyWriter = new DISstreamWriter();
            this.RadioReferenceID.Serialize(pduBodyWriter);
            pduBodyWriter.Write(RadioNumber);
            this.RadioType.Serialize(pduBodyWriter);
            pduBodyWriter.Write((byte)this.TransmitState);
            pduBodyWriter.Write((byte)this.InputSource);
            pduBodyWriter.Write(this.NumberOfVariableTransmitterParameterRecords);
            // The antenna location takes 24 bytes as three doubles and the relative location 12 as
            // three floats.
            this.AntennaLocation.Serialize(pduBodyWriter);
            this.RelativeAntennaLocation.Serialize(pduBodyWriter);
            pduBodyWriter.Write((ushort)this.AntennaPatternType);
            pduBodyWriter.Write(this.AntennaPatternLength);
            pduBodyWriter.Write(this.Frequency);
            pduBodyWriter.Write(this.TransmitFrequencyBandwidth);
            pduBodyWriter.Write(this.Power);
            this.ModulationType.Serialize(pduBodyWriter);
            pduBodyWriter.Write((ushort)this.CryptoSystem);
            pduBodyWriter.Write(CryptoKey);
            pduBodyWriter.Write(this.LengthOfModulationParameters);
            pduBodyWriter.Write(this.padding1);
            pduBodyWriter.Write(this.padding2);

            //Serialize Modulation Parameters
            for (int i = 0; i < LengthOfModulationParameters; i++)
            {
            }

            //Serialize Antenna Pattern
            for(int i = 0; i < AntennaPatternLength; i++)
            {
            }

            //Serialize Variable transmitter records
            for (int i = 0; i < NumberOfVariableTransmitterParameterRecords; i++)
            {
            }

            // Position equals the bytes written, since the body writer only appends; 12 header
            // bytes plus a 92-byte body give 104.
            this.Header.Length = (ushort)(Header.GetLength() + pduBodyWriter.Position);
            Header.Serialize(writer);
            writer.Write(pduBodyWriter.ToArray());
        }

        /// <summary>
        /// Builds the same four-part key as SignalPDU.getRadioIdentifier, so a transmitter and its
        /// signals compare equal through RadioIdentifier.Equals.
        /// </summary>
        public RadioIdentifier getRadioIdentifier()
        {
            return new RadioIdentifier
            {
                SiteNumber = this.RadioReferenceID.SiteNumber,
                ApplicationNumber = this.RadioReferenceID.ApplicationNumber,
                ReferenceNumber = this.RadioReferenceID.ReferenceNumber,
                RadioNumber = this.RadioNumber
            };
        }
    }
}
