/*
 * Turns a ground resolution in meters per pixel at a given latitude into a fractional zoom level.
 */
using System;
using GeoMath;

namespace BingMapMath {
    public class TBingMapMath {
        public static double ZoomLevel( double aMetersPerPixel, double aLat ) {
            double b = 0;
            double EquatorialCircumference = 156543.04; // meters
            b = TGeoMath.DegreeToRadian( aLat );
            // This is the base-2 log of the ratio; at latitude 0 and 152.87 m/px the ratio is
            // about 1024, which gives zoom 10.
            return Math.Log( EquatorialCircumference * Math.Cos( b ) / aMetersPerPixel, 2 );
        }
    }
}
