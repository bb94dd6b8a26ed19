/*
 * Carries mission weather after the common header. serialize writes the properties as they stand,
 * in the fixed order below. deserialize reads the same order and converts several values on the
 * way in, so a value that is written and read back can come back changed.
 */
using ATC4DCS_GeoTools;
using System;

namespace ATC4DCS_DCSdataReceiver
{
	public class DCSdataExportMissionWeather : DCSdataExport
	{
        public double Temperature { get; set; }
        public double QNH { get; set; }
        public double WindDirectionAtGround { get; set; }
        public double WindSpeedAtGround { get; set; }
		/// <summary>
		/// These defaults are what serialize writes when nothing else has been set.
		/// </summary>
		public bool FogEnabled { get; set; } = false;
        public double FogVisibility { get; set; } = 100.0;
        public double FogThickness { get; set; } = 100.0;
        public bool DustEnabled { get; set; } = false;
        public double DustDensity { get; set; } = 100.0;
        public string CloudPreset { get; set; } = "";
        public int CloudBase { get; set; } = 100;
        public int Visibility { get; set; } = 100;

        public DCSdataExportMissionWeather() : base()
		{
			MessageType = DCSexportDataType.MissionWeather;
			MessageVersion = 1;
		}

		public override byte[] serialize()
		{
			base.serialize();

			//write values
			_writer.Write(Temperature);
            _writer.Write(QNH);
            _writer.Write(WindDirectionAtGround);
            _writer.Write(WindSpeedAtGround);
            // Booleans travel as Int32 1 or 0; on read, only exactly 1 counts as true.
            _writer.Write(FogEnabled ? 1 : 0);
            _writer.Write(FogVisibility);
            _writer.Write(FogThickness);
            _writer.Write(DustEnabled ? 1 : 0);
            _writer.Write(DustDensity);
            // CloudPreset must not be null when serializing, since BinaryWriter rejects a null
            // string; its default is empty.
            _writer.Write(CloudPreset);
            _writer.Write(CloudBase);
            _writer.Write(Visibility);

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
				Temperature = _reader.ReadDouble();
                // The pressure is scaled by 0.03937 per unit, so 760 becomes 29.92.
                QNH = mmHgToInchesHg(_reader.ReadDouble());
                WindDirectionAtGround = _reader.ReadDouble();
				// The factor 1.94 turns a read value of 10 into 19.4.
				WindSpeedAtGround = _reader.ReadDouble() * 1.94f; //<== convert to knots
				FogEnabled = (_reader.ReadInt32() == 1);
				FogVisibility = GeoTools.ConvertMetersToFeet(_reader.ReadDouble());
                FogThickness = GeoTools.ConvertMetersToFeet(_reader.ReadDouble());
                DustEnabled = (_reader.ReadInt32() == 1);
                DustDensity = GeoTools.ConvertMetersToFeet(_reader.ReadDouble());
                CloudPreset = _reader.ReadString();
				// The value is read as an Int32, passed through GeoTools.ConvertMetersToFeet as a
				// number, and truncated back to int, dropping any fraction.
				CloudBase = (int)GeoTools.ConvertMetersToFeet(_reader.ReadInt32());
                // Visibility is stored as read, with no conversion.
                Visibility = _reader.ReadInt32();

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

		private double MBarToInches(double millibars)
		{
			return (millibars / 33.8639);
		}

		private double mmHgToInchesHg(double mmHg)
		{
			return mmHg * 0.03937;
		}

	}
}
