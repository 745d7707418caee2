using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    // A Bing region as the region and background windows pass it (declared nowhere; written from its callers): its
    // corners (lat/lon) and its name, copied from and to the project's BingRegions.
    public struct TBingMapRegion
    {
        public LatLon Point1;
        public LatLon Point2;
        public string RegionName;
    }
}
