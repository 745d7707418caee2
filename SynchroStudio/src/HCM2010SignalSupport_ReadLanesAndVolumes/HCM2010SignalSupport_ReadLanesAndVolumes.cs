/*
 * Reassigns an approach's left, through and right volumes and lane counts when one lane is shared,
 * choosing per case whether the shared lane acts as a left, through or right lane. Each case reads
 * the approach's figures through InitializeVolumesAndLanes and logs them with
 * WriteOriginalVolumesAndLanesToTextFile. It then estimates how much traffic uses the shared lane
 * and weighs that share with adjustmentFactor and preferenceFactor. Results come back as rounded
 * integers through ref parameters, with moved volume scaled by the equivalent*Lane factors, and
 * each execute appends its before and after figures to currentMessage. Case10 instead rewrites the
 * shared lane-group arrays in HCM2010SignalSupportUnit and sets a flag and approach index that
 * mark the change.
 */
using SynchroStudio.Models.V12.Core;
using System;
using static GrapHelpUnit.GrapHelpUnitUnit;

namespace HCM2010SignalSupport_ReadLanesAndVolumes
{
    /// <summary>
    /// Handles a shared lane that carries right turns together with through traffic, and possibly
    /// lefts when the thru group is shared with its left neighbour. It decides whether that lane
    /// counts as a through lane or as a de facto right lane.
    /// </summary>
    public class HCM2010_AdjustLanesAndVolumeCase6 : THCM2010_AdjustLanesAndVolume
    {
        public HCM2010_AdjustLanesAndVolumeCase6()
        {

        }
        /// <summary>
        /// Outputs are written only through the ref parameters; their incoming values are never
        /// read, so callers need not initialise them.
        /// </summary>
        public override void execute(int currentApproachIndex,
            ref int volLeft,
            ref int lanesLeft,
            ref int volThru,
            ref int lanesThru,
            ref int volRight,
            ref int lanesRight,
            ref string currentMessage
            )
        {
            // Working copies are doubles, so the per-lane divisions below keep their fractions
            // until the final rounding to int.
            double _volLeft = 0, _volThru = 0, _volRight = 0, _lanesLeft = 0, _lanesThru = 0, _lanesRight = 0;
            InitializeVolumesAndLanes(ref _volLeft,
             ref _volThru,
             ref _volRight,
             ref _lanesLeft,
             ref _lanesThru,
             ref _lanesRight,
            currentApproachIndex);

            HCM2010SignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
                    _volLeft,
                   _volThru,
                   _volRight,
                   _lanesLeft,
                   _lanesThru,
                   _lanesRight,
                   6);


            // Per-lane estimates of each movement inside the shared lane, already clamped to zero
            // or more by the helper.
            double leftVolInSharedLane = 0, thruVolInSharedLane = 0, rightVolInSharedLane = 0;
            GetCurrentSharedLaneLeftsThrusAndRights(currentApproachIndex, ref leftVolInSharedLane, ref thruVolInSharedLane, ref rightVolInSharedLane);

            // Right turns win when their weighted share beats the combined left and through share.
            // For example, right 100, left 0 and thru 120 with a factor product of 1.5 gives 150 >
            // 120, so the shared lane becomes a right lane.
            if (rightVolInSharedLane * adjustmentFactor * preferenceFactor > thruVolInSharedLane + leftVolInSharedLane)
            {
                currentMessage += "Shared lane is acting as a defacto Right." + Environment.NewLine;
                // De facto right: one lane moves from thru to right. The shared lane's left and
                // through volumes leave their movements and are added to right after scaling by
                // the equivalence factors.
                lanesLeft = (int)Math.Round(_lanesLeft, MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(Convert.ToDouble(_lanesThru - 1), MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(Convert.ToDouble(_lanesRight + 1), MidpointRounding.AwayFromZero);

                volLeft = (int)Math.Round(Convert.ToDouble(_volLeft - leftVolInSharedLane), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(_volThru - thruVolInSharedLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(_volRight + thruVolInSharedLane * equivalentThruInRightLane + leftVolInSharedLane * equivalentLeftInRightLane, MidpointRounding.AwayFromZero);

            }
            else
            {
                // Through branch: lane counts stay as read, and the shared lane's right volume
                // moves into thru, scaled by equivalentRightInThruLane.
                currentMessage += "Shared lane is acting as a Thru." + Environment.NewLine;
                lanesLeft = (int)Math.Round(_lanesLeft, MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(_lanesThru, MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(_lanesRight, MidpointRounding.AwayFromZero);

                volLeft = (int)Math.Round(_volLeft, MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(_volThru + rightVolInSharedLane * equivalentRightInThruLane, MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(_volRight - rightVolInSharedLane), MidpointRounding.AwayFromZero);
            }


            // This applies only when every lane ended up in the right movement, which can happen
            // after the de facto right branch takes the last thru lane.
            if (lanesRight > 0 && lanesThru == 0 && lanesLeft == 0)
            {
                lanesThru = (int)HCM2010SignalSupport_ReadLanesAndVolumesUnit.HCM2010_DUMMY_LANE;//to make sure HCM2010_calculationCore.HCM2010_RunLaneGroupAnalysis does not see 0 lanes.

            }



            // The phase label is twice the approach index, so approach 3 is reported as phase 6.
            currentMessage += "Approach with phase " + dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage += "Left: " + dStr(volLeft) + "in " + dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thur: " + dStr(volThru) + "in " + dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + dStr(volRight) + "in " + dStr(lanesRight) + " lanes." + Environment.NewLine;

        }

        /// <summary>
        /// Estimates per-lane left, through and right volumes in the shared lane from the approach
        /// totals. Which formula is used depends on whether the thru lane group is shared with its
        /// left neighbour and whether there is a single thru lane. The results feed both execute
        /// and GetVolumeDistribution.
        /// </summary>
        public void GetCurrentSharedLaneLeftsThrusAndRights(int currentApproachIndex, ref double leftVolInSharedLane, ref double thruVolInSharedLane, ref double rightVolInSharedLane)
        {

            double _volLeft = 0, _volThru = 0, _volRight = 0, _lanesLeft = 0, _lanesThru = 0, _lanesRight = 0;
            InitializeVolumesAndLanes(ref _volLeft,
             ref _volThru,
             ref _volRight,
             ref _lanesLeft,
             ref _lanesThru,
             ref _lanesRight,
            currentApproachIndex);

            // The ref outputs are reset first, so any branch that does not set a movement leaves
            // it at zero.
            leftVolInSharedLane = 0;
            thruVolInSharedLane = 0;
            rightVolInSharedLane = 0;

            if (IsCurrentLaneGroupSharedWithLeftNeighbor(HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localApproaches[currentApproachIndex], HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[currentApproachIndex]))
            {
                // With one thru lane, that lane is the shared one, so it carries all left and
                // through volume. Its right share is the all-lane average minus the load per
                // exclusive right lane. With L=200, T=400, R=200 in 1, 1 and 2 lanes: 800/4 -
                // 200/2 = 100.
                if (_lanesThru == 1)
                {
                    leftVolInSharedLane = _volLeft;
                    thruVolInSharedLane = _volThru;
                    rightVolInSharedLane = (_volLeft + _volThru + _volRight) / (_lanesLeft + _lanesThru + _lanesRight) - (_volRight / _lanesRight);
                    if (rightVolInSharedLane < 0)
                    {
                        // This clamp duplicates the general clamp further down; both leave a
                        // negative share at zero.
                        rightVolInSharedLane = 0;
                    }
                }
                else
                {
                    // With several thru lanes, the right share is the average over left and thru
                    // lanes minus the load per right lane. The thru share is thru per lane less
                    // any positive right share, so the lane's through and right parts together
                    // match the thru-lane average. The left share stays at zero here.
                    rightVolInSharedLane = (_volLeft + _volThru + _volRight) / (_lanesLeft + _lanesThru) - (_volRight / _lanesRight);
                    thruVolInSharedLane = _volThru / _lanesThru - Math.Max(rightVolInSharedLane, 0);
                }
            }
            else
            {
                if (_lanesThru == 1)
                {
                    // Not shared with the left group: the right share is how far the per-lane
                    // right load exceeds the average over right and thru lanes. With R=300 in 1
                    // lane and T=100 in 1 lane: 300 - 400/2 = 100, and the single thru lane keeps
                    // all 100 thru.
                    rightVolInSharedLane = _volRight / (_lanesRight) - (_volRight + _volThru) / (_lanesRight + _lanesThru);
                    thruVolInSharedLane = _volThru;
                }
                else
                {
                    rightVolInSharedLane = _volRight / (_lanesRight) - (_volRight + _volThru) / (_lanesRight + _lanesThru);
                    // Several thru lanes: the thru per-lane volume is split so that thru plus
                    // right in the shared lane equals one thru lane's average load.
                    thruVolInSharedLane = _volThru / (_lanesThru) - rightVolInSharedLane;
                }
            }

            // Every formula above can go negative when exclusive lanes are more loaded than the
            // average. Clamping keeps the estimates usable as volumes.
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

        /// <summary>
        /// Splits left and right volume into the part in the shared lane and the part in exclusive
        /// lanes for approach i. Each exclusive part is the total less the rounded shared part, so
        /// each pair sums back to the rounded total.
        /// </summary>
        public override void GetVolumeDistribution(ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {
            double _volLeft = 0, _volThru = 0, _volRight = 0, _lanesLeft = 0, _lanesThru = 0, _lanesRight = 0;
            double leftVolInSharedLane = 0, thruVolInSharedLane = 0, rightVolInSharedLane = 0;
            InitializeVolumesAndLanes(ref _volLeft,
             ref _volThru,
             ref _volRight,
             ref _lanesLeft,
             ref _lanesThru,
             ref _lanesRight,
            i);

            GetCurrentSharedLaneLeftsThrusAndRights(i, ref leftVolInSharedLane, ref thruVolInSharedLane, ref rightVolInSharedLane);

            leftsInSharedLane = (int)Math.Round(leftVolInSharedLane, MidpointRounding.AwayFromZero);
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(_volLeft - leftsInSharedLane), MidpointRounding.AwayFromZero);
            rightsInSharedLane = (int)Math.Round(rightVolInSharedLane, MidpointRounding.AwayFromZero);
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(_volRight - rightsInSharedLane), MidpointRounding.AwayFromZero);
        }
    }
    /// <summary>
    /// Handles a lane shared by left and right turns with no through movement. It picks whether
    /// that lane acts as a left or a right lane, and both outcomes report zero thru lanes and
    /// volume.
    /// </summary>
    public class HCM2010_AdjustLanesAndVolumeCase7 : THCM2010_AdjustLanesAndVolume
    {
        public HCM2010_AdjustLanesAndVolumeCase7()
        {

        }
        public override void execute(int currentApproachIndex,
            ref int volLeft,
            ref int lanesLeft,
            ref int volThru,
            ref int lanesThru,
            ref int volRight,
            ref int lanesRight,
            ref string currentMessage
            )
        {
            double _volLeft = 0, _volThru = 0, _volRight = 0, _lanesLeft = 0, _lanesThru = 0, _lanesRight = 0;
            InitializeVolumesAndLanes(ref _volLeft,
             ref _volThru,
             ref _volRight,
             ref _lanesLeft,
             ref _lanesThru,
             ref _lanesRight,
            currentApproachIndex);


            HCM2010SignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
                   _volLeft,
                  _volThru,
                  _volRight,
                  _lanesLeft,
                  _lanesThru,
                  _lanesRight,
                  7);

            // Left volume left over for the shared lane after the other lanesLeft-1 left lanes
            // each take the average left-plus-right load. With L=300 and R=100 in 2 and 1 lanes,
            // the average is 133.3, so tempnumL = 166.7.
            double tempnumL = (_volLeft - (((_volLeft + _volRight) / (_lanesLeft + _lanesRight)) * (_lanesLeft - 1)));
            if (tempnumL < 0)
            {
                tempnumL = 0;
            }
            // Right volume above what the right lanes carry at the same average. In the example
            // above, 100 - 133.3 is negative and is clamped to 0.
            double tempnumR = _volRight - (((_volLeft + _volRight) / (_lanesLeft + _lanesRight)) * _lanesRight);
            if (tempnumR < 0)
            {
                tempnumR = 0;
            }
            // A weighted right excess larger than the left excess turns the shared lane into a
            // right lane. Otherwise it stays a left lane, as in the example, where 0 is not
            // greater than 166.7.
            if (tempnumR * adjustmentFactor * preferenceFactor > tempnumL)
            {
                currentMessage += "Shared lane is acting as a defacto Right." + Environment.NewLine;
                // De facto right: one lane moves from left to right, and the left excess moves
                // with it, scaled by equivalentLeftInRightLane.
                lanesLeft = (int)Math.Round(Convert.ToDouble(_lanesLeft - 1), MidpointRounding.AwayFromZero);
                lanesThru = 0;
                lanesRight = (int)Math.Round(Convert.ToDouble(_lanesRight + 1), MidpointRounding.AwayFromZero);

                volLeft = (int)Math.Round(Convert.ToDouble(_volLeft - tempnumL), MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = (int)Math.Round(_volRight + tempnumL * equivalentLeftInRightLane, MidpointRounding.AwayFromZero);
            }
            else
            {
                currentMessage += "Shared lane is acting as a defacto Left." + Environment.NewLine;
                // De facto left: lane counts are kept, and the right excess moves into left,
                // scaled by equivalentRightInLeftLane.
                lanesLeft = (int)Math.Round(_lanesLeft, MidpointRounding.AwayFromZero);
                lanesThru = 0;
                lanesRight = (int)Math.Round(_lanesRight, MidpointRounding.AwayFromZero);

                volLeft = (int)Math.Round(_volLeft + tempnumR * equivalentRightInLeftLane, MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(_volRight - tempnumR), MidpointRounding.AwayFromZero);
            }


            currentMessage += "Approach with phase " + dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage += "Left: " + dStr(volLeft) + "in " + dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thur: " + dStr(volThru) + "in " + dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + dStr(volRight) + "in " + dStr(lanesRight) + " lanes." + Environment.NewLine;


        }
    }

    /// <summary>
    /// Handles a left-right shared lane by comparing the average per-lane load against the whole
    /// right volume. The shared lane either absorbs all right turns into left, or becomes a single
    /// right lane.
    /// </summary>
    public class HCM2010_AdjustLanesAndVolumeCase8 : THCM2010_AdjustLanesAndVolume
    {
        public HCM2010_AdjustLanesAndVolumeCase8()
        {

        }
        public override void execute(int currentApproachIndex,
            ref int volLeft,
            ref int lanesLeft,
            ref int volThru,
            ref int lanesThru,
            ref int volRight,
            ref int lanesRight,
            ref string currentMessage
            )
        {
            double _volLeft = 0, _volThru = 0, _volRight = 0, _lanesLeft = 0, _lanesThru = 0, _lanesRight = 0;
            InitializeVolumesAndLanes(ref _volLeft,
             ref _volThru,
             ref _volRight,
             ref _lanesLeft,
             ref _lanesThru,
             ref _lanesRight,
            currentApproachIndex);

            HCM2010SignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
                   _volLeft,
                  _volThru,
                  _volRight,
                  _lanesLeft,
                  _lanesThru,
                  _lanesRight,
                  9);
            // Average left-plus-right load per lane minus the right volume: how much left traffic
            // the shared lane could carry besides the rights. With L=500 and R=100 in 2 and 0
            // lanes: 300 - 100 = 200.
            double tempNum = ((_volLeft + _volRight) / (_lanesLeft + _lanesRight)) - _volRight;
            if (tempNum < 0)
            {
                tempNum = 0;
            }

            // With a factor product of 1 in that example, 200 > 100, so the lane counts as a left
            // lane.
            if (tempNum * adjustmentFactor * preferenceFactor > _volRight)
            {
                currentMessage += System.Environment.NewLine + "Shared lane is acting as a defacto left." + Environment.NewLine;
                lanesLeft = (int)Math.Round(_lanesLeft, MidpointRounding.AwayFromZero);
                lanesThru = 0;
                // De facto left: all right volume joins left, scaled by equivalentRightInLeftLane.
                // Right keeps a placeholder lane count with zero volume, so downstream code does
                // not see a missing lane.
                lanesRight = HCM2010SignalSupport_ReadLanesAndVolumesUnit.HCM2010_DUMMY_LANE;

                volLeft = (int)Math.Round(_volLeft + (_volRight * equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = 0;
            }
            else
            {
                currentMessage += "Shared lane is acting as a defacto Right" + Environment.NewLine;
                // De facto right: one lane moves from left to a single right lane, and tempNum of
                // left volume moves with it, scaled by equivalentLeftInRightLane.
                lanesLeft = (int)Math.Round(Convert.ToDouble(_lanesLeft - 1), MidpointRounding.AwayFromZero);
                lanesThru = 0;
                lanesRight = 1;

                volLeft = (int)Math.Round(Convert.ToDouble(_volLeft - tempNum), MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = (int)Math.Round(_volRight + (tempNum * equivalentLeftInRightLane), MidpointRounding.AwayFromZero);

            }

            currentMessage += "Approach with phase " + dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage += "Left: " + dStr(volLeft) + "in " + dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thur: " + dStr(volThru) + "in " + dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + dStr(volRight) + "in " + dStr(lanesRight) + " lanes." + Environment.NewLine;


        }
    }
    /// <summary>
    /// Mirror of Case8 with left and right swapped. It compares the spare per-lane capacity left
    /// after the left volume against the left volume itself.
    /// </summary>
    public class HCM2010_AdjustLanesAndVolumeCase9 : THCM2010_AdjustLanesAndVolume
    {
        public HCM2010_AdjustLanesAndVolumeCase9()
        {

        }
        public override void execute(int currentApproachIndex,
            ref int volLeft,
            ref int lanesLeft,
            ref int volThru,
            ref int lanesThru,
            ref int volRight,
            ref int lanesRight,
            ref string currentMessage
            )
        {
            double _volLeft = 0, _volThru = 0, _volRight = 0, _lanesLeft = 0, _lanesThru = 0, _lanesRight = 0;
            InitializeVolumesAndLanes(ref _volLeft,
             ref _volThru,
             ref _volRight,
             ref _lanesLeft,
             ref _lanesThru,
             ref _lanesRight,
            currentApproachIndex);


            HCM2010SignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
                  _volLeft,
                 _volThru,
                 _volRight,
                 _lanesLeft,
                 _lanesThru,
                 _lanesRight,
                 8);

            // Average per-lane load minus the left volume: the room in the shared lane for right
            // turns. With L=100 and R=500 in 0 and 2 lanes: 300 - 100 = 200.
            double tempNum = ((_volLeft + _volRight) / (_lanesLeft + _lanesRight)) - _volLeft;
            if (tempNum < 0)
            {
                tempNum = 0;
            }
            if (tempNum * preferenceFactor * adjustmentFactor > _volLeft)
            {
                currentMessage += "Shared lane is acting as a defacto Right." + Environment.NewLine;
                // De facto right: all left volume joins right, scaled by
                // equivalentLeftInRightLane. Left keeps the placeholder lane count with zero
                // volume.
                lanesLeft = HCM2010SignalSupport_ReadLanesAndVolumesUnit.HCM2010_DUMMY_LANE;
                lanesThru = 0;
                lanesRight = (int)Math.Round(Convert.ToDouble(_lanesRight + 1), MidpointRounding.AwayFromZero);

                volLeft = 0;
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble((_volLeft * equivalentLeftInRightLane) + _volRight), MidpointRounding.AwayFromZero);
            }
            else
            {
                currentMessage += "Shared lane is acting as a defacto Left." + Environment.NewLine;
                // De facto left: the shared lane becomes a single left lane, taking tempNum of
                // right volume, scaled by equivalentRightInLeftLane.
                lanesLeft = 1;
                lanesThru = 0;
                lanesRight = (int)Math.Round(_lanesRight, MidpointRounding.AwayFromZero);

                volLeft = (int)Math.Round(_volLeft + (tempNum * equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(_volRight - tempNum), MidpointRounding.AwayFromZero);
            }
            currentMessage += "Approach with phase " + dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage += "Left: " + dStr(volLeft) + "in " + dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thur: " + dStr(volThru) + "in " + dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + dStr(volRight) + "in " + dStr(lanesRight) + " lanes." + Environment.NewLine;

        }
    }
    /// <summary>
    /// Handles the shared left-right case by changing the lane-group objects themselves rather than
    /// only the returned counts. The thru slot gets a copy of the left group turned into a one-lane
    /// through group, and the left and right groups drop to zero lanes.
    /// </summary>
    public class HCM2010_AdjustLanesAndVolumeCase10 : THCM2010_AdjustLanesAndVolume
    {
        public HCM2010_AdjustLanesAndVolumeCase10()
        {

        }
        public override void execute(int currentApproachIndex,
            ref int volLeft,
            ref int lanesLeft,
            ref int volThru,
            ref int lanesThru,
            ref int volRight,
            ref int lanesRight,
            ref string currentMessage
            )
        {
            double _volLeft = 0, _volThru = 0, _volRight = 0, _lanesLeft = 0, _lanesThru = 0, _lanesRight = 0;
            InitializeVolumesAndLanes(ref _volLeft,
             ref _volThru,
             ref _volRight,
             ref _lanesLeft,
             ref _lanesThru,
             ref _lanesRight,
            currentApproachIndex);

            HCM2010SignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
                  _volLeft,
                 _volThru,
                 _volRight,
                 _lanesLeft,
                 _lanesThru,
                 _lanesRight,
                 7);

            // The left group is copied into the thru slot. The array element is passed by ref, so
            // a null slot is filled with the newly created group.
            HCM2010SignalSupport_ReadLanesAndVolumesUnit.DeepCopyLaneGroup(
                ref HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[currentApproachIndex],
                ref HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[currentApproachIndex]);
            // This global flag and approach index record that this approach now has a synthetic
            // thru group, and they stay set after execute returns.
            HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_flagLanesModified = true;
            HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_approachIndexWithFakeThru = currentApproachIndex;

            // These locals refer to the array elements read after the copy, so the edits below
            // change the shared groups directly.
            var thruGroup = HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[currentApproachIndex];
            var leftGroup = HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[currentApproachIndex];
            var rightGroup = HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[currentApproachIndex];

            thruGroup.mLaneGroupDirection = GrapHelpUnit.DirectionEnum.LN_THRU;
            thruGroup.mLaneGroupLanesNumber = 1;
            leftGroup.mLaneGroupLanesNumber = 0;
            rightGroup.mLaneGroupLanesNumber = 0;
            leftGroup.mIsSharedBySettings = true;
            // The synthetic thru group gets a volume of 1, matching volThru below, so its lane
            // count of 1 is paired with a nonzero volume.
            thruGroup.laneGroupScenario.mPHFAdjustedVol = 1;

            // Left and right keep their original volumes but report zero lanes; only the synthetic
            // thru lane carries a lane count.
            volLeft = (int)Math.Round(_volLeft, MidpointRounding.AwayFromZero);
            lanesLeft = 0;
            volThru = 1;
            lanesThru = 1;
            volRight = (int)Math.Round(_volRight, MidpointRounding.AwayFromZero);
            lanesRight = 0;

            currentMessage += "Case10 : Shared LR on terminating leg of 3 legged intersection. " + Environment.NewLine;
            currentMessage += "Left: " + dStr(volLeft) + "in " + dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thur: " + dStr(volThru) + "in " + dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + dStr(volRight) + "in " + dStr(lanesRight) + " lanes." + Environment.NewLine;
        }
    }
    /// <summary>
    /// Shared helpers used by the case classes: the placeholder lane count, the log formatter and
    /// the lane-group copy.
    /// </summary>
    public class HCM2010SignalSupport_ReadLanesAndVolumesUnit
    {

        /// <summary>
        /// Placeholder lane count assigned where a movement would otherwise end with zero lanes.
        /// </summary>
        public static readonly int HCM2010_DUMMY_LANE = 1;
        /// <summary>
        /// Appends the unadjusted figures to currentMessage under a "For type" header, using the
        /// caseNumber the caller passes; nothing is written to disk here. Values are printed with
        /// Convert.ToString, so fractions from the double inputs appear unrounded.
        /// </summary>
        public static void WriteOriginalVolumesAndLanesToTextFile(ref string currentMessage, double _volLeft, double _volThru, double _volRight, double _lanesLeft, double _lanesThru, double _lanesRight, double caseNumber)
        {

            currentMessage += System.Environment.NewLine + "Original Volumes and Lanes: For type " + System.Convert.ToString(caseNumber) + System.Environment.NewLine;
            currentMessage += "Left: " + System.Convert.ToString(_volLeft) + " in " + System.Convert.ToString(_lanesLeft) + " lanes." + System.Environment.NewLine;
            currentMessage += "Thur: " + System.Convert.ToString(_volThru) + " in " + System.Convert.ToString(_lanesThru) + " lanes." + System.Environment.NewLine;
            currentMessage += "Right: " + System.Convert.ToString(_volRight) + " in " + System.Convert.ToString(_lanesRight) + " lanes." + System.Environment.NewLine + System.Environment.NewLine;
        }

        /// <summary>
        /// Copies lane-group settings from beingCopiedFrom into toBeCopiedInto. The mapped fields
        /// go through a JSON round trip, and then the scenario and four factor fields are copied
        /// explicitly. Volume, initial queue and the shared flag are reset on the target.
        /// </summary>
        public static void DeepCopyLaneGroup(ref TCLaneGroup toBeCopiedInto, ref TCLaneGroup beingCopiedFrom)
        {
            if (toBeCopiedInto == null)
            {
                // A null target is created from the source's approach and network, so the
                // field-map copy below always has an object to write into.
                toBeCopiedInto = TCLaneGroup.CreateSimple(beingCopiedFrom.LaneGroupApproach(), beingCopiedFrom.LaneGroupNetwork());
            }

            // The source's mapped fields are converted to JSON and loaded into the target's map.
            // The field maps of both groups are released only after that load.
            var jsonObj = MappedFields.MapPersist.MapToJSON(beingCopiedFrom.FieldMap);
            MappedFields.MapPersist.JSONToMap(toBeCopiedInto.FieldMap, jsonObj);
            beingCopiedFrom.ReleaseFieldMap();
            toBeCopiedInto.ReleaseFieldMap();

            // Scenario data is assigned after the map copy. The target's volume and initial queue
            // are then zeroed, so the copy starts with no traffic of its own.
            toBeCopiedInto.laneGroupScenario.Assign(beingCopiedFrom.laneGroupScenario);
            toBeCopiedInto.laneGroupScenario.mLaneGroupVolume = 0;
            toBeCopiedInto.laneGroupScenario.mInitialQueue = 0;
            toBeCopiedInto.mIsSharedBySettings = false;
            toBeCopiedInto.mReceivingLanes = beingCopiedFrom.mReceivingLanes;
            toBeCopiedInto.mHeavyVehFactor = beingCopiedFrom.mHeavyVehFactor;
            toBeCopiedInto.mApproachGradeFactor = beingCopiedFrom.mApproachGradeFactor;
            toBeCopiedInto.mAreaTypeFactor = beingCopiedFrom.mAreaTypeFactor;
        }

    }
}
