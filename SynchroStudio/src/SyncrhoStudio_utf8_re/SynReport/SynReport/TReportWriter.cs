/*
 * Fills parts of a column-based text report for two-way stop analysis: crosswalk tables for an
 * approach, per-movement and per-lane result columns, and the short cell strings that mark
 * missing, over-capacity or platoon cases. Writing works through a TSReportImage cursor. A section
 * gets its labels in the first column, and each later column goes back to the section's top row
 * with ToSectionTopRow and StartColumn and adds cells in label order, so row positions line up
 * across columns. The formatting helpers share a ref flag, bAnyNotesApplicable, which any cell
 * carrying a "~", "$" or "*" marker sets, and a caller can test it once the table is written.
 * DoHCM6thIsCurrentNodeTwoWayCompliant fills the HCM6thInStructPtrTWSC structure that the delay
 * and median-storage readers then take, and DoFindClass and RoundToDecimals are standalone numeric
 * helpers.
 */
using System;
using SynchroStudio.Models.V12.Core;
using CommonExceptionsUnit;
using AdditionalClasses;
using SynReportImgSUnit;
using HCM6thAWSCNodeEdit;
using HCM6thTWSCSupport;


namespace SynReportUnit
{
    public partial class TReportWriter : IDisposable
    {
        /// <summary>
        /// Writes the crosswalk table for one approach: a label column, a blank spacer column and a
        /// value column for the main crosswalk. When the approach has a median, it adds a second
        /// spacer and a value column for the additional crosswalk. Values match labels only by
        /// position, so adding a label means adding a cell at the same position in every value
        /// column.
        /// </summary>
        private void HCM2010TWSC_WriteCrosswalks(SynchroStudio.Models.V12.Core.TCApproach aAppr, ref TSReportImage aReportImage)
        {
            // These fourteen label rows, including the two blank spacer rows, fix the row order
            // that the value columns below must follow.
            aReportImage.AddRowString("Crosswalk");
            aReportImage.AddRowString("Length (ft)");
            aReportImage.AddRowString("Lanes Crossed");
            aReportImage.AddRowString("Veh Vol Crossed");
            aReportImage.AddRowString("Ped Vol Crossed");
            aReportImage.AddRowString("Yield Rate(%)");
            aReportImage.AddRowString("Ped Platooning");
            aReportImage.AddRowString("");
            aReportImage.AddRowString("Critical Headway (s)");
            aReportImage.AddRowString("Prob of Delayed X-ing");
            aReportImage.AddRowString("Prob of Blocked Lane");
            aReportImage.AddRowString("Delay for adq Gap");
            aReportImage.AddRowString("Avg Ped Delay (s)");
            aReportImage.AddRowString("");

            // The section bottom is set once the labels are written, and the cursor returns to it
            // through ToSectionBottomRow after all columns are done.
            aReportImage.SetSectionBottom();
            aReportImage.FinishFirstColumn();

            try
            {
                // The column of blank cells spaces the labels from the values, and ToSectionTopRow
                // rewinds the row cursor before and after it so that both columns begin on the
                // section's first row.
                aReportImage.StartColumn();
                aReportImage.ToSectionTopRow();
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");

                aReportImage.ToSectionTopRow();
                aReportImage.StartColumn();
                aReportImage.AddRowString("");
                // The first cell is blank so it lines up with the "Crosswalk" label. Length, lanes
                // crossed, vehicle and pedestrian volumes and yield rate follow with default
                // ToString formatting, in label order.
                aReportImage.AddRowString(aAppr.GetHCM2010TWSCMainCrossWalkLength(false).ToString());
                aReportImage.AddRowString(aAppr.GetHCM2010TWSCMainCrosswalkThroughLanesCrossed().ToString());
                aReportImage.AddRowString(aAppr.GetHCM2010TWSCMainCrosswalkVehicularVolumeCrossed().ToString());
                aReportImage.AddRowString(aAppr.GetHCM2010TWSCMainPedestrianVolume().ToString());
                aReportImage.AddRowString(aAppr.GetHCM2010TWSCMainYieldRate().ToString());
                // The platooning flag becomes the text Yes or No on the "Ped Platooning" row.
                if (aAppr.GetHCM2010TWSCMainPedestrianPlatooning())
                {
                    aReportImage.AddRowString("Yes");
                }
                else
                {
                    aReportImage.AddRowString("No");
                }
                aReportImage.AddRowString("");
                // These five computed values are read straight from approachScenario rather than
                // through getters and are printed with two decimals, so 3.4567 shows as 3.46.
                aReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCMainCritialHeadway));
                aReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCMainProbDelayedCrossing));
                aReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCMainProbBlockedLane));
                aReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCMainDelayForAdqGap));
                aReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCMainAvgPedDelay));
                aReportImage.AddRowString("");
            }
            catch (Exception ex)
            {
                // Any failure while writing the main column, such as a null approachScenario, goes
                // to PrepareAndRaiseException at critical level with this method's name. The
                // median column and the section close run afterwards only if that call returns.
                CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "HCM2010TWSC_WriteCrosswalks", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
            }

            // The additional crosswalk column exists only when the median flag is set; otherwise
            // the section holds just the label, spacer and main value columns.
            if (aAppr.GetHCM2010TWSCMedianPresent())
            {
                try
                {
                    aReportImage.StartColumn();
                    aReportImage.ToSectionTopRow();
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString("");

                    aReportImage.ToSectionTopRow();
                    aReportImage.StartColumn();
                    aReportImage.AddRowString("");
                    // The row layout is the same as the main column, with values taken from the
                    // Additional getters and approachScenario fields.
                    aReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalCrossWalkLength(false).ToString());
                    aReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalCrosswalkThroughLanesCrossed().ToString());
                    aReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalCrosswalkVehicularVolumeCrossed().ToString());
                    aReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalPedestrianVolume().ToString());
                    aReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalYieldRate().ToString());
                    if (aAppr.GetHCM2010TWSCAdditionalPedestrianPlatooning())
                    {
                        aReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        aReportImage.AddRowString("No");
                    }
                    aReportImage.AddRowString("");
                    aReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCAdditionalCritialHeadway));
                    aReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCAdditionalProbDelayedCrossing));
                    aReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCAdditionalProbBlockedLane));
                    aReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCAdditionalDelayForAdqGap));
                    aReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCAdditionalAvgPedDelay));
                    aReportImage.AddRowString("");
                }
                catch (Exception ex)
                {
                    // A failure here is reported the same way as one in the main column.
                    CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "HCM2010TWSC_WriteCrosswalks", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
                }
            }

            // Moving to the section bottom and then starting a new section closes the table, and
            // the new-section format on the current row marks where the next block begins.
            aReportImage.ToSectionBottomRow();
            aReportImage.StartNewSection();

            aReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
        }

        /// <summary>
        /// Maps an average speed, taken from the total distance dist and travel time time, to a
        /// class from 1 to 4, with higher speeds giving lower numbers; segs is the segment count
        /// used in the spacing test. In the non-metric path, dist 5280 and time 3600 give
        /// 5280/3600*36000/5280 = 10, which is class 4.
        /// </summary>
        private int DoFindClass(int dist, int time, int segs, bool bMet)
        {
            int arterialClass;
            int speed;

            // A zero time forces speed 0, and therefore class 4, without dividing by zero.
            if (time == 0)
            {
                speed = 0;
            }
            else if (bMet)
            {
                // Metric distances use the divisors 10000 and 1.6, so dist 16000 and time 3600
                // give 16000/3600*36000/10000/1.6 = 10. Rounding is half away from zero, so 29.5
                // becomes 30 and moves up into the next band.
                speed = (int)System.Math.Round((double)dist / time * 36000.0 / 10000.0 / 1.6, MidpointRounding.AwayFromZero);
            }
            else
            {
                speed = (int)System.Math.Round((double)dist / time * 36000.0 / 5280.0, MidpointRounding.AwayFromZero);
            }

            // A zero segment count is treated as one, so the per-segment spacing dist / segs below
            // cannot divide by zero.
            if (segs == 0)
            {
                segs = 1;
            }

            // The bands are 0–29 for class 4, 30–35 for class 3 and 36–45 for class 2. Any other
            // speed, including one above 45 or below 0, falls through to class 1.
            if (speed >= 0 && speed <= 29)
            {
                arterialClass = 4;
            }
            else if (speed >= 30 && speed <= 35)
            {
                arterialClass = 3;
                // Within the 30–35 band, a short average spacing lowers class 3 to class 4. The
                // spacing uses integer division: with bMet false, dist 3000 over segs 5 gives 600,
                // which is below 660, so the result is 4. With bMet true the threshold is 2000.
                if (bMet)
                {
                    if (dist / segs < 2000)
                    {
                        arterialClass = 4;
                    }
                }
                else if (dist / segs < 660)
                {
                    arterialClass = 4;
                }
            }
            else if (speed >= 36 && speed <= 45)
            {
                arterialClass = 2;
            }
            else
            {
                arterialClass = 1;
            }

            return arterialClass;
        }

        /// <summary>
        /// Rounds value to the given number of decimals by scaling it by ten to that power, adding
        /// 0.5, truncating to int and scaling back. For example, 3.14159 with 2 decimals gives
        /// 314.159 + 0.5 = 314.659, which truncates to 314 and divides by 100 to give 3.14. The
        /// value passed by ref is read but never assigned.
        /// </summary>
        private double RoundToDecimals(ref double value, int decimals)
        {
            double factor = 1.0;

            // Cases 0 and 1 set the factor directly, and the default loop multiplies by 10 once
            // per decimal. A negative count skips the loop and leaves the factor at 1.
            switch (decimals)
            {
                case 0:
                    factor = 1.0;
                    break;
                case 1:
                    factor = 10.0;
                    break;
                default:
                    for (int i = 1; i <= decimals; i++)
                    {
                        factor *= 10.0;
                    }
                    break;
            }

            return (int)(value * factor + 0.5) / factor;
        }

        /// <summary>
        /// Picks the one movement of the approach that laneDirStr names ("U", "L", "T" or "R") and
        /// writes its column; any other string writes nothing. Both ref flags pass straight through
        /// so the movement writer can update them.
        /// </summary>
        private void DoWriteCurrentApproachDataToReport(HCM6thApproachInformationT currentApproach, ref TSReportImage aReportImage, string laneDirStr, string appDirStr, string approachName,
            ref bool hasAnyMovementOccured, ref bool bAnyNotesApplicable)
        {
            if (laneDirStr == "U")
            {
                DoWriteCurrentMovementDataToReport(currentApproach.movementU, ref aReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref bAnyNotesApplicable);
                return;
            }

            if (laneDirStr == "L")
            {
                DoWriteCurrentMovementDataToReport(currentApproach.movementLeft, ref aReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref bAnyNotesApplicable);
                return;
            }

            if (laneDirStr == "T")
            {
                DoWriteCurrentMovementDataToReport(currentApproach.movementThru, ref aReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref bAnyNotesApplicable);
                return;
            }

            if (laneDirStr == "R")
            {
                DoWriteCurrentMovementDataToReport(currentApproach.movementRight, ref aReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref bAnyNotesApplicable);
            }
        }

        /// <summary>
        /// Writes one fixed-height column of 21 cells for a movement: a heading, three conflicting
        /// flow rates, three critical headways, the follow-up headway, three potential capacities,
        /// the platoon-blocked proportion, four movement capacities, a spacer, three approach
        /// summary cells and a closing spacer. The heading and summary cells are filled only while
        /// hasAnyMovementOccured is false, and the method then sets the flag to true. As a result,
        /// the approach name, direction, delay and LOS appear once per approach, in its first
        /// movement column, provided the caller clears the flag between approaches.
        /// </summary>
        private void DoWriteCurrentMovementDataToReport(HCM6thMovementInformationT currentMovement, ref TSReportImage aReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr,
            HCM6thApproachInformationT currentApproach, ref bool bAnyNotesApplicable)
        {
            if (!hasAnyMovementOccured)
            {
                aReportImage.AddRowString(approachName);
            }
            else
            {
                aReportImage.AddRowString("");
            }

            // A flow rate below zero prints as "-". Zero and above are rounded half away from zero
            // to a whole number, so 412.5 prints as 413, and the stage 1 and stage 2 cells follow
            // the same rule.
            if (currentMovement._conflictingFlowRate < 0.0)
            {
                aReportImage.AddRowString("-");
            }
            else
            {
                aReportImage.AddRowString(System.Convert.ToString(System.Math.Round(currentMovement._conflictingFlowRate, MidpointRounding.AwayFromZero)));
            }

            if (currentMovement._conflictingFlowRate_stage1 < 0.0)
            {
                aReportImage.AddRowString("-");
            }
            else
            {
                aReportImage.AddRowString(System.Convert.ToString(System.Math.Round(currentMovement._conflictingFlowRate_stage1, MidpointRounding.AwayFromZero)));
            }

            if (currentMovement._conflictingFlowRate_stage2 < 0.0)
            {
                aReportImage.AddRowString("-");
            }
            else
            {
                aReportImage.AddRowString(System.Convert.ToString(System.Math.Round(currentMovement._conflictingFlowRate_stage2, MidpointRounding.AwayFromZero)));
            }

            // Headways use a stricter test than flow rates: zero also prints as "-", and positive
            // values are written unrounded through Convert.ToString.
            if (currentMovement._criticalHeadway <= 0.0)
            {
                aReportImage.AddRowString("-");
            }
            else
            {
                aReportImage.AddRowString(System.Convert.ToString(currentMovement._criticalHeadway));
            }

            if (currentMovement._criticalHeadway_stage1 <= 0.0)
            {
                aReportImage.AddRowString("-");
            }
            else
            {
                aReportImage.AddRowString(System.Convert.ToString(currentMovement._criticalHeadway_stage1));
            }

            if (currentMovement._criticalHeadway_stage2 <= 0.0)
            {
                aReportImage.AddRowString("-");
            }
            else
            {
                aReportImage.AddRowString(System.Convert.ToString(currentMovement._criticalHeadway_stage2));
            }

            if (currentMovement._followUpHeadway <= 0.0)
            {
                aReportImage.AddRowString("-");
            }
            else
            {
                aReportImage.AddRowString(System.Convert.ToString(currentMovement._followUpHeadway));
            }

            // Each capacity goes through GetCapacity, which compares it with the movement's own
            // flow rate and may set bAnyNotesApplicable.
            aReportImage.AddRowString(GetCapacity(currentMovement._potentialCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            aReportImage.AddRowString(GetCapacity(currentMovement._potentialCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            aReportImage.AddRowString(GetCapacity(currentMovement._potentialCapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));

            // The blocked proportion has three outcomes: a negative value gives "-", exactly zero
            // leaves the cell empty, and a positive value shows two decimals, so 0.1234 shows as
            // 0.12.
            if (currentMovement.proportionTimeBlockedByPlatoon < 0.0)
            {
                aReportImage.AddRowString("-");
            }
            else if (currentMovement.proportionTimeBlockedByPlatoon == 0.0)
            {
                aReportImage.AddRowString("");
            }
            else
            {
                aReportImage.AddRowString(string.Format("{0:0.00}", currentMovement.proportionTimeBlockedByPlatoon));
            }

            aReportImage.AddRowString(GetCapacity(currentMovement._movementCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            aReportImage.AddRowString(GetCapacity(currentMovement._movementCapacity_TwoStage, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            aReportImage.AddRowString(GetCapacity(currentMovement._movementCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            aReportImage.AddRowString(GetCapacity(currentMovement._movementcapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            aReportImage.AddRowString("");

            // After the first movement the three summary rows are written as blanks, which keeps
            // every column at the same 21-row height.
            if (hasAnyMovementOccured)
            {
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
                aReportImage.AddRowString("");
            }
            else
            {
                aReportImage.AddRowString(appDirStr);
                aReportImage.AddRowString(GetApproachControlDelay(currentApproach.controlDelay_approach, ref bAnyNotesApplicable));
                // A signControl of zero leaves the LOS cell empty even though the delay cell is
                // still filled.
                if (currentApproach.signControl == 0)
                {
                    aReportImage.AddRowString("");
                }
                else
                {
                    aReportImage.AddRowString(currentApproach.levelOfService_approach.ToString());
                }
                // The flag is set only after the first column, so later movements of the same
                // approach write blank headings and summary cells.
                hasAnyMovementOccured = true;
            }

            aReportImage.AddRowString("");
        }

        /// <summary>
        /// Turns a capacity into a cell string through sentinel values. -2 gives "~" and flags
        /// notes, -1 gives "-", and zero gives "0". A capacity below the flow rate gets a "~ "
        /// prefix and flags notes, and any other value is simply rounded half away from zero. When
        /// all conflicting volume is in a platoon, "*" goes in front of whatever was built and
        /// notes are flagged, so capacity 412.5 with flow 500 and the platoon flag gives "*~ 413".
        /// </summary>
        private string GetCapacity(double inputCapacity, double inputFlowRate, bool isAllConflictingVolumeInPlatoon, ref bool bAnyNotesApplicable)
        {
            string result = "";

            // The sentinel checks return early, so "~" and "-" never receive the "*" prefix.
            if (inputCapacity == -2.0)
            {
                bAnyNotesApplicable = true;
                result = "~";
                return result;
            }

            if (inputCapacity == -1.0)
            {
                result = "-";
                return result;
            }

            // Zero is tested before the flow comparison, so a zero capacity never gets the "~ "
            // marker, even when the flow is positive.
            if (inputCapacity == 0.0)
            {
                result = System.Convert.ToString(System.Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
            }
            else if (inputCapacity < inputFlowRate)
            {
                result = "~ " + System.Convert.ToString(System.Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
                bAnyNotesApplicable = true;
            }
            else
            {
                result = System.Convert.ToString(System.Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
            }

            if (isAllConflictingVolumeInPlatoon && result != "")
            {
                result = "*" + result;
                bAnyNotesApplicable = true;
            }

            return result;
        }

        /// <summary>
        /// Formats an approach control delay. -2 gives "~" and flags notes, -1 gives an empty cell,
        /// and any value above 300 gets a "$ " prefix and flags notes. The number itself is not
        /// rounded, so 312.45 becomes "$ 312.45", while exactly 300 prints with no prefix.
        /// </summary>
        private string GetApproachControlDelay(double currentApproachControlDelay, ref bool bAnyNotesApplicable)
        {
            string result = "";

            if (currentApproachControlDelay == -2.0)
            {
                result = "~";
                bAnyNotesApplicable = true;
                return result;
            }

            if (currentApproachControlDelay == -1.0)
            {
                result = "";
                return result;
            }

            if (currentApproachControlDelay > 300.0)
            {
                result = "$ ";
                bAnyNotesApplicable = true;
            }

            result += System.Convert.ToString(currentApproachControlDelay);
            return result;
        }

        /// <summary>
        /// Writes six-row result columns (name, capacity, v/c ratio, delay, LOS and queue length)
        /// for the approach whose record name equals appDirStr. Major approaches get one column per
        /// existing movement, and minor approaches get one column per lane. An empty name, or one
        /// that matches no approach, writes nothing. Each column begins again at the section's top
        /// row.
        /// </summary>
        private void DoWriteLaneDataToReport(string appDirStr, ref TSReportImage aReportImage, HCM6thIntersectionInformationT currentIntersection, ref bool bAnyNotesApplicable)
        {
            int movementOffset;
            bool isAllConflictingVolumeInPlatoon = false;
            double capacity;
            double delay;
            double vcRatio;
            double queueLength;
            string los;
            string movementName;
            HCM6thApproachInformationT approach;

            if (appDirStr == "")
            {
                return;
            }

            // Names are compared by converting each approach's sbyte recordName to a string. Major
            // approaches are checked first, so a name shared by a major and a minor approach is
            // handled as major.
            if (appDirStr == AdditionalClasses.DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName) || appDirStr == AdditionalClasses.DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach2.recordName))
            {
                if (appDirStr == AdditionalClasses.DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName))
                {
                    approach = currentIntersection.majorApproach1;
                    // movementOffset selects this approach's block in doesMovementExist: indexes
                    // 0–3 for majorApproach1 and 4–7 for majorApproach2, in the order U-turn,
                    // left, through, right, which matches mov below.
                    movementOffset = 0;
                }
                else
                {
                    approach = currentIntersection.majorApproach2;
                    movementOffset = 4;
                }

                for (int mov = 0; mov <= 3; mov++)
                {
                    // A movement flagged as absent is skipped without writing a column.
                    if (!currentIntersection.doesMovementExist[movementOffset + mov])
                    {
                        continue;
                    }

                    HCM6thMovementInformationT? movement = null;
                    los = "-";

                    if (mov == 0)
                    {
                        movement = approach.movementU;
                    }
                    else if (mov == 1)
                    {
                        movement = approach.movementLeft;
                    }
                    else if (mov == 2)
                    {
                        movement = approach.movementThru;
                    }
                    else if (mov == 3)
                    {
                        movement = approach.movementRight;
                    }

                    if (!movement.HasValue)
                    {
                        return;
                    }

                    capacity = movement.Value._movementCapacity;

                    // U-turn without own lane shares the left turn lane.
                    if (mov == 1 && currentIntersection.doesMovementExist[movementOffset] && approach.movementU.numberOfLanes <= 0)
                    {
                        // The shared capacity combines both movements as total flow divided by the
                        // sum of flow-to-capacity ratios. A U-turn flow of 20 with capacity 400
                        // and a left flow of 180 with capacity 600 give 200 / (0.05 + 0.3) ≈
                        // 571.4. If uTurnCapacity is zero while U-turn flow is positive, the
                        // denominator becomes infinite and the combined capacity is 0.
                        double uTurnFlow = approach.movementU._flowRate;
                        double leftFlow = movement.Value._flowRate;
                        double uTurnCapacity = approach.movementU._movementCapacity;
                        double leftCapacity = movement.Value._movementCapacity;
                        capacity = (uTurnFlow + leftFlow) / (uTurnFlow / uTurnCapacity + leftFlow / leftCapacity);
                    }

                    isAllConflictingVolumeInPlatoon = movement.Value.isAllConflictingVolumeInPlatoon;
                    delay = movement.Value.delay_Movement;
                    vcRatio = movement.Value.volumeToCapacityRatio;
                    los = movement.Value.LOS_Movement.ToString();
                    queueLength = movement.Value.QueueLength_Movement;

                    // A U-turn column is written only when the U-turn has its own lanes, while
                    // every other existing movement always gets a column.
                    if (mov != 0 || movement.Value.numberOfLanes > 0)
                    {
                        movementName = AdditionalClasses.DelphiFunctions.SbyteArrayToString(movement.Value.recordName);
                        aReportImage.ToSectionTopRow();
                        aReportImage.StartColumn();
                        aReportImage.AddRowString(movementName);
                        // Capacity is passed with the movement's own flow rate and platoon flag,
                        // and the v/c ratio, delay and queue length go to their helpers with the
                        // numbers 3, 1 and 1.
                        aReportImage.AddRowString(TwoWayHCM6thSupport.PrefixSymbols_Capacity(ref bAnyNotesApplicable, capacity, movement.Value._flowRate, isAllConflictingVolumeInPlatoon));
                        aReportImage.AddRowString(TwoWayHCM6thSupport.PrefixSymbols_VCRatio(ref bAnyNotesApplicable, vcRatio, 3));
                        aReportImage.AddRowString(TwoWayHCM6thSupport.PrefixSymbols_Delay(ref bAnyNotesApplicable, delay, 1));
                        aReportImage.AddRowString(TwoWayHCM6thSupport.PrefixSymbols_LOS(ref bAnyNotesApplicable, los));
                        aReportImage.AddRowString(TwoWayHCM6thSupport.PrefixSymbols_QueueLength(ref bAnyNotesApplicable, queueLength, 1));
                    }
                }
                // Returning here keeps a major approach from also being tested against the minor
                // approach names.
                return;
            }

            if (appDirStr == AdditionalClasses.DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName) || appDirStr == AdditionalClasses.DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach2.recordName))
            {
                if (appDirStr == AdditionalClasses.DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName))
                {
                    approach = currentIntersection.minorApproach1;
                }
                else
                {
                    approach = currentIntersection.minorApproach2;
                }

                // Minor approaches are reported per lane rather than per movement, and a lane
                // count of zero or less writes no columns. Each lane column is named appDirStr +
                // "Ln" + the 1-based lane number, so the first lane shows as the approach name
                // followed by "Ln1".
                int laneCount = approach.numberOfLanes;

                for (int lane = 0; lane <= laneCount - 1; lane++)
                {
                    aReportImage.ToSectionTopRow();
                    aReportImage.StartColumn();
                    aReportImage.AddRowString(appDirStr + "Ln" + System.Convert.ToString(lane + 1));

                    // Lane capacity is rounded half away from zero here, before formatting, and
                    // 0.0 is passed as the flow to PrefixSymbols_Capacity.
                    capacity = System.Math.Round(approach.actualCapacity_Lane[lane], 0, MidpointRounding.AwayFromZero);
                    delay = approach.delayMinorApproach_Lane[lane];
                    vcRatio = approach.volumeToCapacityRatio[lane];
                    // The cast to char turns each stored level-of-service code into a
                    // one-character string for PrefixSymbols_LOS.
                    los = ((char)approach.levelOfService_lane[lane]).ToString();
                    queueLength = approach.queueLength_Lane[lane];

                    // isAllConflictingVolumeInPlatoon is assigned only in the major branch, which
                    // returns before this point, so minor lanes always pass false.
                    aReportImage.AddRowString(TwoWayHCM6thSupport.PrefixSymbols_Capacity(ref bAnyNotesApplicable, capacity, 0.0, isAllConflictingVolumeInPlatoon));
                    aReportImage.AddRowString(TwoWayHCM6thSupport.PrefixSymbols_VCRatio(ref bAnyNotesApplicable, vcRatio, 3));
                    aReportImage.AddRowString(TwoWayHCM6thSupport.PrefixSymbols_Delay(ref bAnyNotesApplicable, delay, 1));
                    aReportImage.AddRowString(TwoWayHCM6thSupport.PrefixSymbols_LOS(ref bAnyNotesApplicable, los));
                    aReportImage.AddRowString(TwoWayHCM6thSupport.PrefixSymbols_QueueLength(ref bAnyNotesApplicable, queueLength, 1));
                }
            }
        }

        /// <summary>
        /// Checks whether a node can take two-way stop analysis and runs it, returning an empty
        /// string on success or a message otherwise. A node that is not TCUnsig is rejected first
        /// and an all-way stop second. Only after both checks is input data built into hcmInPtrTWSC
        /// and the analysis called, so the structure is filled and analysed only on that last path.
        /// </summary>
        private string DoHCM6thIsCurrentNodeTwoWayCompliant(SynchroStudio.Models.V12.Core.TCIntersection currentNode, ref HCM6thInStructPtrTWSC hcmInPtrTWSC)
        {
            int dataCount;
            string errorMessage = "";

            if (!(currentNode is SynchroStudio.Models.V12.Core.TCUnsig))
            {
                errorMessage = "Two Way Analysis cannot be performed on Signalized Intersection.";
            }
            else if (HCM6thAWSCSupport.AllWayHCM6thSupport.IsCurrentIntersectionAllWayStop(currentNode))
            {
                errorMessage = "Two Way Analysis cannot be performed on an All Way Stop Intersection.";
            }
            else
            {
                // A count of zero or less ends with the no-input message, and the analysis is
                // never called.
                dataCount = TwoWayHCM6thSupport.InitializeIntersectionData(currentNode, ref hcmInPtrTWSC);
                if (dataCount > 0)
                {
                    // Only a return of 1 counts as failure, in which case the message comes from
                    // the structure's errorMessage bytes; any other return leaves the result
                    // empty.
                    if (TwoWayHCM6thSupport.CallTwoWayStopDLL(currentNode, ref hcmInPtrTWSC, dataCount) == 1)
                    {
                        errorMessage = AdditionalClasses.DelphiFunctions.SbyteArrayToString(hcmInPtrTWSC.Value.errorMessage);
                    }
                }
                else
                {
                    errorMessage = "No input data to perform Two Way Analysis";
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Returns the intersection control delay only for column 0, so the value appears once
        /// across a row and the other columns get an empty cell. -1 prints as "-", and any other
        /// value prints unrounded.
        /// </summary>
        private string DoHCM6thGetIntersectionDelay(int col, ref HCM6thInStructPtrTWSC hcmInPtrTWSC)
        {
            string result;

            if (col == 0)
            {
                if (hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection == -1.0)
                {
                    result = "-";
                }
                else
                {
                    result = System.Convert.ToString(hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection);
                }
            }
            else
            {
                result = "";
            }

            return result;
        }

        /// <summary>
        /// Returns the approach's median storage vehicle count only when dir equals the approach's
        /// prime direction, and "-" for every other direction. The approach is looked up by
        /// mApproachId before that test, so the lookup runs for every direction.
        /// </summary>
        private string DoHCM6thGetMedianNumberOfVehiclesInStorage(GrapHelpUnit.DirectionEnum dir, SynchroStudio.Models.V12.Core.TCApproach apprch, ref HCM6thInStructPtrTWSC hcmInPtrTWSC)
        {
            string result = "-";

            HCM6thApproachInformationT currentApproach = DoHCM6thGetCurrentApproach(ref hcmInPtrTWSC, apprch.mApproachId);

            if (dir == apprch.FindPrimeDirection())
            {
                result = System.Convert.ToString(currentApproach.numberOfVehiclesInMedianStorage);
            }

            return result;
        }
    }
}
