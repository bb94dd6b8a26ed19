/*
 * Names the two amplitude-and-angle modulation codes as 16-bit unsigned values.
 */
namespace ATC4DCS_DIS.DIS7
{
    public enum AmplitudeAndAngleModulation : ushort
    {
        Other = 0,
        AmplitudeandAngle = 1
    }
}
