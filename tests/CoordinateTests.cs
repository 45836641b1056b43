/*
 * Checks coordinate conversions against fixed reference values: the Greek grid in both directions,
 * a datum shift, a Transverse Mercator projection, and inverse projections with different
 * ellipsoids and origins. Each test calls one conversion and compares the result within an
 * absolute tolerance.
 */
using SpatialReference;
using Xunit;

namespace SpatialReference.Tests
{
    public class CoordinateTests
    {
        [Fact]
        public void WorldToGreekProjectsAthens()
        {
            double[] greek = GreekGrid.WorldToGreek(new[] { 37.9715, 23.7257 });
            // The third argument is an absolute tolerance, here one hundredth of a grid unit.
            Assert.Equal(475758.930, greek[0], 0.01);
            Assert.Equal(4202400.814, greek[1], 0.01);
        }

        [Fact]
        public void GreekToWorldUnprojectsAthens()
        {
            double[] world = GreekGrid.GreekToWorld(new[] { 475758.930, 4202400.814 });
            Assert.Equal(37.9715, world[0], 1e-7);
            Assert.Equal(23.7257, world[1], 1e-7);

            // Kastellorizo lies past easting 1,000,000.
            world = GreekGrid.GreekToWorld(new[] { 1002793.754, 4014457.228 });
            // A tolerance of 1e-7 degrees is about a centimetre on the ground.
            Assert.Equal(36.147, world[0], 1e-7);
            Assert.Equal(29.588, world[1], 1e-7);
        }

        [Fact]
        public void HelmertTransformShiftsDatum()
        {
            // The expected result moves the point by about 0.00275 degrees in latitude and 0.00255
            // in longitude.
            GCoordinate shifted = new GCoordinate(new[] { -33.9, 18.4 }, 6378388, 297)
                .HelmertTransform(-87, -98, -121, 1 + 1e-6, 1e-5, -2e-5, 3e-5);
            Assert.Equal(-33.9027472958, shifted.coordinate[0], 1e-8);
            Assert.Equal(18.3974511767, shifted.coordinate[1], 1e-8);
        }

        [Fact]
        public void TransverseMercartorProjectsBerlin()
        {
            // Berlin at longitude 13.4 lies west of the meridian 15, so its easting falls below
            // 500000.
            TMProjected grid = new GCoordinate(new[] { 52.5, 13.4 }, 6378388, 297).TransverseMercartor(0.9996, 500000, 0, 15);
            Assert.Equal(391385.486, grid.coordinate[0], 0.01);
            Assert.Equal(5817977.153, grid.coordinate[1], 0.01);
        }

        [Fact]
        public void UnprojectRemovesFalseNorthing()
        {
            // 6356911.9461279465 equals 6378388 × (1 − 1/297), so this ellipsoid matches the one
            // built from 6378388 and 297 above.
            GCoordinate world = new TMProjected(259476.490, 6244327.510).Unproject(1.0, 500000, 10000000, 21, 6378388, 6356911.9461279465);
            Assert.Equal(-33.9, world.coordinate[0], 1e-7);
            Assert.Equal(18.4, world.coordinate[1], 1e-7);
            Assert.Equal(6378388, world.a);
            Assert.Equal(6356911.9461279465, world.b);

            world = new TMProjected(1002940.768, 4014746.486).Unproject(0.9996, 500000, 0, 24, 6378137, 6356752.31424518);
            Assert.Equal(36.147, world.coordinate[0], 1e-7);
            Assert.Equal(29.588, world.coordinate[1], 1e-7);
        }

        [Fact]
        public void UnprojectToWGS84ReturnsLatitudeLongitude()
        {
            // These grid values differ from the Greek grid Athens values by about 149 and 288 but
            // must give the same latitude and longitude.
            WGS84 world = new TMProjected(475907.853, 4202688.376).UnprojectToWGS84(0.9996, 500000, 0, 24);
            Assert.Equal(37.9715, world.coordinate[0], 1e-7);
            Assert.Equal(23.7257, world.coordinate[1], 1e-7);
        }
    }
}
