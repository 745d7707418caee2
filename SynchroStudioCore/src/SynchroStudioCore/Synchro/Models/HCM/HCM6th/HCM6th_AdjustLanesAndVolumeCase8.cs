/*
 * Handles a left and right approach where the right movement runs only in the shared lane. It
 * estimates the left volume that lane carries, as the average per-lane volume minus the right
 * volume. It then either folds the whole right volume into left or turns the lane into a single
 * right lane. Thru volume and lanes are always zero, and the result is appended to the message
 * passed by ref.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
  public class HCM6th_AdjustLanesAndVolumeCase8 : HCM6th_AdjustLanesAndVolume
  {
    public HCM6th_AdjustLanesAndVolumeCase8()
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
      InitializeVolumesAndLanes(nodeData, 
        ref origLeft, ref origThru, ref origRight, ref origLeftLanes, 
        ref origThruLanes, ref origRightLanes, currentApproachIndex);
      HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, origLeft, origThru, origRight, origLeftLanes, origThruLanes, origRightLanes, 9);

      // For left 400, right 100, two left lanes and one right lane, the average is 500/3 ≈ 166.7,
      // giving a shared left of about 66.7. Negative results are clamped to zero.
      sharedLeft = (origLeft + origRight) / (origLeftLanes + origRightLanes) - origRight;
      if (sharedLeft < 0)
      {
        sharedLeft = 0;
      }

      // The weighted shared left is compared with the whole right volume, and a tie makes the lane
      // a right lane.
      if (sharedLeft * this.adjustmentFactor * this.preferenceFactor > origRight)
      {
        currentMessage = currentMessage + System.Environment.NewLine + "Shared lane is acting as a defacto left." + System.Environment.NewLine;
        // Shared Lane is considered a Left Lane
        lanesLeft = (int)System.Math.Round(origLeftLanes, MidpointRounding.AwayFromZero);
        lanesThru = 0;
        // All right volume moves into left in left-lane equivalents. The right group keeps only
        // the dummy lane and zero volume.
        lanesRight = HCM_SignalSupport_ReadLanesAndVolumesUnitBase.HCM_DUMMY_LANE;
        volLeft = (int)System.Math.Round(origLeft + origRight*this.equivalentRightInLeftLane, MidpointRounding.AwayFromZero);
        volThru = 0;
        volRight = 0;
      }
      else
      {
        currentMessage = currentMessage + "Shared lane is acting as a defacto Right" + System.Environment.NewLine;
        // Shared Lane is considered a Right Lane
        lanesLeft = (int)System.Math.Round(origLeftLanes - 1.0, MidpointRounding.AwayFromZero);
        lanesThru = 0;
        lanesRight = 1;
        volLeft = (int)System.Math.Round(origLeft - sharedLeft, MidpointRounding.AwayFromZero);
        volThru = 0;
        volRight = (int)System.Math.Round(origRight + sharedLeft * this.equivalentLeftInRightLane, MidpointRounding.AwayFromZero);
      }

      currentMessage = currentMessage + "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + System.Environment.NewLine;
      currentMessage = currentMessage + "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + System.Environment.NewLine;
      currentMessage = currentMessage + "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + System.Environment.NewLine;
      currentMessage = currentMessage + "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + System.Environment.NewLine;
    }
  }
}
