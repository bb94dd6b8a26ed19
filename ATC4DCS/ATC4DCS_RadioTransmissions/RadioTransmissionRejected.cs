/*
 * Rejection message with a reason code and readable text. The reason constructor sets the type to
 * Rejected and picks a fixed message for each known code; Other and any unlisted value get the
 * text "Other". serialize appends the code as one byte and then the text as a length-prefixed
 * string, and deserialize reads them back in that order.
 */
namespace ATC4DCS_RadioTransmissions
{
    /// <summary>
    /// Other is pinned at 127 while the rest count up from 0; each is sent as one byte.
    /// </summary>
    public enum RejectReason : byte
    {
        MaxConcurrentUsers,
        Blocked,
        NotSubscribed,
        ServerLicenseExpired,
        ClientLicenseExpiered,
        DuplicateLicenseUse,
        InvalidLicense,
        Other = 127
    }

    public class RadioTransmissionRejected : RadioTransmission
    {
        public RejectReason RejectReason { get; set; }
        public string Reason { get; set; }

        /// <summary>
        /// Leaves the type UNDEFINED and Reason null, and deserialize fills all three. Serializing
        /// before Reason is set throws, because BinaryWriter.Write rejects a null string.
        /// </summary>
        public RadioTransmissionRejected()
        {
        }

        public RadioTransmissionRejected(RejectReason reason)
        {
            _type = RadioTransmissionType.Rejected;
            RejectReason = reason;
            switch (reason)
            {
                case RejectReason.MaxConcurrentUsers:
                    Reason = "The communication server has reached the maximum concurrent users.";
                    break;
                case RejectReason.Blocked:
                    Reason = "You are blocked.";
                    break;
                case RejectReason.NotSubscribed:
                    Reason = "Not subscribed to frequency you are transmitting on";
                    break;
                case RejectReason.ClientLicenseExpiered:
                    Reason = "Client license expired";
                    break;
                case RejectReason.ServerLicenseExpired:
                    Reason = "Server license expired";
                    break;
                case RejectReason.DuplicateLicenseUse:
                    Reason = "The license used is already in use by another client.";
                    break;
                case RejectReason.InvalidLicense:
                    Reason = "The provided license is invalid";
                    break;
                default:
                    Reason = "Other";
                    break;
            }
        }

        public override byte[] serialize()
        {
            base.serialize();
            _writer.Write((byte)RejectReason);
            _writer.Write(Reason);

            byte[] _bytes = _memoryStream.ToArray();
            if (GetType() == typeof(RadioTransmissionRejected))
            {
                _writer.Close();
                _memoryStream.Close();
            }
            return _bytes;
        }

        public override void deserialize(byte[] bytes)
        {
            base.deserialize(bytes);
            RejectReason = (RejectReason)_reader.ReadByte();
            Reason = _reader.ReadString();

            if (GetType() == typeof(RadioTransmissionRejected))
            {
                _reader.Close();
                _memoryStream.Close();
            }

        }

    }

}
