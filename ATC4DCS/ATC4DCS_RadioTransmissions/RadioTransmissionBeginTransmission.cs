/*
 * Start-of-transmission message. The constructor marks its DIS transmitter PDU as on and
 * transmitting and stamps it with the current DIS absolute time, so the timestamp reflects when
 * the object was built, not when it was sent. serialize appends the PDU after the common header as
 * a 4-byte length followed by the DIS bytes, and deserialize reads that length and gives exactly
 * that many bytes to the PDU reader.
 */
using ATC4DCS_DIS.DIS7;
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_RadioTransmissions;

public class RadioTransmissionBeginTransmission : RadioTransmission
{
    public TransmitterPdu TransmitterPdu { get; set; } = new TransmitterPdu();

    public RadioTransmissionBeginTransmission()
    {
        _type = RadioTransmissionType.BeginTransmission;
        TransmitterPdu.TransmitState = TransmitState.OnAndTransmitting;
        TransmitterPdu.Header.Timestamp = DisTime.DisAbsoluteTimestamp;
    }

    public override byte[] serialize()
    {
        base.serialize();

        DISstreamWriter transmitterStream = new DISstreamWriter();
        TransmitterPdu.Serialize(transmitterStream);
        // The length comes from the DIS writer's position and is read back by deserialize to slice
        // out the PDU bytes.
        _writer.Write((int)transmitterStream.Position);        
        _writer.Write(transmitterStream.ToArray());

        byte[] _bytes = _memoryStream.ToArray();
        if (GetType() == typeof(RadioTransmissionBeginTransmission))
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

        if (GetType() == typeof(RadioTransmissionBeginTransmission))
        {
            _reader.Close();
            _memoryStream.Close();
        }
    }
}
