using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

// The 6th edition's coordination unit, called by HCM6th_Signal (PlatoonRate) and HCM6th_TWSCSupport (upstream
// signal of a two-way-stop approach). The 6th edition's default platoon ratios by arrival type equal the 7th
// edition's, so the rules are CoordinationHCM7th's.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public class CoordinationHCM6th : CoordinationHCM7th
    {
        /// <summary>
        /// Leaves every upstream field of the approach as it is until
        /// PopulateUpstreamParametersForCurrentApproach runs.
        /// </summary>
        public CoordinationHCM6th()
        {
        }

        // No node yet: the approach starts without an upstream signal.
        public CoordinationHCM6th(ref HCM6thApproachInformationT approach) => PopulateUpstreamParametersForCurrentApproach(ref approach, null, 0);

        /// <summary>
        /// SetUpstream gets each upstream field of the approach by ref, so it fills the caller's
        /// struct in place. It finds the signal by the approach's recordName.
        /// </summary>
        public void PopulateUpstreamParametersForCurrentApproach(ref HCM6thApproachInformationT a, TCIntersection node, int approachIndex) =>
            SetUpstream(FindUpstreamSignal(node, a.recordName), ref a.isUpstreamSignalPresent, ref a.lengthOfUpstreamSignalSegment,
                ref a.speedOfUpstreamSignalSegment, ref a.cycleLengthOfUpstreamSignal, ref a.numberOfVehiclesInPlatoon,
                ref a.doesUpstreamRefPhasePointToNode, ref a.offsetCoordinatedUpstreamPhase);
    }
}
