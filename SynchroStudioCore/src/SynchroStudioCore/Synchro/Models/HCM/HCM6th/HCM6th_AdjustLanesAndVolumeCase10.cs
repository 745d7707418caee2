/*
 * Rebuilds one approach around a single thru lane. After a deep copy between its thru and left
 * lane group slots, it marks the node data as lane-modified and records the approach index. It
 * then sets the thru group to direction thru with one lane and adjusted volume 1, zeroes the left
 * and right lane counts and sets the left group's mIsSharedBySettings. The outputs pass left and
 * right volumes through with zero lanes and report thru as 1 vehicle in 1 lane.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
	public class HCM6th_AdjustLanesAndVolumeCase10 : HCM6th_AdjustLanesAndVolume
	{
		public HCM6th_AdjustLanesAndVolumeCase10() {}

		public override void execute(HCM6th_SignalNodeData nodeData, int currentApproachIndex, 
			ref int volLeft, ref int lanesLeft, 
			ref int volThru, ref int lanesThru, 
			ref int volRight, ref int lanesRight, ref string currentMessage)
		{
			double volLeftD = 0;
			double lanesLeftD = 0;
			double volThruD = 0;
			double lanesThruD = 0;
			double volRightD = 0;
			double lanesRightD = 0;
			InitializeVolumesAndLanes(nodeData,
				ref volLeftD, 
				ref volThruD, 
				ref volRightD, 
				ref lanesLeftD, 
				ref lanesThruD, 
				ref lanesRightD, 
				currentApproachIndex);
			HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
				volLeftD, volThruD, volRightD, lanesLeftD, lanesThruD, lanesRightD, 7);
			// The statements below use the thru and right slots without null checks, so both must
			// hold lane groups after this copy.
			HCM_SignalSupport_ReadLanesAndVolumesUnitBase.DeepCopyLaneGroup(ref 
				nodeData.HCM6th_localThruLaneGroup[currentApproachIndex], 
				ref nodeData.HCM6th_localLeftLaneGroup[currentApproachIndex]);
			nodeData.HCM6th_flagLanesModified = true;
			// Only one index is stored, so a call for another approach replaces it.
			nodeData.HCM6th_approachIndexWithFakeThru = currentApproachIndex;
			nodeData.HCM6th_localThruLaneGroup[currentApproachIndex].mLaneGroupDirection = DirectionEnum.LN_THRU;
			nodeData.HCM6th_localThruLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 1;
			nodeData.HCM6th_localLeftLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 0;
			nodeData.HCM6th_localRightLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 0;
			nodeData.HCM6th_localLeftLaneGroup[currentApproachIndex].mIsSharedBySettings = true;
			nodeData.HCM6th_localThruLaneGroup[currentApproachIndex].laneGroupScenario.mPHFAdjustedVol = 1;
			volLeft = (int)Math.Round(volLeftD, MidpointRounding.AwayFromZero);
			lanesLeft = 0;
			volThru = 1;
			lanesThru = 1;
			volRight = (int)Math.Round(volRightD, MidpointRounding.AwayFromZero);
			lanesRight = 0;
			currentMessage = currentMessage +  "Case10 : Shared LR on terminating leg of 3 legged intersection. " + Environment.NewLine;
			currentMessage = currentMessage +  "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + 
				" lanes." + Environment.NewLine;
			currentMessage = currentMessage +  "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + 
				" lanes." + Environment.NewLine;
			currentMessage = currentMessage +  "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + 
				" lanes." + Environment.NewLine;
		}
	}
}
