/*
 * Handles an approach with no thru lanes whose left and right lanes are balanced as one group, and
 * decides whether the right-turn lane is folded into the left group or shared by lefts and rights.
 * execute derives the left volume that would join the right lane and weighs it against the right
 * volume. It then writes every ref output with thru at zero and appends the inputs and the result
 * to currentMessage.
 */
using System;

using SynchroStudioCore.Common.SupportClasses;

#pragma warning disable CS0162 // Unreachable code detected
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
public class HCM2010_AdjustLanesAndVolumeCase8 : HCM2010_AdjustLanesAndVolume
{

    public HCM2010_AdjustLanesAndVolumeCase8()
        : base()
    {
    }

    public override void execute(HCM2010_SignalNodeData nodeData, int currentApproachIndex, ref int volLeft,
                                         ref int lanesLeft, ref int volThru, ref int lanesThru,
                                         ref int volRight, ref int lanesRight, ref string currentMessage)
    {
        double sharedVolLeft = 0;
        double sharedVolThru = 0;
        double sharedVolRight = 0;
        double sharedLanesLeft = 0;
        double sharedLanesThru = 0;
        double sharedLanesRight = 0;

        double volInSharedLane = 0;

        InitializeVolumesAndLanes(nodeData, ref sharedVolLeft, ref sharedVolThru, ref sharedVolRight, ref sharedLanesLeft, ref sharedLanesThru, ref sharedLanesRight, currentApproachIndex);

        HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, sharedVolLeft, sharedVolThru, sharedVolRight, sharedLanesLeft, sharedLanesThru, sharedLanesRight, 9); 

        // Lefts in the right lane are the average volume per lane over all left and right lanes
        // less the right volume. Example: 300 lefts and 50 rights, one lane each, give 175 - 50 =
        // 125.
        volInSharedLane = ((sharedVolLeft + sharedVolRight) / (sharedLanesLeft + sharedLanesRight)) - sharedVolRight;

        if (volInSharedLane < 0)
        {
            volInSharedLane = 0;
        }
   
        // The outcome depends on the product of adjustmentFactor and preferenceFactor. With a
        // product of 1, the example's 125 > 50 takes this branch.
        if ((volInSharedLane * adjustmentFactor * preferenceFactor) > (sharedVolRight))
        {
            // If the left can be accomodated in the right lane, there is no
            //   need for a left-turn exclusive lane
            currentMessage += Environment.NewLine + "Shared lane is acting as a defacto left." + Environment.NewLine;

            // All right volume is folded into the left volume through equivalentRightInLeftLane.
            // The right group keeps only the dummy lane value and zero volume.
            lanesLeft = (int)Math.Round(Convert.ToDouble(sharedLanesLeft), MidpointRounding.AwayFromZero);
            lanesThru = 0;
            lanesRight = HCM_SignalSupport_ReadLanesAndVolumesUnitBase.HCM_DUMMY_LANE;

            volLeft = (int)Math.Round(Convert.ToDouble(sharedVolLeft + sharedVolRight * (equivalentRightInLeftLane)), MidpointRounding.AwayFromZero);
            volThru = 0;
            volRight = 0;
        }
        else
        {
            // Treat the right-turn lane as a shared left/right
            currentMessage += "Shared lane is acting as a defacto Right" + Environment.NewLine;

            // One left lane is handed over, and the right group is set to exactly one lane
            // whatever sharedLanesRight was.
            lanesLeft = (int)Math.Round(Convert.ToDouble(sharedLanesLeft - 1), MidpointRounding.AwayFromZero);
            lanesThru = 0;
            lanesRight = 1;

            // The lefts moved into that lane leave the left volume and are carried in the right
            // volume through equivalentLeftInRightLane.
            volLeft = (int)Math.Round(Convert.ToDouble(sharedVolLeft - volInSharedLane), MidpointRounding.AwayFromZero);
            volThru = 0;
            volRight = (int)Math.Round(Convert.ToDouble(sharedVolRight + volInSharedLane * (equivalentLeftInRightLane)), MidpointRounding.AwayFromZero);
        }

        currentMessage += "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
        //Step 5 Report the lane assignments and volumes
        currentMessage += "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
        currentMessage += "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
        currentMessage += "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;

    }
}
}
#pragma warning restore CS0162 // Unreachable code detected
