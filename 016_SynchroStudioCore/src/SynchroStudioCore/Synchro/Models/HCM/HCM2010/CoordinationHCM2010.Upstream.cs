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
            approach.isUpstreamSignalPresent = false;
            approach.lengthOfUpstreamSignalSegment = 0;
            approach.speedOfUpstreamSignalSegment = 0;
            approach.cycleLengthOfUpstreamSignal = 0;
            approach.numberOfVehiclesInPlatoon = 0;
            approach.doesUpstreamRefPhasePointToNode = false;
            approach.offsetCoordinatedUpstreamPhase = 0;
        }

        public void PopulateUpstreamParametersForCurrentApproach(ref HCM2010_ApproachInformationT approach,
            TCIntersection node, int approachIndex)
        {
            UpstreamSignalInfo up = FindUpstreamSignal(node, approach.recordName);
            approach.isUpstreamSignalPresent = up.Present;
            approach.lengthOfUpstreamSignalSegment = up.SegmentLength;
            approach.speedOfUpstreamSignalSegment = up.SegmentSpeed;
            approach.cycleLengthOfUpstreamSignal = up.CycleLength;
            approach.numberOfVehiclesInPlatoon = up.VehiclesInPlatoon;
            approach.doesUpstreamRefPhasePointToNode = up.RefPhasePointsToNode;
            approach.offsetCoordinatedUpstreamPhase = up.Offset;
        }
    }
}
