/*
 * Carries a Mode A identification code after the common header, written as a uint and read back as
 * an Int32 cast to uint. The setter accepts only values whose four decimal digits are each 0 to 7.
 */
using ATC4DCS_Common;
using System;

namespace ATC4DCS_DCSdataReceiver
{
	public class DCSdataExport_IFF_ModeA : DCSdataExport
	{
		protected uint _identification;
		public uint Identification
		{
			get { return this._identification; }
			set
			{
				// For 1234 the digits are 1, 2, 3, 4 and the value is kept; 5678 yields 5, 6, 7, 8
				// and throws, as does anything from 8000 up, since id1 exceeds 7.
				uint id1 = value / 1000;
				uint id2 = (value - ((value / 1000) * 1000)) / 100;					// 6 if value 5678
				uint id3 = (value - id1 * 1000 - id2 * 100) / 10;					// 7
				uint id4 = value - id1 * 1000 - id2 * 100 - id3 * 10;

				if (id1 > 7 || id2 > 7 || id3 > 7 || id4 > 7)
				{
					throw new Exception("Identication must be a 4-digit octal, with values 0 - 7 ");
				}
				else
				{
					this._identification = value;
				}
			}
		}
		public DCSdataExport_IFF_ModeA() : base()
		{
			MessageType = DCSexportDataType.IFF_MODE_A;
			MessageVersion = 1;
		}

		public override byte[] serialize()
		{
			base.serialize();

			//write values
			_writer.Write(Identification);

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
				Identification = (uint)_reader.ReadInt32();

				//finalize, IF DONE AT BASE CLASS
				if (GetType() == typeof(DCSdataExport))
				{
					_reader.Close();
					_memoryStream.Close();
				}
			}
			catch (Exception)
			{
				// A rejected code reaches this point through the setter's exception, so
				// deserialize returns false.
				return false;
			}
			return true;
		}
	}
}
