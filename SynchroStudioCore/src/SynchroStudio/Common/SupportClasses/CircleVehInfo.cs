namespace SynchroStudio.Common.SupportClasses
{
    // The roundabout's scratch vehicle record (TCircleNodePathCurve's `CircleVehInfo.gTempVehInfo`): where a vehicle is
    // on its circle path, filled by GetCirclePathVehInfo and read at once. As the older
    // CircleUnit.CircleUnitUnit.gTempVehInfo (Synchro/A-Code/SimUnits/CircleUnit.cs), this version's TVehInfo.
    public static class CircleVehInfo
    {
        /// <summary>
        /// This is one shared instance, so each fill replaces what the previous one wrote. Copy out
        /// any field that must outlive the next GetCirclePathVehInfo call.
        /// </summary>
        public static TVehInfo gTempVehInfo { get; set; } = new TVehInfo();
    }
}
