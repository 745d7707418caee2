/*
 * Checks the conversions between network coordinates and latitude and longitude around a map
 * anchor. TGeoMath.DestLatLon places a network point by its offset from the anchor, in the given
 * unit. GrapHelpUnitUnit.GetDistanceToAnchor goes the other way and gives kilometre distances from
 * the anchor. Other tests check that TAnchorPoint.ConvertUnits keeps places unchanged and that
 * longitude wraps across the date line.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.Maps
{
    public class MapAnchorTests
    {
        private static LatLon At(double latitude, double longitude)
        {
            return new LatLon { Latitude = latitude, Longitude = longitude };
        }

        [Fact]
        public void DestLatLon_PlacesANetworkPointFromTheAnchorAndBingMapMathGivesItsZoom()
        {
            // metric network: units are decimeters; the point is 1 km east and 1 km north of the anchor
            TAnchorPoint anchor = new TAnchorPoint(2000, 3000, 39.6746586193304, -105.05156993866);

            // The offset is 12000 - 2000 = 10000 dm east and 13000 - 3000 = 10000 dm north, that
            // is 1 km each way.
            LatLon point = TGeoMath.DestLatLon(At(anchor.Latitude, anchor.Longitude), anchor.X, anchor.Y, 12000, 13000, TMeasureUnit.muMetricDm);

            Assert.Equal(39.68365183538959, point.Latitude, 9);
            Assert.Equal(-105.03988485104837, point.Longitude, 9);
            // This is the meters-per-pixel value of zoom 17 at that latitude, so ZoomLevel must
            // give 17 back.
            double metersPerPixel = 156543.04 * Math.Cos(TGeoMath.DegreeToRadian(point.Latitude)) / Math.Pow(2, 17);
            Assert.Equal(17.0, TBingMapMath.ZoomLevel(metersPerPixel, point.Latitude), 9);
        }

        [Fact]
        public void GetDistanceToAnchor_TakesALatLonBackToTheNetworkPoint()
        {
            // the way back, as TfrmBing places a tile's corner: km north and west of the anchor, then decimeters
            TAnchorPoint anchor = new TAnchorPoint(2000, 3000, 39.6746586193304, -105.05156993866);
            // The point is -5000 - 2000 = -7000 dm (0.7 km west) and 9000 - 3000 = 6000 dm (0.6 km
            // north) from the anchor.
            LatLon point = TGeoMath.DestLatLon(At(anchor.Latitude, anchor.Longitude), anchor.X, anchor.Y, -5000, 9000, TMeasureUnit.muMetricDm);

            double latDist = 0, lonDist = 0;
            GrapHelpUnitUnit.GetDistanceToAnchor(point, At(anchor.Latitude, anchor.Longitude), ref latDist, ref lonDist);

            // The distances come back in km and are multiplied by 1000 × 10 to get decimeters;
            // lonDist is subtracted, so 0.7 here means 0.7 km west.
            Assert.Equal(-5000, anchor.X - lonDist * 1000 * 10, 0);
            Assert.Equal(9000, anchor.Y + latDist * 1000 * 10, 0);
        }

        [Fact]
        public void DestLatLon_GivesTheSamePlaceAfterTheAnchorIsConvertedToMetric()
        {
            TAnchorPoint anchor = new TAnchorPoint(1000, -500, 51.5, -0.12);
            LatLon inFeet = TGeoMath.DestLatLon(At(anchor.Latitude, anchor.Longitude), anchor.X, anchor.Y, 4000, 2500, TMeasureUnit.muImperialFt);

            // 1000 ft × 3.048 = 3048 dm, which the assertion below checks.
            anchor.ConvertUnits(true);
            // The offsets are scaled by the same factor, so the point should land on the same
            // place as the one computed in feet.
            LatLon inDecimeters = TGeoMath.DestLatLon(At(anchor.Latitude, anchor.Longitude), anchor.X, anchor.Y,
                4000 / 0.328084, 2500 / 0.328084, TMeasureUnit.muMetricDm);

            Assert.Equal(3048, anchor.X);
            Assert.Equal(inFeet.Latitude, inDecimeters.Latitude, 6);
            Assert.Equal(inFeet.Longitude, inDecimeters.Longitude, 6);
        }

        [Fact]
        public void DestLatLon_WrapsLongitudeAcrossTheDateLine()
        {
            // 1000 m east at the equator is about 0.009° of longitude, which takes 179.999 past
            // 180 to about -179.992.
            LatLon point = TGeoMath.DestLatLon(At(0.0, 179.999), 0, 0, 1000, 0, TMeasureUnit.muMetricM);

            Assert.InRange(point.Longitude, -180.0, -179.99);
            Assert.Equal(0.0, point.Latitude, 12);
        }
    }
}
