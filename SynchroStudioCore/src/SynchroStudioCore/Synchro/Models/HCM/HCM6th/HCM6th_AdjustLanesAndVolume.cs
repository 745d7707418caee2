/*
 * Shared groundwork for the per-case lane and volume adjustments of one signal approach.
 * Subclasses call InitializeVolumesAndLanes to read the left, thru and right volume and lane count
 * from the node data's local lane group arrays. They then compare turn flows against competing
 * flows scaled by adjustmentFactor and preferenceFactor, and move volume between movements with
 * the equivalent* multipliers. The two neighbor tests report whether a lane group shares its
 * movement with the group beside it.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
	public class HCM6th_AdjustLanesAndVolume : HCM6th_AdjustLanesAndVolumeBase
	{
        /// <summary>
        /// The two factors are always applied together, so a turn flow is scaled by 0.9 × 0.67 ≈
        /// 0.603 before it is compared with the flow it competes with.
        /// </summary>
        public double adjustmentFactor = 0.9;
		public double preferenceFactor = 0.67;
		/// <summary>
		/// Each equivalent* value multiplies a movement's volume when that volume moves into
		/// another movement's lane; equivalentLeftInThruLane is 1.4, so 100 lefts add 140 to thru.
		/// </summary>
		public double equivalentThruInLeftLane = 10.0 / 14.0;
		public double equivalentRightInLeftLane = 0.9333333333333332;
		public double equivalentLeftInThruLane = 21.0 / 15.0;
		public double equivalentRightInThruLane = 22.5 / 15.0;
		public double equivalentLeftInRightLane = 15.0 / 14.0;
		public double equivalentThruInRightLane = 10.0 / 15.0;

        /// <summary>
        /// All six outputs are zeroed first, so an absent lane group gives zero volume and zero
        /// lanes, and callers' checks such as lanesLeft &lt; 1 rely on that. The argument order is
        /// three volumes, then three lane counts, which differs from execute's order.
        /// </summary>
        public void InitializeVolumesAndLanes(HCM6th_SignalNodeData nodeData,
			ref double volLeft, ref double volThru,
			ref double volRight, ref double lanesLeft,
			ref double lanesThru, ref double lanesRight, int currentApproachIndex) 
		{
			volLeft = 0;
			lanesLeft = 0;
			if (nodeData.HCM6th_localLeftLaneGroup[currentApproachIndex] != null) { 
				volLeft = HCM6th_SignalSupportLanesAndVolumes.GetCurrentVolume(nodeData.HCM6th_localLeftLaneGroup[currentApproachIndex]);
				lanesLeft = nodeData.HCM6th_localLeftLaneGroup[currentApproachIndex].mLaneGroupLanesNumber; 
			}
			volThru = 0;
			lanesThru = 0;
			if (nodeData.HCM6th_localThruLaneGroup[currentApproachIndex] != null)
			{
				volThru = HCM6th_SignalSupportLanesAndVolumes.GetCurrentVolume(nodeData.HCM6th_localThruLaneGroup[currentApproachIndex]);
				lanesThru = nodeData.HCM6th_localThruLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
			}
			volRight = 0;
			lanesRight = 0;
			if (nodeData.HCM6th_localRightLaneGroup[currentApproachIndex] != null)
			{
				volRight = HCM6th_SignalSupportLanesAndVolumes.GetCurrentVolume(nodeData.HCM6th_localRightLaneGroup[currentApproachIndex]);
				lanesRight = nodeData.HCM6th_localRightLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
			}
		}

		/// <summary>
		/// Returns false when the approach, the lane group or its right neighbor for the group's
		/// direction is null, and true only when the compliance helper reports sharing.
		/// </summary>
		public bool IsCurrentLaneGroupSharedWithRightNeighbor(TCApproach currentApproach, TCLaneGroup currentLaneGroup) 
		{
			bool isShared = false;
			isShared = false;
			if (currentApproach == null) {
				return isShared;
			}
			if (currentLaneGroup == null) {
				return isShared;
			}
			TCLaneGroup rightLaneGroup = HCM6th_SignalSupportNodeCompliance.GetRightNeighbor(currentApproach, 
																							 currentLaneGroup.mLaneGroupDirection);
			if (rightLaneGroup == null) {
				return isShared;
			}
			if (HCM6th_SignalSupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup, rightLaneGroup)) 
			{
				isShared = true;
			}
			return isShared;
		}

		/// <summary>
		/// Same rule as the right-side test, applied to the left neighbor.
		/// </summary>
		public bool IsCurrentLaneGroupSharedWithLeftNeighbor(TCApproach currentApproach, TCLaneGroup currentLaneGroup) 
		{
			bool isShared = false;
			isShared = false;
			if (currentApproach == null) {
				return isShared;
			}
			if (currentLaneGroup == null) {
				return isShared;
			}
			TCLaneGroup leftNeighbor = HCM6th_SignalSupportNodeCompliance.GetLeftNeighbor(currentApproach, 
																						  currentLaneGroup.mLaneGroupDirection);
			if (leftNeighbor == null) {
				return isShared;
			}
			if (HCM6th_SignalSupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup, leftNeighbor)) 
			{
				isShared = true;
			}
			return isShared;
		}
	}
}
