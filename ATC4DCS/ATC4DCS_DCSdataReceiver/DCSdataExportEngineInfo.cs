using ATC4DCS_Common;
using System;

namespace ATC4DCS_DCSdataReceiver
{
	/// <summary>
	/// Left and right engine RPM, written as two doubles after the header.
	/// </summary>
	public class DCSdataExportEngineInfo : DCSdataExport
	{
		public double RPMleftEngine { get; set; }
		public double RPMrightEngine { get; set; }

		public DCSdataExportEngineInfo() : base()
		{
			MessageType = DCSexportDataType.EngineInfo;
			MessageVersion = 1;
		}

		public override byte[] serialize()
		{
			base.serialize();

			//write values
			_writer.Write(RPMleftEngine);
			_writer.Write(RPMrightEngine);

			//finalize, if not at derived class
			if (GetType() == typeof(DCSdataExport))
			{
				_writer.Close();
				_memoryStream.Close();
			}

			return _memoryStream.ToArray();
		}

		/// <summary>
		/// The two values are read back in write order, left then right; swapping either side swaps
		/// the engines.
		/// </summary>
		public override bool deserialize(byte[] bytes)
		{
			try
			{
				//read base class data from stream
				base.deserialize(bytes);

				//read values
				RPMleftEngine = _reader.ReadDouble();
				RPMrightEngine = _reader.ReadDouble();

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
