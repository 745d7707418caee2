// The named numbers of the HCM 2010 signalized readers. SynchroStudio's older copy of the same reader
// (SignalHCM2010SupportParseData) writes them as literals: the four local approaches, the protected (0) / permitted (1)
// row of mControlPhaseIds, the rings' reference phases 1 and 2.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public partial class HCM_CommonConstantsBase
    {
        /// <summary>
        /// These names carry no meaning of their own; the meaning lies in where each is used.
        /// </summary>
        public const int HCM_ZERO = 0;
        public const int HCM_ONE = 1;
        public const int HCM_TWO = 2;
        public const int HCM_FOUR = 4;
        public const int NUMBER_OF_LOCAL_APPROACHES_IN_ANY_INTERSECTION = 4;
        /// <summary>
        /// Index 0 is the protected row and index 1 the permitted row of mControlPhaseIds.
        /// </summary>
        public const int INT_ARRAY_INDEX_0_SIGNAL_CALCS = 0;
        public const int INT_ARRAY_INDEX_1_SIGNAL_CALCS = 1;
        public const int UNIVERSAL_ARRAY_INDEX_1 = 1;
        public const int UNIVERSAL_ARRAY_INDEX_2 = 2;
        // The phase table SynSignal.GetPrimePhaseId fills (the 2010 vehicle window's handler sizes it by these): a protected
        // and a permitted row of up to four phases each, as the 6th/7th handlers allocate it (new int[2, 4]).
        public const int MAX_QUEUEING_GROUP = 2;
        /// <summary>
        /// 2 × 4 gives 8 entries, the same shape as new int[2, 4].
        /// </summary>
        public const int MAX_PHASE_BLOCKS = 4;
    }
}
