namespace SynchroStudio.Common.SupportClasses
{
    // A station (distance along a line) and offset (to its left) in floating point: the float line calculations'
    // StationInfo (LineCalcFloatUnitUnit, the node paths, TVehicle). Joined from the older
    // LineCalcFloatUnit.StationInfoF (MapFloatUnit/LineCalcFloatStruct.cs) into this version's namespace.
    public struct StationInfoF
    {
        public double station;
        public double offset;
    }
}
