/*
 * Decides, for one approach, whether its shared lane behaves as a left, a right or a thru lane,
 * and rewrites the approach's volumes and lane counts to match. Both public overrides read the raw
 * volumes and lane counts through the inherited InitializeVolumesAndLanes. They then call the
 * private splitter, which reads the same figures again to estimate the left and right volume in
 * the shared lane. execute uses that estimate to pick a case, fills its ref outputs and appends a
 * trace to currentMessage. GetVolumeDistribution only splits left and right volume into shared and
 * exclusive parts for the results listing.
 */
using HCM7thSignalSupport;
using GrapHelpUnit;
using System;

namespace HCM7thSignalSupport_ReadLanesAndVolumes
{
    /// <summary>
    /// Holds no state of its own; the adjustment, preference and lane equivalence factors come from
    /// the base class.
    /// </summary>
    public class HCM7th_AdjustLanesAndVolumeCase1 : THCM7th_AdjustLanesAndVolume
    {
        public HCM7th_AdjustLanesAndVolumeCase1()
            : base()
        {

        }

        /// <summary>
        /// Every path sets all six ref outputs, so their incoming values are ignored; volumes and
        /// the double lane counts are rounded half away from zero.
        /// </summary>
        public override void execute(int currentApproachIndex,
                                            ref int    volLeft, ref int    lanesLeft,
                                            ref int    volThru, ref int    lanesThru,
                                            ref int    volRight, ref int    lanesRight,
                                            ref string currentMessage)
        {
            double sysLeft = 0,
                   sysLeftLanes = 0,
                   sysThru = 0,
                   sysThruLanes = 0,
                   sysRight = 0,
                   sysRightLanes = 0;

            double SharedLaneLefts = 0.0,
                      SharedRights = 0.0;

            InitializeVolumesAndLanes(ref sysLeft, ref sysThru, ref sysRight, 
                                      ref sysLeftLanes, ref sysThruLanes, ref sysRightLanes, 
                                      currentApproachIndex);

            //4) Check to see if it's acting more like a defacto thru lane
            //It is a thru lane is its thru volume is greater than left and right
            //its the left lane, if its left volume is greater and its the right lane otherwise

            GetCurrentSharedLaneLeftsAndRightsInShared(currentApproachIndex, ref SharedLaneLefts, ref SharedRights);
            // Appends the unadjusted figures before any decision; the last argument tags the case,
            // and the sibling classes pass 2.0, 3.0 and 4.0 here.
            HCM7thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
                                        sysLeft, sysThru, sysRight, sysLeftLanes, sysThruLanes, sysRightLanes, 1.0);

            // Shared-lane lefts, scaled by both inherited factors, are tested against the whole
            // thru volume, not one lane's share. If lefts win, the nested right test still
            // decides, so a shared lane carrying more rights than lefts becomes a right.
            if (SharedLaneLefts * adjustmentFactor * preferenceFactor > sysThru)
            {
                //Check to see if it's acting like a right lane
                if (SharedRights * adjustmentFactor * preferenceFactor > SharedLaneLefts)
                {
                    // Defacto right: thru lanes and volume drop to zero, and thru traffic plus the
                    // shared lefts are converted into right-lane equivalents. Only the shared
                    // lefts leave the left volume.
                    currentMessage += "Shared lane is acting as a defacto Right" + System.Environment.NewLine;
                    lanesLeft = (int)Math.Round(sysLeftLanes,   MidpointRounding.AwayFromZero);
                    lanesThru = 0;
                    lanesRight = (int)Math.Round(Convert.ToDouble(sysRightLanes + 1), MidpointRounding.AwayFromZero);
                    volLeft = (int)Math.Round(Convert.ToDouble(sysLeft - SharedLaneLefts), MidpointRounding.AwayFromZero);
                    volThru = 0;
                    volRight = (int)Math.Round(Convert.ToDouble(SharedLaneLefts * equivalentLeftInRightLane + sysThru * equivalentThruInRightLane + sysRight), MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Defacto left mirrors the right case: thru and the shared rights become left
                    // equivalents, the left lane count gains the shared lane, and only the shared
                    // rights leave the right volume.
                    currentMessage += "Shared lane is acting as a defacto left" + System.Environment.NewLine;
                    lanesLeft = (int)Math.Round(Convert.ToDouble(sysLeftLanes + 1), MidpointRounding.AwayFromZero);
                    lanesThru = 0;
                    lanesRight = (int)Math.Round(sysRightLanes, MidpointRounding.AwayFromZero); ;
                    volLeft = (int)Math.Round(Convert.ToDouble(sysLeft + sysThru * equivalentThruInLeftLane + SharedRights * equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
                    volThru = 0;
                    volRight = (int)Math.Round(Convert.ToDouble(sysRight - SharedRights), MidpointRounding.AwayFromZero);
                }
            }
            else if (SharedRights * adjustmentFactor * preferenceFactor > sysThru)
            {
                // Reached when shared lefts did not beat thru; shared rights alone are tested
                // against thru, with the same result as the defacto right above.
                currentMessage += "Shared lane is acting as a defacto Right" + System.Environment.NewLine;
                lanesLeft = (int)Math.Round(sysLeftLanes, MidpointRounding.AwayFromZero);
                lanesThru = 0;
                lanesRight = (int)Math.Round(Convert.ToDouble(sysRightLanes + 1), MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(Convert.ToDouble(sysLeft - SharedLaneLefts), MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(SharedLaneLefts * equivalentLeftInRightLane + sysThru * equivalentThruInRightLane + sysRight), MidpointRounding.AwayFromZero);
            }
            else
            {
                // Neither side dominates, so lane counts stay as read and the shared lefts and
                // rights are moved into thru through their thru-lane equivalents.
                currentMessage += "Shared lane is acting as a Thru" + System.Environment.NewLine;
                lanesLeft = (int)Math.Round(sysLeftLanes, MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(sysThruLanes, MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(sysRightLanes, MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(Convert.ToDouble(sysLeft - SharedLaneLefts), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(SharedLaneLefts * equivalentLeftInThruLane + sysThru + SharedRights * equivalentRightInThruLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(sysRight - SharedRights), MidpointRounding.AwayFromZero);
            }
            currentMessage += "Approach with phase " + (GrapHelpUnitUnit.dStr(currentApproachIndex * 2)) + System.Environment.NewLine;
            currentMessage += "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + System.Environment.NewLine;
            currentMessage += "Thur: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + System.Environment.NewLine;
            currentMessage += "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + System.Environment.NewLine;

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

            // Exclusive counts are totals minus the unrounded shared estimate, each rounded
            // separately. For example, 40.5 shared out of 250 lefts gives 41 and 210.
            double leftInShared = 0.0,
                      rightInShared = 0.0;

            InitializeVolumesAndLanes(ref sysLeft,   ref sysThru,
                                      ref sysRight,  ref sysLeftLanes,
                                      ref sysThruLanes, ref sysRightLanes, 
                                      i);

            GetCurrentSharedLaneLeftsAndRightsInShared(i, ref leftInShared, ref rightInShared);
            leftsInSharedLane = (int)Math.Round(leftInShared, MidpointRounding.AwayFromZero);
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(sysLeft - leftInShared), MidpointRounding.AwayFromZero);
            rightsInSharedLane = (int)Math.Round(rightInShared, MidpointRounding.AwayFromZero);
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(sysRight - rightInShared), MidpointRounding.AwayFromZero);

        }

        /// <summary>
        /// Compares per-lane volumes of each side with thru per lane. A side lighter than thru
        /// keeps a zero estimate, and a side at least as busy gets a share of the shared lane.
        /// </summary>
        private void GetCurrentSharedLaneLeftsAndRightsInShared(int currentApproachIndex, ref double leftsInShared, ref double rightsInShared)
        {
            double sL = 0.0, sTh = 0.0, sR = 0.0,// left, thru, right volumes
                     nl = 0.0, nth = 0.0, nr = 0.0; // left, thru, right lanes

            InitializeVolumesAndLanes(ref sL, ref sTh, ref sR, ref nl, ref nth, ref nr, currentApproachIndex);

            leftsInShared = 0.0;
            rightsInShared = 0.0;

            // The ratios below divide by each lane count, so an approach with under one lane of
            // any movement keeps both estimates at zero.
            if (nl < 1 || nth < 1 || nr < 1)
            {
                return;
            }

            // We should also consider left or right, but only one side shared left thru or right thru, not both sides
            if (sL / nl < sTh / nth)
            {
                if (sR / nr < sTh / nth)
                {
                }
                else
                {
                    // Shared rights are the average over right and thru lanes minus the thru-only
                    // average. For example, rights 500 on 1 lane and thru 400 on 2 lanes give
                    // 900/3 - 200 = 100.
                    rightsInShared = (sR + sTh) / (nr + nth) - sTh / nth;
                    if (rightsInShared < 0)
                    {
                        rightsInShared = 0;
                        return;
                    }
                }
            }
            else
            {
                if (sR / nr < sTh / nth)
                {
                    // Same averaging as for rights, applied to left and thru lanes, and clamped at
                    // zero the same way.
                    leftsInShared = (sL + sTh) / (nl + nth) - sTh / nth;
                    if (leftsInShared < 0)
                    {
                        leftsInShared = 0;
                        return;
                    }
                }
                else
                {
                    // assume both thru lane sharing. calculate both left and right
                    // algorithm below showed a negative value for left or right if they have bigger values than thru.
                    // Following algorithm adjusts for each direction separately.

                    if (sL / nl < sR / nr)
                    {
                        // adjust left first
                        double Left = (sL - sTh * nl) / (2 * nl + 1);

                        // Both sides are busier than thru, so the lighter side is solved first and
                        // the heavier side is built on it. Neither result is clamped. For example,
                        // lefts 300 and rights 600 on one lane each with thru 100 give Left ≈ 66.7
                        // and Right = (600 - 100 - 66.7)/2 - 66.7 = 150, so rights in shared ≈
                        // 216.7.
                        double Right = (sR - sTh * nl - nr * Left) / (1 + nr) - Left;
                        leftsInShared = Left;
                        rightsInShared = Left + Right;
                        return;
                    }
                    else
                    {
                        // Mirror for rights at least as busy per lane as lefts: the right share is
                        // solved first, and the left output is Right plus Left.
                        double Right = (sR - sTh * nr) / (2 * nr + 1);
                        double Left = (sL - sTh * nr - nl * Right) / (1 + nl) - Right;
                        leftsInShared = Left + Right;
                        rightsInShared = Right;
                        return;
                    }
                }
            }
        }

    }


}
