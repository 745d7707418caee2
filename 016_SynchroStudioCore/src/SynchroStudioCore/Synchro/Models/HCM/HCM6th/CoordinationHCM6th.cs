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
            approach.isUpstreamSignalPresent = false;
            approach.lengthOfUpstreamSignalSegment = 0;
            approach.speedOfUpstreamSignalSegment = 0;
            approach.cycleLengthOfUpstreamSignal = 0;
            approach.numberOfVehiclesInPlatoon = 0;
            approach.doesUpstreamRefPhasePointToNode = false;
            approach.offsetCoordinatedUpstreamPhase = 0;
        }

        public void PopulateUpstreamParametersForCurrentApproach(ref HCM6thApproachInformationT approach,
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
