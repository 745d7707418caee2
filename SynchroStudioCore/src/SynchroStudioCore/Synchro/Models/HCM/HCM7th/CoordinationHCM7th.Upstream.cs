using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

// The upstream signal of a two-way-stop approach, which the TWSC supports
// (HCM*_TWSCSupport.InitializeIntersectionData) put into each approach of the engine's input "so that results can be
// displayed in the lists" (the movement presenters show the platoon figures when the node's "include upstream signal"
// is on). The approach is found by the label the support has already written into its recordName.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public partial class CoordinationHCM7th
    {
        /// <summary>
        /// All-default (Present false, every number zero) stands for an approach with no upstream
        /// signal, and every early exit of FindUpstreamSignal returns it.
        /// </summary>
        protected struct UpstreamSignalInfo
        {
            public bool Present;
            public double SegmentLength;      // ft
            public double SegmentSpeed;       // mph
            public double CycleLength;        // s
            public int VehiclesInPlatoon;     // arrivals per cycle on the approach
            public bool RefPhasePointsToNode; // the upstream signal is coordinated, its offset referenced to a phase
            public double Offset;             // s
        }

        public CoordinationHCM7th()
        {
        }

        // No node yet: the approach starts without an upstream signal.
        public CoordinationHCM7th(ref HCM7th_ApproachInformationT approach) => PopulateUpstreamParametersForCurrentApproach(ref approach, null, 0);

        /// <summary>
        /// Every upstream field is overwritten, so an approach whose signal can no longer be found
        /// has earlier values reset to false and zero.
        /// </summary>
        public void PopulateUpstreamParametersForCurrentApproach(ref HCM7th_ApproachInformationT a, TCIntersection node, int approachIndex) =>
            SetUpstream(FindUpstreamSignal(node, a.recordName), ref a.isUpstreamSignalPresent, ref a.lengthOfUpstreamSignalSegment,
                ref a.speedOfUpstreamSignalSegment, ref a.cycleLengthOfUpstreamSignal, ref a.numberOfVehiclesInPlatoon,
                ref a.doesUpstreamRefPhasePointToNode, ref a.offsetCoordinatedUpstreamPhase);

        // The editions' approach structs name the upstream fields alike.
        protected static void SetUpstream(UpstreamSignalInfo up, ref bool present, ref double length, ref double speed,
            ref double cycle, ref int platoon, ref bool refPhase, ref double offset)
        {
            present = up.Present;
            length = up.SegmentLength;
            speed = up.SegmentSpeed;
            cycle = up.CycleLength;
            platoon = up.VehiclesInPlatoon;
            refPhase = up.RefPhasePointsToNode;
            offset = up.Offset;
        }

        // The signal at the far end of the approach's link, if there is one.
        protected static UpstreamSignalInfo FindUpstreamSignal(TCIntersection node, sbyte[] recordName)
        {
            var info = new UpstreamSignalInfo();
            if (node == null)
                return info;
            // Ids are one-based: a label at array position 2 gives 3, and an unknown label gives
            // -1 + 1 = 0, which the next check rejects.
            int approachId = Array.IndexOf(CoreApproach.APPROACH_WORLD_POINT_LABELS, recordName.SbyteArrayToString()) + 1;
            if (approachId < 1 || approachId > 9 || node.mApproachs[approachId] == null)
                return info;
            // Only a signal at the adjacent node counts; any other kind of node there leaves the
            // approach without an upstream signal.
            if (!(node.GetNodeNet() is TCNetwork net) || !(net.NetNode(node.GetAdjacentNodeId(approachId)) is TCSignal upstream))
                return info;
            TCApproach approach = node.mApproachs[approachId];
            info.Present = true;
            info.SegmentLength = approach.InputApproachLinkDistance();
            info.SegmentSpeed = approach.approachScenario.mApproachSpeed;
            if (net.mIsMetric)
            {
                info.SegmentLength *= GrapHelpUnitUnit.METER_TO_FEET;
                // km/h to mph: 50 km/h × 3.2808 × 1000 / 5280 ≈ 31 mph.
                info.SegmentSpeed *= GrapHelpUnitUnit.METER_TO_FEET * 1000 / GrapHelpUnitUnit.FEET_IN_MILE;
            }
            TCTimePlan plan = upstream.mSignalTimePlan;
            // Cycle is held in tenths of a second, so 900 gives 90 s; with no time plan it is 0,
            // which also makes the platoon size 0.
            info.CycleLength = plan != null ? plan.timePlanScenario.mTimePlanCycle / 10d : 0;
            int volume = 0;
            // Volume is summed over this approach's own lane groups, with negative volumes counted
            // as 0.
            foreach (TCLaneGroup lg in approach.lngrps)
            {
                if (lg != null)
                    volume += Math.Max(0, lg.laneGroupScenario.mLaneGroupVolume);
            }
            // Hourly volume to vehicles per cycle: 600 veh/h at 90 s gives 15; 580 veh/h gives
            // 14.5, which rounds away from zero to 15.
            info.VehiclesInPlatoon = (int)Math.Round(volume * info.CycleLength / 3600, MidpointRounding.AwayFromZero);
            info.RefPhasePointsToNode = upstream.GetControlType() == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE;
            info.Offset = plan != null && info.RefPhasePointsToNode ? plan.GetTimePlanOffset() / 10d : 0;
            return info;
        }
    }
}
