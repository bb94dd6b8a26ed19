using ATC4DCS_Common;
using System;

namespace ATC4DCS_DCSdataReceiver
{
	/// <summary>
	/// Free text sent after the header.
	/// </summary>
	public class DCSdataExportTextMessage : DCSdataExport
	{
		public DCSdataExportTextMessage(): base()
		{
			MessageType = DCSexportDataType.TextMessage;
			MessageVersion = 1;
		}

		public String Message { get; set; }

		public override byte[] serialize()
		{
			base.serialize();

			// Message has no default, so it must be set before serialize; a null value makes the
			// write throw.
			_writer.Write(Message);

			//finalize, if not at derived class
			if (GetType() == typeof(DCSdataExport))
			{
				_writer.Close();
				_memoryStream.Close();
			}

			return _memoryStream.ToArray();
		}

		public override bool deserialize(byte[] bytes)
		{
			try
			{
				//read base class data from stream
				base.deserialize(bytes);

				//read values
				Message = _reader.ReadString();

				//finalize, IF DONE AT BASE CLASS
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
