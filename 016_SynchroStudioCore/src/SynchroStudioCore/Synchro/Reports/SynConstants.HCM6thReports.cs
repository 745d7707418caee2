using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynReportUnit;

namespace SynchroStudioCore.Synchro.Constants
{
    // Issue 12 (h-rep2): the HCM 6th signalized summary reads the clearance-time check as a SynConstants member; the
    // first commit declares it in SynReportUnitUnit (built in 016), as SynConstants.Reports.cs joins the other editions'.
    public static partial class SynConstants
    {
        public static bool DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(int currentPhaseIndex, HCM6th_Signal mHCM6th)
        {
            return SynReportUnitUnit.DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(currentPhaseIndex, mHCM6th);
        }
    }
}
