/*
 * Describes a radio's type and moves it to and from a DIS stream as eight bytes: kind, domain, a
 * 16-bit big-endian country, category, subcategory, specific and extra. A new instance defaults to
 * a voice radio in the air domain for the Netherlands.
 */
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_DIS.DIS7
{
    public class RadioType
    {
        public EntityKind EntityKind { get; set; } = EntityKind.Radio;
        public Domain Domain { get; set; } = Domain.Air;
        public Country Country { get; set; } = Country.Netherlands;
        public Category Category { get; set; } = Category.VoiceTransmissionReception;

        public RadioType()
        {
        }

        public SubCategory SubCategory { get; set; }
        public byte Specific { get; set; } = 0;
        public byte Extra { get; set; } = 0;


        public void Deserialize(DISstreamReader reader)
        {
            // Every default, including values a caller set earlier, is overwritten with what the
            // stream holds.
            EntityKind = (EntityKind)reader.ReadByte();
            Domain = (Domain)reader.ReadByte();
            Country = (Country)reader.ReadUInt16();
            Category = (Category)reader.ReadByte();
            SubCategory = (SubCategory)reader.ReadByte();
            Specific = reader.ReadByte();
            Extra = reader.ReadByte();
        }

        public void Serialize(DISstreamWriter writer)
        {
            writer.Write((byte)EntityKind);
            writer.Write((byte)Domain);
            writer.Write((ushort)Country);
            writer.Write((byte)Category);
            writer.Write((byte)SubCategory);
            writer.Write(Specific);
            writer.Write(Extra);
        }
    }
}
