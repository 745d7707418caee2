/*
 * Fills one column of a report image with lane-group, approach, phase and timing values for a
 * single node. The column's approach id, direction and phase parameter come from the image's
 * per-column arrays, and they resolve the lane group, its approach, the node's time plan and the
 * phase. Delay, v/c, blocking, fuel and queue results are computed once before the row loop. The
 * loop then walks the report row table, decides for each row whether it belongs to this report and
 * node type and whether it applies to this column, and writes either a value or a blank. The row
 * cursor must be reset first, and row 98 changes delay state that rows 99 to 102 read later, so
 * row order matters.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Structs;
using SynMOECalcUnit;
using CoreSignalModel = SynchroStudioCore.Models.V12.Core.CoreSignal;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        private sealed partial class AddDataHelper
        {
            /// <summary>
            /// Writes column DoAddData_c of report DoAddData_rpt for node DoAddData_int, working
            /// through owner.FReportImage and owner.FFootNotes and returning nothing.
            /// DoAddData_skips is the set of skip options the caller allows. A row that declares
            /// skip options is written only when at least one of them is in this set, and rows that
            /// declare none are unaffected. Reaching the turn-type row for a node that is not a
            /// SynSignal logs an error and ends the method early.
            /// </summary>
            internal void DoAddData(TReportType DoAddData_rpt, int DoAddData_c, CoreNode DoAddData_int, SetOf<TRowSkipOptionsEnum> DoAddData_skips)
            {
                // Left or right slot index used only by row 124 to choose a storage length. That
                // row resets it to SIM_LEFT each time before deciding.
                SIM_LeftRightTypeEnum DoAddData_app = SIM_LeftRightTypeEnum.SIM_LEFT;
                SIM_StorageType DoAddData_sType = default(SIM_StorageType);
                SetOf<TReportOptionsEnum> DoAddData_rOpt = default(SetOf<TReportOptionsEnum>);
                // Capacity and reduction figures for rows 125 to 129. They stay at their default
                // values unless the precompute block below runs for a signalized lane group with
                // volume.
                TBlockingInfo DoAddData_info = default(TBlockingInfo);
                SynPhase DoAddData_ph;
                SynTimePlan DoAddData_tp;
                SynApproach DoAddData_app2;
                SynLaneGroup DoAddData_lg;
                // DoAddData_d3 and DoAddData_d2 receive the share directions from
                // GetShareDirections in row 1. DoAddData_d4 holds the column's own direction,
                // which most rows use with the approach.
                DirectionEnum DoAddData_d3 = DirectionEnum.LN_NONE;
                DirectionEnum DoAddData_d2 = DirectionEnum.LN_NONE;
                DirectionEnum DoAddData_d4 = DirectionEnum.LN_NONE;
                // Has two uses. GetTimeDistEx writes into it before the fuel calculation, and the
                // detector-channel rows later reuse it as a loop counter. That reuse only happens
                // after fuel has already been computed, so the fuel value is not affected.
                int DoAddData_i = 0;
                // Selects which detector of the lane group the detector rows read. It is
                // recomputed from the row number on every pass.
                int DoAddData_detectorIndex = 0;
                int DoAddData_linkIndex = 0;
                int DoAddData_ph_num = 0;
                int DoAddData_app_id = 0;
                // Stop count shown by row 115. It stays 0 when stops are not requested, so row 115
                // then shows 0 rather than Error.
                int DoAddData_count = 0;
                int DoAddData_nextnum = 0;
                string DoAddData_str = string.Empty;
                DelayInfo DoAddData_info2 = default(DelayInfo);
                DelayInfo DoAddData_info3 = default(DelayInfo);
                // Fuel figure shared by rows 116 to 119, and the base for the emission rows. It
                // stays 0.0 unless the irStops option triggered the calculation, so those rows
                // then show 0.
                double DoAddData_fuel = 0.0;
                // Per-row show flag. It is set true for every row that reaches the filters, then
                // cleared by any filter that finds the row does not apply to this column. When it
                // ends false, a blank string is written in place of the value.
                bool DoAddData_dilemma = false;
                bool DoAddData_isUnsignalized = false;
                bool DoAddData_def = false;
                bool DoAddData_mid = false;
                // Two queue lengths filled by CalcQueueInfo and read by rows 121 and 122. A
                // negative entry is shown as its absolute value with a marker prefix and a
                // footnote.
                int[] DoAddData_queue = new int[2];
                // Moves the image's row cursor back to the first row, so this column is written
                // from the top. Each later AddRow or SkipRows call fills or passes one row of this
                // column.
                this.owner.FReportImage.SetCurFirstRow();
                // Each column carries its approach id, direction and parameter in parallel
                // per-column arrays, all indexed by DoAddData_c.
                DoAddData_app_id = this.owner.FReportImage.mReportColumnAppId[DoAddData_c];
                DoAddData_d4 = this.owner.FReportImage.mReportColumnDir[DoAddData_c];
                // Only approach ids below 10 are looked up as lane groups. Any other id leaves
                // DoAddData_lg null, and then every row lacking roNoLGOK is blanked by the filter
                // further down.
                bool flag = DoAddData_app_id < 10;

                if (flag)
                {
                    // GetLG's result is cast to SynLaneGroup, so every lane-group member read
                    // below is taken from that type.
                    DoAddData_lg = (SynLaneGroup)DoAddData_int.GetLG(DoAddData_app_id, DoAddData_d4);
                }
                else
                {
                    DoAddData_lg = null;
                }

                // The column parameter is treated as a phase number. A value of 0 or less leaves
                // DoAddData_ph null, hides roPhase rows and makes rows 0, 73, 86 and 87 take their
                // no-phase branches.
                DoAddData_ph_num = this.owner.FReportImage.mReportColumnParam[DoAddData_c];
                bool flag2 = DoAddData_lg != null;

                if (flag2)
                {
                    // The approach is derived from the lane group rather than from the id, so a
                    // column without a lane group also has no approach. roPrime rows are blanked
                    // in that case.
                    DoAddData_app2 = DoAddData_lg.SLaneGroupSApproach();
                }
                else
                {
                    DoAddData_app2 = null;
                }

                // Time plan and phase stay null for nodes that are not CoreSignal, and the phase
                // also stays null when the parameter is not positive.
                DoAddData_ph = null;
                DoAddData_tp = null;
                bool flag3 = DoAddData_int is CoreSignalModel;

                if (flag3)
                {
                    DoAddData_tp = (SynTimePlan)((CoreSignalModel)DoAddData_int).GetTimePlan();
                    bool flag4 = DoAddData_ph_num > 0;

                    if (flag4)
                    {
                        // Phase objects are fetched from the time plan by number, so the phase
                        // shown belongs to the node's current time plan.
                        DoAddData_ph = (SynPhase)((CoreTimePlan)DoAddData_tp).GetCPhaseObject(DoAddData_ph_num);
                    }
                }

                // Report options for this report type. Each row is kept or dropped by intersecting
                // its own option set with this one.
                DoAddData_rOpt = this.owner.FReportInfo.FIntReportOptions[(int)DoAddData_rpt];
                DoAddData_count = 0;
                DoAddData_fuel = 0.0;
                // The costly lane-group calculations run only for a signalized node with a lane
                // group whose total volume is positive. Otherwise the delay and blocking structs
                // keep default values, the count and fuel stay 0 and the queues stay {0, 0}.
                bool flag5 = DoAddData_lg != null && DoAddData_lg.laneGroupScenario.mLGTotalVolume > 0 && DoAddData_int is CoreSignalModel;

                if (flag5)
                {
                    // CalcLGDelays fills the delay info that rows 96 to 102 read by default.
                    // CalcVCRatioAct fills the alternate info those rows use when irVCDelay or
                    // irLOS is requested. BlockingInfo fills the capacity figures for rows 125 to
                    // 129.
                    DoAddData_lg.CalcLGDelays(ref DoAddData_info2);
                    DoAddData_lg.CalcVCRatioAct(ref DoAddData_info3);
                    DoAddData_lg.BlockingInfo(ref DoAddData_info);
                    // For SetOf, * is set intersection, and comparing with default tests for an
                    // empty set. This condition therefore means the report requests irStops. The
                    // same pattern is used for every option test below.
                    bool flag6 = (new SetOf<TReportOptionsEnum>
                    {
                        TReportOptionsEnum.irStops
                    }) * DoAddData_rOpt != default(SetOf<TReportOptionsEnum>);

                    if (flag6)
                    {
                        // Both the time/distance value written into DoAddData_i and the value
                        // returned by GetSpeedEx are taken for the approach and passed on to
                        // CalcFuel.
                        DoAddData_int.GetTimeDistEx(DoAddData_app_id, ref DoAddData_i, true);
                        DoAddData_linkIndex = DoAddData_int.GetSpeedEx(DoAddData_app_id, true);
                        // The lane-group delay is divided by 3600 before it goes to CalcFuel. For
                        // example, a delay of 7200 becomes 2.0.
                        double priceValue = (double)DoAddData_lg.mLaneGroupDelay / 3600.0;
                        DoAddData_count = DoAddData_lg.stops;
                        int stops = DoAddData_count;
                        SynLaneGroup lg2 = DoAddData_lg;
                        // The volume passed to CalcFuel is the lane group's volume with only the
                        // growth adjustment applied.
                        SetOf<sVolAdjustsEnum> sVol = new SetOf<sVolAdjustsEnum>
                        {
                            sVolAdjustsEnum.VOL_ADJ_GROWTH
                        };

                        // The network's metric flag is passed so CalcFuel can work in the unit
                        // system in use. The emission rows later apply metric or imperial factors
                        // from the same flag.
                        DoAddData_fuel = SynMOECalcUnitUnit.CalcFuel(priceValue, stops, lg2.GetLGVolSpec(sVol), DoAddData_linkIndex, DoAddData_i, ((CoreNetwork)this.owner.FReportWriterNet).mIsMetric);
                    }

                    bool flag7 = (new SetOf<TReportOptionsEnum>
                    {
                        TReportOptionsEnum.irQueues
                    }) * DoAddData_rOpt != default(SetOf<TReportOptionsEnum>);

                    if (flag7)
                    {
                        // Fills both queue entries and sets DoAddData_isUnsignalized. Row 122
                        // reads that flag to add its "m" prefix and footnote.
                        DoAddData_lg.CalcQueueInfo(ref DoAddData_queue, false, false, ref DoAddData_isUnsignalized);
                    }
                }

                int drRow;
                // Visits every row definition from 0 to SynConstants.drLast in order. The case
                // numbers in the switch below are these same row indices.
                for (drRow = 0; drRow <= SynConstants.drLast; drRow++)
                {
                    // A row belongs to this report only when its option set shares at least one
                    // option with the report's options. Rows outside that intersection produce
                    // nothing for this column.
                    SetOf<TReportOptionsEnum> a = SynConstants.SIM_REPORT_ROW_INFO[drRow].opts * DoAddData_rOpt;
                    bool flag8 = !(a == default(SetOf<TReportOptionsEnum>));

                    if (flag8)
                    {
                        DoAddData_str = SynConstants.SIM_REPORT_ROW_INFO[drRow].lbl;
                        // Rows marked roSignal are dropped for non-signal nodes, and rows marked
                        // roUnsig are dropped for signal nodes. Because continue writes no cell,
                        // the row is left out rather than blanked.
                        bool flag9 = !(DoAddData_int is CoreSignalModel);

                        if (flag9)
                        {
                            bool flag10 = SynConstants.SIM_REPORT_ROW_INFO[drRow].rOpts.Contains(sRowOptsEnum.roSignal);

                            if (flag10)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            bool flag11 = SynConstants.SIM_REPORT_ROW_INFO[drRow].rOpts.Contains(sRowOptsEnum.roUnsig);

                            if (flag11)
                            {
                                continue;
                            }
                        }

                        // Only rows that declare skip options take part in this test. For example,
                        // a row whose skip set is {A} is dropped unless the caller's
                        // DoAddData_skips contains A.
                        bool flag12 = SynConstants.SIM_REPORT_ROW_INFO[drRow].rSkipOpts != default(SetOf<TRowSkipOptionsEnum>);

                        if (flag12)
                        {
                            bool flag13 = DoAddData_skips * SynConstants.SIM_REPORT_ROW_INFO[drRow].rSkipOpts == default(SetOf<TRowSkipOptionsEnum>);

                            if (flag13)
                            {
                                continue;
                            }
                        }

                        // Starts each row as shown. The checks below can only clear the flag,
                        // never set it back, so any one failing filter blanks the row.
                        DoAddData_dilemma = true;
                        bool flag14 = SynConstants.SIM_REPORT_ROW_INFO[drRow].rOpts.Contains(sRowOptsEnum.roVolume);

                        // roVolume rows normally need a lane group with non-zero total volume.
                        // Rows 103 and 104 instead depend on the approach delay.
                        if (flag14)
                        {
                            int drRow2 = drRow;
                            switch (drRow2)
                            {
                                case 103:
                                case 104:
                                    {
                                        bool flag15 = DoAddData_lg == null;

                                        if (flag15)
                                        {
                                            DoAddData_dilemma = false;
                                        }
                                        else
                                        {
                                            // Rows 103 and 104 are shown only when the approach
                                            // delay, formatted with one decimal, is not "0.0". A
                                            // delay that rounds to 0.0 is therefore blanked like a
                                            // zero value.
                                            DoAddData_dilemma = (GrapHelpUnitUnit.FormatFloatE(DoAddData_app2.AppDelay(), 1) != "0.0");
                                        }

                                        break;
                                    }
                                default:
                                    {
                                        bool flag16 = DoAddData_lg == null || DoAddData_lg.laneGroupScenario.mLGTotalVolume == 0;

                                        if (flag16)
                                        {
                                            DoAddData_dilemma = false;
                                        }

                                        break;
                                    }
                            }
                        }

                        // roPhase rows need a phase number for this column. With DoAddData_ph_num
                        // equal to 0 they are blanked.
                        bool flag17 = SynConstants.SIM_REPORT_ROW_INFO[drRow].rOpts.Contains(sRowOptsEnum.roPhase) && DoAddData_ph_num == 0;

                        if (flag17)
                        {
                            DoAddData_dilemma = false;
                        }

                        bool flag18 = SynConstants.SIM_REPORT_ROW_INFO[drRow].rOpts.Contains(sRowOptsEnum.roPrime);

                        // roPrime rows are shown only in the column whose direction matches the
                        // approach's prime direction. Other lane groups of the same approach show
                        // a blank.
                        if (flag18)
                        {
                            bool flag19 = DoAddData_app2 == null;

                            if (flag19)
                            {
                                DoAddData_dilemma = false;
                            }
                            else
                            {
                                bool flag20 = DoAddData_app2.FindPrimeDirection() != DoAddData_d4;

                                if (flag20)
                                {
                                    DoAddData_dilemma = false;
                                }
                            }
                        }

                        bool flag21 = SynConstants.SIM_REPORT_ROW_INFO[drRow].rOpts.Contains(sRowOptsEnum.roPhaseable);

                        // roPhaseable rows need a lane group, and the node's approach must report
                        // the column direction as phaseable.
                        if (flag21)
                        {
                            bool flag22 = DoAddData_lg == null || !DoAddData_int.mApproachs[DoAddData_app_id].IsPhaseable(DoAddData_d4);

                            if (flag22)
                            {
                                DoAddData_dilemma = false;
                            }
                        }

                        // Rows whose only option is irLaneInputs are blanked for a zero-lane lane
                        // group that is not in the approach's prime direction. A zero-lane group
                        // in the prime direction still shows its inputs.
                        bool flag23 = SynConstants.SIM_REPORT_ROW_INFO[drRow].opts == new SetOf<TReportOptionsEnum>
                        {
                            TReportOptionsEnum.irLaneInputs
                        } && DoAddData_lg != null && DoAddData_lg.mLaneGroupLanesNumber == 0 && DoAddData_lg.mLaneGroupDirection != DoAddData_int.mApproachs[DoAddData_app_id].FindPrimeDirection();

                        if (flag23)
                        {
                            DoAddData_dilemma = false;
                        }

                        // Unless a row is marked roNoLGOK, a column without a lane group shows it
                        // blank. This filter is what keeps most rows from reading a null
                        // DoAddData_lg.
                        bool flag24 = !SynConstants.SIM_REPORT_ROW_INFO[drRow].rOpts.Contains(sRowOptsEnum.roNoLGOK) && DoAddData_lg == null;

                        if (flag24)
                        {
                            DoAddData_dilemma = false;
                        }

                        DoAddData_detectorIndex = 0;

                        // Rows up to 51 use detector 0, and from row 52 on every block of 5 rows
                        // moves to the next detector. For example, row 52 gives (0/5)+1 = 1, row
                        // 57 gives 2, and row 67 gives (15/5)+1 = 4.
                        bool flag25 = drRow >= 52;

                        if (flag25)
                        {
                            DoAddData_detectorIndex = (drRow - 52) / 5 + 1;
                        }

                        // Detector rows 45 to 71 are blanked when the lane group has fewer
                        // detectors than the index needs. With mDetectsNumber 2, rows 45 to 56
                        // show detectors 0 and 1, and rows 57 to 71 are blank.
                        bool flag26 = (drRow >= 45 && drRow <= 71) && DoAddData_lg != null && DoAddData_detectorIndex >= DoAddData_lg.mDetectsNumber;

                        if (flag26)
                        {
                            DoAddData_dilemma = false;
                        }

                        bool dilemma4 = DoAddData_dilemma;

                        // Each case writes one cell for its row, either a value, an empty string
                        // or SkipRows(1). Cases that read DoAddData_lg, DoAddData_app2,
                        // DoAddData_ph or DoAddData_tp rely on the filters above to hide the row
                        // when that object is missing.
                        if (dilemma4)
                        {
                            int drRow3 = drRow;
                            switch (drRow3)
                            {
                                // The heading row shows the movement for lane-group columns and
                                // for columns without a phase. A phase-only column instead shows
                                // "Ø" followed by the phase number.
                                case 0:
                                    {
                                        bool flag30 = DoAddData_lg != null || DoAddData_ph_num == 0;

                                        if (flag30)
                                        {
                                            this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(DoAddData_app_id, DoAddData_d4));
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString("Ø" + GrapHelpUnitUnit.dStr(DoAddData_ph_num));
                                        }

                                        break;
                                    }
                                // Shows the lane count, marked with "<" when the group in
                                // direction d2 is shared by settings and with ">" when the group
                                // in direction d3 is. For example, 2 lanes sharing with d2 only
                                // gives "<2".
                                case 1:
                                    {
                                        DoAddData_str = GrapHelpUnitUnit.dStr(DoAddData_lg.mLaneGroupLanesNumber);
                                        // GetShareDirections returns the two neighbouring
                                        // directions through ref parameters. LN_NONE means there
                                        // is no neighbour on that side, and both checks below skip
                                        // it.
                                        DoAddData_app2.GetShareDirections(DoAddData_d4, ref DoAddData_d3, ref DoAddData_d2);
                                        bool flag31 = DoAddData_d2 != DirectionEnum.LN_NONE && DoAddData_app2.lngrps[(int)DoAddData_d2].mIsSharedBySettings;

                                        if (flag31)
                                        {
                                            DoAddData_str = "<" + DoAddData_str;
                                        }

                                        bool flag32 = DoAddData_d3 != DirectionEnum.LN_NONE && DoAddData_app2.lngrps[(int)DoAddData_d3].mIsSharedBySettings;

                                        if (flag32)
                                        {
                                            DoAddData_str += ">";
                                        }

                                        this.owner.FReportImage.AddRowString(DoAddData_str);
                                        break;
                                    }
                                case 2:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_lg.laneGroupScenario.mLaneGroupVolume, 0);
                                    break;
                                case 3:
                                    // Future volume comes from the TIA integration helper rather
                                    // than from the scenario fields used in the neighbouring rows.
                                    this.owner.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(DoAddData_lg), 0);
                                    break;
                                case 4:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_lg.laneGroupScenario.mIdealSatFlow, 0);
                                    break;
                                case 5:
                                    this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist(DoAddData_lg.mLaneWidth));
                                    break;
                                case 6:
                                    this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(DoAddData_app2.mGrade) + "%");
                                    break;
                                case 7:
                                    // Rows 7 to 9 read the approach's storage arrays. Slot 0 is
                                    // used for a left storage type and slot 1 for a right one. Any
                                    // other storage type advances the cursor with SkipRows(1)
                                    // instead of writing a cell.
                                    DoAddData_sType = DoAddData_app2.StorageType(DoAddData_d4);

                                    bool flag33 = DoAddData_sType == SIM_StorageType.STORAGE_LEFT;

                                    if (flag33)
                                    {
                                        this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist((int)DoAddData_app2.mStorageLength[0]));
                                    }
                                    else
                                    {
                                        bool flag34 = DoAddData_sType == SIM_StorageType.STORAGE_RIGHT;

                                        if (flag34)
                                        {
                                            this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist((int)DoAddData_app2.mStorageLength[1]));
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.SkipRows(1);
                                        }
                                    }

                                    break;
                                case 8:
                                    DoAddData_sType = DoAddData_app2.StorageType(DoAddData_d4);

                                    bool flag35 = DoAddData_sType == SIM_StorageType.STORAGE_LEFT;

                                    if (flag35)
                                    {
                                        this.owner.FReportImage.AddRowInteger(DoAddData_app2.mFStorageLanes[0], 0);
                                    }
                                    else
                                    {
                                        bool flag36 = DoAddData_sType == SIM_StorageType.STORAGE_RIGHT;

                                        if (flag36)
                                        {
                                            this.owner.FReportImage.AddRowInteger(DoAddData_app2.mFStorageLanes[1], 0);
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.SkipRows(1);
                                        }
                                    }

                                    break;
                                case 9:
                                    DoAddData_sType = DoAddData_app2.StorageType(DoAddData_d4);

                                    bool flag37 = DoAddData_sType == SIM_StorageType.STORAGE_LEFT;

                                    if (flag37)
                                    {
                                        this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist(DoAddData_app2.mTaper[0]));
                                    }
                                    else
                                    {
                                        bool flag38 = DoAddData_sType == SIM_StorageType.STORAGE_RIGHT;

                                        if (flag38)
                                        {
                                            this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist(DoAddData_app2.mTaper[1]));
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.SkipRows(1);
                                        }
                                    }

                                    break;
                                case 10:
                                    // Overridable values are formatted through the project model,
                                    // here with 2 decimals. The same helper is used for the other
                                    // overridable factors in this switch.
                                    this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, DoAddData_lg.mLaneUtilFactorOv, 2));
                                    break;
                                case 11:
                                    // The product of the two factors is shown only when it is
                                    // below 1.0, scaled by 100 and rounded away from zero. For
                                    // example, 0.9 × 0.95 = 0.855 gives 85.5 and is written as 86
                                    // with argument 2. A product of 1.0 or more gives a blank.
                                    bool flag39 = DoAddData_lg.FRPB * DoAddData_lg.FLPB < 1.0;

                                    if (flag39)
                                    {
                                        this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(DoAddData_lg.FRPB * DoAddData_lg.FLPB * 100.0), MidpointRounding.AwayFromZero), 2);
                                    }
                                    else
                                    {
                                        this.owner.FReportImage.AddRowString(string.Empty);
                                    }

                                    break;
                                case 12:
                                    // Rows 12, 13 and 15 show a factor with 3 decimals only when
                                    // its stored value is below 1000. A value of 1000 or more is
                                    // written blank.
                                    bool flag40 = DoAddData_lg.mFfRT1000 < 1000;

                                    if (flag40)
                                    {
                                        this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, DoAddData_lg.mFfRT1000, 3));
                                    }
                                    else
                                    {
                                        this.owner.FReportImage.AddRowString(string.Empty);
                                    }

                                    break;
                                case 13:
                                    bool flag41 = DoAddData_lg.mFfLT1000[0] < 1000;

                                    if (flag41)
                                    {
                                        this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, DoAddData_lg.mFfLT1000[0], 3));
                                    }
                                    else
                                    {
                                        this.owner.FReportImage.AddRowString(string.Empty);
                                    }

                                    break;
                                case 14:
                                    // Rows 14 and 16 show the protected and permitted saturation
                                    // flow rates without a threshold, formatted as overridables
                                    // with 0 decimals.
                                    this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, DoAddData_lg.laneGroupScenario.FSatFlowRateProt, 0));
                                    break;
                                case 15:
                                    bool flag42 = DoAddData_lg.mFfLT1000[1] < 1000;

                                    if (flag42)
                                    {
                                        this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, DoAddData_lg.mFfLT1000[1], 3));
                                    }
                                    else
                                    {
                                        this.owner.FReportImage.AddRowString(string.Empty);
                                    }

                                    break;
                                case 16:
                                    this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, DoAddData_lg.laneGroupScenario.FSatFlowRatePerm, 0));
                                    break;
                                case 17:
                                    {
                                        // The direction's byte value must lie strictly between 3
                                        // and 5, so only value 4 reaches the blank branch. Other
                                        // directions show "Yes" or "No" when a turn on red is
                                        // possible, and a blank when it is not.
                                        bool flag43 = (byte)DoAddData_d4 < 5 && (byte)DoAddData_d4 > 3;

                                        if (flag43)
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }
                                        else
                                        {
                                            bool flag44 = DoAddData_lg.PossibleTurnOnRed();

                                            if (flag44)
                                            {
                                                bool mNoRTOR = DoAddData_lg.mNoRTOR;

                                                if (mNoRTOR)
                                                {
                                                    this.owner.FReportImage.AddRowString("No");
                                                }
                                                else
                                                {
                                                    this.owner.FReportImage.AddRowString("Yes");
                                                }
                                            }
                                            else
                                            {
                                                this.owner.FReportImage.AddRowString(string.Empty);
                                            }
                                        }

                                        break;
                                    }
                                case 18:
                                    // Visibility is decided by GetSatFlowRateRTOR() being
                                    // positive, while the written value is the mSatFlowRateRTOR
                                    // field.
                                    bool flag45 = DoAddData_lg.GetSatFlowRateRTOR() > 0;

                                    if (flag45)
                                    {
                                        this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, DoAddData_lg.mSatFlowRateRTOR, 0));
                                    }
                                    else
                                    {
                                        this.owner.FReportImage.AddRowString(string.Empty);
                                    }

                                    break;
                                case 19:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_app2.approachScenario.mApproachSpeed, 0);
                                    break;
                                case 20:
                                    this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist(DoAddData_app2.InputApproachLinkDistance()));
                                    break;
                                case 21:
                                    this.owner.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(DoAddData_app2.approachScenario.FTravelTime), 1);
                                    break;
                                case 22:
                                    {
                                        // Conflicting pedestrians are shown for turning movements
                                        // only, and only when the count is positive. Through
                                        // movements and zero counts are blank.
                                        bool flag46 = DoAddData_d4 != DirectionEnum.LN_THRU && DoAddData_lg.laneGroupScenario.mLaneGroupConflictPeds > 0;

                                        if (flag46)
                                        {
                                            this.owner.FReportImage.AddRowInteger(DoAddData_lg.laneGroupScenario.mLaneGroupConflictPeds, 0);
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }

                                        break;
                                    }
                                case 23:
                                    // Conflicting bicycles are blanked when the count is 0, so
                                    // zero and absent look the same in the report.
                                    bool flag47 = DoAddData_lg.laneGroupScenario.mLGConflictingBicycles > 0;

                                    if (flag47)
                                    {
                                        this.owner.FReportImage.AddRowInteger(DoAddData_lg.laneGroupScenario.mLGConflictingBicycles, 0);
                                    }
                                    else
                                    {
                                        this.owner.FReportImage.AddRowString(string.Empty);
                                    }

                                    break;
                                case 24:
                                    // The peak hour factor integer is written with argument 2, the
                                    // same argument used for other values scaled by 100 in this
                                    // method.
                                    this.owner.FReportImage.AddRowInteger(DoAddData_lg.GetPeakHourFactor(), 2);
                                    break;
                                case 25:
                                    this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(DoAddData_lg.laneGroupScenario.growthFactor) + "%");
                                    break;
                                case 26:
                                    this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(DoAddData_lg.laneGroupScenario.mHeavyVehicles) + "%");
                                    break;
                                case 27:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_lg.laneGroupScenario.mBusStops, 0);
                                    break;
                                case 28:
                                    {
                                        // The parking maneuver count is shown only when the lane
                                        // group has parking enabled. Otherwise the cell is blank.
                                        bool mIsParking = DoAddData_lg.laneGroupScenario.mIsParking;

                                        if (mIsParking)
                                        {
                                            this.owner.FReportImage.AddRowInteger(DoAddData_lg.laneGroupScenario.mParkingNumber, 0);
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }

                                        break;
                                    }
                                case 29:
                                    this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(DoAddData_app2.approachScenario.PercMidBlock) + "%");
                                    break;
                                case 30:
                                    // The future adjusted flow comes from the TIA integration
                                    // helper, like the future volume in row 3.
                                    this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(DoAddData_lg)));
                                    break;
                                case 31:
                                    {
                                        // The shared percentage is shown only for a lane group
                                        // with lanes that the node's approach reports as shared
                                        // with the main movement.
                                        bool flag48 = DoAddData_lg.mLaneGroupLanesNumber > 0 && DoAddData_int.mApproachs[DoAddData_app_id].LaneGroupIsSharedWithMain(DoAddData_d4);

                                        if (flag48)
                                        {
                                            this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(GrapHelpUnitUnit.OverridableToInt(DoAddData_lg.laneGroupScenario.FPercShared)) + "%");
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }

                                        break;
                                    }
                                case 32:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_lg.laneGroupScenario.mLGTotalVolume, 0);
                                    break;
                                case 33:
                                    // The boolean selects entry 1 of CommonConstants.gridlocks
                                    // when set and entry 0 otherwise.
                                    this.owner.FReportImage.AddRowString(CommonConstants.gridlocks[DoAddData_lg.mEnterBlockedIntersection ? 1 : 0]);
                                    break;
                                case 34:
                                    // mLaneGroupAlignment is used directly as an index into
                                    // CommonConstants.alignments.
                                    this.owner.FReportImage.AddRowString(CommonConstants.alignments[DoAddData_lg.mLaneGroupAlignment]);
                                    break;
                                case 35:
                                    this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist(GrapHelpUnitUnit.OverridableToInt(DoAddData_app2.FMedianWidth)));
                                    break;
                                case 36:
                                    this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist(DoAddData_app2.mInputLinkOffset));
                                    break;
                                case 37:
                                    this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist(DoAddData_app2.CWWidth));
                                    break;
                                case 38:
                                    {
                                        // Any non-zero TWLTL value shows "Yes", and zero shows a
                                        // blank.
                                        bool flag49 = DoAddData_app2.TWLTL != 0;

                                        if (flag49)
                                        {
                                            this.owner.FReportImage.AddRowString("Yes");
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }

                                        break;
                                    }
                                case 39:
                                    this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, DoAddData_lg.mFheadwayFact, 2));
                                    break;
                                case 40:
                                    {
                                        // Turn speed applies to turning lane groups only. A
                                        // through lane group writes a blank.
                                        bool flag50 = DoAddData_d4 != DirectionEnum.LN_THRU;

                                        if (flag50)
                                        {
                                            this.owner.FReportImage.AddRowInteger(DoAddData_lg.laneGroupScenario.mTurnSpeed, 0);
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }

                                        break;
                                    }
                                case 41:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_lg.mDetectsNumber, 0);
                                    break;
                                case 42:
                                    this.owner.FReportImage.AddRowString(DoAddData_lg.DetectTemplate);
                                    break;
                                case 43:
                                    this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist(DoAddData_lg.mLeadingDetectorPositionPlusSize));
                                    break;
                                case 44:
                                    this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist(DoAddData_lg.mTrailingDetectorPosition));
                                    break;
                                case 45:
                                // Detector position rows repeat every 5 rows. Each reads the
                                // detector chosen by DoAddData_detectorIndex, so row 45 shows
                                // detector 0 and row 57 shows detector 2.
                                case 52:
                                case 57:
                                case 62:
                                case 67:
                                    this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist((int)DoAddData_lg.mLaneGroupDetects[DoAddData_detectorIndex].mDetectorPosition));
                                    break;
                                case 46:
                                case 53:
                                case 58:
                                case 63:
                                case 68:
                                    this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist((int)DoAddData_lg.mLaneGroupDetects[DoAddData_detectorIndex].mDetectorSize));
                                    break;
                                case 47:
                                case 54:
                                case 59:
                                case 64:
                                case 69:
                                    // Only the low two bits of the detector type are used, which
                                    // keeps the index into CommonConstants.detectTypes in the
                                    // range 0 to 3.
                                    this.owner.FReportImage.AddRowString(CommonConstants.detectTypes[DoAddData_lg.mLaneGroupDetects[DoAddData_detectorIndex].mDetectorType.ToInt32() & 3]);
                                    break;
                                case 48:
                                case 55:
                                case 60:
                                case 65:
                                case 70:
                                    {
                                        // Joins the positive entries of the first four channel
                                        // slots with commas and then removes the trailing comma.
                                        // For example, channels {3, 0, 7, 0} give "3,7", and all
                                        // zeros give an empty string.
                                        DoAddData_str = string.Empty;
                                        DoAddData_i = 0;
                                        while (DoAddData_i <= 3)
                                        {
                                            bool flag51 = DoAddData_lg.mLaneGroupDetects[DoAddData_detectorIndex].channels[DoAddData_i] > 0;

                                            if (flag51)
                                            {
                                                DoAddData_str = DoAddData_str + GrapHelpUnitUnit.dStr((int)DoAddData_lg.mLaneGroupDetects[DoAddData_detectorIndex].channels[DoAddData_i]) + ",";
                                            }

                                            DoAddData_i++;
                                        }

                                        bool flag52 = DoAddData_str.Length > 0;

                                        if (flag52)
                                        {
                                            DoAddData_str = DoAddData_str.Remove(DoAddData_str.Length - 1, 1);
                                        }

                                        this.owner.FReportImage.AddRowString(DoAddData_str);
                                        break;
                                    }
                                case 49:
                                case 56:
                                case 61:
                                case 66:
                                case 71:
                                    // Extend ticks are written with argument 1, like the other
                                    // timing values taken from the detector and the phase.
                                    this.owner.FReportImage.AddRowInteger((int)DoAddData_lg.mLaneGroupDetects[DoAddData_detectorIndex].mDetectorExtendTicks, 1);
                                    break;
                                case 50:
                                    // Rows 50 and 51 fall below 52, so they always read detector
                                    // 0. They are still blanked when the lane group has no
                                    // detectors.
                                    this.owner.FReportImage.AddRowInteger((int)DoAddData_lg.mLaneGroupDetects[DoAddData_detectorIndex].queue, 1);
                                    break;
                                case 51:
                                    this.owner.FReportImage.AddRowInteger((int)DoAddData_lg.mLaneGroupDetects[DoAddData_detectorIndex].Delay, 1);
                                    break;
                                case 72:
                                    {
                                        // The turn type needs a SynSignal node. For any other node
                                        // the error is logged and the method returns at once,
                                        // leaving the rest of this column unwritten and skipping
                                        // the override footnote check at the end.
                                        bool flag53 = !(DoAddData_int is SynSignal);

                                        if (flag53)
                                        {
                                            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("SynTReportWriter.AddData", "Node is not SynSignal");
                                            return;
                                        }

                                        DoAddData_str = GrapHelpUnitUnit.TURN_TYPE_STRINGS[(int)((CoreSignalModel)((SynSignal)DoAddData_int)).GetLaneGroupTurnType(DoAddData_app_id, DoAddData_d4)];

                                        // A lane group with zero total volume whose turn type
                                        // string is "NA" gets a blank instead of that text.
                                        bool flag54 = DoAddData_lg.laneGroupScenario.mLGTotalVolume == 0 && DoAddData_str == "NA";

                                        if (flag54)
                                        {
                                            DoAddData_str = string.Empty;
                                        }

                                        this.owner.FReportImage.AddRowString(DoAddData_str);
                                        break;
                                    }
                                case 73:
                                    {
                                        // For a phaseable lane group, the protected phases from
                                        // row 0 of mControlPhaseIds are listed with spaces between
                                        // them. "!" is appended, and the conflict footnote is
                                        // recorded, when PhaseBlockConflicts reports a conflict.
                                        // Otherwise the column's phase number is shown, or a blank
                                        // when there is none.
                                        bool flag55 = DoAddData_lg != null && DoAddData_int.mApproachs[DoAddData_app_id].IsPhaseable(DoAddData_d4);

                                        if (flag55)
                                        {
                                            DoAddData_str = GrapHelpUnitUnit.EncodePhaseStr(ArrayRowExtensions.GetRow<int>(DoAddData_lg.laneGroupScenario.mControlPhaseIds, 0), " ");

                                            bool flag56 = ((SynSignal)DoAddData_int).PhaseBlockConflicts(ArrayRowExtensions.GetRow<int>(DoAddData_lg.laneGroupScenario.mControlPhaseIds, 0), SIM_ProtPermPhaseType.SIM_PROTECTED, DoAddData_app_id, DoAddData_d4);

                                            if (flag56)
                                            {
                                                this.owner.FFootNotes.Include(TFootNotesEnum.fnConflict);

                                                DoAddData_str += "!";
                                            }

                                            this.owner.FReportImage.AddRowString(DoAddData_str);
                                        }
                                        else
                                        {
                                            bool flag57 = DoAddData_ph_num > 0;

                                            if (flag57)
                                            {
                                                this.owner.FReportImage.AddRowInteger(DoAddData_ph_num, 0);
                                            }
                                            else
                                            {
                                                this.owner.FReportImage.AddRowString(string.Empty);
                                            }
                                        }

                                        break;
                                    }
                                case 74:
                                    // Permitted phases come from row 1 of mControlPhaseIds and are
                                    // checked as SIM_PERMITTED. They receive the same "!" marker
                                    // and conflict footnote as the protected phases in row 73.
                                    DoAddData_str = GrapHelpUnitUnit.EncodePhaseStr(ArrayRowExtensions.GetRow<int>(DoAddData_lg.laneGroupScenario.mControlPhaseIds, 1), " ");

                                    bool flag58 = ((SynSignal)DoAddData_int).PhaseBlockConflicts(ArrayRowExtensions.GetRow<int>(DoAddData_lg.laneGroupScenario.mControlPhaseIds, 1), SIM_ProtPermPhaseType.SIM_PERMITTED, DoAddData_app_id, DoAddData_d4);

                                    if (flag58)
                                    {
                                        this.owner.FFootNotes.Include(TFootNotesEnum.fnConflict);

                                        DoAddData_str += "!";
                                    }

                                    this.owner.FReportImage.AddRowString(DoAddData_str);
                                    break;
                                case 75:
                                    // The extend phase ids are listed with spaces between them, in
                                    // the same format as the control phases.
                                    DoAddData_str = GrapHelpUnitUnit.EncodePhaseStr(DoAddData_lg.laneGroupScenario.mExtendPhaseIdsBlock, " ");
                                    ((SynSignal)DoAddData_int).PhaseBlockConflicts(DoAddData_lg.laneGroupScenario.mExtendPhaseIdsBlock, SIM_ProtPermPhaseType.SIM_PROTECTED, DoAddData_app_id, DoAddData_d4);
                                    this.owner.FReportImage.AddRowString(DoAddData_str);
                                    break;
                                case 76:
                                    {
                                        // Switch phase 0 or negative is shown as a blank rather
                                        // than a number.
                                        bool flag59 = DoAddData_lg.laneGroupScenario.mLGSwitchPhase > 0;

                                        if (flag59)
                                        {
                                            this.owner.FReportImage.AddRowInteger(DoAddData_lg.laneGroupScenario.mLGSwitchPhase, 0);
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }

                                        break;
                                    }
                                case 77:
                                    this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.mPhaseMinGreen, 1);
                                    break;
                                case 78:
                                    this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.fminSplit, 1);
                                    break;
                                case 79:
                                    {
                                        // A lane-group column shows the largest split among its
                                        // controlling phases, taken from the time plan. A
                                        // phase-only column shows its own phase's maximum split,
                                        // and a column with neither shows a blank.
                                        bool flag60 = DoAddData_lg != null;

                                        if (flag60)
                                        {
                                            this.owner.FReportImage.AddRowInteger(DoAddData_tp.GetMaxSplit(DoAddData_lg.laneGroupScenario.mControlPhaseIds), 1);
                                        }
                                        else
                                        {
                                            bool flag61 = DoAddData_ph != null;

                                            if (flag61)
                                            {
                                                this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.fmaxSplit, 1);
                                            }
                                            else
                                            {
                                                this.owner.FReportImage.AddRowString(string.Empty);
                                            }
                                        }

                                        break;
                                    }
                                case 80:
                                    {
                                        bool flag62 = DoAddData_lg != null;

                                        if (flag62)
                                        {
                                            // A lane-group column shows the split as a share of
                                            // the cycle in tenths of a percent. For example, split
                                            // 30 in cycle 90 gives MulDiv(30, 1000, 90), about
                                            // 333, formatted with 1 decimal. The phase branch uses
                                            // whole percent instead: MulDiv(30, 100, 90) gives 33.
                                            this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.formatDecL(DelphiFunctions.MulDiv(DoAddData_tp.GetMaxSplit(DoAddData_lg.laneGroupScenario.mControlPhaseIds), 1000, (int)DoAddData_tp.timePlanScenario.mTimePlanCycle), 1) + "%");
                                        }
                                        else
                                        {
                                            bool flag63 = DoAddData_ph != null;

                                            if (flag63)
                                            {
                                                this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(DelphiFunctions.MulDiv((int)DoAddData_ph.fmaxSplit, 100, (int)DoAddData_tp.timePlanScenario.mTimePlanCycle)) + "%");
                                            }
                                            else
                                            {
                                                this.owner.FReportImage.AddRowString(string.Empty);
                                            }
                                        }

                                        break;
                                    }
                                case 81:
                                    // Subtracts the phase's yellow plus all-red time from its
                                    // maximum split.
                                    this.owner.FReportImage.AddRowInteger(DoAddData_ph.fmaxSplit - DoAddData_ph.PhaseYelPlusRedTime(), 1);
                                    break;
                                case 82:
                                    this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.mPhaseYellowTime, 1);
                                    break;
                                case 83:
                                    this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.mPhaseAllRedtime, 1);
                                    break;
                                case 84:
                                    {
                                        // Rows 84 and 85 blank lost time for columns without a
                                        // lane group and for lane groups with zero lanes.
                                        bool flag64 = DoAddData_lg == null || DoAddData_lg.mLaneGroupLanesNumber == 0;

                                        if (flag64)
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowInteger(DoAddData_lg.laneGroupScenario.mLostTimeAdjust, 1);
                                        }

                                        break;
                                    }
                                case 85:
                                    {
                                        bool flag65 = DoAddData_lg == null || DoAddData_lg.mLaneGroupLanesNumber == 0;

                                        if (flag65)
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowInteger(DoAddData_lg.GetLostTime10(), 1);
                                        }

                                        break;
                                    }
                                case 86:
                                    {
                                        // Lead/lag is shown only when a phase number exists and
                                        // the time plan reports a non-zero swapped-position phase
                                        // for it. Otherwise the cursor moves on with SkipRows(1)
                                        // and no cell is written.
                                        bool flag66 = DoAddData_ph_num <= 0 || DoAddData_tp.SwappedPositionPhaseId(DoAddData_ph_num) == 0;

                                        if (flag66)
                                        {
                                            this.owner.FReportImage.SkipRows(1);
                                        }
                                        else
                                        {
                                            bool flag67 = DoAddData_tp.GetLagging(DoAddData_ph_num);

                                            if (flag67)
                                            {
                                                this.owner.FReportImage.AddRowString("Lag");
                                            }
                                            else
                                            {
                                                this.owner.FReportImage.AddRowString("Lead");
                                            }
                                        }

                                        break;
                                    }
                                case 87:
                                    {
                                        // Uses the same test as row 86. Swappable phases show
                                        // "Yes", and other phases show a blank.
                                        bool flag68 = DoAddData_ph_num <= 0 || DoAddData_tp.SwappedPositionPhaseId(DoAddData_ph_num) == 0;

                                        if (flag68)
                                        {
                                            this.owner.FReportImage.SkipRows(1);
                                        }
                                        else
                                        {
                                            bool fSwappable = DoAddData_ph.fSwappable;

                                            if (fSwappable)
                                            {
                                                this.owner.FReportImage.AddRowString("Yes");
                                            }
                                            else
                                            {
                                                this.owner.FReportImage.AddRowString(string.Empty);
                                            }
                                        }

                                        break;
                                    }
                                case 88:
                                    this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.mVehicleExtension10, 1);
                                    break;
                                case 89:
                                    this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.mMinimumGap10, 1);
                                    break;
                                case 90:
                                    this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.mTimeBeforeReduce, 1);
                                    break;
                                case 91:
                                    this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.mTimeToReduce, 1);
                                    break;
                                case 92:
                                    // The recall value is cast through byte to index
                                    // PhaseUnitUnit.RecallStrings.
                                    this.owner.FReportImage.AddRowString(PhaseUnitUnit.RecallStrings[(int)((byte)DoAddData_tp.GetRecall(DoAddData_ph_num))]);
                                    break;
                                case 93:
                                    // Rows 93 to 95 show walk, flashing don't walk and pedestrian
                                    // counts only for phases flagged as pedestrian phases. Other
                                    // phases show a blank.
                                    bool flag69 = DoAddData_ph.mIsPedestrianPhase;

                                    if (flag69)
                                    {
                                        this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.mWalkTime, 1);
                                    }
                                    else
                                    {
                                        this.owner.FReportImage.AddRowString(string.Empty);
                                    }

                                    break;
                                case 94:
                                    bool mIsPedestrianPhase = DoAddData_ph.mIsPedestrianPhase;

                                    if (mIsPedestrianPhase)
                                    {
                                        this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.mFlashDontWalkTime, 1);
                                    }
                                    else
                                    {
                                        this.owner.FReportImage.AddRowString(string.Empty);
                                    }

                                    break;
                                case 95:
                                    bool mIsPedestrianPhase2 = DoAddData_ph.mIsPedestrianPhase;

                                    if (mIsPedestrianPhase2)
                                    {
                                        this.owner.FReportImage.AddRowInteger((int)DoAddData_ph.nNumPeds, 0);
                                    }
                                    else
                                    {
                                        this.owner.FReportImage.AddRowString(string.Empty);
                                    }

                                    break;
                                case 96:
                                    {
                                        // When irVCDelay or irLOS is requested, the green figure
                                        // comes from the v/c info filled by CalcVCRatioAct.
                                        // Otherwise it comes from the delay info. The rounded
                                        // value is written with argument 1.
                                        bool flag70 = (new SetOf<TReportOptionsEnum>
                                        {
                                            TReportOptionsEnum.irVCDelay,
                                            TReportOptionsEnum.irLOS
                                        }) * DoAddData_rOpt != default(SetOf<TReportOptionsEnum>);

                                        if (flag70)
                                        {
                                            this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(DoAddData_info3.gr10), MidpointRounding.AwayFromZero), 1);
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(DoAddData_info2.gr10), MidpointRounding.AwayFromZero), 1);
                                        }

                                        break;
                                    }
                                case 97:
                                    {
                                        bool flag71 = (new SetOf<TReportOptionsEnum>
                                        {
                                            TReportOptionsEnum.irVCDelay,
                                            TReportOptionsEnum.irLOS
                                        }) * DoAddData_rOpt != default(SetOf<TReportOptionsEnum>);

                                        if (flag71)
                                        {
                                            // The ratio of green to cycle is turned into a
                                            // percentage, rounded away from zero and written with
                                            // argument 2. For example, gr10 250 and cyc10 1000
                                            // give 25.
                                            DoAddData_nextnum = (int)Math.Round(DoAddData_info3.gr10 * 100.0 / DoAddData_info3.cyc10, MidpointRounding.AwayFromZero);
                                            this.owner.FReportImage.AddRowInteger(DoAddData_nextnum, 2);
                                        }
                                        else
                                        {
                                            DoAddData_nextnum = (int)Math.Round(DoAddData_info2.gr10 * 100.0 / DoAddData_info2.cyc10, MidpointRounding.AwayFromZero);
                                            this.owner.FReportImage.AddRowInteger(DoAddData_nextnum, 2);
                                        }

                                        break;
                                    }
                                case 98:
                                    {
                                        bool flag72 = (new SetOf<TReportOptionsEnum>
                                        {
                                            TReportOptionsEnum.irVCDelay,
                                            TReportOptionsEnum.irLOS
                                        }) * DoAddData_rOpt != default(SetOf<TReportOptionsEnum>);

                                        if (flag72)
                                        {
                                            // Overwrites the delay info's x with the v/c info's x.
                                            // DoAddData_info2 is a local that rows 99 to 102 read
                                            // later in the loop, so once this row has run those
                                            // rows test and use the copied x as well.
                                            DoAddData_info2.x = DoAddData_info3.x;
                                        }

                                        // A negative x shows "no cap". Otherwise a de facto lane
                                        // found by CheckForDefactoLane takes priority over the
                                        // plain ratio.
                                        bool flag73 = DoAddData_info2.x >= 0.0;

                                        if (flag73)
                                        {
                                            // CheckForDefactoLane sets the two flags through ref
                                            // parameters and returns the integer written in place
                                            // of the ratio when either flag is set.
                                            int junkCap = DoAddData_lg.CheckForDefactoLane(ref DoAddData_def, ref DoAddData_mid);

                                            bool flag74 = DoAddData_def || DoAddData_mid;

                                            if (flag74)
                                            {
                                                bool flag75 = DoAddData_def;

                                                if (flag75)
                                                {
                                                    this.owner.FFootNotes.Include(TFootNotesEnum.fnDefactoLeft);
                                                }

                                                bool flag76 = DoAddData_mid;

                                                if (flag76)
                                                {
                                                    this.owner.FFootNotes.Include(TFootNotesEnum.fnDefactoRight);
                                                }

                                                // The returned value is formatted with 2 decimals.
                                                // The suffix is "dl" when the left flag is set, so
                                                // when both flags are set the text still ends in
                                                // "dl", although both footnotes are recorded.
                                                DoAddData_str = GrapHelpUnitUnit.formatDecL(junkCap, 2);

                                                bool flag77 = DoAddData_def;

                                                if (flag77)
                                                {
                                                    DoAddData_str += "dl";
                                                }
                                                else
                                                {
                                                    DoAddData_str += "dr";
                                                }

                                                this.owner.FReportImage.AddRowString(DoAddData_str);
                                            }
                                            else
                                            {
                                                // The ratio is scaled by 100, rounded away from zero
                                                // and written with argument 2. For example, x =
                                                // 0.874 gives 87.
                                                this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(DoAddData_info2.x * 100.0), MidpointRounding.AwayFromZero), 2);
                                            }
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString("no cap");
                                        }

                                        break;
                                    }
                                case 99:
                                    {
                                        bool flag78 = DoAddData_info2.x >= 0.0;

                                        if (flag78)
                                        {
                                            // A negative x blanks the row. A delay outside the
                                            // range [DELAY_MIN_VALUE, DELAY_MAX_VALUE) shows
                                            // "Error". A delay in range is multiplied by 10 and
                                            // rounded, so 23.46 is written as 235 with argument 1.
                                            bool flag79 = DoAddData_info2.delayControl >= CommonConstants.DELAY_MIN_VALUE && DoAddData_info2.delayControl < CommonConstants.DELAY_MAX_VALUE;

                                            if (flag79)
                                            {
                                                this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(10.0 * DoAddData_info2.delayControl), MidpointRounding.AwayFromZero), 1);
                                            }
                                            else
                                            {
                                                this.owner.FReportImage.AddRowString("Error");
                                            }
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }

                                        break;
                                    }
                                case 100:
                                    {
                                        bool flag80 = DoAddData_info2.x >= 0.0;

                                        if (flag80)
                                        {
                                            // Applies the same blank, range and scaling rules as
                                            // row 99, to the block delay.
                                            bool flag81 = DoAddData_info2.delayBlock >= CommonConstants.DELAY_MIN_VALUE && DoAddData_info2.delayBlock < CommonConstants.DELAY_MAX_VALUE;

                                            if (flag81)
                                            {
                                                this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(10.0 * DoAddData_info2.delayBlock), MidpointRounding.AwayFromZero), 1);
                                            }
                                            else
                                            {
                                                this.owner.FReportImage.AddRowString("Error");
                                            }
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }

                                        break;
                                    }
                                case 101:
                                    {
                                        // All three conditions must hold before the total delay is
                                        // shown. Unlike rows 99 and 100, a negative x here gives
                                        // "Error" rather than a blank.
                                        bool flag82 = DoAddData_info2.x >= 0.0 && DoAddData_info2.mTotalDelay >= CommonConstants.DELAY_MIN_VALUE && DoAddData_info2.mTotalDelay < CommonConstants.DELAY_MAX_VALUE;

                                        if (flag82)
                                        {
                                            this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(10.0 * DoAddData_info2.mTotalDelay), MidpointRounding.AwayFromZero), 1);
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString("Error");
                                        }

                                        break;
                                    }
                                case 102:
                                    // The level of service is derived from the same total delay,
                                    // without the range check used in row 101.
                                    this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.losStr(DoAddData_info2.mTotalDelay));
                                    break;
                                case 103:
                                    {
                                        // The approach delay is compared against its error
                                        // sentinel first. Any other value is shown with one
                                        // decimal.
                                        bool flag83 = DoAddData_app2.AppDelay() == CommonConstants.APPROACH_DELAY_ERROR_VALUE;

                                        if (flag83)
                                        {
                                            this.owner.FReportImage.AddRowString("Error");
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.FormatFloatE(DoAddData_app2.AppDelay(), 1));
                                        }

                                        break;
                                    }
                                case 104:
                                    this.owner.FReportImage.AddRowString(GrapHelpUnitUnit.losStr(DoAddData_app2.AppDelay()));
                                    break;
                                case 105:
                                    // Rows 105 to 114 pair an actuated green at a percentile with
                                    // its termination code. The 90th percentile uses actinfo[5],
                                    // the 70th actinfo[4], the 50th actinfo[3], the 30th
                                    // actinfo[2] and the 10th actinfo[1].
                                    this.owner.FReportImage.AddRowInteger(DoAddData_ph.GetActGreen(SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE), 1);
                                    break;
                                case 106:
                                    this.owner.FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int)DoAddData_ph.actinfo[5].tcTermCode]);
                                    break;
                                case 107:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_ph.GetActGreen(SIM_ActuatedPercentile.SIM_70_TH_PERCENTILE), 1);
                                    break;
                                case 108:
                                    this.owner.FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int)DoAddData_ph.actinfo[4].tcTermCode]);
                                    break;
                                case 109:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_ph.GetActGreen(SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE), 1);
                                    break;
                                case 110:
                                    this.owner.FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int)DoAddData_ph.actinfo[3].tcTermCode]);
                                    break;
                                case 111:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_ph.GetActGreen(SIM_ActuatedPercentile.SIM_30_TH_PERCENTILE), 1);
                                    break;
                                case 112:
                                    this.owner.FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int)DoAddData_ph.actinfo[2].tcTermCode]);
                                    break;
                                case 113:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_ph.GetActGreen(SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE), 1);
                                    break;
                                case 114:
                                    this.owner.FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int)DoAddData_ph.actinfo[1].tcTermCode]);
                                    break;
                                case 115:
                                    {
                                        // A negative stop count shows "Error". When stops were not
                                        // requested, the count is still the initial 0 and is shown
                                        // as 0.
                                        bool flag84 = DoAddData_count >= 0;

                                        if (flag84)
                                        {
                                            this.owner.FReportImage.AddRowInteger(DoAddData_count, 0);
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString("Error");
                                        }

                                        break;
                                    }
                                case 116:
                                    {
                                        // Fuel is rounded away from zero to a whole number. A
                                        // negative result shows "Error".
                                        bool flag85 = DoAddData_fuel >= 0.0;

                                        if (flag85)
                                        {
                                            this.owner.FReportImage.AddRowInteger((int)Math.Round(DoAddData_fuel, MidpointRounding.AwayFromZero), 0);
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString("Error");
                                        }

                                        break;
                                    }
                                case 117:
                                    {
                                        bool flag86 = DoAddData_fuel >= 0.0;

                                        // Each emission figure is fuel multiplied by a per-network
                                        // factor chosen by the metric flag. For example, fuel 12
                                        // with a factor of 0.5 is written as 6. On negative fuel,
                                        // row 117 writes a blank, while rows 118 and 119 call
                                        // SkipRows(1).
                                        if (flag86)
                                        {
                                            bool mIsMetric = ((CoreNetwork)this.owner.FReportWriterNet).mIsMetric;

                                            if (mIsMetric)
                                            {
                                                this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(DoAddData_fuel * ((CoreNetwork)this.owner.FReportWriterNet).mEmissionsMetricCO), MidpointRounding.AwayFromZero), 0);
                                            }
                                            else
                                            {
                                                this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(DoAddData_fuel * ((CoreNetwork)this.owner.FReportWriterNet).mEmissionsImperialCO), MidpointRounding.AwayFromZero), 0);
                                            }
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }

                                        break;
                                    }
                                case 118:
                                    {
                                        bool flag87 = DoAddData_fuel >= 0.0;

                                        if (flag87)
                                        {
                                            bool mIsMetric2 = ((CoreNetwork)this.owner.FReportWriterNet).mIsMetric;

                                            if (mIsMetric2)
                                            {
                                                this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(DoAddData_fuel * ((CoreNetwork)this.owner.FReportWriterNet).mEmissionsMetricNOX), MidpointRounding.AwayFromZero), 0);
                                            }
                                            else
                                            {
                                                this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(DoAddData_fuel * ((CoreNetwork)this.owner.FReportWriterNet).mEmissionsImperialNOX), MidpointRounding.AwayFromZero), 0);
                                            }
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.SkipRows(1);
                                        }

                                        break;
                                    }
                                case 119:
                                    {
                                        bool flag88 = DoAddData_fuel >= 0.0;

                                        if (flag88)
                                        {
                                            bool mIsMetric3 = ((CoreNetwork)this.owner.FReportWriterNet).mIsMetric;

                                            if (mIsMetric3)
                                            {
                                                this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(DoAddData_fuel * ((CoreNetwork)this.owner.FReportWriterNet).mEmissionsMetricVOC), MidpointRounding.AwayFromZero), 0);
                                            }
                                            else
                                            {
                                                this.owner.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(DoAddData_fuel * ((CoreNetwork)this.owner.FReportWriterNet).mEmissionsImperialVOC), MidpointRounding.AwayFromZero), 0);
                                            }
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.SkipRows(1);
                                        }

                                        break;
                                    }
                                case 120:
                                    // The vehicle cutoff value is written straight from the lane
                                    // group as an integer.
                                    this.owner.FReportImage.AddRowInteger(DoAddData_lg.vehsCutoff, 0);
                                    break;
                                case 121:
                                    {
                                        // The first queue entry is shown as a formatted distance
                                        // of its absolute value. A negative entry gets a "~"
                                        // prefix and records the fnSuper50 footnote, so -250 is
                                        // shown as "~" followed by the formatted 250.
                                        DoAddData_str = ((CoreNetwork)this.owner.FReportWriterNet).FormatDist(Math.Abs(DoAddData_queue[0]));

                                        bool flag89 = DoAddData_queue[0] < 0;

                                        if (flag89)
                                        {
                                            DoAddData_str = "~" + DoAddData_str;
                                            this.owner.FFootNotes.Include(TFootNotesEnum.fnSuper50);
                                        }

                                        this.owner.FReportImage.AddRowString(DoAddData_str);
                                        break;
                                    }
                                case 122:
                                    {
                                        // The second queue entry uses "#" and fnSuper95 for
                                        // negative values. When CalcQueueInfo set the metered
                                        // flag, "m" is then put in front of the whole text, giving
                                        // for example "m#" followed by the distance.
                                        DoAddData_str = ((CoreNetwork)this.owner.FReportWriterNet).FormatDist(Math.Abs(DoAddData_queue[1]));

                                        bool flag90 = DoAddData_queue[1] < 0;

                                        if (flag90)
                                        {
                                            DoAddData_str = "#" + DoAddData_str;
                                            this.owner.FFootNotes.Include(TFootNotesEnum.fnSuper95);
                                        }

                                        bool flag91 = DoAddData_isUnsignalized;

                                        if (flag91)
                                        {
                                            DoAddData_str = "m" + DoAddData_str;
                                            this.owner.FFootNotes.Include(TFootNotesEnum.fnMetered);
                                        }

                                        this.owner.FReportImage.AddRowString(DoAddData_str);
                                        break;
                                    }
                                case 123:
                                    // The approach length figure from ApproachLengthAdj80 is
                                    // formatted as a distance.
                                    this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist(DoAddData_app2.ApproachLengthAdj80()));
                                    break;
                                case 124:
                                    {
                                        DoAddData_app = SIM_LeftRightTypeEnum.SIM_LEFT;

                                        // Direction byte values of 5 and above pick the right
                                        // storage slot, and lower values pick the left. Through
                                        // movements and a storage length of 0 show a blank.
                                        bool flag92 = (byte)DoAddData_d4 >= 5;

                                        if (flag92)
                                        {
                                            DoAddData_app = SIM_LeftRightTypeEnum.SIM_RIGHT;
                                        }

                                        bool flag93 = DoAddData_d4 != DirectionEnum.LN_THRU && DoAddData_app2.mStorageLength[(int)DoAddData_app] > 0;

                                        if (flag93)
                                        {
                                            this.owner.FReportImage.AddRowString(((CoreNetwork)this.owner.FReportWriterNet).FormatDist((int)DoAddData_app2.mStorageLength[(int)DoAddData_app]));
                                        }
                                        else
                                        {
                                            this.owner.FReportImage.AddRowString(string.Empty);
                                        }

                                        break;
                                    }
                                case 125:
                                    // Rows 125 to 129 read the BlockingInfo result. It keeps
                                    // default values when the precompute block did not run.
                                    this.owner.FReportImage.AddRowInteger(DoAddData_info.cap, 0);
                                    break;
                                case 126:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_info.reducedCapStarve, 0);
                                    break;
                                case 127:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_info.reducedCapSpill, 0);
                                    break;
                                case 128:
                                    this.owner.FReportImage.AddRowInteger(DoAddData_info.reducedCapStore, 0);
                                    break;
                                case 129:
                                    this.owner.FReportImage.AddRowFloat(DoAddData_info.reducedVC, 2);
                                    break;
                                case 130:
                                    // The approach's unsignalized control type is cast through
                                    // byte to index CommonConstants.UNSIGNAL_TYPE_STRINGS.
                                    this.owner.FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)((byte)DoAddData_app2.approachScenario.mApproachUnsigType)]);
                                    break;
                                // Row numbers without a case write nothing for this column, even
                                // though they passed the filters.
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // A filtered-out row still writes an empty string, so the next row of
                            // this column lands on the correct line.
                            this.owner.FReportImage.AddRowString(string.Empty);
                        }
                    }
                }

                // The override footnote depends only on the project-wide flag, not on this column.
                // It is included whenever any report value in the project is overridden.
                bool isAnyReportValueOverridden = SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden;

                if (isAnyReportValueOverridden)
                {
                    this.owner.FFootNotes.Include(TFootNotesEnum.fnOverride);
                }
            }
        }
    }
}
