/*
 * Holds a session's simulation constants as public fields: thirty-nine ints and one double. The
 * class has no methods and no checks, so whatever fills it decides every value and range, and
 * readers get the numbers exactly as stored.
 */
namespace SynchroStudioCore.Models
{
    /// <summary>
    /// The simulation constants of a session (SynchroProjectModel.ProjectParameters), set by
    /// CoreProject.SetupProjectConstants for the network's units (distances in tenths of a foot or
    /// centimetres, speeds and times in tenths).
    /// </summary>
    public class ProjectParameters
    {
        /// <summary>
        /// A new instance holds 0 in every field until something assigns it, so a zero cannot be
        /// told apart from a field that was never set.
        /// </summary>
        public int AheadDist;
        public int arrowScale;
        public int availableDistBehindMinLinkLength;
        public int backDist;
        public int endDist;
        public int followTime;
        public int gAccelMax;
        public int gAccelMin;
        public int gCrosswalkStandardWidth;
        public int gDistanceToFrontVehicleToStartMoving;
        public int gEfficientSpeed;
        public int gIntervalBetweenVehs10;
        public int gMaxLength10;
        public int gMinCurveRad;
        public int gMinLaneChangeDist;
        public int gMinLaneChangeDistAllow;
        public int gMinLaneChangeTime;
        public int gMinSpeedForLaneChange;
        public int gPedOffset;
        public int gSlowSpeed;
        public int gStartMovingSpeed;
        public int gStopApproveDist10;
        public int gStopMovingSpeed;
        public int gVehHardDeceleration;
        public int gVehMaxDeceleration;
        public int gVehNormalDecelPlus;
        public int gVehNormalDeceleration;
        public int gYieldApproveDist10;
        public int mDashIntv;
        public int mDashLength;
        public int maxDetectDist;
        public int maxDetectSize;
        public int maxReactTime;
        public int normDetectSize;
        public int pedRightTime;
        public int pedSetBack;
        public int pedTime;
        public int sneakDist10;
        public int typLength;
        /// <summary>
        /// The only field that is not an int, so it can hold fractional values that the int fields
        /// cannot.
        /// </summary>
        public double gPedSpeed;
    }
}
