namespace SynchroStudioCore.Models.V12.Core
{
    // The approach unit's constants and phase-block helpers (the values SimConstants and the legacy
    // approach unit hold).
    public static partial class ApproachUnitUnit
    {
        public static readonly int SIM_DOWN_STREAM = 0;
        public static readonly int SIM_UP_STREAM = 1;
        public static readonly int DEFAULT_STARTUP_LOST_TIME = 20;
        public static readonly int[] BLANK_PHASE_IDS_BLOCK = new int[4];

        // Whether phase p is one of the four phases of the block.
        public static bool BlockHasPhase(int p, int[] blk)
        {
            // Phase 0 marks an empty slot, so it never counts as present, even in a zero block
            // such as BLANK_PHASE_IDS_BLOCK.
            if (p == 0)
            {
                return false;
            }
            // Only the first four entries are read; a shorter block throws.
            for (int i = 0; i <= 3; i++)
            {
                if (blk[i] == p)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
