/*
 * Holds queue check results: times, vehicle counts and volumes at two check points, plus the
 * maximum queue, blocked directions as a set and a TFlowPattern.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudioCore.Synchro.Structs
{
    public struct TQueueInfo
    {
        public int tCheckPt1;
        public int tCheckPt2;
        public int numberOfVehiclesInQueue1;
        public int numberOfVehiclesInQueue2;
        public SetOf<DirectionEnum> storeblks;
        public int volChk1;
        public int volChk2;
        public int maxQueue;
        public TFlowPattern blockTime;
    };
}
