/*
 * Handles an approach with left and right lanes but no thru lanes, where one lane is shared by
 * lefts and rights, and decides whether that lane serves the left group or the right group.
 * execute estimates the lefts and rights in the shared lane from their combined volume per lane
 * and compares the weighted right share with the left share. It then writes every ref output,
 * always with zero thru lanes and zero thru volume. The inputs and the result are appended to
 * currentMessage.
 */
using System;

using SynchroStudioCore.Common.SupportClasses;

#pragma warning disable CS0162 // Unreachable code detected
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
public class HCM2010_AdjustLanesAndVolumeCase7 : HCM2010_AdjustLanesAndVolume
{

    public HCM2010_AdjustLanesAndVolumeCase7()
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

        double leftVolInSharedLane = 0;
        double rightVolInSharedLane = 0;

        InitializeVolumesAndLanes(nodeData, ref sharedVolLeft, ref sharedVolThru, ref sharedVolRight, ref sharedLanesLeft, ref sharedLanesThru, ref sharedLanesRight, currentApproachIndex);

        HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, sharedVolLeft, sharedVolThru, sharedVolRight, sharedLanesLeft, sharedLanesThru, sharedLanesRight, 7); 

        //Set the volumes that will be used to test for sharing the opposite right turn lane
        leftVolInSharedLane = sharedVolLeft - ((sharedVolLeft + sharedVolRight) / (sharedLanesLeft + sharedLanesRight) * (sharedLanesLeft - 1));
        // The shared lane is counted among the left lanes, so its lefts are those beyond an
        // average lane's share in the other left lanes. Example: 300 lefts in 2 lanes and 100
        // rights in 1 lane give an average of 133.33 and 300 - 133.33 = 166.67 lefts.
        if (leftVolInSharedLane < 0)
        {
            leftVolInSharedLane = 0;
        }
        rightVolInSharedLane = sharedVolRight - ((sharedVolLeft + sharedVolRight) / (sharedLanesLeft + sharedLanesRight) * (sharedLanesRight));
        // Rights in the shared lane are those beyond the right lanes' own share. In the example
        // 100 - 133.33 is clamped to 0.
        if (rightVolInSharedLane < 0)
        {
            rightVolInSharedLane = 0;
        }
 
        // Weighted rights that exceed the left share hand the lane to the right group. In the
        // example, 0 rights can never beat 166.67, so the lane stays with the lefts.
        if ((rightVolInSharedLane * adjustmentFactor * preferenceFactor) > leftVolInSharedLane)
        {
            currentMessage += "Shared lane is acting as a defacto Right." + Environment.NewLine;
            // The lane leaves the left group for the right group, and its lefts are carried in the
            // right volume through equivalentLeftInRightLane.
            lanesLeft = (int)Math.Round(Convert.ToDouble(sharedLanesLeft - 1), MidpointRounding.AwayFromZero);
            lanesThru = 0;
            lanesRight = (int)Math.Round(Convert.ToDouble(sharedLanesRight + 1), MidpointRounding.AwayFromZero);

            volLeft = (int)Math.Round(Convert.ToDouble(sharedVolLeft - leftVolInSharedLane), MidpointRounding.AwayFromZero);
            volThru = 0;
            volRight = (int)Math.Round(Convert.ToDouble(sharedVolRight + (leftVolInSharedLane * (equivalentLeftInRightLane))), MidpointRounding.AwayFromZero);
        }
        else
        {
            currentMessage += "Shared lane is acting as a defacto Left." + Environment.NewLine;
            // Lane counts stay as input, and the rights in the shared lane move into the left
            // volume through equivalentRightInLeftLane.
            lanesLeft = (int)Math.Round(sharedLanesLeft, MidpointRounding.AwayFromZero);
            lanesThru = 0;
            lanesRight = (int)Math.Round(sharedLanesRight, MidpointRounding.AwayFromZero);

            volLeft = (int)Math.Round(Convert.ToDouble(sharedVolLeft + (rightVolInSharedLane * (equivalentRightInLeftLane))), MidpointRounding.AwayFromZero);
            volThru = 0;
            volRight = (int)Math.Round(Convert.ToDouble(sharedVolRight - rightVolInSharedLane), MidpointRounding.AwayFromZero);
        }

        currentMessage += "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2)  + Environment.NewLine;
        //Step 5 Report the lane assignments and volumes
        currentMessage += "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
        currentMessage += "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
        currentMessage += "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
    }
}
}
#pragma warning restore CS0162 // Unreachable code detected
