namespace SynchroStudioCore.Synchro.Constants
{
    public static partial class SynConstants
    {
        // Result codes of the HCM two-way stop computation (HCM_TwoWayStopControl): 0 when the analysis ran,
        // 2 when it stopped on an input error and wrote its message into the input's errorMessage.
        public const int SUCCESSFUL = 0;
        /// <summary>
        /// On FAILED the reason is in the input's errorMessage, not in the code.
        /// </summary>
        public const int FAILED = 2;
    }
}
