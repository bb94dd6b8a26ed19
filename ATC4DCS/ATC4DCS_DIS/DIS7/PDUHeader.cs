/*
 * Models the 12-byte header that starts each PDU and moves it to and from a DIS stream. The
 * PduType setter also copies the type into PDUstatus, because the status byte's bit layout depends
 * on it, and Serialize and Deserialize copy it again just before the status byte is handled.
 * Deserialize logs and returns false if any read throws, leaving the fields read so far in place.
 */
using ATC4DCS_DIS.Utilities;
using ATC4DCS_Common;

namespace ATC4DCS_DIS.DIS7
{
    public class PDUHeader
    {
        private PDUType _PDUType;

        public PDUHeader() { }
        public byte ProtocolVersion { get; set; }
        public byte ExerciseID { get; set; }

        public PDUType PduType
        {
            get
            {
                return _PDUType;
            }
            set
            {
                _PDUType = value;
                PDUstatus.PDUType = value;
            }
        }

        public ProtocolFamily ProtocolFamily { get; set; }

        public UInt32 Timestamp { get; set; }

        /// <summary>
        /// SignalPDU and TransmitterPdu overwrite this in Serialize with 12 plus their body size in
        /// bytes, so the default only stands until then.
        /// </summary>
        public UInt16 Length { get; set; } = 96;

        public PDUstatus PDUstatus { get; set; } = new PDUstatus();

        public byte Padding { get; set; }

        /// <summary>
        /// Returns the fixed count of bytes Serialize writes: four single bytes, a 4-byte
        /// timestamp, a 2-byte length, the status byte and the padding byte.
        /// </summary>
        public UInt16 GetLength()
        {
            return 12;
        }

        public void Serialize(DISstreamWriter writer)
        {
            writer.Write(this.ProtocolVersion);
            writer.Write(this.ExerciseID);
            writer.Write((Byte)this.PduType);
            writer.Write((Byte)this.ProtocolFamily);
            writer.Write(this.Timestamp);
            writer.Write(this.Length);
            PDUstatus.PDUType = _PDUType;
            PDUstatus.serialize(writer);
            writer.Write(this.Padding);
        }

        /// <summary>
        /// Renders a byte as bit positions 7 down to 0 above its bits; for 5 it returns a newline,
        /// 76543210, a newline, then 00000101.
        /// </summary>
        public static String PrintByteBits(byte value)
        {
            string bitsString = "\n";
            string bitsValues = "";
            for (int i = 7; i >= 0; i--)
            {
                bitsString += i;
                var bitValue = ((value >> i) & 1);
                bitsValues += bitValue;
            }
            return bitsString + "\n" + bitsValues;
        }

        public bool Deserialize(DISstreamReader reader)
        {
            try
            {
                this.ProtocolVersion = reader.ReadByte();
                this.ExerciseID = reader.ReadByte();
                // The type is read before the status byte so the status decode below uses this
                // PDU's layout.
                this.PduType = (PDUType)reader.ReadByte();
                this.ProtocolFamily = (ProtocolFamily)reader.ReadByte();
                this.Timestamp = reader.ReadUInt32();
                this.Length = reader.ReadUInt16();
                PDUstatus.PDUType = _PDUType;
                PDUstatus.deserialize(reader);
                this.Padding = reader.ReadByte();
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Deserialization of received data into a valid PDU Header and payload failed: " + ex.Message);
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            return string.Format("ProtocolVersion: {0}\nExercise ID: {1}\nPDU type: {2}\nProtocol Family: {3}\nTimestamp: {4}\nLength: {5}\nPDUstatus: {6}",
                this.ProtocolVersion,
                this.ExerciseID,
                this.PduType,
                this.ProtocolFamily,
                this.Timestamp,
                this.Length,
                this.PDUstatus.ToString());
        }
    }
}
