/*
 * Writes HCM 7th edition two-way stop results into a TSReportImage one column at a time.
 * DoWriteCurrentMovementDataToReport fills one movement's column with conflicting flows, headways,
 * capacities and blocked time, each row added only when its row type is included in the main
 * report's TwoWayStop subreport. It then adds the approach direction, delay and level of service
 * for the first movement of an approach, and blank rows for later ones. DoWriteLaneDataToReport
 * writes lane-level columns: one per existing movement on a major approach, or one per lane on a
 * minor approach. Both methods share notes flags passed by ref, which record whether any footnote
 * marker was added.
 */
using System;
using SynchroStudio.Common;
using SynchroStudio.Globals;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCommon.Common.Enums.Path;
using SynchroStudioCommon.Common.Enums.Reports;
using SynchroStudioCommon.Common.ValueObjects;
using SynchroStudioCommon.Interfaces.NynchroModels;
using SynchroStudioCommon.Interfaces.Reports;
using SynchroStudioCore.Common.Enums.Lane;
using SynchroStudioCore.Common.Enums.PrecisionControl;
using SynchroStudioCore.Common.Structs.Intersections;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses.TrafficModeling;
using SynchroStudioCore.Common.SupportClasses.Values.Interfaces;
using SynchroStudioCore.Models.ExternalPath.Interfaces;
using SynchroStudioCore.Models.Intersections.Interfaces;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;
using SynchroStudioCore.Models.Reports.Support;
using SynchroStudioCore.Models.Reports.Support.TSReport;
using SynchroStudioCore.Models.TrafficFlow.Support;
using SynchroStudioCore.Synchro.Common;
using SynchroStudioCore.Synchro.Input_and_Output.Implementations;
using SynchroStudioCore.Synchro.Input_and_Output.Interfaces;
using SynchroStudioCore.Synchro.Models.Arrivals;
using SynchroStudioCore.Synchro.Models.CorridorSimuation.Enum;
using SynchroStudioCore.Synchro.Models.CorridorSimuation.Interface;
using SynchroStudioCore.Synchro.Models.CorridorSimuation.Struct;
using SynchroStudioCore.Synchro.Models.CorridorSimuation.SupportClasses.Interface;
using SynchroStudioCore.Synchro.Models.ExternalPath.Enum;
using SynchroStudioCore.Synchro.Models.ExternalPath.Interfaces;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Enums;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Enums;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using SynchroStudioCore.Synchro.Models.System;
using System.Linq;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        /// <summary>
        /// Adds one movement's column of rows. hasAnyMovementOccured is false for the first
        /// movement of an approach; that call writes the approach name and approach summary and
        /// then sets the flag, so later calls for the same approach write blanks in those rows.
        /// bAnyNotesApplicable is set to true by the capacity rows when a footnote marker is
        /// appended, and is read by the approach delay row.
        /// </summary>
        void DoWriteCurrentMovementDataToReport(SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_MovementInformationT currentMovement,
            ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr,
            SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_ApproachInformationT currentApproach, ref bool bAnyNotesApplicable)
        {
            // Rounds the capacity half away from zero; any negative input prints "-". A footnote
            // superscript one is appended only when all conflicting volume is in a platoon and the
            // movement flow rate exceeds 900. Example: capacity 452.5, flow 950, platoon true
            // gives "453¹" and sets the notes flag.
            DoRunReport_GetCapacity DoRunReport_GetCapacity = delegate(double _potentialCapacity, double movementFlowRate, bool isAllConflictingVolumeInPlatoon, ref bool anyNotesApplicable) {
                var rateString = System.Convert.ToString(System.Math.Round(_potentialCapacity, System.MidpointRounding.AwayFromZero));
                string capacityValueStr = _potentialCapacity < 0 ? "-" : rateString;
                // The "-" test keeps the marker off missing values, so a negative capacity never
                // raises the notes flag.
                if ((isAllConflictingVolumeInPlatoon == true) && (movementFlowRate > 900) && (capacityValueStr != "-"))
                {
                    capacityValueStr += '\u00B9';
                    anyNotesApplicable = true;
                }
                return capacityValueStr;
            };

            // Rounds delay half away from zero and prefixes "D" when the notes flag is already
            // true, for example 23.5 gives "24" or "D24". The flag is only read here, so it
            // reflects markers added by capacity rows earlier in this call or in earlier calls
            // sharing the same flag.
            DoRunReport_GetApproachControlDelay DoRunReport_GetApproachControlDelay = delegate(double delayValue, ref bool anyNotesApplicable) {
                string delayValueStr = System.Convert.ToString(System.Math.Round(delayValue, System.MidpointRounding.AwayFromZero));
                if (anyNotesApplicable == true)
                {
                    delayValueStr = "D" + delayValueStr;
                }
                return delayValueStr;
            };

            // The approach name appears only in the first movement's column; other columns get a
            // blank so every column still has this row.
            if (hasAnyMovementOccured == false)
            {
                mReportImage.AddRowString(approachName);
            }
            else
            {
                mReportImage.AddRowString(string.Empty);
            }

            // Each included row type adds exactly one row whatever the value, which keeps rows
            // aligned across columns. A negative conflicting flow rate prints "-", otherwise the
            // rate is rounded to a whole number.
            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.ConflictFlowRate_Approach))
            {
                if (currentMovement._conflictingFlowRate < 0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(System.Convert.ToString(System.Math.Round(currentMovement._conflictingFlowRate, System.MidpointRounding.AwayFromZero)));
                }
            }

            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.ConflictFlowRate_Stage1))
            {
                if (currentMovement._conflictingFlowRate_stage1 < 0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(System.Convert.ToString(System.Math.Round(currentMovement._conflictingFlowRate_stage1, System.MidpointRounding.AwayFromZero)));
                }
            }

            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.ConflictFlowRate_Stage2))
            {
                if (currentMovement._conflictingFlowRate_stage2 < 0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(System.Convert.ToString(System.Math.Round(currentMovement._conflictingFlowRate_stage2, System.MidpointRounding.AwayFromZero)));
                }
            }

            // Headways of zero or less print "-". Positive headways are written without rounding,
            // so they appear in their full double form.
            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.CriticalHeadway_Approach))
            {
                if (currentMovement._criticalHeadway <= 0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(System.Convert.ToString(currentMovement._criticalHeadway));
                }
            }

            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.CriticalHeadway_Stage1))
            {
                if (currentMovement._criticalHeadway_stage1 <= 0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(System.Convert.ToString(currentMovement._criticalHeadway_stage1));
                }
            }

            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.CriticalHeadway_Stage2))
            {
                if (currentMovement._criticalHeadway_stage2 <= 0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(System.Convert.ToString(currentMovement._criticalHeadway_stage2));
                }
            }

            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.FollowupHeadway_Approach))
            {
                if (currentMovement._followUpHeadway <= 0)
                {
                    mReportImage.AddRowString("-");
                }
                else
                {
                    mReportImage.AddRowString(System.Convert.ToString(currentMovement._followUpHeadway));
                }
            }

            // The three potential capacity rows go through the same delegate, using the movement's
            // single flow rate and platoon flag for every stage, so any of them can add the
            // footnote marker.
            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.PotentialCapacity_Approach))
            {
                mReportImage.AddRowString(DoRunReport_GetCapacity(currentMovement._potentialCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.PotentialCapacity_Stage1))
            {
                mReportImage.AddRowString(DoRunReport_GetCapacity(currentMovement._potentialCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.PotentialCapacity_Stage2))
            {
                mReportImage.AddRowString(DoRunReport_GetCapacity(currentMovement._potentialCapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            // A negative proportion prints "-", exactly zero leaves the cell blank, and any other
            // value is shown as a rounded percentage, for example 0.125 becomes 12.5 and then
            // "13".
            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.ProportionTimeBlocked_Approach))
            {
                if (currentMovement.proportionTimeBlockedByPlatoon < 0)
                {
                    mReportImage.AddRowString("-");
                }
                else if (currentMovement.proportionTimeBlockedByPlatoon == 0)
                {
                    mReportImage.AddRowString(string.Empty);
                }
                else
                {
                    mReportImage.AddRowString(System.Convert.ToString(System.Math.Round(System.Convert.ToDouble(currentMovement.proportionTimeBlockedByPlatoon) * 100, MidpointRounding.AwayFromZero)));
                }
            }

            // Movement, two-stage and per-stage capacities use the same marker rule as potential
            // capacity.
            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.Capacity_Approach))
            {
                mReportImage.AddRowString(DoRunReport_GetCapacity(currentMovement._movementCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.Capacity_TwoStage))
            {
                mReportImage.AddRowString(DoRunReport_GetCapacity(currentMovement._movementCapacity_TwoStage, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.Capacity_Stage1))
            {
                mReportImage.AddRowString(DoRunReport_GetCapacity(currentMovement._movementCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.Capacity_Stage2))
            {
                mReportImage.AddRowString(DoRunReport_GetCapacity(currentMovement._movementcapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            }

            // A blank separator row is always added between the movement rows and the approach
            // summary rows.
            mReportImage.AddRowString(string.Empty);

            // Later movements of an approach add blank rows in place of the direction, delay and
            // LOS rows, one for each row the first movement writes, so the rows below stay
            // aligned.
            if (hasAnyMovementOccured == true)
            {
                mReportImage.AddRowString(string.Empty);
                if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.ApproachControlDelay))
                {
                    mReportImage.AddRowString(string.Empty);
                }
                if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.ApproachLevelOfService))
                {
                    mReportImage.AddRowString(string.Empty);
                }
            }
            else
            {
                // The first movement carries the approach summary: direction text, approach
                // control delay and approach level of service.
                mReportImage.AddRowString(appDirStr);
                if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.ApproachControlDelay))
                {
                    mReportImage.AddRowString(DoRunReport_GetApproachControlDelay(currentApproach.controlDelay_approach, ref bAnyNotesApplicable));
                }
                if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.ApproachLevelOfService))
                {
                    // When signControl is 0 the approach LOS cell is left blank; any other value
                    // prints the stored LOS character.
                    if (currentApproach.signControl == 0)
                    {
                        mReportImage.AddRowString(string.Empty);
                    }
                    else
                    {
                        mReportImage.AddRowString(currentApproach.levelOfService_approach.ToString());
                    }
                }
                // Set only here, so every later call sharing this flag takes the blank branch
                // until the caller sets it back to false.
                hasAnyMovementOccured = true;
            }
            // A trailing blank row is always added after the summary rows.
            mReportImage.AddRowString(string.Empty);
        }

        /// <summary>
        /// Writes lane-level result columns for the approach whose record name equals appDirStr. An
        /// empty appDirStr, or one that matches none of the four approaches, writes nothing. The
        /// notes flag is passed through to each HCM7th_TWSCSupport prefix call.
        /// </summary>
        void DoWriteLaneDataToReport(string appDirStr, ref TSReportImage mReportImage, SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7thIntersectionInformationT currentIntersection,
                 ref bool DoWriteLaneDataToReport_bAnyNotesApplicable)
        {
            // firstIndex offsets into doesMovementExist: 0 for majorApproach1 and 4 for
            // majorApproach2, with jndex 0 to 3 selecting U-turn, left, through and right. For
            // example, the left turn on majorApproach2 is checked at index 5.
            int firstIndex = 0;
            int jndex = 0;
            int numOfDirectionLanes = 0;
            // Holds the movement's all-conflicting-volume-in-platoon flag, not a sign setting. It
            // is assigned only in the major-approach branch, so minor-approach lanes always pass
            // false.
            bool bSignControl = false;
            double capacity = 0;
            double delayValue = 0;
            double vcRatio = 0;
            double queueLength = 0;
            string LOS_Str = string.Empty;
            string directionName = string.Empty;
            SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_ApproachInformationT mApproach;
            SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_MovementInformationT? mMovement = null;

            double moveFlowRate = 0;
            double moveCapacity = 0;
            double uFlowRate = 0;
            double uCapacity = 0;

            bSignControl = false;

            if (appDirStr == string.Empty)
            {
                return;
            }
            // Approaches are matched by comparing appDirStr with each approach's recordName
            // converted from its sbyte array.
            if ((appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName)) || 
                (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach2.recordName)))
            {
                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName))
                {
                    mApproach = currentIntersection.majorApproach1;
                    firstIndex = 0;
                }
                else
                {
                    mApproach = currentIntersection.majorApproach2;
                    firstIndex = 4;
                }

                    // Visits the four movement slots of the matched major approach, skipping any
                    // slot that doesMovementExist marks as absent.
                    for (jndex = 0; jndex <= 3; jndex++)
                {
                    if (currentIntersection.doesMovementExist[firstIndex + jndex])
                    {
                        // Reset on every pass so that values from the previous movement are not
                        // carried into this one.
                        mMovement = null;
                        LOS_Str = "-";
                        if (jndex == 0)
                        {
                            mMovement = mApproach.movementU;
                        }
                        else if (jndex == 1)
                        {
                            mMovement = mApproach.movementLeft;
                        }
                        else if (jndex == 2)
                        {
                            mMovement = mApproach.movementThru;
                        }
                        else if (jndex == 3)
                        {
                            mMovement = mApproach.movementRight;
                        }
                        if (mMovement != null)
                        {
                            // Capacity prefers actualCapacity when it is positive and otherwise
                            // falls back to _movementCapacity, rounded to a whole number.
                            if (mMovement.Value.actualCapacity > 0)
                            {
                                capacity = System.Math.Round(mMovement.Value.actualCapacity, 0, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                capacity = System.Math.Round(mMovement.Value._movementCapacity, 0, MidpointRounding.AwayFromZero);
                            }
                            // When the left turn exists alongside a U-turn that has no lanes of
                            // its own, the two share a lane and the left column shows their
                            // combined capacity.
                            if ((jndex == 1) && (currentIntersection.doesMovementExist[firstIndex]) && (mApproach.movementU.numberOfLanes <= 0))
                            {
                                if (mApproach.movementU.actualCapacity > 0)
                                {
                                    // With a positive U-turn actualCapacity, the two actual
                                    // capacities are simply added together.
                                    capacity = System.Math.Round((mApproach.movementU.actualCapacity + mApproach.movementLeft.actualCapacity), 0, MidpointRounding.AwayFromZero);
                                }
                                else
                                {
                                    uFlowRate = mApproach.movementU._flowRate;
                                    moveFlowRate = mMovement.Value._flowRate;
                                    uCapacity = mApproach.movementU._movementCapacity;
                                    moveCapacity = mMovement.Value._movementCapacity;
                                    // Otherwise a flow-weighted combination is used: (vU + vL) /
                                    // (vU/cU + vL/cL). For example, vU = 20, cU = 400, vL = 180
                                    // and cL = 600 give 200 / 0.35 = 571.43, which rounds to 571.
                                    capacity = System.Math.Round(((uFlowRate + moveFlowRate) / ((uFlowRate / uCapacity) + (moveFlowRate / moveCapacity))), 0, MidpointRounding.AwayFromZero);
                                }
                            }
                            // Delay, v/c ratio, LOS and queue length are always the movement's own
                            // values; only capacity is combined for a shared U-turn and left lane.
                            bSignControl = mMovement.Value.isAllConflictingVolumeInPlatoon;
                            delayValue = mMovement.Value.delay_Movement;
                            vcRatio = mMovement.Value.volumeToCapacityRatio;
                            SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_MovementInformationT moveCopy = mMovement.Value;
                            LOS_Str = moveCopy.LOS_Movement.ToString();

                            queueLength = mMovement.Value.QueueLength_Movement;
                        }
                        else
                        {
                            return;
                        }
                        // A U-turn column is written only when the U-turn has lanes of its own;
                        // otherwise its capacity is already folded into the left-turn column.
                        // Left, through and right columns are written whenever the movement
                        // exists.
                        if ((jndex != 0) || (mMovement.Value.numberOfLanes > 0))
                        {
                            directionName = DelphiFunctions.SbyteArrayToString(mMovement.Value.recordName);
                            // Each lane column starts at the top row of the section, with the
                            // movement's record name as its first row.
                            mReportImage.ToSectionTopRow();
                            mReportImage.StartColumn();
                            mReportImage.AddRowString(directionName);
                            // On major approaches each lane row is gated by its report row type;
                            // the minor-approach loop below writes all five rows unconditionally.
                            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.LaneCapacity))
                            {
                                // Apply the appropriate notation to capacity (and flow rate comparison) strings, and add to report
                                mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, capacity, mMovement.Value._flowRate, bSignControl));
                            }
                            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.LaneVCRatio))
                            {
                                // Apply the appropriate notation to VC Ratio strings, and add to report
                                mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, vcRatio, 3));
                            }
                            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.LaneControlDelay))
                            {
                                // Apply the appropriate notation to delay strings, and add to report
                                mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delayValue, 1));
                            }
                            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.LaneLevelOfService))
                            {
                                mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, LOS_Str));
                            }
                            if (FReportInfo.IncludedReports[ReportType.MainReport][SubReportType.TwoWayStop].ReportRows.Contains(ReportRowType.LaneQueueLengthMetric))
                            {
                                // Apply the appropriate notation to queue length strings, and add to report
                                mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queueLength, 1));
                            }
                        }
                    }
                }
                // Returning here keeps a major-approach match from also running the minor-approach
                // checks.
                return;
            }
            // Minor approaches report by lane rather than by movement, reading the per-lane arrays
            // at indexes 0 through numberOfLanes − 1.
            if ((appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName)) ||
                (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach2.recordName)))
            {
                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName))
                {
                    mApproach = currentIntersection.minorApproach1;
                }
                else
                {
                    mApproach = currentIntersection.minorApproach2;
                }
                numOfDirectionLanes = mApproach.numberOfLanes;
                for (jndex = 0; jndex <= numOfDirectionLanes - 1; jndex++)
                {
                    mReportImage.ToSectionTopRow();
                    mReportImage.StartColumn();
                    // The label is appDirStr followed by "Ln" and the one-based lane number, so
                    // lane index 0 is labelled as Ln1.
                    mReportImage.AddRowString(appDirStr + "Ln" + Convert.ToString(jndex + 1));
                    // Lane capacity is rounded half away from zero to a whole number before the
                    // notation prefix is applied.
                    capacity = Math.Round(mApproach.actualCapacity_Lane[jndex], 0, MidpointRounding.AwayFromZero);
                    delayValue = mApproach.delayMinorApproach_Lane[jndex];
                    vcRatio = mApproach.volumeToCapacityRatio[jndex];
                    // Each lane's LOS is stored as an sbyte and is cast to a char to give its
                    // letter.
                    LOS_Str = ((char)mApproach.levelOfService_lane[jndex]).ToString();
                    queueLength = mApproach.queueLength_Lane[jndex];
                    //
                    // Apply the appropriate notation to capacity (and flow rate comparison) strings, and add to report
                    mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, capacity, 0, bSignControl));
                    //
                    // Apply the appropriate notation to VC Ratio strings, and add to report
                    mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, vcRatio, 3));
                    //
                    // Apply the appropriate notation to delay strings, and add to report
                    mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delayValue, 1));
                    //
                    // Apply the appropriate notation to level of service strings, and add to report
                    mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, LOS_Str));
                    //
                    // Apply the appropriate notation to queue length strings, and add to report
                    mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queueLength, 1));
                }
            }
        }
    }
}
