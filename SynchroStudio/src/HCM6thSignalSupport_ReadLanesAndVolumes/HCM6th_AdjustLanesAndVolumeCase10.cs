/*
 * Handles the case labelled in its message as a shared left-right lane on the terminating leg of a
 * three-legged intersection. It reads and logs the approach's volumes and lanes, then clones the
 * left lane group into the through slot to make a one-lane through group with a volume of one. The
 * left group is marked as shared. Two pieces of state in HCM6thSignalSupportUnit are updated: a
 * flag saying lanes were modified, and the index of the approach holding the fake through. The
 * outputs keep the left and right volumes, give them zero lanes and report a single through lane
 * carrying a volume of one.
 */
using System;
using GrapHelpUnit;
using SynchroStudio.Models.V12.Core;
using static HCM6thSignalSupport.HCM6thSignalSupportUnit;
using static HCM6thSignalSupport_ReadLanesAndVolumes.HCM6thSignalSupport_ReadLanesAndVolumesUnit;

namespace HCM6thSignalSupport_ReadLanesAndVolumes
{
    public class HCM6th_AdjustLanesAndVolumeCase10 : THCM6th_AdjustLanesAndVolume
    {
        public HCM6th_AdjustLanesAndVolumeCase10() { }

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

            // Cloning from the left group gives the new through group the left group's approach,
            // network, receiving lanes and factors. A null through slot is filled with a newly
            // created group.
            DeepCopyLaneGroup(ref HCM6th_localThruLaneGroup[currentApproachIndex], ref HCM6th_localLeftLaneGroup[currentApproachIndex]);
            // These records in shared state say that lanes were changed and which approach holds
            // the synthesized through group.
            HCM6th_flagLanesModified = true;
            HCM6th_approachIndexWithFakeThru = currentApproachIndex;
            HCM6th_localThruLaneGroup[currentApproachIndex].mLaneGroupDirection = DirectionEnum.LN_THRU;
            HCM6th_localThruLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 1;
            HCM6th_localLeftLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 0;
            HCM6th_localRightLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 0;
            HCM6th_localLeftLaneGroup[currentApproachIndex].mIsSharedBySettings = true;
            // A volume of one matches volThru = 1 below, giving the through group a token demand
            // instead of zero.
            HCM6th_localThruLaneGroup[currentApproachIndex].laneGroupScenario.mPHFAdjustedVol = 1;
            // Left and right volumes are only rounded half away from zero, so 12.5 becomes 13.
            // Their lane counts become zero, and the single lane is reported on the through
            // movement.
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
        #endregion
    }
    
}
