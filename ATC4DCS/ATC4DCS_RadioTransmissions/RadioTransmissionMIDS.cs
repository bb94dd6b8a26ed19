/*
 * MIDS message built on the Mode S record. The constructor chain sets IFF_ModeA, IFF_ModeC and
 * IFF_ModeS in turn, and this constructor sets MIDS last. It appends one 4-byte coalition value
 * after every Mode S field, so its layout is the full Mode S layout plus that int.
 */
namespace ATC4DCS_RadioTransmissions;

public class RadioTransmissionMIDS : RadioTransmission_IFF_ModeS
{
    private int _coalition;

    public int Coalition { get { return _coalition; } set { _coalition = value; } }


    public RadioTransmissionMIDS()
    {
            _type = RadioTransmissionType.MIDS;
    }

    public override byte[] serialize()
    {
        base.serialize();
        _writer.Write(_coalition);
        byte[] _bytes = _memoryStream.ToArray();

        if (GetType() == typeof(RadioTransmissionMIDS))
        {
            _writer.Close();
            _memoryStream.Close();
        }
        return _bytes;
    }

    public override void deserialize(byte[] bytes)
    {
        base.deserialize(bytes);
        _coalition = _reader.ReadInt32();

        if (GetType() == typeof(RadioTransmissionMIDS))
        {
            _reader.Close();
            _memoryStream.Close();
        }

    }

}
