/*
 * Holds capacity figures for a blocking check: the base cap, reduced capacities split into starve,
 * spill and store, reducedVC, delay and flags.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    public struct TBlockingInfo
    {
        public int cap;
        public int reducedCap;
        public int reducedCapStarve;
        public int reducedCapSpill;
        public int reducedCapStore;

        public double reducedVC;
        public double blockingDelay;
        public bool[] bBlocking;						// has flags for each section
    };
}
