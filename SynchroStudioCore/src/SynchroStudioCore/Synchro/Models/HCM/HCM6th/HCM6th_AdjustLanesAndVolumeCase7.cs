/*
 * Handles an approach with only left and right lanes, one of which is shared. It estimates the
 * left and right volume in the shared lane from the average per-lane volume. It then treats that
 * lane as a right lane or a left lane and reports zero thru volume and lanes. The original and
 * adjusted values are appended to the message passed by ref.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
  public class HCM6th_AdjustLanesAndVolumeCase7 : HCM6th_AdjustLanesAndVolume
  {
    public HCM6th_AdjustLanesAndVolumeCase7()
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
      double sharedLeft;
      double sharedRight;

      InitializeVolumesAndLanes(nodeData, 
      ref origLeft, ref origThru, ref origRight, ref origLeftLanes, 
      ref origThruLanes, ref origRightLanes, currentApproachIndex);
      HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, origLeft, origThru, origRight, origLeftLanes, origThruLanes, origRightLanes, 7);

      // The left share is whatever left volume exceeds the average load of the other left lanes.
      // For left 500, right 300, two left lanes and one right lane, the average is 800/3 ≈ 266.7.
      // That gives a shared left of about 233.3 and a shared right of about 33.3.
      sharedLeft = origLeft - (origLeft + origRight) / (origLeftLanes + origRightLanes) * (origLeftLanes - 1.0);
      if (sharedLeft < 0)
      {
        sharedLeft = 0;
      }
      sharedRight = origRight - (origLeft + origRight) / (origLeftLanes + origRightLanes) * origRightLanes;
      if (sharedRight < 0)
      {
        sharedRight = 0;
      }

      // A tie keeps the shared lane as left.
      if (sharedRight * this.adjustmentFactor * this.preferenceFactor > sharedLeft)
      {
        currentMessage = currentMessage + "Shared lane is acting as a defacto Right." + System.Environment.NewLine;
        // Shared Lane is considered a Right Lane
        lanesLeft = (int)System.Math.Round(origLeftLanes - 1.0, MidpointRounding.AwayFromZero);
        lanesThru = 0;
        lanesRight = (int)System.Math.Round(origRightLanes + 1.0, MidpointRounding.AwayFromZero);
        volLeft = (int)System.Math.Round(origLeft - sharedLeft, MidpointRounding.AwayFromZero);
        volThru = 0;
        volRight = (int)System.Math.Round(origRight + sharedLeft * this.equivalentLeftInRightLane, MidpointRounding.AwayFromZero);
      }
      else
      {
        currentMessage = currentMessage + "Shared lane is acting as a defacto Left." + System.Environment.NewLine;
        // Shared Lane is considered a Left Lane
        lanesLeft = (int)System.Math.Round(origLeftLanes, MidpointRounding.AwayFromZero);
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
