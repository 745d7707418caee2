/*
 * Splits an approach's thru traffic among its plain thru lanes and two shared lanes, one beside
 * the lefts and one beside the rights. It then decides separately for each side whether its shared
 * lane acts as a turn lane. execute computes each side's turn overflow, balances the thru volume
 * so lanes aim for equal totals, and applies the left test and then the right test to the running
 * outputs. It logs the result to currentMessage. GetVolumeDistribution repeats only the overflow
 * step to report shared and exclusive turn volumes.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public class HCM7th_AdjustLanesAndVolumeCase4 : HCM7th_AdjustLanesAndVolume
    {
        // Constructor Methods
        #region Constructor Methods
        public HCM7th_AdjustLanesAndVolumeCase4() : base()
        { }
        #endregion

        #region Overrides
        public override void execute(HCM7th_SignalNodeData nodeData, int currentApproachIndex,
            ref int volLeft, ref int lanesLeft,
            ref int volThru, ref int lanesThru,
            ref int volRight, ref int lanesRight,
            ref string currentMessage)
        {
            double leftVol = 0;
            double thruVol = 0;
            double rightVol = 0;
            double leftLane = 0;
            double thruLane = 0;
            double rightLane = 0;
            double lefts = 0;
            double rights = 0;
            double buff = 0;
            double sumLeft = 0;
            double sumRight = 0;
            double AAA = 0;

            // Write the values read in the lanes and volumes to the text file.
            InitializeVolumesAndLanes(nodeData, ref leftVol, ref thruVol, ref rightVol, ref leftLane, ref thruLane, ref rightLane, currentApproachIndex);
            WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, leftVol, thruVol, rightVol, leftLane, thruLane, rightLane, 4d);

            sumLeft = 0;
            // Overflow is counted only when lefts per left lane exceed thrus per thru lane; e.g.
            // left 300 on 1 lane against thru 600 on 3 lanes gives 300 > 200, so 300 / 3 = 100
            // lefts use the shared lane.
            if (leftVol / leftLane > thruVol / thruLane)
            {
                sumLeft = leftVol / (1 + 2 * leftLane);
            }

            sumRight = 0;
            if (rightVol / rightLane > thruVol / thruLane)
            {
                sumRight = rightVol / (1 + 2 * rightLane);
            }

            // AAA is the number of thru lanes left after setting aside the two shared lanes.
            AAA = thruLane - 2;

            if (AAA > 0)
            {
                // Each lane should carry (thru + both overflows) / (2 + AAA). buff is that load
                // times AAA, the volume of the plain thru lanes, and lefts or rights tops each
                // shared lane up to the same load. E.g. thru 600, overflows 100 and 0, AAA 1: buff
                // ≈ 233.3, lefts ≈ 133.3, rights ≈ 233.3.
                buff = ((thruVol + sumLeft + sumRight) * AAA) / ((2 + AAA));
                lefts = (buff / AAA) - sumLeft;
                rights = (buff / AAA) - sumRight;
            }
            else
            {
                buff = 0;
                // With no plain thru lanes, the thrus are split so that both shared lanes end up
                // with equal totals: lefts + sumLeft = rights + sumRight.
                lefts = (thruVol + sumRight - sumLeft) / 2;
                if (lefts < 0)
                {
                    lefts = 0;
                }
                rights = thruVol - lefts;
                if (rights < 0)
                {
                    rights = 0;
                }
            }
            lanesLeft = (int)Math.Round(leftLane, MidpointRounding.AwayFromZero);
            lanesThru = (int)Math.Round(thruLane, MidpointRounding.AwayFromZero);
            lanesRight = (int)Math.Round(rightLane, MidpointRounding.AwayFromZero);
            // volThru starts as the plain-lane volume. Each test below either adds that side's
            // shared-lane thrus to it or moves the lane out of the thru group.
            volThru = (int)Math.Round(Convert.ToDouble(buff), MidpointRounding.AwayFromZero);

            // Left test: in the example, with a factor product of 1, 100 is not above 133.3, so
            // volLeft becomes 200 and volThru gains 133.3 plus the converted 100 lefts.
            if (((sumLeft * adjustmentFactor) * preferenceFactor) > (lefts))
            {
                // Defacto left: one lane moves from the thru count to the left count, and its
                // thrus are converted into left-lane equivalents.
                lanesLeft = lanesLeft + 1;
                lanesThru = lanesThru - 1;
                volLeft = (int)Math.Round(leftVol + (lefts * equivalentThruInLeftLane), MidpointRounding.AwayFromZero);
            }
            else
            {
                volLeft = (int)Math.Round(Convert.ToDouble(leftVol - sumLeft), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(volThru + lefts + (sumLeft * equivalentLeftInThruLane)), MidpointRounding.AwayFromZero);
            }

            // The right test runs on outputs already changed by the left test, so both sides
            // together can take two lanes from the thru count.
            if (((sumRight * adjustmentFactor) * preferenceFactor) > (rights))
            {
                lanesThru = lanesThru - 1;
                lanesRight = lanesRight + 1;
                volRight = (int)Math.Round(rightVol + (rights * equivalentThruInRightLane), MidpointRounding.AwayFromZero);
            }
            else
            {
                volRight = (int)Math.Round(Convert.ToDouble(rightVol - sumRight), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(volThru + rights + (sumRight * equivalentRightInThruLane)), MidpointRounding.AwayFromZero);
            }

            currentMessage = currentMessage + "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage = currentMessage + "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
        }

        public override void GetVolumeDistribution(HCM7th_SignalNodeData nodeData, ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {
            double leftVol = 0;
            double thruVol = 0;
            double rightVol = 0;
            double leftLane = 0;
            double thruLane = 0;
            double rightLane = 0;

            InitializeVolumesAndLanes(nodeData, ref leftVol, ref thruVol, ref rightVol, ref leftLane, ref thruLane, ref rightLane, i);

            leftsInSharedLane = 0;
            if (leftVol / leftLane > thruVol / thruLane)
            {
                // Same overflow as in execute, but 0.5 is added before rounding, so the example's
                // 100 becomes 101 and 199 lefts remain in exclusive lanes.
                leftsInSharedLane = (int)Math.Round((0.5 + leftVol / (1 + 2 * leftLane)), MidpointRounding.AwayFromZero);
            }
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(leftVol - leftsInSharedLane), MidpointRounding.AwayFromZero);

            rightsInSharedLane = 0;
            if (rightVol / rightLane > thruVol / thruLane)
            {
                rightsInSharedLane = (int)Math.Round((0.5 + rightVol / (1 + 2 * rightLane)), MidpointRounding.AwayFromZero);
            }
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(rightVol - rightsInSharedLane), MidpointRounding.AwayFromZero);
        }
      
        #endregion
    }
}
