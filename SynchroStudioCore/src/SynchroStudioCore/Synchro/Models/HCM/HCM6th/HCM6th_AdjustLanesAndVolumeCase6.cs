/*
 * Mirrors the left-side case for a lane shared between thru and right. It estimates the right,
 * thru and left volume in the shared lane and makes that lane either an extra right lane or a thru
 * lane. It returns rounded volumes and lane counts and appends its trace to the message passed by
 * ref. GetVolumeDistribution reuses the same estimate to split left and right volume between
 * shared and exclusive lanes.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
  public class HCM6th_AdjustLanesAndVolumeCase6 : HCM6th_AdjustLanesAndVolume
  {
    public HCM6th_AdjustLanesAndVolumeCase6()
    {
    }
    public override void execute(HCM6th_SignalNodeData nodeData, int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
    {
      double origLeft = 0;
      double origThru = 0;
      double origRight = 0;
      double origLeftLanes = 0;
      double origThruLanes = 0;
      double origRightLanes = 0;
      double sharedLeft = 0;
      double sharedThru = 0;
      double sharedRight = 0;

      InitializeVolumesAndLanes(nodeData, 
        ref origLeft, ref origThru, ref origRight, ref origLeftLanes, 
        ref origThruLanes, ref origRightLanes, currentApproachIndex);
      HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, origLeft, origThru, origRight, origLeftLanes, origThruLanes, origRightLanes, 6);

      GetCurrentSharedLaneLeftsThrusAndRights(nodeData, currentApproachIndex, ref sharedLeft, ref sharedThru, ref sharedRight);

      // A tie keeps the lane as thru. With a factor product of 2, a sharedRight of 80 against a
      // thru plus left of 150 gives 160 > 150, so the lane becomes a right lane.
      if (sharedRight * this.adjustmentFactor * this.preferenceFactor > sharedThru + sharedLeft)
      {
        currentMessage = currentMessage + "Shared lane is acting as a defacto Right." + System.Environment.NewLine;
        // Shared Lane is considered a Right Lane
        lanesLeft = (int)System.Math.Round(origLeftLanes, MidpointRounding.AwayFromZero);
        // Thru gives one lane to right. Thru and left volume in the shared lane are removed from
        // their groups and added to right in right-lane equivalents.
        lanesThru = (int)System.Math.Round(origThruLanes - 1.0, MidpointRounding.AwayFromZero);
        lanesRight = (int)System.Math.Round(origRightLanes + 1.0, MidpointRounding.AwayFromZero);
        volLeft = (int)System.Math.Round(origLeft - sharedLeft, MidpointRounding.AwayFromZero);
        volThru = (int)System.Math.Round(origThru - sharedThru, MidpointRounding.AwayFromZero);
        volRight = (int)System.Math.Round(origRight + sharedThru * this.equivalentThruInRightLane + sharedLeft * this.equivalentLeftInRightLane, MidpointRounding.AwayFromZero);
      }
      else
      {
        currentMessage = currentMessage + "Shared lane is acting as a Thru." + System.Environment.NewLine;
        // Shared Lane is considered a Thru Lane
        lanesLeft = (int)System.Math.Round(origLeftLanes, MidpointRounding.AwayFromZero);
        lanesThru = (int)System.Math.Round(origThruLanes, MidpointRounding.AwayFromZero);
        lanesRight = (int)System.Math.Round(origRightLanes, MidpointRounding.AwayFromZero);
        // Lane counts stay as read. Only the shared right volume moves into thru, scaled by
        // equivalentRightInThruLane.
        volLeft = (int)System.Math.Round(origLeft - 0, MidpointRounding.AwayFromZero);
        volThru = (int)System.Math.Round(origThru + sharedRight * this.equivalentRightInThruLane, MidpointRounding.AwayFromZero);
        volRight = (int)System.Math.Round(origRight - sharedRight, MidpointRounding.AwayFromZero);
      }

      // If only right lanes remain, lanesThru gets the dummy lane constant instead of zero.
      if (lanesRight > 0 && lanesThru == 0 && lanesLeft == 0)
      {
        lanesThru = HCM_SignalSupport_ReadLanesAndVolumesUnitBase.HCM_DUMMY_LANE;
      }

      currentMessage = currentMessage + "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + System.Environment.NewLine;
      currentMessage = currentMessage + "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + System.Environment.NewLine;
      currentMessage = currentMessage + "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + System.Environment.NewLine;
      currentMessage = currentMessage + "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + System.Environment.NewLine;
    }

    /// <summary>
    /// The right share is the per-lane right volume minus an average per-lane volume, and thru
    /// takes the rest of its lane. Every result starts at zero and is clamped at zero at the end.
    /// </summary>
    public void GetCurrentSharedLaneLeftsThrusAndRights(HCM6th_SignalNodeData nodeData, int currentApproachIndex, ref double leftVolInSharedLane, ref double thruVolInSharedLane, ref double rightVolInSharedLane)
    {
      double origLeft = 0;
      double origThru = 0;
      double origRight = 0;
      double origLeftLanes = 0;
      double origThruLanes = 0;
      double origRightLanes = 0;

      InitializeVolumesAndLanes(nodeData, 
        ref origLeft, ref origThru, ref origRight, ref origLeftLanes, 
        ref origThruLanes, ref origRightLanes, currentApproachIndex);

      leftVolInSharedLane = 0.0;
      thruVolInSharedLane = 0.0;
      rightVolInSharedLane = 0.0;

      // When the thru group also shares with its left neighbour, the average covers all three
      // movements. With one thru lane, all left and thru volume counts as sharing that lane.
      if (IsCurrentLaneGroupSharedWithLeftNeighbor(nodeData.HCM6th_localApproaches[currentApproachIndex], nodeData.HCM6th_localThruLaneGroup[currentApproachIndex]))
      {
        if (origThruLanes == 1)
        {
          leftVolInSharedLane = origLeft;
          thruVolInSharedLane = origThru;
          rightVolInSharedLane = origRight / origRightLanes - (origLeft + origThru + origRight) / (origLeftLanes + origThruLanes + origRightLanes);
          if (rightVolInSharedLane < 0.0)
          {
            rightVolInSharedLane = 0.0;
          }
        }
        else
        {
          // With several thru lanes, leftVolInSharedLane stays zero, and thru gets the per-lane
          // thru-plus-right volume minus the right share.
          rightVolInSharedLane = origRight / origRightLanes - (origLeft + origThru + origRight) / (origLeftLanes + origThruLanes + origRightLanes);
          thruVolInSharedLane = (origThru + origRight) / origThruLanes - rightVolInSharedLane;
        }
      }
      else if (origThruLanes == 1)
      {
        // Without a shared left neighbour, left volume is ignored. For right 400, thru 300 and one
        // lane each, the right share is 400 - 700/2 = 50, and thru keeps all 300.
        rightVolInSharedLane = origRight / origRightLanes - (origRight + origThru) / (origRightLanes + origThruLanes);
        thruVolInSharedLane = origThru;
      }
      else
      {
        // For right 400, thru 600, one right lane and two thru lanes: 400 - 1000/3 ≈ 66.7 right,
        // and 300 - 66.7 ≈ 233.3 thru.
        rightVolInSharedLane = origRight / origRightLanes - (origRight + origThru) / (origRightLanes + origThruLanes);
        thruVolInSharedLane = origThru / origThruLanes - rightVolInSharedLane;
      }

      if (leftVolInSharedLane < 0.0)
      {
        leftVolInSharedLane = 0.0;
      }

      if (thruVolInSharedLane < 0.0)
      {
        thruVolInSharedLane = 0.0;
      }

      if (rightVolInSharedLane < 0.0)
      {
        rightVolInSharedLane = 0.0;
      }
    }

    /// <summary>
    /// Reads its own inputs independently of execute. The exclusive counts are taken from the
    /// already rounded shared counts, so each pair sums to a whole original volume.
    /// </summary>
    public override void GetVolumeDistribution(HCM6th_SignalNodeData nodeData, ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
    {
      double origLeft = 0;
      double origThru = 0;
      double origRight = 0;
      double origLeftLanes = 0;
      double origThruLanes = 0;
      double origRightLanes = 0;
      double sharedLeft = 0;
      double sharedThru = 0;
      double sharedRight = 0;

      InitializeVolumesAndLanes(nodeData, ref origLeft, 
        ref origThru, ref origRight, ref origLeftLanes, 
        ref origThruLanes, ref origRightLanes, i);

      GetCurrentSharedLaneLeftsThrusAndRights(nodeData, i, ref sharedLeft, ref sharedThru, ref sharedRight);

      leftsInSharedLane = (int)System.Math.Round(sharedLeft, MidpointRounding.AwayFromZero);
      leftsInExclusiveLanes = (int)System.Math.Round(origLeft - leftsInSharedLane, MidpointRounding.AwayFromZero);
      rightsInSharedLane = (int)System.Math.Round(sharedRight, MidpointRounding.AwayFromZero);
      rightsInExclusiveLanes = (int)System.Math.Round(origRight - rightsInSharedLane, MidpointRounding.AwayFromZero);
    }
  }
}
