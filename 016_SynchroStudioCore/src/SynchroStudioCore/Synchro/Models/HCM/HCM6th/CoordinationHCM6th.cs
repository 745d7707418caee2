using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

// Written (declared nowhere in the first commit): the 6th edition's coordination unit, called by HCM6th_Signal
// (PlatoonRate) and HCM6th_TWSCSupport (upstream signal of a two-way-stop approach). The 6th edition's default
// platoon ratios by arrival type equal the 7th edition's, so the rules are CoordinationHCM7th's.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public class CoordinationHCM6th : CoordinationHCM7th
    {
        public CoordinationHCM6th()
        {
        }

        public CoordinationHCM6th(ref HCM6thApproachInformationT approach)
        {
            SetUpstream(new UpstreamSignalInfo(), ref approach.isUpstreamSignalPresent, ref approach.lengthOfUpstreamSignalSegment,
                ref approach.speedOfUpstreamSignalSegment, ref approach.cycleLengthOfUpstreamSignal, ref approach.numberOfVehiclesInPlatoon,
                ref approach.doesUpstreamRefPhasePointToNode, ref approach.offsetCoordinatedUpstreamPhase);
        }

        public void PopulateUpstreamParametersForCurrentApproach(ref HCM6thApproachInformationT approach,
            TCIntersection node, int approachIndex)
        {
            SetUpstream(FindUpstreamSignal(node, approach.recordName), ref approach.isUpstreamSignalPresent, ref approach.lengthOfUpstreamSignalSegment,
                ref approach.speedOfUpstreamSignalSegment, ref approach.cycleLengthOfUpstreamSignal, ref approach.numberOfVehiclesInPlatoon,
                ref approach.doesUpstreamRefPhasePointToNode, ref approach.offsetCoordinatedUpstreamPhase);
        }
    }
}
