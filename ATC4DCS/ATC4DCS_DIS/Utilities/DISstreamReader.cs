/*
 * Reads DIS fields one after another from a byte array held in a MemoryStream. On little-endian
 * hosts each multi-byte read takes the raw bytes, reverses them and converts, so the buffer is
 * read big-endian. Position reports how many bytes have been consumed, which PDU classes use to
 * decide whether the header still needs reading.
 */
using ATC4DCS_DIS;

namespace ATC4DCS_DIS.Utilities
{
    public class DISstreamReader
    {
        MemoryStream _memoryStream;
        BinaryReader _reader;

        public DISstreamReader(byte[] inputBuffer)
        {
            _memoryStream = new MemoryStream(inputBuffer);
            _reader = new BinaryReader(_memoryStream);
        }

        public byte ReadByte()
        {
            return _reader.ReadByte();
        }

        public byte[] ReadBytes(int count)
        {
            // BinaryReader.ReadBytes returns a shorter array near the end of the stream instead of
            // throwing.
            return _reader.ReadBytes(count);
        }

        public UInt16 ReadUInt16()
        {
            if (BitConverter.IsLittleEndian)
            {
                // Example: bytes 0x01 0x02 reverse to 0x02 0x01, which a little-endian conversion
                // reads as 258. Too few bytes left makes the conversion throw.
                byte[] _buffer = _reader.ReadBytes(2);
                Array.Reverse(_buffer);
                return BitConverter.ToUInt16(_buffer, 0);
            }
            return _reader.ReadUInt16();
        }

        public UInt32 ReadUInt32()
        {
            if (BitConverter.IsLittleEndian)
            {
                byte[] _buffer = _reader.ReadBytes(4);
                Array.Reverse(_buffer);
                return BitConverter.ToUInt32(_buffer, 0);
            }
            return _reader.ReadUInt32();
        }

        public UInt64 ReadUInt64()
        {
            if (BitConverter.IsLittleEndian)
            {
                byte[] _buffer = _reader.ReadBytes(8);
                Array.Reverse(_buffer);
                return BitConverter.ToUInt64(_buffer, 0);
            }
            return _reader.ReadUInt64();
        }

        public float ReadFloat()
        {
            if (BitConverter.IsLittleEndian)
            {
                // The four raw IEEE 754 bytes are reversed before the bits are reinterpreted as a
                // float.
                byte[] _buffer = _reader.ReadBytes(4);
                Array.Reverse(_buffer);
                return BitConverter.ToSingle(_buffer, 0);
            }
            return _reader.ReadSingle();
        }

        public double ReadDouble()
        {
            if (BitConverter.IsLittleEndian)
            {
                byte[] _buffer = _reader.ReadBytes(8);
                Array.Reverse(_buffer);
                return BitConverter.ToDouble(_buffer, 0);
            }
            return _reader.ReadDouble();
        }

        public Int64 Position { get { return _memoryStream.Position; } }
    }
}
