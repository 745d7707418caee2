/*
 * Splits an approach's left, thru and right volumes over its lanes when both turning movements may
 * share a lane with the thru movement, then decides for each side whether that shared lane stays
 * in the thru group or joins the turning group. execute loads the approach's volumes and lane
 * counts through the base class and estimates the turning volume in each shared lane. It then
 * balances the thru volume over the lanes, overwrites every ref lane and volume output, and
 * appends a report to currentMessage. GetVolumeDistribution repeats the same shared-lane estimate
 * on its own and rounds it into shared and exclusive counts for lefts and rights.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

#pragma warning disable CS0162 // Unreachable code detected
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_AdjustLanesAndVolumeCase4 : HCM2010_AdjustLanesAndVolume
    {

        public HCM2010_AdjustLanesAndVolumeCase4()
            : base()
        {
        }

        /// <summary>
        /// The six ref lane and volume outputs are written without reading their incoming values.
        /// currentMessage keeps its prior text, and the original inputs and the new assignment are
        /// appended to it.
        /// </summary>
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
            double volRightInSharedLane = 0;

            double adjustedThruVolume = 0;
            double adjustedLeftVolume = 0;
            double adjustedRightVolume = 0;

            double laneWidth = 0;

            InitializeVolumesAndLanes(nodeData, ref sharedVolLeft, ref sharedVolThru, ref sharedVolRight, ref sharedLanesLeft, ref sharedLanesThru, ref sharedLanesRight, currentApproachIndex); 

            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, sharedVolLeft, sharedVolThru, sharedVolRight, sharedLanesLeft, sharedLanesThru, sharedLanesRight, 4); 

            //Step 1
            volLeftInSharedLane = 0;
            // Turns enter the shared lane only when their volume per lane exceeds the thru volume
            // per lane. Example: 300 lefts in 1 lane against 600 thru in 3 lanes gives 300 > 200,
            // so the shared lane gets 300 / (1 + 2 * 1) = 100 lefts.
            if (sharedVolLeft / (sharedLanesLeft) > sharedVolThru / (sharedLanesThru))
            {
                volLeftInSharedLane = sharedVolLeft / (1 + 2 * sharedLanesLeft);
            }

            //Step 2
            volRightInSharedLane = 0;
            if (sharedVolRight / (sharedLanesRight) > sharedVolThru / (sharedLanesThru))
            {
                volRightInSharedLane = sharedVolRight / (1 + 2 * sharedLanesRight);
            }

            // This is the count of thru lanes left once one shared lane on each side is taken out.
            // Three thru lanes give 1, and two or fewer give no such lane.
            laneWidth = sharedLanesThru - 2;
            if (laneWidth > 0) //Only the shared left/thru or thru/right lanes are adjusted.
            {
                //Step 3 -- Adjust the lanes by allocating the block of thru volume into a thru lane and the fraction into the other two lanes.
                adjustedThruVolume = (sharedVolThru + volLeftInSharedLane + volRightInSharedLane) * (laneWidth) / (2 + (laneWidth));
                // Thru volume plus the shared-lane turns is spread evenly over laneWidth + 2
                // lanes. adjustedThruVolume is the share of the pure thru lanes, and each shared
                // lane's thru volume is one lane's share minus its turns. Example: 600 thru, 100
                // shared lefts, no shared rights and laneWidth 1 give 700 * 1 / 3 = 233.33 thru,
                // 133.33 thru beside the lefts and 233.33 beside the rights.
                adjustedLeftVolume = adjustedThruVolume / (laneWidth) - volLeftInSharedLane;
                adjustedRightVolume = adjustedThruVolume / (laneWidth) - volRightInSharedLane;
            }
            else
            {
                //Two lane approach there is no width to the thru lane so only calculate the full lane volumes 
                adjustedThruVolume = 0;
                // With no pure thru lane, the thru volume is split over the two shared lanes so
                // that each lane carries about the same total once its turns are counted. Example:
                // 400 thru, 100 shared lefts and 0 shared rights give 150 thru beside the lefts
                // and 250 beside the rights. The clamps keep either share from going negative.
                adjustedLeftVolume = (sharedVolThru + volRightInSharedLane - volLeftInSharedLane) / 2;
                if (adjustedLeftVolume < 0)
                {
                    adjustedLeftVolume = 0;
                }

                adjustedRightVolume = sharedVolThru - adjustedLeftVolume;
                if (adjustedRightVolume < 0)
                {
                    adjustedRightVolume = 0;
                }
            }
            // Lane counts start as the input counts rounded to whole numbers. The Step 4 tests may
            // then move a shared lane out of the thru group.
            lanesLeft = (int)Math.Round(sharedLanesLeft, MidpointRounding.AwayFromZero);
            lanesThru = (int)Math.Round(sharedLanesThru, MidpointRounding.AwayFromZero);
            lanesRight = (int)Math.Round(sharedLanesRight, MidpointRounding.AwayFromZero);
            // volThru must be set before Step 4, because the left and right else branches each add
            // to it in turn. The right-side addition therefore builds on the left-side result.
            volThru = (int)Math.Round(Convert.ToDouble(adjustedThruVolume), MidpointRounding.AwayFromZero);

            //Step 4 -- Recalculate the lane assignments
            //Test if shared lane left volume is too high to maintain as a shared lane...
            if ((volLeftInSharedLane * adjustmentFactor * preferenceFactor) > adjustedLeftVolume)
            {
                // When the weighted shared-lane lefts exceed the thru volume beside them, the
                // shared lane joins the left group. The lane's thru volume, scaled by
                // equivalentThruInLeftLane, is added to the left volume.
                lanesLeft = lanesLeft + 1;
                lanesThru = lanesThru - 1;
                volLeft = (int)Math.Round(sharedVolLeft + adjustedLeftVolume * equivalentThruInLeftLane, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Otherwise the shared-lane lefts leave the left group. They are added to the thru
                // volume, scaled by equivalentLeftInThruLane, together with that lane's thru
                // share.
                volLeft = (int)Math.Round(Convert.ToDouble(sharedVolLeft - volLeftInSharedLane), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble((volThru + adjustedLeftVolume) + (volLeftInSharedLane * (equivalentLeftInThruLane))), MidpointRounding.AwayFromZero);
            }

            if ((volRightInSharedLane * adjustmentFactor * preferenceFactor) > adjustedRightVolume)
            {
                // This is the same test for the right side. A lane moved here can be the second
                // one taken from lanesThru, so both shared lanes may leave the thru group.
                lanesThru = lanesThru - 1;
                lanesRight = lanesRight + 1;
                volRight = (int)Math.Round(sharedVolRight + adjustedRightVolume * equivalentThruInRightLane, MidpointRounding.AwayFromZero);
            }
            else
            {
                // This mirrors the left else branch. volThru here already includes any left-side
                // additions.
                volRight = (int)Math.Round(Convert.ToDouble(sharedVolRight - volRightInSharedLane), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble((volThru + adjustedRightVolume) + (volRightInSharedLane * (equivalentRightInThruLane))), MidpointRounding.AwayFromZero);
            }

            // The phase in the report is twice the approach index, so approach 3 is reported as
            // phase 6.
            currentMessage += "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2)  + Environment.NewLine;
            //Step 5 Report the lane assignments and volumes
            currentMessage += "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;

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

            InitializeVolumesAndLanes(nodeData, ref sharedVolLeft, ref sharedVolThru, ref sharedVolRight, ref sharedLanesLeft, ref sharedLanesThru, ref sharedLanesRight, i);

            leftsInSharedLane = 0; 
            // This uses the same per-lane test as execute, but the shared-lane count adds 0.5
            // before rounding away from zero. A non-negative estimate therefore becomes its whole
            // part plus one: 100 gives 101 and 99.4 gives 100.
            if (sharedVolLeft / (sharedLanesLeft) > sharedVolThru / (sharedLanesThru))
            {
                leftsInSharedLane = (int)Math.Round(0.5 + sharedVolLeft / (1 + 2 * sharedLanesLeft), MidpointRounding.AwayFromZero);
            }
            // Exclusive-lane lefts are the rest of the left volume, so the two counts add up to
            // the left total within rounding.
            leftsInExclusiveLanes = (int)Math.Round(sharedVolLeft - leftsInSharedLane, MidpointRounding.AwayFromZero);

            //Step 2
            rightsInSharedLane = 0;
            // Rights use the same test against thru per lane, independent of the left result.
            if (sharedVolRight / (sharedLanesRight) > sharedVolThru / (sharedLanesThru))
            {
                rightsInSharedLane = (int)Math.Round(0.5 + sharedVolRight / (1 + 2 * sharedLanesRight), MidpointRounding.AwayFromZero);
            }

            rightsInExclusiveLanes = (int)Math.Round(sharedVolRight - rightsInSharedLane, MidpointRounding.AwayFromZero);
        }
    }
}
#pragma warning restore CS0162 // Unreachable code detected
