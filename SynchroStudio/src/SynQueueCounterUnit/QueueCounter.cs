/*
 * Holds queue-tracking state. TQueue keeps front and back queue values alongside time, distance
 * and flow-rate arrays. TQueueInfo keeps checkpoint times, vehicle counts, check volumes, a
 * direction set and a blocking flow pattern.
 */
using AdditionalClasses;
using GrapHelpUnit;
using SynArrivalUnit;

namespace SynQueueCounterUnit
{
    public struct TQueue
    {
        public int FrontQueue;
        public int BackQueue;
        public int nPtsBack;
        public int nPtsFront;
        public int frontRate;
        public int backRate;
        /// <summary>
        /// These arrays are null in a new struct until they are allocated.
        /// </summary>
        public int[] FrontTimes;
        public int[] FrontDists;
        public int[] BackTimes;
        public int[] BackDists;
        public int[] FlowRates;
    }

    public struct TQueueInfo
    {
        public int tCheckPt1;
        public int tCheckPt2;
        public int numberOfVehiclesInQueue1, numberOfVehiclesInQueue2;
        public SetOf<DirectionEnum> storeblks;
        public int volChk1;
        public int volChk2;
        public int maxQueue;
        public TFlowPattern blockTime;
    }
}
