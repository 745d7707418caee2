/*
 * Mirror of the shared right case for a layout whose shared lane is tested as either a left or a
 * thru lane; right lanes are output as zero in both outcomes. execute estimates the lefts in the
 * shared lane as the left per-lane volume minus the approach's average per-lane volume, picks
 * defacto left or thru, and rewrites volumes and lane counts. GetVolumeDistribution repeats the
 * estimate with a rounding offset for the results listing.
 */
using HCM7thSignalSupport;
using GrapHelpUnit;
using System;

namespace HCM7thSignalSupport_ReadLanesAndVolumes
{
    public class HCM7th_AdjustLanesAndVolumeCase3 : THCM7th_AdjustLanesAndVolume
    {
        public HCM7th_AdjustLanesAndVolumeCase3()
            : base()
        {

        }

        public override void execute(int currentApproachIndex,
                                    ref int volLeft, ref int lanesLeft,
                                    ref int volThru, ref int lanesThru,
                                    ref int volRight, ref int lanesRight,
                                    ref string currentMessage)
        {
            double sysLeft = 0,
                   sysLeftLanes = 0,
                   sysThru = 0,
                   sysThruLanes = 0,
                   sysRight = 0,
                   sysRightLanes = 0;

            double lefts = 0.0;

            InitializeVolumesAndLanes(ref sysLeft, ref sysThru, ref sysRight, 
                                      ref sysLeftLanes, ref sysThruLanes, ref sysRightLanes, 
                                      currentApproachIndex);

            HCM7thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
                                            sysLeft, sysThru, sysRight, sysLeftLanes, sysThruLanes, sysRightLanes, 3.0);

            // For example, left 400, thru 250 and right 50 on 1, 1 and 0 lanes give 400 - 700/2 =
            // 50 lefts in the shared lane.
            lefts = sysLeft / sysLeftLanes - (sysLeft + sysThru + sysRight) / (sysLeftLanes + sysThruLanes + sysRightLanes);

            // Lefts no busier than the approach average are not treated as shared.
            if (lefts < 0)
            {
                lefts = 0;
            }

            // The scaled shared lefts are compared with thru and right together, not with one
            // lane's share.
            if (lefts * adjustmentFactor*preferenceFactor>(sysThru + sysRight))
            {
                // Defacto left: left lanes gain the shared lane, thru becomes the dummy lane
                // constant with zero volume, and thru and right traffic are converted into left
                // equivalents.
                currentMessage += "Shared lane is acting as a defacto Left." + System.Environment.NewLine;
                lanesLeft = (int)Math.Round(Convert.ToDouble(sysLeftLanes + 1), MidpointRounding.AwayFromZero);
                lanesThru = HCM7thSignalSupport_ReadLanesAndVolumesUnit.HCM7th_DUMMY_LANE;
                lanesRight = 0;
                volLeft = (int)Math.Round(Convert.ToDouble(sysLeft + sysThru * equivalentThruInLeftLane + sysRight * equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = 0;
            }
            else
            {
                // Thru case: one thru lane beside the read left lanes. The shared lefts move into
                // thru through their equivalent, and the right volume is still reported although
                // right lanes are zero.
                currentMessage += "Shared lane is acting as a thru." + System.Environment.NewLine;
                lanesLeft = (int)Math.Round(sysLeftLanes, MidpointRounding.AwayFromZero);
                lanesThru = 1;
                lanesRight = 0;
                volLeft = (int)Math.Round(Convert.ToDouble(sysLeft - lefts), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(sysThru + lefts * equivalentLeftInThruLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(sysRight, MidpointRounding.AwayFromZero);
            }
            currentMessage += "Approach with phase " + (GrapHelpUnitUnit.dStr(currentApproachIndex * 2)) + System.Environment.NewLine;
            currentMessage += ("Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + System.Environment.NewLine);
            currentMessage += ("Thur: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + System.Environment.NewLine);
            currentMessage += ("Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + System.Environment.NewLine);
        }

        //currentApproach is an index into the HCM7th arrays.
        // Note: It is NOT the index number of the approach in the list of approaches.
        //       However, when off, it has a correspondance to the phaseNumber.
        //       It is assumed that when off, during phase 2*phaseNumber or 2*phaseNumber - 1, the NEMA phase 2*phaseNumber is found in arrangement j (where j = 0,1,2 or 3).
        public override void GetVolumeDistribution(ref int leftsInSharedLane,
                                                   ref int leftsInExclusiveLanes,
                                                   ref int rightsInSharedLane,
                                                   ref int rightsInExclusiveLanes, 
                                                   int     i)
        {
            /***
                * Volume Distribution Used for Results Listing
                */
            double sysLeft = 0,
                   sysLeftLanes = 0,
                   sysThru = 0,
                   sysThruLanes = 0,
                   sysRight = 0,
                   sysRightLanes = 0;

            double leftInShared = 0.0;

            InitializeVolumesAndLanes(ref sysLeft, ref sysThru, ref sysRight, 
                                      ref sysLeftLanes, ref sysThruLanes, ref sysRightLanes, 
                                      i);

            // The 0.5 offset before rounding half away from zero pushes the estimate up, so 49.2
            // and 49 both become 50; execute uses no offset.
            leftInShared = 0.5 + sysLeft / sysLeftLanes - (sysLeft + sysThru + sysRight) / (sysLeftLanes + sysThruLanes + sysRightLanes);
            if (leftInShared < 0)
            {
                leftInShared = 0;
            }

            leftsInSharedLane = (int)Math.Round(leftInShared, MidpointRounding.AwayFromZero);
            // All rights are exclusive, and exclusive lefts subtract the rounded shared figure.
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(sysLeft - leftsInSharedLane), MidpointRounding.AwayFromZero);
            rightsInSharedLane = 0;
            rightsInExclusiveLanes = (int)Math.Round(sysRight, MidpointRounding.AwayFromZero);

        }
    }
}
