/*
 * Reads and writes an eight-byte modulation record: two raw spread-spectrum bytes, then major
 * modulation, detail and radio system as big-endian 16-bit values.
 */
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_DIS.DIS7
{
    public class ModulationType
    {
        public ModulationType()
        {
            this.SpreadSpectrum = new byte[2];
        }

        public byte[] SpreadSpectrum { get; set; }
        public ModulationMajor MajorModulation { get; set; }
        public ushort Detail { get; set; }
        public RadioSystem RadioSystem { get; set; }
       
        public void Serialize(DISstreamWriter writer)
        {
            // The array goes out as is, so it must hold exactly two bytes to match the fixed
            // two-byte read in Deserialize and keep later fields aligned.
            writer.Write(SpreadSpectrum);
            writer.Write((UInt16)MajorModulation);
            writer.Write(Detail);
            writer.Write((UInt16)RadioSystem);
        }

        public void Deserialize(DISstreamReader reader)
        {
            SpreadSpectrum = reader.ReadBytes(2);
            MajorModulation = (ModulationMajor)reader.ReadUInt16();
            Detail = reader.ReadUInt16();
            RadioSystem = (RadioSystem)reader.ReadUInt16();
        }
    }
}
