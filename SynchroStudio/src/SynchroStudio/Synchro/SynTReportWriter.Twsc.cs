using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudio.Synchro;

// The links of the HCM 6th and 7th edition TWSC report pieces that the report routines call: the delegate types, and
// the writer of one major/minor movement's rows (conflicting flows, headways, capacities, approach delay and LOS),
// as the TReportWriter copies of the same routine (SyncrhoStudio_utf8_re/.../TReportWriter.cs for the 6th,
// Reports/SynReport/uSynReportWriterReport.pas.cs for the 7th edition) write them.
public partial class SynTReportWriter
{
    private delegate void DoRunReport_DoWriteCurrentHCM6thMovementDataToReport(HCM6th_MovementInformationT currentMovement, ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr, HCM6thApproachInformationT currentApproach, ref bool bAnyNotesApplicable);

    private delegate void DoRunReport_DoWriteCurrentHCM7thMovementDataToReport(HCM7th_MovementInformationT currentMovement, ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr, HCM7th_ApproachInformationT currentApproach, ref bool bAnyNotesApplicable);

    private delegate HCM6thApproachInformationT DoRunReport_DoHCM6thGetCurrentApproach(ref HCM6th_InStructPtrTWSC hcmInPtrTWSC, int appID);

    private delegate HCM7th_ApproachInformationT DoRunReport_DoHCM7thGetCurrentApproach(ref HCM7th_InStructPtrTWSC hcmInPtrTWSC, int appID);

    // the approach's title (NB, EB ...) of the TWSC pedestrian report
    private delegate string DoRunReport_GetApproachTitle(int aApprIndex);

    // the HCM 7th edition TWSC report's (ReportBuilder.WriteHCM7thTwscReport) steps: the writer's TWSC helpers
    // (Synchro/SynTReportWriter.HCM6thCrosswalksAndHCM7thTwscHelpers.cs), its column titles and storage lengths
    // (ReportBuilder.DoPrintColumnTitles_HCM7th, ReportBuilder.DoGetStorageLength_HCM7th), and the pedestrian report's
    // approach and crosswalk writers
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

    // the HCM 2010 movement rows' (HCM2010ApproachScope.DoWriteCurrentMovementDataToReport) capacity and approach delay
    // texts: the writer's ones (~ over capacity, * all in platoon, $ over 300 s)
    private delegate string DoRunReport_DoCreateReportHCM2010TWSC_GetCapacity(double inputCapacity, double inputFlowRate, bool isAllConflictingVolumeInPlatoon, ref bool bAnyNotesApplicable);

    private delegate string DoRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay(double currentApproachControlDelay, ref bool bAnyNotesApplicable, int numMovements);

    private sealed partial class ReportBuilder
    {
        // the HCM 6th median storage lookup's approach finder, made once
        private DoRunReport_DoHCM6thGetCurrentApproach getCurrentApproachHCM6th;

        // the HCM 7th TWSC report's column titles and storage lengths, made once
        private DoRunReport_DoPrintColumnTitles printColumnTitlesHCM7th;
        private DoRunReport_DoGetStorageLength getStorageLengthHCM7th;
    }

    // the HCM 2010 TWSC report's steps (Synchro/SynTReportWriter.HCM2010Twsc.cs) that use the writer's
    // HCM 2010 helpers (Synchro/SynTReportWriter.HCM2010TwscHelpers.cs)
    private delegate HCM2010_ApproachInformationT DoRunReport_DoHCM2010GetCurrentApproach(HCM2010_InStructPtrTWSC hcmInPtrTWSC, int appID);

    private delegate string DoRunReport_DoCreateReportHCM2010TWSC_GetApproachTitle(int aApprIndex);

    private delegate void DoRunReport_DoCreateReportHCM2010TWSC_WriteApproachData(CoreApproach aAppr, ref TSReportImage mReportImage);

    private delegate void DoRunReport_DoCreateReportHCM2010TWSC_WriteCrosswalkData(CoreApproach aAppr, ref TSReportImage mReportImage);

    private delegate void DoRunReport_DoWriteCurrentHCM2010MovementDataToReport(HCM2010_MovementInformationT currentMovement, ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr, HCM2010_ApproachInformationT currentApproach, ref bool bAnyNotesApplicable);

    // the rows of the lane's movement (U, L, T or R) of a major or minor approach: its conflicting flows, headways,
    // capacities, and the approach's delay and LOS once per approach
    // (HCM2010ApproachScope.DoWriteCurrentMovementDataToReport)
    private void DoHCM2010TWSC_WriteCurrentApproachDataToReport(HCM2010_ApproachInformationT currentApproach, ref TSReportImage mReportImage, string laneDirStr, string appDirStr, string approachName, ref bool hasAnyMovementOccured, ref bool bAnyNotesApplicable)
    {
        HCM2010ApproachScope approachScope = new() { owner = this, currentApproach = currentApproach };
        DoRunReport_DoWriteCurrentHCM2010MovementDataToReport writeMovement = approachScope.DoWriteCurrentMovementDataToReport;
        switch (laneDirStr)
        {
            case "U":
                writeMovement(currentApproach.movementU, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref bAnyNotesApplicable);
                break;
            case "L":
                writeMovement(currentApproach.movementLeft, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref bAnyNotesApplicable);
                break;
            case "T":
                writeMovement(currentApproach.movementThru, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref bAnyNotesApplicable);
                break;
            case "R":
                writeMovement(currentApproach.movementRight, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref bAnyNotesApplicable);
                break;
        }
    }

    private sealed partial class HCM2010ApproachScope
    {
        // the writer whose capacity and delay texts the HCM 2010 movement rows use
        internal SynTReportWriter owner;
    }

    // the approach whose movements the HCM 6th TWSC report writes (DoWriteCurrentApproachMovement)
    private sealed class HCM6thApproachScope
    {
        internal ReportBuilder owner;
        internal HCM6thApproachInformationT currentApproach;

        internal void DoWriteCurrentMovementDataToReport(HCM6th_MovementInformationT currentMovement, ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr, HCM6thApproachInformationT approach, ref bool bAnyNotesApplicable)
        {
            HCM6th_MovementInformationT m = currentMovement;
            WriteMovementRows(ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr,
                new[] { m._conflictingFlowRate, m._conflictingFlowRate_stage1, m._conflictingFlowRate_stage2 },
                new[] { m._criticalHeadway, m._criticalHeadway_stage1, m._criticalHeadway_stage2, m._followUpHeadway },
                new[]
                {
                    owner.GetCapacity(m._potentialCapacity, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable),
                    owner.GetCapacity(m._potentialCapacity_stage1, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable),
                    owner.GetCapacity(m._potentialCapacity_stage2, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable)
                },
                PlatoonBlockedString(m.proportionTimeBlockedByPlatoon, 0.0),
                new[]
                {
                    owner.GetCapacity(m._movementCapacity, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable),
                    owner.GetCapacity(m._movementCapacity_TwoStage, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable),
                    owner.GetCapacity(m._movementCapacity_stage1, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable),
                    owner.GetCapacity(m._movementcapacity_stage2, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable)
                },
                hasAnyMovementOccured ? string.Empty : owner.GetApproachControlDelay(approach.controlDelay_approach, ref bAnyNotesApplicable, approach.numberOfMovements),
                approach.signControl == 0 ? string.Empty : approach.levelOfService_approach.ToString());
        }
    }

    // the HCM 7th edition's movement rows (DoWriteCurrentHCM7thMovementDataToReport)
    private void DoWriteHCM7thMovementToReport(HCM7th_MovementInformationT currentMovement, ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr, HCM7th_ApproachInformationT currentApproach, ref bool bAnyNotesApplicable)
    {
        HCM7th_MovementInformationT m = currentMovement;
        WriteMovementRows(ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr,
            new[] { m._conflictingFlowRate, m._conflictingFlowRate_stage1, m._conflictingFlowRate_stage2 },
            new[] { m._criticalHeadway, m._criticalHeadway_stage1, m._criticalHeadway_stage2, m._followUpHeadway },
            new[]
            {
                DoGetCapacity_HCM7th(m._potentialCapacity, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable),
                DoGetCapacity_HCM7th(m._potentialCapacity_stage1, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable),
                DoGetCapacity_HCM7th(m._potentialCapacity_stage2, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable)
            },
            PlatoonBlockedString(m.proportionTimeBlockedByPlatoon, 0.0),
            new[]
            {
                DoGetCapacity_HCM7th(m._movementCapacity, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable),
                DoGetCapacity_HCM7th(m._movementCapacity_TwoStage, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable),
                DoGetCapacity_HCM7th(m._movementCapacity_stage1, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable),
                DoGetCapacity_HCM7th(m._movementcapacity_stage2, m._flowRate, m.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable)
            },
            hasAnyMovementOccured ? string.Empty : DoGetApproachControlDelay_HCM7th(currentApproach.controlDelay_approach, ref bAnyNotesApplicable, currentApproach.numberOfMovements),
            currentApproach.signControl == 0 ? string.Empty : currentApproach.levelOfService_approach.ToString());
    }

    // one movement's column of the Major/Minor rows: the approach's name (first movement only), conflicting flows (all,
    // stage 1, 2), critical and follow-up headways, potential capacities, platoon blocking, movement capacities; then the
    // approach's rows (its name, HCM control delay and LOS) once per approach, after the first of its movements
    private static void WriteMovementRows(ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr, double[] conflictingFlows, double[] headways, string[] potentialCapacities, string platoonBlocked, string[] movementCapacities, string approachDelay, string approachLos)
    {
        mReportImage.AddRowString(hasAnyMovementOccured ? string.Empty : approachName);
        foreach (double flowRate in conflictingFlows)
        {
            mReportImage.AddRowString(flowRate < 0.0 ? "-" : Convert.ToString(Math.Round(flowRate, MidpointRounding.AwayFromZero)));
        }

        foreach (double headway in headways)
        {
            mReportImage.AddRowString(headway <= 0.0 ? "-" : Convert.ToString(headway));
        }

        foreach (string capacity in potentialCapacities)
        {
            mReportImage.AddRowString(capacity);
        }

        mReportImage.AddRowString(platoonBlocked);
        foreach (string capacity in movementCapacities)
        {
            mReportImage.AddRowString(capacity);
        }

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
            mReportImage.AddRowString(approachDelay);
            mReportImage.AddRowString(approachLos);
            hasAnyMovementOccured = true;
        }

        mReportImage.AddRowString(string.Empty);
    }

    // the share of time the major stream's platoons block the movement, in percent: "-" where not computed, blank where none
    private static string PlatoonBlockedString(double proportion, double addBeforeRounding)
    {
        if (proportion < 0.0)
        {
            return "-";
        }

        return proportion == 0.0 ? string.Empty : Convert.ToString(Math.Round(addBeforeRounding + proportion * 100, MidpointRounding.AwayFromZero));
    }
}
