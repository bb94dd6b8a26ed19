/*
 * Base for PDUs: it writes and reads only the header, and subclasses override both methods to add
 * their body.
 */
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_DIS.DIS7
{
    public class PDU
    {
        public virtual void Serialize(DISstreamWriter writer)
        {
            this.Header.Serialize(writer);
        }

        public virtual void Deserialize(DISstreamReader reader)
        {
            this.Header.Deserialize(reader);
        }

        public PDUHeader Header { get; set; } = new PDUHeader();
    }
}
