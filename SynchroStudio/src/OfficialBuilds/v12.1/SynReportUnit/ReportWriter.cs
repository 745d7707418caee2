/*
 * Builds the HCM 6th signalized intersection capacity analysis page for one signal node in the
 * shared report image. It clears the image, runs the HCM 6th computation on the signal, and prints
 * only the returned error message if there is one. Otherwise it writes three parts: a movement
 * section with one column per lane group, a timer section with one column per phase 1 to 8, and an
 * intersection summary with optional notes. Each section first writes its label column and closes
 * it, then fills data columns that must add values in the same order as the labels. Blank strings
 * or SkipRows keep the columns aligned, and the page is rendered only at the end.
 */
namespace SynReportUnit;

using System;
using System.Linq;
using AdditionalClasses;
using CommonEnumerations;
using GrapHelpUnit;
using HCM6thSignalSupport;
using HCM6thSignalSupport_ParseData;
using SynApproachsUnit;
using SynchroStudio.Models.V12.Core;
using SynNetworkSUnit;
using SynNodeSUnit;
using SynReportImgUnit;
using SynTIAIntegrationDM;
using SynTimePlansUnit;
using static CommonConstants.CommonConstantsUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static SynReportUnit.SynReportUnitUnit;

/// <summary>
/// The <see cref="TReportWriter"/> class is an utility class to create basic report for the Synchro Studio.
/// </summary>
public partial class TReportWriter : IDisposable
{
    private sealed partial class lt
    {
        ///<summary>
        /// Create report page with HCM 6th section.
        ///</summary>
        internal void DoReportSignalHCM6thPage(TCIntersection node)
        {
            // The image is cleared before the type check, so a non-signal node leaves an empty
            // image and no rows from an earlier page remain.
            bhn.FReportImage.clear();

            // Only signals get this page; any other intersection type returns without rendering
            // anything.
            if (!(node is TSSignal))
            {
                return;
            }

            bhn.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

            TSSignal oTSSignal = (TSSignal)node;
            SignalHCM6thSupport cSignalHCM6thSupport = new SignalHCM6thSupport();
            // The computation receives the signal by ref and fills the mHCM6th arrays read
            // throughout this method; any non-empty returned string is treated as an error
            // message.
            string errorMssg = cSignalHCM6thSupport.PerformComputation(ref oTSSignal, false);

            // On failure the page shows only the title and the message, as one row with no column
            // header, then renders and returns. Delay calculation and all three sections are
            // skipped.
            if (errorMssg != string.Empty)
            {
                bhn.FReportImage.title = String.Empty;
                bhn.FPrintContext.SetTitle("HCM 6th Signalized Intersection Capacity Analysis");

                bhn.FReportImage.NoColumnHeader();
                bhn.FReportImage.AddRowString(errorMssg);
                bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);

                return;
            }

            // Runs only when the computation returned no message, before any computed value is
            // written to the report.
            oTSSignal.CalcHCMDelay();

            bhn.FReportImage.title = " ";
            bhn.FPrintContext.SetTitle("HCM 6th Signalized Intersection Capacity Analysis");
            // Label column of the movement section: each AddRowString defines one row, and each
            // data column in the loop below adds its values in this same order.
            bhn.FReportImage.AddRowString("Movement");

            bhn.FReportImage.bDoColumnPic = true;

            // UsedRows is read before the Lane Configurations label is added, so it records the
            // row count at the point where that label is written.
            bhn.FReportImage.laneConfigRow = bhn.FReportImage.UsedRows();

            bhn.FReportImage.AddRowString("Lane Configurations");
            bhn.FReportImage.AddRowString("Traffic Volume (veh/h)");
            bhn.FReportImage.AddRowString("Future Volume (veh/h)");
            bhn.FReportImage.AddRowString("Number");
            bhn.FReportImage.AddRowString("Initial Q, veh");
            bhn.FReportImage.AddRowString("Ped-Bike Adj (A_pbT)");
            bhn.FReportImage.AddRowString("Parking Bus Adj");
            bhn.FReportImage.AddRowString("Work Zone On Approach");
            bhn.FReportImage.AddRowString("Lanes Open During Work Zone");

            // Computed Lines
            bhn.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
            bhn.FReportImage.AddRowString("Adj Flow Rate, veh/h");
            bhn.FReportImage.AddRowString("Peak Hour Factor");
            bhn.FReportImage.AddRowString("Percent Heavy Veh, %");
            bhn.FReportImage.AddRowString("Opposing Right Turn Influence");
            bhn.FReportImage.AddRowString("Cap, veh/h");

            // HCM 6th new line
            bhn.FReportImage.AddRowString("HCM Platoon Ratio");
            bhn.FReportImage.AddRowString("Prop Arrive On Green");
            bhn.FReportImage.AddRowString("Unsig. Movement Delay");

            bhn.FReportImage.AddRowString("Ln Grp Delay, s/veh");
            bhn.FReportImage.AddRowString("Ln Grp LOS");
            bhn.FReportImage.AddRowString("Approach Vol, veh/h");
            bhn.FReportImage.AddRowString("Approach Delay, s/veh");
            bhn.FReportImage.AddRowString("Approach LOS");

            // The section bottom and closing of the label column must happen before the data
            // columns are set up and filled.
            bhn.FReportImage.SetSectionBottom();
            bhn.FReportImage.FinishFirstColumn();

            // The loop below reads the column count and each column's approach id and direction
            // from FReportImage after this call.
            bhn.DoReportSetupColumns(TReportType.rptSignalHCM6th, new SetOf<TReportOptionsEnum> { TReportOptionsEnum.irVolumeInputs }, oTSSignal);

            // Runs one iteration per report column, from 0 to mReportImageColNum - 1; when the
            // count is zero, no data column is written.
            for (int column = 0 ; column <= bhn.FReportImage.mReportImageColNum - 1 ; column++)
            {
                bhn.FReportImage.StartColumn();

                // Each column restarts at the section's first row so its values line up with the
                // labels written above.
                bhn.FReportImage.SetCurFirstRow();

                int appid = bhn.FReportImage.mReportColumnAppId[column];
                DirectionEnum direction = bhn.FReportImage.mReportColumnDir[column];

                // A null lane group leaves the column started but with no rows written.
                TSLaneGroup lg = (TSLaneGroup)oTSSignal.GetLG(appid, direction);

                if (lg == null)
                {
                    continue;
                }

                // The first value is the movement name, placed against the Movement label.
                bhn.FReportImage.AddRowString(MovementStr(appid, direction));

                TSApproach approach = lg.SLaneGroupSApproach();
                // The lane count string gets share markers. "<" is prefixed when the right
                // neighbour group is shared by settings, and ">" is appended when the left one is.
                // If dStr gives "2" and both neighbours are shared, the cell reads "<2>".
                String lanes = GrapHelpUnitUnit.dStr(lg.mLaneGroupLanesNumber);

                DirectionEnum right = DirectionEnum.LN_NONE;
                DirectionEnum left = DirectionEnum.LN_NONE;

                // Both neighbours start as LN_NONE, so a direction the call leaves unset adds no
                // marker.
                lg.SLaneGroupSApproach().GetShareDirections(direction, ref left, ref right);

                if (right != DirectionEnum.LN_NONE)
                {
                    if (approach.lngrps[(int)right].mIsSharedBySettings)
                    {
                        lanes = "<" + lanes;
                    }
                }

                if (left != DirectionEnum.LN_NONE)
                {
                    if (approach.lngrps[(int)left].mIsSharedBySettings)
                    {
                        lanes += ">";
                    }
                }

                bhn.FReportImage.AddRowString(lanes);
                bhn.FReportImage.AddRowInteger(lg.laneGroupScenario.mLaneGroupVolume);
                bhn.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(lg));
                // A result of 0 from the NEMA mapping is how a movement with no assigned phase is
                // detected. Phase numbers index the second dimension of the mHCM6th arrays below,
                // whose first index is always 1 in this method.
                int phase = oTSSignal.mHCM6th.ApproachMovementToNema(appid, direction);

                if (phase == 0)
                {
                    // if we did not find a phase due to unassigned phase, blank out the entire column
                    bhn.FReportImage.AddRowString(string.Empty);
                    // These 15 blanks fill one row per label from Number through Unsig. Movement
                    // Delay; the rows below that are left unwritten in this column.
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    bhn.FReportImage.AddRowString(string.Empty);
                    continue;
                }

                // The approach's prime direction and its phase decide which single column shows
                // the approach totals. primeThroughPhase is the through movement's phase and
                // indexes those totals.
                DirectionEnum primeDirection = approach.FindPrimeDirection();
                int primePhase = oTSSignal.mHCM6th.ApproachMovementToNema(appid, primeDirection);
                int primeThroughPhase = oTSSignal.mHCM6th.ApproachMovementToNema(appid, DirectionEnum.LN_THRU);

                // If found a phase, flush out details for that phase column

                bhn.FReportImage.AddRowInteger(Convert.ToInt32(phase));

                // Rounding uses AwayFromZero, so an initial queue of 2.5 prints as 3; the default
                // banker's rounding would give 2.
                bhn.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(oTSSignal.mHCM6th.IntInitialQueN[1, phase]), MidpointRounding.AwayFromZero)));

                // A_pbT is blank for phases 2, 4, 6 and 8; every other phase shows the
                // pedestrian-bike adjustment with two decimals.
                switch (phase)
                {
                    case 2:
                    case 4:
                    case 6:
                    case 8:
                        bhn.FReportImage.AddRowString(string.Empty); // A_pbT
                        break;
                    default:
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.IntPedBikeSatFlowAdjN[1, phase], 2);
                        break;
                }

                // Parking
                bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.IntParkBusSatFlowAdjN[1, phase], 2);

                // The work zone Yes or No appears only in the column for the approach's prime
                // direction, so each approach shows it once and its other columns stay blank.
                if (lg.LaneGroupApproach().FindPrimeDirection() == lg.mLaneGroupDirection)
                {
                    if (lg.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach)
                    {
                        bhn.FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        bhn.FReportImage.AddRowString("No");
                    }
                }
                else
                {
                    bhn.FReportImage.AddRowString(string.Empty);
                }

                // Lanes Open is blank in three cases: right-turn groups, approaches without a work
                // zone, and work zone approaches whose lane group has zero lanes. In all other
                // cases the scenario's lanes-open value is printed through OverridableToInt.
                if (new DirectionEnum[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(lg.mLaneGroupDirection) ||
                    !lg.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach ||
                    lg.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach && lg.mLaneGroupLanesNumber == 0)
                {
                    bhn.FReportImage.AddRowString(string.Empty); // Lanes Open During Work Zone blank for right turn or the work zone is not av
                }
                else
                {
                    bhn.FReportImage.AddRowInteger(OverridableToInt(lg.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone));
                }

                // Adjusted saturation flow is rounded away from zero to a whole vehicle count
                // before printing.
                bhn.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(oTSSignal.mHCM6th.IntSatFlowN[1, phase]), MidpointRounding.AwayFromZero)));
                bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.IntVolumeN[1, phase], 0);
                // The peak hour factor is stored scaled by 100. The double cast keeps the division
                // fractional, so 92 prints as 0.92.
                bhn.FReportImage.AddRowFloat((double)lg.laneGroupScenario.mPeakHourFactor / 100, 2);
                bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.IntPctHeavyVehN[1, phase], 0);

                // Opposing right turn influence is shown only for odd phases 1, 3, 5 and 7; any
                // value other than exactly "Yes" prints "No". Even phases get a blank row.
                if (phase == 1 || phase == 3 ||
                    phase == 5 || phase == 7)
                {
                    if (oTSSignal.mHCM6th.IntRightLaneInfluenceN[1, phase] == "Yes")
                    {
                        bhn.FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        bhn.FReportImage.AddRowString("No");

                    }
                }
                else
                {
                    bhn.FReportImage.AddRowString(string.Empty);       // Influence
                }

                // Capacity is rounded away from zero and then capped. Any computed value above
                // HCM6th_MAX_CAPACITY prints as that constant.
                int LaneGrpCap = (int)Math.Round(Convert.ToDouble(oTSSignal.mHCM6th.IntCapacityN[1, phase]), MidpointRounding.AwayFromZero);

                if (LaneGrpCap > HCM6th_MAX_CAPACITY)
                {
                    LaneGrpCap = HCM6th_MAX_CAPACITY;
                }

                // Right-turn groups with unsignalized volume get a blank capacity cell instead of
                // the capped value.
                if (new DirectionEnum[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(lg.mLaneGroupDirection)
                    && lg.IsUnsigVolumeApplicable())
                {
                    bhn.FReportImage.AddRowString(string.Empty);
                }
                else
                {
                    bhn.FReportImage.AddRowInteger(LaneGrpCap);
                }

                double platoonRatio = oTSSignal.mHCM6th.GetMovementPlatoonRatio(SignalHCM6thSupportParseData.GetCurrentLocalIndex(oTSSignal, lg));
                // Rounds to two decimals by adding 0.5 before flooring. A ratio of 0.876 gives
                // floor(88.1) / 100 = 0.88.
                bhn.FReportImage.AddRowFloat((Math.Floor(0.5 + platoonRatio * 100.0)) / 100.0, 2);
                bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.IntPortionOnGreenN[1, phase], 2);

                // The unsignalized movement delay row has a value only when it applies to the
                // group and the user chose to include it.
                if (lg.IsUnsigVolumeApplicable() && lg.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                {
                    bhn.FReportImage.AddRowFloat((float)oTSSignal.mHCM6th.IntUnsigDelayN[1, phase], 2);
                }
                else
                {
                    bhn.FReportImage.AddRowString(string.Empty);
                }

                // Three cases fill the delay and LOS rows. With unsignalized delay included, the
                // stored value is in hundredths: 1234 prints as 12.3, with LOS taken from 12.34.
                // With it applicable but excluded, the rows show 0.0 and a blank LOS. Otherwise
                // the signal's movement control delay and LOS are used.
                if (lg.IsUnsigVolumeApplicable())
                {
                    if (lg.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                    {
                        bhn.FReportImage.AddRowFloat(lg.laneGroupScenario.mHCM6thIntUnsigDelayN / 100.00, 1);
                        bhn.FReportImage.AddRowString(oTSSignal.mHCM6th.LOSByDelay(lg.laneGroupScenario.mHCM6thIntUnsigDelayN / 100.00F));
                    }
                    else
                    {
                        bhn.FReportImage.AddRowFloat(0, 1);
                        bhn.FReportImage.AddRowString(string.Empty);
                    }
                }
                else
                {
                    bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.MovementControlDelay(appid, direction), 1);
                    bhn.FReportImage.AddRowString(oTSSignal.mHCM6th.MovementLOS(appid, direction));
                }

                // Approach volume, delay and LOS appear only in the column whose phase equals the
                // prime direction's phase. They are read at the through phase's index; LOS is
                // blank when the approach volume is zero, even though the delay is still printed.
                if (phase == primePhase)
                {
                    bhn.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(oTSSignal.mHCM6th.IntApproachVolume[1, primeThroughPhase]), MidpointRounding.AwayFromZero)));

                    float appDelay = oTSSignal.mHCM6th.IntApproachDelay[1, primeThroughPhase];
                    bhn.FReportImage.AddRowFloat(appDelay, 1);

                    if (oTSSignal.mHCM6th.IntApproachVolume[1, primeThroughPhase] == 0)
                    {
                        bhn.FReportImage.AddRowString(string.Empty);
                    }
                    else
                    {
                        bhn.FReportImage.AddRowString(oTSSignal.mHCM6th.LOSByDelay(appDelay));
                    }
                }
                else
                {
                    bhn.FReportImage.AddRowString(String.Empty);
                    bhn.FReportImage.AddRowString(String.Empty);
                    bhn.FReportImage.AddRowString(String.Empty);
                }

            }  // for it = 0...columns

            // Moves below all rows written by the movement columns so that the timer section
            // starts after them.
            bhn.FReportImage.ToSectionBottomRow();  // end of header

            bhn.FReportImage.StartNewSection(); // start of timer
            // The Timer row later receives the phase number, and the ten labels after it match the
            // ten values, or the SkipRows(10), written for each phase.
            bhn.FReportImage.AddRowString("   Timer:");
            bhn.FReportImage.AddRowString("Assigned Phs");
            bhn.FReportImage.AddRowString("Case No");
            bhn.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
            bhn.FReportImage.AddRowString("Change Period (Y+Rc), s");
            bhn.FReportImage.AddRowString("Max Green (Gmax), s");
            bhn.FReportImage.AddRowString("Max Allow Headway (MAH), s");
            bhn.FReportImage.AddRowString("Max Q Clear (g_c+l1), s");
            bhn.FReportImage.AddRowString("Green Ext Time (g_e), s");
            bhn.FReportImage.AddRowString("Prob of Phs Call (p_c)");
            bhn.FReportImage.AddRowString("Prob of Max Out (p_x)");

            // There are three movement blocks, for left, through and right. Each block's title row
            // is passed over with SkipRows(1) in the data loop, followed by two rows that are
            // either filled or skipped together.
            for (int i = 1 ; i <= 3 ; i++)
            {
                bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);

                if (i == 1)
                {
                    bhn.FReportImage.AddRowString("Left-Turn Movement Data");
                }
                else if (i == 2)
                {
                    bhn.FReportImage.AddRowString("Through Movement Data");
                }
                else if (i == 3)
                {
                    bhn.FReportImage.AddRowString("Right-Turn Movement Data");
                }

                bhn.FReportImage.AddRowString("Assigned Mvmt");
                bhn.FReportImage.AddRowString("Mvmt Sat Flow, veh/h");
            }

            // There are three lane group blocks. The left block has eight extra permitted-left
            // rows and the right block has three protected-right rows; the data loop writes the
            // same extras for lgrp 1 and 3, keeping the 20 common rows below them aligned.
            for (int i = 1 ; i <= 3 ; i++)
            {
                bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);

                if (i == 1)
                {
                    bhn.FReportImage.AddRowString("Left Lane Group Data");
                }
                else if (i == 2)
                {
                    bhn.FReportImage.AddRowString("Middle Lane Group Data");
                }
                else if (i == 3)
                {
                    bhn.FReportImage.AddRowString("Right Lane Group Data");
                }

                bhn.FReportImage.AddRowString("Assigned Mvmt");
                bhn.FReportImage.AddRowString("Lane Assignment");
                bhn.FReportImage.AddRowString("Lanes in Grp");
                bhn.FReportImage.AddRowString("Grp Vol (v), veh/h");
                bhn.FReportImage.AddRowString("Grp Sat Flow (s), veh/h/ln");
                bhn.FReportImage.AddRowString("Q Serve Time (g_s), s");
                bhn.FReportImage.AddRowString("Cycle Q Clear Time (g_c), s");

                if (i == 1)
                {
                    bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                    bhn.FReportImage.AddRowString("Perm LT Sat Flow (s_l), veh/h/ln");
                    bhn.FReportImage.AddRowString("Shared LT Sat Flow (s_sh), veh/h/ln");
                    bhn.FReportImage.AddRowString("Perm LT Eff Green (g_p), s");
                    bhn.FReportImage.AddRowString("Perm LT Serve Time (g_u), s");
                    bhn.FReportImage.AddRowString("Perm LT Q Serve Time (g_ps), s");
                    bhn.FReportImage.AddRowString("Time to First Blk (g_f), s");
                    bhn.FReportImage.AddRowString("Serve Time pre Blk (g_fs), s");
                    bhn.FReportImage.AddRowString("Prop LT Inside Lane (P_L)");
                    bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                }
                else if (i == 3)
                {
                    bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                    bhn.FReportImage.AddRowString("Prot RT Sat Flow (s_R), veh/h/ln");
                    bhn.FReportImage.AddRowString("Prot RT Eff Green (g_R), s");
                    bhn.FReportImage.AddRowString("Prop RT Outside Lane (P_R)");
                    bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                }

                bhn.FReportImage.AddRowString("Lane Grp Cap (c), veh/h");
                bhn.FReportImage.AddRowString("V/C Ratio (X)");
                bhn.FReportImage.AddRowString("Avail Cap (c_a), veh/h");
                bhn.FReportImage.AddRowString("Upstream Filter (I)");
                bhn.FReportImage.AddRowString("Uniform Delay (d1), s/veh");
                bhn.FReportImage.AddRowString("Incr Delay (d2), s/veh");
                bhn.FReportImage.AddRowString("Initial Q Delay (d3), s/veh");
                bhn.FReportImage.AddRowString("Control Delay (d), s/veh");
                bhn.FReportImage.AddRowString("1st-Term Q (Q1), veh/ln");
                bhn.FReportImage.AddRowString("2nd-Term Q (Q2), veh/ln");
                bhn.FReportImage.AddRowString("3rd-Term Q (Q3), veh/ln");
                // The network's queue length percentile is placed in the label. A value of 95
                // gives "%ile Back of Q (95%), veh/ln".
                int percentileQueueLength = ((TSNetwork)oTSSignal.GetNodeNet()).GetQueueLengthPercentile();
                bhn.FReportImage.AddRowString("%ile Back of Q Factor (f_B%)");
                bhn.FReportImage.AddRowString("%ile Back of Q (" + Convert.ToString(percentileQueueLength) + "%), veh/ln");
                bhn.FReportImage.AddRowString("%ile Storage Ratio (RQ%)");

                bhn.FReportImage.AddRowString("Initial Q (Qb), veh");
                bhn.FReportImage.AddRowString("Final (Residual) Q (Qe), veh");
                bhn.FReportImage.AddRowString("Sat Delay (ds), s/veh");
                bhn.FReportImage.AddRowString("Sat Q (Qs), veh");
                bhn.FReportImage.AddRowString("Sat Cap (cs), veh/h");
                bhn.FReportImage.AddRowString("Initial Q Clear Time (tc), h");
            }

            bhn.FReportImage.SetSectionBottom();
            bhn.FReportImage.FinishFirstColumn();

            bhn.FReportImage.AddTabs6();

            // Column setup is repeated for the timer section before its data columns are written.
            bhn.DoReportSetupColumns(TReportType.rptSignalHCM6th, new SetOf<TReportOptionsEnum> { TReportOptionsEnum.irVolumeInputs }, oTSSignal);

            // The footnote set starts empty before the timer values are written.
            bhn.FFootNotes = new SetOf<TFootNotesEnum>();

            GrapHelpUnitUnit.ResetbOverridden();

            // There is one column per phase 1 to 8, and phase numbers index the timer arrays
            // directly.
            for (int column = 0 ; column <= 7 ; column++)
            {
                // Each phase column starts at the top of the timer section so its rows match the
                // timer labels.
                bhn.FReportImage.ToSectionTopRow();

                // columns goes from 0 to 7, so we need to add 1 to o
                int phase = column + 1;

                if (column < 8)
                {
                    bhn.FReportImage.StartColumn();

                    bhn.FReportImage.AddRowInteger(phase);

                    // A zero in slot 0 of TimerPhaseAssign means the phase has no timer data. The
                    // ten timer rows are then skipped so the blocks below stay aligned.
                    if (oTSSignal.mHCM6th.TimerPhaseAssign[1, phase, 0] != 0)
                    {
                        bhn.FReportImage.AddRowInteger(oTSSignal.mHCM6th.TimerPhaseAssign[1, phase, 0]);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.caseNo[1, phase], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerDuration[1, phase], 1);

                        // When the helper reports that intergreen does not equal red plus yellow,
                        // Change Period and Max Green are printed as text with a "* " prefix. An
                        // intergreen of 4.5 then prints as "* 4.5".
                        if (DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(phase, oTSSignal.mHCM6th))
                        {
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerIntergreen[1, phase], 1);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerMaxGreen[1, phase], 1);
                        }
                        else
                        {
                            bhn.FReportImage.AddRowString(
                                "* " + oTSSignal.mHCM6th.TimerIntergreen[1, phase].ToString("F1"));
                            bhn.FReportImage.AddRowString(
                                "* " + oTSSignal.mHCM6th.TimerMaxGreen[1, phase].ToString("F1"));
                        }

                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerMaxAllowHdwy[1, phase], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerQueClearTime[1, phase, 0], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGreenExtension[1, phase], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerProbOfPhaseCall[1, phase], 2);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerProbMaxOut[1, phase], 2);
                    }
                    else
                    {
                        bhn.FReportImage.SkipRows(10); // Skip whole section
                    }

                    // In the movement blocks, slots 1 to 3 follow the left, through and right
                    // block labels; an unassigned slot skips both of its rows.
                    for (int mvmt = 1 ; mvmt <= 3 ; mvmt++)
                    {
                        bhn.FReportImage.SkipRows(1);

                        if (oTSSignal.mHCM6th.TimerPhaseAssign[1, phase, mvmt] != 0)
                        {
                            bhn.FReportImage.AddRowInteger(oTSSignal.mHCM6th.TimerPhaseAssign[1, phase, mvmt]);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerMvmtSatFlow[1, phase, mvmt], 0);
                        }
                        else
                        {
                            bhn.FReportImage.SkipRows(2); // Skip whole section
                        }
                    }

                    // Lane group
                    for (int lgrp = 1 ; lgrp <= 3 ; lgrp++)
                    {
                        bhn.FReportImage.SkipRows(1);

                        bhn.FReportImage.AddRowInteger(oTSSignal.mHCM6th.TimerPhaseAssign[1, phase, lgrp]);
                        bhn.FReportImage.AddRowString(oTSSignal.mHCM6th.TimerGroupAssignedLanes[1, phase, lgrp]);
                        bhn.FReportImage.AddRowInteger(oTSSignal.mHCM6th.TimerGroupLanes[1, phase, lgrp]);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupVolume[1, phase, lgrp], 0);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupSatFlow[1, phase, lgrp], 0);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerQueServeTime[1, phase, lgrp], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerQueClearTime[1, phase, lgrp], 1);

                        // The extra rows are written only for lgrp 1 and 3, matching the labels
                        // added only for the left and right label blocks.
                        if (lgrp == 1)
                        {
                            bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerPermSatFlow[1, phase], 0);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGdiffSatFlow[1, phase], 0);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerPermEffGreen[1, phase], 1);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerPermServeTime[1, phase], 1);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerPermQueServeTime[1, phase], 1);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerTimeToFirstBlk[1, phase], 1);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerQueServeTimeBeforeBlk[1, phase], 1);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerPortionLeftsInsideLane[1, phase], 2);
                            bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        }
                        else if (lgrp == 3)
                        {
                            bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerProtRTSatFlow[1, phase], 1);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerProtRTEffGreen[1, phase], 1);
                            bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerPortionRightsOutsideLane[1, phase], 2);
                            bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        }

                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupCapacity[1, phase, lgrp], 0);
                        // V/C and control delay come from methods of mHCM6th instead of stored
                        // arrays.
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerVolumeToCapacity(phase, lgrp), 2);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupAvailCapacity[1, phase, lgrp], 0);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupFilterFactor[1, phase, lgrp], 2);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupUniformDelay[1, phase, lgrp], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupIncDelay[1, phase, lgrp], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupD3Delay[1, phase, lgrp], 1);

                        double controlDealy = oTSSignal.mHCM6th.TimerControlDelay(phase, lgrp);
                        bhn.FReportImage.AddRowFloat(controlDealy, 1);

                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupUniformQueue[1, phase, lgrp], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupIncQueue[1, phase, lgrp], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupQ3Queue[1, phase, lgrp], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupQueFactor[1, phase, lgrp], 2);

                        // Percentile back of queue is (Q1 + Q2) times f_B, plus Q3. With Q1 = 4.0,
                        // Q2 = 1.0, f_B = 1.8 and Q3 = 0.5, it prints 9.5.
                        double queue1 = (oTSSignal.mHCM6th.TimerGroupUniformQueue[1, phase, lgrp] + oTSSignal.mHCM6th.TimerGroupIncQueue[1, phase, lgrp]) * oTSSignal.mHCM6th.TimerGroupQueFactor[1, phase, lgrp] + oTSSignal.mHCM6th.TimerGroupQ3Queue[1, phase, lgrp];
                        bhn.FReportImage.AddRowFloat(queue1, 1);

                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupStorageRatio[1, phase, lgrp], 2);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupInitialQue[1, phase, lgrp], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupFinalQue[1, phase, lgrp], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupSaturatedDelay[1, phase, lgrp], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupSaturatedQueue[1, phase, lgrp], 1);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupSaturatedCapacity[1, phase, lgrp], 0);
                        bhn.FReportImage.AddRowFloat(oTSSignal.mHCM6th.TimerGroupQueClearTime[1, phase, lgrp], 1);
                    }
                }
            }

            // At the end of each column . . .

            bhn.FReportImage.ToSectionBottomRow();

            bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            bhn.FReportImage.AddRowString("Intersection Summary");
            // The summary value is appended to the label inside the same row string with one
            // decimal, and LOS is taken from the same node delay.
            bhn.FReportImage.AddRowString("HCM 6th Ctrl Delay, s/veh" + "\t\t\t\u0006" + oTSSignal.mHCM6th.NodeDelay().ToString("F1"));
            bhn.FReportImage.AddRowString("HCM 6th LOS" + "\t\t\t\u0006" + oTSSignal.mHCM6th.LOSByDelay(oTSSignal.mHCM6th.NodeDelay()));

            // These two lists collect channelized right turns that are not signal-controlled. They
            // are split by whether the user chose to include their unsignalized delay.
            string unsigApprList = string.Empty;
            string signedRTFromCH = string.Empty;

            // Approach slots 1 to 9 are checked, and null slots are skipped.
            for (int approachId = 1 ; approachId <= 9 ; approachId++)
            {
                if (oTSSignal.mApproachs[approachId] == null)
                {
                    continue;
                }

                // Only the approach's rightmost lane group is examined.
                TSLaneGroup nLaneGroup = (TSLaneGroup)oTSSignal.mApproachs[approachId].lngrps[(int)oTSSignal.mApproachs[approachId].FindRightestDirection()];

                // The movement is listed only when the rightmost group is a right channel whose
                // channel type differs from RT_CHANNELIZED_SIGNAL.
                if (oTSSignal.mApproachs[approachId].LaneGroupIsRightChannel(
                    oTSSignal.mApproachs[approachId].FindRightestDirection())
                    && (oTSSignal.mApproachs[approachId].mRightChannelType != RT_CHANNELIZED_SIGNAL))
                {
                    if (nLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                    {
                        // A ", " separator is added only when the list already has an entry, so
                        // two movements read as "first, second".
                        if (unsigApprList != string.Empty) unsigApprList += ", ";
                        unsigApprList += MovementStr(oTSSignal.mApproachs[approachId].mApproachId, nLaneGroup.mLaneGroupDirection);
                    }
                    else
                    {
                        if (signedRTFromCH != string.Empty) signedRTFromCH += ", ";
                        signedRTFromCH += MovementStr(oTSSignal.mApproachs[approachId].mApproachId, nLaneGroup.mLaneGroupDirection);
                    }
                }
            }

            // The Notes section is written only if some note applies or either list is non-empty.
            // The flag-based notes inside it print only when this block is entered.
            if (bhn.DoAreAnyNotesApplicableToSignalHCM6thReport(oTSSignal)
                || unsigApprList != string.Empty
                || signedRTFromCH != string.Empty)
            {
                bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                bhn.FReportImage.AddRowString("Notes");

                if (oTSSignal.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                {
                    bhn.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                }

                if (oTSSignal.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser)
                {
                    bhn.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                }

                if (oTSSignal.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected)
                {
                    bhn.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                }

                if (oTSSignal.nodeScenario.mHCM6thUserApproavedIgnoreUTurns)
                {
                    bhn.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                }

                // The asterisk note is printed only when DoHCM6thIsClearanceTimesChanged reports
                // changed clearance times for the signal's results.
                if (DoHCM6thIsClearanceTimesChanged(oTSSignal.mHCM6th))
                {
                    bhn.FReportImage.AddRowString(
                        "* HCM 6th Edition computational engine requires equal clearance times for the phases crossing the barrier.");
                }

                if (oTSSignal.nodeScenario.mHCM6thUserApprovedOverlapModification)
                {
                    bhn.FReportImage.AddRowString("User approved changes to right turn type.");
                }

                // The shared left-right note is added once for each approach that has the flag
                // set, so the same text can appear several times.
                for (int approachId = 1 ; approachId <= 9 ; approachId++)
                {
                    if (oTSSignal.mApproachs[approachId] != null &&
                        oTSSignal.mApproachs[approachId].approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR)
                    {
                        bhn.FReportImage.AddRowString(
                            "Shared L-R not supported by HCM Engine. Results calculated based on Fabrikam's interpretation of HCM 6th to continue analysis.");
                    }
                }

                if (unsigApprList != string.Empty)
                {
                    bhn.FReportImage.AddRowString(
                        "Unsignalized Delay for [" + unsigApprList + "] is included in calculations of the approach delay and intersection delay.");
                }

                if (signedRTFromCH != string.Empty)
                {
                    bhn.FReportImage.AddRowString(
                        "Unsignalized Delay for [" + signedRTFromCH + "] is excluded from calculations of the approach delay and intersection delay.");
                }

            }

            // Standard tabs are useless and hurt operation don't use
            bhn.FPrintContext.StdTabs(false);

            bhn.FReportImage.bDoColumnPic = true;
            // The image is given the signal and its time plan, and colour output is chosen when
            // the report display mode is rptColor.
            bhn.FReportImage.SetReportImageNode(oTSSignal, (TSTimePlan)oTSSignal.GetTimePlan(), bhn.FReportInfo.Display == eReportDisplay.rptColor);

            // Everything added above is drawn only here, after all three sections and the notes
            // are complete.
            bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
        }
    }
}
