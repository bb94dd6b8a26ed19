/*
 * Mode S reply that extends Mode C with flight data. After the Mode C fields it appends calibrated
 * air speed and ground speed as doubles, heading as a 2-byte ushort, the aircraft type designator
 * as a 4-byte int, then latitude and longitude as doubles. VerticalSpeed is not part of the
 * serialized form, so a round trip loses it. MIDS appends after longitude, so this order must stay
 * fixed.
 */
using ATC4DCS_Common;

namespace ATC4DCS_RadioTransmissions;

public class RadioTransmission_IFF_ModeS : RadioTransmission_IFF_ModeC
{
    public RadioTransmission_IFF_ModeS()
    {
        _type = RadioTransmissionType.IFF_ModeS;
    }

    double _calibratedAirSpeed = 0;
    double _groundSpeed = 0;
    ushort _heading = 0;

    public double CalibratedAirSpeed { get { return _calibratedAirSpeed; } set { _calibratedAirSpeed = value; } }
    public double GroundSpeed { get { return _groundSpeed; } set { _groundSpeed = value; } }
    public ushort Heading { get { return _heading; } set { _heading = value; } }
    public AircraftTypeDesignator AircraftTypeDesignator { get; set; }
    public double VerticalSpeed { get; set; }
    protected double _latitude = 0.0;
    protected double _longitude = 0.0;
    public double Latitude { get { return _latitude; } set { _latitude = value; } }
    public double Longitude { get { return _longitude; } set { _longitude = value; } }

    public override byte[] serialize()
    {
        base.serialize();
        _writer.Write(_calibratedAirSpeed);
        _writer.Write(_groundSpeed);
        _writer.Write(_heading);
        _writer.Write((int)AircraftTypeDesignator);
        _writer.Write(_latitude);
        _writer.Write(_longitude);
        byte[] _bytes = _memoryStream.ToArray();

        if (GetType() == typeof(RadioTransmission_IFF_ModeS))
        {
            _writer.Close();
            _memoryStream.Close();
        }
        return _bytes;
    }

    public override void deserialize(byte[] bytes)
    {
        base.deserialize(bytes);
        _calibratedAirSpeed = _reader.ReadDouble();
        _groundSpeed = _reader.ReadDouble();
        _heading = _reader.ReadUInt16();
        // Cast without validation, so unknown numbers pass through as enum values.
        AircraftTypeDesignator = (AircraftTypeDesignator)_reader.ReadInt32();
        _latitude = _reader.ReadDouble();
        _longitude = _reader.ReadDouble();
        if (GetType() == typeof(RadioTransmission_IFF_ModeS))
        {
            _reader.Close();
            _memoryStream.Close();
        }
    }

}
