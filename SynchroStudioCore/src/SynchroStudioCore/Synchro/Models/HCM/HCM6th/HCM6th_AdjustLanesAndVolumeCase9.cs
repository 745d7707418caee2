/*
 * Mirrors the previous case for an approach where the left movement runs only in the shared lane.
 * It estimates the right volume that lane carries, as the average per-lane volume minus the left
 * volume. It then either folds all left volume into right or makes the shared lane a single left
 * lane. Thru volume and lanes are always zero, and the result is appended to the message passed by
 * ref.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
  public class HCM6th_AdjustLanesAndVolumeCase9 : HCM6th_AdjustLanesAndVolume
  {
    public HCM6th_AdjustLanesAndVolumeCase9()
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
      double sharedRight;

      InitializeVolumesAndLanes(nodeData, 
        ref origLeft, ref origThru, ref origRight, ref origLeftLanes, 
        ref origThruLanes, ref origRightLanes, currentApproachIndex);
      HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, origLeft, origThru, origRight, origLeftLanes, origThruLanes, origRightLanes, 8); 
      
      // For left 100, right 400, one left lane and two right lanes, the average is 500/3 ≈ 166.7,
      // giving a shared right of about 66.7. Negative results are clamped to zero.
      sharedRight = (origLeft + origRight) / (origLeftLanes + origRightLanes) - origLeft;
      if (sharedRight < 0)
      {
        sharedRight = 0;
      }

      // The weighted shared right is compared with the whole left volume, and a tie makes the lane
      // a left lane.
      if (sharedRight * this.preferenceFactor * this.adjustmentFactor > origLeft)
      {
        currentMessage = currentMessage + "Shared lane is acting as a defacto Right." + System.Environment.NewLine;
        // Shared Lane is considered a Right Lane
        lanesLeft = HCM_SignalSupport_ReadLanesAndVolumesUnitBase.HCM_DUMMY_LANE;
        lanesThru = 0;
        lanesRight = (int)System.Math.Round(origRightLanes + 1.0, MidpointRounding.AwayFromZero);
        volLeft = 0;
        volThru = 0;
        volRight = (int)System.Math.Round(origLeft * this.equivalentLeftInRightLane + origRight, MidpointRounding.AwayFromZero);
      }
      else
      {
        currentMessage = currentMessage + "Shared lane is acting as a defacto Left." + System.Environment.NewLine;
        // Shared Lane is considered a Left Lane
        lanesLeft = 1;
        lanesThru = 0;
        lanesRight = (int)System.Math.Round(origRightLanes, MidpointRounding.AwayFromZero);
        volLeft = (int)System.Math.Round(origLeft + sharedRight * this.equivalentRightInLeftLane, MidpointRounding.AwayFromZero);
        volThru = 0;
        volRight = (int)System.Math.Round(origRight - sharedRight, MidpointRounding.AwayFromZero);
      }

      currentMessage = currentMessage + "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + System.Environment.NewLine;
      currentMessage = currentMessage + "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + System.Environment.NewLine;
      currentMessage = currentMessage + "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + System.Environment.NewLine;
      currentMessage = currentMessage + "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + System.Environment.NewLine;
    }
  }
}
