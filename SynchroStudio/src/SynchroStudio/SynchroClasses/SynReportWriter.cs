/*
 * Writes HCM 6th edition two-way stop-controlled results into a TSReportImage as text cells, with
 * one method per kind of column. aaj fills one movement column of the priority-vehicle section:
 * the approach name, conflicting flows, headways, capacities and the platoon proportion, then
 * approach-level delay and LOS for the first movement of an approach only. aak adds lane-result
 * columns, one per existing movement on a major approach or one per lane on a minor approach. Each
 * row is written only when this.ya.FReportInfo includes that row type. Both methods pass a shared
 * ref notes flag to the HCM6th_TWSCSupport formatting helpers.
 */
using DevExpress.Printing.Core;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Printing.Commands;
using DevExpress.XtraReports.UI;
using SynchroStudio.Dialogs;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Extensions;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Database;
using SynchroStudioCore.DataModels;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Logger;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Formulas;
using SynchroStudioCore.Resources;
using SynchroStudioCore.Scripting;
using SynchroStudioCore.Synchro.Models.AmberMapping;
using SynchroStudioCore.Synchro.Models.ApproachItem;
using SynchroStudioCore.Synchro.Models.ArcadyAnalysis.ArcadyAnalysisParameter;
using SynchroStudioCore.Synchro.Models.Globals;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.ImportExport;
using SynchroStudioCore.Synchro.Models.Intersection;
using SynchroStudioCore.Synchro.Models.Phase.Structs;
using SynchroStudioCore.Synchro.Models.Printer;
using SynchroStudioCore.Synchro.Models.Reports.ReportStructs;
using SynchroStudioCore.Synchro.Models.Signal.StructsAndEnums;
using SynchroStudioCore.Synchro.Models.Support.SupportClasses;
using SynchroStudioCore.Synchro.Models.SynBitmap;
using SynchroStudioCore.Synchro.Models.TimingPlan.Structs;
using SynchroStudioCore.Synchro.Models.Track;
using SynchroStudioCore.Synchro.Models.Typical_Crosswalk;
using SynchroStudioCore.Synchro.Models.VehicleList;
using SynchroStudio.Utils;
using SynchroStudioCore.Common;
using SynchroStudioCore.Models.SignalTiming.Plans;
using SynchroStudioCore.Models.Units;
using SynchroStudioCore.Synchro.Models.Reports.SupportingClasses;
using SynchroStudioCore.Synchro.Models.Reports;
using SynchroStudioCore.Synchro.Models.Support.DelayIntersection.HCM;
using SynchroStudioCore.Synchro.Models.Support.SafetyAnalysis;
using SynchroStudioCore.Synchro.Models.Zones;
using SynchroStudioCore.Synchro.Models.CorridorPathing;
using System;
using System.Collections.Concurrent;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Windows.Controls;
using TWSCMovementTurnPercentage = SynchroStudioCore.Synchro.Models.HCM.HCM2000.Structs.TWSCMovementTurnPercentage;

#nullable disable
namespace SynchroStudio.Synchro;

public partial class SynReportWriter : ISynReportWriter
{
  private sealed partial class ak
  {
    /// <summary>
    /// Appends cells for one movement to the current column of mReportImage. The ref
    /// hasAnyMovementOccured flag splits the first movement of an approach from later ones. The
    /// first movement writes the approach name, the direction string, the delay and the LOS, then
    /// sets the flag. Later movements write blank strings in the same slots, so every movement
    /// column has the same number of rows and the rows line up across columns.
    /// </summary>
    internal void aaj(HCM6th_MovementInformationT currentMovement, ref TSReportImage DoWriteCurrentMovementDataToReport_mReportImage, ref bool DoWriteCurrentMovementDataToReport_hasAnyMovementOccured, string DoWriteCurrentMovementDataToReport_approachName, string DoWriteCurrentMovementDataToReport_appDirStr, HCM6thApproachInformationT DoWriteCurrentMovementDataToReport_currentApproach, ref bool DoWriteCurrentMovementDataToReport_bAnyNotesApplicable)
    {
      // These wrap the formatting helpers so each capacity row passes the movement flow rate, the
      // platoon flag and the shared notes flag the same way. Only the capacity value changes
      // between the potential, stage and movement capacity rows.
      SynReportWriter.DoRunReport_GetCapacity doRunReportGetCapacity = (double dCapacity, double dFlowRate, bool isAllConflictVolumeInPlatoon, ref bool bAnyNotesApplicable) => HCM6th_TWSCSupport.PrefixSymbols_Capacity(ref bAnyNotesApplicable, dCapacity, dFlowRate, isAllConflictVolumeInPlatoon);
      SynReportWriter.DoRunReport_GetApproachControlDelay approachControlDelay = (double dApproachControlDelay, ref bool bAnyNotesApplicable) => HCM6th_TWSCSupport.PrefixSymbols_Delay(ref bAnyNotesApplicable, dApproachControlDelay, 1);
      // The top cell holds the approach name above the first movement only, and a blank above each
      // later movement.
      if (!DoWriteCurrentMovementDataToReport_hasAnyMovementOccured)
        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_approachName);
      else
        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
      // Conflicting flow rates print as whole numbers using MidpointRounding.AwayFromZero, so
      // 412.5 prints as 413 rather than the banker's-rounded 412. A negative value prints "-",
      // while zero still prints "0".
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicles_ConflictingFlowRate))
      {
        if (currentMovement._conflictingFlowRate < 0.0)
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
        else
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate, MidpointRounding.AwayFromZero)));
      }
      // Stage 1 conflicting flow, and stage 2 below it, follow the same rule: a negative value
      // gives "-", otherwise the rounded value.
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicleStage1_ConflictingFlowRate))
      {
        if (currentMovement._conflictingFlowRate_stage1 < 0.0)
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
        else
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate_stage1, MidpointRounding.AwayFromZero)));
      }
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicleStage2_ConflictingFlowRate))
      {
        if (currentMovement._conflictingFlowRate_stage2 < 0.0)
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
        else
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate_stage2, MidpointRounding.AwayFromZero)));
      }
      // Headways use <= 0 rather than the < 0 used for flow rates, so a zero headway shows as "-".
      // Positive values print unrounded through Convert.ToString.
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicles_CriticalHeadway))
      {
        if (currentMovement._criticalHeadway <= 0.0)
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
        else
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway));
      }
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicleStage1_CriticalHeadway))
      {
        if (currentMovement._criticalHeadway_stage1 <= 0.0)
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
        else
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway_stage1));
      }
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicleStage2_CriticalHeadway))
      {
        if (currentMovement._criticalHeadway_stage2 <= 0.0)
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
        else
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway_stage2));
      }
      // The follow-up headway uses the same <= 0 rule as the critical headways.
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicles_FollowUpHeadway))
      {
        if (currentMovement._followUpHeadway <= 0.0)
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
        else
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._followUpHeadway));
      }
      // Potential capacity for the whole movement and for each stage all use the movement's single
      // _flowRate, not a separate flow per stage.
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicles_PotentialCapacity))
        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReportGetCapacity(currentMovement._potentialCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicleStage1_PotentialCapacity))
        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReportGetCapacity(currentMovement._potentialCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicleStage2_PotentialCapacity))
        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReportGetCapacity(currentMovement._potentialCapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
      // The proportion blocked by platoon has three outcomes. A negative value prints "-", exactly
      // zero leaves the cell blank, and anything else prints rounded to a whole number away from
      // zero, so 2.5 shows as "3".
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Intersection_Unsignalized_ProportionVehiclesBlockedByPlatoon))
      {
        if (currentMovement.proportionTimeBlockedByPlatoon < 0.0)
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
        else if (currentMovement.proportionTimeBlockedByPlatoon == 0.0)
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
        else
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(currentMovement.proportionTimeBlockedByPlatoon), MidpointRounding.AwayFromZero)));
      }
      // Movement capacity, the two-stage gap capacity and the two stage capacities follow, each
      // written only when its row type is selected.
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicles_MovementCapacity))
        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReportGetCapacity(currentMovement._movementCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicles_MovementCapacityTwoStageGap))
        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReportGetCapacity(currentMovement._movementCapacity_TwoStage, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicleStage1_MovementCapacity))
        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReportGetCapacity(currentMovement._movementCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
      if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.Unsignalized_PriorityVehicleStage2_MovementCapacity))
        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReportGetCapacity(currentMovement._movementcapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
      // A blank separator row is written for every movement, between the movement rows and the
      // approach rows.
      DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
      // Approach-level cells belong to the first movement of the approach. Because the flag is
      // passed by ref, setting it here makes the next call for the same approach take the blank
      // branch.
      if (!DoWriteCurrentMovementDataToReport_hasAnyMovementOccured)
      {
        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_appDirStr);
        // Approach control delay is read from the current approach, not the movement. It goes
        // through the delay wrapper so that it updates the same notes flag.
        if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_ApproachControlDelay))
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(approachControlDelay(DoWriteCurrentMovementDataToReport_currentApproach.controlDelay_approach, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
        if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_ApproachLOS))
        {
          // The approach LOS cell is left blank when the approach signControl is UnSignalized;
          // otherwise levelOfService_approach is printed through ToString.
          if (DoWriteCurrentMovementDataToReport_currentApproach.signControl == ApproachSignControl.UnSignalized)
            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
          else
            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_currentApproach.levelOfService_approach.ToString());
        }
        DoWriteCurrentMovementDataToReport_hasAnyMovementOccured = true;
      }
      else
      {
        // These blanks mirror each cell the first-movement branch would write, including one per
        // selected delay or LOS row, so the row counts match.
        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
        if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_ApproachControlDelay))
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
        if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_ApproachLOS))
          DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
      }
      // A closing blank row is written for every movement.
      DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
    }

    /// <summary>
    /// Adds columns of lane results for the approach whose record name text equals appDirStr. Each
    /// column starts with ToSectionTopRow and StartColumn, then a name cell, then the selected
    /// capacity, v/c, delay, LOS and queue rows. An appDirStr that matches no approach name writes
    /// nothing.
    /// </summary>
    internal void aak(string appDirStr, ref TSReportImage mReportImage, HCM6th_IntersectionInformationT currentIntersection, ref bool DoWriteLaneDataToReport_bAnyNotesApplicable)
    {
      // These working values are shared by both branches. isAllConflictingVolumeInPlatoon is only
      // assigned on the major-approach path, so minor-approach lanes pass false.
      int approachOffset = 0;
      int movementIndex = 0;
      int laneCount = 0;
      bool isAllConflictingVolumeInPlatoon = false;
      double capacity = 0.0;
      double delay = 0.0;
      double vcRatio = 0.0;
      double queueLength = 0.0;
      string losStr = string.Empty;
      string recordName = string.Empty;
      HCM6thApproachInformationT approach;
      HCM6th_MovementInformationT? movement = new HCM6th_MovementInformationT?();
      double flowRateU = 0.0;
      double flowRateLeft = 0.0;
      double capacityU = 0.0;
      double capacityLeft = 0.0;
      // An empty direction string returns before any comparison with approach record names.
      if (appDirStr == string.Empty)
        return;
      // Record names are sbyte arrays, so they are converted with
      // DelphiFunctions.SbyteArrayToString before each comparison.
      if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName) || appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach2.recordName))
      {
        // doesMovementExist holds four entries per major approach. Offset 0 selects entries 0 to 3
        // for majorApproach1, and offset 4 selects entries 4 to 7 for majorApproach2; for example,
        // the left turn of majorApproach2 is checked at index 5.
        if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName))
        {
          approach = currentIntersection.majorApproach1;
          approachOffset = 0;
        }
        else
        {
          approach = currentIntersection.majorApproach2;
          approachOffset = 4;
        }
        // movementIndex maps to the movements in the switch order: U-turn, left, through, right.
        for (movementIndex = 0; movementIndex <= 3; ++movementIndex)
        {
          if (currentIntersection.doesMovementExist[approachOffset + movementIndex])
          {
            // The movement and the LOS text are reset for each movement so a previous iteration's
            // values cannot carry over.
            movement = new HCM6th_MovementInformationT?();
            losStr = "-";
            switch (movementIndex)
            {
              case 0:
                movement = new HCM6th_MovementInformationT?(approach.movementU);
                break;
              case 1:
                movement = new HCM6th_MovementInformationT?(approach.movementLeft);
                break;
              case 2:
                movement = new HCM6th_MovementInformationT?(approach.movementThru);
                break;
              case 3:
                movement = new HCM6th_MovementInformationT?(approach.movementRight);
                break;
            }
            if (movement.HasValue)
            {
              // Capacity defaults to the movement's own _movementCapacity.
              capacity = movement.Value._movementCapacity;
              // When a U-turn movement exists but has no lanes of its own, the left column reports
              // a flow-weighted combined capacity, (vU + vL) / (vU/cU + vL/cL). For example, with
              // vU 50, vL 100, cU 500 and cL 400, this gives 150 / (0.1 + 0.25), about 428.6.
              if (movementIndex == 1 && currentIntersection.doesMovementExist[approachOffset] && approach.movementU.numberOfLanes <= 0)
              {
                flowRateU = approach.movementU._flowRate;
                flowRateLeft = movement.Value._flowRate;
                capacityU = approach.movementU._movementCapacity;
                capacityLeft = movement.Value._movementCapacity;
                capacity = (flowRateU + flowRateLeft) / (flowRateU / capacityU + flowRateLeft / capacityLeft);
              }
              isAllConflictingVolumeInPlatoon = movement.Value.isAllConflictingVolumeInPlatoon;
              delay = movement.Value.delay_Movement;
              vcRatio = movement.Value.volumeToCapacityRatio;
              losStr = movement.Value.LOS_Movement.ToString();
              queueLength = movement.Value.QueueLength_Movement;
            }
            else
              return;
            // A U-turn with no lanes gets no column of its own, which matches the combined
            // capacity above. Every other existing movement gets a column.
            if (movementIndex != 0 || movement.Value.numberOfLanes > 0)
            {
              recordName = DelphiFunctions.SbyteArrayToString(movement.Value.recordName);
              mReportImage.ToSectionTopRow();
              mReportImage.StartColumn();
              mReportImage.AddRowString(recordName);
              // The helper calls and arguments match those for the minor-approach lanes, except
              // that capacity here receives the movement's flow rate and platoon flag.
              if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_Lane_Capacity))
                mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, capacity, movement.Value._flowRate, isAllConflictingVolumeInPlatoon));
              if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_Lane_VCRatio))
                mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, vcRatio, 3));
              if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_Lane_ControlDelay))
                mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delay, 1));
              if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_Lane_LOS))
                mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, losStr));
              // The queue length row is the last lane row; the order of these checks sets the row
              // order of every lane column.
              if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_Lane_QueueLength))
                mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queueLength, 1));
            }
          }
        }
        // This return stops a major-approach match from also being compared with the minor
        // approach names.
        return;
      }
      if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName) || appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach2.recordName))
      {
        if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName))
          approach = currentIntersection.minorApproach1;
        else
          approach = currentIntersection.minorApproach2;
        // There is one column per lane, taken from numberOfLanes, so an approach with zero lanes
        // writes no columns. Lane arrays are indexed from 0, while the label counts from 1.
        laneCount = approach.numberOfLanes;
        for (movementIndex = 0; movementIndex <= laneCount - 1; ++movementIndex)
        {
          mReportImage.ToSectionTopRow();
          mReportImage.StartColumn();
          // The label is the direction string plus "Ln" and the 1-based lane number; for example,
          // "EB" with lane index 0 gives "EBLn1".
          mReportImage.AddRowString(appDirStr + "Ln" + Convert.ToString(movementIndex + 1));
          // Lane capacity is rounded to a whole number away from zero before formatting, so 412.5
          // becomes 413.
          capacity = Math.Round(approach.actualCapacity_Lane[movementIndex], 0, MidpointRounding.AwayFromZero);
          delay = approach.delayMinorApproach_Lane[movementIndex];
          vcRatio = approach.volumeToCapacityRatio[movementIndex];
          // levelOfService_lane stores character codes, and the cast to char turns each one into a
          // one-letter string.
          losStr = ((char) approach.levelOfService_lane[movementIndex]).ToString();
          queueLength = approach.queueLength_Lane[movementIndex];
          // Lane capacity is formatted with a flow rate of 0.0 and a platoon flag that is still
          // false on this path.
          if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_Lane_Capacity))
            mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, capacity, 0.0, isAllConflictingVolumeInPlatoon));
          if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_Lane_VCRatio))
            mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, vcRatio, 3));
          if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_Lane_ControlDelay))
            mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delay, 1));
          if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_Lane_LOS))
            mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, losStr));
          if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection_Unsignalized_MovementCapacity][SubReportType.Intersection_Unsignalized_SubType_PriorityVehicles].ReportRows.Contains(ReportRowType.TWSC_Lane_QueueLength))
            mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queueLength, 1));
        }
      }
    }
  }
}
