using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

// Written (declared nowhere): the upstream signal of a 2010 two-way-stop approach (HCM2010_TWSCSupport), the
// 7th edition's rule (CoordinationHCM7th.FindUpstreamSignal) on the 2010 struct.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public partial class CoordinationHCM2010
    {
        public CoordinationHCM2010()
        {
        }

        public CoordinationHCM2010(ref HCM2010_ApproachInformationT approach)
        {
            SetUpstream(new UpstreamSignalInfo(), ref approach.isUpstreamSignalPresent, ref approach.lengthOfUpstreamSignalSegment,
                ref approach.speedOfUpstreamSignalSegment, ref approach.cycleLengthOfUpstreamSignal, ref approach.numberOfVehiclesInPlatoon,
                ref approach.doesUpstreamRefPhasePointToNode, ref approach.offsetCoordinatedUpstreamPhase);
        }

        public void PopulateUpstreamParametersForCurrentApproach(ref HCM2010_ApproachInformationT approach,
            TCIntersection node, int approachIndex)
        {
            SetUpstream(FindUpstreamSignal(node, approach.recordName), ref approach.isUpstreamSignalPresent, ref approach.lengthOfUpstreamSignalSegment,
                ref approach.speedOfUpstreamSignalSegment, ref approach.cycleLengthOfUpstreamSignal, ref approach.numberOfVehiclesInPlatoon,
                ref approach.doesUpstreamRefPhasePointToNode, ref approach.offsetCoordinatedUpstreamPhase);
        }
    }
}
