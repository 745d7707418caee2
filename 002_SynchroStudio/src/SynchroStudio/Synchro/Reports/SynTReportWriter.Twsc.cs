using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudio.Synchro;

// The links of the HCM 6th and 7th edition TWSC report pieces (issue 12, h-rep1) that the first commit declares
// nowhere, written from their callers: the delegate types, and the writer of one major/minor movement's rows
// (conflicting flows, headways, capacities, approach delay and LOS), as the TReportWriter copies of the same routine
// (SyncrhoStudio_utf8_re/.../TReportWriter.cs for the 6th, Reports/SynReport/uSynReportWriterReport.pas.cs for the
// 7th edition) write them.
public partial class SynTReportWriter
{
    private delegate void DoRunReport_DoWriteCurrentHCM6thMovementDataToReport(HCM6th_MovementInformationT currentMovement, ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr, HCM6thApproachInformationT currentApproach, ref bool bAnyNotesApplicable);

    private delegate void DoRunReport_DoWriteCurrentHCM7thMovementDataToReport(HCM7th_MovementInformationT currentMovement, ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr, HCM7th_ApproachInformationT currentApproach, ref bool bAnyNotesApplicable);

    private delegate HCM6thApproachInformationT DoRunReport_DoHCM6thGetCurrentApproach(ref HCM6th_InStructPtrTWSC hcmInPtrTWSC, int appID);

    private delegate HCM7th_ApproachInformationT DoRunReport_DoHCM7thGetCurrentApproach(ref HCM7th_InStructPtrTWSC hcmInPtrTWSC, int appID);

    // the approach's title (NB, EB ...) of the TWSC pedestrian report
    private delegate string DoRunReport_GetApproachTitle(int aApprIndex);

    // the HCM 7th edition TWSC report's (bt.adt) steps: the writer's TWSC helpers (src/Synchro/SynTReportWriter.cs),
    // its column titles and storage lengths (bt.adu, bt.adv), and the pedestrian report's approach and crosswalk writers
    private delegate void DoRunReport_DoWriteCurrentHCM7thApproachDataToReport(HCM7th_ApproachInformationT currentApproach, ref TSReportImage mReportImage, string laneDirStr, string appDirStr, string approachName, ref bool hasAnyMovementOccured, ref bool bAnyNotesApplicable);

    private delegate void DoRunReport_DoWriteHCM7thLaneDataToReport(string appDirStr, ref TSReportImage mReportImage, HCM7thIntersectionInformationT currentIntersection, ref bool bAnyNotesApplicable);

    private delegate int DoRunReport_DoPrintColumnTitles(ref TSReportImage mReportImage, CoreIntersection node);

    private delegate string DoRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant(CoreIntersection currentNode, ref HCM7th_InStructPtrTWSC hcmInPtrTWSC);

    private delegate string DoRunReport_DoHCM7thGetIntersectionDelay(int col, ref HCM7th_InStructPtrTWSC hcmInPtrTWSC);

    private delegate string DoRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage(DirectionEnum dir, CoreApproach apprch, ref HCM7th_InStructPtrTWSC hcmInPtrTWSC);

    private delegate string DoRunReport_DoGetRightChannelization(CoreIntersection node, CoreApproach currentApproach, SynLaneGroup lngrp, int d, DirectionEnum dir);

    private delegate string DoRunReport_DoGetStorageLength(DirectionEnum dir, SynApproach currentApproach, SynNetwork currentNetwork);

    private delegate string DoRunReport_DoGetMovementFlowRate(SynLaneGroup currentLaneGroup);

    private delegate string DoRunReport_DoGetGrade(DirectionEnum dir, CoreApproach currentApproach);

    private delegate string DoRunReport_GetHeavyVehiclesFactor(SynLaneGroup currentLaneGroup);

    private delegate string DoRunReport_GetPeakHourFactor(SynLaneGroup currentLaneGroup);

    private delegate void DoRunReport_WriteApproachData(CoreApproach aAppr, ref TSReportImage mReportImage);

    private delegate void DoRunReport_WriteCrosswalkData(CoreApproach aAppr, ref TSReportImage mReportImage);

    // the HCM 2010 movement rows' (bu.adx) capacity and approach delay texts: the writer's ones (~ over capacity,
    // * all in platoon, $ over 300 s)
    private delegate string DoRunReport_DoCreateReportHCM2010TWSC_GetCapacity(double inputCapacity, double inputFlowRate, bool isAllConflictingVolumeInPlatoon, ref bool bAnyNotesApplicable);

    private delegate string DoRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay(double currentApproachControlDelay, ref bool bAnyNotesApplicable, int numMovements);

    private sealed partial class bt
    {
        // the HCM 6th median storage lookup's approach finder, made once
        private DoRunReport_DoHCM6thGetCurrentApproach ym;

        // the HCM 7th TWSC report's column titles and storage lengths, made once
        private DoRunReport_DoPrintColumnTitles abz;
        private DoRunReport_DoGetStorageLength aca;
    }

    private sealed partial class bu
    {
        // the writer whose capacity and delay texts the HCM 2010 movement rows use
        internal SynTReportWriter owner;
    }

    // the approach whose movements the HCM 6th TWSC report writes (DoWriteCurrentApproachMovement)
    private sealed class bw
    {
        internal bt owner;
        internal HCM6thApproachInformationT currentApproach;

        internal void aea(HCM6th_MovementInformationT currentMovement, ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr, HCM6thApproachInformationT approach, ref bool bAnyNotesApplicable)
        {
            mReportImage.AddRowString(hasAnyMovementOccured ? string.Empty : approachName);
            mReportImage.AddRowString(FlowString(currentMovement._conflictingFlowRate));
            mReportImage.AddRowString(FlowString(currentMovement._conflictingFlowRate_stage1));
            mReportImage.AddRowString(FlowString(currentMovement._conflictingFlowRate_stage2));
            mReportImage.AddRowString(HeadwayString(currentMovement._criticalHeadway));
            mReportImage.AddRowString(HeadwayString(currentMovement._criticalHeadway_stage1));
            mReportImage.AddRowString(HeadwayString(currentMovement._criticalHeadway_stage2));
            mReportImage.AddRowString(HeadwayString(currentMovement._followUpHeadway));
            mReportImage.AddRowString(owner.GetCapacity(currentMovement._potentialCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            mReportImage.AddRowString(owner.GetCapacity(currentMovement._potentialCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            mReportImage.AddRowString(owner.GetCapacity(currentMovement._potentialCapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            if (currentMovement.proportionTimeBlockedByPlatoon < 0.0)
            {
                mReportImage.AddRowString("-");
            }
            else if (currentMovement.proportionTimeBlockedByPlatoon == 0.0)
            {
                mReportImage.AddRowString(string.Empty);
            }
            else
            {
                mReportImage.AddRowString(Convert.ToString(Math.Round(0.5 + currentMovement.proportionTimeBlockedByPlatoon, MidpointRounding.AwayFromZero)));
            }

            mReportImage.AddRowString(owner.GetCapacity(currentMovement._movementCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            mReportImage.AddRowString(owner.GetCapacity(currentMovement._movementCapacity_TwoStage, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            mReportImage.AddRowString(owner.GetCapacity(currentMovement._movementCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            mReportImage.AddRowString(owner.GetCapacity(currentMovement._movementcapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            mReportImage.AddRowString(string.Empty);
            if (hasAnyMovementOccured)
            {
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
            }
            else
            {
                mReportImage.AddRowString(appDirStr);
                mReportImage.AddRowString(owner.GetApproachControlDelay(approach.controlDelay_approach, ref bAnyNotesApplicable, approach.numberOfMovements));
                mReportImage.AddRowString(approach.signControl == 0 ? string.Empty : approach.levelOfService_approach.ToString());
                hasAnyMovementOccured = true;
            }

            mReportImage.AddRowString(string.Empty);
        }
    }

    // the HCM 7th edition's movement rows (DoWriteCurrentHCM7thMovementDataToReport)
    private void DoWriteHCM7thMovementToReport(HCM7th_MovementInformationT currentMovement, ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr, HCM7th_ApproachInformationT currentApproach, ref bool bAnyNotesApplicable)
    {
        mReportImage.AddRowString(hasAnyMovementOccured ? string.Empty : approachName);
        mReportImage.AddRowString(FlowString(currentMovement._conflictingFlowRate));
        mReportImage.AddRowString(FlowString(currentMovement._conflictingFlowRate_stage1));
        mReportImage.AddRowString(FlowString(currentMovement._conflictingFlowRate_stage2));
        mReportImage.AddRowString(HeadwayString(currentMovement._criticalHeadway));
        mReportImage.AddRowString(HeadwayString(currentMovement._criticalHeadway_stage1));
        mReportImage.AddRowString(HeadwayString(currentMovement._criticalHeadway_stage2));
        mReportImage.AddRowString(HeadwayString(currentMovement._followUpHeadway));
        mReportImage.AddRowString(DoGetCapacity_HCM7th(currentMovement._potentialCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
        mReportImage.AddRowString(DoGetCapacity_HCM7th(currentMovement._potentialCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
        mReportImage.AddRowString(DoGetCapacity_HCM7th(currentMovement._potentialCapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
        if (currentMovement.proportionTimeBlockedByPlatoon < 0.0)
        {
            mReportImage.AddRowString("-");
        }
        else if (currentMovement.proportionTimeBlockedByPlatoon == 0.0)
        {
            mReportImage.AddRowString(string.Empty);
        }
        else
        {
            mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement.proportionTimeBlockedByPlatoon, MidpointRounding.AwayFromZero)));
        }

        mReportImage.AddRowString(DoGetCapacity_HCM7th(currentMovement._movementCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
        mReportImage.AddRowString(DoGetCapacity_HCM7th(currentMovement._movementCapacity_TwoStage, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
        mReportImage.AddRowString(DoGetCapacity_HCM7th(currentMovement._movementCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
        mReportImage.AddRowString(DoGetCapacity_HCM7th(currentMovement._movementcapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
        mReportImage.AddRowString(string.Empty);
        if (hasAnyMovementOccured)
        {
            mReportImage.AddRowString(string.Empty);
            mReportImage.AddRowString(string.Empty);
            mReportImage.AddRowString(string.Empty);
        }
        else
        {
            mReportImage.AddRowString(appDirStr);
            mReportImage.AddRowString(DoGetApproachControlDelay_HCM7th(currentApproach.controlDelay_approach, ref bAnyNotesApplicable, currentApproach.numberOfMovements));
            mReportImage.AddRowString(currentApproach.signControl == 0 ? string.Empty : currentApproach.levelOfService_approach.ToString());
            hasAnyMovementOccured = true;
        }

        mReportImage.AddRowString(string.Empty);
    }

    // a conflicting flow rate, rounded; "-" where the movement has none
    private static string FlowString(double flowRate)
    {
        return flowRate < 0.0 ? "-" : Convert.ToString(Math.Round(flowRate, MidpointRounding.AwayFromZero));
    }

    // a headway as computed; "-" where the movement has none
    private static string HeadwayString(double headway)
    {
        return headway <= 0.0 ? "-" : Convert.ToString(headway);
    }
}
