/*
 * Base of the DCS export messages. serialize and deserialize handle an 8-byte header, the message
 * type and the version as two Int32 values. They then leave the writer or reader open and
 * positioned, so an override can append or read its own fields in the same stream.
 */
using System;
using System.IO;

using ATC4DCS_Common;

namespace ATC4DCS_DCSdataReceiver
{
    public class DCSdataExport
    {
        public DCSexportDataType MessageType { get; set; }
        public int MessageVersion { get; set; }

		protected MemoryStream _memoryStream = new MemoryStream();
		protected BinaryReader _reader = new BinaryReader(new MemoryStream());
		protected BinaryWriter _writer = new BinaryWriter(new MemoryStream());

		public virtual byte[] serialize()
		{
			_memoryStream = new MemoryStream();
			_writer = new BinaryWriter(_memoryStream);

			// write this class's data .....
			_writer.Write((int)MessageType);
			_writer.Write(MessageVersion);

			// Only an exact base instance closes here; derived overrides keep writing after this
			// returns.
			if (GetType() == typeof(DCSdataExport))
			{
				_writer.Close();
				_memoryStream.Close();
			}

			return _memoryStream.ToArray();
		}

		public virtual bool deserialize(byte[] bytes)
		{
			try
			{
				_memoryStream = new MemoryStream(bytes);
				_reader = new BinaryReader(_memoryStream);

				// read our data .................
				MessageType = (DCSexportDataType)_reader.ReadInt32();
				MessageVersion = _reader.ReadInt32();

				if (GetType() == typeof(DCSdataExport))
				{
					_reader.Close();
					_memoryStream.Close();
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
	}
}
