/*
 * Value record for one signal head: node and approach ids, box type, arrays of directions and
 * channels, and a draw flag.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SimVirtualControllerDataUnit
{
    public struct SIM_VirtualControllerSignalHead
    {
        public int mNodeId;

        public SIM_SignalsBoxType mSignalsBoxType;

        public int mSignalHeadApproachId;

        public DirectionEnum[] mSignalHeadDirections;

        public int[] mSignalHeadChannels;

        public bool mToDraw;
    }
}
