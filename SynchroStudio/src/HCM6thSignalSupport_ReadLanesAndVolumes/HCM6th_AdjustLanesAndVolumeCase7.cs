/*
 * Decides whether a lane shared by left and right vehicles serves the left or the right, and
 * reports through volume and lanes as zero in both outcomes. After reading and logging the
 * approach, it estimates the left and right volumes above an even spread over all left and right
 * lanes. It then compares the weighted right excess with the left excess. The winning side keeps
 * or gains the shared lane and absorbs the other side's excess through an equivalence factor.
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
    public class HCM6th_AdjustLanesAndVolumeCase7 : THCM6th_AdjustLanesAndVolume
    {
        public HCM6th_AdjustLanesAndVolumeCase7() { }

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

            //initialized and possibly modified by this method
            InitializeVolumesAndLanes(ref _volLeft, ref _volThru, ref _volRight, ref _lanesLeft, ref _lanesThru, ref _lanesRight, currentApproachIndex);

            //write original values to file.
            WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, _volLeft, _volThru, _volRight, _lanesLeft, _lanesThru, _lanesRight, 7);

            // Left excess is the left volume minus an even share of the left plus right volume
            // over lanesLeft - 1 lanes. For example, left 300 in 2 lanes and right 100 in 1 lane
            // give 300 - 400/3 ≈ 166.7.
            double sharedLeftNotThru = _volLeft - ((_volLeft + _volRight) / (_lanesLeft + _lanesRight) * (_lanesLeft - 1));
            if (sharedLeftNotThru < 0)
            {
                sharedLeftNotThru = 0;
            }

            // Right excess uses all lanesRight lanes. With the same numbers, 100 - 133.3 is
            // negative and clamps to 0.
            double sharedRightNotThru = _volRight - ((_volLeft + _volRight) / (_lanesLeft + _lanesRight) * _lanesRight);
            if (sharedRightNotThru < 0)
            {
                sharedRightNotThru = 0;
            }

            // With both factors at 1 and the example above, 0 is not greater than 166.7, so the
            // left branch is taken.
            if (sharedRightNotThru * adjustmentFactor * preferenceFactor > sharedLeftNotThru)
            {
                currentMessage += "Shared lane is acting as a defacto Right." + Environment.NewLine;
                // Defacto right: one left lane becomes a right lane, and the left excess moves to
                // the right, converted by equivalentLeftInRightLane.
                lanesLeft = (int)Math.Round(Convert.ToDouble(_lanesLeft - 1), MidpointRounding.AwayFromZero);
                lanesThru = 0;
                lanesRight = (int)Math.Round(Convert.ToDouble(_lanesRight + 1), MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(Convert.ToDouble(_volLeft - sharedLeftNotThru), MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = (int)Math.Round(_volRight + sharedLeftNotThru * equivalentLeftInRightLane, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Defacto left: lane counts stay as read, and the right excess moves to the left,
                // converted by equivalentRightInLeftLane.
                currentMessage += "Shared lane is acting as a defacto Left." + Environment.NewLine;
                lanesLeft = (int)Math.Round(_lanesLeft, MidpointRounding.AwayFromZero);
                lanesThru = 0;
                lanesRight = (int)Math.Round(_lanesRight, MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(_volLeft + sharedRightNotThru * equivalentRightInLeftLane, MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(_volRight - sharedRightNotThru), MidpointRounding.AwayFromZero);
            }

            // The phase label is twice the approach index.
            currentMessage += "Approach with phase " + dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage += "Left: " + dStr(volLeft) + "in " + dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thur: " + dStr(volThru) + "in " + dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + dStr(volRight) + "in " + dStr(lanesRight) + " lanes." + Environment.NewLine;
        }
        #endregion
    }
    
}
