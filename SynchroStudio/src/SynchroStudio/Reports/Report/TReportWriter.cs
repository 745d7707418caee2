/*
 * Builds the printed HCM unsignalized capacity report for one intersection, as part of the report
 * writer's nested helper class. bik rejects anything that is not a TCUnsig, runs the HCM
 * calculation, then chooses a layout from the intersection's unsignalized type: an error message,
 * a two-way stop table, an all-way stop table, or a roundabout table. Every layout writes its row
 * labels first, then fills one column per movement or per lane on the shared FReportImage,
 * skipping rows to keep the columns aligned with the labels. Each path ends with an intersection
 * summary, and the method then adds the shared notes and renders the image through FPrintContext.
 */
using AdditionalClasses;
using PrintControlUnit;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Syrolio.GraphicalInterface;
using Syrolio.GraphicalInterface.Settings;
using Syrolio.SynchroStudio.Core;
using Syrolio.Syrolio.ATMS.SynchroInt;
using Syrolio.Syrolio.ATMS.SynchroInt.BasicObjects;
using Syrolio.Syrolio.ATMS.SynchroInt.Vissim.Beans;

namespace SynReportUnit
{
    public partial class TReportWriter : IDisposable
    {
        private sealed partial class lt
        {
            /// <summary>
            /// Writes the whole report into this.bhn.FReportImage and renders it. The second title
            /// is set first so it is in place before the image is cleared. The image is cleared
            /// both before and after PerformHCMCalc, so the calculation always starts and ends with
            /// an empty image before rows are added. Every later read of UNS_*, delay and capacity
            /// fields depends on that calculation having run first.
            /// </summary>
            internal void bik(SynchroStudio.Models.V12.Core.TCIntersection intx)
            {
                // Only TCUnsig intersections get this report. Any other intersection type returns
                // before any title or image state is touched.
                if (!(intx is SynchroStudio.Models.V12.Core.TCUnsig))
                {
                    return;
                }
                this.bhn.FPrintContext.SetTitle2(this.oCNode.GetIntNameEx(true));
                SynchroStudio.Models.V12.Core.TCUnsig tCUnsig = (SynchroStudio.Models.V12.Core.TCUnsig)intx;
                this.bhn.FReportImage.clear();
                // This call must come before any row is written, because every result row below
                // reads fields that it fills in on the lane groups and approaches, such as UNS_Vc,
                // UNS_cSH and mUnsigLaneDelay.
                SynUnsignalCalcUnit.SynUnsignalCalcUnitUnit.PerformHCMCalc(tCUnsig);
                this.bhn.FReportImage.clear();
                this.bhn.FPrintContext.SetTitle("HCM Unsignalized Intersection Capacity Analysis");
                this.bhn.FReportImage.title = " ";
                // Resets the overridden flag so that the IsbOverridden check at the end adds the
                // user-entered-value footnote only for this report. The two calls work as a pair,
                // and moving either one changes when the footnote appears.
                GrapHelpUnit.GrapHelpUnitUnit.ResetbOverridden();
                SetOf<TReportOptionsEnum> options;
                // There is no default branch, so an unsignalized type not listed here writes no
                // table; the method still falls through to the notes and the render.
                switch (tCUnsig.UNS_IntType)
                {
                    case SynchroStudio.Models.V12.Core.eUnsigType.uTooManyLanes:
                        // Each of the three invalid-configuration branches marks the first section
                        // top row with -1 and writes only explanatory text, without setting up any
                        // columns.
                        this.bhn.FReportImage.mSectionTopRows[0] = -1;
                        this.bhn.FReportImage.AddRowString("Intersection has too many lanes per leg.");
                        this.bhn.FReportImage.AddRowString("HCM All-Way analysis is limited to two lanes per leg.");
                        this.bhn.FReportImage.AddRowString("Channelized right turn lanes are not counted.");
                        break;
                    case SynchroStudio.Models.V12.Core.eUnsigType.uTooMany:
                        this.bhn.FReportImage.mSectionTopRows[0] = -1;
                        this.bhn.FReportImage.AddRowString("Intersection has too many legs for HCM analysis.");
                        break;
                    case SynchroStudio.Models.V12.Core.eUnsigType.uInvalidSign:
                        this.bhn.FReportImage.mSectionTopRows[0] = -1;
                        this.bhn.FReportImage.AddRowString("Intersection Sign configuration not allowed in HCM analysis.");
                        break;
                    // North-south and east-west two-way stop intersections share one layout.
                    // Inside it, u2WayNS is also tested per approach to decide which median,
                    // upstream signal and LOS cells are filled.
                    case SynchroStudio.Models.V12.Core.eUnsigType.u2WayNS:
                    case SynchroStudio.Models.V12.Core.eUnsigType.u2WayEW:
                        {
                            // The labels written here form the first column of the first section.
                            // Each data column below must add or skip exactly one row per label,
                            // in this same order, or later values end up in the wrong rows.
                            this.bhn.FReportImage.AddRowString("Movement");
                            this.bhn.FReportImage.bDoColumnPic = true;
                            // Records the row index of the Lanes row before the label is added,
                            // because UsedRows still equals that row's position at this point.
                            this.bhn.FReportImage.laneConfigRow = this.bhn.FReportImage.UsedRows();
                            this.bhn.FReportImage.AddRowString("Lanes");
                            this.bhn.FReportImage.AddRowString("Traffic Volume (veh/h)");
                            this.bhn.FReportImage.AddRowString("Future Volume (Veh/h)");
                            this.bhn.FReportImage.AddRowString("Sign Control");
                            this.bhn.FReportImage.AddRowString("Grade");
                            this.bhn.FReportImage.AddRowString("Peak Hour Factor");
                            this.bhn.FReportImage.AddRowString("Hourly flow rate (vph)");
                            this.bhn.FReportImage.AddRowString("Pedestrians");
                            if (this.bhn.FReportWriterNet.mIsMetric)
                            {
                                this.bhn.FReportImage.AddRowString("Lane Width (m)");
                                this.bhn.FReportImage.AddRowString("Walking Speed (m/s)");
                            }
                            else
                            {
                                this.bhn.FReportImage.AddRowString("Lane Width (ft)");
                                this.bhn.FReportImage.AddRowString("Walking Speed (ft/s)");
                            }
                            this.bhn.FReportImage.AddRowString("Percent Blockage");
                            this.bhn.FReportImage.AddRowString("Right turn flare (veh)");
                            this.bhn.FReportImage.AddRowString("Median type");
                            this.bhn.FReportImage.AddRowString("Median storage veh)");
                            if (this.bhn.FReportWriterNet.mIsMetric)
                            {
                                this.bhn.FReportImage.AddRowString("Upstream signal (m)");
                            }
                            else
                            {
                                this.bhn.FReportImage.AddRowString("Upstream signal (ft)");
                            }
                            this.bhn.FReportImage.AddRowString("pX, platoon unblocked");
                            this.bhn.FReportImage.AddRowString("vC, conflicting volume");
                            this.bhn.FReportImage.AddRowString("vC1, stage 1 conf vol");
                            this.bhn.FReportImage.AddRowString("vC2, stage 2 conf vol");
                            this.bhn.FReportImage.AddRowString("vCu, unblocked vol");
                            this.bhn.FReportImage.AddRowString("tC, single (s)");
                            this.bhn.FReportImage.AddRowString("tC, 2 stage (s)");
                            this.bhn.FReportImage.AddRowString("tF (s)");
                            this.bhn.FReportImage.AddRowString("p0 queue free %");
                            this.bhn.FReportImage.AddRowString("cM capacity (veh/h)");
                            // Marks the bottom of the label section and closes the label column.
                            // Data columns start only after this.
                            this.bhn.FReportImage.SetSectionBottom();
                            this.bhn.FReportImage.FinishFirstColumn();
                            options = default(SetOf<TReportOptionsEnum>);
                            options.Add(TReportOptionsEnum.irVolumeInputs);
                            // Sets up the movement columns for the lanes-and-volume layout with
                            // the volume-inputs option. The loop below then reads the column
                            // count, approach ids and directions from FReportImage.
                            this.bhn.DoReportSetupColumns(TReportType.rptLanesAndVolume, options, tCUnsig);
                            for (int i = 0; i <= this.bhn.FReportImage.mReportImageColNum - 1; i++)
                            {
                                this.bhn.FReportImage.StartColumn();
                                // Each column goes back to the first row, so its cells line up
                                // with the labels written above.
                                this.bhn.FReportImage.SetCurFirstRow();
                                int approachId = this.bhn.FReportImage.mReportColumnAppId[i];
                                GrapHelpUnit.DirectionEnum mReportColumnDir = this.bhn.FReportImage.mReportColumnDir[i];
                                SynApproachsUnit.TSLaneGroup tslaneGroup = (SynApproachsUnit.TSLaneGroup)tCUnsig.GetLG(approachId, mReportColumnDir);
                                this.bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.MovementStr(approachId, mReportColumnDir));
                                // When no lane group exists for this approach and direction, only
                                // the Movement cell is written and the rest of the column is left
                                // empty.
                                if (tslaneGroup != null)
                                {
                                    SynApproachsUnit.TSApproach tsapproach = tslaneGroup.SLaneGroupSApproach();
                                    string lanesText = GrapHelpUnit.GrapHelpUnitUnit.dStr((int)tslaneGroup.mLaneGroupLanesNumber);
                                    GrapHelpUnit.DirectionEnum rightShareDirection = GrapHelpUnit.DirectionEnum.LN_NONE;
                                    GrapHelpUnit.DirectionEnum leftShareDirection = GrapHelpUnit.DirectionEnum.LN_NONE;
                                    tslaneGroup.SLaneGroupSApproach().GetShareDirections(mReportColumnDir, ref rightShareDirection, ref leftShareDirection);
                                    // A left shared lane group that is marked as shared by
                                    // settings adds a "<" before the lane count, and a right one
                                    // adds ">" after it. For example, one lane shared on both
                                    // sides shows as "<1>".
                                    if (leftShareDirection != GrapHelpUnit.DirectionEnum.LN_NONE && tsapproach.lngrps[(int)leftShareDirection].mIsSharedBySettings)
                                    {
                                        lanesText = "<" + lanesText;
                                    }
                                    if (rightShareDirection != GrapHelpUnit.DirectionEnum.LN_NONE && tsapproach.lngrps[(int)rightShareDirection].mIsSharedBySettings)
                                    {
                                        lanesText += ">";
                                    }
                                    this.bhn.FReportImage.AddRowString(lanesText);
                                    this.bhn.FReportImage.AddRowInteger((int)tslaneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                                    this.bhn.FReportImage.AddRowInteger(SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(tslaneGroup), 0);
                                    // Sign Control and Grade are written only in the approach's
                                    // prime-direction column. The other columns add an empty
                                    // string so the row count stays the same.
                                    if (mReportColumnDir == tsapproach.FindPrimeDirection())
                                    {
                                        this.bhn.FReportImage.AddRowString(CommonConstants.CommonConstantsUnit.UNSIGNAL_TYPE_STRINGS[(int)tsapproach.approachScenario.mApproachUnsigType]);
                                    }
                                    else
                                    {
                                        this.bhn.FReportImage.AddRowString(string.Empty);
                                    }
                                    if (tsapproach.FindPrimeDirection() == mReportColumnDir)
                                    {
                                        this.bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.dStr((int)tsapproach.mGrade) + "%");
                                    }
                                    else
                                    {
                                        this.bhn.FReportImage.AddRowString(string.Empty);
                                    }
                                    // Peak hour factor is passed as an integer with two decimals,
                                    // while hourly flow is rounded half away from zero to a whole
                                    // number. For example, 412.5 becomes 413.
                                    this.bhn.FReportImage.AddRowInteger(tslaneGroup.GetPeakHourFactor(), 2);
                                    this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tslaneGroup.UNSHourlyFlowRate), MidpointRounding.AwayFromZero), 0);
                                    // Pedestrian rows are filled only for the prime-direction
                                    // column and only when the pedestrian rate is positive. Width
                                    // and speed are multiplied by 10 and rounded before being
                                    // passed with one decimal, so a width of 3.64 goes in as 36.
                                    // Blockage is scaled by 100, so 0.031 becomes 3. Otherwise all
                                    // four rows (pedestrians, lane width, walking speed, percent
                                    // blockage) are skipped together.
                                    if (tsapproach.FindPrimeDirection() == mReportColumnDir && tsapproach.UNSPedRate > 0)
                                    {
                                        this.bhn.FReportImage.AddRowInteger(tsapproach.UNSPedRate, 0);
                                        this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tsapproach.UNSPedWidth * 10.0), MidpointRounding.AwayFromZero), 1);
                                        this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(this.bhn.FReportWriterNet.networkScenario.mPedSpeed * 10.0), MidpointRounding.AwayFromZero), 1);
                                        this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tsapproach.UNSPedBlockage * 100.0), MidpointRounding.AwayFromZero), 0);
                                    }
                                    else
                                    {
                                        this.bhn.FReportImage.SkipRows(4);
                                    }
                                    // The flare value is written only when the column direction
                                    // compares at or above LN_RT in the enum order and the flare
                                    // is positive. Otherwise its single row is skipped.
                                    if (mReportColumnDir >= GrapHelpUnit.DirectionEnum.LN_RT && (int)tsapproach.UNSFlaredRight > 0)
                                    {
                                        this.bhn.FReportImage.AddRowInteger((int)tsapproach.UNSFlaredRight, 0);
                                    }
                                    else
                                    {
                                        this.bhn.FReportImage.SkipRows(1);
                                    }
                                    // Median rows are filled only on u2WayNS approaches, in the
                                    // prime-direction column. A positive TWLTL shows "TWLTL" with
                                    // storage 2. Otherwise, a median width of at least mVehLength
                                    // shows "Raised" with storage equal to width divided by
                                    // mVehLength using integer division, so width 50 with length
                                    // 25 gives 2 and width 60 also gives 2. Any narrower width
                                    // shows "None". Every other column skips both rows.
                                    if (tsapproach.approachScenario.mApproachUnsigType == SynchroStudio.Models.V12.Core.eUnsigType.u2WayNS && tsapproach.FindPrimeDirection() == mReportColumnDir)
                                    {
                                        if (tsapproach.TWLTL > 0)
                                        {
                                            this.bhn.FReportImage.AddRowString("TWLTL");
                                            this.bhn.FReportImage.AddRowString("2");
                                        }
                                        else if ((int)GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(tsapproach.FMedianWidth) >= this.bhn.FReportWriterNet.mVehLength)
                                        {
                                            this.bhn.FReportImage.AddRowString("Raised");
                                            this.bhn.FReportImage.AddRowInteger((int)GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(tsapproach.FMedianWidth) / this.bhn.FReportWriterNet.mVehLength, 0);
                                        }
                                        else
                                        {
                                            this.bhn.FReportImage.AddRowString("None");
                                            this.bhn.FReportImage.AddRowString(string.Empty);
                                        }
                                    }
                                    else
                                    {
                                        this.bhn.FReportImage.SkipRows(2);
                                    }
                                    // Upstream signal distance uses the same approach-type and
                                    // prime-direction test, and additionally needs a positive
                                    // distance.
                                    if (tsapproach.approachScenario.mApproachUnsigType == SynchroStudio.Models.V12.Core.eUnsigType.u2WayNS && tsapproach.FindPrimeDirection() == mReportColumnDir && tsapproach.UNS_Dist > 0.0)
                                    {
                                        this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tsapproach.UNS_Dist), MidpointRounding.AwayFromZero), 0);
                                    }
                                    else
                                    {
                                        this.bhn.FReportImage.SkipRows(1);
                                    }
                                    // The platoon-unblocked factor is shown only when it is below
                                    // 1.0. A value of 1.0 or more leaves the row blank.
                                    if (tslaneGroup.UNS_px[0] < 1.0)
                                    {
                                        this.bhn.FReportImage.AddRowFloat(tslaneGroup.UNS_px[0], 2);
                                    }
                                    else
                                    {
                                        this.bhn.FReportImage.SkipRows(1);
                                    }
                                    int movementNumber = tslaneGroup.UNSMovementNumber;
                                    // Movement numbers 2, 3, 5 and 6 skip all nine conflict and
                                    // capacity rows (vC through cM). Every other movement fills
                                    // those same nine rows, either with values or with skips.
                                    if ((movementNumber >= 2 && movementNumber <= 3) || (movementNumber >= 5 && movementNumber <= 6))
                                    {
                                        this.bhn.FReportImage.SkipRows(9);
                                    }
                                    else
                                    {
                                        this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tslaneGroup.UNS_Vc[0]), MidpointRounding.AwayFromZero), 0);
                                        // The stage 1 and stage 2 conflicting volumes come from
                                        // UNS_Vc[1] and UNS_Vc[2] only when the lane group is
                                        // two-stage. A single-stage group skips both rows, so its
                                        // vCu stays on the vCu row.
                                        if (tslaneGroup.UNSTwoStage)
                                        {
                                            this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tslaneGroup.UNS_Vc[1]), MidpointRounding.AwayFromZero), 0);
                                            this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tslaneGroup.UNS_Vc[2]), MidpointRounding.AwayFromZero), 0);
                                        }
                                        else
                                        {
                                            this.bhn.FReportImage.SkipRows(2);
                                        }
                                        this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tslaneGroup.UNS_Vcu[0]), MidpointRounding.AwayFromZero), 0);
                                        // Critical headway and follow-up time go through
                                        // OverridableToString with one decimal. The two-stage tC
                                        // comes from UNS_tC[1], scaled by 10 and rounded, so 6.45
                                        // becomes 65 and is passed with one decimal.
                                        this.bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.OverridableToString(tslaneGroup.laneGroupScenario.FTC, 1));
                                        if (tslaneGroup.UNSTwoStage)
                                        {
                                            this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tslaneGroup.UNS_tC[1] * 10.0), MidpointRounding.AwayFromZero), 1);
                                        }
                                        else
                                        {
                                            this.bhn.FReportImage.SkipRows(1);
                                        }
                                        this.bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.OverridableToString(tslaneGroup.laneGroupScenario.FTF, 1));
                                        // p0 is stored as a fraction and scaled to a percent here,
                                        // so 0.92 becomes 92. Both p0 and cM use the Err variant
                                        // of the float writer.
                                        this.bhn.FReportImage.AddRowFloatErr(tslaneGroup.UNS_p0 * 100.0, 0);
                                        this.bhn.FReportImage.AddRowFloatErr(tslaneGroup.UNS_cM, 0);
                                    }
                                }
                            }
                            // Moves to the bottom of the first section before opening the
                            // lane-by-lane section, so the new section starts below the longest
                            // column.
                            this.bhn.FReportImage.ToSectionBottomRow();
                            this.bhn.FReportImage.StartNewSection();
                            this.bhn.FReportImage.AddRowString("Direction, Lane #");
                            this.bhn.FReportImage.AddRowString("Volume Total");
                            this.bhn.FReportImage.AddRowString("Volume Left");
                            this.bhn.FReportImage.AddRowString("Volume Right");
                            this.bhn.FReportImage.AddRowString("cSH");
                            this.bhn.FReportImage.AddRowString("Volume to Capacity");
                            if (this.bhn.FReportWriterNet.mIsMetric)
                            {
                                this.bhn.FReportImage.AddRowString("Queue Length 95th (m)");
                            }
                            else
                            {
                                this.bhn.FReportImage.AddRowString("Queue Length 95th (ft)");
                            }
                            this.bhn.FReportImage.AddRowString("Control Delay (s/veh)");
                            this.bhn.FReportImage.AddRowString("Lane LOS");
                            this.bhn.FReportImage.AddRowString("Approach Delay (s/veh)");
                            this.bhn.FReportImage.AddRowString("Approach LOS");
                            this.bhn.FReportImage.SetSectionBottom();
                            this.bhn.FReportImage.FinishFirstColumn();
                            // Walks report column positions 1 through 9, mapping each to an
                            // approach id. Approaches that are missing or have zero lanes add no
                            // columns.
                            for (int j = 1; j <= 9; j++)
                            {
                                int approachId = GrapHelpUnit.GrapHelpUnitUnit.ReportColumnApproachId(j);
                                SynApproachsUnit.TSApproach tsapproach = (SynApproachsUnit.TSApproach)tCUnsig.GetApproach(approachId);
                                if (tsapproach != null && tsapproach.ApproachLanesNumber() != 0)
                                {
                                    // The two-way layout adds one column per lane, up to
                                    // UNS_totLanes. Each column is titled with the approach label
                                    // and a 1-based lane number, for example label plus " 2" for
                                    // the second lane.
                                    for (int k = 0; k <= (int)(tsapproach.UNS_totLanes - 1); k++)
                                    {
                                        this.bhn.FReportImage.StartColumn();
                                        // Each lane column returns to the top row of the current
                                        // section rather than the first row of the report.
                                        this.bhn.FReportImage.ToSectionTopRow();
                                        string columnTitle = GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1] + " " + GrapHelpUnit.GrapHelpUnitUnit.dStr(k + 1);
                                        this.bhn.FReportImage.AddRowString(columnTitle);
                                        this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tsapproach.mUnsigLaneVolume[k]), MidpointRounding.AwayFromZero), 0);
                                        this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tsapproach.UNSLaneVolumeLeft[k]), MidpointRounding.AwayFromZero), 0);
                                        this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tsapproach.UNSLaneVolumeRight[k]), MidpointRounding.AwayFromZero), 0);
                                        this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tsapproach.UNS_cSH[k]), MidpointRounding.AwayFromZero), 0);
                                        this.bhn.FReportImage.AddRowFloatErr(tsapproach.UNS_Vc[k], 2);
                                        // When the lane's volume-to-capacity value is above 3.0,
                                        // the queue cell shows "Err" instead of a length.
                                        // Otherwise the metric branch takes UNS_Queue times
                                        // mVehLength divided by 10 with one decimal, so 2.0 with
                                        // length 75 gives 15.0; the other branch uses the plain
                                        // product with no decimals, so 2.0 with length 25 gives
                                        // 50.
                                        if (tsapproach.UNS_Vc[k] > 3.0)
                                        {
                                            this.bhn.FReportImage.AddRowString("Err");
                                        }
                                        else if (this.bhn.FReportWriterNet.mIsMetric)
                                        {
                                            this.bhn.FReportImage.AddRowFloatErr(tsapproach.UNS_Queue[k] * (double)this.bhn.FReportWriterNet.mVehLength / 10.0, 1);
                                        }
                                        else
                                        {
                                            this.bhn.FReportImage.AddRowFloatErr(tsapproach.UNS_Queue[k] * (double)this.bhn.FReportWriterNet.mVehLength, 0);
                                        }
                                        this.bhn.FReportImage.AddRowFloatErr(tsapproach.mUnsigLaneDelay[k], 1);
                                        // Lane LOS is left blank only on u2WayNS approaches for
                                        // lanes with no left-turn volume. All other lanes get a
                                        // letter from the lane delay.
                                        if (tsapproach.approachScenario.mApproachUnsigType != SynchroStudio.Models.V12.Core.eUnsigType.u2WayNS || tsapproach.UNSLaneVolumeLeft[k] > 0.0)
                                        {
                                            this.bhn.FReportImage.AddRowString(SynReportUnitUnit.DoHCMUnsLos(tsapproach.mUnsigLaneDelay[k]));
                                        }
                                        else
                                        {
                                            this.bhn.FReportImage.AddRowString(string.Empty);
                                        }
                                        // Approach delay and approach LOS appear only under the
                                        // first lane column. Later lanes skip those two rows. On
                                        // u2WayNS approaches the approach LOS cell is left blank.
                                        if (k == 0)
                                        {
                                            this.bhn.FReportImage.AddRowFloatErr(tsapproach.mUnsigApproachDelay, 1);
                                            if (tsapproach.approachScenario.mApproachUnsigType != SynchroStudio.Models.V12.Core.eUnsigType.u2WayNS)
                                            {
                                                this.bhn.FReportImage.AddRowString(SynReportUnitUnit.DoHCMUnsLos(tsapproach.mUnsigApproachDelay));
                                            }
                                            else
                                            {
                                                this.bhn.FReportImage.AddRowString(string.Empty);
                                            }
                                        }
                                        else
                                        {
                                            this.bhn.FReportImage.SkipRows(2);
                                        }
                                    }
                                }
                            }
                            // Starts the summary block as a new section. This comes after the
                            // column loops, so the summary lines span the report rather than
                            // sitting inside a column.
                            this.bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
                            this.bhn.FReportImage.AddRowString("Intersection Summary");
                            this.bhn.FReportImage.AddRowString("Average Delay \t\u0006\u0006\u0006" + GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(tCUnsig.mNodeDelay, 1));
                            // The ICU calculation must run before ICUTotal is read on the next
                            // line. ICUTotal is a fraction shown as a percent, so 0.734 prints as
                            // 73.4%.
                            SynNodeSUnit.SynNodeSUnitUnit.PerformICUCalc(tCUnsig);
                            this.bhn.FReportImage.AddRowString("Intersection Capacity Utilization \t\u0006\u0006\u0006" + GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(tCUnsig.ICUTotal * 100.0, 1) + "%\tICU Level of Service \u0006\u0006\u0006\u0006\u0006" + SynNodeSUnit.SynNodeSUnitUnit.ICULos(tCUnsig.ICUTotal));
                            this.bhn.FReportImage.AddRowString("Analysis Period (min)\t\t\t\u0006" + GrapHelpUnit.GrapHelpUnitUnit.dStr((int)this.bhn.FReportWriterNet.networkScenario.mAnalysisPeriodMins));
                            break;
                        }
                    // The all-way stop layout uses a shorter movement table. Its lane section
                    // shows headways, degree of utilization and capacity instead of the two-way
                    // conflict values.
                    case SynchroStudio.Models.V12.Core.eUnsigType.uAllWay:
                        this.bhn.FReportImage.AddRowString("Movement");
                        this.bhn.FReportImage.bDoColumnPic = true;
                        this.bhn.FReportImage.laneConfigRow = this.bhn.FReportImage.UsedRows();
                        this.bhn.FReportImage.AddRowString("Lanes");
                        this.bhn.FReportImage.AddRowString("Sign Control");
                        this.bhn.FReportImage.AddRowString("Traffic Volume (vph)");
                        this.bhn.FReportImage.AddRowString("Future Volume (vph)");
                        this.bhn.FReportImage.AddRowString("Peak Hour Factor");
                        this.bhn.FReportImage.AddRowString("Hourly flow rate (vph)");
                        this.bhn.FReportImage.SetSectionBottom();
                        this.bhn.FReportImage.FinishFirstColumn();
                        options = default(SetOf<TReportOptionsEnum>);
                        options.Add(TReportOptionsEnum.irVolumeInputs);
                        this.bhn.DoReportSetupColumns(TReportType.rptLanesAndVolume, options, tCUnsig);
                        // Same column walk as the two-way layout. A column with no lane group
                        // again gets only its Movement cell. Otherwise it gets lanes, sign control
                        // (prime direction only), volumes, peak hour factor and flow.
                        for (int i = 0; i <= this.bhn.FReportImage.mReportImageColNum - 1; i++)
                        {
                            this.bhn.FReportImage.StartColumn();
                            this.bhn.FReportImage.SetCurFirstRow();
                            int approachId = this.bhn.FReportImage.mReportColumnAppId[i];
                            GrapHelpUnit.DirectionEnum mReportColumnDir = this.bhn.FReportImage.mReportColumnDir[i];
                            SynApproachsUnit.TSLaneGroup tslaneGroup = (SynApproachsUnit.TSLaneGroup)tCUnsig.GetLG(approachId, mReportColumnDir);
                            this.bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.MovementStr(approachId, mReportColumnDir));
                            if (tslaneGroup != null)
                            {
                                SynApproachsUnit.TSApproach tsapproach = tslaneGroup.SLaneGroupSApproach();
                                string lanesText = GrapHelpUnit.GrapHelpUnitUnit.dStr((int)tslaneGroup.mLaneGroupLanesNumber);
                                GrapHelpUnit.DirectionEnum rightShareDirection = GrapHelpUnit.DirectionEnum.LN_NONE;
                                GrapHelpUnit.DirectionEnum leftShareDirection = GrapHelpUnit.DirectionEnum.LN_NONE;
                                tslaneGroup.SLaneGroupSApproach().GetShareDirections(mReportColumnDir, ref rightShareDirection, ref leftShareDirection);
                                if (leftShareDirection != GrapHelpUnit.DirectionEnum.LN_NONE && tsapproach.lngrps[(int)leftShareDirection].mIsSharedBySettings)
                                {
                                    lanesText = "<" + lanesText;
                                }
                                if (rightShareDirection != GrapHelpUnit.DirectionEnum.LN_NONE && tsapproach.lngrps[(int)rightShareDirection].mIsSharedBySettings)
                                {
                                    lanesText += ">";
                                }
                                this.bhn.FReportImage.AddRowString(lanesText);
                                // This layout has no Grade row, so only the sign control cell
                                // depends on the prime direction.
                                if (mReportColumnDir == tsapproach.FindPrimeDirection())
                                {
                                    this.bhn.FReportImage.AddRowString(CommonConstants.CommonConstantsUnit.UNSIGNAL_TYPE_STRINGS[(int)tsapproach.approachScenario.mApproachUnsigType]);
                                }
                                else
                                {
                                    this.bhn.FReportImage.AddRowString(string.Empty);
                                }
                                this.bhn.FReportImage.AddRowInteger((int)tslaneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                                this.bhn.FReportImage.AddRowInteger(SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(tslaneGroup), 0);
                                this.bhn.FReportImage.AddRowInteger(tslaneGroup.GetPeakHourFactor(), 2);
                                this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(tslaneGroup.UNSHourlyFlowRate), MidpointRounding.AwayFromZero), 0);
                            }
                        }
                        this.bhn.FReportImage.ToSectionBottomRow();
                        this.bhn.FReportImage.StartNewSection();
                        this.bhn.FReportImage.AddRowString("Direction, Lane #");
                        this.bhn.FReportImage.AddRowString("Volume Total (vph)");
                        this.bhn.FReportImage.AddRowString("Volume Left (vph)");
                        this.bhn.FReportImage.AddRowString("Volume Right (vph)");
                        this.bhn.FReportImage.AddRowString("Hadj (s)");
                        this.bhn.FReportImage.AddRowString("Departure Headway (s)");
                        this.bhn.FReportImage.AddRowString("Degree Utilization, x");
                        this.bhn.FReportImage.AddRowString("Capacity (veh/h)");
                        this.bhn.FReportImage.AddRowString("Control Delay (s/veh)");
                        this.bhn.FReportImage.AddRowString("Approach Delay (s/veh)");
                        this.bhn.FReportImage.AddRowString("Approach LOS");
                        this.bhn.FReportImage.SetSectionBottom();
                        this.bhn.FReportImage.FinishFirstColumn();
                        for (int j = 1; j <= 9; j++)
                        {
                            int approachId = GrapHelpUnit.GrapHelpUnitUnit.ReportColumnApproachId(j);
                            SynApproachsUnit.TSApproach tsapproach = (SynApproachsUnit.TSApproach)tCUnsig.GetApproach(approachId);
                            if (tsapproach != null && tsapproach.ApproachLanesNumber() != 0)
                            {
                                // At most four lane columns are added per approach. The loop also
                                // stops early once k reaches the approach's lane count, so a
                                // two-lane approach adds columns 1 and 2 only.
                                for (int k = 0; k <= 3; k++)
                                {
                                    if (k >= (int)tsapproach.ApproachLanesNumber())
                                    {
                                        break;
                                    }
                                    this.bhn.FReportImage.StartColumn();
                                    this.bhn.FReportImage.ToSectionTopRow();
                                    string columnTitle = GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1] + " " + GrapHelpUnit.GrapHelpUnitUnit.dStr(k + 1);
                                    this.bhn.FReportImage.AddRowString(columnTitle);
                                    // These values are written as floats with 0, 2 or 1 decimals
                                    // rather than rounded integers, so the float writer controls
                                    // their rounding.
                                    this.bhn.FReportImage.AddRowFloat(tsapproach.mUnsigLaneVolume[k], 0);
                                    this.bhn.FReportImage.AddRowFloat(tsapproach.UNSLaneVolumeLeft[k], 0);
                                    this.bhn.FReportImage.AddRowFloat(tsapproach.UNSLaneVolumeRight[k], 0);
                                    this.bhn.FReportImage.AddRowFloat(tsapproach.UNS_hAdj[k], 2);
                                    this.bhn.FReportImage.AddRowFloat(tsapproach.UNS_hDFinal[k], 1);
                                    this.bhn.FReportImage.AddRowFloat(tsapproach.UNS_Vc[k], 2);
                                    this.bhn.FReportImage.AddRowFloat(tsapproach.UNS_Capacity[k], 0);
                                    this.bhn.FReportImage.AddRowFloatErr(tsapproach.mUnsigLaneDelay[k], 1);
                                    // As in the two-way layout, approach delay and approach LOS
                                    // fill only the first lane column, and the later lane columns
                                    // skip both rows.
                                    if (k == 0)
                                    {
                                        this.bhn.FReportImage.AddRowFloatErr(tsapproach.mUnsigApproachDelay, 1);
                                        this.bhn.FReportImage.AddRowString(SynReportUnitUnit.DoHCMUnsLos(tsapproach.mUnsigApproachDelay));
                                    }
                                    else
                                    {
                                        this.bhn.FReportImage.SkipRows(2);
                                    }
                                }
                            }
                        }
                        this.bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
                        this.bhn.FReportImage.AddRowString("Intersection Summary");
                        this.bhn.FReportImage.AddRowString("" + GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(tCUnsig.mNodeDelay, 1));
                        // Here the intersection level of service comes from the node delay through
                        // the same LOS function used for approaches.
                        this.bhn.FReportImage.AddRowString("Level of Service\t\u0006\u0006\u0006" + SynReportUnitUnit.DoHCMUnsLos(tCUnsig.mNodeDelay));
                        SynNodeSUnit.SynNodeSUnitUnit.PerformICUCalc(tCUnsig);
                        this.bhn.FReportImage.AddRowString("Intersection Capacity Utilization \t\u0006\u0006\u0006" + GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(tCUnsig.ICUTotal * 100.0, 1) + "%\tICU Level of Service \u0006\u0006\u0006\u0006\u0006" + SynNodeSUnit.SynNodeSUnitUnit.ICULos(tCUnsig.ICUTotal));
                        this.bhn.FReportImage.AddRowString("Analysis Period (min)\t\t\t\u0006" + GrapHelpUnit.GrapHelpUnitUnit.dStr((int)this.bhn.FReportWriterNet.networkScenario.mAnalysisPeriodMins));
                        break;
                    // The roundabout layout tracks the worst high and low v/c across approaches
                    // and flags crossing flows above 1200. It has no second lane section; the
                    // summary follows the movement table directly.
                    case SynchroStudio.Models.V12.Core.eUnsigType.uCircle:
                        this.bhn.FReportImage.AddRowString("Movement");
                        this.bhn.FReportImage.bDoColumnPic = true;
                        // Unlike the stop-controlled layouts, this path does not record
                        // laneConfigRow before its second row.
                        this.bhn.FReportImage.AddRowString("Right Turn Channelized");
                        this.bhn.FReportImage.AddRowString("Traffic Volume (veh/h)");
                        this.bhn.FReportImage.AddRowString("Future Volume (veh/h)");
                        this.bhn.FReportImage.AddRowString("Peak Hour Factor");
                        this.bhn.FReportImage.AddRowString("Hourly flow rate (vph)");
                        this.bhn.FReportImage.AddRowString("Approach Volume (veh/h)");
                        this.bhn.FReportImage.AddRowString("Crossing Volume (veh/h)");
                        this.bhn.FReportImage.AddRowString("High Capacity (veh/h)");
                        this.bhn.FReportImage.AddRowString("High v/c (veh/h)");
                        this.bhn.FReportImage.AddRowString("Low Capacity (veh/h)");
                        this.bhn.FReportImage.AddRowString("Low v/c (veh/h)");
                        this.bhn.FReportImage.SetSectionBottom();
                        this.bhn.FReportImage.FinishFirstColumn();
                        options = default(SetOf<TReportOptionsEnum>);
                        options.Add(TReportOptionsEnum.irVolumeInputs);
                        this.bhn.DoReportSetupColumns(TReportType.rptLanesAndVolume, options, tCUnsig);
                        // Both maxima start at 0.0, so when no prime-direction column exists the
                        // summary shows 0.00 for both. The flag records whether any approach
                        // crossed the 1200 limit, for the footnote at the end of the summary.
                        double maxHighVc = 0.0;
                        double maxLowVc = 0.0;
                        bool crossingFlowExceeded = false;
                        for (int i = 0; i <= this.bhn.FReportImage.mReportImageColNum - 1; i++)
                        {
                            this.bhn.FReportImage.StartColumn();
                            this.bhn.FReportImage.SetCurFirstRow();
                            int approachId = this.bhn.FReportImage.mReportColumnAppId[i];
                            GrapHelpUnit.DirectionEnum mReportColumnDir = this.bhn.FReportImage.mReportColumnDir[i];
                            SynApproachsUnit.TSLaneGroup tslaneGroup = (SynApproachsUnit.TSLaneGroup)tCUnsig.GetLG(approachId, mReportColumnDir);
                            this.bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.MovementStr(approachId, mReportColumnDir));
                            if (tslaneGroup != null)
                            {
                                SynApproachsUnit.TSApproach tsapproach = tslaneGroup.SLaneGroupSApproach();
                                // The channelized right-turn row is filled only when the approach
                                // reports this direction as a right channel. Other columns add an
                                // empty cell.
                                if (tsapproach.LaneGroupIsRightChannel(mReportColumnDir))
                                {
                                    this.bhn.FReportImage.AddRowString("MOYes");
                                }
                                else
                                {
                                    this.bhn.FReportImage.AddRowString(string.Empty);
                                }
                                this.bhn.FReportImage.AddRowInteger((int)tslaneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                                this.bhn.FReportImage.AddRowInteger(SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(tslaneGroup), 0);
                                this.bhn.FReportImage.AddRowInteger(tslaneGroup.GetPeakHourFactor(), 2);
                                this.bhn.FReportImage.AddRowFloat(tslaneGroup.UNSHourlyFlowRate, 0);
                                // The approach-level rows are filled only in the prime-direction
                                // column: approach volume, crossing volume, high capacity and v/c
                                // from index 0, and low capacity and v/c from index 1. The other
                                // columns skip all six rows.
                                if (mReportColumnDir == tsapproach.FindPrimeDirection())
                                {
                                    this.bhn.FReportImage.AddRowFloat(tsapproach.UNS_VolTotal, 0);
                                    // A crossing volume above 1200 is printed with a trailing "#"
                                    // and sets the flag, so 1350 prints as "1350#". Exactly 1200
                                    // is printed normally.
                                    if (tsapproach.UNS_VolCrossing > 1200.0)
                                    {
                                        this.bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(tsapproach.UNS_VolCrossing, 0) + "#");
                                        crossingFlowExceeded = true;
                                    }
                                    else
                                    {
                                        this.bhn.FReportImage.AddRowFloat(tsapproach.UNS_VolCrossing, 0);
                                    }
                                    this.bhn.FReportImage.AddRowFloat(tsapproach.UNS_cSH[0], 0);
                                    this.bhn.FReportImage.AddRowFloatErr(tsapproach.UNS_Vc[0], 2);
                                    this.bhn.FReportImage.AddRowFloat(tsapproach.UNS_cSH[1], 0);
                                    this.bhn.FReportImage.AddRowFloatErr(tsapproach.UNS_Vc[1], 2);
                                    // The maxima are updated only from prime-direction columns, so
                                    // each approach contributes once.
                                    maxHighVc = Math.Max(maxHighVc, tsapproach.UNS_Vc[0]);
                                    maxLowVc = Math.Max(maxLowVc, tsapproach.UNS_Vc[1]);
                                }
                                else
                                {
                                    this.bhn.FReportImage.SkipRows(6);
                                }
                            }
                        }
                        // The roundabout path moves to the bottom of its only section and begins
                        // the summary directly, without opening a lane section.
                        this.bhn.FReportImage.ToSectionBottomRow();
                        this.bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
                        this.bhn.FReportImage.AddRowString("Intersection Summary");
                        this.bhn.FReportImage.AddRowString("Maximum v/c High\t\u0006\u0006\u0006" + GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(maxHighVc, 2));
                        this.bhn.FReportImage.AddRowString("Maximum v/c Low\t\u0006\u0006\u0006" + GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(maxLowVc, 2));
                        SynNodeSUnit.SynNodeSUnitUnit.PerformICUCalc(tCUnsig);
                        this.bhn.FReportImage.AddRowString("Intersection Capacity Utilization\t\u0006\u0006\u0006" + GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(tCUnsig.ICUTotal * 100.0, 1) + "%\tICU Level of Service\u0006\u0006\u0006\u0006\u0006" + SynNodeSUnit.SynNodeSUnitUnit.ICULos(tCUnsig.ICUTotal));
                        // The "#" footnote is added only when at least one approach set the flag
                        // in the loop above.
                        if (crossingFlowExceeded)
                        {
                            this.bhn.FReportImage.AddRowString("#   Crossing flow exceeds 1200, method is not applicable");
                        }
                        break;
                }
                // Shared by every branch, including the error messages and any type the switch
                // does not handle: notes, a blank row, and the tab reset come before the optional
                // footnote.
                this.bhn.DoAddNotes(tCUnsig);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FPrintContext.StdTabs(false);
                // True only if something marked a value as overridden after the reset near the top
                // of this method.
                if (GrapHelpUnit.GrapHelpUnitUnit.IsbOverridden())
                {
                    this.bhn.FReportImage.AddRowString("*    User Entered Value");
                }
                // The node is attached to the image with a color flag taken from the report
                // display setting, and the finished image is then rendered through the print
                // context with the report info.
                this.bhn.FReportImage.SetReportImageNode(tCUnsig, null, this.bhn.FReportInfo.Display == CommonEnumerations.eReportDisplay.rptColor);
                this.bhn.FReportImage.Render(this.bhn.FPrintContext, this.bhn.FReportInfo);
            }
        }
    }
}
