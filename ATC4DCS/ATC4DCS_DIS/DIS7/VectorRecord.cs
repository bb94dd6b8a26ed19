/*
 * Holds three float vector components and moves them to and from a DIS stream as 12 big-endian
 * bytes in first, second, third order; the components are public fields, not properties.
 */
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_DIS.DIS7
{
    public class VectorRecord
    {
        public float FirstVectorComponent;
        public float SecondVectorComponent;
        public float ThirdVectorComponent;

        public void Serialize(DISstreamWriter writer)
        {
            writer.Write(FirstVectorComponent);
            writer.Write(SecondVectorComponent);
            writer.Write(ThirdVectorComponent);
        }

        public void Deserialize(DISstreamReader reader)
        {
            FirstVectorComponent = reader.ReadFloat();
            SecondVectorComponent = reader.ReadFloat();
            ThirdVectorComponent = reader.ReadFloat();
        }
    }
}
