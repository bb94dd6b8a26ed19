/*
 * Checks the geodesy helpers against values worked by hand. It covers WGS84 earth-centred
 * coordinates of known points, nautical-mile distances that take height into account, and an audio
 * volume factor that is 1 at zero range, falls with distance and is zero past the horizon or at
 * zero power. Factor keeps both ends on the 41E meridian, so a range in NM becomes a latitude step
 * at 60 NM per degree.
 */
using ATC4DCS_GeoTools;
using Xunit;

namespace DorreLio.Tests
{
    public class GeoToolsTests
    {
        [Theory]
        [InlineData(0, 0, 0, 6378137, 0, 0)]
        [InlineData(90, 0, 0, 0, 0, 6356752.314)]
        [InlineData(0, 0, 1000 / 0.3048, 6379137, 0, 0)]
        public void GeodeticToECEF_KnownPlaces(double lat, double lon, double altFeet, double x, double y, double z)
        {
            var (ex, ey, ez) = GeoTools.GeodeticToECEF(lat, lon, altFeet);
            Assert.Equal(x, ex, 0.01);
            Assert.Equal(y, ey, 0.01);
            Assert.Equal(z, ez, 0.01);
        }

        [Fact]
        public void Distance_IsInNauticalMiles()
        {
            // The first call spans one degree of latitude, 44.5N to 45.5N, and must come out close
            // to 60 NM. The second call differs only in height, 1852 m written in feet, so a
            // result of 1.0 NM shows the distance is measured in three dimensions.
            Assert.Equal(60.0, GeoTools.CalculateDistanceBetweenPosistions(44.5, 40, 0, 45.5, 40, 0), 0.1);
            Assert.Equal(1.0, GeoTools.CalculateDistanceBetweenPosistions(42, 41, 0, 42, 41, 1852 / 0.3048), 1e-6);
        }

        // Transmitter at 42N 41E; receiver due north at the given distance.
        static double Factor(double nm, double altFeet1, double altFeet2, double hz, double watts)
        {
            var (x1, y1, z1) = GeoTools.GeodeticToECEF(42, 41, altFeet1);
            var (x2, y2, z2) = GeoTools.GeodeticToECEF(42 + nm / 60.0, 41, altFeet2);
            return GeoTools.AudioVolumeFactor_ECEF(x1, y1, z1, x2, y2, z2, hz, watts);
        }

        [Fact]
        public void AudioVolumeFactor_FallsWithDistance_AndIsZeroBeyondTheHorizon()
        {
            Assert.Equal(1.0, Factor(0, 20000, 20000, 305e6, 10));
            double previous = 1.0;
            foreach (double nm in new[] { 20.0, 50, 100, 200 })
            {
                double factor = Factor(nm, 20000, 20000, 305e6, 10);
                Assert.True(factor < previous, $"{nm} NM: {factor} not below {previous}");
                previous = factor;
            }
            // Two sea-level ends 100 NM apart give zero. The next line keeps the ends only 10 NM
            // apart and shows that zero watts also gives zero.
            Assert.Equal(0.0, Factor(100, 0, 0, 120e6, 50));
            Assert.Equal(0.0, Factor(10, 0, 0, 120e6, 0));
        }
    }
}
