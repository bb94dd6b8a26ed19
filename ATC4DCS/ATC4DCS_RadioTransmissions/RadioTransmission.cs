/*
 * Defines a binary message format for radio traffic: a base record holding type, version, callsign
 * and frequency, subclasses for text and voice content, and a container that frames any serialized
 * message with size, type, frequency and a license GUID. serialize and deserialize are layered:
 * the base call creates a fresh stream, writes or reads the common header, and leaves the stream
 * open. Each override then appends or reads its own fields on the shared _writer or _reader, and
 * only the most-derived class, found by an exact GetType comparison, closes the stream. Field
 * order in every serialize must mirror its deserialize. Voice audio is held deflate-compressed in
 * memory.
 */
using System;
using System.IO;
using System.Text;
using ATC4DCS_Common;
using ATC4DCS_DIS.DIS7;
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_RadioTransmissions;

/// <summary>
/// Both the message header and the container send these values as a 32-bit int, although the enum
/// itself is byte-sized.
/// </summary>
public enum RadioTransmissionType : byte
{
    UNDEFINED,
    Subscribe,
    Unsubscribe,
    BeginTransmission,
    ContentText,
    ContentVoice,
    ContentData,
    EndTransmision,
    IFF_ModeA,
    IFF_ModeC,
    IFF_ModeS,
    MIDS,
    DCSweather,
    Rejected
}

public class RadioTransmission
{
    protected RadioTransmissionType _type = RadioTransmissionType.UNDEFINED;
    public RadioTransmissionType RadioTransmisionType { get { return _type; } set { _type = value; } }
    /// <summary>
    /// Starts at NO_FREQUENCY until a caller or deserialize sets it.
    /// </summary>
    public ulong Frequency = ReservedRadioFrequencies.NO_FREQUENCY;
    protected MemoryStream _memoryStream = new MemoryStream();
    /// <summary>
    /// Both are replaced on every deserialize or serialize call; subclasses rely on them still
    /// pointing at the current open stream after the base call returns.
    /// </summary>
    protected BinaryReader _reader = new BinaryReader(new MemoryStream(), Encoding.UTF8);
    protected BinaryWriter _writer = new BinaryWriter(new MemoryStream(), Encoding.UTF8);
    /// <summary>
    /// Sent in the header, and overwritten by whatever version a received message carries.
    /// </summary>
    protected int _version = 1;
    public int Version { get { return _version; } }
    protected string _callsign = "";
    public string Callsign { get { return _callsign; } set { _callsign = value; } }

    public RadioTransmission(RadioTransmissionType type)
    {
        _type = type;
    }

    public RadioTransmission()
    {
    }

    /// <summary>
    /// Writes the header in this order: type as a 4-byte int, version as a 4-byte int, callsign as
    /// a BinaryWriter length-prefixed string, then frequency as 8 bytes. With an empty callsign the
    /// header is 4 + 4 + 1 + 8 = 17 bytes.
    /// </summary>
    public virtual byte[] serialize()
    {
        // A new stream on each call, so repeated serialize calls on one object never append to
        // earlier output.
        _memoryStream = new MemoryStream();
        _writer = new BinaryWriter(_memoryStream);

        _writer.Write((int)_type);
        _writer.Write(_version);
        _writer.Write(_callsign);
        _writer.Write(Frequency);

        // Subclasses ignore this array and call ToArray again after appending their own fields.
        byte[] _bytes = _memoryStream.ToArray();
        // An exact type match rather than "is", so the stream stays open whenever a subclass will
        // append to it.
        if (GetType() == typeof(RadioTransmission))
        {
            _writer.Close();
            _memoryStream.Close();
        }
        return _bytes;
    }

    /// <summary>
    /// Reads the header in the order serialize writes it. An array that is too short makes
    /// BinaryReader throw EndOfStreamException, and nothing here catches it.
    /// </summary>
    public virtual void deserialize(byte[] bytes)
    {
        _memoryStream = new MemoryStream(bytes);
        _reader = new BinaryReader(_memoryStream);

        // The int is cast to the enum without a range check, so unknown values pass through
        // unchanged.
        _type = (RadioTransmissionType)_reader.ReadInt32();
        _version = _reader.ReadInt32();
        _callsign = _reader.ReadString();
        Frequency = _reader.ReadUInt64();
        // For subclasses the reader stays open, positioned just after the frequency, ready for
        // their own fields.
        if (GetType() == typeof(RadioTransmission))
        {
            _reader.Close();
            _memoryStream.Close();
        }
    }

}

/// <summary>
/// Appends one length-prefixed string after the common header.
/// </summary>
public class RadioTransmissionContentText : RadioTransmission
{
    private string _content = "";
    public string Content
    {
        get { return _content; }
        set
        {
            _content = value;
            // Because deserialize assigns through this setter, a received message always ends up
            // typed ContentText, whatever type its header carried.
            _type = RadioTransmissionType.ContentText;
        }
    }

    public RadioTransmissionContentText()
    {
        RadioTransmisionType = RadioTransmissionType.ContentText;
    }

    public RadioTransmissionContentText(string content)
    {
        Content = content;
        RadioTransmisionType = RadioTransmissionType.ContentText;
    }

    public override byte[] serialize()
    {
        base.serialize();
        _writer.Write(Content);
        byte[] _bytes = _memoryStream.ToArray();

        if (GetType() == typeof(RadioTransmissionContentText))
        {
            _writer.Close();
            _memoryStream.Close();
        }
        return _bytes;
    }

    public override void deserialize(byte[] bytes)
    {
        base.deserialize(bytes);
        Content = _reader.ReadString();

        if (GetType() == typeof(RadioTransmissionContentText))
        {
            _reader.Close();
            _memoryStream.Close();
        }

    }

}

/// <summary>
/// Carries audio either as its own fields or, when SignalPDU is set, wrapped in a DIS Signal PDU;
/// serialize picks the layout by whether _signalPDU is null.
/// </summary>
public class RadioTransmissionContentVoice : RadioTransmission
{
    #pragma warning disable CS1591

    public RadioTransmissionContentVoice()
    {
        _type = RadioTransmissionType.ContentVoice;
        // Created here because the SampleRate and Samples setters read
        // EncodingScheme.EncodingClass.
        EncodingScheme = new EncodingScheme();
    }

    private uint _sampleRate = 0;
    private ushort _samples = 0;
    /// <summary>
    /// Holds the deflate-compressed form; the VoiceData getter decompresses it on each read.
    /// </summary>
    private byte[] _voiceData;
    public float Power { get; set; }

    public uint SampleRate 
    { 
        get { return _sampleRate; } 
        // With the Databaseindex class any assigned value is stored as 0. Assign EncodingScheme
        // first, because changing the scheme later does not revisit the stored value.
        set 
        {
            if (EncodingScheme.EncodingClass == EncodingClass.Databaseindex)
            {
                _sampleRate = 0;
                return;
            }
            _sampleRate = value; 
        }
    }

    public ushort Samples 
    { 
        get { return _samples; } 
        set 
        {
            // Kept only for the Encodedaudio class, and every other class stores 0; the same
            // ordering rule as SampleRate applies.
            if (EncodingScheme.EncodingClass == EncodingClass.Encodedaudio)
            {
                _samples = value;
                return;
            }
            _samples = 0;
        }                                               
    }

    public EncodingScheme EncodingScheme { get; set; }

    public byte[] VoiceData
    {
        get
        {
            // Each call returns a newly decompressed array, so editing the returned array does not
            // change the stored audio.
            if (_voiceData == null)
            {
                return null;
            }
            
            var inputStream = new MemoryStream(_voiceData);

            var decompressedStream = new MemoryStream();
            using var decompressor = new System.IO.Compression.DeflateStream(inputStream, System.IO.Compression.CompressionMode.Decompress);
            decompressor.CopyTo(decompressedStream);
            return decompressedStream.ToArray();
        }
        set
        {
            // The assigned array is compressed with Deflate at Optimal level and only the
            // compressed bytes are kept; the caller's array is not retained.
            _voiceData = value;

            var compressedData = new MemoryStream();
            var compressor = new System.IO.Compression.DeflateStream(compressedData, System.IO.Compression.CompressionLevel.Optimal);
            compressor.Write(_voiceData, 0, _voiceData.Length);
            compressor.Flush();
            // Closing the compressor completes the deflate data before ToArray copies it;
            // MemoryStream.ToArray still works after the stream is closed.
            compressor.Close();
            _voiceData = compressedData.ToArray();
            compressedData.Close();
        }
    }

    public AntennaLocation AntennaLocation { get; set; } = new AntennaLocation();

    private SignalPDU _signalPDU = null;

    public SignalPDU SignalPDU
    {
        get { return _signalPDU; }
        set { _signalPDU = value; }
    }

    /// <summary>
    /// After the header comes a bool. true is followed by raw fields: compressed audio length and
    /// bytes, sample rate, sample count, encoding scheme, antenna x, y and z as doubles, and power
    /// as a float. false is followed by a 4-byte length and the serialized Signal PDU.
    /// </summary>
    public override byte[] serialize()
    {
        base.serialize();

        if (_signalPDU == null)
        {
            _writer.Write(true);
            _writer.Write(_voiceData.Length);
            _writer.Write(_voiceData);
            _writer.Write(SampleRate);  
            _writer.Write(Samples);     
            var encodingSchemeStream = new DISstreamWriter();
            EncodingScheme.Serialize(encodingSchemeStream);
            // deserialize reads exactly two bytes back for the encoding scheme, so this layout
            // holds only while EncodingScheme serializes to two bytes.
            _writer.Write(encodingSchemeStream.ToArray());
            _writer.Write(AntennaLocation.x);
            _writer.Write(AntennaLocation.y);
            _writer.Write(AntennaLocation.z);
            _writer.Write(Power);
        }
        else
        {
            // A zero timestamp is replaced with the current DIS absolute time just before writing;
            // a non-zero one is kept.
            if (_signalPDU.Header.Timestamp == 0)
            {
                _signalPDU.Header.Timestamp = DisTime.DisAbsoluteTimestamp;
            }
            _writer.Write(false);
            var signalPduStream = new DISstreamWriter();
            _signalPDU.Serialize(signalPduStream);
            // The length comes from the DIS writer's position, and deserialize uses it to know how
            // many bytes belong to the PDU.
            _writer.Write((int)signalPduStream.Position);
            _writer.Write(signalPduStream.ToArray());
        }

        byte[] _bytes = _memoryStream.ToArray();

        if (GetType() == typeof(RadioTransmissionContentVoice))
        {
            _writer.Close();
            _memoryStream.Close();
        }
        return _bytes;
    }

    public override void deserialize(byte[] bytes)
    {
        base.deserialize(bytes);

        // The flag written by serialize selects the branch. Backing fields are set directly,
        // bypassing the SampleRate and Samples setter rules, and the audio stays compressed in
        // _voiceData.
        if (_reader.ReadBoolean())
        {
            int length = _reader.ReadInt32();
            _voiceData = _reader.ReadBytes(length);
            _sampleRate = _reader.ReadUInt32();
            _samples = _reader.ReadUInt16();
            var encodingSchemeStream = new DISstreamReader(_reader.ReadBytes(2));
            // Reads into the EncodingScheme instance the constructor created.
            EncodingScheme.Deserialize(encodingSchemeStream);
            AntennaLocation.x = _reader.ReadDouble();
            AntennaLocation.y = _reader.ReadDouble();
            AntennaLocation.z = _reader.ReadDouble();
            Power = _reader.ReadSingle();
        }
        else
        {
            var length = _reader.ReadInt32();
            var signalPduStream = new DISstreamReader(_reader.ReadBytes(length));
            // A new SignalPDU replaces any previous one; the raw-field branch leaves an existing
            // _signalPDU as it was.
            _signalPDU = new SignalPDU();
            _signalPDU.Deserialize(signalPduStream);
        }

        if (GetType() == typeof(RadioTransmissionContentVoice))
        {
            _reader.Close();
            _memoryStream.Close();
        }
    }

    /// <summary>
    /// Swaps each byte pair in place. An odd trailing byte is left unchanged. Without a Signal PDU
    /// the audio is decompressed for the swap and compressed again.
    /// </summary>
    public void convertEndianIn16bitVoiceSamples()
    {
        if (_signalPDU == null)
        {
            _voiceData = VoiceData;
            for (int i = 0; i + 1 < _voiceData.Length; i += 2)
            {
                byte[] two_bytes = new byte[2];
                Array.Copy(_voiceData, i, two_bytes, 0, 2);
                Array.Reverse(two_bytes);
                _voiceData[i] = two_bytes[0];
                _voiceData[i + 1] = two_bytes[1];
            }
            VoiceData = _voiceData;
            return;
        }

        // With a Signal PDU the swap works on its Data array and has no compression step.
        for (int i = 0; i + 1 < _signalPDU.Data.Length; i += 2)
        {
            byte[] two_bytes = new byte[2];
            Array.Copy(_signalPDU.Data, i, two_bytes, 0, 2);
            Array.Reverse(two_bytes);
            _signalPDU.Data[i] = two_bytes[0];
            _signalPDU.Data[i + 1] = two_bytes[1];
        }
    }

    /// <summary>
    /// Prefers the Signal PDU's scheme when one is attached, otherwise the object's own
    /// EncodingScheme.
    /// </summary>
    public EncodingType getEncodingType()
    {
        if (SignalPDU == null)
        {
            return EncodingScheme.EncodingType;
        }

        return SignalPDU.EncodingScheme.EncodingType;
    }

    /// <summary>
    /// Uses the same preference as getEncodingType: the Signal PDU's rate when one is attached.
    /// </summary>
    private uint getSampleRate()
    {
        if (SignalPDU == null)
        {
            return SampleRate;
        }

        return SignalPDU.SampleRate;
    }

    /// <summary>
    /// Maps the active encoding type to bits per sample: 8 for 8-bit linear PCM, 16 for both 16-bit
    /// PCM byte orders and for mu-law, and 0 for any other type.
    /// </summary>
    private int getBitsPerSample()
    {

        var encodingType = (SignalPDU == null) ? this.EncodingScheme.EncodingType : SignalPDU.EncodingScheme.EncodingType;

        switch (encodingType)
        {
            case EncodingType.EIGHT_bitLinearPCM:
                return 8;
            case EncodingType.EIGHT_bitmu_law_ITU_TG:
                return 16; // the case when convertEndianIn16bitVoiceSamples() is called at least - otherwise it is bytes going through SDR (like DSP) network only
            case EncodingType.SIXTEEN_bitLinearPCM2sComplement_BigEndian:
            case EncodingType.SIXTEEN_bitLinearPCM2sComplement_LittleEndian:
                return 16;
        }

        return 0;
    }

    #pragma warning restore CS1591
}

/// <summary>
/// Frames a serialized message for transport with a header of size, type, frequency and license
/// GUID, followed by Size payload bytes.
/// </summary>
public class RadioTransmissionContainer
{
    #pragma warning disable CS1591

    public Guid licenseGuid { get; set; } = Guid.Empty;

    private int _size = 0;
    public int Size { get { return _size; } }

    private ulong _frequency = 0;
    public ulong Frequency { get { return _frequency; } set { _frequency = value; } }

    /// <summary>
    /// 4 (size) + 4 (type) + 8 (frequency) + 16 (GUID) = 32; it must match the field order in
    /// Serialize and Deserialize.
    /// </summary>
    public const int containerHeaderSize = 32;

    private byte[] _payload;
    public byte[] Payload
    {
        get { return _payload; }
        set
        {
            _payload = value;
            // Size follows the payload length, so setting Payload is what keeps the header
            // consistent.
            _size = _payload.Length;
        }
    }

    private RadioTransmissionType _type;
    public RadioTransmissionType RadioTransmissionType { get { return _type; } set { _type = value; } }

    /// <summary>
    /// Returns false on null input, input shorter than the header, or a size larger than the bytes
    /// that follow; any exception is logged and also gives false. Example: a 40-byte input
    /// declaring size 8 succeeds, and one declaring size 9 fails. Header fields are assigned before
    /// the length check, so a false result can still leave them changed. Bytes beyond the payload
    /// are ignored.
    /// </summary>
    public bool Deserialize(byte[] bytesReceived)
    {

        try
        {
            if (bytesReceived == null)
            {
                return false;
            }

            if (bytesReceived.Length < containerHeaderSize)
            {
                return false;
            }

            var memoryStream = new MemoryStream(bytesReceived);
            var reader = new BinaryReader(memoryStream);

            _size = reader.ReadInt32();
            _type = (RadioTransmissionType)reader.ReadInt32();
            _frequency = reader.ReadUInt64();
            licenseGuid = new Guid(reader.ReadBytes(16));

            if (bytesReceived.Length < containerHeaderSize + _size)
            {
                reader.Close();
                memoryStream.Close();
                return false;
            }
            _payload = reader.ReadBytes(_size);
            reader.Close();
            memoryStream.Close();
            return true;
        }
        catch (Exception e)
        {
            Logger.getInstance().Log(ATC4DCS_Common.LogType.ERROR, e.Message);
            return false;
        }
    }

    /// <summary>
    /// Writes the header from _size rather than from _payload.Length, so Payload must have been set
    /// or deserialized first.
    /// </summary>
    public byte[] Serialize()
    {
        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(memoryStream);

        writer.Write(_size);
        writer.Write((int)_type);
        writer.Write(_frequency);
        writer.Write(licenseGuid.ToByteArray());
        writer.Write(_payload);
        byte[] bytes = memoryStream.ToArray();
        writer.Close();
        memoryStream.Close();
        return bytes;
    }

    #pragma warning restore CS1591
}
