namespace ATC4DCS_GeoTools
{
    /// <summary>
    /// Element type of DCSmissionImporter.ComplexShapes; the importer reads no shapes yet.
    /// </summary>
    public class ComplexShape
    {
    }

    /// <summary>
    /// WGS-84 positions, distances and radio propagation. Altitudes are in feet.
    /// </summary>
    public static class GeoTools
    {
        const double A = 6378137.0;                     // WGS-84 semi-major axis (m)
        const double F = 1 / 298.257223563;             // WGS-84 flattening
        const double B = A * (1 - F);                   // semi-minor axis (m)
        const double E2 = F * (2 - F);                  // first eccentricity squared
        const double FeetToMeters = 0.3048;
        const double MetersPerNauticalMile = 1852.0;
        const double RadioEarthRadius = 4.0 / 3.0 * 6371000.0;  // 4/3 earth radius for radio refraction
        const double MinAntennaHeight = 2.0;            // m: an antenna on the ground still has a mast
        const double SensitivityDbm = -110.0;           // received level giving factor 0
        const double FullLevelDbm = -70.0;              // received level giving factor 1

        public static double ConvertMetersToFeet(double meters) => meters / FeetToMeters;

        /// <summary>
        /// Latitude and longitude in degrees, altitude in feet above the ellipsoid; returns
        /// earth-centred, earth-fixed coordinates in metres.
        /// </summary>
        public static (double x, double y, double z) GeodeticToECEF(double latitude, double longitude, double altitude)
        {
            double lat = latitude * Math.PI / 180, lon = longitude * Math.PI / 180;
            double h = altitude * FeetToMeters;
            double n = A / Math.Sqrt(1 - E2 * Math.Sin(lat) * Math.Sin(lat));
            return ((n + h) * Math.Cos(lat) * Math.Cos(lon),
                    (n + h) * Math.Cos(lat) * Math.Sin(lon),
                    (n * (1 - E2) + h) * Math.Sin(lat));
        }

        /// <summary>
        /// Straight-line distance in nautical miles between two positions (degrees, feet).
        /// </summary>
        public static double CalculateDistanceBetweenPosistions(double latitude1, double longitude1, double altitude1, double latitude2, double longitude2, double altitude2)
        {
            var (x1, y1, z1) = GeodeticToECEF(latitude1, longitude1, altitude1);
            var (x2, y2, z2) = GeodeticToECEF(latitude2, longitude2, altitude2);
            return Distance(x1, y1, z1, x2, y2, z2) / MetersPerNauticalMile;
        }

        /// <summary>
        /// Received level 0..1 of a transmitter (frequency in Hz, power in W) at a receiver, both
        /// in ECEF metres.
        /// 0 beyond the radio horizon (sqrt(2kRh1) + sqrt(2kRh2), k = 4/3, heights above the
        /// ellipsoid). Otherwise free-space path loss (20log10(d) + 20log10(f) - 147.55 dB) is
        /// taken from the power in dBm and the result mapped linearly from -110 dBm (0) to -70 dBm (1).
        /// </summary>
        public static double AudioVolumeFactor_ECEF(double x1, double y1, double z1, double x2, double y2, double z2, double frequency, double power)
        {
            double d = Distance(x1, y1, z1, x2, y2, z2);
            double horizon = Math.Sqrt(2 * RadioEarthRadius * HeightAboveEllipsoid(x1, y1, z1))
                           + Math.Sqrt(2 * RadioEarthRadius * HeightAboveEllipsoid(x2, y2, z2));
            if (d > horizon || power <= 0)
                return 0;
            double pathLoss = 20 * Math.Log10(Math.Max(d, 1)) + 20 * Math.Log10(Math.Max(frequency, 1)) - 147.55;
            double received = 10 * Math.Log10(power * 1000) - pathLoss;
            return Math.Min(1, Math.Max(0, (received - SensitivityDbm) / (FullLevelDbm - SensitivityDbm)));
        }

        static double Distance(double x1, double y1, double z1, double x2, double y2, double z2)
            => Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2) + (z1 - z2) * (z1 - z2));

        // Height over the ellipsoid along the line to the earth's centre (at least MinAntennaHeight).
        static double HeightAboveEllipsoid(double x, double y, double z)
        {
            double r2 = x * x + y * y + z * z;
            double surface = 1 / Math.Sqrt((x * x + y * y) / r2 / (A * A) + z * z / r2 / (B * B));
            return Math.Max(MinAntennaHeight, Math.Sqrt(r2) - surface);
        }
    }
}
