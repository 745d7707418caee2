using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    /// <summary>
    /// LGVols and LGStats are both indexed by stream and lane group. All arrays start null.
    /// </summary>
    public struct TCount
    {
        public int[,]	 LGVols;	// sum of vols by stream/lg, like EBLGVols[4][2][5]
        public eCntStat[,]	 LGStats;	// max stat by stream/lg
        public int[,]    numValid;	// number of entries
        public int	 Sum;		// daily sum
        public eCntStat Stat;	// the overall status
    };
}
