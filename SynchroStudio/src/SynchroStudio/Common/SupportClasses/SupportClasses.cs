using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// Per-vehicle state keyed by vehID. mVehLaneChange is signed, with positive values meaning
    /// lanes to the left and negative values lanes to the right.
    /// </summary>
    public class TVehInfo : TDisposalObject
    {
        public int vehID;
        public int mCircleEntryApproachId; // CCVM 1.4.0 we record the once the vehicle to which approach it entered, so don't go back to that apprroach if lanechanging later
        public int mCircleExitApproachId; // CCVM 1.4.0 we record the once the vehicle to which approach it exited, so don't go back to that apprroach if lanechanging later
        public Int32 mVehListItemLane;
        public Boolean bInEntry; // record if part/whole vehicle is in entry and exit legs at any point
        public Boolean bInExit;
        public Boolean bTailInEntry;
        public Boolean bTailInExit;
        public DirectionEnum mVehDirection;
        public SIM_PriorityEnum priority;
        public double speed;
        public double angle;
        public Int32 length;
        public Int32 mVehRouteStep;
        public Int32 mVehLaneChange;	// 0=no change; 1=1 lane left; 2=2 lanes left; -1= 1 lane right; -2=2 lanes right
    }


}
