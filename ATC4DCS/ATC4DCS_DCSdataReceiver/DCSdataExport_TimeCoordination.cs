using ATC4DCS_Common;
using System;

namespace ATC4DCS_DCSdataReceiver
{
    /// <summary>
    /// Carries mission time as UTC plus the map name; the map decides the local-to-UTC shift.
    /// </summary>
    public class DCSdataExport_TimeCoordination : DCSdataExport
    {
        private DateTime _dateTime = DateTime.MinValue;
        private string _map = "";

        public DCSdataExport_TimeCoordination() : base()
        {
            MessageType = DCSexportDataType.Control_TimeCoordination;
            MessageVersion = 1;
        }

        public string Map
        {
            get { return _map; }
        }

        /// <summary>
        /// Reads as a compact UTC string such as "20240601T120000Z".
        /// </summary>
        public string MissionTimeUTC
        {
            get { return _dateTime.ToString("yyyyMMddTHHmmssZ"); }
            set
            {
                // Expected format: "year month day hour minute second map"
                try
                {
                    // Fewer than seven tokens or a non-numeric field throws; the error is logged,
                    // and on that path _dateTime and _map keep their previous values.
                    string[] tokens = value.Split(' ');
                    int year = int.Parse(tokens[0]);
                    int month = int.Parse(tokens[1]);
                    int day = int.Parse(tokens[2]);
                    int hour = int.Parse(tokens[3]);
                    int minute = int.Parse(tokens[4]);
                    int second = int.Parse(tokens[5]);

                    // The map name is a single token, since the value is split on spaces.
                    _map = tokens[6];

                    // The DateTime constructor throws on an invalid date, such as month 13.
                    _dateTime = new DateTime(year, month, day, hour, minute, second);
                    // Each case subtracts the map's fixed local offset; for Caucasus, 14:00 local
                    // becomes 10:00 UTC.
                    switch (_map)
                    {
                        case "Caucasus":
                            //UTC to LocalTime = +04, thus LocalTime to UTC = -04
                            _dateTime = _dateTime.AddHours(-4);
                            break;
                        case "Falklands":
                            //UTC to LocalTime = -02, thus LocalTime to UTC = +02
                            _dateTime = _dateTime.AddHours(+2);
                            break;
                        case "Kola":
                            //UTC to LocalTime = +03, thus LocalTime to UTC = -03
                            _dateTime = _dateTime.AddHours(-3);
                            break;
                        case "MarianaIslands":
                            //UTC to LocalTime = +10, thus LocalTime to UTC = -10
                            _dateTime = _dateTime.AddHours(-10);
                            break;
                        case "Syria":
                            //UTC to LocalTime = +03, thus LocalTime to UTC = -03
                            _dateTime = _dateTime.AddHours(-3);
                            break;
                        case "Nevada":
                            //UTC to LocalTime = -08, thus LocalTime to UTC = +08
                            _dateTime = _dateTime.AddHours(+8);
                            break;
                        case "Channel":
                            //UTC to LocalTime = +02, thus LocalTime to UTC = -02
                            _dateTime = _dateTime.AddHours(-2);
                            break;
                        case "PersianGulf":
                            //UTC to LocalTime = +03:30, thus LocalTime to UTC = -03:30
                            _dateTime = _dateTime.AddHours(-3.5);
                            break;
                        case "SinaiMap":
                            //UTC to LocalTime = +02, thus LocalTime to UTC = -02
                            _dateTime = _dateTime.AddHours(-2);
                            break;
                        case "GermanyCW":
                            //UTC to LocalTime = +02, thus LocalTime to UTC = -02
                            _dateTime = _dateTime.AddHours(-2);
                            break;
                        case "Afghanistan":
                            //UTC to LocalTime = +05, thus LocalTime to UTC = -05
                            _dateTime = _dateTime.AddHours(-5);
                            break;
                        case "Iraq":
                            //UTC to LocalTime = +03, thus LocalTime to UTC = -03
                            _dateTime = _dateTime.AddHours(-3);
                            break;
                        case "Normandy":
                            //UTC to LocalTime = 00, thus LocalTime to UTC = 00
                            //Noop
                            break;
                        // An unknown map keeps the time as given, so it is treated as if it were
                        // already UTC.
                        default:
                            Logger.getInstance().Log(LogType.WARNING, "Map '" + _map + "' is unknown. The mission time is not converted from local to UTC.");
                            break;
                    }
                }
                catch (Exception error)
                {
                    Logger.getInstance().Log(LogType.ERROR, "Error setting date/time from value " + value + ": " + error.Message);
                }
            }
        }

        public DateTime MissionTimeUTC_DateTime
        {
            get { return _dateTime; }
            // Setting the DateTime directly skips the map offset.
            set { _dateTime = value; }
        }

        /// <summary>
        /// The stored time is already UTC, so deserialize reads it back without the map's offset.
        /// </summary>
        public override byte[] serialize()
        {
            base.serialize();

            //write value
            _writer.Write(_dateTime.ToString("yyyy MM dd HH mm ss") + " " + _map);

            //finalize, if not at derived class
            if (GetType() == typeof(DCSdataExport))
            {
                _writer.Close();
                _memoryStream.Close();
            }

            return _memoryStream.ToArray();
        }

        /// <summary>
        /// The time is read as the UTC time serialize wrote, not through the MissionTimeUTC setter,
        /// which would apply the map's offset a second time; a malformed time string returns false.
        /// </summary>
        public override bool deserialize(byte[] bytes)
        {
            try
            {
                //read base class data from stream
                base.deserialize(bytes);

                //read value
                string[] tokens = _reader.ReadString().Split(' ');
                _dateTime = DateTime.ParseExact(string.Join(" ", tokens, 0, 6), "yyyy MM dd HH mm ss", System.Globalization.CultureInfo.InvariantCulture);
                _map = tokens[6];
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
