namespace ATC4DCS_DCSdataReceiver
{
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Wire layout: Int32 payload length, Int32 message type, then the payload bytes, little-endian
    /// as BinaryWriter writes them.
    /// </summary>
    public class DCSexportDataContainer
    {
        /// <summary>
        /// Two Int32 header fields of four bytes each.
        /// </summary>
        public const int containerHeaderSize = 8;

        private int _size = 0;        
        private byte[]? _payload;

        /// <summary>
        /// Create a new instance of this class
        /// </summary>
        public DCSexportDataContainer()
        { 
            
        }

        /// <summary>
        /// Createa a new instance of this class
        /// </summary>
        /// <param name="data">The export data to wrap</param>
        public DCSexportDataContainer(DCSdataExport data)
        {
            MessageType = data.MessageType;
            // Going through the setter also sets Size from the serialized length.
            Payload = data.serialize();
        }

        /// <summary>
        /// Get the size of the payload in bytes
        /// </summary>
        public int Size
        {
            // Counts payload bytes only, not the 8-byte header.
            get { return _size; }            
        }

        public DCSexportDataType MessageType 
        {
            get;
            set;                    
        }

        public byte[] Payload
        {
            get 
            {
                return _payload;
            }

            set
            {
                _payload = value;
                // Size is kept in step with the payload here, so set the payload through this
                // property.
                _size = _payload.Length;
            }
        }

        /// <summary>
        /// Serialize this instance into a byte array
        /// </summary>
        /// <returns>The serialized byte array</returns>
        public byte[] serialize()
        { 
            // Create a new outgoing MemoryStream
            MemoryStream stream = new MemoryStream();

            // Create a new binary writer for the memory stream
            BinaryWriter binaryWriter = new BinaryWriter(stream);
            
            // Write the header
            binaryWriter.Write(_size);            
            // Written as the enum's int value, so DCSexportDataType numbers are part of the
            // format.
            binaryWriter.Write((int)MessageType);            
            
            // Write the payload
            binaryWriter.Write(_payload);

            // A 5-byte payload yields 13 bytes: 8 header bytes plus the payload.
            return stream.ToArray();
        }

        /// <summary>
        /// Deserialize a container. 
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns>Returns true if deserialization was succesfull and returns false if not all bytes were present</returns>
        public bool deserialize(byte[] bytes)
        {
            // Return false if not even the header has been received
            if (bytes.Length < containerHeaderSize)
                return false;

            // Create a binary reader on top of the byte array
            BinaryReader reader = new BinaryReader(new MemoryStream(bytes));

            // Read the container size
            _size = reader.ReadInt32();

            // A negative size can never describe a valid container
            if (_size < 0)
                throw new InvalidDataException(string.Format("Invalid container size {0}.", _size));

            // Return false if we don't have enough bytes in the array to decode the container
            if (bytes.Length < (long)_size + containerHeaderSize)
                return false;

            // Read the MessageType
            this.MessageType = (DCSexportDataType)reader.ReadInt32();
            
            // Read the rest of the payload
            _payload = reader.ReadBytes(_size);
            
            // Return true to signal succesful deserialization
            return true;
        }
    }
}
