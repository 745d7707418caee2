/*
 * Builds two printed traffic reports from the network held by bhn. _Internal_Run walks every
 * intersection in scope and adds lane-group MOE figures into approach, intersection, arterial and
 * network totals. It emits each block of rows through bhn's DoSetupMOERows, then DoAddMOEData,
 * then DoOutputMOERows, always in that order. internal_PrintTimingData fills one column per phase
 * in bhn.FReportImage for a single signal, adds an intersection summary and renders it to
 * bhn.FPrintContext. Both methods rely on shared state in bhn: FReportInfo for options,
 * FReportWriterNet for nodes, and the print context and image for output.
 */
using System;
using SynApproachsUnit;
using SynMOECalcUnit;
using SynNodesUnit;
using SynPhasesUnit;
using SynPrintConUnit;
using SynReportImgUnit;
using SynTimePlansUnit;
using SynUnsignalCalcUnit;
using SynchroStudio.Models.V12.Core;
using GrapHelpUnit;
using CommonEnumerations;
using CommonConstants;

namespace SynReportUnit
{

    public partial class TReportWriter : IDisposable
    {
        private sealed partial class lt
        {
            /// <summary>
            /// Writes the MOE report for report type rpt. Per-approach totals (m) are summed into
            /// an intersection total (k). Intersection totals are summed into a network total (l).
            /// Approach totals whose approach name matches a configured arterial are also summed
            /// into that arterial's per-approach slots (n). Which sections appear depends on the
            /// detail set in FMOEReportDetail[rpt].
            /// </summary>
            internal void _Internal_Run(TReportType rpt)
            {
                // Node filter passed to IsIntInScope. It stays as the configured report node only
                // when a node-level detail is selected, and it also gates the network section.
                var a = default(int);
                TSLaneGroup b;
                var c = default(int);
                var d = default(int);
                var e = default(int);
                TCNode f;
                var g = default(DirectionEnum);
                var h = default(bool);
                var i = default(bool);
                // Scratch holder for one lane group's MOEs, cleared before each use.
                var j = new TMOEReportInfo();
                var k = new TMOEReportInfo();
                var l = new TMOEReportInfo();
                // Approach totals indexed by approach id 1 to 9; slot 0 is never created or read.
                var m = new TMOEReportInfo[10];
                // Arterial totals per arterial index and approach id. A slot is null when that
                // arterial name is empty, so every later access first checks the name.
                var n = new TMOEReportInfo[CommonConstantsUnit.MAX_ARTERIAL + 1, 10];
                var p = new TStatTracker();
                var q = default(int);
                string r = string.Empty;
                var s = default(int);
                var t = default(int);
                var u = default(int);
                var v = default(int);

                // Set the network node filter (if doing a node based report)
                a = bhn.FReportInfo.FReportNodeId;
                // Intersecting with a set that names rdLaneGroup twice still just tests for lane
                // group, approach or intersection detail. If none of these is selected, the filter
                // is cleared so the network totals may print.
                if ((bhn.FReportInfo.FMOEReportDetail[(int)rpt] * new AdditionalClasses.SetOf<TMOEReportDetailEnum> { TMOEReportDetailEnum.rdLaneGroup,
                                    TMOEReportDetailEnum.rdApproach, TMOEReportDetailEnum.rdIntersection, TMOEReportDetailEnum.rdLaneGroup }) == new AdditionalClasses.SetOf<TMOEReportDetailEnum>())
                {
                    // No MOEs were selected no need to limit by intersection
                    a = 0;
                }

                p = new TStatTracker();
                // The zone is passed as text to the tracker, which is handed to DoAddMOEData with
                // the network row only.
                p.setInfo(bhn.FReportWriterNet, Convert.ToString(bhn.FReportInfo.FCurZone));

                bhn.FPrintContext.SetTitle(SynReportUnitUnit.TReportTitles[(int)rpt]);
                bhn.FPrintContext.reportTitle2 = string.Empty;

                // i means lane-group rows are printed. h means a separate approach-level block is
                // printed.
                i = false;
                h = false;
                if ((bhn.FReportInfo.FMOEReportDetail[(int)rpt] *
                     new AdditionalClasses.SetOf<TMOEReportDetailEnum> { TMOEReportDetailEnum.rdLaneGroup }) != new AdditionalClasses.SetOf<TMOEReportDetailEnum>())
                {
                    i = true;
                }

                if ((bhn.FReportInfo.FMOEReportDetail[(int)rpt] *
                     new AdditionalClasses.SetOf<TMOEReportDetailEnum> { TMOEReportDetailEnum.rdApproach, TMOEReportDetailEnum.rdIntersection }) != new AdditionalClasses.SetOf<TMOEReportDetailEnum>())
                {
                    // Intersection detail alone, combined with lane-group detail, does not set h.
                    // In that case the intersection "All" row is printed inside the lane-group
                    // block instead.
                    if (!i || (bhn.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdApproach)))
                        h = true;
                }

                j = new TMOEReportInfo();
                for (d = 1; d <= 9; d++)
                {
                    m[d] = new TMOEReportInfo();
                }

                k = new TMOEReportInfo();
                l = new TMOEReportInfo();
                // Arterial slots are allocated only for arterials that have a name, so n[q, d] is
                // non-null exactly where FArterials[rpt, q] is non-empty.
                for (q = 0; q <= CommonConstantsUnit.MAX_ARTERIAL; q++)
                {
                    for (d = 1; d <= 9; d++)
                    {
                        if (bhn.FReportInfo.FArterials[(int)rpt, q] == string.Empty)
                        {
                            n[q, d] = null;
                        }
                        else
                        {
                            n[q, d] = new TMOEReportInfo();
                        }
                    }
                }

                // Start a new page
                bhn.FPrintContext.StartNewPage();
                // Node ids start at 1 and go up to mMaxNodeId inclusive. Gaps in the id range
                // return null and are skipped.
                for (c = 1; c <= bhn.FReportWriterNet.mMaxNodeId; c++)
                {
                    f = bhn.FReportWriterNet.NetNode(c);
                    if (!((f == null)))
                    {
                        // Only intersections in the current zone are reported, restricted further
                        // to node a when a is non-zero.
                        if (f.IsIntersection() && bhn.FReportWriterNet.IsIntInScope(c, bhn.FReportInfo.FCurZone, a))
                        {
                            // Tab Settings
                            bhn.FPrintContext.StdTabs(false);

                            // Update the HCM MOEs for the node
                            k.ClearMOEReportInfo();

                            // unsig's have to have these performed prior to this report
                            if (f is TCUnsig)
                            {
                                // Refreshes the unsignalized results before UpdateMoeReportInfo
                                // reads the lane groups below.
                                SynUnsignalCalcUnitUnit.PerformHCMCalc((TCUnsig)f);
                            }

                            if (i)
                            {
                                bhn.DoSetupMOERows(rpt, TMOELevel.mlLG);
                            }

                            for (e = 1; e <= 9; e++)
                            {
                                // Maps the report column to an approach id, so rows follow column
                                // order rather than id order.
                                d = GrapHelpUnitUnit.ReportColumnApproachId(e);
                                // An approach with no adjacent node does not exist. Its m[d] is
                                // neither cleared nor used, and the approach block checks the same
                                // condition.
                                if (f.GetAdjacentNodeId(d) != 0)
                                {
                                    // Initialize Approach Totals
                                    m[d].ClearMOEReportInfo();
                                    // Walks every movement direction from U-turn through right,
                                    // taking the approach's lane group for each.
                                    for (g = DirectionEnum.LN_U_TURN; g <= DirectionEnum.LN_RIGHT; g++)
                                    {
                                        b = (TSLaneGroup)f.GetLG(d, g);
                                        if (!((b == null)))
                                        {

                                            // Loop through lane groups and total up volume, delay, stops
                                            // and queue
                                            if (b.laneGroupScenario.mLGTotalVolume != 0)
                                            {
                                                {
                                                    j.ClearMOEReportInfo();

                                                    // Fills j from the lane group; j was just cleared,
                                                    // so it holds this lane group alone.
                                                    b.UpdateMoeReportInfo(j, false, true);
                                                    // A lane-group row is added only when it carries
                                                    // volume and lane-group detail was requested. Its
                                                    // MOEs still reach the approach total either way.
                                                    if (j.unVolume > 0 & i)
                                                    {
                                                        bhn.DoAddMOEData(rpt, TMOELevel.mlLG, j, GrapHelpUnitUnit.MovementStr(d, g));
                                                    }

                                                    // Lane groups with zero total volume never get here,
                                                    // so they add nothing to any total.
                                                    m[d].AddMOEReportInfo(j);
                                                }
                                            }
                                        }
                                    }

                                    if (bhn.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdArterial))
                                    {
                                        for (q = 0; q <= CommonConstantsUnit.MAX_ARTERIAL; q++)
                                        {
                                            if (!(bhn.FReportInfo.FArterials[(int)rpt, q] == string.Empty))
                                            {
                                                // The whole approach total is credited to every
                                                // arterial whose name matches this approach's name.
                                                // One approach can feed several arterials.
                                                if (GrapHelpUnitUnit.NameIsArterial(f.GetApproachName(d), bhn.FReportInfo.FArterials[(int)rpt, q]))
                                                {
                                                    n[q, d].AddMOEReportInfo(m[d]);
                                                }
                                            }
                                        }
                                    }

                                    // The intersection total is the sum of its existing
                                    // approaches.
                                    k.AddMOEReportInfo(m[d]);
                                }
                            }

                            // Adds the intersection "All" row to the lane-group block only when no
                            // approach block will carry it.
                            if (!((bhn.FReportInfo.FMOEReportDetail[(int)rpt] *
                                   new AdditionalClasses.SetOf<TMOEReportDetailEnum> { TMOEReportDetailEnum.rdIntersection }) == new AdditionalClasses.SetOf<TMOEReportDetailEnum>())
                                    && !h)
                            {
                                bhn.DoAddMOEData(rpt, TMOELevel.mlLG, k, "All");
                            }

                            if (i)
                            {
                                // The lane-group block is emitted under the intersection name.
                                // Rows added above without i set are never output here.
                                bhn.DoOutputMOERows(f.GetIntNameEx(true));
                            }

                            // Network total accumulates every reported intersection, whatever
                            // detail is selected.
                            l.AddMOEReportInfo(k);
                            bhn.FPrintContext.WideTabs();

                            if (h)
                            {
                                // Add Approach Totals
                                bhn.DoSetupMOERows(rpt, TMOELevel.mlApp);
                                for (e = 1; e <= 9; e++)
                                {
                                    d = GrapHelpUnitUnit.ReportColumnApproachId(e);
                                    // Approaches without volume are omitted. Rows are added only
                                    // with approach detail, so an intersection-only block gets
                                    // just its "All" row.
                                    if ((f.GetAdjacentNodeId(d) != 0) & (m[d].unVolume > 0) &
                                        bhn.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdApproach))
                                    {
                                        // Labels are indexed by approach id minus one, so approach
                                        // 1 uses the first label.
                                        bhn.DoAddMOEData(rpt, TMOELevel.mlApp, m[d],
                                            GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[d - 1]);
                                    }
                                }

                                if (bhn.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdIntersection))
                                {
                                    bhn.DoAddMOEData(rpt, TMOELevel.mlApp, k, "All");
                                }

                                bhn.DoOutputMOERows(f.GetIntNameEx(true));
                            }
                        }
                    }
                }

                bhn.FPrintContext.WideTabs();

                // Check for arterial reports
                if (bhn.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdArterial))
                {
                    for (q = 0; q <= CommonConstantsUnit.MAX_ARTERIAL; q++)
                    {
                        if (!(bhn.FReportInfo.FArterials[(int)rpt, q] == string.Empty))
                        {
                            // Combine the left turns into the through movements
                            k.ClearMOEReportInfo();
                            // Three passes let volume move more than one step. An approach folded
                            // into a neighbour can have that neighbour folded again on a later
                            // pass.
                            for (s = 0; s <= 2; s++)
                            {
                                for (d = 1; d <= 9; d++)
                                {
                                    // Cleared or empty approaches are skipped; only approaches
                                    // with volume can move.
                                    if (n[q, d].unVolume != 0)
                                    {
                                        t = n[q, d].unVolume;
                                        // u and v are the two approaches adjacent to d, one
                                        // eighth-step either side, as chosen by
                                        // LeftApproachByEights.
                                        u = GrapHelpUnitUnit.LeftApproachByEights(d, 1);
                                        v = GrapHelpUnitUnit.LeftApproachByEights(d, 7);
                                        // An approach is folded into the busier neighbour only if
                                        // that neighbour is busier than both d and the other
                                        // neighbour. Example: d=300, u=1000, v=200 moves d into u
                                        // and zeroes d. If u and v tie above d, neither branch
                                        // fires and d stays.
                                        if ((n[q, u].unVolume > t) & (n[q, u].unVolume > n[q, v].unVolume))
                                        {
                                            n[q, u].AddMOEReportInfo(n[q, d]);
                                            n[q, d].ClearMOEReportInfo();
                                        }
                                        else
                                        {
                                            // Mirror case: v wins only when strictly busier than d
                                            // and u.
                                            if ((n[q, v].unVolume > t) & (n[q, v].unVolume > n[q, u].unVolume))
                                            {
                                                n[q, v].AddMOEReportInfo(n[q, d]);
                                                n[q, d].ClearMOEReportInfo();
                                            }
                                        }
                                    }
                                }
                            }

                            // Do the MOE row for arterial approach totals
                            bhn.DoSetupMOERows(rpt, TMOELevel.mlArt);
                            for (e = 1; e <= 9; e++)
                            {
                                d = GrapHelpUnitUnit.ReportColumnApproachId(e);
                                // Folded-away approaches now have zero volume and drop out of the
                                // arterial rows.
                                if (n[q, d].unVolume > 0)
                                {
                                    bhn.DoAddMOEData(rpt, TMOELevel.mlArt, n[q, d],
                                        GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[d - 1]);
                                    k.AddMOEReportInfo(n[q, d]);
                                }
                            }

                            bhn.DoAddMOEData(rpt, TMOELevel.mlArt, k, "All");
                            // The arterial block is titled with the arterial name itself.
                            bhn.DoOutputMOERows(bhn.FReportInfo.FArterials[(int)rpt, q]);
                        }
                    }
                }

                // Check for network reports
                if (!((bhn.FReportInfo.FMOEReportDetail[(int)rpt] *
                       new AdditionalClasses.SetOf<TMOEReportDetailEnum> { TMOEReportDetailEnum.rdNetwork }) ==
                      new AdditionalClasses.SetOf<TMOEReportDetailEnum>()) && a == 0)
                {
                    bhn.DoSetupMOERows(rpt, TMOELevel.mlNetwork);
                    // Only the network row receives the stat tracker set up at the start.
                    bhn.DoAddMOEData(rpt, TMOELevel.mlNetwork, l, string.Empty, p);

                    r = "Network Totals";
                    // The literal "%any%" stands for no zone restriction; any other zone value is
                    // named in the title.
                    if (!(bhn.FReportInfo.FCurZone == "%any%"))
                    {
                        r = "Zone " + bhn.FReportInfo.FCurZone + " Totals";
                    }
                    bhn.DoOutputMOERows(r);
                }

                // Cleanup objects and variables
                j = null;
                // Drops all accumulators once their rows have been output.
                p = null;
                for (d = 1; d <= 9; d++)
                {
                    m[d] = null;
                }

                k = null;
                l = null;
                for (q = 0; q <= CommonConstantsUnit.MAX_ARTERIAL; q++)
                {
                    for (d = 1; d <= 9; d++)
                    {
                        n[q, d] = null;
                    }
                }
            }

            /// <summary>
            /// Prints the phase timing table for one signal node. The first column holds row
            /// labels. Each further column is one phase from mReportColumnAppId, and rows must be
            /// added in exactly the label order. When a value does not apply, SkipRows keeps the
            /// columns aligned.
            /// </summary>
            internal void internal_PrintTimingData(TCNode @int)
            {
                {
                    var a = default(int);
                    var b = default(int);
                    string c = string.Empty;
                    var d = default(int);
                    TSPhase e;
                    TSTimePlan f;
                    var g = default(int);
                    var h = default(int);
                    string i = string.Empty;

                    // Non-signal nodes produce no timing report.
                    if (!(@int is TCSignal)) // not a signal get outta here
                    {
                        return;
                    }

                    f = (TSTimePlan)@int.GetTimePlan();
                    // In a multi-node plan, only the plan's first node reports, and only if that
                    // node is in scope. Otherwise this node reports the shared plan itself.
                    if (f.FNodeCount > 1 && f.FNodeIDs[0] != @int.mNodeId &&
                        bhn.FReportWriterNet.IsIntInScope(f.FNodeIDs[0], bhn.FReportInfo.FCurZone, bhn.FReportInfo.FReportNodeId))
                    {
                        // only the main node of a coordinated group does the report
                        return;
                    }

                    bhn.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                    bhn.FReportImage.clear();
                    bhn.FReportImage.bPhaseReport = true;
                    bhn.FPrintContext.SetTitle("Timing Report, Sorted By Phase");
                    bhn.FPrintContext.reportTitle2 = @int.GetIntNameEx(true);
                    bhn.FReportImage.title = " ";
                    // Sets up the phase columns for this node; the column count and phase ids read
                    // below come from here.
                    bhn.DoReportSetupColumns(TReportType.rptPhase, new AdditionalClasses.SetOf<TReportOptionsEnum>(), @int);
                    bhn.FPrintContext.StdTabs(false);
                    bhn.FReportImage.bDoColumnPic = true;
                    bhn.FReportImage.SetReportImageNode(@int, f, bhn.FReportInfo.Display == eReportDisplay.rptColor);
                    bhn.FReportImage.AddRowString("Phase Number");
                    // The "Node Number" row exists only for multi-node plans. The value row inside
                    // the loop uses the same test, so labels and values stay aligned.
                    if (f.FNodeCount > 1)
                    {
                        bhn.FReportImage.AddRowString("Node Number");
                    }
                    bhn.FReportImage.AddRowString("Movement");
                    bhn.FReportImage.AddRowString("Lead/Lag");
                    bhn.FReportImage.AddRowString("Lead-Lag Optimize");
                    bhn.FReportImage.AddRowString("Recall Mode");
                    bhn.FReportImage.AddRowString("Maximum Split (s)");
                    bhn.FReportImage.AddRowString("Maximum Split (%)");
                    bhn.FReportImage.AddRowString("Minimum Split (s)");
                    bhn.FReportImage.AddRowString("Yellow Time (s)");
                    bhn.FReportImage.AddRowString("All-Red Time (s)");
                    bhn.FReportImage.AddRowString("Minimum Initial (s)");
                    bhn.FReportImage.AddRowString("Vehicle Extension (s)");
                    bhn.FReportImage.AddRowString("Minimum Gap (s)");
                    bhn.FReportImage.AddRowString("Time Before Reduce (s)");
                    bhn.FReportImage.AddRowString("Time To Reduce (s)");
                    bhn.FReportImage.AddRowString("Walk Time (s)");
                    bhn.FReportImage.AddRowString("Flash Dont Walk (s)");
                    bhn.FReportImage.AddRowString("Dual Entry");
                    bhn.FReportImage.AddRowString("Inhibit Max");
                    bhn.FReportImage.AddRowString("Start Time (s)");
                    bhn.FReportImage.AddRowString("End Time (s)");
                    bhn.FReportImage.AddRowString("Yield/Force Off (s)");
                    bhn.FReportImage.AddRowString("Yield/Force Off 170(s)");
                    bhn.FReportImage.AddRowString("Local Start Time (s)");
                    bhn.FReportImage.AddRowString("Local Yield (s)");
                    bhn.FReportImage.AddRowString("Local Yield 170(s)");
                    bhn.FReportImage.SetSectionBottom();
                    bhn.FReportImage.FinishFirstColumn();
                    // Plan offset, subtracted below to turn plan-relative times into local times.
                    a = f.GetTimePlanOffset();
                    for (h = 0; h <= bhn.FReportImage.mReportImageColNum - 1; h++)
                    {
                        bhn.FReportImage.StartColumn();
                        bhn.FReportImage.SetCurFirstRow();
                        g = bhn.FReportImage.mReportColumnAppId[h];
                        e = f.GetPhaseObject(g);
                        bhn.FReportImage.AddRowInteger(g);
                        d = 0;
                        // PhaseStr returns the movement text and reports the phase's node through
                        // d.
                        c = f.PhaseStr(g, ref d);
                        if (f.FNodeCount > 1)
                        {
                            bhn.FReportImage.AddRowInteger(d);
                        }
                        bhn.FReportImage.AddRowString(c);
                        // A phase with no swap partner has no lead/lag. Two rows are skipped,
                        // covering Lead/Lag and Lead-Lag Optimize.
                        if (f.SwappedPositionPhaseId(g) == 0)
                        {
                            bhn.FReportImage.SkipRows(2);
                        }
                        else
                        {
                            if (f.GetLagging(g))
                            {
                                bhn.FReportImage.AddRowString("Lag");
                            }
                            else
                            {
                                bhn.FReportImage.AddRowString("Lead");
                            }

                            if (f.timePlanScenario.mTimePlanPhases[g].fSwappable)
                            {
                                bhn.FReportImage.AddRowString("Yes");
                            }
                            else
                            {
                                // Not swappable leaves the optimize cell blank rather than
                                // printing "No".
                                bhn.FReportImage.SkipRows(1);
                            }
                        }

                        bhn.FReportImage.AddRowString(PhaseUnitUnit.RecallStrings[(int)((byte)f.GetRecall(g))]);
                        bhn.FReportImage.AddRowFloat1Decimal(e.fmaxSplit);
                        // MulDiv scales split over cycle by 1000, giving the percentage in tenths.
                        // For example, a 30 s split in a 120 s cycle gives 250. Both values are
                        // cast to int first.
                        bhn.FReportImage.AddRowString(GrapHelpUnitUnit.formatDecL(AdditionalClasses.DelphiFunctions.MulDiv((int)e.fmaxSplit, 1000, (int)f.timePlanScenario.mTimePlanCycle), 1) + "%");
                        bhn.FReportImage.AddRowFloat1Decimal(e.fminSplit);
                        bhn.FReportImage.AddRowFloat1Decimal(e.mPhaseYellowTime);
                        bhn.FReportImage.AddRowFloat1Decimal(e.mPhaseAllRedtime);
                        bhn.FReportImage.AddRowFloat1Decimal(e.mPhaseMinGreen);
                        bhn.FReportImage.AddRowFloat1Decimal(e.mVehicleExtension10);
                        bhn.FReportImage.AddRowFloat1Decimal(e.mMinimumGap10);
                        bhn.FReportImage.AddRowFloat1Decimal(e.mTimeBeforeReduce);
                        bhn.FReportImage.AddRowFloat1Decimal(e.mTimeToReduce);
                        // Walk and flash don't walk apply only to pedestrian phases. Other phases
                        // skip both rows.
                        if (e.mIsPedestrianPhase)
                        {
                            bhn.FReportImage.AddRowFloat1Decimal(e.mWalkTime);
                            bhn.FReportImage.AddRowFloat1Decimal(e.mFlashDontWalkTime);
                        }
                        else
                        {
                            bhn.FReportImage.SkipRows(2);
                        }

                        if (e.mPhaseDualEntry)
                        {
                            bhn.FReportImage.AddRowString("Yes");
                        }
                        else
                        {
                            bhn.FReportImage.AddRowString("No");
                        }

                        if (e.mPhaseInhibitMax)
                        {
                            bhn.FReportImage.AddRowString("Yes");
                        }
                        else
                        {
                            bhn.FReportImage.AddRowString("No");
                        }

                        bhn.FReportImage.AddRowFloat1Decimal(e.mPhaseOffset);
                        // End time is the extended split finish time; the yield rows below count
                        // back from it.
                        bhn.FReportImage.AddRowFloat1Decimal(e.GetExtendedSplitFinishTime());

                        // Yield/force off is finish time minus yellow and all-red, wrapped against
                        // the cycle. For example, finish 20, yellow 4, all-red 1 gives 15.
                        b = e.mPhaseAllRedtime + e.mPhaseYellowTime;
                        bhn.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(e.GetExtendedSplitFinishTime() - b, f.timePlanScenario.mTimePlanCycle));
                        if (e.mIsPedestrianPhase)
                        {
                            // Because & binds tighter than |, this reads as (coordinated and
                            // reference phase) or recall is not minimum. When it holds, flash
                            // don't walk is also subtracted. In the example above, 11 s of flash
                            // don't walk moves 15 to 4.
                            if ((f.timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE) & (f.timePlanScenario.IsRefPhase(g)) | (e.mPhaseRecall != SIM_RecallTypeEnum.MIN_RECALL))
                            {
                                b = b + e.mFlashDontWalkTime;
                            }
                        }

                        bhn.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(e.GetExtendedSplitFinishTime() - b, f.timePlanScenario.mTimePlanCycle));
                        // Local start shifts the phase offset back by the plan offset, wrapped
                        // against the cycle.
                        bhn.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(e.mPhaseOffset - a, f.timePlanScenario.mTimePlanCycle));
                        // b is rebuilt because the 170 adjustment above may have added flash don't
                        // walk.
                        b = e.mPhaseAllRedtime + e.mPhaseYellowTime;
                        // Local yield is the plain yield shifted by the plan offset.
                        bhn.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(e.GetExtendedSplitFinishTime() - b - a, f.timePlanScenario.mTimePlanCycle));
                        if (e.mIsPedestrianPhase)
                        {
                            if ((f.timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE) & (f.timePlanScenario.IsRefPhase(g)) | (e.mPhaseRecall != SIM_RecallTypeEnum.MIN_RECALL))
                            {
                                b = b + e.mFlashDontWalkTime;
                            }
                        }

                        // Local 170 yield repeats the pedestrian adjustment on the offset-shifted
                        // time.
                        bhn.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(e.GetExtendedSplitFinishTime() - b - a, f.timePlanScenario.mTimePlanCycle));
                    }

                    // Closes the phase columns; the rows after this form the intersection summary
                    // section.
                    bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    bhn.FReportImage.EndColumn();
                    bhn.FReportImage.AddRowString("Intersection Summary");
                    bhn.FReportImage.AddRowString("Cycle Length\t\u0006\u0006\u0006" + GrapHelpUnitUnit.formatDec10(f.timePlanScenario.mTimePlanCycle));
                    bhn.FReportImage.AddRowString("Control Type\t\u0006\u0006\u0006" + GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)((byte)f.timePlanScenario.mTimePlanControlType)]);
                    bhn.FReportImage.AddRowString("Natural Cycle\t\u0006\u0006\u0006" + GrapHelpUnitUnit.formatDec10(f.timePlanScenario.mNaturalCycle));

                    // The offset line is added only for control types that are not actuated.
                    if (!f.TimePlanControlTypeIsActuated())
                    {
                        i = bhn.DoGetOffsetString(f);
                        bhn.FReportImage.AddRowString(i);
                    }

                    // Records the row count so far as the row where the split picture goes.
                    bhn.FReportImage.nSplitPicRow = bhn.FReportImage.UsedRows();
                    // Rendering happens only after every row is added.
                    bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);

                }
            }
        }
    }
}
