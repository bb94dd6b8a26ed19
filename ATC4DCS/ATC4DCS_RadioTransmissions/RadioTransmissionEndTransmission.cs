/*
 * End-of-transmission message. The constructor marks its DIS transmitter PDU as on but not
 * transmitting and stamps it with the DIS absolute time at construction. serialize appends the PDU
 * after the common header as a 4-byte length and then its DIS bytes, and deserialize uses that
 * length to pass exactly the PDU's bytes to the DIS reader.
 */
using ATC4DCS_DIS.DIS7;
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_RadioTransmissions;

public class RadioTransmissionEndTransmission : RadioTransmission
{
    public TransmitterPdu TransmitterPdu { get; set; } = new TransmitterPdu();

    public RadioTransmissionEndTransmission()
    {
        _type = RadioTransmissionType.EndTransmision;
        TransmitterPdu.TransmitState = TransmitState.OnButNotTransmitting;
        TransmitterPdu.Header.Timestamp = DisTime.DisAbsoluteTimestamp;
    }

    public override byte[] serialize()
    {
        base.serialize();

        DISstreamWriter transmitterStream = new DISstreamWriter();
        TransmitterPdu.Serialize(transmitterStream);
        _writer.Write((int)transmitterStream.Position);
        _writer.Write(transmitterStream.ToArray());

        byte[] _bytes = _memoryStream.ToArray();
        if (GetType() == typeof(RadioTransmissionEndTransmission))
        {
            _writer.Close();
            _memoryStream.Close();
        }
        return _bytes;
    }

    public override void deserialize(byte[] bytes)
    {
        base.deserialize(bytes);
        var size = _reader.ReadInt32();
        var buffer = _reader.ReadBytes(size);
        DISstreamReader reader = new DISstreamReader(buffer);
        TransmitterPdu.Deserialize(reader);

        if (GetType() == typeof(RadioTransmissionEndTransmission))
        {
            _reader.Close();
            _memoryStream.Close();
        }
    }
}
