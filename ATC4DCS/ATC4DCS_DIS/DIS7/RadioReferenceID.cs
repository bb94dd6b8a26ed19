/*
 * Reads and writes site, application and reference numbers as three big-endian 16-bit values, six
 * bytes in that order; PDUs pair it with a radio number to form a RadioIdentifier.
 */
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_DIS.DIS7
{
    public class RadioReferenceID
    {
        public RadioReferenceID()
        {
        }

        public UInt16 SiteNumber { get; set; }
        public UInt16 ApplicationNumber { get; set; }
        public UInt16 ReferenceNumber { get; set; }

        public void Serialize(DISstreamWriter writer)
        {
            writer.Write(SiteNumber);
            writer.Write(ApplicationNumber);
            writer.Write(ReferenceNumber);
        }

        public void Deserialize(DISstreamReader reader)
        {
            SiteNumber = reader.ReadUInt16();
            ApplicationNumber = reader.ReadUInt16();
            ReferenceNumber = reader.ReadUInt16();
        }
    }
}
