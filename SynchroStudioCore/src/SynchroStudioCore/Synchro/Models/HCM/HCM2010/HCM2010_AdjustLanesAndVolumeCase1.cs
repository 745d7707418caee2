/*
 * Reworks one approach that has left, thru and right groups by estimating how many lefts and
 * rights occupy a lane shared with thru. It then decides whether that lane counts as an extra
 * right lane, an extra left lane, or a thru lane. execute logs the original figures and picks the
 * outcome by comparing the 0.603-scaled shared volumes with the thru volume and with each other.
 * It writes rounded integer results and a text summary to its ref parameters.
 * GetVolumeDistribution reuses the same estimate to split each turn into shared and exclusive
 * counts.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_AdjustLanesAndVolumeCase1 : HCM2010_AdjustLanesAndVolume
    {
        public HCM2010_AdjustLanesAndVolumeCase1() : base()
        {
        }

        /// <summary>
        /// Every branch overwrites all six outputs, and rounding is away from zero, so a computed
        /// 35.5 becomes 36.
        /// </summary>
        public override void execute(HCM2010_SignalNodeData nodeData, int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref String currentMessage)
        {
            Double fadVolLeft = 0;
            Double fadVolThru = 0;
            Double fadVolRight = 0;
            Double fadLanesLeft = 0;
            Double fadLanesThru = 0;
            Double fadLanesRight = 0;
            Double leftsInSharedLane = 0;
            Double rightsInSharedLane = 0;
            InitializeVolumesAndLanes(nodeData, ref fadVolLeft, ref fadVolThru, ref fadVolRight, ref fadLanesLeft, ref fadLanesThru, ref fadLanesRight, currentApproachIndex);
            GetCurrentSharedLaneLeftsAndRightsInShared(nodeData, currentApproachIndex, ref leftsInSharedLane, ref rightsInSharedLane);

            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, fadVolLeft, fadVolThru, fadVolRight, fadLanesLeft, fadLanesThru, fadLanesRight, 1);

            // Worked case: lefts in shared 100, thru 50 and rights in shared 0 give 60.3 > 50,
            // then 0 > 100 fails, so the lane is taken as a left. The left group gets one more
            // lane and 50 * 0.714 = 35.7 more volume, and thru drops to zero lanes and zero
            // volume.
            if (leftsInSharedLane * adjustmentFactor * preferenceFactor > fadVolThru)
            {
                // Rights win over lefts only when their scaled share exceeds the unscaled lefts in
                // the lane. Then the whole thru volume and the shared lefts move into the right
                // group, which gains one lane, while the left group keeps only its exclusive
                // lefts.
                if (rightsInSharedLane * adjustmentFactor * preferenceFactor > leftsInSharedLane)
                {
                    //Left / Right
                    currentMessage = currentMessage + "Shared lane is acting as a defacto Right" + Environment.NewLine;
                    lanesLeft = (int)Math.Round(fadLanesLeft, System.MidpointRounding.AwayFromZero);
                    lanesThru = 0;
                    lanesRight = (int)Math.Round(Convert.ToDouble(fadLanesRight + 1.0), System.MidpointRounding.AwayFromZero);

                    volLeft = (int)Math.Round(Convert.ToDouble(fadVolLeft - leftsInSharedLane), System.MidpointRounding.AwayFromZero);
                    volThru = 0;
                    volRight = (int)Math.Round(Convert.ToDouble(leftsInSharedLane * equivalentLeftInRightLane + fadVolThru * equivalentThruInRightLane + fadVolRight), System.MidpointRounding.AwayFromZero);
                }
                else
                {
                    //Left + Left
                    currentMessage = currentMessage + "Shared lane is acting as a defacto left" + Environment.NewLine;
                    // Thru volume and shared rights fold into the left group, and the right group
                    // loses only the shared rights.
                    lanesLeft = (int)Math.Round(Convert.ToDouble(fadLanesLeft + 1.0), System.MidpointRounding.AwayFromZero);
                    lanesThru = 0;
                    lanesRight = (int)Math.Round(fadLanesRight, System.MidpointRounding.AwayFromZero);
                    volLeft = (int)Math.Round(fadVolLeft + fadVolThru * equivalentThruInLeftLane + rightsInSharedLane * equivalentRightInLeftLane, System.MidpointRounding.AwayFromZero);
                    volThru = 0;
                    volRight = (int)Math.Round(Convert.ToDouble(fadVolRight - rightsInSharedLane), System.MidpointRounding.AwayFromZero);

                }
            }
            else
            {
                // Reached when the scaled shared lefts do not exceed thru; the rights are then
                // tested against thru alone, and a pass gives the same defacto-right result as
                // above.
                if (rightsInSharedLane * adjustmentFactor * preferenceFactor > fadVolThru)
                {
                    //Left / Right
                    currentMessage = currentMessage + "Shared lane is acting as a defacto Right" + Environment.NewLine;
                    lanesLeft = (int)Math.Round(fadLanesLeft, System.MidpointRounding.AwayFromZero);
                    lanesThru = 0;
                    lanesRight = (int)Math.Round(Convert.ToDouble(fadLanesRight + 1.0), System.MidpointRounding.AwayFromZero);
                    volLeft = (int)Math.Round(Convert.ToDouble(fadVolLeft - leftsInSharedLane), System.MidpointRounding.AwayFromZero);
                    volThru = 0;
                    volRight = (int)Math.Round(Convert.ToDouble(leftsInSharedLane * equivalentLeftInRightLane + fadVolThru * equivalentThruInRightLane + fadVolRight), System.MidpointRounding.AwayFromZero);
                }
                else
                {
                    //Left / Thru / Right
                    currentMessage = currentMessage + "Shared lane is acting as a Thru" + Environment.NewLine;
                    // Neither turn dominates, so lane counts pass through unchanged. The shared
                    // lefts and rights leave their own groups and join the thru volume, scaled by
                    // 1.4 and 1.5.
                    lanesLeft = (int)Math.Round(fadLanesLeft, System.MidpointRounding.AwayFromZero);
                    lanesThru = (int)Math.Round(fadLanesThru, System.MidpointRounding.AwayFromZero);
                    lanesRight = (int)Math.Round(fadLanesRight, System.MidpointRounding.AwayFromZero);
                    volLeft = (int)Math.Round(Convert.ToDouble(fadVolLeft - leftsInSharedLane), System.MidpointRounding.AwayFromZero);
                    volThru = (int)Math.Round(Convert.ToDouble(leftsInSharedLane * equivalentLeftInThruLane + fadVolThru + rightsInSharedLane * equivalentRightInThruLane), System.MidpointRounding.AwayFromZero);
                    volRight = (int)Math.Round(Convert.ToDouble(fadVolRight - rightsInSharedLane), System.MidpointRounding.AwayFromZero);
                }
            }

            // The summary labels the approach with currentApproachIndex * 2, so index 3 prints
            // phase 6.
            currentMessage = currentMessage + "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage = currentMessage + "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
        }

        /// <summary>
        /// Returns the shared estimate rounded, and each exclusive count as the group total minus
        /// the unrounded estimate. The two rounded parts can therefore miss the total by one: a
        /// total of 100 with 10.5 shared gives 11 and 90.
        /// </summary>
        public override void GetVolumeDistribution(HCM2010_SignalNodeData nodeData, ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {

            Double fadVolLeft = 0;
            Double fadVolThru = 0;
            Double fadVolRight = 0;
            Double fadLanesLeft = 0;
            Double fadLanesThru = 0;
            Double fadLanesRight = 0;
            Double leftsInshared = 0;
            Double rightsInShared = 0;
            InitializeVolumesAndLanes(nodeData, ref fadVolLeft, ref fadVolThru, ref fadVolRight, ref fadLanesLeft, ref fadLanesThru, ref fadLanesRight, i);
            GetCurrentSharedLaneLeftsAndRightsInShared(nodeData, i, ref leftsInshared, ref rightsInShared);
            leftsInSharedLane = (int)Math.Round(leftsInshared, System.MidpointRounding.AwayFromZero);
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(fadVolLeft - leftsInshared), System.MidpointRounding.AwayFromZero);
            rightsInSharedLane = (int)Math.Round(rightsInShared, System.MidpointRounding.AwayFromZero);
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(fadVolRight - rightsInShared), System.MidpointRounding.AwayFromZero);
    
        }

        /// <summary>
        /// Returns both estimates as zero unless left, thru and right each have at least one lane,
        /// which also keeps every per-lane division below off a zero divisor.
        /// </summary>
        private void GetCurrentSharedLaneLeftsAndRightsInShared(HCM2010_SignalNodeData nodeData, int currentApproachIndex, ref Double leftsInShared, ref Double rightsInShared)
        {
            Double volLeft = 0;
            Double volThru = 0;
            Double volRight = 0;
            Double lanesLeft = 0;
            Double lanesThru = 0;
            Double lanesRight = 0;
            Double movCoeff = 0;
            Double rightMovCoeff = 0;
            InitializeVolumesAndLanes(nodeData, ref volLeft, ref volThru, ref volRight, ref lanesLeft, ref lanesThru, ref lanesRight, currentApproachIndex);
            leftsInShared = 0;
            rightsInShared = 0;
            if (lanesLeft < 1 || lanesThru < 1 || lanesRight < 1)
            {
                return;
            }

            // Branches on per-lane volumes. If lefts per lane are below thru per lane, only rights
            // can be in the shared lane, and only when rights per lane reach thru per lane. If
            // both turns are below thru, both estimates stay zero.
            if ((volLeft / lanesLeft) < (volThru / lanesThru))
            {
                // Worked case: rights 400 in one lane against thru 300 in one lane gives (700 / 2)
                // - 300 = 50 rights in the shared lane; a negative result is clamped to zero.
                if (!((volRight / lanesRight) < (volThru / lanesThru)))
                {
                    //3 Right is larger than thru
                    rightsInShared = ((volRight + volThru) / (lanesRight + lanesThru)) - (volThru / lanesThru);
                    if (rightsInShared < 0.0)
                    {
                        rightsInShared = 0.0;
                        return;
                    }
                }
            }
            else
            {
                // Lefts per lane are at or above thru per lane here; when rights per lane are
                // below thru, the same averaging gives the lefts in the shared lane, clamped at
                // zero.
                if ((volRight / lanesRight) < (volThru / lanesThru))
                {
                    //4 Left is larger than thru
                    leftsInShared = ((volLeft + volThru) / (lanesLeft + lanesThru)) - (volThru / lanesThru);
                    if (leftsInShared < 0.0)
                    {
                        leftsInShared = 0.0;
                        return;
                    }
                }
                else
                {

                    // Both turns reach thru per lane, and the turn with the lower per-lane volume
                    // is solved first. Worked case with lefts 300 in one lane, thru 100 and rights
                    // 500 in one lane: movCoeff = (300 - 100) / 3 = 66.67 and rightMovCoeff = (500
                    // - 100 - 66.67) / 2 - 66.67 = 100. That gives lefts 66.67 and rights 166.67.
                    // Neither this branch nor the next is clamped at zero.
                    if ((volLeft / lanesLeft) < (volRight / lanesRight))
                    {
                        //5, and both right and left are larger than thru
                        movCoeff = (volLeft - (volThru * lanesLeft)) / ((2.0 * lanesLeft) + 1.0);
                        rightMovCoeff = ((volRight - (volThru * lanesLeft) - (lanesRight * movCoeff))
                            / (lanesRight + 1.0)) - movCoeff;
                        leftsInShared = movCoeff;
                        rightsInShared = movCoeff + rightMovCoeff;
                        return;
                    }
                    //else 6, both right and left are larger than thru but left is larger than right
                    movCoeff = (volRight - (volThru * lanesRight)) / ((2.0 * lanesRight) + 1.0);
                    rightMovCoeff = ((volLeft - (volThru * lanesRight) - (lanesLeft * movCoeff)) /
                         (lanesLeft + 1.0)) - movCoeff;
                    // Mirror of the branch above with left and right swapped, so the rights get
                    // movCoeff and the lefts get the sum.
                    leftsInShared = movCoeff + rightMovCoeff;
                    rightsInShared = movCoeff;
                }
            }
        }
    }
}
