/*
 * Recasts one approach as a shared left-right lane. The thru and left slots in the node data are
 * passed to DeepCopyLaneGroup, and then the groups are rewritten so the thru slot holds a single
 * LN_THRU lane with volume 1 and the left and right groups have no lanes. Flags on nodeData record
 * that lanes were modified and which approach index this was done for. The ref outputs report the
 * rounded original left and right volumes in zero lanes each, beside one thru lane carrying volume
 * 1.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_AdjustLanesAndVolumeCase10 : HCM2010_AdjustLanesAndVolume
    {

        public HCM2010_AdjustLanesAndVolumeCase10() : base()
        {

        }

        public override void execute(HCM2010_SignalNodeData nodeData, int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref String currentMessage)
        {
            Double volLeftDouble = 0;
            Double volThruDouble = 0;
            Double volRightDouble = 0;
            Double lanesLeftDouble = 0;
            Double lanesThruDouble = 0;
            Double lanesRightDouble = 0;
            InitializeVolumesAndLanes(nodeData, ref volLeftDouble, ref volThruDouble, ref volRightDouble, ref lanesLeftDouble, ref lanesThruDouble, ref lanesRightDouble, currentApproachIndex);

            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, volLeftDouble, volThruDouble, volRightDouble, lanesLeftDouble, lanesThruDouble, lanesRightDouble, 7);

            // From here on the thru, left and right slots for this approach are all dereferenced,
            // so each must be non-null after the copy.
            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.DeepCopyLaneGroup(ref nodeData.HCM2010_localThruLaneGroup[currentApproachIndex], ref nodeData.HCM2010_localLeftLaneGroup[currentApproachIndex]);
            // These are node-level fields, so a later approach handled by this class overwrites
            // the recorded index.
            nodeData.HCM2010_flagLanesModified = true;
            nodeData.HCM2010_approachIndexWithFakeThru = currentApproachIndex;
            nodeData.HCM2010_localThruLaneGroup[currentApproachIndex].mLaneGroupDirection = DirectionEnum.LN_THRU;
            nodeData.HCM2010_localThruLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 1;
            nodeData.HCM2010_localLeftLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 0;
            nodeData.HCM2010_localRightLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 0;
            nodeData.HCM2010_localLeftLaneGroup[currentApproachIndex].mIsSharedBySettings = true;
            // The PHF-adjusted volume of 1 stored in the node data matches the volThru of 1
            // reported below.
            nodeData.HCM2010_localThruLaneGroup[currentApproachIndex].laneGroupScenario.mPHFAdjustedVol = 1;

            volLeft = (int)Math.Round(volLeftDouble, System.MidpointRounding.AwayFromZero);
            lanesLeft = 0;
            volThru = 1;
            lanesThru = 1;
            volRight = (int)Math.Round(volRightDouble, System.MidpointRounding.AwayFromZero);
            lanesRight = 0;

            currentMessage = currentMessage + "Case10 : Shared LR on terminating leg of 3 legged intersection. " + Environment.NewLine;
            currentMessage = currentMessage + "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
        }
    }
}
