using ATC4DCS_Common;
using System;

namespace ATC4DCS_DCSdataReceiver
{
	/// <summary>
	/// Mode C adds the altitude after the Mode A fields, so the layout is header, code, altitude.
	/// </summary>
	public class DCSdataExport_IFF_ModeC : DCSdataExport_IFF_ModeA
	{
		public int Altitude { get; set; }

		public DCSdataExport_IFF_ModeC() : base()
		{
			MessageType = DCSexportDataType.IFF_MODE_C;
			MessageVersion = 1;
		}

		public override byte[] serialize()
		{
			// The base call writes the header and the identification before the altitude is
			// appended.
			base.serialize();

			//write values
			_writer.Write(Altitude);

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
			bool modeAread;
			try
			{
				//read base class data from stream; a code with a digit above seven fails there, but
				//the altitude after it is still read and the failure returned
				modeAread = base.deserialize(bytes);

				//read values
				Altitude = _reader.ReadInt32();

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
			return modeAread;
		}
	}
}
