/*
 * Holds one radio frequency; the type sets no unit or range.
 */
namespace ATC4DCS_DCSdataReceiver
{
    public class DCSRadioSettings
    {
        public double Frequency
        {
            get;
            set;
        }
    }
}
