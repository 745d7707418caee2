/*
 * Handles a lane shared by the thru movement and rights, possibly with lefts too, and decides
 * whether that lane acts as a right lane or as a thru lane.
 * GetCurrentSharedLaneLeftsThrusAndRights estimates each movement's volume in the shared lane, and
 * both execute and GetVolumeDistribution rely on it. execute weighs the rights in the shared lane
 * against its other traffic and moves the lane and volumes into the right or thru group using the
 * base class's equivalence factors. It also appends the inputs and the result to currentMessage.
 * GetVolumeDistribution turns the same estimate into rounded shared and exclusive left and right
 * counts.
 */
using System;

using SynchroStudioCore.Common.SupportClasses;

#pragma warning disable CS0162 // Unreachable code detected
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
public class HCM2010_AdjustLanesAndVolumeCase6 : HCM2010_AdjustLanesAndVolume
{

    public HCM2010_AdjustLanesAndVolumeCase6()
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

        double volLeftInSharedLane = 0;
        double volThruInSharedLane = 0;
        double volRightInSharedLane = 0;

        InitializeVolumesAndLanes(nodeData, ref sharedVolLeft, ref sharedVolThru, ref sharedVolRight, ref sharedLanesLeft, ref sharedLanesThru, ref sharedLanesRight, currentApproachIndex);
 
        HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, sharedVolLeft, sharedVolThru, sharedVolRight, sharedLanesLeft, sharedLanesThru, sharedLanesRight, 6); 

        // The helper reloads the approach data itself from nodeData and the same index.
        GetCurrentSharedLaneLeftsThrusAndRights(nodeData, currentApproachIndex, ref volLeftInSharedLane, ref volThruInSharedLane, ref volRightInSharedLane);

        // The shared lane becomes a right lane when its rights, weighted by adjustmentFactor and
        // preferenceFactor, outweigh its thru and left traffic.
        if ((volRightInSharedLane * adjustmentFactor * preferenceFactor) > (volThruInSharedLane + volLeftInSharedLane))
        {
            currentMessage += "Shared lane is acting as a defacto Right." + Environment.NewLine;
            lanesLeft = (int)Math.Round(sharedLanesLeft, MidpointRounding.AwayFromZero);
            // One lane moves from the thru group to the right group, and the left lane count is
            // unchanged.
            lanesThru = (int)Math.Round(Convert.ToDouble(sharedLanesThru - 1), MidpointRounding.AwayFromZero);
            lanesRight = (int)Math.Round(Convert.ToDouble(sharedLanesRight + 1), MidpointRounding.AwayFromZero);

            // Thru and left vehicles in the lane leave their own groups. They are added to the
            // right volume through equivalentThruInRightLane and equivalentLeftInRightLane.
            volLeft = (int)Math.Round(Convert.ToDouble(sharedVolLeft - volLeftInSharedLane), MidpointRounding.AwayFromZero);
            volThru = (int)Math.Round(Convert.ToDouble(sharedVolThru - volThruInSharedLane), MidpointRounding.AwayFromZero);
            volRight = (int)Math.Round(Convert.ToDouble(sharedVolRight + (volThruInSharedLane * (equivalentThruInRightLane)) + (volLeftInSharedLane * (equivalentLeftInRightLane))), MidpointRounding.AwayFromZero);
        }
        else
        {
            currentMessage += "Shared lane is acting as a Thru." + Environment.NewLine;
            lanesLeft = (int)Math.Round(sharedLanesLeft, MidpointRounding.AwayFromZero);
            lanesThru = (int)Math.Round(sharedLanesThru, MidpointRounding.AwayFromZero);
            lanesRight = (int)Math.Round(sharedLanesRight, MidpointRounding.AwayFromZero);

            // Keeping the lane in the thru group moves only its rights into the thru volume,
            // scaled by equivalentRightInThruLane. The left volume passes through rounded, with no
            // shared-lane left estimate taken out.
            volLeft = (int)Math.Round(sharedVolLeft, MidpointRounding.AwayFromZero);
            volThru = (int)Math.Round(Convert.ToDouble(sharedVolThru + (volRightInSharedLane * (equivalentRightInThruLane))), MidpointRounding.AwayFromZero);
            volRight = (int)Math.Round(Convert.ToDouble(sharedVolRight - volRightInSharedLane), MidpointRounding.AwayFromZero);
        }

        if (lanesRight > 0) //case of a berth assignment
        {
            // Example: one thru/right shared lane plus one right lane and nothing else becomes 2
            // right lanes with 0 thru and 0 left lanes once the shared lane goes right, so
            // lanesThru takes the dummy lane value.
            if ((lanesThru == 0) && (lanesLeft == 0))
            {
                lanesThru = HCM_SignalSupport_ReadLanesAndVolumesUnitBase.HCM_DUMMY_LANE;
            }
        }

        // Approach index 1 is reported as phase 2.
        currentMessage += "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2)  + Environment.NewLine;
        //Step 5 Report the lane assignments and volumes
        currentMessage += "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
        currentMessage += "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
        currentMessage += "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
    }

    /// <summary>
    /// Estimates the left, thru and right volumes in the shared lane and clamps each to zero or
    /// more. The right share is the right volume per right lane above the average over the lanes it
    /// is balanced with.
    /// </summary>
    public void GetCurrentSharedLaneLeftsThrusAndRights(HCM2010_SignalNodeData nodeData, int currentApproachIndex,
                                                         ref double leftVolInSharedLane, ref double thruVolInSharedLane, ref double rightVolInSharedLane)
    {
        double sharedVolLeft = 0;
        double sharedVolThru = 0;
        double sharedVolRight = 0;
        double sharedLanesLeft = 0;
        double sharedLanesThru = 0;
        double sharedLanesRight = 0;

        InitializeVolumesAndLanes(nodeData, ref sharedVolLeft, ref sharedVolThru, ref sharedVolRight,
                                           ref sharedLanesLeft, ref sharedLanesThru, ref sharedLanesRight, currentApproachIndex); 

        leftVolInSharedLane = 0;
        thruVolInSharedLane = 0;
        rightVolInSharedLane = 0;

        //Determine the shared lane volumes
        if (IsCurrentLaneGroupSharedWithLeftNeighbor(nodeData.HCM2010_localApproaches[currentApproachIndex], nodeData.HCM2010_localThruLaneGroup[currentApproachIndex]))
        {
            // When the thru group is shared with its left neighbour and has a single thru lane,
            // the lane carries all lefts and thru, and rights fill it up to the all-lane average.
            // Example: 100 lefts in 0 lanes, 100 thru in 1 lane and 600 rights in 2 lanes give 300
            // - 800 / 3 = 33.33 rights.
            if (sharedLanesThru == 1)
            {
                leftVolInSharedLane = sharedVolLeft;
                thruVolInSharedLane = sharedVolThru;
                rightVolInSharedLane = (sharedVolRight / sharedLanesRight) - (sharedVolLeft + sharedVolThru + sharedVolRight) / (sharedLanesLeft + sharedLanesThru + sharedLanesRight);
                if (rightVolInSharedLane < 0)
                {
                    rightVolInSharedLane = 0;
                }
            }
            else
            {
                // With more thru lanes, the rights use the same all-lane average. The thru share
                // is the thru-plus-right volume per thru lane less the rights.
                rightVolInSharedLane = (sharedVolRight / sharedLanesRight) - (sharedVolLeft + sharedVolThru + sharedVolRight) / (sharedLanesLeft + sharedLanesThru + sharedLanesRight);
                thruVolInSharedLane = (sharedVolThru + sharedVolRight) / sharedLanesThru - rightVolInSharedLane;
            }
        }
        else
        {
            if (sharedLanesThru == 1)
            {
                // When the thru group is not shared with the left, rights and thru are balanced
                // over the right and thru lanes alone. With a single thru lane, the whole thru
                // volume counts as being in the shared lane.
                rightVolInSharedLane = sharedVolRight / sharedLanesRight - (sharedVolRight + sharedVolThru) / (sharedLanesRight + sharedLanesThru);
                thruVolInSharedLane = sharedVolThru;
            }
            else
            {
                // Example: 300 rights in 1 lane and 300 thru in 2 lanes give 300 - 600 / 3 = 100
                // rights, then 300 / 2 - 100 = 50 thru in the shared lane.
                rightVolInSharedLane = (sharedVolRight / sharedLanesRight) - ((sharedVolRight + sharedVolThru) / (sharedLanesRight + sharedLanesThru));
                thruVolInSharedLane = (sharedVolThru / sharedLanesThru) - rightVolInSharedLane;
            }
        }

        // These clamps keep every estimate non-negative, including a thru share that goes below
        // zero when the rights exceed one lane's share.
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

    public override void GetVolumeDistribution(HCM2010_SignalNodeData nodeData, ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes,
                                             int i)
    {
        double sharedVolLeft = 0;
        double sharedVolThru = 0;
        double sharedVolRight = 0;
        double sharedLanesLeft = 0;
        double sharedLanesThru = 0;
        double sharedLanesRight = 0;

        double volLeftInSharedLane = 0;
        double volThruInSharedLane = 0;
        double volRightInSharedLane = 0;

        // The totals loaded here feed the exclusive remainders below; the helper loads its own
        // copy.
        InitializeVolumesAndLanes(nodeData, ref sharedVolLeft, ref sharedVolThru, ref sharedVolRight, ref sharedLanesLeft, ref sharedLanesThru, ref sharedLanesRight, i);

        GetCurrentSharedLaneLeftsThrusAndRights(nodeData, i, ref volLeftInSharedLane, ref volThruInSharedLane, ref volRightInSharedLane);
    
        // Shared-lane lefts and rights are the helper's estimates rounded away from zero. The
        // exclusive counts are the rest of each movement's total.
        leftsInSharedLane = (int)Math.Round(volLeftInSharedLane, MidpointRounding.AwayFromZero);
        leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(sharedVolLeft - leftsInSharedLane), MidpointRounding.AwayFromZero);

        rightsInSharedLane = (int)Math.Round(volRightInSharedLane, MidpointRounding.AwayFromZero);
        rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(sharedVolRight - rightsInSharedLane), MidpointRounding.AwayFromZero);
    }
}
}
#pragma warning restore CS0162 // Unreachable code detected
