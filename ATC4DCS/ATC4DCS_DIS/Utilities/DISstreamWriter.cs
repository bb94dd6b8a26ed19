/*
 * Collects DIS fields into a growing MemoryStream. On little-endian hosts each multi-byte value is
 * turned into bytes, reversed and written, so the output is big-endian to match DISstreamReader;
 * single bytes and byte arrays go out unchanged. Position gives the bytes written so far, which
 * PDUs use to compute Header.Length before copying the body out with ToArray.
 */
using ATC4DCS_DIS;

namespace ATC4DCS_DIS.Utilities
{
    public class DISstreamWriter
    {
        MemoryStream _memoryStream;
        BinaryWriter _writer;

        public DISstreamWriter()
        {
            _memoryStream = new MemoryStream();
            _writer = new BinaryWriter(_memoryStream);
        }

        /// <summary>
        /// Array bytes are written in array order with no swapping and no length prefix.
        /// </summary>
        public void Write(byte[] bytes)
        {
            _writer.Write(bytes);
        }

        public void Write(UInt16 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                // Example: 258 gives 0x02 0x01 from BitConverter, reversed to 0x01 0x02.
                var _buffer = BitConverter.GetBytes(value);
                Array.Reverse(_buffer);
                _writer.Write(_buffer);
            }
            else
                _writer.Write(value);
        }

        public void Write(UInt32 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                var _buffer = BitConverter.GetBytes(value);
                Array.Reverse(_buffer);
                _writer.Write(_buffer);
            }
            else
                _writer.Write(value);
        }

        public void Write(ulong value)
        {
            if (BitConverter.IsLittleEndian)
            {
                var _buffer = BitConverter.GetBytes(value);
                Array.Reverse(_buffer);
                _writer.Write(_buffer);
            }
            else
                _writer.Write(value);
        }

        public void Write(float value)
        {
            if (BitConverter.IsLittleEndian)
            {
                var _buffer = BitConverter.GetBytes(value);
                Array.Reverse(_buffer);
                _writer.Write(_buffer);
            }
            else
                _writer.Write(value);
        }

        public void Write(double value)
        {
            if (BitConverter.IsLittleEndian)
            {
                var _buffer = BitConverter.GetBytes(value);
                Array.Reverse(_buffer);
                _writer.Write(_buffer);
            }
            else
                _writer.Write(value);
        }

        public void Write(byte value)
        {
            _writer.Write(value);
        }

        public byte[] ToArray()
        {
            // Flushing first moves anything BinaryWriter still holds into the stream; ToArray then
            // copies the whole stream regardless of position.
            _writer.Flush();
            return _memoryStream.ToArray();
        }

        public Int64 Position { get { return _memoryStream.Position; } }
    }
}
