/*
 * Mode C reply: the Mode A code plus an Altitude int appended after the identification. The ModeA
 * constructor runs first and sets IFF_ModeA, and this constructor then replaces it with IFF_ModeC.
 */
namespace ATC4DCS_RadioTransmissions;

public class RadioTransmission_IFF_ModeC : RadioTransmission_IFF_ModeA
{

    public int Altitude { get; set; }

    public RadioTransmission_IFF_ModeC()
    {
        _type = RadioTransmissionType.IFF_ModeC;
    }

    public override byte[] serialize()
    {
        base.serialize();
        _writer.Write(Altitude);
        byte[] _bytes = _memoryStream.ToArray();

        if (GetType() == typeof(RadioTransmission_IFF_ModeC))
        {
            _writer.Close();
            _memoryStream.Close();
        }
        return _bytes;
    }

    public override void deserialize(byte[] bytes)
    {
        base.deserialize(bytes);
        Altitude = _reader.ReadInt32();

        if (GetType() == typeof(RadioTransmission_IFF_ModeC))
        {
            _reader.Close();
            _memoryStream.Close();
        }

    }

}
