using linecalc6;

namespace SynBingRegionFrm
{
    public struct TBingMapRegion
    {
        public SIM_LatLon Point1;
        public SIM_LatLon Point2;
        public string RegionName;
    }
}
