/*
 * Identifies one radio by site, application, reference and radio numbers, with value equality so
 * it can serve as a dictionary or set key.
 */
using System;

namespace ATC4DCS_DIS.DIS7
{
    public class RadioIdentifier
    {
        public UInt16 SiteNumber { get; set; }
        public UInt16 ApplicationNumber { get; set; }
        public UInt16 ReferenceNumber { get; set; }
        public UInt16 RadioNumber { get; set; }

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            // The same reference counts as equal; any other object must be a RadioIdentifier,
            // since the cast throws otherwise, and all four numbers must match.
            if (this == obj) return true;
            RadioIdentifier identifier = (RadioIdentifier)obj;
            if (identifier.SiteNumber != this.SiteNumber)
            {
                return false;
            }
            if (identifier.ApplicationNumber != this.ApplicationNumber)
            {
                return false;
            }
            if (identifier.ReferenceNumber != this.ReferenceNumber)
            {
                return false;
            }
            if (identifier.RadioNumber != this.RadioNumber)
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Hashes the same four fields Equals compares, so equal identifiers hash alike.
            return HashCode.Combine(SiteNumber, ApplicationNumber, ReferenceNumber, RadioNumber);
        }
    }
}
