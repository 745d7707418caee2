/*
 * Groups two-dimensional volume, status and valid-count arrays with one scalar sum and one overall
 * status.
 */
using CommonEnumerations;

namespace SimDatacoreUnit
{
    public struct TCount
    {
        public int[,] LGVols;
        public CommonEnumerations.eCntStat[,] LGStats;
        public int[,] numValid;
        public int Sum;
        public CommonEnumerations.eCntStat Stat;
    }
}
