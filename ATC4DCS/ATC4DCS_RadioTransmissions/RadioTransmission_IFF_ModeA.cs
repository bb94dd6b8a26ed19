/*
 * Mode A IFF reply carrying a four-digit transponder code. The code is stored as a decimal number
 * whose digits must each be 0 to 7. It is appended as a 4-byte unsigned int after the common
 * header; TimeReceived is not serialized.
 */
using System;

namespace ATC4DCS_RadioTransmissions;

public class RadioTransmission_IFF_ModeA : RadioTransmission
{
    protected uint _identification = 0;

    public uint Identification
    {
        get { return _identification; }
        set
        {
            // Splits the value into decimal digits. For example, 7700 gives 7, 7, 0, 0 and is
            // accepted, and 1238 ends in 8 and throws. Any value of 8000 or more has a thousands
            // digit of at least 8 and throws.
            uint d_1000 = value / 1000;
            uint d_100 = (value - (value / 1000) * 1000) / 100;
            uint d_10 = (value - d_1000 * 1000 - d_100 * 100) / 10;
            uint d_1 = (value - d_1000 * 1000 - d_100 * 100 - d_10 * 10);

            if (d_1000 > 7 || d_100 > 7 || d_10 > 7 || d_1 > 7)
            {
                throw new Exception("Identication must be a 4-digit octal, with values 0 - 7 ");
            }
            _identification = value;
        }
    }
    public DateTime TimeReceived { get; set; }

    public RadioTransmission_IFF_ModeA()
    {
            _type = RadioTransmissionType.IFF_ModeA;
    }

    public override byte[] serialize()
    {
        base.serialize();
        _writer.Write(_identification);

        byte[] _bytes = _memoryStream.ToArray();
        if (GetType() == typeof(RadioTransmission_IFF_ModeA))
        {
            _writer.Close();
            _memoryStream.Close();
        }
        return _bytes;
    }

    public override void deserialize(byte[] bytes)
    {
        base.deserialize(bytes);
        // Written straight to the field, so received codes skip the digit check.
        _identification = _reader.ReadUInt32();

        if (GetType() == typeof(RadioTransmission_IFF_ModeA))
        {
            _reader.Close();
            _memoryStream.Close();
        }

    }
}
