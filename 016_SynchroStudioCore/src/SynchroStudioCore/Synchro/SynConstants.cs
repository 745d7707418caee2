namespace SynchroStudioCore.Synchro.Constants
{
    // Constants of the Synchro network that SynProject names (declared nowhere in the source).
    public static partial class SynConstants
    {
        // The yellow cut-off window (tenths of a second) of the vehicles-cut-off count a loaded network starts with:
        // vehicles arriving from 2.5 s before the yellow, for 3 s (the 2.5 to 5.5 s dilemma zone).
        public const int CUT_OFF_BEFORE_YELLOW = 25;
        public const int CUT_OFF_DURATION = 30;
    }
}
