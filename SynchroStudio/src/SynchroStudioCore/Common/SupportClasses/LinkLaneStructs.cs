namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Struct fields start at zero and the arrays start null until assigned.
    /// </summary>
    public struct LaneDetectInfo
    {
        public int[] mDetectorExtendPhases;      // single int array for detector Extend phases
        public int mDetectorSwitchPhase;         // single int for detector switch phase
        public int mDetectorsNumber;
        public DetectInfo[] mDetectors;
    }
}
