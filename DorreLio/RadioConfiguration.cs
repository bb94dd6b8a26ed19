/*
 * Holds one radio's settings as a mutable object that the profile factories fill through object
 * initializers and store under its RadioType. Most members are auto-properties, some with
 * defaults; AudioBalance is the only one that filters what it is given.
 */
using ATC4DCS_DCSdataReceiver;
using ATC4DCS_DIS;
using ATC4DCS_Radio;
using System;

namespace DorreLio
{
    public class RadioConfiguration
    {
        public string ControllerName { get; set; }
        public string RadioType { get; set; }
        public ulong Frequency { get; set; }
        public RadioType Type { get; set; }
        public DuplexMode DuplexMode { get; set; }
        private float _audioBalance;
        public float AudioBalance{ get
            {
                return _audioBalance;
            } 
            set
            {
                // Values outside -1..1 are dropped without error and the previous value stays.
                // Setting 1.5 on a new object leaves 0, and NaN fails both comparisons, so it is
                // ignored too.
                if (value >= -1 && value <= 1)
                {
                    _audioBalance = value;
                }
            } 
        }
        public bool IsCustomRadio { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int Altitude { get; set; }
        public string Callsign { get; set; } = "Callsign not set";
        public double TxPower { get; set; } = 50;
        public DIS7.ModulationDetail ModulationDetail { get; set; } = DIS7.ModulationDetail.AmplitudeModulation;
        /// <summary>
        /// Hat and button default to -1 rather than 0. ControllerHatValue has no initializer and
        /// starts at 0.
        /// </summary>
        public int ControllerHat { get; set; } = -1;
        public byte ControllerHatValue { get; set; }
        public int ControllerButton { get; set; } = -1; //index of the button that controls this radio
        public bool echo = false;
    }
}
