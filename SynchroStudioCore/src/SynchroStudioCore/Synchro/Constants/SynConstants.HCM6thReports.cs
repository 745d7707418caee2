using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynReportUnit;

namespace SynchroStudioCore.Synchro.Constants
{
    // The HCM 6th signalized summary reads the clearance-time check as a SynConstants member; SynReportUnitUnit (built
    // in SynchroStudioCore) declares it, as SynConstants.Reports.cs names the other editions'.
    public static partial class SynConstants
    {
        /// <summary>
        /// This only forwards to the report unit, so the check's rule lives there and nothing is
        /// computed here.
        /// </summary>
        public static bool DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(int currentPhaseIndex, HCM6th_Signal mHCM6th)
        {
            return SynReportUnitUnit.DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(currentPhaseIndex, mHCM6th);
        }
    }
}
