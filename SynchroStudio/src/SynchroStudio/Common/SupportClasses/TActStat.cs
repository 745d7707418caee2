using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// Filled by GetSigStat. Ring arrays use indexes 1 to 4, so they need five slots. ind is 0
    /// green, 1 yellow, 2 red, 3 blank red or idle. calls and pedCalls hold phase p at bit p-1.
    /// </summary>
    public struct TActStat
    {
        public bool bActuated;
        public bool bCoordinated;
        public bool bTrans;							// in transition
        public int clk10;
        public int[] ciState; // could be a problem The 1's place is the "A" for delay timers, the 10's place (1) or (2) is a binary for overlap signal
        public string[] dirs;
        public int[] forceOffs;
        public int cycle;
        public int calls;
        public int[] gap10s;										// sec
        public int[] ind;											// -1 is default
        public int[] maxGreens;
        public int[] minGreens;
        public int[] nElapsedTime10;
        public int[] activePhases, pedItvl, pedTime10;
        public int pedCalls;
        public SIM_RecallTypeEnum[] recalls;		// 0 = None, 1 = C-Max,2 = Ped, 3 = Min, 4 = Max
    };
}
