using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

// The upstream signal of a 2010 two-way-stop approach (HCM2010_TWSCSupport), the 7th edition's rule
// (CoordinationHCM7th.FindUpstreamSignal) on the 2010 struct.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public partial class CoordinationHCM2010
    {
        public CoordinationHCM2010()
        {
        }

        // No node yet: the approach starts without an upstream signal.
        public CoordinationHCM2010(ref HCM2010_ApproachInformationT approach) => PopulateUpstreamParametersForCurrentApproach(ref approach, null, 0);

        /// <summary>
        /// Every upstream field goes by ref, so SetUpstream writes straight into the caller's
        /// approach struct instead of a copy. The signal is looked up by the approach's record
        /// name.
        /// </summary>
        public void PopulateUpstreamParametersForCurrentApproach(ref HCM2010_ApproachInformationT a, TCIntersection node, int approachIndex) =>
            SetUpstream(FindUpstreamSignal(node, a.recordName), ref a.isUpstreamSignalPresent, ref a.lengthOfUpstreamSignalSegment,
                ref a.speedOfUpstreamSignalSegment, ref a.cycleLengthOfUpstreamSignal, ref a.numberOfVehiclesInPlatoon,
                ref a.doesUpstreamRefPhasePointToNode, ref a.offsetCoordinatedUpstreamPhase);
    }
}
