/*
 * Builds the HCM unsignalized intersection capacity report for one node in FReportImage and
 * renders it through FPrintContext. The HCM calculation runs on the node first. The node's
 * unsignalized type then picks the layout: a short message for configurations the analysis
 * rejects, a movement section plus a per-lane section for all-way and two-way stops, a shorter
 * form of those for sk2WayStop, or one movement section for channelized rights. Each section
 * writes its row labels as a first column, then adds value columns whose rows must line up with
 * those labels, padding absent values with SkipRows or empty strings. Notes, footnotes and
 * rendering finish every layout.
 */
#region

using System;
using System.Web;

using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.ExceptionHandling;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Helpers;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models;

using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;

using SynchroStudioCore.Utility.Helpers.Print;
using SynchroStudioCore.Common.SupportClasses;

#endregion

namespace SynchroStudio.Synchro
{

    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        #region Reports

        /// <summary>
        /// Uses writer-level state (FReportImage, FPrintContext, FFootNotes, FReportWriterNet and
        /// the project's override flag), so the image is cleared before any row is added. The
        /// caller only has to supply the node.
        /// </summary>
        internal void DoUnsignalizedHCMReport(CoreIntersection intx)
        {
            var unsigned = default(CoreUnsig);
            int i = 0;

            // Any node that is not a CoreUnsig returns at once, so nothing is cleared, titled or
            // rendered for it.
            if (!(intx is CoreUnsig))
            {
                return;
            }

            // The secondary title takes its name from this.oCNode, not from intx, so the writer's
            // current node and the argument are expected to be the same intersection.
            FPrintContext.SetTitle2(this.oCNode.GetIntNameEx(true));
            unsigned = (CoreUnsig)intx;
            // The HCM calculation runs on the node before any of its UNS fields, delays or volumes
            // are read into rows below.
            SynUnsignalCalcHelper.PerformHCMCalc(unsigned);
            FReportImage.clear();
            FPrintContext.SetTitle("HCM Unsignalized Intersection Capacity Analysis");
            FReportImage.title = " ";
           
            // The flag is cleared here and read only after every row has been written. When it is
            // set at that point, the report gains the "User Entered Value" note.
            SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
            // Each case builds a complete body for one unsignalized type. A type with no case adds
            // no body rows but still goes through the notes and render steps after the switch.
            switch (unsigned.UNS_IntType)
            {
                case eUnsigType.TooManyLanesPerLeg:
                    // The three rejection cases set the first section top row to -1 and write only
                    // explanatory text lines, with no movement or lane columns.
                    FReportImage.mSectionTopRows[0] = -1;
                    FReportImage.AddRowString("Intersection has too many lanes per leg.");
                    FReportImage.AddRowString("HCM All-Way analysis is limited to two lanes per leg.");
                    FReportImage.AddRowString("Channelized right turn lanes are not counted.");
                    break;
                case eUnsigType.TooManyLegs:
                    FReportImage.mSectionTopRows[0] = -1;
                    FReportImage.AddRowString("Intersection has too many legs for HCM analysis.");
                    break;
                case eUnsigType.NotSupported:
                    FReportImage.mSectionTopRows[0] = -1;
                    FReportImage.AddRowString("Intersection Sign configuration not allowed in HCM analysis.");
                    break;
                case eUnsigType.AllWayStop:
                case eUnsigType.TwoWayStop:
                    // This label column has 26 rows. Each movement column in the loop below writes
                    // or skips exactly 26 rows, so any new label needs a matching value or
                    // SkipRows in every branch of that loop.
                    FReportImage.AddRowString("Movement");
                    FReportImage.bDoColumnPic = true;
                    // The index of the next row, the "Lanes" row, is stored before it is added.
                    // With bDoColumnPic set, this marks which row carries the lane configuration.
                    FReportImage.laneConfigRow = FReportImage.UsedRows();
                    FReportImage.AddRowString("Lanes");
                    FReportImage.AddRowString("Traffic Volume (veh/h)");
                    FReportImage.AddRowString("Future Volume (Veh/h)");
                    FReportImage.AddRowString("Sign Control");
                    FReportImage.AddRowString("Grade");
                    FReportImage.AddRowString("Peak Hour Factor");
                    FReportImage.AddRowString("Hourly flow rate (vph)");
                    FReportImage.AddRowString("Pedestrians");
                    if (FReportWriterNet.mIsMetric)
                    {
                        FReportImage.AddRowString("Lane Width (m)");
                        FReportImage.AddRowString("Walking Speed (m/s)");
                    }
                    else
                    {
                        FReportImage.AddRowString("Lane Width (ft)");
                        FReportImage.AddRowString("Walking Speed (ft/s)");
                    }
                    FReportImage.AddRowString("Percent Blockage");
                    FReportImage.AddRowString("Right turn flare (veh)");
                    FReportImage.AddRowString("Median type");
                    FReportImage.AddRowString("Median storage veh)");
                    if (FReportWriterNet.mIsMetric)
                    {
                        FReportImage.AddRowString("Upstream signal (m)");
                    }
                    else
                    {
                        FReportImage.AddRowString("Upstream signal (ft)");
                    }
                    FReportImage.AddRowString("pX, platoon unblocked");
                    FReportImage.AddRowString("vC, conflicting volume");
                    FReportImage.AddRowString("vC1, stage 1 conf vol");
                    FReportImage.AddRowString("vC2, stage 2 conf vol");
                    FReportImage.AddRowString("vCu, unblocked vol");
                    FReportImage.AddRowString("tC, single (s)");
                    FReportImage.AddRowString("tC, 2 stage (s)");
                    FReportImage.AddRowString("tF (s)");
                    FReportImage.AddRowString("p0 queue free %");
                    FReportImage.AddRowString("cM capacity (veh/h)");
                    FReportImage.SetSectionBottom();
                    FReportImage.FinishFirstColumn();
                    // Sets up the report columns for the capacity report with the ID option. It is
                    // called before the loop that reads the column count and each column's
                    // approach id and direction.
                    DoReportSetupColumns(TReportType.Capacity, (new SetOf<TReportOptionsEnum>(TReportOptionsEnum.ID)), unsigned);
                    i = 0;
                    // Walks every report column. Each column starts at the section's first row, so
                    // its values land beside the labels written above.
                    while (i <= FReportImage.mReportImageColNum - 1)
                    {
                        FReportImage.StartColumn();
                        FReportImage.SetCurFirstRow();
                        int approachId = FReportImage.mReportColumnAppId[i];
                        DirectionEnum direction = FReportImage.mReportColumnDir[i];
                        // A column whose approach and direction have no lane group gets only its
                        // movement name, and its remaining rows stay empty.
                        SynLaneGroup laneGroup = (SynLaneGroup)unsigned.GetLG(approachId, direction);
                        FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));
                        if (laneGroup != null)
                        {
                            SynApproach coreApproach = laneGroup.SLaneGroupSApproach();
                            // Lane counts get a marker on each side whose neighbouring lane group
                            // is set as shared. For example, two lanes with only the sharedDir2
                            // group shared show "<2", and with both shared they show "<2>".
                            string txtLanes = GrapHelpUnitUnit.dStr((int)laneGroup.mLaneGroupLanesNumber);
                            DirectionEnum sharedDir1 = default(DirectionEnum);
                            DirectionEnum sharedDir2 = default(DirectionEnum);
                            coreApproach.GetShareDirections(direction, ref sharedDir1, ref sharedDir2);
                            if (sharedDir2 != DirectionEnum.NR && coreApproach.lngrps[(int)sharedDir2].mIsSharedBySettings)
                            {
                                txtLanes = "<" + txtLanes;
                            }

                            if (sharedDir1 != DirectionEnum.NR && coreApproach.lngrps[(int)sharedDir1].mIsSharedBySettings)
                            {
                                txtLanes = $"{txtLanes}>";
                            }

                            FReportImage.AddRowString(txtLanes);
                            FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                            FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);
                            // Sign control and grade describe the whole approach, so they are
                            // printed only in the approach's prime direction column. Other columns
                            // get an empty string to keep the rows aligned.
                            if (direction == coreApproach.FindPrimeDirection())
                            {
                                FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int) coreApproach.approachScenario.mApproachUnsigType]);
                            }
                            else
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (coreApproach.FindPrimeDirection() == direction)
                            {
                                FReportImage.AddRowString(GrapHelpUnitUnit.dStr(coreApproach.mGrade) + "%");
                            }
                            else
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            // The peak hour factor is passed as an integer with two decimals,
                            // while the hourly flow rate is rounded half away from zero to a whole
                            // number.
                            FReportImage.AddRowInteger(laneGroup.GetPeakHourFactor(), 2);
                            FReportImage.AddRowInteger((int)Math.Round(laneGroup.UNSHourlyFlowRate, MidpointRounding.AwayFromZero), 0);
                            // The four pedestrian rows (rate, lane width, walking speed, blockage)
                            // are filled only in the prime direction column and only when the
                            // pedestrian rate is positive. Otherwise all four are skipped
                            // together.
                            if (coreApproach.FindPrimeDirection() == direction && coreApproach.UNSPedRate > 0)
                            {
                                FReportImage.AddRowInteger(Convert.ToInt32(coreApproach.UNSPedRate), 0);
                                // Width and walking speed are multiplied by ten and rounded away
                                // from zero before being passed with one decimal place. For
                                // example, 3.65 becomes 36.5 and then 37.
                                FReportImage.AddRowInteger((int)Math.Round(coreApproach.UNSPedWidth*10.0, MidpointRounding.AwayFromZero), 1);
                                FReportImage.AddRowInteger((int)Math.Round(this.FReportWriterNet.networkScenario.mPedSpeed*10.0, MidpointRounding.AwayFromZero), 1);
                                // Blockage is multiplied by 100 and rounded to a whole number. A
                                // fraction of 0.043 becomes 4.
                                FReportImage.AddRowInteger((int)Math.Round(coreApproach.UNSPedBlockage*100.0, MidpointRounding.AwayFromZero), 0);
                            }
                            else
                            {
                                FReportImage.SkipRows(4);
                            }

                            // The right turn flare count appears only for directions from SE
                            // onward in the enum order, and only when the approach's flare is
                            // positive.
                            if (direction >= DirectionEnum.SE && coreApproach.UNSFlaredRight > 0)
                            {
                                FReportImage.AddRowInteger(Convert.ToInt32(coreApproach.UNSFlaredRight), 0);
                            }
                            else
                            {
                                FReportImage.SkipRows(1);
                            }

                            // Median type and storage fill two rows, only for the prime direction
                            // of an approach whose type is AllWayStop. Every other column skips
                            // both rows.
                            if (coreApproach.approachScenario.mApproachUnsigType == eUnsigType.AllWayStop && (coreApproach.FindPrimeDirection() == direction))
                            {
                                // A positive TWLTL value wins over the median width. It prints
                                // "TWLTL" with a storage of 2.
                                if (coreApproach.TWLTL > 0) //TWLTL 
                                {
                                    FReportImage.AddRowString("TWLTL");
                                    FReportImage.AddRowString("2");
                                }
                                else if (GrapHelpUnitUnit.OverridableToInt(coreApproach.FMedianWidth) >= FReportWriterNet.mVehLength)
                                {
                                    FReportImage.AddRowString("Raised");
                                    // Storage uses integer division of median width by vehicle
                                    // length. A width of 40 and a length of 25 give 1, and a width
                                    // below the length falls to "None" instead.
                                    FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(coreApproach.FMedianWidth) / FReportWriterNet.mVehLength, 0);
                                }
                                else
                                {
                                    FReportImage.AddRowString("None");
                                    FReportImage.AddRowString(string.Empty);
                                }
                            }
                            else
                            {
                                FReportImage.SkipRows(2);
                            }

                            // The upstream signal distance is shown under the same AllWayStop and
                            // prime direction test, and only when the distance is positive. It is
                            // rounded to a whole number.
                            if (coreApproach.approachScenario.mApproachUnsigType == eUnsigType.AllWayStop && coreApproach.FindPrimeDirection() == direction && coreApproach.UNS_Dist > 0.0)
                            {
                                FReportImage.AddRowInteger((int)Math.Round(coreApproach.UNS_Dist, MidpointRounding.AwayFromZero), 0);
                            }
                            else
                            {
                                FReportImage.SkipRows(1);
                            }

                            // The platoon unblocked factor is printed only when it is below 1.0. A
                            // value of 1.0 or more leaves the row blank.
                            if (laneGroup.UNS_px[0] < 1.0)
                            {
                                FReportImage.AddRowFloat(laneGroup.UNS_px[0], 2);
                            }
                            else
                            {
                                FReportImage.SkipRows(1);
                            }

                            int movNumber = laneGroup.UNSMovementNumber;
                            // Movement numbers 2, 3, 5 and 6 skip all nine conflict and gap rows,
                            // from vC to cM. Every other movement number fills those nine rows, so
                            // both branches cover the same count.
                            switch (movNumber)
                            {
                                case 2:
                                case 3:
                                case 5:
                                case 6:
                                    FReportImage.SkipRows(9);
                                    break;
                                default:
                                    FReportImage.AddRowInteger((int)Math.Round(laneGroup.UNS_Vc[0], MidpointRounding.AwayFromZero), 0);
                                    // The stage 1 and stage 2 conflicting volumes come from
                                    // indexes 1 and 2 of UNS_Vc and appear only for two-stage
                                    // movements. Single-stage movements skip both rows.
                                    if (laneGroup.UNSTwoStage == true)
                                    {
                                        FReportImage.AddRowInteger((int)Math.Round(laneGroup.UNS_Vc[1], MidpointRounding.AwayFromZero), 0);
                                        FReportImage.AddRowInteger((int)Math.Round(laneGroup.UNS_Vc[2], MidpointRounding.AwayFromZero), 0);
                                    }
                                    else
                                    {
                                        FReportImage.SkipRows(2);
                                    }

                                    FReportImage.AddRowInteger((int)Math.Round(laneGroup.UNS_Vcu[0], MidpointRounding.AwayFromZero), 0);
                                    // The critical gap and follow-up time go through
                                    // OverridableToString with the project model, which formats
                                    // them to one decimal. They are written between the unblocked
                                    // volume and p0 so the tC, two-stage tC and tF rows stay in
                                    // label order.
                                    FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, laneGroup.laneGroupScenario.FTC, 1));
                                    if (laneGroup.UNSTwoStage == true)
                                    {
                                        // The two-stage critical gap is multiplied by ten and
                                        // rounded before being passed with one decimal. For
                                        // example, 6.45 becomes 64.5 and then 65.
                                        FReportImage.AddRowInteger((int)Math.Round(laneGroup.UNS_tC[1]*10.0, MidpointRounding.AwayFromZero), 1);
                                    }
                                    else
                                    {
                                        FReportImage.SkipRows(1);
                                    }

                                    FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, laneGroup.laneGroupScenario.FTF, 1));
                                    // The queue-free share is stored as a fraction, so it is
                                    // multiplied by 100 and printed with no decimals. For example,
                                    // 0.87 shows as 87.
                                    FReportImage.AddRowFloatErr(laneGroup.UNS_p0*100.0, 0);
                                    FReportImage.AddRowFloatErr(laneGroup.UNS_cM, 0);
                                    break;
                            }
                        }
                        i++;
                    }

                    // The cursor moves below the movement section before the per-lane section
                    // starts, so the two label columns do not overlap.
                    FReportImage.ToSectionBottomRow();
                    FReportImage.StartNewSection();
                    // This per-lane section has 11 label rows, and every lane column below writes
                    // or skips exactly 11.
                    FReportImage.AddRowString("Direction, Lane #");
                    FReportImage.AddRowString("Volume Total");
                    FReportImage.AddRowString("Volume Left");
                    FReportImage.AddRowString("Volume Right");
                    FReportImage.AddRowString("cSH");
                    FReportImage.AddRowString("Volume to Capacity");
                    if (FReportWriterNet.mIsMetric)
                    {
                        FReportImage.AddRowString("Queue Length 95th (m)");
                    }
                    else
                    {
                        FReportImage.AddRowString("Queue Length 95th (ft)");
                    }

                    FReportImage.AddRowString("Control Delay (s/veh)");
                    FReportImage.AddRowString("Lane LOS");
                    FReportImage.AddRowString("Approach Delay (s/veh)");
                    FReportImage.AddRowString("Approach LOS");
                    FReportImage.SetSectionBottom();
                    FReportImage.FinishFirstColumn();
                    // Columns are ordered by report column position 1 to 9, mapped to approach
                    // ids. Approaches that are missing or have no lanes add no columns.
                    for (i = 1; i <= 9; i++)
                    {
                        int approachId = GrapHelpUnitUnit.ReportColumnApproachId(i);
                        SynApproach coreApproach = (SynApproach)unsigned.GetApproach(approachId);
                        if (coreApproach != null && coreApproach.ApproachLanesNumber() != 0)
                        {
                            int j = 0;
                            // One column is added per lane up to UNS_totLanes, and each column
                            // starts at the section's top row.
                            while (j <= coreApproach.UNS_totLanes - 1)
                            {
                                FReportImage.StartColumn();
                                FReportImage.ToSectionTopRow();
                                // The column header joins the approach's label and a one-based
                                // lane number. For example, lane index 0 of approach id 1 takes
                                // the first label followed by " 1".
                                string txtLanes = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1] + " " + GrapHelpUnitUnit.dStr(j + 1);
                                FReportImage.AddRowString(txtLanes);
                                FReportImage.AddRowInteger((int)Math.Round(coreApproach.mUnsigLaneVolume[j], MidpointRounding.AwayFromZero), 0);
                                FReportImage.AddRowInteger((int)Math.Round(coreApproach.UNSLaneVolumeLeft[j], MidpointRounding.AwayFromZero), 0);
                                FReportImage.AddRowInteger((int)Math.Round(coreApproach.UNSLaneVolumeRight[j], MidpointRounding.AwayFromZero), 0);
                                FReportImage.AddRowInteger((int)Math.Round(coreApproach.UNS_cSH[j], MidpointRounding.AwayFromZero), 0);
                                // A v/c ratio that is positive but below 0.01 would round to zero,
                                // so it shows "0.00*" and registers the tfVMin footnote. A ratio
                                // of exactly zero prints normally.
                                if (coreApproach.UNS_Vc[j] > 0.0 && coreApproach.UNS_Vc[j] < 0.01)
                                {
                                    FReportImage.AddRowString("0.00*");
                                    FFootNotes.Include(TFootNotesEnum.tfVMin);
                                }
                                else
                                {
                                    FReportImage.AddRowFloatErr(coreApproach.UNS_Vc[j], 2);
                                }

                                // When v/c exceeds 3.0, the 95th percentile queue is shown as
                                // "Err" instead of a length.
                                if (coreApproach.UNS_Vc[j] > 3.0)
                                {
                                    FReportImage.AddRowString("Err");
                                }
                                else if (FReportWriterNet.mIsMetric)
                                {
                                    // The queue is in vehicles and is multiplied by the vehicle
                                    // length. The metric branch also divides by ten and keeps one
                                    // decimal. For example, a queue of 1.6 with length 75 gives
                                    // 12.0 here and 120 in the imperial branch.
                                    FReportImage.AddRowFloatErr((double)coreApproach.UNS_Queue[j] * (double)FReportWriterNet.mVehLength / 10.0, 1);
                                }
                                else
                                {
                                    FReportImage.AddRowFloatErr((double)coreApproach.UNS_Queue[j] * (double)FReportWriterNet.mVehLength, 0);
                                }

                                FReportImage.AddRowFloatErr(coreApproach.mUnsigLaneDelay[j], 1);
                                // Lane LOS is left blank only for all-way stop lanes with no
                                // left-turn volume. It is always shown for the other types.
                                if (coreApproach.approachScenario.mApproachUnsigType != eUnsigType.AllWayStop || coreApproach.UNSLaneVolumeLeft[j] > 0.0)
                                {
                                    FReportImage.AddRowString(SynConstants.DoHCMUnsLos(coreApproach.mUnsigLaneDelay[j]));
                                }
                                else
                                {
                                    FReportImage.AddRowString(string.Empty);
                                }

                                // Approach delay and LOS belong to the approach, so only its first
                                // lane column prints them. Later lanes skip the two rows. For an
                                // all-way stop, the approach LOS is blank.
                                if (j == 0)
                                {
                                    FReportImage.AddRowFloatErr(coreApproach.mUnsigApproachDelay, 1);
                                    if (coreApproach.approachScenario.mApproachUnsigType != eUnsigType.AllWayStop)
                                    {
                                        FReportImage.AddRowString(SynConstants.DoHCMUnsLos(coreApproach.mUnsigApproachDelay));
                                    }
                                    else
                                    {
                                        FReportImage.AddRowString(string.Empty);
                                    }
                                }
                                else
                                {
                                    FReportImage.SkipRows(2);
                                }

                                j++;
                            }
                        }
                    }

                    // After the last section, the current row takes line format 6 before the
                    // summary text is added.
                    FReportImage.AddCurRowFormat((TLineFormat)6);
                    FReportImage.AddRowString("Intersection Summary");
                    // Average delay is the node-level delay formatted to one decimal.
                    FReportImage.AddRowString(string.Concat("Average Delay \t\u0006\u0006\u0006", GrapHelpUnitUnit.FormatFloatE(unsigned.mNodeDelay, 1)));
                    // The ICU calculation runs just before ICUTotal is read. ICUTotal is a
                    // fraction, so it is multiplied by 100 for the percentage, and ICULos maps the
                    // same fraction to a level of service.
                    SynNodeSModel.PerformICUCalc(unsigned);
                    FReportImage.AddRowString(string.Concat(
                        "Intersection Capacity Utilization \t\u0006\u0006\u0006", 
                        GrapHelpUnitUnit.FormatFloatE(unsigned.ICUTotal * 100.0, 1), 
                        "%\tICU Level of Service \u0006\u0006\u0006\u0006\u0006", 
                        SynNodeSModel.ICULos(unsigned.ICUTotal)));
                    FReportImage.AddRowString(string.Concat("Analysis Period (min)\t\t\t\u0006", GrapHelpUnitUnit.dStr(this.FReportWriterNet.networkScenario.mAnalysisPeriodMins)));
                    break;
                // This layout has a seven-row movement section with sign control before the
                // volumes, and none of the gap, pedestrian or median rows.
                case eUnsigType.sk2WayStop:
                    FReportImage.AddRowString("Movement");
                    FReportImage.bDoColumnPic = true;
                    FReportImage.laneConfigRow = FReportImage.UsedRows();
                    FReportImage.AddRowString("Lanes");
                    FReportImage.AddRowString("Sign Control");
                    FReportImage.AddRowString("Traffic Volume (vph)");
                    FReportImage.AddRowString("Future Volume (vph)");
                    FReportImage.AddRowString("Peak Hour Factor");
                    FReportImage.AddRowString("Hourly flow rate (vph)");
                    FReportImage.SetSectionBottom();
                    FReportImage.FinishFirstColumn();
                    DoReportSetupColumns(TReportType.Capacity, (new SetOf<TReportOptionsEnum>(TReportOptionsEnum.ID)), unsigned);
                    // The counter is reset to zero because the same variable is reused for each
                    // column loop in this method.
                    i = 0;
                    while (i <= FReportImage.mReportImageColNum - 1)
                    {
                        FReportImage.StartColumn();
                        FReportImage.SetCurFirstRow();
                        int approachId = FReportImage.mReportColumnAppId[i];
                        DirectionEnum direction = FReportImage.mReportColumnDir[i];
                        SynLaneGroup laneGroup = (SynLaneGroup)unsigned.GetLG(approachId, direction);
                        FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));
                        if (laneGroup != null)
                        {
                            SynApproach coreApproach = laneGroup.SLaneGroupSApproach();
                            string txtLanes = GrapHelpUnitUnit.dStr((int)laneGroup.mLaneGroupLanesNumber);
                            DirectionEnum sharedDir1 = default(DirectionEnum);
                            DirectionEnum sharedDir2 = default(DirectionEnum);
                            coreApproach.GetShareDirections(direction, ref sharedDir1, ref sharedDir2);
                            // Lane markers follow the same rule as the two-way layout, except that
                            // the shared directions are compared with 0 here.
                            if (sharedDir2 != 0 && coreApproach.lngrps[(int)sharedDir2].mIsSharedBySettings)
                            {
                                txtLanes = "<" + txtLanes;
                            }
                            if (sharedDir1 != 0 && coreApproach.lngrps[(int)sharedDir1].mIsSharedBySettings)
                            {
                                txtLanes += ">";
                            }
                            FReportImage.AddRowString(txtLanes);
                            if (direction == coreApproach.FindPrimeDirection())
                            {
                                FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)coreApproach.approachScenario.mApproachUnsigType]);
                            }
                            else
                            {
                                FReportImage.AddRowString(string.Empty);
                            }
                            FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                            FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);
                            FReportImage.AddRowInteger(laneGroup.GetPeakHourFactor(), 2);
                            FReportImage.AddRowInteger((int)Math.Round(laneGroup.UNSHourlyFlowRate, MidpointRounding.AwayFromZero), 0);
                        }
                        i++;
                    }
                    FReportImage.ToSectionBottomRow();
                    FReportImage.StartNewSection();
                    FReportImage.AddRowString("Direction, Lane #");
                    FReportImage.AddRowString("Volume Total (vph)");
                    FReportImage.AddRowString("Volume Left (vph)");
                    FReportImage.AddRowString("Volume Right (vph)");
                    FReportImage.AddRowString("Hadj (s)");
                    FReportImage.AddRowString("Departure Headway (s)");
                    FReportImage.AddRowString("Degree Utilization, x");
                    FReportImage.AddRowString("Capacity (veh/h)");
                    FReportImage.AddRowString("Control Delay (s/veh)");
                    FReportImage.AddRowString("Approach Delay (s/veh)");
                    FReportImage.AddRowString("Approach LOS");
                    FReportImage.SetSectionBottom();
                    FReportImage.FinishFirstColumn();
                    // The lane section repeats the approach ordering from report positions 1 to 9.
                    for (i = 1; i <= 9; i++)
                    {
                        int approachId = GrapHelpUnitUnit.ReportColumnApproachId(i);
                        SynApproach coreApproach = (SynApproach)unsigned.GetApproach(approachId);
                        if (coreApproach != null && coreApproach.ApproachLanesNumber() != 0)
                        {
                            // At most four lane columns are produced per approach. The loop stops
                            // early when the approach has fewer lanes, so an approach with two
                            // lanes yields columns 1 and 2.
                            for (int j = 0; j <= 3; j++)
                            {
                                if (j >= coreApproach.ApproachLanesNumber())
                                {
                                    break;
                                }
                                FReportImage.StartColumn();
                                FReportImage.ToSectionTopRow();
                                string txtLanes = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1] + " " + GrapHelpUnitUnit.dStr(j + 1);
                                FReportImage.AddRowString(txtLanes);
                                // Volumes, adjustment headway, departure headway, degree of
                                // utilization and capacity go through AddRowFloat with 0, 2, 1, 2
                                // and 0 decimals. Delay uses AddRowFloatErr.
                                FReportImage.AddRowFloat(coreApproach.mUnsigLaneVolume[j], 0);
                                FReportImage.AddRowFloat(coreApproach.UNSLaneVolumeLeft[j], 0);
                                FReportImage.AddRowFloat(coreApproach.UNSLaneVolumeRight[j], 0);
                                FReportImage.AddRowFloat(coreApproach.UNS_hAdj[j], 2);
                                FReportImage.AddRowFloat(coreApproach.UNS_hDFinal[j], 1);
                                FReportImage.AddRowFloat(coreApproach.UNS_Vc[j], 2);
                                FReportImage.AddRowFloat(coreApproach.UNS_Capacity[j], 0);
                                FReportImage.AddRowFloatErr(coreApproach.mUnsigLaneDelay[j], 1);
                                // As in the two-way layout, only the first lane of an approach
                                // carries approach delay and LOS. Here the LOS is printed for
                                // every approach with no type check.
                                if (j == 0)
                                {
                                    FReportImage.AddRowFloatErr(coreApproach.mUnsigApproachDelay, 1);
                                    FReportImage.AddRowString(SynConstants.DoHCMUnsLos(coreApproach.mUnsigApproachDelay));
                                }
                                else
                                {
                                    FReportImage.SkipRows(2);
                                }
                            }
                        }
                    }
                    FReportImage.AddCurRowFormat((TLineFormat)6);
                    FReportImage.AddRowString("Intersection Summary");
                    FReportImage.AddRowString(string.Concat("", GrapHelpUnitUnit.FormatFloatE(unsigned.mNodeDelay, 1)));
                    // The node LOS is derived from the same node delay through DoHCMUnsLos.
                    FReportImage.AddRowString(string.Concat("Level of Service\t\u0006\u0006\u0006", SynConstants.DoHCMUnsLos(unsigned.mNodeDelay)));
                    SynNodeSModel.PerformICUCalc(unsigned);
                    FReportImage.AddRowString(string.Concat(
                        "Intersection Capacity Utilization \t\u0006\u0006\u0006", 
                        GrapHelpUnitUnit.FormatFloatE(unsigned.ICUTotal * 100.0, 1), 
                        "%\tICU Level of Service \u0006\u0006\u0006\u0006\u0006", 
                        SynNodeSModel.ICULos(unsigned.ICUTotal)));
                    FReportImage.AddRowString(string.Concat("Analysis Period (min)\t\t\t\u0006", GrapHelpUnitUnit.dStr(this.FReportWriterNet.networkScenario.mAnalysisPeriodMins)));
                    break;
                // The channelized layout has one 12-row movement section with no lane section. The
                // value columns write 6 rows before the prime-direction block and 6 within it.
                case eUnsigType.Channelized:
                    FReportImage.AddRowString("Movement");
                    FReportImage.bDoColumnPic = true;
                    FReportImage.AddRowString("Right Turn Channelized");
                    FReportImage.AddRowString("Traffic Volume (veh/h)");
                    FReportImage.AddRowString("Future Volume (veh/h)");
                    FReportImage.AddRowString("Peak Hour Factor");
                    FReportImage.AddRowString("Hourly flow rate (vph)");
                    FReportImage.AddRowString("Approach Volume (veh/h)");
                    FReportImage.AddRowString("Crossing Volume (veh/h)");
                    FReportImage.AddRowString("High Capacity (veh/h)");
                    FReportImage.AddRowString("High v/c (veh/h)");
                    FReportImage.AddRowString("Low Capacity (veh/h)");
                    FReportImage.AddRowString("Low v/c (veh/h)");
                    FReportImage.SetSectionBottom();
                    FReportImage.FinishFirstColumn();
                    DoReportSetupColumns(TReportType.Capacity, (new SetOf<TReportOptionsEnum>(TReportOptionsEnum.ID)), unsigned);
                    // These running maxima start at zero and only grow through the prime direction
                    // columns. With no such column, the summary reports 0.00 for both.
                    double maxVcHigh = 0.0;
                    double maxVcLow = 0.0;
                    // Set when any approach's crossing volume is over 1200, so that the
                    // explanatory note is added after the summary.
                    bool hasCrossing = false;
                    i = 0;
                    while (i <= FReportImage.mReportImageColNum - 1)
                    {
                        FReportImage.StartColumn();
                        FReportImage.SetCurFirstRow();
                        int approachId = FReportImage.mReportColumnAppId[i];
                        DirectionEnum direction = FReportImage.mReportColumnDir[i];
                        SynLaneGroup laneGroup = (SynLaneGroup)unsigned.GetLG(approachId, direction);
                        FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));
                        if (laneGroup != null)
                        {
                            SynApproach coreApproach = laneGroup.SLaneGroupSApproach();
                            // The channelized flag row prints a marker for lane groups the
                            // approach reports as a right channel, and an empty string otherwise.
                            if (coreApproach.LaneGroupIsRightChannel(direction))
                            {
                                FReportImage.AddRowString("MOYes");
                            }
                            else
                            {
                                FReportImage.AddRowString(string.Empty);
                            }
                            FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                            FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);
                            FReportImage.AddRowInteger(laneGroup.GetPeakHourFactor(), 2);
                            FReportImage.AddRowFloat(laneGroup.UNSHourlyFlowRate, 0);
                            // Approach, crossing, capacity and v/c values describe the whole
                            // approach, so only its prime direction column fills these six rows.
                            // Other columns skip all six.
                            if (direction == coreApproach.FindPrimeDirection())
                            {
                                FReportImage.AddRowFloat(coreApproach.UNS_VolTotal, 0);
                                // Crossing volumes above 1200 are printed with a trailing "#",
                                // tying them to the note written at the end of the summary.
                                // Exactly 1200 is printed normally.
                                if (coreApproach.UNS_VolCrossing > 1200.0)
                                {
                                    FReportImage.AddRowString(GrapHelpUnitUnit.FormatFloatE(coreApproach.UNS_VolCrossing, 0) + "#");
                                    hasCrossing = true;
                                }
                                else
                                {
                                    FReportImage.AddRowFloat(coreApproach.UNS_VolCrossing, 0);
                                }
                                // Index 0 of UNS_cSH and UNS_Vc feeds the High rows, and index 1
                                // feeds the Low rows.
                                FReportImage.AddRowFloat(coreApproach.UNS_cSH[0], 0);
                                FReportImage.AddRowFloatErr(coreApproach.UNS_Vc[0], 2);
                                FReportImage.AddRowFloat(coreApproach.UNS_cSH[1], 0);
                                FReportImage.AddRowFloatErr(coreApproach.UNS_Vc[1], 2);
                                // The high and low v/c maxima are tracked separately, so the
                                // summary may take them from different approaches.
                                maxVcHigh = Math.Max(maxVcHigh, coreApproach.UNS_Vc[0]);
                                maxVcLow = Math.Max(maxVcLow, coreApproach.UNS_Vc[1]);
                            }
                            else
                            {
                                FReportImage.SkipRows(6);
                            }
                        }
                        i++;
                    }
                    // Cursor moves to the bottom of the movement section so the summary rows
                    // follow the last label rather than the last filled column.
                    FReportImage.ToSectionBottomRow();
                    FReportImage.AddCurRowFormat((TLineFormat)6);
                    FReportImage.AddRowString("Intersection Summary");
                    FReportImage.AddRowString(string.Concat("Maximum v/c High\t\u0006\u0006\u0006", GrapHelpUnitUnit.FormatFloatE(maxVcHigh, 2)));
                    FReportImage.AddRowString(string.Concat("Maximum v/c Low\t\u0006\u0006\u0006", GrapHelpUnitUnit.FormatFloatE(maxVcLow, 2)));
                    SynNodeSModel.PerformICUCalc(unsigned);
                    FReportImage.AddRowString(string.Concat("Intersection Capacity Utilization\t\u0006\u0006\u0006", GrapHelpUnitUnit.FormatFloatE(unsigned.ICUTotal * 100.0, 1), "%\tICU Level of Service\u0006\u0006\u0006\u0006\u0006", SynNodeSModel.ICULos(unsigned.ICUTotal)));
                    if (hasCrossing)
                    {
                        FReportImage.AddRowString("#   Crossing flow exceeds 1200, method is not applicable");
                    }
                    break;
            }
            // Everything from here runs for every case of the switch, including the rejection
            // messages. Notes, a blank line and the standard tab stops come before the footnotes.
            DoAddNotes(unsigned);
            FReportImage.AddRowString(string.Empty);
            FPrintContext.StdTabs(false);
            // This is true only if something set the flag while the rows above were built, since
            // it was cleared before the switch.
            if (SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden)
            {
                FReportImage.AddRowString("*    User Entered Value");
            }
            // The footnote exists only when a lane v/c ratio between 0 and 0.01 was printed as
            // "0.00*" in the per-lane section.
            if (FFootNotes.Contains(TFootNotesEnum.tfVMin))
            {
                FReportImage.AddRowString("*    Value less than 0.01.");
            }
            // The node is attached to the image with a portrait flag taken from the report display
            // setting. Render then draws the finished image through the print context and report
            // info.
            FReportImage.SetReportImageNode(unsigned, null, this.FReportInfo.Display == eReportDisplay.Portrait);
            FReportImage.Render(FPrintContext, FReportInfo);
        }
        #endregion
    }
}
