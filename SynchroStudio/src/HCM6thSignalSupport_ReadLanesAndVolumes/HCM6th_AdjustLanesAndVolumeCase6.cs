/*
 * Decides whether a lane shared by through and right vehicles behaves as a right lane or as a
 * through lane. When the through group shares with its left neighbour, left vehicles are included
 * too. GetCurrentSharedLaneLeftsThrusAndRights estimates how many of each movement use the shared
 * lane from the excess of per-lane averages. execute weighs the right share against left plus
 * through and moves the lane and volumes to the winning side. GetVolumeDistribution reuses the
 * same estimate to split left and right volumes between the shared and exclusive lanes.
 * adjustmentFactor, preferenceFactor and the equivalent-in-lane factors come from
 * HCM6thSignalSupportUnit.
 */
using System;
using static HCM6thSignalSupport.HCM6thSignalSupportUnit;
using SynchroStudio.Models.V12.Core;
using MappedFields;
using GrapHelpUnit;
using Newtonsoft.Json.Linq;
using static HCM6thSignalSupport_ReadLanesAndVolumes.HCM6thSignalSupport_ReadLanesAndVolumesUnit;

namespace HCM6thSignalSupport_ReadLanesAndVolumes
{
    public class HCM6th_AdjustLanesAndVolumeCase6 : THCM6th_AdjustLanesAndVolume
    {
        public HCM6th_AdjustLanesAndVolumeCase6() { }
        #region Overrides
        public override void execute(int currentApproachIndex,
                                    ref int volLeft,
                                    ref int lanesLeft,
                                    ref int volThru,
                                    ref int lanesThru,
                                    ref int volRight,
                                    ref int lanesRight,
                                    ref string currentMessage)
        {
            double _volLeft = 0, _volThru = 0, _volRight = 0, _lanesLeft = 0, _lanesThru = 0, _lanesRight = 0;
            double leftVolInSharedLane = 0, thruVolInSharedLane = 0, rightVolInSharedLane = 0;

            //initialized and possibly modified by this method
            InitializeVolumesAndLanes(ref _volLeft, ref _volThru, ref _volRight, ref _lanesLeft, ref _lanesThru, ref _lanesRight, currentApproachIndex);

            //write original values to file.
            WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, _volLeft, _volThru, _volRight, _lanesLeft, _lanesThru, _lanesRight, 6);

            // The shared-lane estimate rereads the approach itself, so it does not depend on the
            // locals above.
            GetCurrentSharedLaneLeftsThrusAndRights(currentApproachIndex, ref leftVolInSharedLane, ref thruVolInSharedLane, ref rightVolInSharedLane);
            // The right share is scaled by both factors before the comparison. With both factors
            // at 1, a right share of 200 against 150 through plus 0 left takes the right branch.
            if (rightVolInSharedLane * adjustmentFactor * preferenceFactor > (thruVolInSharedLane + leftVolInSharedLane))
            {
                currentMessage += "Shared lane is acting as a defacto Right." + Environment.NewLine;
                // Right branch: one through lane is reassigned to right. The shared lane's left
                // and through vehicles leave their movements and join the right, converted by
                // equivalentLeftInRightLane and equivalentThruInRightLane.
                lanesLeft = (int)Math.Round(_lanesLeft, MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(Convert.ToDouble(_lanesThru - 1), MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(Convert.ToDouble(_lanesRight + 1), MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(Convert.ToDouble(_volLeft - leftVolInSharedLane), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(_volThru - thruVolInSharedLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(_volRight + thruVolInSharedLane * equivalentThruInRightLane + leftVolInSharedLane * equivalentLeftInRightLane, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Through branch: lane counts stay as read, and the shared lane's right vehicles
                // move into the through volume, converted by equivalentRightInThruLane.
                currentMessage += "Shared lane is acting as a Thru." + Environment.NewLine;
                lanesLeft = (int)Math.Round(_lanesLeft, MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(_lanesThru, MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(_lanesRight, MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(_volLeft, MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(_volThru + rightVolInSharedLane * equivalentRightInThruLane, MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(_volRight - rightVolInSharedLane), MidpointRounding.AwayFromZero);
            }
            // When only right lanes remain, a dummy through lane is restored without changing
            // volThru. For example, 1 through and 0 left lanes become 0 through plus an extra
            // right lane, and lanesThru returns to 1.
            if ((lanesRight > 0) && (lanesThru == 0) && (lanesLeft ==0))
            {
                lanesThru = HCM6th_DUMMY_LANE;
            }

            // The phase label is the approach index doubled, so index 3 prints phase 6.
            currentMessage += "Approach with phase " + dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage += "Left: " + dStr(volLeft) + "in " + dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thur: " + dStr(volThru) + "in " + dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + dStr(volRight) + "in " + dStr(lanesRight) + " lanes." + Environment.NewLine;
        }

        /// <summary>
        /// Estimates the shared lane's vehicles by movement. The right share is the right volume
        /// per right lane minus the average volume per lane over the lanes considered, which is the
        /// right demand above an even spread. All outputs are reset first, so values passed in are
        /// ignored.
        /// </summary>
        public void GetCurrentSharedLaneLeftsThrusAndRights(int currentApproachIndex,
                                                            ref double leftVolInSharedLane,
                                                            ref double thruVolInSharedLane,
                                                            ref double rightVolInSharedLane)
        {
            double _volLeft = 0, _volThru = 0, _volRight = 0, _lanesLeft = 0, _lanesThru = 0, _lanesRight = 0;

            //initialized and possibly modified by this method
            InitializeVolumesAndLanes(ref _volLeft, ref _volThru, ref _volRight, ref _lanesLeft, ref _lanesThru, ref _lanesRight, currentApproachIndex);

            leftVolInSharedLane = 0; thruVolInSharedLane = 0; rightVolInSharedLane = 0;
            // When the through group shares with its left neighbour, left volume and lanes join
            // the average.
            if (IsCurrentLaneGroupSharedWithLeftNeighbor(HCM6th_localApproaches[currentApproachIndex], HCM6th_localThruLaneGroup[currentApproachIndex]))
            {
                // With one through lane, all left and through vehicles are taken to be in the
                // shared lane. For example, left 100, through 300 and right 400, with one lane
                // each, give a right share of 400 - 800/3 ≈ 133.3.
                if (_lanesThru == 1)
                {
                    leftVolInSharedLane = _volLeft;
                    thruVolInSharedLane = _volThru;
                    rightVolInSharedLane = _volRight / _lanesRight - ((_volLeft + _volThru + _volRight) / (_lanesLeft + _lanesThru + _lanesRight));
                    if (rightVolInSharedLane < 0)
                    {
                        rightVolInSharedLane = 0;
                    }
                }
                else
                {
                    // With several through lanes, the left share stays zero. The through share is
                    // through plus right volume per through lane, minus the right share.
                    rightVolInSharedLane = _volRight / _lanesRight - ((_volLeft + _volThru + _volRight) / (_lanesLeft + _lanesThru + _lanesRight));
                    thruVolInSharedLane = (_volThru + _volRight) / _lanesThru - rightVolInSharedLane;
                }
            }
            else
            {
                // Without left sharing, only right and through enter the average. For example,
                // right 300 in 1 lane and through 500 in 1 lane give 300 - 800/2 = -100, which
                // clamps to 0 below.
                if (_lanesThru == 1)
                {
                    rightVolInSharedLane = _volRight / _lanesRight - (_volRight + _volThru) / (_lanesRight + _lanesThru);
                    thruVolInSharedLane = _volThru;
                }
                else
                {
                    rightVolInSharedLane = _volRight / _lanesRight - (_volRight + _volThru) / (_lanesRight + _lanesThru);
                    thruVolInSharedLane = _volThru / _lanesThru - rightVolInSharedLane;
                }
            }

            // Each share is clamped at zero, so a negative excess never inflates a volume in
            // execute.
            if (leftVolInSharedLane < 0) leftVolInSharedLane = 0;
            if (thruVolInSharedLane < 0) thruVolInSharedLane = 0;
            if (rightVolInSharedLane < 0) rightVolInSharedLane = 0;
        }

        /// <summary>
        /// Splits the left and right volumes of approach i into shared-lane and exclusive-lane
        /// parts. Each exclusive part is the total minus the rounded shared part, so each pair adds
        /// back to the total, up to rounding.
        /// </summary>
        public override void GetVolumeDistribution(ref int leftsInSharedLane,
                                                   ref int leftsInExclusiveLanes,
                                                   ref int rightsInSharedLane,
                                                   ref int rightsInExclusiveLanes,
                                                   int i)
        {
            double _volLeft = 0, _volThru = 0, _volRight = 0, _lanesLeft = 0, _lanesThru = 0, _lanesRight = 0;

            //initialized and possibly modified by this method
            InitializeVolumesAndLanes(ref _volLeft, ref _volThru, ref _volRight, ref _lanesLeft, ref _lanesThru, ref _lanesRight, i);

            double leftVolInSharedLane = 0, thruVolInSharedLane = 0, rightVolInSharedLane = 0;
            GetCurrentSharedLaneLeftsThrusAndRights(i, ref leftVolInSharedLane, ref thruVolInSharedLane, ref rightVolInSharedLane);

            leftsInSharedLane = (int)Math.Round(leftVolInSharedLane, MidpointRounding.AwayFromZero);
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(_volLeft - leftsInSharedLane), MidpointRounding.AwayFromZero);
            rightsInSharedLane = (int)Math.Round(rightVolInSharedLane, MidpointRounding.AwayFromZero);
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(_volRight - rightsInSharedLane), MidpointRounding.AwayFromZero);
        }
        #endregion
    }
    
}
