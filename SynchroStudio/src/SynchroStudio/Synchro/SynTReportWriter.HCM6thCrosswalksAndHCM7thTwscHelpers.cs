/*
 * Lays out report sections and formats single cells for two-way-stop-controlled intersections. One
 * routine writes a crosswalk table from an approach's stored inputs and results. The others turn
 * values from an HCM 7th two-way-stop input/output struct, lane groups and approaches into short
 * report strings. Sentinel results become symbols, and each such symbol sets a caller-owned "notes
 * applicable" flag passed by ref; the flag is only ever set true, never cleared.
 * DoHCM7thIsCurrentNodeTwoWayCompliant fills and runs that struct, and the readers that take the
 * struct afterwards read its results. Every writer moves a shared TSReportImage cursor, so the
 * order of row and column calls decides the layout.
 */
using System;
using System.Data.SqlClient;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DevExpress.Data.Async.Helpers;
using Newtonsoft.Json;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using DevExpress.XtraPrinting.DataNodes;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter
    {
        /// <summary>
        /// Writes one crosswalk section. First comes a label column. Then, in order, a column of
        /// blanks and the main-crosswalk values, and, when a median is present, another column of
        /// blanks and the additional-crosswalk values. Every value column must add exactly as many
        /// rows as the label column so that rows line up. The platoonOccurred flag keeps that count
        /// the same in each column.
        /// </summary>
        private void HCM6thTWSC_WriteCrosswalksDetails(CoreApproach aAppr, ref TSReportImage mReportImage)
        {
            // True when any crosswalk written here platoons. The additional crosswalk only counts
            // when a median is present, because its column is only written in that case.
            bool platoonOccurred;
            platoonOccurred = aAppr.GetHCM6thTWSCMainPedestrianPlatooning() == true || (aAppr.GetHCM6thTWSCMedianPresent() == true && aAppr.GetHCM6thTWSCAdditionalPedestrianPlatooning() == true);
            mReportImage.AddRowString("Crosswalk");
            if (NetManagerHelper.gNetManager.NetIsMetric()) mReportImage.AddRowString("Length (m)");
            else mReportImage.AddRowString("Length (ft)");
            mReportImage.AddRowString("Lanes Crossed");
            mReportImage.AddRowString("Veh Vol Crossed");
            mReportImage.AddRowString("Yield Rate(%)");
            mReportImage.AddRowString("Ped Platooning");
            // With platooning there are two extra label rows: volume and group headway. Without it
            // there is one blank row. Either way the data columns below reproduce the same count:
            // 14 rows with platooning, 13 without.
            if (platoonOccurred == true)
            {
                mReportImage.AddRowString("    Ped Vol Crossed (p/h)");
                mReportImage.AddRowString("    Group Critical Headway (s)");
            }
            else
                mReportImage.AddRowString(string.Empty);
            mReportImage.AddRowString("Critical Headway (s)");
            mReportImage.AddRowString("Prob of Delayed Crossing");
            mReportImage.AddRowString("Prob of Blocked Lane");
            mReportImage.AddRowString("Delay for adq Gap");
            mReportImage.AddRowString("Avg Ped Delay (s)");
            // The trailing blank row marks the bottom of the section, which SetSectionBottom
            // records before the label column is closed.
            mReportImage.AddRowString(string.Empty);
            mReportImage.SetSectionBottom();
            mReportImage.FinishFirstColumn();
            try
            {
                // This column is filled only with blank rows. The cursor then returns to the
                // section top so the next column starts level with the labels.
                mReportImage.StartColumn();
                mReportImage.ToSectionTopRow();
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);

                mReportImage.ToSectionTopRow();
                mReportImage.StartColumn();
                // The blank first row sits opposite the "Crosswalk" label row, so the length lines
                // up with "Length".
                mReportImage.AddRowString(string.Empty);
                // In metric mode the stored length is divided by 10.0 before printing. Otherwise
                // the stored value is printed unchanged. The argument false is passed to the
                // getter in both cases.
                if (NetManagerHelper.gNetManager.NetIsMetric()) mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCMainCrossWalkLength(false) / 10.0));
                else mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCMainCrossWalkLength(false)));
                mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCMainCrosswalkThroughLanesCrossed()));
                mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCMainCrosswalkVehicularVolumeCrossed()));
                mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCMainYieldRate()));
                // A platooning crosswalk fills both extra rows: "Yes", then pedestrian volume and
                // group critical headway to two decimals. A non-platooning one writes "No" and
                // pads with blanks. There are two blanks if another crosswalk platooned, since the
                // labels then have two rows, and one blank otherwise.
                if (aAppr.GetHCM6thTWSCMainPedestrianPlatooning() == true)
                {
                    mReportImage.AddRowString("Yes");
                    mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCMainPedestrianVolume()));
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.fHCM6thTWSCMainGroupCriticalHeadway));
                }
                else
                {
                    mReportImage.AddRowString("No");
                    if (platoonOccurred == true)
                    {
                        mReportImage.AddRowString(string.Empty);
                        mReportImage.AddRowString(string.Empty);
                    }
                    else mReportImage.AddRowString(string.Empty);
                }
                // These results come straight from the approach scenario and are formatted with
                // two decimals. For example, 3.456 prints as "3.46".
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCMainCriticalHeadway));
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCMainProbDelayedCrossing));
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCMainProbBlockedLane));
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCMainDelayForAdqGap));
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCMainAvgPedDelay));
                mReportImage.AddRowString(string.Empty);
            }
            catch (Exception exc)
            {
                // Any error while writing the main column goes to the common exception routine,
                // tagged with this routine's name and error level.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exc.Message, "HCM6thTWSC_WriteCrosswalks", TExceptionLevel.elError, "Main");
            }

            // The additional crosswalk column is written only when a median is present. Without a
            // median the section holds just the label column, the blank column and the main
            // column.
            if (aAppr.GetHCM6thTWSCMedianPresent() == true)
            {
                try
                {
                    // The same blank-column-then-values pattern as the main crosswalk, reading the
                    // "Additional" getters and scenario fields instead.
                    mReportImage.StartColumn();
                    mReportImage.ToSectionTopRow();
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);

                    mReportImage.ToSectionTopRow();
                    mReportImage.StartColumn();
                    mReportImage.AddRowString(string.Empty);
                    if (NetManagerHelper.gNetManager.NetIsMetric()) mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCAdditionalCrossWalkLength(false) / 10.0));
                    else mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCAdditionalCrossWalkLength(false)));
                    mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed()));
                    mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed()));
                    mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCAdditionalYieldRate()));
                    if (aAppr.GetHCM6thTWSCAdditionalPedestrianPlatooning() == true)
                    {
                        mReportImage.AddRowString("Yes");
                        mReportImage.AddRowString(Convert.ToString(aAppr.GetHCM6thTWSCAdditionalPedestrianVolume()));
                        mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.fHCM6thTWSCAdditionalGroupCriticalHeadway));
                    }
                    else
                    {
                        mReportImage.AddRowString("No");
                        // Same padding rule as for the main crosswalk. It keeps this column's row
                        // count equal to the label column whichever crosswalk platooned.
                        if (platoonOccurred == true)
                        {
                            mReportImage.AddRowString(string.Empty);
                            mReportImage.AddRowString(string.Empty);
                        }
                        else mReportImage.AddRowString(string.Empty);
                    }

                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCAdditionalCriticalHeadway));
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCAdditionalProbDelayedCrossing));
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCAdditionalProbBlockedLane));
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCAdditionalDelayForAdqGap));
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCAdditionalAvgPedDelay));
                    mReportImage.AddRowString(string.Empty);
                }
                catch (Exception exc)
                {
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exc.Message, "HCM6thTWSC_WriteCrosswalks", TExceptionLevel.elError, "Main");
                }
            }


            // The section is closed and a new one opened after both crosswalk blocks, including
            // when the median block is skipped.
            mReportImage.ToSectionBottomRow();
            mReportImage.StartNewSection();
            mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);

        }

        /// <summary>
        /// Rounds Value to Decimals places by scaling, adding 0.5 and truncating. For example,
        /// Value 1.25 with Decimals 1 gives Multiplier 10, then 12.5 + 0.5 = 13, then 13 / 10 =
        /// 1.3. Value is passed by ref but only read.
        /// </summary>
        private double RoundDecimals(ref double Value, int Decimals)
        {
            int i = 0;
            double Multiplier = 0.0;
            Multiplier = 1.0;
            // Cases 0 and 1 set the multiplier directly. Any other count multiplies 1.0 by ten per
            // decimal, so 3 gives 1000. A negative count runs no loop iterations and leaves 1.0.
            switch (Decimals)
            {
                case 0:
                    Multiplier = 1.0;
                    break;
                case 1:
                    Multiplier = 10.0;
                    break;
                default:
                    for (i = 1; i <= Decimals; i++)
                        Multiplier *= 10.0;
                    break;
            }
            // The cast to int truncates toward zero, so negative values round differently from
            // positive ones. For example, -1.25 with one decimal gives -12.5 + 0.5 = -12, which
            // prints as -1.2.
            return (int)(((Value * Multiplier) + 0.5)) / Multiplier;
        }

        /// <summary>
        /// Picks the movement struct that matches a one-letter lane direction, "U", "L", "T" or
        /// "R". It forwards that struct, with the approach and the shared flags, to
        /// DoWriteHCM7thMovementToReport through a local delegate. Any other letter writes nothing.
        /// </summary>
        private void DoWriteCurrentHCM7thMovementDataToReport(SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_ApproachInformationT currentApproach, ref TSReportImage mReportImage, string laneDirStr, string appDirStr, string approachName, ref bool hasAnyMovementOccured, ref bool DoWriteCurrentApproachDataToReport_bAnyNotesApplicable)
        {
            DoRunReport_DoWriteCurrentHCM7thMovementDataToReport localDoRunReport_DoWriteCurrentHCM7thMovementDataToReport = DoWriteHCM7thMovementToReport;
            if (laneDirStr == "U")
                localDoRunReport_DoWriteCurrentHCM7thMovementDataToReport(currentApproach.movementU, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
            else if (laneDirStr == "L")
                localDoRunReport_DoWriteCurrentHCM7thMovementDataToReport(currentApproach.movementLeft, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
            else if (laneDirStr == "T")
                localDoRunReport_DoWriteCurrentHCM7thMovementDataToReport(currentApproach.movementThru, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
            else if (laneDirStr == "R")
                localDoRunReport_DoWriteCurrentHCM7thMovementDataToReport(currentApproach.movementRight, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
        }

        /// <summary>
        /// Formats a capacity cell. -2.0 gives "~" and sets the notes flag. -1.0 gives "-" with no
        /// platoon mark. 0.0 gives "0". A capacity below the flow rate gets a "~ " prefix. The
        /// value is rounded to a whole number, with halves rounded away from zero.
        /// </summary>
        private string DoGetCapacity_HCM7th(double inputCapacity, double inputFlowRate, bool isAllConflictingVolumeInPlatoon, ref bool GetCapacity_bAnyNotesApplicable)
        {
            string tempString = String.Empty;
            if (inputCapacity == -2.0)
            {
                GetCapacity_bAnyNotesApplicable = true;
                tempString = "~";
                return tempString;
            }

            if (inputCapacity == -1.0)
            {
                tempString = "-";
                return tempString;
            }
            else if (inputCapacity == 0.0)
            {
                tempString = "0";
            }
            else if (inputCapacity < inputFlowRate)
            {
                // For example, capacity 412.5 with flow rate 500 becomes "~ 413" and sets the
                // notes flag.
                tempString = "~ " + Convert.ToString(Math.Round(inputCapacity, 0, MidpointRounding.AwayFromZero));
                GetCapacity_bAnyNotesApplicable = true;
            }
            else
                tempString = Convert.ToString(Math.Round(inputCapacity, 0, MidpointRounding.AwayFromZero));

            // Every path that reaches this point has set a non-empty string. So a movement whose
            // conflicting volume is all in a platoon always gets a leading "*", giving for example
            // "*~ 413", and sets the notes flag.
            if (isAllConflictingVolumeInPlatoon == true && tempString != string.Empty)
            {
                tempString = "*" + tempString;
                GetCapacity_bAnyNotesApplicable = true;
            }
            return tempString;
        }

        /// <summary>
        /// Formats an approach's control delay. An approach with no movements gets the dash
        /// constant. -2.0 gives "~" and sets the notes flag. -1.0 gives an empty cell. Other values
        /// are rounded to two decimals with halves rounded away from zero.
        /// </summary>
        private string DoGetApproachControlDelay_HCM7th(double currentApproachControlDelay, ref bool GetApproachControlDelay_bAnyNotesApplicable, int numMovements)
        {
            string tempString = string.Empty;

            if (numMovements > 0)
            {
                if (currentApproachControlDelay == -2.0)
                {
                    tempString = "~";
                    GetApproachControlDelay_bAnyNotesApplicable = true;
                    return tempString;
                }

                if (currentApproachControlDelay == -1.0)
                {
                    tempString = string.Empty;
                    return tempString;
                }

                // Delays above 300 seconds get a "$ " prefix and set the notes flag. For example,
                // 312.456 prints as "$ 312.46", while exactly 300 prints without the prefix.
                if (currentApproachControlDelay > 300.0)
                {
                    tempString = "$ ";
                    GetApproachControlDelay_bAnyNotesApplicable = true;
                }
                tempString += Convert.ToString(Math.Round(currentApproachControlDelay, 2, MidpointRounding.AwayFromZero));
            }
            else
            {
                tempString = CommonConstants.SYMBOL_DASH;
            }

            return tempString;
        }

        /// <summary>
        /// Writes one column per movement or lane for the approach whose record name equals
        /// appDirStr. Each column has six rows: name, capacity, V/C ratio to three decimals, delay
        /// to one decimal, LOS and queue to one decimal. Major approaches get a column per existing
        /// movement. Minor approaches get a column per lane. If the name matches no approach,
        /// nothing is written.
        /// </summary>
        private void DoWriteLaneDataToReport(string appDirStr, ref TSReportImage mReportImage, HCM7thIntersectionInformationT currentIntersection, ref bool DoWriteLaneDataToReport_bAnyNotesApplicable)
        {
            int movementIndex = 0;
            var numMajorMovturn = 0;
            var movement = 0;
            bool isAllConflictingVolumeInPlatoon = false;
            double capacity = 0.0;
            double delay = 0.0;
            double VCRatio = 0.0;
            double queue = 0.0;
            string LOS = string.Empty;
            string LaneName = string.Empty;

            HCM7th_ApproachInformationT currentApproach = default(HCM7th_ApproachInformationT);
            HCM7th_MovementInformationT? currentMovement = null;

            double numerator_DoWriteLaneDataToReport = 0.0;
            double denominator_DoWriteLaneDataToReport = 0.0;

            isAllConflictingVolumeInPlatoon = false;

            if (appDirStr == string.Empty)
                return;

            // Major approaches are matched first. A name equal to a major record is never tried
            // against the minor records.
            if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName) || appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach2.recordName))
            {
                // doesMovementExist holds four flags per major approach, in the order U, left,
                // through, right. Major approach 1 uses entries 0 to 3 and major approach 2 uses
                // entries 4 to 7, hence the offset of 0 or 4.
                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName))
                {
                    currentApproach = currentIntersection.majorApproach1;
                    movementIndex = 0;
                }
                else
                {
                    currentApproach = currentIntersection.majorApproach2;
                    movementIndex = 4;
                }
                for (movement = 0; movement <= 3; movement++)
                {
                    if (currentIntersection.doesMovementExist[movementIndex + movement] == true)
                    {
                        currentMovement = null;
                        LOS = "-";
                        if (movement == 0)
                            currentMovement = currentApproach.movementU;
                        else if (movement == 1)
                            currentMovement = currentApproach.movementLeft;
                        else if (movement == 2)
                            currentMovement = currentApproach.movementThru;
                        else if (movement == 3)
                            currentMovement = currentApproach.movementRight;

                        if(currentMovement.HasValue)
                        {
                            // The computed actual capacity is used when it is positive. Otherwise
                            // the movement capacity is used, rounded to a whole number with halves
                            // rounded away from zero.
                            if (currentMovement.Value.actualCapacity > 0)
                                capacity = Math.Round(currentMovement.Value.actualCapacity, 0, MidpointRounding.AwayFromZero);
                            else
                                capacity = Math.Round(currentMovement.Value._movementCapacity, 0, MidpointRounding.AwayFromZero);

                            // When a U-turn exists but has no lanes of its own, the left-turn
                            // column reports the combined capacity of U and left. The U column
                            // itself is suppressed further down.
                            if (movement == 1 && (currentIntersection.doesMovementExist[movementIndex] == true) && currentApproach.movementU.numberOfLanes <= 0)
                            {
                                // If the U-turn has a positive actual capacity, the two actual
                                // capacities are simply added.
                                if (currentApproach.movementU.actualCapacity > 0)
                                    capacity = Math.Round(currentApproach.movementU.actualCapacity + currentApproach.movementLeft.actualCapacity, 0, MidpointRounding.AwayFromZero);
                                else
                                {
                                    // Otherwise the shared capacity is total flow divided by the
                                    // sum of each movement's flow over its capacity. For example,
                                    // U 50/500 and left 150/600 give 200 / (0.1 + 0.25) = 571.43,
                                    // which rounds to 571.
                                    numerator_DoWriteLaneDataToReport = currentApproach.movementU._flowRate + currentMovement.Value._flowRate;
                                    denominator_DoWriteLaneDataToReport = (currentApproach.movementU._flowRate / currentApproach.movementU._movementCapacity) + (currentMovement.Value._flowRate / currentMovement.Value._movementCapacity);
                                    capacity = Math.Round(numerator_DoWriteLaneDataToReport / denominator_DoWriteLaneDataToReport, 0, MidpointRounding.AwayFromZero);
                                }
                            }

                            isAllConflictingVolumeInPlatoon = currentMovement.Value.isAllConflictingVolumeInPlatoon;
                            delay = currentMovement.Value.delay_Movement;
                            VCRatio = currentMovement.Value.volumeToCapacityRatio;
                            LOS = currentMovement.Value.LOS_Movement.ToString();
                            queue = currentMovement.Value.QueueLength_Movement;
                        }
                        else
                            return;

                        // A U-turn column is written only when the U-turn has its own lanes.
                        // Otherwise its capacity is already folded into the left column. Left,
                        // through and right always get a column once they exist.
                        if (movement != 0 || currentMovement.Value.numberOfLanes > 0)
                        {
                            LaneName = DelphiFunctions.SbyteArrayToString(currentMovement.Value.recordName);

                            // Each column returns to the section's top row before starting, so all
                            // movement columns line up row for row.
                            mReportImage.ToSectionTopRow();
                            mReportImage.StartColumn();

                            mReportImage.AddRowString(LaneName);
                            // The movement's flow rate is passed so that the capacity helper can
                            // mark the cell. The platoon flag used is the one just read from this
                            // movement.
                            mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, capacity, currentMovement.Value._flowRate, isAllConflictingVolumeInPlatoon));
                            mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, VCRatio, 3));
                            mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delay, 1));
                            mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, LOS));
                            mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queue, 1));
                        }

                    }

                }

            }
            else if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName) || appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach2.recordName))
            {
                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName))
                    currentApproach = currentIntersection.minorApproach1;
                else
                    currentApproach = currentIntersection.minorApproach2;

                // Minor approaches report per lane rather than per movement. Zero lanes write no
                // columns.
                numMajorMovturn = currentApproach.numberOfLanes;
                for (movement = 0; movement <= (numMajorMovturn - 1); movement++)
                {
                    mReportImage.ToSectionTopRow();
                    mReportImage.StartColumn();

                    // Lane columns are named from appDirStr plus "Ln" and a 1-based lane number.
                    // For example, "X" gives "XLn1", "XLn2".
                    mReportImage.AddRowString(appDirStr + "Ln" + Convert.ToString(movement + 1));
                    capacity = Math.Round(currentApproach.actualCapacity_Lane[movement], 0, MidpointRounding.AwayFromZero);
                    delay = currentApproach.delayMinorApproach_Lane[movement];
                    VCRatio = currentApproach.volumeToCapacityRatio[movement];
                    // The lane LOS is stored as a numeric code and is converted to a single
                    // character through a char cast.
                    LOS = ((char)currentApproach.levelOfService_lane[movement]).ToString();
                    queue = currentApproach.queueLength_Lane[movement];

                    // Minor lanes pass a flow of 0.0. Their platoon flag is still the false it was
                    // initialised to, because only the major branch ever reads it from a movement.
                    mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, capacity, 0.0, isAllConflictingVolumeInPlatoon));
                    mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, VCRatio, 3));
                    mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delay, 1));
                    mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, LOS));
                    mReportImage.AddRowString(HCM7th_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queue, 1));
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the two-way-stop analysis ran. Otherwise it returns a
        /// message saying why it could not. Non-unsignalized nodes and all-way-stop nodes are
        /// rejected before anything runs. On the remaining path the ref struct is filled and the
        /// external analysis is run, so its results are in place for the readers below.
        /// </summary>
        private string DoHCM7thIsCurrentNodeTwoWayCompliant(CoreIntersection currentNode, ref HCM7th_InStructPtrTWSC DoHCM7thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC)
        {
            int numMajorMovement = 0;
            string missingInfomationNote = string.Empty;

            if (currentNode is CoreUnsig == false)
            {
                missingInfomationNote = "Two Way Analysis cannot be performed on Signalized Intersection.";
            }
            else
            {
                if (HCM7th_AWSCSupport.IsCurrentIntersectionAllWayStop(currentNode) == true)
                {
                    missingInfomationNote = "Two Way Analysis cannot be performed on an All Way Stop Intersection.";
                }
                else
                {
                    // InitializeIntersectionData fills the ref struct and returns the number of
                    // major movements. Zero means there is nothing to analyse, and the analysis
                    // call is skipped.
                    numMajorMovement = HCM7th_TWSCSupport.InitializeIntersectionData(currentNode, ref DoHCM7thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC);
                    if (numMajorMovement > 0)
                    {
                        // A return of 1 from the analysis call means failure. The text stored in
                        // the struct's errorMessage then becomes the note. Any other return leaves
                        // the note empty.
                        if (HCM7th_TWSCSupport.CallTwoWayStopDLL(currentNode, ref DoHCM7thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC, numMajorMovement) == 1)
                            missingInfomationNote = DelphiFunctions.SbyteArrayToString(DoHCM7thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC.Value.errorMessage);
                    }
                    else
                        missingInfomationNote = "No input data to perform Two Way Analysis";
                }
            }
            return missingInfomationNote;
        }

        /// <summary>
        /// Returns the intersection control delay only for column 0, so it appears once per report
        /// row. Other columns are blank. -1.0 prints as "-". Other values are rounded to one
        /// decimal with halves rounded away from zero.
        /// </summary>
        private string DoHCM7thGetIntersectionDelay(int col, ref HCM7th_InStructPtrTWSC DoHCM7thGetIntersectionDelay_hcmInPtrTWSC)
        {
            string tempString = string.Empty;

            if (col == 0)
            {
                if (DoHCM7thGetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection == -1.0)
                    tempString = "-";
                else
                    tempString = Convert.ToString(Math.Round(DoHCM7thGetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection, 1, MidpointRounding.AwayFromZero));
            }
            else
                tempString = string.Empty;

            return tempString;

        }

        /// <summary>
        /// Prints the approach's median storage vehicle count only in its prime-direction column.
        /// Other directions show "-". The approach struct is found by approach id in the analysed
        /// struct. If no struct matches, the lookup returns default values, so the count printed is
        /// zero.
        /// </summary>
        private string DoGetMedianNumberOfVehiclesInStorage(SynchroStudioCore.Common.SupportClasses.DirectionEnum dir, CoreApproach DoHCM7thGetMedianNumberOfVehiclesInStorage_apprch, ref HCM7th_InStructPtrTWSC DoHCM7thGetMedianNumberOfVehiclesInStorage_hcmInPtrTWSC)
        {
            string tempString = string.Empty;
            HCM7th_ApproachInformationT plotApproach = default(HCM7th_ApproachInformationT);
            DoRunReport_DoHCM7thGetCurrentApproach doHCM7thGetCurrentApproach = DoHCM7thGetCurrentApproach;

            tempString = "-";

            plotApproach = doHCM7thGetCurrentApproach(ref DoHCM7thGetMedianNumberOfVehiclesInStorage_hcmInPtrTWSC, DoHCM7thGetMedianNumberOfVehiclesInStorage_apprch.mApproachId);

            if (dir == DoHCM7thGetMedianNumberOfVehiclesInStorage_apprch.FindPrimeDirection())
            {
                tempString = Convert.ToString(plotApproach.numberOfVehiclesInMedianStorage);
            }

            return tempString;
        }

        /// <summary>
        /// Finds the analysed approach struct for an approach id from 1 to 9. The id selects an
        /// entry in APPROACH_WORLD_POINT_LABELS, which is then compared with the names of major 1,
        /// major 2, minor 1 and minor 2, in that order. The first match wins. If there is no match,
        /// a null struct, or an id outside 1 to 9, an all-default struct is returned.
        /// </summary>
        private HCM7th_ApproachInformationT DoHCM7thGetCurrentApproach(ref HCM7th_InStructPtrTWSC DoHCM7thGetCurrentApproach_hcmInPtrTWSC, int appID)
        {
            HCM7th_ApproachInformationT plotApproach = default(HCM7th_ApproachInformationT);
            int nApp = 0;
            string appLabel = string.Empty;

            for (nApp = 1; nApp <= 9; nApp++)
            {
                // The label table is indexed on every one of the nine passes, even though only the
                // pass with nApp equal to appID is compared. It therefore needs at least nine
                // entries.
                appLabel = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[nApp - 1];
                if (DoHCM7thGetCurrentApproach_hcmInPtrTWSC != null && appID == nApp)
                {
                    if (DelphiFunctions.SbyteArrayToString(DoHCM7thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName) == appLabel)
                    {
                        plotApproach = DoHCM7thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1;
                        return plotApproach;
                    }
                    else if (DelphiFunctions.SbyteArrayToString(DoHCM7thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName) == appLabel)
                    {
                        plotApproach = DoHCM7thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2;
                        return plotApproach;
                    }
                    else if (DelphiFunctions.SbyteArrayToString(DoHCM7thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName) == appLabel)
                    {
                        plotApproach = DoHCM7thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1;
                        return plotApproach;
                    }
                    else if (DelphiFunctions.SbyteArrayToString(DoHCM7thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName) == appLabel)
                    {
                        plotApproach = DoHCM7thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2;
                        return plotApproach;
                    }
                }
            }
            return plotApproach;
        }


        /// <summary>
        /// Describes right-turn channelization, but only for the rightmost-direction column of
        /// approach d when a lane group exists. Any other column, or a code outside 0 to 4, prints
        /// "-".
        /// </summary>
        private string DoGetRightChannelization(CoreIntersection DoGetRightChannelization_node, CoreApproach currentApproach, SynLaneGroup DoGetRightChannelization_lngrp, int DoGetRightChannelization_d, SynchroStudioCore.Common.SupportClasses.DirectionEnum dir)
        {
            string tempString = string.Empty;
            CoreNode DoGetRightChannelization_aNode = null;
            var rightChannelType_DoGetRightChannelization = 0;

            tempString = "-";
            DoGetRightChannelization_aNode = DoGetRightChannelization_node;
            if (DoGetRightChannelization_lngrp != null && (DoGetRightChannelization_aNode.mApproachs[DoGetRightChannelization_d].FindRightestDirection() == dir))
            {
                // On an unsignalized node of the circle controller type, currentApproach's channel
                // code above RT_CHANNELIZED_FREE is reported as "Free". This takes precedence over
                // the code-by-code mapping, which reads approach d's own code instead.
                if (DoGetRightChannelization_aNode is CoreUnsig && (DoGetRightChannelization_aNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE) && (currentApproach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE)))
                    tempString = "Free";
                else
                {
                    rightChannelType_DoGetRightChannelization = DoGetRightChannelization_aNode.mApproachs[DoGetRightChannelization_d].mRightChannelType;
                    if (rightChannelType_DoGetRightChannelization == 0)
                        tempString = "None";
                    else if (rightChannelType_DoGetRightChannelization == 1)
                        tempString = "Yield";
                    else if (rightChannelType_DoGetRightChannelization == 2)
                        tempString = "Free";
                    else if (rightChannelType_DoGetRightChannelization == 3)
                        tempString = "Stop";
                    else if (rightChannelType_DoGetRightChannelization == 4)
                        tempString = "Signal";
                }
            }
            return tempString;
        }

        /// <summary>
        /// Prints the lane group's future adjusted flow rate rounded to a whole number, with halves
        /// rounded away from zero. With no lane group the cell is "-".
        /// </summary>
        private string DoGetLaneGroupFlowRate(SynLaneGroup currentLaneGroup)
        {
            string tempString = String.Empty;
            tempString = "-";

            if (currentLaneGroup != null)
            {
                tempString = Convert.ToString(Math.Round(System.Convert.ToDouble(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(currentLaneGroup)), MidpointRounding.AwayFromZero));
            }
            return tempString;
        }

        /// <summary>
        /// The approach grade is shown only in the column for the approach's prime direction. Every
        /// other direction column gets "-".
        /// </summary>
        private string DoGetGrade(SynchroStudioCore.Common.SupportClasses.DirectionEnum dir, CoreApproach currentApproach)
        {
            string tempString = string.Empty;
            tempString = "-";

            if (dir == currentApproach.FindPrimeDirection())
            {
                tempString = Convert.ToString(currentApproach.mGrade);
            }

            return tempString;
        }

        /// <summary>
        /// The heavy-vehicle value of the lane group's scenario is printed as stored. With no lane
        /// group the cell is "-".
        /// </summary>
        private string DoGetHVs(SynLaneGroup currentLaneGroup)
        {
            string tempString = String.Empty;
            tempString = "-";
            if (currentLaneGroup != null)
            {
                tempString = Convert.ToString(currentLaneGroup.laneGroupScenario.mHeavyVehicles);
            }

            return tempString;
        }

        /// <summary>
        /// The lane group scenario's peak hour factor is printed as stored, with no rounding. With
        /// no lane group the cell is "-".
        /// </summary>
        private string DoGetPHF_HCM7th(SynLaneGroup currentLaneGroup)
        {
            string tempString = String.Empty;

            tempString = "-";
            if (currentLaneGroup != null)
            {
                tempString = Convert.ToString(currentLaneGroup.laneGroupScenario.mPeakHourFactor);
            }

            return tempString;
        }
    }
}
