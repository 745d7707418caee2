/*
 * Produces the HCM 2010 signalized intersection capacity report for one signal node by filling the
 * shared report image and rendering it through the print context. The HCM 2010 computation runs
 * first, and any error text it returns becomes a one-row report that ends the method. On success,
 * a movement section gets its label column first, then one value column per approach and lane
 * group, read from HCM 2010 result arrays indexed by NEMA number. A timer section follows with
 * eight value columns, one per timer, and then an intersection summary and any notes that apply.
 * Each value column is filled by appending rows from the top of its section, so the values must be
 * added in exactly the order the labels were added.
 */
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using System;
using System.Linq;
using System.Windows;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : Interfaces.ISynReportWriter, IDisposable
    {
        #region Public versions of private methods

        /// <summary>
        /// Builds and renders the whole report for the given node. The report image is cleared
        /// first, so a node that is not a SynSignal leaves an empty image and nothing is rendered.
        /// </summary>
        public void DoSignalizedHCM2010(CoreIntersection node)
        {
            // Filled by GetShareDirections with the neighbouring lane-group directions of the
            // current column's lane group. A value of 0 means there is no neighbour on that side.
            DirectionEnum sharedLaneDir1 = 0;
            DirectionEnum sharedLaneDir2 = 0;

            string str1 = string.Empty;
            SynApproach synApproach;
            SynLaneGroup synLG;
            DirectionEnum dirLaneGroup;
            // These locals are reused. multiGroup first holds the queue percentile for a label and
            // later serves as the 1..3 lane-group index in the timer columns. j is the 1-based
            // timer number. vol holds a lane-group index, not a volume.
            int multiGroup = 0, appId, i, curNema, j, vol;
            float delay;
            double timerDelay;
            // Kept as long so the rounded capacity can be compared with the maximum before it is
            // cast back to int.
            long value = 0;

            FReportImage.clear();
            if (!(node is SynSignal synSignal)) return;

            FPrintContext.SetTitle2(((CoreNode)node).GetIntNameEx(true));

            synSignal = (SynSignal)node;
            // The signal is passed by ref to the HCM 2010 engine. A non-empty returned string is
            // an error message, and no result arrays are read in that case.
            str1 = HCMSignalizedComputation.PerformHCM2010Computation(ref synSignal, true);
            if (str1 != string.Empty)
            {
                // HCM engine error.
                FReportImage.title = string.Empty;
                // Error path: a single header-less column with the message row is rendered. The
                // method returns before any column setup or result reads.
                FPrintContext.SetTitle("HCM 2010 Signalized Intersection Capacity Analysis");
                FReportImage.NoColumnHeader();
                FReportImage.AddRowString(str1);
                FReportImage.Render(FPrintContext, FReportInfo);
                return;
            }

            // Runs the signal's HCM delay calculation after a successful computation and before
            // any delay or LOS value is read below.
            synSignal.CalcHCMDelay();

            FReportImage.title = string.Empty;
            FPrintContext.SetTitle("HCM 2010 Signalized Intersection Capacity Analysis");
            // Label column of the movement section: 22 rows from "Movement" to "Approach LOS".
            // Every value column below appends its rows in this same order, so adding, removing or
            // reordering a label needs the matching change in the column loop.
            FReportImage.AddRowString("Movement");
            FReportImage.bDoColumnPic = true;
            // Records the row index the next row will take, which is the "Lane Configurations"
            // row, while column pictures are turned on.
            FReportImage.laneConfigRow = FReportImage.UsedRows();
            FReportImage.AddRowString("Lane Configurations");
            FReportImage.AddRowString("Traffic Volume (veh/h)");
            FReportImage.AddRowString("Future Volume (veh/h)");
            FReportImage.AddRowString("Number");
            FReportImage.AddRowString("Initial Q, veh");
            FReportImage.AddRowString("Ped-Bike Adj (A_pbT)");
            FReportImage.AddRowString("Parking Bus Adj");
            FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
            FReportImage.AddRowString("Adj Flow Rate, veh/h");
            FReportImage.AddRowString("Adj No. of Lanes");
            FReportImage.AddRowString("Peak Hour Factor");
            FReportImage.AddRowString("Percent Heavy Veh, %");
            FReportImage.AddRowString("Opposing Right Turn Influence");
            FReportImage.AddRowString("Cap, veh/h");
            FReportImage.AddRowString("HCM Platoon Ratio");
            FReportImage.AddRowString("Prop Arrive On Green");
            FReportImage.AddRowString("Ln Grp Delay, s/veh");
            FReportImage.AddRowString("Ln Grp LOS");
            FReportImage.AddRowString("Approach Vol, veh/h");
            FReportImage.AddRowString("Approach Delay, s/veh");
            FReportImage.AddRowString("Approach LOS");
            // Marks the bottom of this section so ToSectionBottomRow can later move past it to the
            // timer section.
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();
            // Sets up the value columns for this signal. The loop below reads the column count,
            // approach id and lane-group direction for each column from mReportImageColNum,
            // mReportColumnAppId and mReportColumnDir.
            DoReportSetupColumns(TReportType.rptHCM2010SignalizedDetail, new SetOf<TReportOptionsEnum>()
                              {
                                TReportOptionsEnum.irVolumeInputs
                              }, synSignal);
            // Each pass starts a new column and returns to the section's first row, so that rows
            // line up with the label column.
            for (int index = 0; index <= FReportImage.mReportImageColNum - 1; ++index)
            {
                FReportImage.StartColumn();
                FReportImage.SetCurFirstRow();
                appId = FReportImage.mReportColumnAppId[index];
                dirLaneGroup = FReportImage.mReportColumnDir[index];
                // GetLG can return null. In that case nothing is appended and the column stays
                // blank.
                synLG = (SynLaneGroup)((CoreNode)synSignal).GetLG(appId, dirLaneGroup);
                if (synLG != null)
                {
                    // The movement name, lane configuration and both volumes are written for every
                    // existing lane group, whether or not it maps to a NEMA number.
                    FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(appId, dirLaneGroup));
                    synApproach = synLG.SLaneGroupSApproach();
                    // The lane count is decorated to show sharing. If the neighbour in
                    // sharedLaneDir2 is shared by settings, "<" is prefixed. If the neighbour in
                    // sharedLaneDir1 is, ">" is appended. Example: 2 lanes with both neighbours
                    // shared gives "<2>".
                    str1 = GrapHelpUnitUnit.dStr(synLG.mLaneGroupLanesNumber);
                    synLG.SLaneGroupSApproach().GetShareDirections(dirLaneGroup, ref sharedLaneDir1, ref sharedLaneDir2);
                    if (sharedLaneDir2 != 0 && synApproach.lngrps[(int)sharedLaneDir2].mIsSharedBySettings)
                        str1 = "<" + str1;
                    if (sharedLaneDir1 != 0 && synApproach.lngrps[(int)sharedLaneDir1].mIsSharedBySettings)
                        str1 = str1 + ">";
                    FReportImage.AddRowString(str1);
                    FReportImage.AddRowInteger(synLG.laneGroupScenario.mLaneGroupVolume);
                    FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(synLG));

                    // NEMA number 0 means the movement has no HCM 2010 mapping, so fifteen empty
                    // rows are written, covering "Number" through "Ln Grp LOS".
                    curNema = synSignal.mHCM2010.ApproachMovementToNema(appId, dirLaneGroup);
                    if (curNema == 0)
                    {
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                    }
                    else
                    {
                        // The approach totals are printed only in the column whose NEMA number
                        // equals that of the approach's prime direction, so each approach shows
                        // its totals once. The totals themselves are read at the through
                        // movement's NEMA index.
                        DirectionEnum primeDirection = synApproach.FindPrimeDirection();
                        int nemaPrimeDirection = synSignal.mHCM2010.ApproachMovementToNema(appId, primeDirection);
                        int nemaThroughDirection = synSignal.mHCM2010.ApproachMovementToNema(appId, DirectionEnum.LN_THRU);

                        FReportImage.AddRowInteger(curNema);
                        // All HCM 2010 arrays here are read with first index 1 and the movement's
                        // NEMA number. Integer rows round half away from zero, for example 2.5
                        // becomes 3.
                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM2010.IntInitialQueN[1, curNema]), MidpointRounding.AwayFromZero));
                        // The pedestrian-bicycle adjustment is left blank for NEMA 2, 4, 6 and 8.
                        // Any other number prints the value with two decimals.
                        if (curNema != 2 && curNema != 4 && curNema != 6 && curNema != 8)
                            FReportImage.AddRowFloat(synSignal.mHCM2010.IntPedBikeSatFlowAdjN[1, curNema], 2);
                        else
                            FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.IntParkBusSatFlowAdjN[1, curNema], 2);
                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM2010.IntSatFlowN[1, curNema]), MidpointRounding.AwayFromZero));
                        FReportImage.AddRowFloat(synSignal.mHCM2010.IntVolumeN[1, curNema], 0);
                        FReportImage.AddRowInteger(synSignal.mHCM2010.IntLanesN[1, curNema]);
                        // The peak hour factor is stored as a whole percentage, for example 92,
                        // which prints as 0.92.
                        FReportImage.AddRowFloat((synLG.laneGroupScenario.mPeakHourFactor / 100.0), 2);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.IntPctHeavyVehN[1, curNema], 0);
                        // The opposing right turn influence row is filled only for NEMA 1, 3, 5
                        // and 7. It prints "Yes" only when the stored text is exactly "Yes" and
                        // "No" for anything else. Other numbers get a blank row.
                        switch (curNema)
                        {
                            case 1:
                            case 3:
                            case 5:
                            case 7:
                                if (synSignal.mHCM2010.IntRightLaneInfluenceN[1, curNema] == "Yes")
                                    FReportImage.AddRowString("Yes");
                                else
                                    FReportImage.AddRowString("No");
                                break;
                            default:
                                FReportImage.AddRowString(string.Empty);
                                break;
                        }
                        // Capacity is rounded half away from zero, so 1234.5 becomes 1235. It is
                        // then capped at HCM2010_MAX_CAPACITY before printing.
                        value = (int)Math.Round(Convert.ToDouble(synSignal.mHCM2010.IntCapacityN[1, curNema]), MidpointRounding.AwayFromZero);
                        if (value > CommonConstants.HCM2010_MAX_CAPACITY)
                            value = CommonConstants.HCM2010_MAX_CAPACITY;
                        FReportImage.AddRowInteger((int)value);

                        // Looks up this lane group's index in the project's HCM 2010 node data.
                        // The platoon ratio is fetched by that index rather than by NEMA number.
                        vol = HCM2010_SignalSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM2010SignalNodeData, synSignal, (CoreLaneGroup)synLG);
                        double pr = synSignal.mHCM2010.GetMovementPlatoonRatio(vol);
                        // Rounds the platoon ratio half up to two decimals before printing.
                        // Example: 0.875 gives floor(0.5 + 87.5) = 88, which prints as 0.88.
                        FReportImage.AddRowFloat(Math.Floor(0.5 + pr * 100)/100, 2);

                        FReportImage.AddRowFloat(synSignal.mHCM2010.IntPortionOnGreenN[1, curNema], 2);
                        // Lane-group delay and LOS are looked up by approach and direction, not
                        // through the NEMA-indexed arrays.
                        FReportImage.AddRowFloat(synSignal.mHCM2010.MovementControlDelay(appId, dirLaneGroup), 1);
                        FReportImage.AddRowString(synSignal.mHCM2010.MovementLOS(appId, dirLaneGroup));
                        if (curNema == nemaPrimeDirection)
                        {
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM2010.IntApproachVolume[1, nemaThroughDirection]), MidpointRounding.AwayFromZero));
                            delay = synSignal.mHCM2010.IntApproachDelay[1, nemaThroughDirection];
                            FReportImage.AddRowFloat(delay, 1);
                            // With an approach volume of exactly zero, the LOS cell stays blank,
                            // although the delay above is still printed.
                            if (synSignal.mHCM2010.IntApproachVolume[1, nemaThroughDirection] == 0.0)
                                FReportImage.AddRowString(string.Empty);
                            else
                                FReportImage.AddRowString(synSignal.mHCM2010.LOSByDelay(delay));
                        }
                        else
                        {
                            // Non-prime columns fill the three approach rows with blanks.
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                        }
                    }
                }
            }
            // Moves below the movement section and starts the timer section. Its label column is
            // written next, in the same order the timer columns fill their values further down.
            FReportImage.ToSectionBottomRow();
            FReportImage.StartNewSection();
            // The "Timer:" header row is matched by the timer number in each value column. The ten
            // rows after it match the ten values written for an assigned timer, or the ten rows
            // skipped for an unassigned one.
            FReportImage.AddRowString("   Timer:");
            FReportImage.AddRowString("Assigned Phs");
            FReportImage.AddRowString("Case No");
            FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
            FReportImage.AddRowString("Change Period (Y+Rc), s");
            FReportImage.AddRowString("Max Green (Gmax), s");
            FReportImage.AddRowString("Max Allow Headway (MAH), s");
            FReportImage.AddRowString("Max Q Clear (g_c+l1), s");
            FReportImage.AddRowString("Green Ext Time (g_e), s");
            FReportImage.AddRowString("Prob of Phs Call (p_c)");
            FReportImage.AddRowString("Prob of Max Out (p_x)");
            // Three movement blocks (left, through, right), each made of a section separator and
            // title row plus two data rows. Value columns skip the title row with SkipRows(1).
            for (i = 1; i <= 3; ++i)
            {
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                if (i == 1)
                    FReportImage.AddRowString("Left-Turn Movement Data");
                else if (i == 2)
                    FReportImage.AddRowString("Through Movement Data");
                else if (i == 3)
                    FReportImage.AddRowString("Right-Turn Movement Data");
                FReportImage.AddRowString("Assigned Mvmt");
                FReportImage.AddRowString("Mvmt Sat Flow, veh/h");
            }
            // Three lane-group blocks (left, middle, right). Each has seven common rows and twenty
            // closing rows, and the left and right blocks add their own extra rows in between.
            for (i = 1; i <= 3; ++i)
            {
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                if (i == 1)
                    FReportImage.AddRowString("Left Lane Group Data");
                else if (i == 2)
                    FReportImage.AddRowString("Middle Lane Group Data");
                else if (i == 3)
                    FReportImage.AddRowString("Right Lane Group Data");
                FReportImage.AddRowString("Assigned Mvmt");
                FReportImage.AddRowString("Lane Assignment");
                FReportImage.AddRowString("Lanes in Grp");
                FReportImage.AddRowString("Grp Vol (v), veh/h");
                FReportImage.AddRowString("Grp Sat Flow (s), veh/h/ln");
                FReportImage.AddRowString("Q Serve Time (g_s), s");
                FReportImage.AddRowString("Cycle Q Clear Time (g_c), s");
                // Only the left block carries the eight permitted-left-turn rows and only the
                // right block the three protected-right-turn rows, each set framed by line
                // separators. The value loop uses the same branches on multiGroup.
                if (i == 1)
                {
                    FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                    FReportImage.AddRowString("Perm LT Sat Flow (s_l), veh/h/ln");
                    FReportImage.AddRowString("Shared LT Sat Flow (s_sh), veh/h/ln");
                    FReportImage.AddRowString("Perm LT Eff Green (g_p), s");
                    FReportImage.AddRowString("Perm LT Serve Time (g_u), s");
                    FReportImage.AddRowString("Perm LT Q Serve Time (g_ps), s");
                    FReportImage.AddRowString("Time to First Blk (g_f), s");
                    FReportImage.AddRowString("Serve Time pre Blk (g_fs), s");
                    FReportImage.AddRowString("Prop LT Inside Lane (P_L)");
                    FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                }
                else if (i == 3)
                {
                    FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                    FReportImage.AddRowString("Prot RT Sat Flow (s_R), veh/h/ln");
                    FReportImage.AddRowString("Prot RT Eff Green (g_R), s");
                    FReportImage.AddRowString("Prop RT Outside Lane (P_R)");
                    FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                }
                FReportImage.AddRowString("Lane Grp Cap (c), veh/h");
                FReportImage.AddRowString("V/C Ratio (X)");
                FReportImage.AddRowString("Avail Cap (c_a), veh/h");
                FReportImage.AddRowString("Upstream Filter (I)");
                FReportImage.AddRowString("Uniform Delay (d1), s/veh");
                FReportImage.AddRowString("Incr Delay (d2), s/veh");
                FReportImage.AddRowString("Initial Q Delay (d3), s/veh");
                FReportImage.AddRowString("Control Delay (d), s/veh");
                FReportImage.AddRowString("1st-Term Q (Q1), veh/ln");
                FReportImage.AddRowString("2nd-Term Q (Q2), veh/ln");
                FReportImage.AddRowString("3rd-Term Q (Q3), veh/ln");
                // The queue percentile configured on the signal's network goes into the label
                // text. For example, 95 gives "%ile Back of Q (95%), veh/ln".
                multiGroup = ((SynNetwork)((CoreNode)synSignal).GetNodeNet()).GetQueueLengthPercentile();
                FReportImage.AddRowString("%ile Back of Q Factor (f_B%)");
                FReportImage.AddRowString("%ile Back of Q (" + Convert.ToString(multiGroup) + "%), veh/ln");
                FReportImage.AddRowString("%ile Storage Ratio (RQ%)");
                FReportImage.AddRowString("Initial Q (Qb), veh");
                FReportImage.AddRowString("Final (Residual) Q (Qe), veh");
                FReportImage.AddRowString("Sat Delay (ds), s/veh");
                FReportImage.AddRowString("Sat Q (Qs), veh");
                FReportImage.AddRowString("Sat Cap (cs), veh/h");
                FReportImage.AddRowString("Initial Q Clear Time (tc), h");
            }
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();
            FReportImage.AddTabs6();
            // Column setup is run again for this section before the fixed timer columns are
            // filled.
            DoReportSetupColumns(TReportType.rptHCM2010SignalizedDetail, new SetOf<TReportOptionsEnum>()
                              {
                                TReportOptionsEnum.irVolumeInputs
                              }, synSignal);
            // Resets the footnote set and clears the project's overridden-value flag before the
            // timer values are written.
            FFootNotes = new SetOf<TFootNotesEnum>();
            SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
            // One value column per timer, with j running from 1 to 8. Each column returns to the
            // top of the timer section before appending.
            for (i = 0; i <= 7; ++i)
            {
                FReportImage.ToSectionTopRow();
                j = i + 1;
                if (i < 8)
                {
                    FReportImage.StartColumn();
                    FReportImage.AddRowInteger(j);
                    // TimerPhaseAssign at index 0 is the phase assigned to the timer. When it is
                    // 0, the ten timer rows are skipped so the movement and lane-group blocks
                    // below stay aligned with their labels.
                    if (synSignal.mHCM2010.TimerPhaseAssign[1, j, 0] != 0)
                    {
                        FReportImage.AddRowInteger(synSignal.mHCM2010.TimerPhaseAssign[1, j, 0]);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.caseNo[1, j], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerDuration[1, j], 1);
                        // When the phase's intergreen does not equal the sum of its yellow and red
                        // times, the change period and max green are printed as text with a "* "
                        // prefix, for example "* 4.5". The asterisk ties to the clearance-time
                        // note in the Notes section.
                        if (SynConstants.DoHCM2010IsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(j, synSignal.mHCM2010))
                        {
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerIntergreen[1, j], 1);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerMaxGreen[1, j], 1);
                        }
                        else
                        {
                            FReportImage.AddRowString("* " + synSignal.mHCM2010.TimerIntergreen[1, j].ToString("F1"));
                            FReportImage.AddRowString("* " + synSignal.mHCM2010.TimerMaxGreen[1, j].ToString("F1"));
                        }
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerMaxAllowHdwy[1, j], 1);
                        // Index 0 of TimerQueClearTime is the timer-level value. Indexes 1 to 3
                        // are read per lane group further down.
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerQueClearTime[1, j, 0], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGreenExtension[1, j], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerProbOfPhaseCall[1, j], 2);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerProbMaxOut[1, j], 2);
                    }
                    else
                    {
                        FReportImage.SkipRows(10);
                    }
                    // Movement blocks 1 to 3 match the left, through and right labels. SkipRows(1)
                    // passes each block's title row, and an unassigned movement skips both of its
                    // data rows.
                    for (multiGroup = 1; multiGroup <= 3; ++multiGroup)
                    {
                        FReportImage.SkipRows(1);
                        if (synSignal.mHCM2010.TimerPhaseAssign[1, j, multiGroup] != 0)
                        {
                            FReportImage.AddRowInteger(synSignal.mHCM2010.TimerPhaseAssign[1, j, multiGroup]);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerMvmtSatFlow[1, j, multiGroup], 0);
                        }
                        else
                        {
                            FReportImage.SkipRows(2);
                        }
                    }
                    // Lane-group blocks are written for every timer, including when
                    // TimerPhaseAssign for the group is 0.
                    for (multiGroup = 1; multiGroup <= 3; ++multiGroup)
                    {
                        FReportImage.SkipRows(1);
                        FReportImage.AddRowInteger(synSignal.mHCM2010.TimerPhaseAssign[1, j, multiGroup]);
                        FReportImage.AddRowString(synSignal.mHCM2010.TimerGroupAssignedLanes[1, j, multiGroup]);
                        FReportImage.AddRowInteger(synSignal.mHCM2010.TimerGroupLanes[1, j, multiGroup]);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupVolume[1, j, multiGroup], 0);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupSatFlow[1, j, multiGroup], 0);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerQueServeTime[1, j, multiGroup], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerQueClearTime[1, j, multiGroup], 1);
                        // The permitted-left and protected-right values are stored per timer, not
                        // per group. They are printed only inside the left or right block so they
                        // land beside the extra labels for that block.
                        if (multiGroup == 1)
                        {
                            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerPermSatFlow[1, j], 0);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGdiffSatFlow[1, j], 0);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerPermEffGreen[1, j], 1);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerPermServeTime[1, j], 1);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerPermQueServeTime[1, j], 1);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerTimeToFirstBlk[1, j], 1);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerQueServeTimeBeforeBlk[1, j], 1);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerPortionLeftsInsideLane[1, j], 2);
                            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        }
                        else if (multiGroup == 3)
                        {
                            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerProtRTSatFlow[1, j], 1);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerProtRTEffGreen[1, j], 1);
                            FReportImage.AddRowFloat(synSignal.mHCM2010.TimerPortionRightsOutsideLane[1, j], 2);
                            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        }
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupCapacity[1, j, multiGroup], 0);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerVolumeToCapacity(j, multiGroup), 2);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupAvailCapacity[1, j, multiGroup], 0);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupFilterFactor[1, j, multiGroup], 2);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupUniformDelay[1, j, multiGroup], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupIncDelay[1, j, multiGroup], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupD3Delay[1, j, multiGroup], 1);
                        // timerDelay first holds the control delay and is then reused for the
                        // percentile back of queue.
                        timerDelay = synSignal.mHCM2010.TimerControlDelay(j, multiGroup);
                        FReportImage.AddRowFloat(timerDelay, 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupUniformQueue[1, j, multiGroup], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupIncQueue[1, j, multiGroup], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupQ3Queue[1, j, multiGroup], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupQueFactor[1, j, multiGroup], 2);
                        // Percentile back of queue = (Q1 + Q2) × f_B + Q3. Example: Q1 = 4.0, Q2 =
                        // 1.0, f_B = 1.20 and Q3 = 0.5 give 6.5 veh/ln.
                        timerDelay = (synSignal.mHCM2010.TimerGroupUniformQueue[1, j, multiGroup] +
                          synSignal.mHCM2010.TimerGroupIncQueue[1, j, multiGroup]) *
                          synSignal.mHCM2010.TimerGroupQueFactor[1, j, multiGroup] +
                          synSignal.mHCM2010.TimerGroupQ3Queue[1, j, multiGroup];
                        FReportImage.AddRowFloat(timerDelay, 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupStorageRatio[1, j, multiGroup], 2);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupInitialQue[1, j, multiGroup], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupFinalQue[1, j, multiGroup], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupSaturatedDelay[1, j, multiGroup], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupSaturatedQueue[1, j, multiGroup], 1);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupSaturatedCapacity[1, j, multiGroup], 0);
                        FReportImage.AddRowFloat(synSignal.mHCM2010.TimerGroupQueClearTime[1, j, multiGroup], 1);
                    }
                }
            }
            // The intersection summary starts below the timer section as a new section, with the
            // label and value combined in one string.
            FReportImage.ToSectionBottomRow();
            FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            FReportImage.AddRowString("Intersection Summary");
            // Both the delay and the LOS come from NodeDelay, so the reported LOS always matches
            // the printed intersection delay.
            FReportImage.AddRowString("HCM 2010 Ctrl Delay, s/veh" + "\t\t\t" + "\x0006" +
              synSignal.mHCM2010.NodeDelay().ToString("F1"));
            FReportImage.AddRowString("HCM 2010 LOS" + "\t\t\t" + "\x0006" +
              synSignal.mHCM2010.LOSByDelay(synSignal.mHCM2010.NodeDelay()));
  
            // The Notes heading appears only when the helper reports at least one applicable note.
            // Each note below still checks its own flag.
            if (DoAreAnyNotesApplicableToSignalHCM2010Report(synSignal))
            {
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                FReportImage.AddRowString("Notes");
                if (synSignal.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                {
                    FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                }
                if (synSignal.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser)
                {
                    FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                }
                if (synSignal.nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected)
                {
                    FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                }
                // The U-turn note needs both conditions: a U-turn exists at the signal and the
                // user approved ignoring U-turns.
                if(HCMSignalizedCommon.VerifyIfUTurnExists(synSignal) && synSignal.nodeScenario.mHCM2010UserApprovedIgnoreUTurns)
                {
                    FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                }
                if (SynConstants.DoHCM2010IsClearanceTimesChanged(synSignal.mHCM2010))
                {
                    // Explains the "* " prefix given to the change period and max green values in
                    // the timer columns.
                    FReportImage.AddRowString("* HCM 2010 computational engine requires equal clearance times for the phases crossing the barrier.");
                }
                if (synSignal.nodeScenario.mHCM2010UserApprovedOverlapModification == true)
                {
                    FReportImage.AddRowString("User approved changes to right turn type.");
                }

                // Approach slots 1 to 9 are checked and null slots are skipped. The shared
                // left-right note is added once for each flagged approach, so the same sentence
                // can appear more than once.
                for (int index = 1; index <= 9; index++)
                {
                    if(synSignal.mApproachs[index] != null && synSignal.mApproachs[index].approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR == true)
                    {
                        FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Contoso's interpretation of HCM 2010 to continue analysis.");
                    }
                }
            }

            // Before rendering, standard tabs are restored, column pictures are switched on, and
            // the signal and its time plan are attached to the image. Colour drawing is requested
            // only when the report display is rptColor.
            FPrintContext.StdTabs(false);
            FReportImage.bDoColumnPic = true;
            FReportImage.SetReportImageNode(synSignal, (SynTimePlan)synSignal.GetTimePlan(), FReportInfo.Display == eReportDisplay.rptColor);
            FReportImage.Render(FPrintContext, FReportInfo);
        }

        #endregion
    }
}
