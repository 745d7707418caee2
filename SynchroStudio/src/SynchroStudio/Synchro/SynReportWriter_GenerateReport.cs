/*
 * Builds and renders the HCM 6th signalized intersection capacity report for one node. It runs the
 * HCM 6th computation on the signal first. If that returns a message, the message alone is
 * rendered. Otherwise the method fills FReportImage in three parts: a label column and
 * per-movement value columns for the approach section; eight timer columns with movement and
 * lane-group subsections; and a summary with optional notes. In each section the labels must be
 * written and the first column finished before DoReportSetupColumns runs. Every value column must
 * then emit rows in exactly the label order, so the grid stays aligned.
 */
using System;
using System.Linq;
using System.Drawing;

#region Helper Classes
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
#endregion

#region Data Models
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.DataModels;
using SynchroStudio.Common.SupportClasses;
#endregion

#region Interfaces
using SynchroStudio.Synchro.Interfaces;
#endregion


namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter: ISynReportWriter
    {
        /// <summary>
        /// Writes the full detail report for one intersection into the shared report image and
        /// print context. Each value column fills rows by position, not by label. Any branch that
        /// has no value therefore writes an empty string or skips rows so later rows keep their
        /// place. Adding or removing a label row needs the matching change in every branch that
        /// fills that section.
        /// </summary>
        private void GenerateReport_HCM6thSignalizedIntersectionCapacityAnalysis(CoreIntersection node)
        {

            int i, j;
            SynLaneGroup lg;
            DirectionEnum d, op;
            // Filled by GetShareDirections for each column's lane group and used only to decide
            // the "<" and ">" shared-lane markers on the Lane Configurations row.
            DirectionEnum shareD = DirectionEnum.LN_NONE, shareO = DirectionEnum.LN_NONE;

            string str;

            SynSignal intersection;
            int phs, SigCase;

            string message;
            float delay;
            
            double numCases, queGrowth, groupDelay;
            int mvmtPhs;

            // Holds the rounded, capped capacity; it is declared 64-bit but filled from an
            // int-rounded value and cast back to int for output.
            Int64 ln;

            // Clearing happens before the type check, so a non-signal node leaves an emptied image
            // and nothing is rendered for it.
            FReportImage.clear();
            if (!(node is SynSignal))
                return;

            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

            intersection = (SynSignal)node;
            // The computation receives the signal by ref and returns a message; an empty string
            // means success, and any other text becomes the entire report.
            message =  HCMSignalizedComputation.PerformHCM6thComputation(ref intersection, true);
            if (message != string.Empty)
            {
                // On failure only the message row is rendered, with no column header, and the
                // method returns before CalcHCMDelay or any data rows run.
                FReportImage.title = string.Empty;
                FPrintContext.SetTitle("HCM 6th Signalized Intersection Capacity Analysis");
                FReportImage.NoColumnHeader();
                FReportImage.AddRowString(message);
                FReportImage.Render(FPrintContext, FReportInfo);
                return;
            }

            // Runs only after a successful computation; the rows below read their results from
            // intersection.mHCM6th arrays indexed with first index 1.
            intersection.CalcHCMDelay();

            // $ Title
            FReportImage.title = " ";
            FPrintContext.SetTitle("HCM 6th Signalized Intersection Capacity Analysis");

            // $ Report Image -------------------------------------
            FReportImage.AddRowString("Movement");
            FReportImage.bDoColumnPic = true;

            // Section A
            FReportImage.laneConfigRow = FReportImage.UsedRows();
            FReportImage.AddRowString("Lane Configurations");
            FReportImage.AddRowString("Traffic Volume (veh/h)");
            FReportImage.AddRowString("Future Volume (veh/h)");

            // From here to Approach LOS there are 20 labels; the value loop below writes the same
            // 20 rows, in this order, for every mapped movement.
            FReportImage.AddRowString("Number");
            FReportImage.AddRowString("Initial Q, veh");
            FReportImage.AddRowString("Ped-Bike Adj (A_pbT)");
            FReportImage.AddRowString("Parking Bus Adj");
            

            FReportImage.AddRowString("Work Zone On Approach");
            FReportImage.AddRowString("Lanes Open During Work Zone");

            FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
            FReportImage.AddRowString("Adj Flow Rate, veh/h");
            FReportImage.AddRowString("Peak Hour Factor");
            FReportImage.AddRowString("Percent Heavy Veh, %");
            FReportImage.AddRowString("Opposing Right Turn Influence");
            FReportImage.AddRowString("Cap, veh/h");
            FReportImage.AddRowString("HCM Platoon Ratio");
            FReportImage.AddRowString("Prop Arrive On Green");
            FReportImage.AddRowString("Unsig. Movement Delay");
            FReportImage.AddRowString("Ln Grp Delay, s/veh");
            FReportImage.AddRowString("Ln Grp LOS");
            FReportImage.AddRowString("Approach Vol, veh/h");
            FReportImage.AddRowString("Approach Delay, s/veh");
            FReportImage.AddRowString("Approach LOS");

            // Marks the bottom of the approach section so ToSectionBottomRow can later jump past
            // every value column, whatever its length.
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();

            // The loop below reads the column count, approach ids and directions that the report
            // image holds after this call, so this must follow FinishFirstColumn.
            DoReportSetupColumns(TReportType.rptHCM6thSignalizedDetail, new SetOf<TReportOptionsEnum>(TReportOptionsEnum.irVolumeInputs), node);

            // Fill in Approach data
            for (i = 0; i <= FReportImage.mReportImageColNum-1; i++)
            {
                FReportImage.StartColumn();
                // Every column restarts at the section's first row, so a column that stops early
                // leaves its remaining rows blank rather than shifting the next column.
                FReportImage.SetCurFirstRow();
                
                j = FReportImage.mReportColumnAppId[i];
                d = FReportImage.mReportColumnDir[i];
                lg = (SynLaneGroup)node.GetLG(j, d);

                // A column whose approach and direction have no lane group is skipped entirely and
                // stays blank, including its Movement header.
                if (lg == null)
                    continue;

                FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(j, d));

                // $ Lane Configurations
                SynApproach app = lg.SLaneGroupSApproach();
                // The lane count text is prefixed with "<" when the lane group in the shareD
                // direction is marked shared by settings, and suffixed with ">" for shareO, giving
                // "<x>" when both apply.
                str = GrapHelpUnitUnit.dStr(lg.mLaneGroupLanesNumber);
                app.GetShareDirections(d, ref shareO, ref shareD);
                if (shareD != DirectionEnum.LN_NONE && (app.lngrps[(byte)shareD].mIsSharedBySettings)) str = "<" + str;
                if (shareO != DirectionEnum.LN_NONE && (app.lngrps[(byte)shareO].mIsSharedBySettings)) str = str + ">";
                FReportImage.AddRowString(str);

                FReportImage.AddRowInteger(lg.laneGroupScenario.mLaneGroupVolume, 0);
                FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(lg), 0);

                // SigCase is the NEMA movement number for this approach and direction. It is the
                // second index into every IntxxxN array below, and zero means the movement has no
                // HCM mapping.
                SigCase = intersection.mHCM6th.ApproachMovementToNema(j, d);

                if (SigCase == 0)
                {
                    // An unmapped movement writes 15 blank rows and moves to the next column; the
                    // last five of its 20 data rows are simply left empty.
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
                    continue;
                }

                // phs is the NEMA number of the approach's prime direction and mvmtPhs that of its
                // through movement. Approach totals are printed only in the column whose SigCase
                // equals phs, and they are read at index mvmtPhs.
                op = app.FindPrimeDirection();
                phs = intersection.mHCM6th.ApproachMovementToNema(approach_id: j, direction: op);
                mvmtPhs = intersection.mHCM6th.ApproachMovementToNema(approach_id: j, direction: DirectionEnum.LN_THRU);

                FReportImage.AddRowInteger(SigCase, 0);
                // AwayFromZero makes 2.5 round to 3, where the default banker's rounding would
                // give 2; the same rule is used for the saturation flow and capacity rows.
                FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(intersection.mHCM6th.IntInitialQueN[1, SigCase]), MidpointRounding.AwayFromZero), 0);

                // The pedestrian-bicycle adjustment is shown only for odd movement numbers; cases
                // 2, 4, 6 and 8 get a blank row.
                switch (SigCase)
                {
                    case 2:
                    case 4:
                    case 6:
                    case 8:
                        FReportImage.AddRowString(string.Empty);
                        break;
                    default:
                        FReportImage.AddRowFloat(intersection.mHCM6th.IntPedBikeSatFlowAdjN[1, SigCase], 2);
                        break;
                }
                FReportImage.AddRowFloat(intersection.mHCM6th.IntParkBusSatFlowAdjN[1, SigCase], 2);

                // The work-zone Yes/No is written once per approach, in the prime-direction
                // column; other columns of that approach get a blank row.
                if (lg.LaneGroupApproach().FindPrimeDirection() == lg.mLaneGroupDirection)
                {
                    if (lg.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach)
                    {
                        FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        FReportImage.AddRowString("No");
                    }
                }
                else
                {
                    FReportImage.AddRowString(string.Empty);
                }

                // Lanes open is blank for right-turn groups, when the approach has no work zone,
                // or when the group has zero lanes. Otherwise the overridable lane count is
                // printed as an integer.
                if (new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(lg.mLaneGroupDirection)
                    || !lg.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach
                    || (lg.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach
                      && lg.mLaneGroupLanesNumber == 0))
                {
                    FReportImage.AddRowString(string.Empty);
                }
                else
                {
                    FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(lg.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone), 0);
                }

                FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(intersection.mHCM6th.IntSatFlowN[1, SigCase]), MidpointRounding.AwayFromZero), 0);

                FReportImage.AddRowFloat(intersection.mHCM6th.IntVolumeN[1, SigCase], 0);

                // The stored peak hour factor is a percentage, so 92 is printed as 0.92.
                FReportImage.AddRowFloat(lg.laneGroupScenario.mPeakHourFactor / 100d, 2);
                FReportImage.AddRowFloat(intersection.mHCM6th.IntPctHeavyVehN[1, SigCase], 0);
                // Opposing right-turn influence is shown only for odd movement numbers, and any
                // stored value other than exactly "Yes" prints as "No".
                switch (SigCase)
                {
                    case 1:
                    case 3:
                    case 5:
                    case 7:
                        FReportImage.AddRowString(intersection.mHCM6th.IntRightLaneInfluenceN[1, SigCase] == "Yes" ? "Yes" : "No");
                        break;
                    default:
                        FReportImage.AddRowString(string.Empty);
                        break;
                }
                ln = (int)Math.Round(Convert.ToDouble(intersection.mHCM6th.IntCapacityN[1, SigCase]), MidpointRounding.AwayFromZero);

                // Capacity is capped at HCM6th_MAX_CAPACITY after rounding, so any larger computed
                // value prints as the cap.
                ln = ln > CommonConstants.HCM6th_MAX_CAPACITY ? CommonConstants.HCM6th_MAX_CAPACITY : ln;

                // Right-turn groups to which unsignalized volume applies show a blank capacity;
                // all others print the capped value.
                if (new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2  }.Contains(lg.mLaneGroupDirection) && lg.IsUnsigVolumeApplicable())
                {
                    FReportImage.AddRowString(string.Empty);
                }
                else
                {
                    FReportImage.AddRowInteger((int)ln, 0);
                }

                // The platoon ratio is looked up by the lane group's local index in the project's
                // HCM 6th signal data, not by SigCase.
                var platoonratio = intersection.mHCM6th.GetMovementPlatoonRatio(SignalHCM6thSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, intersection, lg));
                // Rounds half up to two decimals before formatting: 0.996 becomes floor(99.6 +
                // 0.5) / 100 = 1.00, and 1.2345 becomes floor(123.45 + 0.5) / 100 = 1.23.
                FReportImage.AddRowFloat(Math.Floor((platoonratio * 100) + 0.5) / 100, 2);
                FReportImage.AddRowFloat(intersection.mHCM6th.IntPortionOnGreenN[1, SigCase], 2);

                // The unsignalized movement delay row is filled only when unsignalized volume
                // applies and the user chose to include it.
                if (lg.IsUnsigVolumeApplicable() && lg.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                {
                    FReportImage.AddRowFloat(intersection.mHCM6th.IntUnsigDelayN[1, SigCase], 2);
                }
                else
                {
                    FReportImage.AddRowString(string.Empty);        
                }
                // Unsignalized groups take delay from the scenario value stored in hundredths, so
                // 1234 prints as 12.3 with its LOS. If that delay is excluded, the row shows 0.0
                // with a blank LOS. Signalized groups use the movement's control delay and LOS.
                if (lg.IsUnsigVolumeApplicable())
                {
                    if (lg.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                    {
                        FReportImage.AddRowFloat(lg.laneGroupScenario.mHCM6thIntUnsigDelayN / 100d, 1);
                        FReportImage.AddRowString(intersection.mHCM6th.LOSByDelay(lg.laneGroupScenario.mHCM6thIntUnsigDelayN / 100f));
                    }
                    else
                    {
                        FReportImage.AddRowFloat(0, 1);
                        FReportImage.AddRowString(string.Empty);
                    }
                }
                else
                {
                    FReportImage.AddRowFloat(intersection.mHCM6th.MovementControlDelay(j, d), 1);
                    FReportImage.AddRowString(intersection.mHCM6th.MovementLOS(j, d));
                }

                // Approach totals appear in just one column per approach; the other columns of
                // that approach get three blank rows to keep alignment.
                if (SigCase == phs)
                {
                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(intersection.mHCM6th.IntApproachVolume[1, mvmtPhs]), MidpointRounding.AwayFromZero), 0);

                    // The delay is kept in a local so the LOS row rates the same value that was
                    // printed.
                    FReportImage.AddRowFloat(delay = intersection.mHCM6th.IntApproachDelay[1, mvmtPhs], 1);
                    // An approach with zero volume gets a blank LOS instead of a grade derived
                    // from its delay.
                    if (intersection.mHCM6th.IntApproachVolume[1, mvmtPhs] == 0)
                        FReportImage.AddRowString(string.Empty);
                    else
                        FReportImage.AddRowString(intersection.mHCM6th.LOSByDelay(delay));
                }
                else
                {
                    FReportImage.AddRowString(string.Empty);
                    FReportImage.AddRowString(string.Empty);
                    FReportImage.AddRowString(string.Empty);
                }
            }

            // Moving to the bottom of the approach section before StartNewSection places section B
            // below the longest column.
            FReportImage.ToSectionBottomRow();

            FReportImage.StartNewSection();
            // Section B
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

            int k;
            // Each of the three movement subsections has a title row and two data rows. Timer
            // columns skip the title with SkipRows(1) and skip both data rows when the movement is
            // unassigned.
            for (k = 1; k <= 3; k++)
            {
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                if (k == 1)
                {
                    FReportImage.AddRowString("Left-Turn Movement Data");
                }
                else if (k == 2)
                {
                    FReportImage.AddRowString("Through Movement Data");
                }
                else if (k == 3)
                {
                    FReportImage.AddRowString("Right-Turn Movement Data");
                }
                
                FReportImage.AddRowString("Assigned Mvmt");
                FReportImage.AddRowString("Mvmt Sat Flow, veh/h");
            }

            // Each lane-group subsection has 27 rows for left, 20 for middle and 23 for right. The
            // left adds eight permitted-left rows and the right adds three protected-right rows,
            // which match the j == 1 and j == 3 branches below.
            for (k = 1; k <= 3; k++)
            {
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                if (k == 1)
                {
                    FReportImage.AddRowString("Left Lane Group Data");
                }
                else if (k == 2)
                {
                    FReportImage.AddRowString("Middle Lane Group Data");
                }
                else if (k == 3)
                {
                    FReportImage.AddRowString("Right Lane Group Data");
                }
                FReportImage.AddRowString("Assigned Mvmt");
                FReportImage.AddRowString("Lane Assignment");
                FReportImage.AddRowString("Lanes in Grp");
                FReportImage.AddRowString("Grp Vol (v), veh/h");
                FReportImage.AddRowString("Grp Sat Flow (s), veh/h/ln");
                FReportImage.AddRowString("Q Serve Time (g_s), s");
                FReportImage.AddRowString("Cycle Q Clear Time (g_c), s");
                if (k == 1)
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
                else if (k == 3)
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
                // The queue percentile comes from the network, so a value of 50 gives the label
                // "%ile Back of Q (50%), veh/ln"; it is fetched again on each of the three passes.
                numCases = ((SynNetwork)intersection.GetNodeNet()).GetQueueLengthPercentile();
                FReportImage.AddRowString("%ile Back of Q Factor (f_B%)");
                FReportImage.AddRowString("%ile Back of Q (" + Convert.ToString(numCases) + "%), veh/ln");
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

            // Fill in Timer,Group Info in report
            FReportImage.AddTabs6();
            // Column setup runs again for section B. The loop below, however, writes eight fixed
            // timer columns rather than using the approach column list.
            DoReportSetupColumns(TReportType.rptHCM6thSignalizedDetail, new SetOf<TReportOptionsEnum>(TReportOptionsEnum.irVolumeInputs), node);

            // Footnotes and the project-wide overridden flag are reset here, before the timer
            // columns are written.
            FFootNotes = new SetOf<TFootNotesEnum>();


            SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;

            // i runs 0 to 7 and k is the timer number 1 to 8, the index used in every Timer array.
            for (i = 0; i <= 7; i++){
                // Each timer column starts at the top of section B, so the columns sit side by
                // side.
                FReportImage.ToSectionTopRow();
                k = i +1;
                if (i < 8)
                {
                    FReportImage.StartColumn();
                    FReportImage.AddRowInteger(k, 0);

                    // Third index 0 is the timer's own phase assignment, and 1 to 3 are its left,
                    // through and right entries. An unassigned timer skips all ten timer rows.
                    if (intersection.mHCM6th.TimerPhaseAssign[1, k, 0] != 0)
                    {
                        FReportImage.AddRowInteger(intersection.mHCM6th.TimerPhaseAssign[1, k, 0], 0);
                        FReportImage.AddRowFloat(intersection.mHCM6th.caseNo[1, k], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerDuration[1, k], 1);
                        
                        // When the check fails, intergreen and max green print as text with a "* "
                        // prefix and one decimal, for example "* 4.5". This ties them to the
                        // asterisked clearance-time note added in the notes section.
                        if(SynConstants.DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(k, intersection.mHCM6th))
                        {
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerIntergreen[1, k], 1);
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerMaxGreen[1, k], 1);
                        }
                        else
                        {
                            FReportImage.AddRowString("* " + intersection.mHCM6th.TimerIntergreen[1, k].ToString("F1"));
                            FReportImage.AddRowString("* " + intersection.mHCM6th.TimerMaxGreen[1, k].ToString("F1"));
                        }
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerMaxAllowHdwy[1, k], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerQueClearTime[1, k, 0], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGreenExtension[1, k], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerProbOfPhaseCall[1, k], 2);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerProbMaxOut[1, k], 2);
                    }
                    else
                    {
                        FReportImage.SkipRows(10);
                    }

                    for (j = 1; j <= 3; j++)
                    {
                        FReportImage.SkipRows(1);

                        if (intersection.mHCM6th.TimerPhaseAssign[1, k, j] != 0)
                        {
                            FReportImage.AddRowInteger(intersection.mHCM6th.TimerPhaseAssign[1, k, j], 0);
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerMvmtSatFlow[1, k, j], 0);
                        }
                        else
                        {
                            FReportImage.SkipRows(2);
                        }
                    }
                    // Lane-group rows are written for all three groups even when the assignment is
                    // zero, unlike the movement rows above, which are skipped.
                    for (j = 1; j <= 3; j++)
                    {

                        FReportImage.SkipRows(1);
                        FReportImage.AddRowInteger(intersection.mHCM6th.TimerPhaseAssign[1, k, j], 0);

                        FReportImage.AddRowString(intersection.mHCM6th.TimerGroupAssignedLanes[1, k, j]);
                        FReportImage.AddRowInteger(intersection.mHCM6th.TimerGroupLanes[1, k, j], 0);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupVolume[1, k, j], 0);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupSatFlow[1, k, j], 0);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerQueServeTime[1, k, j], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerQueClearTime[1, k, j], 1);

                        if (j == 1)
                        {
                            FReportImage.AddCurRowFormat(TLineFormat.lfLine);

                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerPermSatFlow[1, k], 0);
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerGdiffSatFlow[1, k], 0);
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerPermEffGreen[1, k], 1);
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerPermServeTime[1, k], 1);
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerPermQueServeTime[1, k], 1);
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerTimeToFirstBlk[1, k], 1);
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerQueServeTimeBeforeBlk[1, k], 1);
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerPortionLeftsInsideLane[1, k], 2);

                            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        }
                        else if (j == 3)
                        {
                            FReportImage.AddCurRowFormat(TLineFormat.lfLine);

                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerProtRTSatFlow[1, k], 1);
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerProtRTEffGreen[1, k], 1);
                            FReportImage.AddRowFloat(intersection.mHCM6th.TimerPortionRightsOutsideLane[1, k], 2);

                            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        }

                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupCapacity[1, k, j], 0);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerVolumeToCapacity(k, j), 2);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupAvailCapacity[1, k, j], 0);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupFilterFactor[1, k, j], 2);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupUniformDelay[1, k, j], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupIncDelay[1, k, j], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupD3Delay[1, k, j], 1);

                        // Control delay comes from a method rather than an array, and is printed
                        // after the three delay components.
                        groupDelay = intersection.mHCM6th.TimerControlDelay(k, j);
                        FReportImage.AddRowFloat(groupDelay, 1);

                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupUniformQueue[1, k, j], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupIncQueue[1, k, j], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupQ3Queue[1, k, j], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupQueFactor[1, k, j], 2);

                        // The percentile back of queue is computed here as (Q1 + Q2) × f_B + Q3.
                        // For example, Q1 = 4, Q2 = 1, f_B = 1.5 and Q3 = 0.5 give 8.0.
                        queGrowth = (intersection.mHCM6th.TimerGroupUniformQueue[1, k, j] + intersection.mHCM6th.TimerGroupIncQueue[1, k, j])
                            * intersection.mHCM6th.TimerGroupQueFactor[1, k, j] + intersection.mHCM6th.TimerGroupQ3Queue[1, k, j];
                        FReportImage.AddRowFloat(queGrowth, 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupStorageRatio[1, k, j], 2);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupInitialQue[1, k, j], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupFinalQue[1, k, j], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupSaturatedDelay[1, k, j], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupSaturatedQueue[1, k, j], 1);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupSaturatedCapacity[1, k, j], 0);
                        FReportImage.AddRowFloat(intersection.mHCM6th.TimerGroupQueClearTime[1, k, j], 1);



                    }
                }
            }

            //Summary
            FReportImage.ToSectionBottomRow();
            FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            FReportImage.AddRowString("Intersection Summary");
            FReportImage.AddRowString("HCM 6th Ctrl Delay, s/veh" + "\t\t\t" + '\u0006' + intersection.mHCM6th.NodeDelay().ToString("F1"));
            FReportImage.AddRowString("HCM 6th LOS" + "\t\t\t" + '\u0006' + intersection.mHCM6th.LOSByDelay(intersection.mHCM6th.NodeDelay()));
            

            #region Notes
            // Collects right-turn channel movements that are not signal-controlled,
            // comma-separated. strLTRT lists those whose unsignalized delay is included, and
            // strThru those where it is excluded.
            string strLTRT = string.Empty, strThru = string.Empty;
            for (i = 1; i <= 9; i++)
            {
                // Approach slots 1 to 9 are scanned and empty slots are skipped, so lgRT is only
                // read for existing approaches.
                if (intersection.mApproachs[i] == null) continue;
                var lgRT = (SynLaneGroup)intersection.mApproachs[i].lngrps[(byte)intersection.mApproachs[i].FindRightestDirection()];
                if (intersection.mApproachs[i].LaneGroupIsRightChannel(intersection.mApproachs[i].FindRightestDirection()) 
                    && intersection.mApproachs[i].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                {
                    if (lgRT.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                    {
                        if (strLTRT != string.Empty) strLTRT += ", ";
                        strLTRT += GrapHelpUnitUnit.MovementStr(intersection.mApproachs[i].mApproachId, lgRT.mLaneGroupDirection);
                    }
                    else
                    {
                        if (strThru != string.Empty) strThru += ", ";
                        strThru += GrapHelpUnitUnit.MovementStr(intersection.mApproachs[i].mApproachId, lgRT.mLaneGroupDirection);
                    }
                }
            }

            // The Notes section appears only when the helper reports an applicable note or either
            // movement list is non-empty.
            if (DoAreAnyNotesApplicableToSignalHCM6thReport(intersection)
                || (strLTRT != string.Empty)
                || (strThru != string.Empty))
            {
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                FReportImage.AddRowString("Notes");

                if (intersection.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");

                if (intersection.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser)
                    FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");

                if(intersection.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected)
                    FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");

                if (HCMSignalizedCommon.VerifyIfUTurnExists(intersection) && intersection.nodeScenario.mHCM6thUserApprovedIgnoreUTurns)
                    FReportImage.AddRowString("User approved ignoring U-Turning movement.");

                // This note explains the "* " prefixes written in the timer columns when clearance
                // times differ from the entered values.
                if (SynConstants.DoHCM6thIsClearanceTimesChanged(intersection.mHCM6th))
                    FReportImage.AddRowString("* HCM 6th Edition computational engine requires equal clearance times for the phases crossing the barrier.");

                if (intersection.nodeScenario.mHCM6thUserApprovedOverlapModification)
                    FReportImage.AddRowString("User approved changes to right turn type.");

                // One note line is written for each approach with the shared left-right flag, so
                // several flagged approaches repeat the same line.
                for (i = 1; i <= 9; i++)
                    if ((intersection.mApproachs[i] != null)
                        && (intersection.mApproachs[i].approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR))
                        FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Fabrikam's interpretation of HCM 6th to continue analysis.");

                // The movement lists produced above are wrapped in brackets, for example "[EBR,
                // SBR]", within the included and excluded delay notes.
                if (strLTRT != string.Empty) FReportImage.AddRowString("Unsignalized Delay for [" + strLTRT + "] is included in calculations of the approach delay and intersection delay.");

                if (strThru != string.Empty) FReportImage.AddRowString("Unsignalized Delay for [" + strThru + "] is excluded from calculations of the approach delay and intersection delay.");

            }
            #endregion

            // Standard tabs are restored before rendering. The node and its time plan are attached
            // with a color flag that is true only for color display, and then the image is
            // rendered.
            FPrintContext.StdTabs(false);
            FReportImage.bDoColumnPic = true;
            FReportImage.SetReportImageNode(intersection, (SynTimePlan)intersection.GetTimePlan(), FReportInfo.Display == eReportDisplay.rptColor);
            FReportImage.Render(FPrintContext, FReportInfo);
        }
    }
}
