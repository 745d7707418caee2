/*
 * Groups nde, dir and lg with baseCap, green, cycle, blockStart and per-index reducedCap and
 * reducedGreen arrays.
 */
namespace SynApproachsUnit
{
    public struct TUpBlockData
    {
        public int nde;
        public int dir;
        public GrapHelpUnit.DirectionEnum lg;
        public int[] reducedCap;
        public int[] reducedGreen;
        public int baseCap;
        public int green;
        public int cycle;
        public int blockStart;
    }
}
