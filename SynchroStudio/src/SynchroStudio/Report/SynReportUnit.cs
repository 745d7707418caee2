/*
 * Builds one column of a lane-group or phase report for a single node. It walks the row table
 * SIM_REPORT_ROW_INFO in index order and writes one cell per selected row into FReportImage. The
 * column's approach id, direction and phase number come from FReportImage's per-column arrays, and
 * from them the code finds a lane group, its approach, the node's time plan and a phase. Delays,
 * v/c data, blocking, stops, fuel and queues are computed once before the loop into locals that
 * the row switch reads. Rows that do not fit the node type or the caller's skip set get no cell,
 * while selected rows that lack data get an empty string. Markers such as conflicts, defacto
 * lanes, queue overflows and overrides are collected as flags in FFootNotes.
 */
using AdditionalClasses;
using CommonConstants;
using ErrorLogFrm;
using GrapHelpUnit;
using SynApproachsUnit;
using SynNodeSUnit;
using SynPhasesUnit;
using SynTimePlansUnit;
using SynTIAIntegrationDM;
using System;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static CommonConstants.CommonConstantsUnit;

namespace SynReportUnit
{
    public partial class TReportWriter : IDisposable
    {
        private void DoAddData(TReportType rpt, int c, SynchroStudio.Models.V12.Core.TCNode @int, SetOf<TRowSkipOptionsEnum> skips)
        {
            // Filled by BlockingInfo only when the lane group has volume on a signal; otherwise
            // rows 125 to 129 read the default struct's zero fields.
            TBlockingInfo bl = default(TBlockingInfo);
            // Both stay null unless the node is a TCSignal, and ph also stays null when the column
            // has no phase number.
            TSPhase ph = null;
            TSTimePlan tp = null;
            TSApproach app;
            TSLaneGroup lG;
            // ld2 and rd2 receive the share directions for row 1, and d holds the column's
            // direction.
            DirectionEnum ld2 = DirectionEnum.LN_NONE, rd2 = DirectionEnum.LN_NONE, d = DirectionEnum.LN_NONE;
            int j = 0;
            int i = 0;
            int p = 0;
            int q = 0;
            // Receives the defacto lane result for row 98.
            int defacto = 0;
            string s = string.Empty;
            // del gets the lane group's delays and unCtlD the CalcVCRatioAct result. Both stay
            // default when nothing is computed, so del.x is 0 and the "x >= 0" tests in rows 98 to
            // 101 then pass.
            DelayInfo del = default(DelayInfo), unCtlD = default(DelayInfo);
            // Fuel result from CalcFuel; rows 116 to 119 read it, and it stays 0 unless the stops
            // option is on.
            double epsil = 0;
            bool doReport = false, metered = false;
            bool lwf = false, rwf = false;
            // Entry 0 feeds row 121 and entry 1 feeds row 122; a negative entry marks the queue
            // flag those rows print. It stays {0, 0} unless queue info is computed.
            int[] percRow = new int[2];
            int stops = 0;
            int dist = 0;
            int speed = 0;

            // Called before any cell is written, so the AddRow and SkipRows calls below start from
            // the image's first row.
            FReportImage.SetCurFirstRow();

            // p is the column's approach index and d its direction. Only p values below 10 look up
            // a lane group; any larger p leaves lG, and so app, null.
            p = FReportImage.mReportColumnAppId[c];
            d = FReportImage.mReportColumnDir[c];
            if (p < 10)
                lG = @int.GetLG(p, d) as TSLaneGroup;
            else
                lG = null;
            // i is the column's phase number; zero means the column has no phase, and every
            // roPhase row is then blanked.
            i = FReportImage.mReportColumnParam[c];
            if (lG != null)
                app = lG.SLaneGroupSApproach();
            else
                app = null;

            ph = null;
            tp = null;
            // A time plan is fetched only for signals, and a phase object only when i is positive,
            // so rows that read tp or ph work only on signal columns with a phase.
            if (@int is SynchroStudio.Models.V12.Core.TCSignal)
            {
                tp = @int.GetTimePlan() as TSTimePlan;
                if (i > 0)
                {
                    ph = tp.GetCPhaseObject(i) as TSPhase;
                }
            }
            // Get current report options
            SetOf<TReportOptionsEnum> reportOptions = FReportInfo.FIntReportOptions[(int)rpt];

            stops = 0;
            epsil = 0;
            // Delay, v/c, blocking, stops, fuel and queue data are computed only for a signal
            // whose lane group carries some total volume; any other column keeps the zero defaults
            // set above.
            if (lG != null && lG.laneGroupScenario.mLGTotalVolume > 0 && @int is SynchroStudio.Models.V12.Core.TCSignal)
            {
                // CalcLGDelays fills del for the delay rows 96 to 102. CalcVCRatioAct fills
                // unCtlD, which replaces del's green ratio and v/c values when the VCDelay or LOS
                // option is on.
                lG.CalcLGDelays(ref del);
                lG.CalcVCRatioAct(ref unCtlD);
                lG.BlockingInfo(ref bl);
                // The SetOf "*" operator is set intersection, so comparing the result with an
                // empty set tests whether irStops is among the selected options. The same idiom is
                // used for every option test below.
                if ((new SetOf<TReportOptionsEnum> { TReportOptionsEnum.irStops } * reportOptions) != new SetOf<TReportOptionsEnum>())
                {
                    // GetTimeDistEx fills dist and GetSpeedEx returns the speed for approach p;
                    // both go to CalcFuel together with the stops count and the volume.
                    @int.GetTimeDistEx(p, ref dist, true);
                    speed = @int.GetSpeedEx(p, true);

                    // The lane group delay is divided by 3600 before it goes to CalcFuel; for
                    // instance 7200 becomes 2.0.
                    double lgDiv3600 = lG.mLaneGroupDelay / 3600d;
                    stops = lG.stops;
                    // The volume passed to CalcFuel is taken with only the growth adjustment in
                    // the adjust set.
                    SetOf<sVolAdjustsEnum> vls = new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH };
                    epsil = SynMOECalcUnit.SynMOECalcUnitUnit.CalcFuel(lgDiv3600, stops, lG.GetLGVolSpec(vls), speed, dist, FReportWriterNet.mIsMetric);
                }
                if ((new SetOf<TReportOptionsEnum> { TReportOptionsEnum.irQueues } * reportOptions) != new SetOf<TReportOptionsEnum>())
                {
                    // Fills percRow with the two queue values and sets metered, which row 122
                    // turns into an "m" prefix and a footnote.
                    lG.CalcQueueInfo(ref percRow, false, false, ref metered);
                }
            }
            // Row indices run from 0 to drLast inclusive, and this order is the order of cells in
            // the column. It matters because row 98 can overwrite del.x before rows 99 to 101 read
            // it.
            for (int rbc = 0; rbc <= SynReportUnitUnit.drLast; rbc++)
            {
                // A row is considered only if its option set shares at least one option with this
                // report's options. Otherwise no cell is written and the column gets no entry for
                // it.
                if ((SynReportUnitUnit.SIM_REPORT_ROW_INFO[rbc].opts * reportOptions) != new SetOf<TReportOptionsEnum>())
                {
                    // s starts as the row's label, but each case that writes a string assigns its
                    // own value before writing.
                    s = SynReportUnitUnit.SIM_REPORT_ROW_INFO[rbc].lbl;
                    // Rows flagged roUnsig are left out entirely for signals, and rows flagged
                    // roSignal for every other node. "continue" writes no cell, unlike the blank
                    // cell written when doReport is false.
                    if (@int is SynchroStudio.Models.V12.Core.TCSignal)
                    {
                        if (SynReportUnitUnit.SIM_REPORT_ROW_INFO[rbc].rOpts.Contains(sRowOptsEnum.roUnsig))
                            continue;
                    }
                    else if (SynReportUnitUnit.SIM_REPORT_ROW_INFO[rbc].rOpts.Contains(sRowOptsEnum.roSignal))
                        continue;

                    // A row with a non-empty rSkipOpts is written only when the caller's skips set
                    // contains at least one of those options. For example, a row with rSkipOpts
                    // {A} is dropped unless skips includes A, while a row with no skip options is
                    // never dropped here.
                    if (SynReportUnitUnit.SIM_REPORT_ROW_INFO[rbc].rSkipOpts != new SetOf<TRowSkipOptionsEnum>())
                    {
                        if ((skips * SynReportUnitUnit.SIM_REPORT_ROW_INFO[rbc].rSkipOpts) == new SetOf<TRowSkipOptionsEnum>())
                            continue;
                    }
                    // Reporting starts enabled; each check below can only turn it off. Once it is
                    // off, the row still gets an empty string cell instead of a value.
                    doReport = true;
                    // Volume-flagged rows need a lane group with traffic, except rows 103 and 104.
                    if (SynReportUnitUnit.SIM_REPORT_ROW_INFO[rbc].rOpts.Contains(sRowOptsEnum.roVolume))
                    {
                        // Rows 103 and 104 show approach delay and its level of service. They are
                        // kept only when the approach delay, formatted with one decimal, differs
                        // from "0.0". The lG null test comes first because app is null whenever lG
                        // is null.
                        if (rbc == 104 || rbc == 103)
                        {
                            if (lG == null)
                            {
                                doReport = false;
                            }
                            else
                            {
                                doReport = FormatFloatE(app.AppDelay(), 1) != "0.0";
                            }
                        }
                        else if (lG == null || lG.laneGroupScenario.mLGTotalVolume == 0)
                        {
                            doReport = false;
                        }
                    }
                    // Phase rows need a phase number on the column; i equal to 0 blanks them.
                    if (SynReportUnitUnit.SIM_REPORT_ROW_INFO[rbc].rOpts.Contains(sRowOptsEnum.roPhase))
                    {
                        if (i == 0)
                            doReport = false;
                    }
                    // roPrime rows appear only in the column whose direction equals the approach's
                    // prime direction, and never when there is no approach.
                    if (SynReportUnitUnit.SIM_REPORT_ROW_INFO[rbc].rOpts.Contains(sRowOptsEnum.roPrime))
                    {
                        if (app == null)
                        {
                            doReport = false;
                        }
                        else if (app.FindPrimeDirection() != d)
                        {
                            doReport = false;
                        }
                    }
                    // roPhaseable rows need a lane group and a phaseable movement for approach p
                    // and direction d on the node.
                    if (SynReportUnitUnit.SIM_REPORT_ROW_INFO[rbc].rOpts.Contains(sRowOptsEnum.roPhaseable))
                    {
                        if (lG == null || !@int.mApproachs[p].IsPhaseable(d))
                        {
                            doReport = false;
                        }
                    }
                    // Rows without roNoLGOK are blanked when the lane group is missing. That is
                    // why most cases below dereference lG and app without their own null checks.
                    if (!SynReportUnitUnit.SIM_REPORT_ROW_INFO[rbc].rOpts.Contains(sRowOptsEnum.roNoLGOK) && lG == null)
                    {
                        doReport = false;
                    }
                    // j picks the detector for the repeated detector rows. Rows 45 to 51 use j =
                    // 0, and from row 52 each block of five rows moves to the next detector: 52 to
                    // 56 give 1, 57 to 61 give 2, 62 to 66 give 3 and 67 to 71 give 4.
                    j = 0;
                    if (rbc >= 52)
                        j = (rbc - 52) / 5 + 1;
                    // A detector row from 52 to 71 is blanked when detector j does not exist; for
                    // example, with mDetectsNumber 2, rows 52 to 56 (j = 1) are shown and rows
                    // from 57 on (j = 2 and above) are blank.
                    if (rbc <= 71 && j > 0 && lG != null && j >= lG.mDetectsNumber)
                    {
                        doReport = false;
                    }
                    if (doReport)
                    {
                        // Each case writes exactly one cell, through AddRowString, AddRowInteger,
                        // AddRowFloat or SkipRows(1), except row 72's early return and the default
                        // branch.
                        switch (rbc)
                        {
                            case 0:
                                {
                                    // Lane-group columns, and columns with no phase, show the
                                    // movement name. A phase-only column shows "Ø" followed by the
                                    // phase number, so i = 4 gives "Ø4".
                                    if ((lG != null) || (i == 0))
                                        FReportImage.AddRowString(MovementStr(p, d));
                                    else
                                        FReportImage.AddRowString("Ø" + dStr(i));

                                    break;
                                }

                            case 1:
                                {
                                    // The lane count gets "<" in front when the lane group on the
                                    // right share side is shared by settings, and ">" after when
                                    // the left one is. A two-lane group shared on both sides
                                    // prints "<2>".
                                    s = dStr(lG.mLaneGroupLanesNumber);
                                    lG.SLaneGroupSApproach().GetShareDirections(d, ref ld2, ref rd2);
                                    if (rd2 != DirectionEnum.LN_NONE && app.lngrps[(int)rd2].mIsSharedBySettings)
                                        s = "<" + s;
                                    if (ld2 != DirectionEnum.LN_NONE && app.lngrps[(int)ld2].mIsSharedBySettings)
                                        s = s + ">";
                                    FReportImage.AddRowString(s);
                                    break;
                                }

                            case 4:
                                {
                                    // AddRowInteger's second argument matches the decimal count
                                    // used for the value; rows that write tenths pass 1 and rows
                                    // that write hundredths pass 2.
                                    FReportImage.AddRowInteger(lG.laneGroupScenario.mIdealSatFlow, 0);
                                    break;
                                }

                            case 5:
                                {
                                    // Distances go through FReportWriterNet.FormatDist, which also
                                    // serves the metric flag mIsMetric used for fuel and
                                    // emissions.
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(lG.mLaneWidth));
                                    break;
                                }

                            case 6:
                                {
                                    // Approach grade is printed with a trailing percent sign.
                                    FReportImage.AddRowString(dStr(app.mGrade) + "%");
                                    break;
                                }

                            case 7:
                                {
                                    // Storage rows 7 to 9 choose the left or right entry of the
                                    // approach arrays by StorageType(d). Any other storage type
                                    // writes SkipRows(1) instead of a value.
                                    switch (app.StorageType(d))
                                    {
                                        case SIM_StorageType.STORAGE_LEFT:
                                            {
                                                FReportImage.AddRowString(FReportWriterNet.FormatDist(app.mStorageLength[(int)SIM_LeftRightTypeEnum.SIM_LEFT]));
                                                break;
                                            }

                                        case SIM_StorageType.STORAGE_RIGHT:
                                            {
                                                FReportImage.AddRowString(FReportWriterNet.FormatDist(app.mStorageLength[(int)SIM_LeftRightTypeEnum.SIM_RIGHT]));
                                                break;
                                            }

                                        default:
                                            {
                                                FReportImage.SkipRows(1);
                                                break;
                                            }
                                    }

                                    break;
                                }

                            case 8:
                                {
                                    switch (app.StorageType(d))
                                    {
                                        case SIM_StorageType.STORAGE_LEFT:
                                            {
                                                // Storage lanes are overridable values converted
                                                // with OverridableToInt before printing.
                                                FReportImage.AddRowInteger(OverridableToInt(app.mFStorageLanes[(int)SIM_LeftRightTypeEnum.SIM_LEFT]), 0);
                                                break;
                                            }

                                        case SIM_StorageType.STORAGE_RIGHT:
                                            {
                                                FReportImage.AddRowInteger(OverridableToInt(app.mFStorageLanes[(int)SIM_LeftRightTypeEnum.SIM_RIGHT]), 0);
                                                break;
                                            }

                                        default:
                                            {
                                                FReportImage.SkipRows(1);
                                                break;
                                            }
                                    }

                                    break;
                                }

                            case 9:
                                {
                                    switch (app.StorageType(d))
                                    {
                                        case SIM_StorageType.STORAGE_LEFT:
                                            {
                                                FReportImage.AddRowString(FReportWriterNet.FormatDist(app.mTaper[(int)SIM_LeftRightTypeEnum.SIM_LEFT]));
                                                break;
                                            }

                                        case SIM_StorageType.STORAGE_RIGHT:
                                            {
                                                FReportImage.AddRowString(FReportWriterNet.FormatDist(app.mTaper[(int)SIM_LeftRightTypeEnum.SIM_RIGHT]));
                                                break;
                                            }

                                        default:
                                            {
                                                FReportImage.SkipRows(1);
                                                break;
                                            }
                                    }

                                    break;
                                }

                            case 10:
                                {
                                    // The lane utilization factor is printed with two decimals
                                    // from its overridable value.
                                    FReportImage.AddRowString(OverridableToString(lG.mLaneUtilFactorOv, 2));
                                    break;
                                }

                            case 11:
                                {
                                    // The product of FRPB and FLPB is shown only when below 1,
                                    // multiplied by 100, rounded away from zero and passed as
                                    // hundredths. For example, 0.855 becomes 85.5 and then 86; a
                                    // product of 1 or more leaves the cell blank.
                                    if ((lG.FRPB * lG.FLPB) < 1)
                                        FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(((lG.FRPB * lG.FLPB) * 100)), MidpointRounding.AwayFromZero)), 2);
                                    else
                                        FReportImage.AddRowString("");
                                    break;
                                }

                            case 12:
                                {
                                    // The right-turn factor is printed with three decimals only
                                    // when its integer value is below 1000; otherwise the cell is
                                    // blank.
                                    if (OverridableToInt(lG.mFfRT1000) < 1000)
                                        FReportImage.AddRowString(OverridableToString(lG.mFfRT1000, 3));
                                    else
                                        FReportImage.AddRowString("");
                                    break;
                                }

                            case 13:
                                {
                                    // Same rule as row 12, applied to entry 0 of mFfLT1000; row 15
                                    // uses entry 1.
                                    if (OverridableToInt(lG.mFfLT1000[0]) < 1000)
                                        FReportImage.AddRowString(OverridableToString(lG.mFfLT1000[0], 3));
                                    else
                                        FReportImage.AddRowString("");
                                    break;
                                }

                            case 14:
                                {
                                    // Protected saturation flow, printed with no decimals; row 16
                                    // prints the permitted flow the same way.
                                    FReportImage.AddRowString(OverridableToString(lG.laneGroupScenario.FSatFlowRateProt, 0));
                                    break;
                                }

                            case 15:
                                {
                                    if (OverridableToInt(lG.mFfLT1000[1]) < 1000)
                                        FReportImage.AddRowString(OverridableToString(lG.mFfLT1000[1], 3));
                                    else
                                        FReportImage.AddRowString("");
                                    break;
                                }

                            case 16:
                                {
                                    FReportImage.AddRowString(OverridableToString(lG.laneGroupScenario.FSatFlowRatePerm, 0));
                                    break;
                                }

                            case 17:
                                {
                                    // The turn-on-red answer is given only for directions ordered
                                    // at or above LN_RIGHT or at or below LN_LEFT, and only when
                                    // PossibleTurnOnRed holds. mNoRTOR then selects "No" or "Yes".
                                    if (d >= DirectionEnum.LN_RIGHT || d <= DirectionEnum.LN_LEFT)
                                    {
                                        if (lG.PossibleTurnOnRed())
                                        {
                                            if (lG.mNoRTOR)
                                                FReportImage.AddRowString("No");
                                            else
                                                FReportImage.AddRowString("Yes");
                                        }
                                        else
                                            FReportImage.AddRowString(string.Empty);
                                    }
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 18:
                                {
                                    // The stored RTOR flow is printed only when GetSatFlowRateRTOR
                                    // returns a positive rate.
                                    if (lG.GetSatFlowRateRTOR() > 0)
                                        FReportImage.AddRowString(OverridableToString(lG.mSatFlowRateRTOR, 0));
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 19:
                                {
                                    FReportImage.AddRowInteger(app.approachScenario.mApproachSpeed, 0);
                                    break;
                                }

                            case 20:
                                {
                                    // The link distance comes from InputApproachLinkDistance and
                                    // is formatted as a distance.
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(app.InputApproachLinkDistance()));
                                    break;
                                }

                            case 21:
                                {
                                    // Travel time is an overridable value printed as tenths.
                                    FReportImage.AddRowInteger(OverridableToInt(app.approachScenario.FTravelTime), 1);
                                    break;
                                }

                            case 2:
                                {
                                    FReportImage.AddRowInteger(lG.laneGroupScenario.mLaneGroupVolume, 0);
                                    break;
                                }

                            case 3:
                                {
                                    // Future volume and, in row 30, future adjusted flow come from
                                    // SynTIAIntegrationDMUnit rather than from the lane group's
                                    // own fields.
                                    FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(lG), 0);
                                    break;
                                }

                            case 22:
                                {
                                    // Conflicting pedestrians are printed only for turning
                                    // directions and only when positive; through movements get a
                                    // blank.
                                    if (d != DirectionEnum.LN_THRU && lG.laneGroupScenario.mLaneGroupConflictPeds > 0)
                                        FReportImage.AddRowInteger(lG.laneGroupScenario.mLaneGroupConflictPeds, 0);
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 23:
                                {
                                    // Conflicting bicycles are printed only when positive.
                                    if (lG.laneGroupScenario.mLGConflictingBicycles > 0)
                                        FReportImage.AddRowInteger(lG.laneGroupScenario.mLGConflictingBicycles, 0);
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 24:
                                {
                                    // Peak hour factor printed as hundredths.
                                    FReportImage.AddRowInteger(lG.GetPeakHourFactor(), 2);
                                    break;
                                }

                            case 25:
                                {
                                    FReportImage.AddRowString(dStr(lG.laneGroupScenario.growthFactor) + "%");
                                    break;
                                }

                            case 26:
                                {
                                    FReportImage.AddRowString(dStr(lG.laneGroupScenario.mHeavyVehicles) + "%");
                                    break;
                                }

                            case 27:
                                {
                                    FReportImage.AddRowInteger(lG.laneGroupScenario.mBusStops, 0);
                                    break;
                                }

                            case 28:
                                {
                                    // The parking count is printed only when the lane group has
                                    // parking enabled.
                                    if (lG.laneGroupScenario.mIsParking)
                                        FReportImage.AddRowInteger(lG.laneGroupScenario.mParkingNumber, 0);
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 29:
                                {
                                    FReportImage.AddRowString(dStr(app.approachScenario.PercMidBlock) + "%");
                                    break;
                                }

                            case 30:
                                {
                                    FReportImage.AddRowString(dStr(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(lG)));
                                    break;
                                }

                            case 31:
                                {
                                    // The shared percentage is printed only for a lane group with
                                    // lanes that approach p reports as shared with the main group.
                                    if (lG.mLaneGroupLanesNumber > 0 && @int.mApproachs[p].LaneGroupIsSharedWithMain(d))
                                        FReportImage.AddRowString(dStr(OverridableToInt(lG.laneGroupScenario.FPercShared)) + "%");
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 32:
                                {
                                    FReportImage.AddRowInteger(lG.laneGroupScenario.mLGTotalVolume, 0);
                                    break;
                                }

                            case 33:
                                {
                                    // Rows 33 and 34 print entries of the gridlocks and alignments
                                    // tables, indexed by the lane group's enum values.
                                    FReportImage.AddRowString(gridlocks[(int)lG.mEnterBlockedIntersection]);
                                    break;
                                }

                            case 34:
                                {
                                    FReportImage.AddRowString(alignments[(int)lG.mLaneGroupAlignment]);
                                    break;
                                }

                            case 35:
                                {
                                    // The median width is an overridable value converted to an
                                    // integer before formatting.
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(OverridableToInt(app.FMedianWidth)));
                                    break;
                                }

                            case 36:
                                {
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(app.mInputLinkOffset));
                                    break;
                                }

                            case 37:
                                {
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(app.CWWidth));
                                    break;
                                }

                            case 38:
                                {
                                    // Any non-zero TWLTL value prints "Yes"; zero leaves the cell
                                    // blank.
                                    if (app.TWLTL != 0)
                                        FReportImage.AddRowString("Yes");
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 39:
                                {
                                    FReportImage.AddRowString(OverridableToString(lG.mFheadwayFact, 2));
                                    break;
                                }

                            case 40:
                                {
                                    // Turn speed is printed for every direction except through.
                                    if (d != DirectionEnum.LN_THRU)
                                        FReportImage.AddRowInteger(lG.laneGroupScenario.mTurnSpeed, 0);
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 41:
                                {
                                    FReportImage.AddRowInteger(lG.mDetectsNumber, 0);
                                    break;
                                }

                            case 42:
                                {
                                    // The detector template is printed as stored.
                                    FReportImage.AddRowString(lG.DetectTemplate);
                                    break;
                                }

                            case 43:
                                {
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(lG.mLeadingDetectorPositionPlusSize));
                                    break;
                                }

                            case 44:
                                {
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(lG.mTrailingDetectorPosition));
                                    break;
                                }

                            // Detector position for detector j; row 45 uses j = 0, and rows 52,
                            // 57, 62 and 67 use detectors 1 to 4.
                            case 45:
                            case 52:
                            case 57:
                            case 62:
                            case 67:
                                {
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(lG.mLaneGroupDetects[j].mDetectorPosition));
                                    break;
                                }

                            case 46:
                            case 53:
                            case 58:
                            case 63:
                            case 68:
                                {
                                    // Detector size, with the same j mapping as the position rows.
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(lG.mLaneGroupDetects[j].mDetectorSize));
                                    break;
                                }

                            case 47:
                            case 54:
                            case 59:
                            case 64:
                            case 69:
                                {
                                    // Only the two low bits of the detector type are used, so the
                                    // index into detectTypes is always 0 to 3.
                                    FReportImage.AddRowString(detectTypes[lG.mLaneGroupDetects[j].mDetectorType.ToInt32() & 3]);
                                    break;
                                }

                            case 48:
                            case 55:
                            case 60:
                            case 65:
                            case 70:
                                {
                                    s = string.Empty;
                                    // Each of the four channel slots that holds a positive number
                                    // is appended with a comma, and the final comma is then
                                    // removed. Channels {3, 0, 5, 0} print "3,5", and all zero
                                    // slots print an empty string.
                                    for (int i2 = 0; i2 <= 3; i2++)
                                    {
                                        if (lG.mLaneGroupDetects[j].channels[i2] > 0)
                                        {
                                            s += dStr(lG.mLaneGroupDetects[j].channels[i2]) + ",";
                                        }
                                    }

                                    if (s.Length > 0)
                                        s = s.Remove(s.Length - 1, 1);
                                    FReportImage.AddRowString(s);
                                    break;
                                }

                            case 49:
                            case 56:
                            case 61:
                            case 66:
                            case 71:
                                {
                                    // Extend time of detector j, printed in tenths.
                                    FReportImage.AddRowInteger(lG.mLaneGroupDetects[j].mDetectorExtendTicks, 1);
                                    break;
                                }

                            case 50:
                                {
                                    // Rows 50 and 51 use j = 0, so they always show the first
                                    // detector's queue and Delay values.
                                    FReportImage.AddRowInteger(lG.mLaneGroupDetects[j].queue, 1);
                                    break;
                                }

                            case 51:
                                {
                                    FReportImage.AddRowInteger(lG.mLaneGroupDetects[j].Delay, 1);
                                    break;
                                }

                            case 72:
                                {
                                    // This returns from the whole method, not just the case. The
                                    // rest of the column is then not written, and the override
                                    // footnote check at the end is not reached.
                                    if (!(@int is TSSignal))
                                    {
                                        ErrorLogFrmUnit.AddError("TReportWriter.AddData", "Node is not TSSignal");
                                        return;
                                    }

                                    s = TURN_TYPE_STRINGS[(int)((SynchroStudio.Models.V12.Core.TCSignal)@int).GetLaneGroupTurnType(p, d)];
                                    // The "NA" turn type is blanked for lane groups with no total
                                    // volume.
                                    if (lG.laneGroupScenario.mLGTotalVolume == 0 && s == "NA")
                                        s = string.Empty;
                                    FReportImage.AddRowString(s);
                                    break;
                                }

                            case 73:
                                {
                                    if (lG != null && @int.mApproachs[p].IsPhaseable(d))
                                    {
                                        // Row 0 of mControlPhaseIds holds the protected phases,
                                        // joined with spaces. If PhaseBlockConflicts reports a
                                        // conflict, a "!" is appended and the conflict footnote is
                                        // set.
                                        s = EncodePhaseStr(ArrayExtensions.GetRow(lG.laneGroupScenario.mControlPhaseIds, 0), " ");
                                        if (((TSSignal)@int).PhaseBlockConflicts(
                                            ArrayExtensions.GetRow(lG.laneGroupScenario.mControlPhaseIds, 0),
                                            SIM_ProtPermPhaseType.SIM_PROTECTED, p, d))
                                        {
                                            FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.fnConflict };
                                            s += "!";
                                        }
                                        FReportImage.AddRowString(s);
                                    }
                                    else if (i > 0)
                                        FReportImage.AddRowInteger(i, 0);
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 74:
                                {
                                    // Row 1 of mControlPhaseIds holds the permitted phases,
                                    // checked for conflicts as permitted. A conflict adds "!" and
                                    // the same footnote.
                                    s = EncodePhaseStr(ArrayExtensions.GetRow(lG.laneGroupScenario.mControlPhaseIds, 1), " ");
                                    if (((TSSignal)@int).PhaseBlockConflicts(
                                        ArrayExtensions.GetRow(lG.laneGroupScenario.mControlPhaseIds, 1),
                                        SIM_ProtPermPhaseType.SIM_PERMITTED, p, d))
                                    {
                                        FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.fnConflict };
                                        s += "!";
                                    }
                                    FReportImage.AddRowString(s);
                                    break;
                                }

                            case 75:
                                {
                                    // Prints the lane group's extend phase block, joined with
                                    // spaces.
                                    s = EncodePhaseStr(lG.laneGroupScenario.mExtendPhaseIdsBlock, " ");
                                    ((TSSignal)@int).PhaseBlockConflicts(
                                        lG.laneGroupScenario.mExtendPhaseIdsBlock,
                                        SIM_ProtPermPhaseType.SIM_PROTECTED, p, d);
                                    FReportImage.AddRowString(s);
                                    break;
                                }

                            case 76:
                                {
                                    // The switch phase is printed only when positive.
                                    if (lG.laneGroupScenario.mLGSwitchPhase > 0)
                                        FReportImage.AddRowInteger(lG.laneGroupScenario.mLGSwitchPhase, 0);
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 86:
                                {
                                    // The i <= 0 test short-circuits before SwappedPositionPhaseId
                                    // is called. A phase with no swap partner writes SkipRows(1);
                                    // otherwise GetLagging picks "Lag" or "Lead".
                                    if (i <= 0 || tp.SwappedPositionPhaseId(i) == 0)
                                        FReportImage.SkipRows(1);
                                    else if (tp.GetLagging(i))
                                        FReportImage.AddRowString("Lag");
                                    else
                                        FReportImage.AddRowString("Lead");
                                    break;
                                }

                            case 87:
                                {
                                    // Same guard as row 86; a swappable phase prints "Yes", and
                                    // any other phase prints a blank.
                                    if (i <= 0 || tp.SwappedPositionPhaseId(i) == 0)
                                        FReportImage.SkipRows(1);
                                    else if (ph.fSwappable)
                                        FReportImage.AddRowString("Yes");
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 79:
                                {
                                    // With a lane group, the maximum split comes from the time
                                    // plan over the group's control phases; a phase-only column
                                    // uses the phase's fmaxSplit.
                                    if (lG != null)
                                        FReportImage.AddRowInteger(tp.GetMaxSplit(lG.laneGroupScenario.mControlPhaseIds), 1);
                                    else if (ph != null)
                                        FReportImage.AddRowInteger(ph.fmaxSplit, 1);
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 80:
                                {
                                    // Split as a share of the cycle. The lane-group path scales by
                                    // 1000 and formats with one decimal, and the phase path scales
                                    // by 100 with none; for example, split 25 and cycle 100 give
                                    // 250, printed with one decimal, and 25 respectively.
                                    if (lG != null)
                                        FReportImage.AddRowString(formatDecL(DelphiFunctions.MulDiv(tp.GetMaxSplit(lG.laneGroupScenario.mControlPhaseIds), 1000, (int)tp.timePlanScenario.mTimePlanCycle), 1) + "%");
                                    else if (ph != null)
                                        FReportImage.AddRowString(dStr(DelphiFunctions.MulDiv((int)ph.fmaxSplit, 100, (int)tp.timePlanScenario.mTimePlanCycle)) + "%");
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 77:
                                {
                                    FReportImage.AddRowInteger(ph.mPhaseMinGreen, 1);
                                    break;
                                }

                            case 78:
                                {
                                    FReportImage.AddRowInteger(ph.fminSplit, 1);
                                    break;
                                }

                            case 81:
                                {
                                    // Printed as the maximum split minus the phase's yellow plus
                                    // red time; for example, 30 minus 5 gives 25, in tenths.
                                    FReportImage.AddRowInteger(ph.fmaxSplit - ph.PhaseYelPlusRedTime(), 1);
                                    break;
                                }

                            case 82:
                                {
                                    FReportImage.AddRowInteger(ph.mPhaseYellowTime, 1);
                                    break;
                                }

                            case 83:
                                {
                                    FReportImage.AddRowInteger(ph.mPhaseAllRedtime, 1);
                                    break;
                                }

                            case 85:
                                {
                                    // Lost time rows 84 and 85 are blanked when there is no lane
                                    // group or it has no lanes.
                                    if (lG == null || lG.mLaneGroupLanesNumber == 0)
                                        FReportImage.AddRowString(string.Empty);
                                    else
                                        FReportImage.AddRowInteger(lG.GetLostTime10(), 1);
                                    break;
                                }

                            case 84:
                                {
                                    if (lG == null || lG.mLaneGroupLanesNumber == 0)
                                        FReportImage.AddRowString(string.Empty);
                                    else
                                        FReportImage.AddRowInteger(lG.laneGroupScenario.mLostTimeAdjust, 1);
                                    break;
                                }

                            case 88:
                                {
                                    FReportImage.AddRowInteger(ph.mVehicleExtension10, 1);
                                    break;
                                }

                            case 89:
                                {
                                    FReportImage.AddRowInteger(ph.mMinimumGap10, 1);
                                    break;
                                }

                            case 90:
                                {
                                    FReportImage.AddRowInteger(ph.mTimeBeforeReduce, 1);
                                    break;
                                }

                            case 91:
                                {
                                    FReportImage.AddRowInteger(ph.mTimeToReduce, 1);
                                    break;
                                }

                            case 92:
                                {
                                    // The time plan's recall setting for phase i indexes
                                    // PhaseUnitUnit.RecallStrings.
                                    FReportImage.AddRowString(SynchroStudio.Models.V12.Core.PhaseUnitUnit.RecallStrings[(int)tp.GetRecall(i)]);
                                    break;
                                }

                            case 93:
                                {
                                    // Walk, flashing don't walk and pedestrian count rows print
                                    // only for pedestrian phases; other phases get a blank.
                                    if (ph.mIsPedestrianPhase)
                                        FReportImage.AddRowInteger(ph.mWalkTime, 1);
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 94:
                                {
                                    if (ph.mIsPedestrianPhase)
                                        FReportImage.AddRowInteger(ph.mFlashDontWalkTime, 1);
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 95:
                                {
                                    if (ph.mIsPedestrianPhase)
                                        FReportImage.AddRowInteger(ph.nNumPeds, 0);
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 96:
                                {
                                    // With the VCDelay or LOS option on, the green value comes
                                    // from CalcVCRatioAct's result; otherwise it comes from the
                                    // lane group delays. The value is rounded and printed as
                                    // tenths.
                                    if ((new SetOf<TReportOptionsEnum> { TReportOptionsEnum.irVCDelay, TReportOptionsEnum.irLOS } * reportOptions) != new SetOf<TReportOptionsEnum>())
                                        FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(unCtlD.gr10), MidpointRounding.AwayFromZero)), 1);
                                    else
                                        FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(del.gr10), MidpointRounding.AwayFromZero)), 1);
                                    break;
                                }

                            case 97:
                                {
                                    if ((new SetOf<TReportOptionsEnum> { TReportOptionsEnum.irVCDelay, TReportOptionsEnum.irLOS } * reportOptions) != new SetOf<TReportOptionsEnum>())
                                    {
                                        // Green over cycle as hundredths, using whichever struct
                                        // row 96 would use. For example, gr10 300 and cyc10 900
                                        // give 33.33, which rounds to 33.
                                        q = (int)Math.Round(unCtlD.gr10 * 100d / unCtlD.cyc10, MidpointRounding.AwayFromZero);
                                        FReportImage.AddRowInteger(q, 2);
                                        break;
                                    }
                                    q = (int)Math.Round(del.gr10 * 100d / del.cyc10, MidpointRounding.AwayFromZero);
                                    FReportImage.AddRowInteger(q, 2);
                                    break;
                                }

                            case 98:
                                {
                                    // This overwrites del.x itself, and del persists across loop
                                    // iterations. Rows 99 to 101, which come later, then test the
                                    // v/c value from unCtlD.
                                    if ((new SetOf<TReportOptionsEnum> { TReportOptionsEnum.irVCDelay, TReportOptionsEnum.irLOS } * reportOptions) != new SetOf<TReportOptionsEnum>())
                                        del.x = unCtlD.x;
                                    // A negative v/c value means no capacity and prints "no cap".
                                    if (del.x >= 0)
                                    {
                                        // CheckForDefactoLane sets lwf or rwf when a defacto left
                                        // or right lane applies. Its return value then replaces
                                        // the v/c ratio, and the matching footnote flags are
                                        // added.
                                        defacto = lG.CheckForDefactoLane(ref lwf, ref rwf);
                                        if (lwf | rwf)
                                        {
                                            if (lwf)
                                                FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.fnDefactoLeft };
                                            if (rwf)
                                                FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.fnDefactoRight };
                                            // The defacto value is printed with two decimals and a
                                            // "dl" suffix, or "dr" when only the right flag is
                                            // set; the left flag wins when both are set.
                                            s = formatDecL(defacto, 2);
                                            if (lwf)
                                                s += "dl";
                                            else
                                                s += "dr";
                                            FReportImage.AddRowString(s);
                                            break;
                                        }
                                        // v/c as rounded hundredths; for example, 0.874 becomes
                                        // 87.4 and then 87.
                                        FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(del.x * 100), MidpointRounding.AwayFromZero)), 2);
                                        break;
                                    }
                                    FReportImage.AddRowString("no cap");
                                    break;
                                }

                            case 99:
                                {
                                    if (del.x >= 0)
                                    {
                                        // Control delay prints as tenths only inside the range
                                        // from DELAY_MIN_VALUE up to, but not including,
                                        // DELAY_MAX_VALUE; for example, 23.46 becomes 234.6 and
                                        // prints as 235. Outside the range it prints "Error", and
                                        // a negative v/c prints a blank.
                                        if (del.delayControl >= DELAY_MIN_VALUE && del.delayControl < DELAY_MAX_VALUE)
                                            FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(10 * del.delayControl), MidpointRounding.AwayFromZero)), 1);
                                        else
                                            FReportImage.AddRowString("Error");
                                    }
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 100:
                                {
                                    if (del.x >= 0)
                                    {
                                        // The same range rule as row 99, applied to the blocking
                                        // delay.
                                        if (del.delayBlock >= DELAY_MIN_VALUE && del.delayBlock < DELAY_MAX_VALUE)
                                            FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(10 * del.delayBlock), MidpointRounding.AwayFromZero)), 1);
                                        else
                                            FReportImage.AddRowString("Error");
                                    }
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 101:
                                {
                                    // Unlike rows 99 and 100, total delay prints "Error" both when
                                    // the v/c value is negative and when the delay is out of
                                    // range.
                                    if (del.x >= 0 && del.mTotalDelay >= DELAY_MIN_VALUE && del.mTotalDelay < DELAY_MAX_VALUE)
                                        FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(10 * del.mTotalDelay), MidpointRounding.AwayFromZero)), 1);
                                    else
                                        FReportImage.AddRowString("Error");
                                    break;
                                }

                            case 102:
                                {
                                    // Level of service is derived from the total delay with no v/c
                                    // or range test.
                                    FReportImage.AddRowString(losStr(del.mTotalDelay));
                                    break;
                                }

                            case 103:
                                {
                                    // An approach delay equal to APPROACH_DELAY_ERROR_VALUE prints
                                    // "Error"; any other value is formatted with one decimal.
                                    if (app.AppDelay() == APPROACH_DELAY_ERROR_VALUE)
                                        FReportImage.AddRowString("Error");
                                    else
                                        FReportImage.AddRowString(FormatFloatE(app.AppDelay(), 1));
                                    break;
                                }

                            case 104:
                                {
                                    FReportImage.AddRowString(losStr(app.AppDelay()));
                                    break;
                                }

                            case 105:
                                {
                                    // Each actuated percentile row pairs with a termination code
                                    // row. The 90th percentile uses actinfo[5], the 70th [4], the
                                    // 50th [3], the 30th [2] and the 10th [1]; actinfo[0] is not
                                    // read here.
                                    FReportImage.AddRowInteger(ph.GetActGreen(SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE), 1);
                                    break;
                                }

                            case 106:
                                {
                                    FReportImage.AddRowString(TTermCodesShort[(int)ph.actinfo[5].tcTermCode]);
                                    break;
                                }

                            case 107:
                                {
                                    FReportImage.AddRowInteger(ph.GetActGreen(SIM_ActuatedPercentile.SIM_70_TH_PERCENTILE), 1);
                                    break;
                                }

                            case 108:
                                {
                                    FReportImage.AddRowString(TTermCodesShort[(int)ph.actinfo[4].tcTermCode]);
                                    break;
                                }

                            case 109:
                                {
                                    FReportImage.AddRowInteger(ph.GetActGreen(SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE), 1);
                                    break;
                                }

                            case 110:
                                {
                                    FReportImage.AddRowString(TTermCodesShort[(int)ph.actinfo[3].tcTermCode]);
                                    break;
                                }

                            case 111:
                                {
                                    FReportImage.AddRowInteger(ph.GetActGreen(SIM_ActuatedPercentile.SIM_30_TH_PERCENTILE), 1);
                                    break;
                                }

                            case 112:
                                {
                                    FReportImage.AddRowString(TTermCodesShort[(int)ph.actinfo[2].tcTermCode]);
                                    break;
                                }

                            case 113:
                                {
                                    FReportImage.AddRowInteger(ph.GetActGreen(SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE), 1);
                                    break;
                                }

                            case 114:
                                {
                                    FReportImage.AddRowString(TTermCodesShort[(int)ph.actinfo[1].tcTermCode]);
                                    break;
                                }

                            case 115:
                                {
                                    // stops stays 0 unless the stops option triggered the
                                    // computation, and a negative count prints "Error".
                                    if (stops >= 0)
                                        FReportImage.AddRowInteger(stops, 0);
                                    else
                                        FReportImage.AddRowString("Error");
                                    break;
                                }

                            case 116:
                                {
                                    // Fuel is rounded away from zero, so 12.5 prints 13; a
                                    // negative result prints "Error".
                                    if (epsil >= 0)
                                        FReportImage.AddRowInteger((int)Math.Round(epsil, MidpointRounding.AwayFromZero), 0);
                                    else
                                        FReportImage.AddRowString("Error");
                                    break;
                                }

                            case 117:
                                {
                                    if (epsil >= 0)
                                    {
                                        // Each emission row multiplies the fuel value by a
                                        // per-pollutant factor, chosen by mIsMetric, and rounds
                                        // the product. A negative fuel value gives a blank string
                                        // here but SkipRows(1) in rows 118 and 119.
                                        if (FReportWriterNet.mIsMetric)
                                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(epsil * FReportWriterNet.mEmissionsMetricCO), MidpointRounding.AwayFromZero), 0);
                                        else
                                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(epsil * FReportWriterNet.mEmissionsImperialCO), MidpointRounding.AwayFromZero), 0);
                                    }
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 118:
                                {
                                    if (epsil >= 0)
                                    {
                                        if (FReportWriterNet.mIsMetric)
                                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(epsil * FReportWriterNet.mEmissionsMetricNOX), MidpointRounding.AwayFromZero), 0);
                                        else
                                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(epsil * FReportWriterNet.mEmissionsImperialNOX), MidpointRounding.AwayFromZero), 0);
                                    }
                                    else
                                        FReportImage.SkipRows(1);
                                    break;
                                }

                            case 119:
                                {
                                    if (epsil >= 0)
                                    {
                                        if (FReportWriterNet.mIsMetric)
                                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(epsil * FReportWriterNet.mEmissionsMetricVOC), MidpointRounding.AwayFromZero), 0);
                                        else
                                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(epsil * FReportWriterNet.mEmissionsImperialVOC), MidpointRounding.AwayFromZero), 0);
                                    }
                                    else
                                        FReportImage.SkipRows(1);
                                    break;
                                }

                            case 120:
                                {
                                    FReportImage.AddRowInteger(lG.vehsCutoff, 0);
                                    break;
                                }

                            case 121:
                                {
                                    // percRow[0] is printed as the distance of its absolute value.
                                    // A negative entry adds a "~" prefix and the fnSuper50
                                    // footnote flag.
                                    s = FReportWriterNet.FormatDist(Math.Abs(percRow[0]));
                                    if (percRow[0] < 0)
                                    {
                                        s = "~" + s;
                                        FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.fnSuper50 };
                                    }
                                    FReportImage.AddRowString(s);
                                    break;
                                }

                            case 122:
                                {
                                    // For percRow[1], a negative entry gives a "#" prefix and the
                                    // fnSuper95 flag. Metering is applied after that, so a metered
                                    // overflowing queue prints "m#" before the distance.
                                    s = FReportWriterNet.FormatDist(Math.Abs(percRow[1]));
                                    if (percRow[1] < 0)
                                    {
                                        s = "#" + s;
                                        FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.fnSuper95 };
                                    }

                                    if (metered)
                                    {
                                        s = "m" + s;
                                        FFootNotes.Include(TFootNotesEnum.fnMetered);
                                    }
                                    FReportImage.AddRowString(s);
                                    break;
                                }

                            case 123:
                                {
                                    // Approach length is taken from ApproachLengthAdj80 and
                                    // formatted as a distance.
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(app.ApproachLengthAdj80()));
                                    break;
                                }

                            case 124:
                                {
                                    // Directions ordered at or above LN_RIGHT read the right
                                    // storage entry and all others the left one. Through movements
                                    // and zero lengths print a blank.
                                    var lrt = SIM_LeftRightTypeEnum.SIM_LEFT;
                                    if (d >= DirectionEnum.LN_RIGHT)
                                        lrt = SIM_LeftRightTypeEnum.SIM_RIGHT;

                                    if (d != DirectionEnum.LN_THRU && app.mStorageLength[(int)lrt] > 0)
                                        FReportImage.AddRowString(FReportWriterNet.FormatDist(app.mStorageLength[(int)lrt]));
                                    else
                                        FReportImage.AddRowString(string.Empty);
                                    break;
                                }

                            case 125:
                                {
                                    // Rows 125 to 129 print fields of bl from BlockingInfo; the
                                    // reduced v/c is the only field written as a float with two
                                    // decimals.
                                    FReportImage.AddRowInteger(bl.cap, 0);
                                    break;
                                }

                            case 126:
                                {
                                    FReportImage.AddRowInteger(bl.reducedCapStarve, 0);
                                    break;
                                }

                            case 127:
                                {
                                    FReportImage.AddRowInteger(bl.reducedCapSpill, 0);
                                    break;
                                }

                            case 128:
                                {
                                    FReportImage.AddRowInteger(bl.reducedCapStore, 0);
                                    break;
                                }

                            case 129:
                                {
                                    FReportImage.AddRowFloat(bl.reducedVC, 2);
                                    break;
                                }

                            case 130:
                                {
                                    // The approach's unsignalized type indexes
                                    // UNSIGNAL_TYPE_STRINGS.
                                    FReportImage.AddRowString(UNSIGNAL_TYPE_STRINGS[(int)app.approachScenario.mApproachUnsigType]);
                                    break;
                                }

                            // A row index with no case writes no cell even though doReport is
                            // true.
                            default:
                                break;
                        }
                    }
                    else
                        FReportImage.AddRowString(string.Empty);
                }
            }

            // The override footnote is checked once per column, after every row is written; row
            // 72's early return skips this check.
            if (IsbOverridden())
                FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.fnOverride };
        }
    }
}
