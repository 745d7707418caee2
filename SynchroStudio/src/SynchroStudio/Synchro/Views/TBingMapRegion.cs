/*
 * Named region given by two points; SIM_LatLon aliases the core LatLon type.
 */
using SIM_LatLon = SynchroStudioCore.Common.SupportClasses.LatLon;

namespace SynchroStudio.Synchro.Views
{
    public struct TBingMapRegion
    {
        public SIM_LatLon Point1;
        public SIM_LatLon Point2;
        public string RegionName;
    }
}
