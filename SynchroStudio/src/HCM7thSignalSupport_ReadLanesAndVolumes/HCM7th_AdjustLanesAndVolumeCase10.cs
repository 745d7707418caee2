/*
 * Handles an approach whose left and right movements share a lane and which has no thru lane
 * group. The left lane group is cloned into the approach's thru slot in the shared lane-group
 * arrays. That clone is turned into a one-lane thru group carrying a token volume of 1. Flags are
 * set so other code can see that lanes were modified and which approach holds the fake thru.
 */
using System;
using log4net;
using DevExpress.Data;
using SynchroStudio.Models.V12.Core;
using HCM7thSignalSupport;
using MappedFields;
using Newtonsoft.Json.Linq;

namespace HCM7thSignalSupport_ReadLanesAndVolumes
{
	public class HCM7th_AdjustLanesAndVolumeCase10 : THCM7th_AdjustLanesAndVolume
	{
		override public void execute(int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref  int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
		{
			double _volLeft = 0;
			double _volThru = 0;
			double _volRight = 0;
			double _lanesLeft = 0;
			double _lanesThru = 0;
			double _lanesRight = 0;
			InitializeVolumesAndLanes(ref _volLeft, ref _volThru, ref _volRight, ref _lanesLeft, ref _lanesThru, ref _lanesRight, currentApproachIndex);
			// The original figures are logged before any lane group is changed.
			HCM7thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, _volLeft, _volThru, _volRight, _lanesLeft, _lanesThru, _lanesRight, 7);
			// The thru slot is passed by ref, so DeepCopyLaneGroup creates and stores a new group
			// there if the slot is empty.
			HCM7thSignalSupport_ReadLanesAndVolumesUnit.DeepCopyLaneGroup(ref HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[currentApproachIndex], ref HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[currentApproachIndex]);
			// These two shared values record that this approach's thru group is synthetic.
			HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_flagLanesModified=true;
			HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_approachIndexWithFakeThru = currentApproachIndex;
			HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[currentApproachIndex].mLaneGroupDirection = GrapHelpUnit.DirectionEnum.LN_THRU;
			// The left and right groups lose their lanes, so the single fake thru lane is the only
			// lane left in the group arrays for this approach.
			HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 1;
			HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 0;
			HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 0;
			HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[currentApproachIndex].mIsSharedBySettings = true;
			// A PHF-adjusted volume of 1 keeps the fake thru group from carrying zero demand.
			HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[currentApproachIndex].laneGroupScenario.mPHFAdjustedVol = 1;
			// Left and right volumes keep their totals with their lanes set to 0; rounding is away
			// from zero, so 12.5 becomes 13.
			volLeft = (int)Math.Round(_volLeft, MidpointRounding.AwayFromZero);
			lanesLeft = 0;
			// The thru output matches the fake group: 1 vehicle in 1 lane.
			volThru = 1;
			lanesThru = 1;
			volRight = (int)Math.Round(_volRight, MidpointRounding.AwayFromZero);
			lanesRight = 0;
			currentMessage+="Case10 : Shared LR on terminating leg of 3 legged intersection. "+System.Environment.NewLine;
			currentMessage+="Left: "+GrapHelpUnit.GrapHelpUnitUnit.dStr(volLeft)+"in "+GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesLeft)+" lanes."+System.Environment.NewLine;
			currentMessage+="Thur: "+GrapHelpUnit.GrapHelpUnitUnit.dStr(volThru)+"in "+GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesThru)+" lanes."+System.Environment.NewLine;
			currentMessage+="Right: "+GrapHelpUnit.GrapHelpUnitUnit.dStr(volRight)+"in "+GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesRight)+" lanes."+System.Environment.NewLine;
		}
	}
}
