/*
 * Formats the results of an HCM 2010 two-way stop-controlled analysis into a TSReportImage, which
 * is built up as rows inside columns inside sections. DoWriteCurrentMovementDataToReport writes
 * one fixed-height column per movement and uses GetCapacity and GetApproachControlDelay to turn
 * sentinel values (-1, -2) and out-of-range values into marker strings. DoWriteLaneDataToReport
 * writes per-movement or per-lane result columns for one approach.
 * HCM2010_IsCurrentNodeTwoWayComplaint checks the node, fills the input structure and runs the
 * calculation whose results the other readers take from that structure. A ref bool notes flag is
 * threaded through the formatters; they only ever set it to true, so the caller gets a running
 * "some marker was printed" result.
 */
using System;
using CommonExceptionsUnit;
using ControlDLayUnit;
using DataUnit;
using GrapHelpUnit;
using HCM2010AWSCNodeEdit;
using HCM2010AWSCSupport;
using HCM2010Capacity;
using HCM2010TWSC_Data;
using HCM2010TWSCSupport;
using AdditionalClasses;
using ReportProgressInfoDMUnit;
using SynApproachsUnit;
using SynchroStudio.Models.V12.Core;
using SynReportImgSUnit;
using SynReportImgUnit;
using SynTIAIntegrationDM;

namespace SynReportUnit
{
    public partial class TReportWriter : IDisposable
    {
        /// <summary>
        /// Appends one column of exactly 21 rows for a movement, so that every movement column
        /// lines up with the label column: 1 name row, 3 conflicting flows, 3 critical headways, 1
        /// follow-up headway, 3 potential capacities, 1 platoon row, 4 movement capacities, 1
        /// blank, 3 approach rows and 1 closing blank. hasAnyMovementOccured is shared across the
        /// calls for one approach, and bAnyNotesApplicable collects marker use across all calls.
        /// </summary>
        private void DoWriteCurrentMovementDataToReport(HCM2010_MovementInformationT currentMovement, ref TSReportImage mReportImage, ref bool hasAnyMovementOccured, string approachName, string appDirStr, HCM2010_ApproachInformationT currentApproach, ref bool bAnyNotesApplicable)
        {
            // Only the first movement of an approach shows the approach name in the top row; later
            // movements write a blank so the row count stays the same.
            if (!hasAnyMovementOccured)
            {
                mReportImage.AddRowString(approachName);
            }
            else
            {
                mReportImage.AddRowString(string.Empty);
            }

            #region ConflictingFlowRate

            // A negative conflicting flow is shown as "-"; any other value is rounded to a whole
            // number with midpoints going away from zero, so 412.5 prints as "413".
            if (currentMovement._conflictingFlowRate < 0)
            {
                mReportImage.AddRowString("-");
            }
            else
            {
                mReportImage.AddRowString(Convert.ToString(Math.Round(
                    currentMovement._conflictingFlowRate, MidpointRounding.AwayFromZero)));
            }

            #endregion ConflictingFlowRate

            #region ConflictingFlowRate_stage1

            if (currentMovement._conflictingFlowRate_stage1 < 0)
            {
                mReportImage.AddRowString("-");
            }
            else
            {
                mReportImage.AddRowString(Convert.ToString(Math.Round(
                    currentMovement._conflictingFlowRate_stage1, MidpointRounding.AwayFromZero)));
            }

            #endregion ConflictingFlowRate_stage1

            #region ConflictingFlowRate_stage2

            if (currentMovement._conflictingFlowRate_stage2 < 0)
            {
                mReportImage.AddRowString("-");
            }
            else
            {
                mReportImage.AddRowString(Convert.ToString(Math.Round(
                    currentMovement._conflictingFlowRate_stage2, MidpointRounding.AwayFromZero)));
            }

            #endregion ConflictingFlowRate_stage2

            #region CriticalHeadway

            // For headways, zero and negative values both count as absent and print "-". Positive
            // values are printed as stored, with no rounding.
            if (currentMovement._criticalHeadway <= 0)
            {
                mReportImage.AddRowString("-");
            }
            else
            {
                mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway));
            }

            #endregion CriticalHeadway

            #region CriticalHeadway_stage1

            if (currentMovement._criticalHeadway_stage1 <= 0)
            {
                mReportImage.AddRowString("-");
            }
            else
            {
                mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway_stage1));
            }

            #endregion CriticalHeadway_stage1

            #region CriticalHeadway_stage2

            if (currentMovement._criticalHeadway_stage2 <= 0)
            {
                mReportImage.AddRowString("-");
            }
            else
            {
                mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway_stage2));
            }

            #endregion CriticalHeadway_stage2

            #region FollowUpHeadway

            if (currentMovement._followUpHeadway <= 0)
            {
                mReportImage.AddRowString("-");
            }
            else
            {
                mReportImage.AddRowString(Convert.ToString(currentMovement._followUpHeadway));
            }

            #endregion FollowUpHeadway

            #region PotentialCapacity

            // All three potential capacities and all four movement capacities are compared against
            // the same movement flow rate and the same platoon flag. Any of these rows can
            // therefore gain a "~" or "*" marker and set the notes flag.
            mReportImage.AddRowString(GetCapacity(currentMovement._potentialCapacity,
                currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));

            #endregion PotentialCapacity

            #region PotentialCapacity_stage1

            mReportImage.AddRowString(GetCapacity(currentMovement._potentialCapacity_stage1,
                currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));

            #endregion PotentialCapacity_stage1

            #region PotentialCapacity_stage2

            mReportImage.AddRowString(GetCapacity(currentMovement._potentialCapacity_stage2,
                currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));

            #endregion PotentialCapacity_stage2

            #region IsAllConflictingVolumeInPlatoon

            // Three outcomes: a negative value prints "-", exactly zero prints an empty cell, and
            // anything else prints a rounded number.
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
                // The value is rounded to a whole number away from zero, so 0.5 prints as "1" and
                // 2.4 prints as "2".
                mReportImage.AddRowString(Convert
                    .ToString(Math.Round(System.Convert.ToDouble(currentMovement.proportionTimeBlockedByPlatoon),
                        MidpointRounding.AwayFromZero)));
            }

            #endregion IsAllConflictingVolumeInPlatoon

            #region MovementCapacity

            mReportImage.AddRowString(GetCapacity(currentMovement._movementCapacity,
                currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));

            #endregion MovementCapacity

            #region MovementCapacity_Stage2

            // Under this region _movementCapacity_TwoStage is written, between the plain movement
            // capacity and the stage 1 and stage 2 values, which fixes the order of those four
            // rows.
            mReportImage.AddRowString(GetCapacity(currentMovement._movementCapacity_TwoStage,
                currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));
            
            #endregion MovementCapacity_Stage2

            #region MovementCapacity_Stage1

            mReportImage.AddRowString(GetCapacity(currentMovement._movementCapacity_stage1,
                currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));

            #endregion MovementCapacity_Stage1

            #region MovementCapcacity_Stage2

            mReportImage.AddRowString(GetCapacity(currentMovement._movementcapacity_stage2,
                currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref bAnyNotesApplicable));

            #endregion MovementCapcacity_Stage2

            // Blank separator row; it belongs to the fixed 21-row layout.
            mReportImage.AddRowString(string.Empty);

            // Later movements of an approach write three blanks in place of the direction, delay
            // and LOS rows, so only the first movement column carries approach-level values.
            if (hasAnyMovementOccured)
            {
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
            }
            else
            {
                // The first movement column holds the approach direction string, then the
                // formatted approach control delay.
                mReportImage.AddRowString(appDirStr);
                mReportImage.AddRowString(GetApproachControlDelay(currentApproach.controlDelay_approach,
                    ref bAnyNotesApplicable));

                // When signControl is 0, the approach LOS cell is left empty rather than showing
                // levelOfService_approach.
                if (currentApproach.signControl == 0)
                {
                    mReportImage.AddRowString(string.Empty);
                }
                else
                {
                    mReportImage.AddRowString(currentApproach.levelOfService_approach.ToString());
                }


                // Setting the flag through ref makes every following call that shares this
                // variable write the name and approach rows as blanks.
                hasAnyMovementOccured = true;
            }

            // The final blank keeps the column at 21 rows in both branches.
            mReportImage.AddRowString(string.Empty);
        }

        #region GetCapacity

        /// <summary>
        /// Turns a capacity into report text. -2 gives "~" and sets the notes flag; -1 gives "-"
        /// and leaves the flag alone. Zero gives "0". A capacity below the flow rate gets a "~ "
        /// prefix and sets the flag. Any remaining value prints rounded. Example: capacity 412.5
        /// with flow 500 gives "~ 413".
        /// </summary>
        private string GetCapacity(double inputCapacity, double inputFlowRate, bool isAllConflictingVolumeInPlatoon,
            ref bool GetCapacity_bAnyNotesApplicable)
        {
            string returnString = string.Empty;

            returnString = string.Empty;

            // The sentinel tests compare doubles for exact equality, so only exactly -2 or -1 take
            // these early returns. Any other negative value falls through to the flow-rate
            // comparison.
            if (inputCapacity == -2)
            {
                GetCapacity_bAnyNotesApplicable = true;
                returnString = "~";
                return returnString;
            }

            if (inputCapacity == -1)
            {
                returnString = "-";
                return returnString;
            }

            // Zero is tested before the flow comparison, so a zero capacity prints "0" without "~"
            // even when the flow rate is positive.
            if (inputCapacity == 0)
            {
                returnString = Convert.ToString(Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
            }
            else if (inputCapacity < inputFlowRate)
            {
                returnString = "~ " + Convert.ToString(Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
                GetCapacity_bAnyNotesApplicable = true;
            }
            else
            {
                returnString = Convert.ToString(Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
            }

            // Every branch that reaches this point has produced text, so the platoon flag always
            // adds "*" here. "~ 413" becomes "*~ 413". The -2 and -1 returns above never get the
            // star.
            if (isAllConflictingVolumeInPlatoon && returnString != string.Empty)
            {
                returnString = "*" + returnString;
                GetCapacity_bAnyNotesApplicable = true;
            }

            return returnString;
        }

        #endregion GetCapacity

        #region GetApproachControlDelay

        /// <summary>
        /// Formats an approach control delay. -2 gives "~" and sets the notes flag. -1 gives an
        /// empty cell. A delay above 300 gets a "$ " prefix and sets the flag. The value itself is
        /// written as stored, unrounded, so 312.4 becomes "$ 312.4".
        /// </summary>
        private string GetApproachControlDelay(double currentApproachControlDelay, ref bool GetApproachControlDelay_bAnyNotesApplicable)
        {
            string returnString = string.Empty;

            returnString = string.Empty;
            if (currentApproachControlDelay == -2)
            {
                returnString = "~";
                GetApproachControlDelay_bAnyNotesApplicable = true;
                return returnString;
            }

            if (currentApproachControlDelay == -1)
            {
                returnString = string.Empty;
                return returnString;
            }

            if (currentApproachControlDelay > 300)
            {
                returnString = "$ ";
                GetApproachControlDelay_bAnyNotesApplicable = true;
            }

            // This appends to returnString, so the "$ " prefix set just above is kept in front of
            // the number.
            returnString += Convert.ToString(currentApproachControlDelay);
            return returnString;
        }

        #endregion GetApproachControlDelay

        #region DoWriteLaneDataToReport

        /// <summary>
        /// Writes the lane result columns for the approach named appDirStr. Each column holds a
        /// name, capacity, v/c ratio, delay, LOS and queue length, formatted by
        /// TwoWayHCM2010Support helpers that share the notes flag. Major approaches get one column
        /// per existing movement; minor approaches get one column per lane. An appDirStr that
        /// matches none of the four record names writes nothing.
        /// </summary>
        private void DoWriteLaneDataToReport(string appDirStr, ref TSReportImage mReportImage,
            HCM2010_IntersectionInformationT currentIntersection, ref bool DoWriteLaneDataToReport_bAnyNotesApplicable)
        {
            int loopIntVariable = 0;
            int loopIntVariable1 = 0;
            int loopIntVariable2 = 0;

            bool isAllConflictingVolumeInPlatoon;

            double capacity;
            double delay, VCRatio, queueLength;
            string LOS;
            string recordName;

            HCM2010_ApproachInformationT tempApproach;
            HCM2010_MovementInformationT? tempMovement;
            tempMovement = null;

            double capacityMovementGroup1;
            double capacityMovementGroup2;
            double volumeMovementGroup1;
            double volumeMovementGroup2;

            // This stays false unless the major-approach branch assigns it. A call that takes the
            // minor-approach branch therefore always passes false to the capacity formatter.
            isAllConflictingVolumeInPlatoon = false;

            // An empty approach name returns at once and adds no columns.
            if (appDirStr == string.Empty)
                return;
            else if ((appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName))
                     || (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach2.recordName)))
            {
                // doesMovementExist is indexed as a base plus a movement offset. Major approach 1
                // uses slots 0 to 3 and major approach 2 uses slots 4 to 7, in the order U-turn,
                // left, through, right.
                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName))
                {
                    tempApproach = currentIntersection.majorApproach1;
                    loopIntVariable = 0;
                }
                else
                {
                    tempApproach = currentIntersection.majorApproach2;
                    loopIntVariable = 4;
                }

                // Offsets 0 to 3 select movementU, movementLeft, movementThru and movementRight;
                // the same offset also indexes doesMovementExist.
                for (loopIntVariable1 = 0; loopIntVariable1 <= 3; loopIntVariable1++)
                {
                    //Condition added to consider default lanes and get capacity for particular movement
                    if (currentIntersection.doesMovementExist[loopIntVariable + loopIntVariable1])
                    {
                        // tempMovement is reset on each pass, so a value from the previous
                        // movement cannot carry into this column.
                        tempMovement = null;

                        //For movements like TL that has default lanes, we need to pass the last U turn details.
                        LOS = "-";
                        if (loopIntVariable1 == 0)
                            tempMovement = tempApproach.movementU;
                        else if (loopIntVariable1 == 1)
                            tempMovement = tempApproach.movementLeft;
                        else if (loopIntVariable1 == 2)
                            tempMovement = tempApproach.movementThru;
                        else if (loopIntVariable1 == 3)
                            tempMovement = tempApproach.movementRight;

                        // Each offset from 0 to 3 assigns a movement struct, so this test passes
                        // in the loop. The else return ends the whole method, not just this
                        // movement.
                        if (tempMovement != null)
                        {
                            // This is the default capacity: the movement's own capacity, rounded
                            // to a whole number.
                            capacity = Math.Round(tempMovement.Value._movementCapacity, 0,
                                MidpointRounding.AwayFromZero);

                            if (loopIntVariable1 == 1)
                            {
                                // When a U-turn exists on this approach but has no lanes of its
                                // own, the left-turn column reports a combined capacity for both
                                // movements instead of the left turn's alone.
                                if (currentIntersection.doesMovementExist[loopIntVariable] &&
                                    (tempApproach.movementU.numberOfLanes <= 0)) //For LT and UT Movements present
                                {
                                    capacityMovementGroup1 = tempApproach.movementU._flowRate;
                                    capacityMovementGroup2 = tempMovement.Value._flowRate;
                                    volumeMovementGroup1 = tempApproach.movementU._movementCapacity;
                                    volumeMovementGroup2 = tempMovement.Value._movementCapacity;
                                    // The combined value is the sum of the two flow rates divided
                                    // by the sum of each flow rate over its capacity. Example:
                                    // U-turn flow 20 with capacity 400 and left flow 100 with
                                    // capacity 500 gives 120 / (0.05 + 0.2) = 480.
                                    capacity = Math.Round(
                                        (capacityMovementGroup1 + capacityMovementGroup2) /
                                        ((capacityMovementGroup1 / volumeMovementGroup1) +
                                         (capacityMovementGroup2 / volumeMovementGroup2)), 0,
                                        MidpointRounding.AwayFromZero);
                                }
                            }

                            // The remaining outputs are read from the movement itself; only
                            // capacity can take the combined U-turn and left value.
                            isAllConflictingVolumeInPlatoon = tempMovement.Value.isAllConflictingVolumeInPlatoon;
                            delay = tempMovement.Value.delay_Movement;
                            VCRatio = tempMovement.Value.volumeToCapacityRatio;
                            LOS = tempMovement.Value.LOS_Movement.ToString();
                            queueLength = tempMovement.Value.QueueLength_Movement;
                        }
                        else
                            return;

                        //Needed in the case that movementU exist, but lanes dont
                        if (loopIntVariable1 != 0 || tempMovement.Value.numberOfLanes > 0)
                        {
                            // A U-turn with no lanes gets no column of its own, because its volume
                            // has already been folded into the left-turn capacity above.
                            recordName = DelphiFunctions.SbyteArrayToString(tempMovement.Value.recordName);
                            // Each column starts at the top row of the current section, so all
                            // result columns share the same row positions.
                            mReportImage.ToSectionTopRow();
                            mReportImage.StartColumn();
                            mReportImage.AddRowString(recordName);
                            // The capacity helper gets the movement flow rate and platoon flag as
                            // well as the rounded capacity. The other helpers get the raw value,
                            // plus the numbers 3 or 1 where shown.
                            mReportImage.AddRowString(
                                TwoWayHCM2010Support.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, 
                                capacity, tempMovement.Value._flowRate, isAllConflictingVolumeInPlatoon));
                            mReportImage.AddRowString(
                                TwoWayHCM2010Support.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, VCRatio, 3));
                            mReportImage.AddRowString(
                                TwoWayHCM2010Support.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delay, 1));
                            mReportImage.AddRowString(
                                TwoWayHCM2010Support.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, LOS));
                            mReportImage.AddRowString(
                                TwoWayHCM2010Support.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queueLength, 1));
                        }
                    }
                }
            }
            else if ((appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName)) ||
                     (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach2.recordName)))
            {
                // For minor approaches, results come from per-lane arrays on the approach rather
                // than from the movement structs.
                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName))
                {
                    tempApproach = currentIntersection.minorApproach1;
                }
                else
                {
                    tempApproach = currentIntersection.minorApproach2;
                }

                // The loop runs numberOfLanes times. A lane count of zero or less writes no
                // columns.
                loopIntVariable2 = tempApproach.numberOfLanes;

                for (loopIntVariable1 = 0; loopIntVariable1 <= loopIntVariable2 - 1; loopIntVariable1++)
                {
                    mReportImage.ToSectionTopRow();
                    mReportImage.StartColumn();
                    // Lane columns are labelled with the approach name, "Ln" and a 1-based lane
                    // number, so the first lane of "EB" becomes "EBLn1".
                    mReportImage.AddRowString(appDirStr + "Ln" + Convert.ToString(loopIntVariable1 + 1));

                    capacity = Math.Round(tempApproach.actualCapacity_Lane[loopIntVariable1], 0,
                        MidpointRounding.AwayFromZero);

                    delay = tempApproach.delayMinorApproach_Lane[loopIntVariable1];
                    VCRatio = tempApproach.volumeToCapacityRatio[loopIntVariable1];
                    // The lane LOS is stored as a numeric code and is turned into text by casting
                    // it to char.
                    LOS = Convert.ToString((char) tempApproach.levelOfService_lane[loopIntVariable1]);
                    queueLength = tempApproach.queueLength_Lane[loopIntVariable1];

                    // Minor lanes pass a flow rate of 0 to the capacity helper, along with the
                    // platoon flag that is still false in this branch.
                    mReportImage.AddRowString(TwoWayHCM2010Support.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable,
                        capacity, 0, isAllConflictingVolumeInPlatoon));
                    mReportImage.AddRowString(TwoWayHCM2010Support.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, VCRatio, 3));
                    mReportImage.AddRowString(TwoWayHCM2010Support.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delay, 1));
                    mReportImage.AddRowString(TwoWayHCM2010Support.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, LOS));
                    mReportImage.AddRowString(TwoWayHCM2010Support.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queueLength, 1));
                }
            }
        }

        #endregion

        #region HCM2010_IsCurrentNodeTwoWayComplaint

        /// <summary>
        /// Returns an empty string when two-way analysis can run and has run without a reported
        /// failure; otherwise it returns a message. On success the ref structure holds the results
        /// that the report readers below take from it.
        /// </summary>
        private string HCM2010_IsCurrentNodeTwoWayComplaint(TCIntersection currentNode, ref HCM2010_InStructPtrTWSC DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC)
        {
            string result = string.Empty;
            HCM2010_AllWaySupport synSup = new HCM2010_AllWaySupport();

            int lcCount = 0;

            result = string.Empty;

            // Signalized nodes are rejected first, then all-way stop nodes. Only the remaining
            // unsignalized nodes reach the calculation.
            if (!(currentNode is TCUnsig))
            {
                result = "Two Way Analysis cannot be performed on Signalized Intersection.";
            }
            else if (synSup.IsCurrentIntersectionAllWayStop(currentNode))
            {
                result = "Two Way Analysis cannot be performed on an All Way Stop Intersection.";
            }
            else
            {
                // Initialization fills the ref structure and returns a count. It must run before
                // CallTwoWayStopDLL, which receives that structure and count. A count of zero or
                // less means there is no input, and the method returns the "No input data"
                // message.
                lcCount = TwoWayHCM2010Support.InitializeIntersectionData(currentNode,
                    ref DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC);

                if (lcCount > 0)
                {
                    // A return code of 1 means the calculation reported a problem, and its text is
                    // read back from errorMessage. Any other code leaves the result empty.
                    if (TwoWayHCM2010Support.CallTwoWayStopDLL(currentNode, DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC, lcCount) == 1)
                    {
                        result = DelphiFunctions.SbyteArrayToString(DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC
                            .Value.errorMessage);
                    }
                }
                else
                    result = "No input data to perform Two Way Analysis";
            }

            return result;
        } //end of HCM2010_IsCurrentNodeTwoWayComplaint

        #endregion

        #region HCM2010_GetIntersectionDelay

        /// <summary>
        /// Only column 0 shows the intersection control delay, as "-" when it is -1 and otherwise
        /// unrounded. Every other column gets an empty cell, so the value appears once per row.
        /// </summary>
        private string HCM2010_GetIntersectionDelay(int col, HCM2010_InStructPtrTWSC DoHCM2010GetIntersectionDelay_hcmInPtrTWSC)
        {
            string returnStr = string.Empty;
            if (col == 0)
            {
                if (DoHCM2010GetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection == -1)
                {
                    returnStr = "-";
                }
                else
                {
                    returnStr = Convert.ToString(DoHCM2010GetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection);
                }
            }
            else
            {
                returnStr = string.Empty;
            }

            return returnStr;
        }

        #endregion HCM2010_GetIntersectionDelay

        #region GetHCM2010CurrentApproach

        /// <summary>
        /// Signature for a lookup that maps an approach id to one of the four approach records in
        /// the calculation structure.
        /// </summary>
        private delegate HCM2010_ApproachInformationT
            DoRunReport_DoHCM2010GetCurrentApproach(HCM2010_InStructPtrTWSC DoHCM2010GetCurrentApproach_hcmInPtrTWSC, int appID);

        #endregion

        #region GetHCM2010_MedianNumberOfVehiclesInStorage

        /// <summary>
        /// Returns the median vehicle-storage count for an approach, shown only in the column whose
        /// direction equals the approach's prime direction. Every other column, and any approach
        /// the lookup does not find, gets "-".
        /// </summary>
        private string HCM2010_GetMedianNumberOfVehiclesInStorage(DirectionEnum dir, TCApproach DoHCM2010GetMedianNumberOfVehiclesInStorage_apprch,
            HCM2010_InStructPtrTWSC DoHCM2010GetMedianNumberOfVehiclesInStorage_hcmInPtrTWSC)
        {
            string returnStr = string.Empty;
            HCM2010_ApproachInformationT tempAppr = new HCM2010_ApproachInformationT();

            // The lookup walks ids 1 to 9 but only acts on the one equal to appID. It takes that
            // id's label from APPROACH_WORLD_POINT_LABELS and returns the first of major 1, major
            // 2, minor 1 and minor 2 whose record name equals the label.
            DoRunReport_DoHCM2010GetCurrentApproach DoHCM2010GetCurrentApproach =
                (DoHCM2010GetCurrentApproach_hcmInPtrTWSC, appID) =>
                {
                    HCM2010_ApproachInformationT returnValue = new HCM2010_ApproachInformationT();
                    int j;
                    string tempStr;

                    for (j = 1; j <= 9; j++)
                    {
                        tempStr = GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[j - 1];

                        // A null structure, or an appID outside 1 to 9, never matches here, so the
                        // lambda returns a default-constructed approach.
                        if ((DoHCM2010GetCurrentApproach_hcmInPtrTWSC != null) && (appID == j))
                        {
                            if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName) == tempStr)
                            {
                                returnValue = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation
                                    .majorApproach1;
                                return returnValue;
                            }

                            if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName) == tempStr)
                            {
                                returnValue = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation
                                    .majorApproach2;
                                return returnValue;
                            }

                            if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName) == tempStr)
                            {
                                returnValue = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation
                                    .minorApproach1;
                                return returnValue;
                            }

                            if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName) == tempStr)
                            {
                                returnValue = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation
                                    .minorApproach2;
                                return returnValue;
                            }
                        }
                    }

                    return returnValue;
                };

            returnStr = "-";
            tempAppr = DoHCM2010GetCurrentApproach(DoHCM2010GetMedianNumberOfVehiclesInStorage_hcmInPtrTWSC,
                DoHCM2010GetMedianNumberOfVehiclesInStorage_apprch.mApproachId);
            // The record-name check tells a found approach apart from the default one returned
            // when nothing matched.
            if (!string.IsNullOrEmpty(DelphiFunctions.SbyteArrayToString(tempAppr.recordName)) && (dir == DoHCM2010GetMedianNumberOfVehiclesInStorage_apprch.FindPrimeDirection()))
            {
                returnStr = Convert.ToString(tempAppr.numberOfVehiclesInMedianStorage);
            }

            return returnStr;
        } //end of HCM2010_GetMedianNumberOfVehiclesInStorage

        #endregion GetHCM2010_MedianNumberOfVehiclesInStorage

        #region DoGetRightChannelization

        /// <summary>
        /// Describes the right-turn channelization shown under the rightmost direction of approach
        /// index d. It returns "-" when there is no lane group or when dir is not that rightmost
        /// direction.
        /// </summary>
        private string DoGetRightChannelization(TCIntersection DoGetRightChannelization_node, TCApproach currentApproach, TSLaneGroup DoGetRightChannelization_lngrp, int DoGetRightChannelization_d, DirectionEnum dir)
        {
            string returnStr;
            int tempRightChannelType = 0;
            TCNode tempNode;
            returnStr = "-";

            tempNode = DoGetRightChannelization_node;
            if ((DoGetRightChannelization_lngrp != null) &&
                (tempNode.mApproachs[DoGetRightChannelization_d].FindRightestDirection() == dir))
            {
                    // For an unsignalized node of CIRCLE_CONTROLLER_TYPE, this check uses
                    // currentApproach's channel type. Any type above RT_CHANNELIZED_FREE is shown
                    // as "Free".
                    if ((tempNode is TCUnsig) &&
                        (tempNode.nodeScenario.mUnsigNodeType==ControlTypeEnum.CIRCLE_CONTROLLER_TYPE &&  
                         currentApproach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE)))
                    {
                        returnStr = "Free";
                    }
                    else 
                    {
                        // Otherwise, codes 0 to 4 on approach d map to None, Yield, Free, Stop and
                        // Signal. Any other code keeps the default "-".
                        tempRightChannelType = tempNode.mApproachs[DoGetRightChannelization_d].mRightChannelType;

                        if (tempRightChannelType == 0)
                            returnStr = "None";
                        else if (tempRightChannelType == 1)
                            returnStr = "Yield";
                        else if (tempRightChannelType == 2)
                            returnStr = "Free";
                        else if (tempRightChannelType == 3)
                            returnStr = "Stop";
                        else if (tempRightChannelType == 4)
                            returnStr = "Signal";
                    }
            }

            return returnStr;
        }

        #endregion DoGetRightChannelization

        #region DoGetPeakFinalFlowRate

        /// <summary>
        /// Without a lane group the cell is "-". Otherwise it shows the future-adjusted flow rate
        /// rounded to a whole number away from zero, so 347.5 shows as "348".
        /// </summary>
        private string DoGetPeakFinalFlowRate(TSLaneGroup currentLaneGroup)
        {
            string returnStr = string.Empty;

            returnStr = "-";
            if (currentLaneGroup != null)
            {
                returnStr = Convert.ToString(Math.Round(
                    System.Convert.ToDouble(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(currentLaneGroup)),
                    MidpointRounding.AwayFromZero));
            }

            return returnStr;
        }

        #endregion DoGetPeakFinalFlowRate

        #region DoGetGrade

        /// <summary>
        /// The grade is shown only in the column for the approach's prime direction; all other
        /// direction columns get "-".
        /// </summary>
        private string DoGetGrade(DirectionEnum dir, TCApproach currentApproach)
        {
            string returnStr = string.Empty;

            returnStr = "-";
            if (dir == currentApproach.FindPrimeDirection())
            {
                returnStr = Convert.ToString(currentApproach.mGrade);
            }

            return returnStr;
        }

        #endregion DoGetGrade

        #region DoGetPeakNumOfHeavyVehicles

        /// <summary>
        /// The lane group's heavy-vehicle value is printed as stored, or "-" when there is no lane
        /// group.
        /// </summary>
        private string DoGetPeakNumOfHeavyVehicles(TSLaneGroup currentLaneGroup)
        {
            string returnStr = string.Empty;

            returnStr = "-";
            if (currentLaneGroup != null)
            {
                returnStr = Convert.ToString(currentLaneGroup.laneGroupScenario.mHeavyVehicles);
            }

            return returnStr;
        }

        #endregion DoGetPeakNumOfHeavyVehicles

        #region DoGetPeakPHFValue

        /// <summary>
        /// The lane group's peak hour factor is printed as stored, or "-" when there is no lane
        /// group.
        /// </summary>
        private string DoGetPeakPHFValue(TSLaneGroup currentLaneGroup)
        {
            string returnStr = string.Empty;

            returnStr = "-";

            if (currentLaneGroup != null)
            {
                returnStr = Convert.ToString(currentLaneGroup.laneGroupScenario.mPeakHourFactor);
            }

            return returnStr;
        }

        #endregion DoGetPeakPHFValue

        #region HCM2010TWSC_WriteApproach

        /// <summary>
        /// Writes a three-column section for one approach. The first column holds five labels, the
        /// second is blank, and the third holds the direction title, median flag, delay and LOS,
        /// aligned below the "Approach" row. The section is then closed so that later output starts
        /// a new section.
        /// </summary>
        private void HCM2010TWSC_WriteApproach(TCApproach aAppr, ref TSReportImage mReportImage)
        {
            Func<int, string> DoHCM2010TWSC_GetApproachTitleFunc;

            // Maps approach ids to compass titles. Ids 1 to 4 and 6 to 9 have titles.
            DoHCM2010TWSC_GetApproachTitleFunc = (aApprIndex) =>
            {
                var result = string.Empty;
                switch (aApprIndex)
                {
                    case 1:
                        result = "NE";
                        break;
                    case 2:
                        result = "NB";
                        break;
                    case 3:
                        result = "NW";
                        break;
                    case 4:
                        result = "EB";
                        break;
                    case 6:
                        result = "WB";
                        break;
                    case 7:
                        result = "SE";
                        break;
                    case 8:
                        result = "SB";
                        break;
                    case 9:
                        result = "SW";
                        break;
                    // Id 5 and any id outside 1 to 9 give an empty title.
                    default:
                        result = string.Empty;
                        break;
                }

                return result;
            };


            // The label column has five rows, and the value columns below fill rows 2 to 5.
            mReportImage.AddRowString("Approach");
            mReportImage.AddRowString("Approach Direction ");
            mReportImage.AddRowString("Median Present? ");
            mReportImage.AddRowString("Approach Delay(s)");
            mReportImage.AddRowString("Level of Service");


            // Marking the section bottom and finishing the first column here sets the height that
            // the later ToSectionBottomRow returns to.
            mReportImage.SetSectionBottom();
            mReportImage.FinishFirstColumn();

            try
            {
                mReportImage.StartColumn();
                mReportImage.ToSectionTopRow();
                // Skipping one row leaves the "Approach" row empty in each value column, so the
                // first written value sits beside "Approach Direction".
                mReportImage.SkipRows(1);

                // The second column holds four empty cells.
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);



                mReportImage.StartColumn();
                mReportImage.ToSectionTopRow();
                mReportImage.SkipRows(1);

                // The title comes from the approach id through the mapping above.
                mReportImage.AddRowString(DoHCM2010TWSC_GetApproachTitleFunc(aAppr.mApproachId));

                if (aAppr.GetHCM2010TWSCMedianPresent())
                {
                    mReportImage.AddRowString("Yes");
                }
                else
                {
                    mReportImage.AddRowString("No");
                }

                // The delay is formatted to one decimal place, so 12.345 is shown as "12.3".
                mReportImage.AddRowString(string.Format("{0:0.0}", aAppr.approachScenario.dHCM2010TWSCPedApproachDelay));
                mReportImage.AddRowString(aAppr.approachScenario.strHCM2010TWSCPedApproachLOS);
            }
            catch (Exception ex)
            {
                // Any failure while filling the value columns is passed to
                // PrepareAndRaiseException at critical level under the name of this method.
                CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "HCM2010TWSC_WriteApproach",
                    TExceptionLevel.elCritical, "Main");
            }

            // Moving to the bottom row before starting a new section means the next section begins
            // below the tallest column of this one, and its first row is marked with the
            // lfNewSection format.
            mReportImage.ToSectionBottomRow();
            mReportImage.StartNewSection();
            mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
        }

        #endregion HCM2010TWSC_WriteApproach
    }
}
