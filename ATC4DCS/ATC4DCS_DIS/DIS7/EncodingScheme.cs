/*
 * Packs an encoding class and an encoding type into one 16-bit word and unpacks it again. The
 * class takes the top two bits and the type the low fourteen, and the word is written high byte
 * first by hand. Decoding also sets isEncodingSpecification, which is true only for encoded audio.
 */
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_DIS.DIS7
{
    public class EncodingScheme
    {
        public bool isEncodingSpecification { get; set; } = true;
        public EncodingClass EncodingClass { get; set; }
        public EncodingType EncodingType { get; set; } = EncodingType.EIGHT_bitLinearPCM;
        public UInt16 TDLMessages { get; set; }

        public EncodingScheme()
        {
        }

        public void Serialize(DISstreamWriter writer)
        {
            // Example: class value 1 and type value 2 give (1 << 14) | 2 = 0x4002, written as 0x40
            // then 0x02; the 0x3FFF mask keeps the type out of the class bits.
            var representation = (UInt16)(((UInt16)EncodingClass << 14) | ((UInt16)EncodingType & 0x3FFF));
            byte[] representationBytes = new byte[2];
            representationBytes[0] = (byte)(representation >> 8);
            representationBytes[1] = (byte)(representation & 0xFF);
            writer.Write(representationBytes);
        }

        public void Deserialize(DISstreamReader reader)
        {
            byte[] encodingBytes = reader.ReadBytes(2);
            ushort encodingRepresentation = (ushort)((encodingBytes[0] << 8) | encodingBytes[1]);
            EncodingClass = (EncodingClass)((encodingRepresentation >> 14) & 0x0003);
            if (EncodingClass.Equals(EncodingClass.Encodedaudio))
            {
                this.isEncodingSpecification = true;
            }
            else
            {
                this.isEncodingSpecification = false;
            }
            this.EncodingType = (EncodingType)(encodingRepresentation & 0x3FFF);
        }
    }
}
