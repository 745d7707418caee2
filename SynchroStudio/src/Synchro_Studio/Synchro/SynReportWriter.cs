/*
 * Lays out the two-way stop-control (TWSC) part of the HCM 2010 report inside a TSReportImage
 * grid. Each value row is written only when its row type is among the rows selected for
 * HCM2010Report / HCM2010TWSCReport in FReportInfo, so every column gets the same row sequence.
 * DoWriteCurrentMovementDataToReport adds one movement's values and uses a caller-held flag so
 * only the first movement of an approach shows the approach name, direction, delay and LOS.
 * DoWriteLaneDataToReport adds one column per major-street movement or minor-street lane. Both
 * pass a caller-held notes flag by ref to the HCM2010_TWSCSupport formatters, so any change those
 * formatters make reaches the caller.
 */
namespace SynchroStudio.Synchro
{
    using System;
    using DevExpress.Xpf.Printing;
    using log4net;
    using Microsoft.Extensions.DependencyInjection;
    using SynchroCore.Synchro.Models.HCM.HCM2010.Classes;
    using SynchroStudio.Common.SupportClasses;
    using SynchroStudio.ItemAttributes;
    using SynchroStudio.Synchro.Interfaces;
    using SynchroStudio.Views;
    using SynchroStudioCore.Code;
    using SynchroStudioCore.Common.Extensions;
    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Models.Reports.Classes.CapacityReportDecisionMaker;
    using SynchroStudioCore.Models.Reports.Enums;
    using SynchroStudioCore.Synchro.Models;
    using SynchroStudioCore.Synchro.Models.Enums;
    using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
    using SynchroStudioCore.Synchro.Models.HCM.HCM2010.CustomUserData;
    using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
    using SynchroStudioCore.Synchro.Models.QueryDatabase;
    using SynchroStudioCore.ViewModels;

    public partial class SynReportWriter : ISynReportWriter
    {
        #region HCM 2010 Report
        /// <summary>
        /// Appends one movement's values as a run of rows in the current column of mReportImage.
        /// The hasAnyMovementOccured flag is shared by ref with the caller: while it is false the
        /// movement is treated as the first of its approach, and this call sets it to true.
        /// bAnyNotesApplicable is handed by ref to every prefix-symbol formatter, so their note
        /// state carries back to the caller.
        /// </summary>
        private void DoWriteCurrentMovementDataToReport(HCM2010_MovementInformationT currentMovement, ref TSReportImage mReportImage, ref bool DoWriteCurrentMovementDataToReport_hasAnyMovementOccured, string DoWriteCurrentMovementDataToReport_approachName, string DoWriteCurrentMovementDataToReport_appDirStr, HCM2010_ApproachInformationT currentApproach, ref bool bAnyNotesApplicable)
        {
            // Local wrapper so every capacity row is formatted by the same call with the same ref
            // notes flag. Only the capacity argument changes between rows; the flow rate and
            // platoon flag always come from the current movement.
            DoRunReport_DoCreateReportHCM2010TWSC_GetCapacity getCapacity = delegate (double potentialCapacity, double flowRate, bool isAllConflictingVolumeInPlatoon, ref bool anyNotesApplicable)
            {
                return HCM2010_TWSCSupport.PrefixSymbols_Capacity(ref anyNotesApplicable, potentialCapacity, flowRate, isAllConflictingVolumeInPlatoon);
            };

            // Wrapper for the approach-level delay cell, written only on the first movement of an
            // approach.
            DoRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay getApproachControlDelay = delegate (double approach_control_delay, ref bool anyNotesApplicable)
            {
                return HCM2010_TWSCSupport.PrefixSymbols_ApproachDelay(ref anyNotesApplicable, approach_control_delay);
            };

            // First row: the approach name for the approach's first movement and a blank for the
            // others, so the name appears once while every column keeps the same row count.
            if (!DoWriteCurrentMovementDataToReport_hasAnyMovementOccured)
            {
                mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_approachName);
            }
            else
            {
                mReportImage.AddRowString(string.Empty);
            }

            // Conflicting flow rows: a negative value is shown as "-", any other value is rounded
            // to a whole number with halves away from zero (for example, 412.5 becomes "413" and
            // 412.4 becomes "412").
            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Conflicting_Flow))
            {
                if (currentMovement._conflictingFlowRate < 0.0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate, MidpointRounding.AwayFromZero)));
                }
            }

            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Conflicting_Flow_Stage_1))
            {
                if (currentMovement._conflictingFlowRate_stage1 < 0.0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate_stage1, MidpointRounding.AwayFromZero)));
                }
            }

            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Conflicting_Flow_Stage_2))
            {
                if (currentMovement._conflictingFlowRate_stage2 < 0.0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate_stage2, MidpointRounding.AwayFromZero)));
                }
            }

            // Headway rows treat zero or negative as "-", unlike the flow rows where zero is
            // printed. Positive values go through Convert.ToString unrounded, so 6.42 prints as
            // "6.42".
            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Critical_Headway)) //TWSC_Critical_Headway
            {
                if (currentMovement._criticalHeadway <= 0.0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway));
                }
            }

            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Critical_Headway_Stage_1))
            {
                if (currentMovement._criticalHeadway_stage1 <= 0.0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway_stage1));
                }
            }

            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Critical_Headway_Stage_2))
            {
                if (currentMovement._criticalHeadway_stage2 <= 0.0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway_stage2));
                }
            }

            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Follow_Up_Headway))
            {
                if (currentMovement._followUpHeadway <= 0.0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(Convert.ToString(currentMovement._followUpHeadway));
                }
            }

            // Potential and movement capacity rows all go through getCapacity, which can prefix
            // symbols and update the notes flag using the movement's flow rate and its
            // all-conflicting-volume-in-platoon flag.
            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Potential_Capacity)) //TWSC_Potential_Capacity
            {
                mReportImage.AddRowString(getCapacity(currentMovement._potentialCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Potential_Capacity_Stage_1))
            {
                mReportImage.AddRowString(getCapacity(currentMovement._potentialCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Potential_Capacity_Stage_2))
            {
                mReportImage.AddRowString(getCapacity(currentMovement._potentialCapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            // Platoon-blocked row has three cases: negative gives "-", exactly zero gives a blank
            // cell, and a positive value is rounded to a whole number with halves away from zero
            // (2.5 becomes "3").
            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Platoon_Blocked))
            {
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
                    mReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(currentMovement.proportionTimeBlockedByPlatoon), MidpointRounding.AwayFromZero)));
                }
            }

            // Movement capacity rows cover single-stage, two-stage and each stage separately, all
            // sharing the same flow rate and platoon flag.
            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Movement_Cap))
            {
                mReportImage.AddRowString(getCapacity(currentMovement._movementCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Movement_Cap_Two_Stage))
            {
                mReportImage.AddRowString(getCapacity(currentMovement._movementCapacity_TwoStage, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Movement_Cap_Stage_1))
            {
                mReportImage.AddRowString(getCapacity(currentMovement._movementCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Movement_Cap_Stage_2))
            {
                mReportImage.AddRowString(getCapacity(currentMovement._movementcapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            // Blank separator row between the movement block and the approach block; it is written
            // on every call so the approach rows line up across columns.
            mReportImage.AddRowString(string.Empty);

            // Both branches add the same number of rows: one fixed row plus one for each of
            // TWSC_LOS and TWSC_Movement_LOS that is selected. Later movements therefore stay
            // aligned with the first movement of the approach.
            if (DoWriteCurrentMovementDataToReport_hasAnyMovementOccured)
            {
                mReportImage.AddRowString(string.Empty);
                if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_LOS))
                {
                    mReportImage.AddRowString(string.Empty);
                }

                if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Movement_LOS))
                {
                    mReportImage.AddRowString(string.Empty);
                }
            }
            else
            {
                // Only the first movement of an approach fills the approach direction, delay and
                // LOS cells.
                mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_appDirStr);
                if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_LOS))
                {
                    // The row chosen by TWSC_LOS receives the approach control delay, formatted by
                    // getApproachControlDelay.
                    mReportImage.AddRowString(getApproachControlDelay(currentApproach.controlDelay_approach, ref bAnyNotesApplicable));
                }

                if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Movement_LOS))
                {
                    // When signControl is 0 the approach LOS cell is left blank; otherwise
                    // levelOfService_approach is written through ToString.
                    if (currentApproach.signControl == 0)
                    {
                        mReportImage.AddRowString(string.Empty);
                    }
                    else
                    {
                        mReportImage.AddRowString(currentApproach.levelOfService_approach.ToString());
                    }
                }

                // Setting the shared flag here makes later calls that use the same variable write
                // blanks for the name and the approach rows.
                DoWriteCurrentMovementDataToReport_hasAnyMovementOccured = true;
            }

            // Closing blank row, written on every call.
            mReportImage.AddRowString(string.Empty);
        }

        /// <summary>
        /// Writes lane-level results for the approach whose record name equals appDirStr. A major
        /// approach gets one column per existing movement, and a minor approach gets one column per
        /// lane. Each column starts at the section's top row. If appDirStr is empty or matches no
        /// approach, nothing is written.
        /// </summary>
        private void DoWriteLaneDataToReport(string appDirStr, ref TSReportImage mReportImage, HCM2010_IntersectionInformationT currentIntersection, ref bool DoWriteLaneDataToReport_bAnyNotesApplicable)
        {
            int movementOffset;
            int movementIndex;
            int laneIndex;
            int numberOfLanes;
            // Stays false in the minor-approach branch, because that branch is reached only after
            // the major branch has returned without running.
            bool isAllConflictingVolumeInPlatoon = false;
            double capacity;
            double delay;
            double volumeToCapacityRatio;
            double queueLength;
            string levelOfService;
            string recordName;
            HCM2010_ApproachInformationT currentApproach;
            HCM2010_MovementInformationT? currentMovement;

            // An empty direction string writes nothing.
            if (appDirStr == string.Empty)
            {
                return;
            }

            // Major approaches are checked first and their branch returns. If a name matched both
            // a major and a minor approach, only the major layout would be written.
            if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName) ||
                appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach2.recordName))
            {
                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName))
                {
                    currentApproach = currentIntersection.majorApproach1;
                    // movementOffset selects the block of doesMovementExist to read: 0 to 3 for
                    // majorApproach1 and 4 to 7 for majorApproach2, in the order U-turn, left,
                    // through, right (matching movementIndex 0 to 3).
                    movementOffset = 0;
                }
                else
                {
                    currentApproach = currentIntersection.majorApproach2;
                    movementOffset = 4;
                }

                // Visits the four movements of the approach in order; a movement whose
                // doesMovementExist entry is false gets no column.
                for (movementIndex = 0; movementIndex <= 3; ++movementIndex)
                {
                    if (!currentIntersection.doesMovementExist[movementOffset + movementIndex])
                    {
                        continue;
                    }

                    currentMovement = null;
                    if (movementIndex == 0)
                    {
                        currentMovement = currentApproach.movementU;
                    }
                    else if (movementIndex == 1)
                    {
                        currentMovement = currentApproach.movementLeft;
                    }
                    else if (movementIndex == 2)
                    {
                        currentMovement = currentApproach.movementThru;
                    }
                    else if (movementIndex == 3)
                    {
                        currentMovement = currentApproach.movementRight;
                    }

                    if (!currentMovement.HasValue)
                    {
                        return;
                    }

                    // Default lane capacity is the movement's own capacity, rounded to a whole
                    // number with halves away from zero.
                    capacity = Math.Round(currentMovement.Value._movementCapacity, 0, MidpointRounding.AwayFromZero);

                    ////A U-turn without its own lane shares the left-turn lane
                    if (movementIndex == 1 && currentIntersection.doesMovementExist[movementOffset] && currentApproach.movementU.numberOfLanes <= 0)
                    {
                        double uTurnFlowRate = currentApproach.movementU._flowRate;
                        double leftFlowRate = currentMovement.Value._flowRate;
                        double uTurnCapacity = currentApproach.movementU._movementCapacity;
                        double leftCapacity = currentMovement.Value._movementCapacity;
                        // Shared-lane capacity is total flow divided by the sum of each movement's
                        // flow-to-capacity ratio. Example: U-turn 50 veh/h on capacity 400 and
                        // left 150 on capacity 600 give 0.125 + 0.25 = 0.375, so 200 / 0.375 =
                        // 533.3, which rounds to 533.
                        capacity = Math.Round((uTurnFlowRate + leftFlowRate) / ((uTurnFlowRate / uTurnCapacity) + (leftFlowRate / leftCapacity)), 0, MidpointRounding.AwayFromZero);
                    }

                    isAllConflictingVolumeInPlatoon = currentMovement.Value.isAllConflictingVolumeInPlatoon;
                    delay = currentMovement.Value.delay_Movement;
                    volumeToCapacityRatio = currentMovement.Value.volumeToCapacityRatio;
                    HCM2010_MovementInformationT currentMovementValue = currentMovement.Value;
                    levelOfService = currentMovementValue.LOS_Movement.ToString();
                    queueLength = currentMovement.Value.QueueLength_Movement;

                    // A U-turn with no lane of its own gets no column. Its flow has already been
                    // folded into the left-turn capacity when the left movement is handled on the
                    // next pass.
                    if (movementIndex == 0 && currentMovement.Value.numberOfLanes <= 0)
                    {
                        continue;
                    }

                    recordName = DelphiFunctions.SbyteArrayToString(currentMovement.Value.recordName);
                    // Each movement column starts back at the section's top row, so columns sit
                    // side by side under the same row labels.
                    mReportImage.ToSectionTopRow();
                    mReportImage.StartColumn();
                    mReportImage.AddRowString(recordName);

                    if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Lane_Capacity))
                    {
                        // The capacity cell passes only this movement's flow rate, even when the
                        // capacity was combined with a U-turn above.
                        mReportImage.AddRowString(HCM2010_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, capacity, currentMovement.Value._flowRate, isAllConflictingVolumeInPlatoon));
                    }

                    if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Lane_VC_Ratio))
                    {
                        // Remaining lane rows follow the same order on both branches: v/c ratio,
                        // control delay, LOS and queue length, each written only when selected.
                        mReportImage.AddRowString(HCM2010_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, volumeToCapacityRatio, 3));
                    }

                    if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Lane_Control_Delay))
                    {
                        mReportImage.AddRowString(HCM2010_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delay, 1));
                    }

                    if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Lane_LOS))
                    {
                        mReportImage.AddRowString(HCM2010_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, levelOfService));
                    }

                    if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Lane_Queue_Length))
                    {
                        mReportImage.AddRowString(HCM2010_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queueLength, 1));
                    }
                }

                // Returning here keeps the minor-approach checks from running for a major
                // approach.
                return;
            }

            // Minor approaches report per lane rather than per movement, reading parallel per-lane
            // arrays on the approach.
            if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName) ||
                appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach2.recordName))
            {
                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName))
                {
                    currentApproach = currentIntersection.minorApproach1;
                }
                else
                {
                    currentApproach = currentIntersection.minorApproach2;
                }

                numberOfLanes = currentApproach.numberOfLanes;
                // Lane indices run from 0 to numberOfLanes - 1. A count of zero or less writes no
                // columns, and each per-lane array must hold at least numberOfLanes entries.
                for (laneIndex = 0; laneIndex <= (numberOfLanes - 1); ++laneIndex)
                {
                    mReportImage.ToSectionTopRow();
                    mReportImage.StartColumn();
                    // Lane labels are the direction string plus "Ln" and a 1-based lane number;
                    // for example, appDirStr "X" gives "XLn1", "XLn2" and so on.
                    mReportImage.AddRowString(appDirStr + "Ln" + Convert.ToString(laneIndex + 1));

                    // Lane capacity is rounded to a whole number with halves away from zero, the
                    // same rule as the major branch.
                    capacity = Math.Round(currentApproach.actualCapacity_Lane[laneIndex], 0, MidpointRounding.AwayFromZero);
                    delay = currentApproach.delayMinorApproach_Lane[laneIndex];
                    volumeToCapacityRatio = currentApproach.volumeToCapacityRatio[laneIndex];
                    // Lane LOS is stored as a numeric code and turned into a single character by
                    // casting it to char.
                    levelOfService = ((char)currentApproach.levelOfService_lane[laneIndex]).ToString();
                    queueLength = currentApproach.queueLength_Lane[laneIndex];

                    if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Lane_Capacity))
                    {
                        // Minor lanes pass a flow rate of 0.0 and the platoon flag, which is
                        // always false here, to the capacity formatter.
                        mReportImage.AddRowString(HCM2010_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, capacity, 0.0, isAllConflictingVolumeInPlatoon));
                    }

                    if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Lane_VC_Ratio))
                    {
                        mReportImage.AddRowString(HCM2010_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, volumeToCapacityRatio, 3));
                    }

                    if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Lane_Control_Delay))
                    {
                        mReportImage.AddRowString(HCM2010_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delay, 1));
                    }

                    if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Lane_LOS))
                    {
                        mReportImage.AddRowString(HCM2010_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, levelOfService));
                    }

                    if (this.FReportInfo.IncludedReports[ReportType.HCM2010Report][SubReportType.HCM2010TWSCReport].ReportRows.Contains((ReportRowType)ReportRowTypeHCM2010.TWSC_Lane_Queue_Length))
                    {
                        mReportImage.AddRowString(HCM2010_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queueLength, 1));
                    }
                }
            }
        }
        #endregion
    }
}
