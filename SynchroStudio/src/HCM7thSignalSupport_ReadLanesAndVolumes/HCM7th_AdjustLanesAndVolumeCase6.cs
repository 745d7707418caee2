/*
 * Handles an approach with a shared lane next to the thru lanes. It first estimates how much left,
 * thru and right volume uses the shared lane. It then decides whether that lane behaves as an
 * extra right lane or as a thru lane, and moves lanes and volume between movements to match. The
 * same shared-lane estimate also feeds GetVolumeDistribution, which splits left and right volume
 * into shared and exclusive parts.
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
	public class HCM7th_AdjustLanesAndVolumeCase6 : THCM7th_AdjustLanesAndVolume
	{
		/// <summary>
		/// Outputs are rounded integers written through the ref parameters, and a summary is
		/// appended to currentMessage.
		/// </summary>
		override public void execute(int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref  int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
		{
			double _volLeft = 0;
			double _volThru = 0;
			double _volRight = 0;
			double _lanesLeft = 0;
			double _lanesThru = 0;
			double _lanesRight = 0;
			double leftVolInSharedLane = 0;
			double thruVolInSharedLane = 0;
			double rightVolInSharedLane = 0;
			InitializeVolumesAndLanes(ref _volLeft, ref _volThru, ref _volRight, ref _lanesLeft, ref _lanesThru, ref _lanesRight, currentApproachIndex);
			HCM7thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, _volLeft, _volThru, _volRight, _lanesLeft, _lanesThru, _lanesRight, 6);
			// The estimates come back clamped at zero.
			GetCurrentSharedLaneLeftsThrusAndRights(currentApproachIndex, ref leftVolInSharedLane, ref thruVolInSharedLane, ref rightVolInSharedLane);
			// The right volume in the shared lane is scaled by the inherited adjustment and
			// preference factors and compared with the left plus thru volume in that lane. With
			// both factors 1, a shared-lane split of right 120 against thru 80 plus left 0 picks
			// the defacto right branch.
			if (rightVolInSharedLane*adjustmentFactor * preferenceFactor > thruVolInSharedLane + leftVolInSharedLane)
			{
			    // The shared lane is acting as a defacto Right
			    currentMessage+="Shared lane is acting as a defacto Right."+System.Environment.NewLine;
			    lanesLeft = (int)Math.Round(_lanesLeft, MidpointRounding.AwayFromZero);
			    // One thru lane is relabelled as a right lane.
			    lanesThru = (int)Math.Round(Convert.ToDouble(_lanesThru - 1), MidpointRounding.AwayFromZero);
			    lanesRight = (int)Math.Round(Convert.ToDouble(_lanesRight + 1), MidpointRounding.AwayFromZero);
			    // The shared lane's left and thru volume leaves those movements.
			    volLeft = (int)Math.Round(Convert.ToDouble(_volLeft - leftVolInSharedLane), MidpointRounding.AwayFromZero);
			    volThru = (int)Math.Round(Convert.ToDouble(_volThru - thruVolInSharedLane), MidpointRounding.AwayFromZero);
			    // That left and thru volume is added to right, weighted by the equivalence factors
			    // for a right lane.
			    volRight = (int)Math.Round((_volRight) + (thruVolInSharedLane) * equivalentThruInRightLane + (leftVolInSharedLane) * equivalentLeftInRightLane, MidpointRounding.AwayFromZero);
			}
			else
			{
			    currentMessage+="Shared lane is acting as a Thru."+System.Environment.NewLine;
			    // Lane counts stay as read, and only volume moves.
			    lanesLeft = (int)Math.Round(_lanesLeft, MidpointRounding.AwayFromZero);
			    lanesThru = (int)Math.Round(_lanesThru, MidpointRounding.AwayFromZero);
			    lanesRight = (int)Math.Round(_lanesRight, MidpointRounding.AwayFromZero);
			    volLeft = (int)Math.Round(_volLeft, MidpointRounding.AwayFromZero);
			    // Right volume in the shared lane counts toward thru, weighted by
			    // equivalentRightInThruLane, and is removed from right.
			    volThru = (int)Math.Round((_volThru) + (rightVolInSharedLane) * equivalentRightInThruLane, MidpointRounding.AwayFromZero);
			    volRight = (int)Math.Round(Convert.ToDouble(_volRight - rightVolInSharedLane), MidpointRounding.AwayFromZero);
			}
			// If only right lanes remain, thru gets the dummy lane, so an approach with right
			// lanes never reports zero lanes for all three movements.
			if(lanesRight>0 && lanesThru==0 && lanesLeft==0)
			{
			    lanesThru=HCM7thSignalSupport_ReadLanesAndVolumesUnit.HCM7th_DUMMY_LANE;
			}
			// The phase number shown is twice the approach index, for example approach 3 becomes
			// phase 6.
			currentMessage+="Approach with phase "+GrapHelpUnit.GrapHelpUnitUnit.dStr(currentApproachIndex * 2)+System.Environment.NewLine;
			currentMessage+="Left: "+GrapHelpUnit.GrapHelpUnitUnit.dStr(volLeft)+"in "+GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesLeft)+" lanes."+System.Environment.NewLine;
			currentMessage+="Thur: "+GrapHelpUnit.GrapHelpUnitUnit.dStr(volThru)+"in "+GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesThru)+" lanes."+System.Environment.NewLine;
			currentMessage+="Right: "+GrapHelpUnit.GrapHelpUnitUnit.dStr(volRight)+"in "+GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesRight)+" lanes."+System.Environment.NewLine;
		}
		/// <summary>
		/// Estimates the shared lane's volume by movement as the shared movement's volume per lane
		/// minus the average volume per lane across the lanes involved.
		/// </summary>
		public void GetCurrentSharedLaneLeftsThrusAndRights (int currentApproachIndex, ref double leftVolInSharedLane, ref double thruVolInSharedLane, ref double rightVolInSharedLane)
		{
			double _volLeft = 0;
			double _volThru = 0;
			double _volRight = 0;
			double _lanesLeft = 0;
			double _lanesThru = 0;
			double _lanesRight = 0;
			InitializeVolumesAndLanes(ref _volLeft, ref _volThru, ref _volRight, ref _lanesLeft, ref _lanesThru, ref _lanesRight, currentApproachIndex);
			leftVolInSharedLane = 0;
			thruVolInSharedLane = 0;
			rightVolInSharedLane = 0;

			// The thru lane group of the approach decides whether the shared lane sits beside the
			// left movement or the right.
			if (IsCurrentLaneGroupSharedWithLeftNeighbor (HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localApproaches [currentApproachIndex], HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup [currentApproachIndex])) //'Lanegroup shared with left
			{
				if (_lanesThru == 1) //'Shared by Left Only
				{
					leftVolInSharedLane = _volLeft;
					thruVolInSharedLane = _volThru;
					// Example: L 100, T 200, R 500 in lanes 1, 1, 2 gives 500/2 - 800/4 = 250 -
					// 200 = 50 right vehicles in the shared lane.
					rightVolInSharedLane = _volRight / _lanesRight - (_volLeft + _volThru + _volRight) / (_lanesLeft + _lanesThru + _lanesRight);
					if (rightVolInSharedLane < 0)
					{
						rightVolInSharedLane = 0;
					}
				}
				else //Shared by both Left and Thru 
				{
					// In this branch the left share stays 0, and the thru share is the
					// thru-plus-right volume per thru lane minus the right share.
					rightVolInSharedLane = _volRight / _lanesRight - (_volLeft + _volThru + _volRight) / (_lanesLeft + _lanesThru + _lanesRight); 
					thruVolInSharedLane = (_volThru + _volRight) / _lanesThru - rightVolInSharedLane;
				}
			}
			else //'Lanegroup shared with Right and possibly Thru
			{
				if (_lanesThru == 1) //'Shared by Right only
				{
					// The average is taken only over right and thru lanes. For R 300 in 1 lane and
					// T 500 in 2 lanes, the right share is 300 - 800/3 ≈ 33.3.
					rightVolInSharedLane = _volRight / _lanesRight - (_volRight + _volThru) / (_lanesRight + _lanesThru);
					thruVolInSharedLane = _volThru;
				}
				else //'Shared by right and thru
				{
					rightVolInSharedLane = _volRight / _lanesRight - (_volRight + _volThru) / (_lanesRight + _lanesThru);
					// Continuing that example, the thru share is 500/2 - 33.3 ≈ 216.7.
					thruVolInSharedLane = _volThru / _lanesThru - rightVolInSharedLane;
				}
			}
			// Every share is clamped at zero, because the per-lane differences above can be
			// negative.
			if (leftVolInSharedLane < 0)
			{
				leftVolInSharedLane = 0;
			}
			if (thruVolInSharedLane < 0)
			{
				thruVolInSharedLane = 0;
			}
			if (rightVolInSharedLane < 0)
			{
				rightVolInSharedLane = 0;
			}
		}
		/// <summary>
		/// Splits approach i's left and right volume into the rounded shared-lane part and the
		/// remainder assumed to use exclusive lanes.
		/// </summary>
		override public void GetVolumeDistribution(ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
		{
			double _volLeft = 0;
			double _volThru = 0;
			double _volRight = 0;
			double _lanesLeft = 0;
			double _lanesThru = 0;
			double _lanesRight = 0;
			InitializeVolumesAndLanes(ref _volLeft, ref _volThru, ref _volRight, ref _lanesLeft, ref _lanesThru, ref _lanesRight, i);

			double leftVolInSharedLane = 0;
			double thruVolInSharedLane = 0;
			double rightVolInSharedLane = 0;
			GetCurrentSharedLaneLeftsThrusAndRights(i, ref leftVolInSharedLane, ref thruVolInSharedLane, ref rightVolInSharedLane);

			leftsInSharedLane = (int)Math.Round(leftVolInSharedLane, MidpointRounding.AwayFromZero);
			// The exclusive part is the total minus the already rounded shared part. For example,
			// left 100 with a shared estimate of 30.4 gives 30 shared and 70 exclusive.
			leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(_volLeft - leftsInSharedLane), MidpointRounding.AwayFromZero);
			rightsInSharedLane = (int)Math.Round(rightVolInSharedLane, MidpointRounding.AwayFromZero);
			rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(_volRight - rightsInSharedLane), MidpointRounding.AwayFromZero);

		}
	}
}
