/*
 * Serializes a map of integer keys to double values after the common header, as an Int32 count
 * followed by one Int32 key and one double per entry.
 */
using ATC4DCS_Common;
using System;
using System.Collections.Generic;

namespace ATC4DCS_DCSdataReceiver
{
	public class DCSdataExportCockpitControls : DCSdataExport
	{
		public Dictionary<int, double> CockpitData;

		public DCSdataExportCockpitControls() : base()
		{
			MessageType = DCSexportDataType.COCKPIT_CONTROLS;
			MessageVersion = 1;
			CockpitData = new Dictionary<int, double>();
		}

		public override byte[] serialize()
		{
			base.serialize();

            //write list, if any
            _writer.Write(CockpitData.Count);
            // Each entry takes 12 bytes, so two entries give 8 header + 4 count + 24 = 36 bytes in
            // all.
            foreach (KeyValuePair<int, double> pair in CockpitData)
            {
				_writer.Write(pair.Key);
				_writer.Write(pair.Value);
            }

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
				base.deserialize(bytes);

				//read list, if any
				int listCount = _reader.ReadInt32();
				for (int i = 0; i < listCount; i++)
				{
					// Entries are added to whatever CockpitData already holds; a key already
					// present makes Add throw, so deserialize returns false.
					CockpitData.Add(_reader.ReadInt32(), _reader.ReadDouble());
				}

				//finalize, if not at derived class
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
