using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    /// <summary>
    /// Holds blocking data for one node, direction and lane group. It has reduced capacity and
    /// green arrays, plus base capacity, green, cycle and block start.
    /// </summary>
    public struct TUpBlockData
    {
        public int nde;
        public int dir;
        public DirectionEnum lg;
        public int[] reducedCap;
        public int[] reducedGreen;
        public int baseCap;
        public int green;
        public int cycle;
        public int blockStart;
    }
}
