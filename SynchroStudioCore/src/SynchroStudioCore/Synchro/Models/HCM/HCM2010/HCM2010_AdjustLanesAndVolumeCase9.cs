/*
 * Handles an approach with no thru lanes whose left and right lanes are balanced as one group, and
 * decides whether the left movement is absorbed by the right group or kept in one left lane.
 * execute derives the right volume beyond the left lane's share and weighs it against the left
 * volume. It then writes every ref output with thru at zero and appends the inputs and the result
 * to currentMessage.
 */
using System;

using SynchroStudioCore.Common.SupportClasses;

#pragma warning disable CS0162 // Unreachable code detected
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
public class HCM2010_AdjustLanesAndVolumeCase9 : HCM2010_AdjustLanesAndVolume
{

    public HCM2010_AdjustLanesAndVolumeCase9()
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

        HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, sharedVolLeft, sharedVolThru, sharedVolRight, sharedLanesLeft, sharedLanesThru, sharedLanesRight, 8); 

        // This is the average volume per lane over all left and right lanes less the left volume,
        // clamped at zero. Example: 50 lefts and 300 rights, one lane each, give 175 - 50 = 125.
        volInSharedLane = ((sharedVolLeft + sharedVolRight) / (sharedLanesLeft + sharedLanesRight)) - sharedVolLeft;

        if (volInSharedLane < 0)
        {
            volInSharedLane = 0;
        }
   
        // With a factor product of 1, the example's 125 > 50 moves the lefts into the right group.
        if ((volInSharedLane * preferenceFactor * adjustmentFactor) > (sharedVolLeft))
        {
            currentMessage += "Shared lane is acting as a defacto Right." + Environment.NewLine;
            // If the left turning volume can be handled by the right
            // turn lane alone, there is no need for an left turn lane
            lanesLeft = HCM_SignalSupport_ReadLanesAndVolumesUnitBase.HCM_DUMMY_LANE;
            lanesThru = 0;
            // The right group gains a lane and carries all lefts through
            // equivalentLeftInRightLane. The left group keeps only the dummy lane value and zero
            // volume.
            lanesRight = (int)Math.Round(Convert.ToDouble(sharedLanesRight + 1), MidpointRounding.AwayFromZero);

            volLeft = 0;
            volThru = 0; 
            volRight = (int)Math.Round(Convert.ToDouble(sharedVolLeft * (equivalentLeftInRightLane) + sharedVolRight), MidpointRounding.AwayFromZero);
        }
        else
        {
            currentMessage += "Shared lane is acting as a defacto Left." + Environment.NewLine;
            // The left group is fixed at one lane and takes the rights computed above, scaled by
            // equivalentRightInLeftLane. Those rights are removed from the right volume.
            lanesLeft = 1;
            lanesThru = 0;
            lanesRight = (int)Math.Round(sharedLanesRight, MidpointRounding.AwayFromZero);

            volLeft = (int)Math.Round(Convert.ToDouble(sharedVolLeft + volInSharedLane * (equivalentRightInLeftLane)), MidpointRounding.AwayFromZero);
            volThru = 0;
            volRight = (int)Math.Round(Convert.ToDouble(sharedVolRight - volInSharedLane), MidpointRounding.AwayFromZero);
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
