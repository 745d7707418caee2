using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// Map math helpers, used to compute the map zoom level for a given ground resolution.
    /// see https://msdn.microsoft.com/en-us/library/bb259689.aspx
    /// </summary>
    public class TBingMapMath
    {
        public TBingMapMath()
        {
        }

        /// <summary>
        /// rC is metres per pixel at zoom 0 on the equator, halving with each level. At latitude 0,
        /// 1 m/px gives about 17.26, unrounded.
        /// </summary>
        public static double ZoomLevel(double aMetersPerPixel, double aLat)
        {
            double rResult = 0;
            double rC = 156543.04;

            rResult = TGeoMath.DegreeToRadian(aLat);
            rResult = Math.Log((rC * Math.Cos(rResult)) / aMetersPerPixel, 2);

            return rResult;
        }
    }
}
