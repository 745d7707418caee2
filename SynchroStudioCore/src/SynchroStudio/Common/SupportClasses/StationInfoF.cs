namespace SynchroStudio.Common.SupportClasses
{
    // A station (distance along a line) and offset (to its left) in floating point: the float line calculations'
    // StationInfo (LineCalcFloatUnitUnit, the node paths, TVehicle). As the older LineCalcFloatUnit.StationInfoF
    // (MapFloatUnit/LineCalcFloatStruct.cs), in this version's namespace.
    public struct StationInfoF
    {
        public double station;
        /// <summary>
        /// Measured to the left, so a point right of the line has a negative offset.
        /// </summary>
        public double offset;
    }
}
