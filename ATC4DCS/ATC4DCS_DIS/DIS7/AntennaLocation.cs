/*
 * Holds an antenna position as three doubles and moves it to and from a DIS stream as 24
 * big-endian bytes, in x, y, z order.
 */
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_DIS.DIS7
{
    public class AntennaLocation
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public void Serialize(DISstreamWriter writer)
        {
            writer.Write(x);
            writer.Write(y);
            writer.Write(z);
        }

        public void Deserialize(DISstreamReader reader)
        {
            x = reader.ReadDouble();
            y = reader.ReadDouble();
            z = reader.ReadDouble();
        }
    }
}
