/*
 * Sends a list of radio settings after the common header, but only each entry's Frequency is
 * written: an Int32 count, then one value per entry, which is read back as a double into a new
 * DCSRadioSettings.
 */
using ATC4DCS_Common;
using System;
using System.Collections.Generic;

namespace ATC4DCS_DCSdataReceiver
{
	public class DCSdataExportRadioSettings : DCSdataExport
	{
		public List<DCSRadioSettings> RadioSettingsList { get; set; }

		public DCSdataExportRadioSettings(): base()
		{
			RadioSettingsList = new List<DCSRadioSettings>();
			MessageType = DCSexportDataType.RADIO_SETTINGS;
			MessageVersion = 1;
		}

		public override byte[] serialize()
		{
			//serialize this class's data
			base.serialize();

			//write list, if any
			_writer.Write(RadioSettingsList.Count);
			// The read side expects 8 bytes per entry, so three entries make 8 header + 4 count +
			// 24 = 36 bytes.
			for (int i = 0; i < RadioSettingsList.Count; i++)
			{
				DCSRadioSettings RadioSetting = RadioSettingsList[i];
				_writer.Write(RadioSetting.Frequency);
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
				//read base class data from stream
				base.deserialize(bytes);

				int listCount = _reader.ReadInt32();
				// A count of zero or below reads no entries; entries that are read are appended to
				// any already in the list.
				for (int i = 0; i < listCount; i++)
				{
					DCSRadioSettings RadioSetting = new DCSRadioSettings();
					RadioSetting.Frequency = _reader.ReadDouble();
					RadioSettingsList.Add(RadioSetting);
				}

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
