using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.Optimization
{
    // What the cycle length dialog (SynOptCyclesFrm) hands to SynNetwork.OptimizeCycles and gets back: its
    // settings (cycles in seconds, the zone or "%any%", the offset detail 0..2, the coordinatability factor
    // below which a signal may run uncoordinated, 0 for never) and, for each cycle tried, the MOEs and the
    // timing plans.
    public class OptimizeCyclesData
    {
        public bool IsHalfChk;
        public bool IsPreserveChk;
        public bool IsManual;
        public TCicleOptimizationMOEInfo[] CyclesOptInfos;
        public TNetNodesTimePlans[] OptimizedNetTimePlans;
        public SIM_NodeMOEType[] NodesMoeType;
        /// <summary>
        /// A single set of plans, kept apart from the per-cycle OptimizedNetTimePlans.
        /// </summary>
        public TNetNodesTimePlans TimePlansBackup;
        public int Iteration;
        public int MaxIterations;
        /// <summary>
        /// Min, max and increment are in seconds, like the other cycle settings.
        /// </summary>
        public int OptCycleWndMinCyc;
        public int OptCycleWndMaxCyc;
        public int OptCycleWndIncrCyc;
        public int AllowUnCoordFactor;
        public int OptCycleWndOffsetDetail;
        /// <summary>
        /// Starts empty rather than null. Per the class comment, "%any%" stands for every zone.
        /// </summary>
        public string OptCycleWndCurZone = string.Empty;
        public bool OptCycleWndOptSequence;
    }
}
