/*
 * Six ints: MOE waiting, average delay, flow rate and stops, plus cyc10 and cutOff.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    public struct TMOEInfo
    {
        public int mMOEWaiting;
        public int mMOEAverageDelayPerDecaSec;
        public int mMOEAverageFlowRate;
        public int mMOEStops;
        public int cyc10;
        public int cutOff;
    }
}
