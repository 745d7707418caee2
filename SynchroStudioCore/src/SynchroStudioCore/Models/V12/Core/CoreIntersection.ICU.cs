namespace SynchroStudioCore.Models.V12.Core
{
    // The ICU results of an intersection (here, where the report writer and SynchroTableReportBase read them), with
    // the ICU diamond members of the legacy intersection (TCLegacyIntersection): the diamond's partner nodes and its
    // isolated, leading and lagging ICUs and storage.
    public partial class CoreIntersection
    {
        // ICU results (seconds), by approach id where indexed; filled by SynNodeSModel.PerformICUCalc.
        public double ICUTotal;
        public double ICUCombined;
        /// <summary>
        /// Indexed by approach id, so with 10 slots the id must stay below 10.
        /// </summary>
        public double[] ICUProtTime = new double[10];
        public double[] ICUPermTime = new double[10];
        public double[] ICUSplitTime = new double[10];
        public double[] ICUDirTime = new double[10];
        // Right turn checks, by approach id and direction: the reference times of the cross street through and
        // of the opposing left turn that go to the same leg, and their sum with the right turn's.
        public double[,] ICUCrossThruRef = new double[10, 7];
        public double[,] ICUOnLeftRef = new double[10, 7];
        public double[,] ICURightTimeSum = new double[10, 7];
        public int ICUDiamondI;
        public double icuTravelTime;

        // ICU diamond
        public int[] ICUDiamondD = new int[4];
        public double ICUDIso;
        public double ICUDLeading;
        public double ICUDLagging;
        public bool ICUDLaggingAllowed;
        public bool ICUDLeadLagAllowed;
        public double icuStoreTh;
        public double icuStoreLt;
        public double icuVStoreTh;
        public double icuVStoreLt;
        public double icuVStoreOff;
    }
}
