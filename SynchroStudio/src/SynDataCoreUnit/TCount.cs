/*
 * Count data: two-dimensional volume, status and valid-count grids, with a sum and status.
 */
namespace SynDataCoreUnit
{
    public struct TCount
    {
        public int[,] LGVols;
        public eCntStat[,] LGStats;
        public int[,] numValid;
        public int Sum;
        public eCntStat Stat;
    }
}
