namespace SynchroStudioCore.Synchro.Models.HCM
{
    // The array size HCMSignalizedComputation.GetCurrentPhase sizes the phase table of SynSignal.GetPrimePhaseId by,
    // new int[2, ArrayIndexEnum.MaxMvmts.Get]: the phases a movement row holds, the second dimension of the lane
    // group's mControlPhaseIds (new int[2, 4]).
    public enum ArrayIndexEnum
    {
        /// <summary>
        /// Must equal the second dimension of mControlPhaseIds; MaxMvmts.Get() returns 4.
        /// </summary>
        MaxMvmts = 4
    }

    public static class ArrayIndexEnumExtensions
    {
        public static int Get(this ArrayIndexEnum size) => (int)size;
    }
}
