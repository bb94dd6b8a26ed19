/*
 * Extends the Mode C message with a player id, callsign, position, heading and type designator.
 * These follow the header, the Mode A code and the altitude, which the base overrides handle in
 * turn.
 */
using ATC4DCS_Common;
using System;

namespace ATC4DCS_DCSdataReceiver
{
    public class DCSdataExport_IFF_ModeS : DCSdataExport_IFF_ModeC
	{
        /// <summary>
        /// Base constructors run first and set Mode A, then Mode C, so this assignment of
        /// IFF_MODE_S is the one that remains.
        /// </summary>
        public DCSdataExport_IFF_ModeS() : base()
        {
            MessageType = DCSexportDataType.IFF_MODE_S;
            MessageVersion = 1;
        }

        public int playerID { get; set; }
        public string Callsign { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int Heading { get; set; }
        public string AircraftTypeDesignator { get; set; }

        public override byte[] serialize()
		{
			base.serialize();

            // The field order here must match the reads in deserialize: Int32, string, two
            // doubles, Int32, string.
            _writer.Write(playerID);
			// Callsign and AircraftTypeDesignator have no default, and BinaryWriter throws on a
			// null string, so both must be set before serialize.
			_writer.Write(Callsign);
			_writer.Write(Latitude);
			_writer.Write(Longitude);
			_writer.Write(Heading);
			_writer.Write(AircraftTypeDesignator);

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
            bool modeCread;
            try
            {
                // The Mode S fields are read even when the Mode C ones fail, and the failure returned
                modeCread = base.deserialize(bytes);

                playerID = _reader.ReadInt32();
				Callsign = _reader.ReadString();
                Latitude = _reader.ReadDouble();
                Longitude = _reader.ReadDouble();
                Heading = _reader.ReadInt32();
                AircraftTypeDesignator = _reader.ReadString();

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
            return modeCread;
        }
    }
}
