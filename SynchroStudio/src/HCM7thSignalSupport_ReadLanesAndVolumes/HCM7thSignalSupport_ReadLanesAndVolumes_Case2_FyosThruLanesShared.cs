/*
 * Rewrites one approach's volumes and lane counts for a layout whose shared lane is tested as
 * either a right or a thru lane; left lanes are output as zero in both outcomes. execute estimates
 * the rights in the shared lane from how far the right per-lane volume exceeds the approach
 * average, and appends the decision and results to currentMessage. GetVolumeDistribution repeats
 * that estimate, with a rounding offset, for the results listing. Both read their figures through
 * the inherited InitializeVolumesAndLanes.
 */
using HCM7thSignalSupport;
using GrapHelpUnit;
using System;

namespace HCM7thSignalSupport_ReadLanesAndVolumes
{
    public class HCM7th_AdjustLanesAndVolumeCase2 : THCM7th_AdjustLanesAndVolume
    {

        public HCM7th_AdjustLanesAndVolumeCase2()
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

            double rights = 0.0;

            InitializeVolumesAndLanes(ref sysLeft, ref sysThru, ref sysRight,
                                      ref sysLeftLanes, ref sysThruLanes, ref sysRightLanes, 
                                      currentApproachIndex);

            HCM7thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
                                        sysLeft, sysThru, sysRight, sysLeftLanes, sysThruLanes, sysRightLanes, 2.0);

            // The right per-lane volume minus the average over all lanes. For example, left 50,
            // thru 250 and right 400 on 0, 1 and 1 lanes give 400 - 700/2 = 50.
            rights = sysRight / sysRightLanes - (sysLeft + sysThru + sysRight) / (sysLeftLanes + sysThruLanes + sysRightLanes);

            // A negative excess means rights are no busier than average, so none are counted as
            // shared.
            if (rights < 0)
            {
                rights = 0;
            }

            //6) Check whether shared lane is acting more like a right lane or a thru lane
            // If the volume ON THE RIGHT SHARED WITH THE THRU is greater than the traffic in the thru
            if (rights * adjustmentFactor * preferenceFactor>sysLeft+ sysThru)
            {
                // The scaled shared rights beat left plus thru. Thru becomes the dummy lane
                // constant with zero volume, left and thru traffic are converted into right
                // equivalents, and right lanes gain one.
                currentMessage += "Shared lane is acting as a defacto Right." + System.Environment.NewLine;
                lanesLeft = 0;
                lanesThru = HCM7thSignalSupport_ReadLanesAndVolumesUnit.HCM7th_DUMMY_LANE;
                lanesRight = (int)Math.Round(Convert.ToDouble(sysRightLanes + 1), MidpointRounding.AwayFromZero);
                volLeft = 0;
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(sysLeft * equivalentLeftInRightLane + sysThru * equivalentThruInRightLane + sysRight), MidpointRounding.AwayFromZero);
            }
            else
            {
                // Thru case: one thru lane plus the read right lanes. The shared rights move into
                // thru through their equivalent, and the left volume is still reported even though
                // left lanes are zero.
                currentMessage += "Shared lane is acting as a thru." + System.Environment.NewLine;
                lanesLeft = 0;
                lanesThru = 1;
                lanesRight = (int)Math.Round(sysRightLanes, MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(sysLeft, MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(sysThru + rights * equivalentRightInThruLane, MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(sysRight - rights), MidpointRounding.AwayFromZero);
            }
            currentMessage += "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + System.Environment.NewLine;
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
                                                   int      i)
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

            double rightInShared = 0.0;

            InitializeVolumesAndLanes(ref sysLeft, ref sysThru, ref sysRight, 
                                      ref sysLeftLanes, ref sysThruLanes, ref sysRightLanes, 
                                      i);

            leftsInSharedLane = (int)Math.Round(sysLeft, MidpointRounding.AwayFromZero);
            leftsInExclusiveLanes = 0;

            // All lefts count as shared here. The right estimate adds 0.5 before rounding half
            // away from zero, so 49.2 becomes 50 and an exact 49 also becomes 50, unlike execute,
            // which uses no offset.
            rightInShared = 0.5 + sysRight / sysRightLanes - (sysLeft + sysThru + sysRight) / (sysLeftLanes + sysThruLanes + sysRightLanes);
            if (rightInShared < 0)
            {
                rightInShared = 0;
            }
            rightsInSharedLane = (int)Math.Round(rightInShared, MidpointRounding.AwayFromZero);
            // Subtracts the rounded shared figure, so for a whole-number total the two parts add
            // back exactly.
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(sysRight - rightsInSharedLane), MidpointRounding.AwayFromZero);

        }
    }
}
