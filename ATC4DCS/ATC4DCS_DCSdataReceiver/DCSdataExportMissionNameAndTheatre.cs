using ATC4DCS_Common;
using System;

namespace ATC4DCS_DCSdataReceiver
{
	/// <summary>
	/// Mission name and theatre, written as two length-prefixed strings.
	/// </summary>
	public class DCSdataExportMissionNameAndTheatre : DCSdataExport
	{
        public string MissionName { get; set; } = string.Empty;
        public string Theatre { get; set; } = string.Empty;

        public DCSdataExportMissionNameAndTheatre() : base()
		{
			MessageType = DCSexportDataType.MissionNameAndTheatre;
			MessageVersion = 1;
		}

		/// <summary>
		/// A null MissionName or Theatre makes BinaryWriter.Write throw, so both start as empty
		/// strings.
		/// </summary>
		public override byte[] serialize()
		{
			base.serialize();

			//write values
			_writer.Write(MissionName);
            _writer.Write(Theatre);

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
				MissionName = _reader.ReadString();
				Theatre = _reader.ReadString();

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
