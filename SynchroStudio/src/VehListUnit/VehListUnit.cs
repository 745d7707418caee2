/*
 * Holds per-vehicle fields with no behaviour beyond what TDisposalObject provides: ids, speed,
 * length, angle, lane and direction values, circle approach ids, and entry and exit flags.
 */
using log4net;
using DHeapUnit;
using GrapHelpUnit;

namespace VehListUnit
{
    public class TVehInfo : TDisposalObject
    {
        public int vehID;
        public int mVehRouteStep;
        public SIM_PriorityEnum priority;
        public DirectionEnum mVehDirection;
        public int mVehListItemLane;
        public double speed;
        public int mVehLaneChange;
        public int length;

        public bool bInExit;
        public bool bTailInExit;
        public double angle;
        public int mCircleEntryApproachId;
        public int mCircleExitApproachId;

        public bool bInEntry;
        public bool bTailInEntry;
    }
}
