/*
 * Builds measure-of-effectiveness (MOE) reports and a per-phase signal timing table for the report
 * writer. DoMOEReports walks the network's intersections in node-id order and sums lane-group MOE
 * into approach totals, then intersection totals, then named-arterial totals and finally one
 * network or zone total. Each printed table is built with the same call sequence: DoSetupMOERows,
 * then any number of DoAddMOEData rows, then DoOutputMOERows. ClassicPlanPicture fills the shared
 * FReportImage column by column, one column per phase, then appends an intersection summary and
 * renders it to FPrintContext.
 */
using System;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Helpers;
using SynMOECalcUnit;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : SynchroStudio.Synchro.Interfaces.ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {

            /// <summary>
            /// Produces one MOE report of type rpt, with output levels chosen by
            /// FMOEReportDetail[rpt]. Approach totals and arterial totals are indexed 1 to 9, so
            /// index 0 of the size-10 arrays is never used. Intersection and arterial totals are
            /// gathered while intersections are scanned, but arterial tables and network totals are
            /// only printed after the scan ends.
            /// </summary>
            internal void DoMOEReports(TReportType rpt)
            {
                int a;
                SynLaneGroup lg;
                TMOEReportInfo TempMOE;
                TMOEReportInfo TempMOE2;
                TMOEReportInfo TotalNetMOE;
                TMOEReportInfo[] TotalApprMOE = new TMOEReportInfo[10];
                TMOEReportInfo[,] TotalArtMOE = new TMOEReportInfo[CommonConstants.MAX_ARTERIAL + 1, 10];
                int apI;
                int c;
                int d;
                int e;
                DirectionEnum lgD = DirectionEnum.LN_NONE;

                CoreNode NetNod;
                bool PrintNetMOE;
                bool PrintApprMOE;
                TStatTracker STracker;
                string s;
                int t;
                int u;
                int v;
                int w;
                SetOf<TMOEReportDetailEnum> detailSet;

                // a is the node filter passed to IsIntInScope, and it also gates the network
                // totals at the end. It is reset to 0 when no lane-group, approach or intersection
                // detail is requested. In that case every in-zone intersection is summed, and
                // network totals can still print.
                a = writer.FReportInfo.FReportNodeId;
                detailSet = new SetOf<TMOEReportDetailEnum>();
                detailSet.Add(TMOEReportDetailEnum.rdLaneGroup);
                detailSet.Add(TMOEReportDetailEnum.rdApproach);
                detailSet.Add(TMOEReportDetailEnum.rdIntersection);
                // The * operator intersects the requested detail set with these three levels.
                // Comparing the result with an empty set means "none of them was requested".
                if (detailSet * writer.FReportInfo.FMOEReportDetail[(int)rpt] == new SetOf<TMOEReportDetailEnum>())
                {
                    a = 0;
                }

                // The tracker is set up for the current zone and is only consumed by the network
                // totals row.
                STracker = new TStatTracker();
                STracker.setInfo(writer.FReportWriterNet, Convert.ToString(writer.FReportInfo.FCurZone));
                writer.FPrintContext.SetTitle(SynConstants.TReportTitles[(int)rpt]);
                writer.FPrintContext.reportTitle2 = string.Empty;

                PrintNetMOE = false;
                PrintApprMOE = false;
                detailSet = new SetOf<TMOEReportDetailEnum>();
                detailSet.Add(TMOEReportDetailEnum.rdLaneGroup);
                // Lane-group detail decides whether each intersection gets a lane-group table.
                if ((detailSet * writer.FReportInfo.FMOEReportDetail[(int)rpt]) != new SetOf<TMOEReportDetailEnum>())
                {
                    PrintNetMOE = true;
                }

                detailSet = new SetOf<TMOEReportDetailEnum>();
                detailSet.Add(TMOEReportDetailEnum.rdIntersection);
                detailSet.Add(TMOEReportDetailEnum.rdApproach);
                // The approach-level table is used when approach detail is requested, or when
                // intersection detail is requested without lane groups. Example: {LaneGroup,
                // Intersection} leaves PrintApprMOE false, so the intersection "All" row goes into
                // the lane-group table instead. {Intersection} alone sets it true, and that table
                // then holds only the "All" row.
                if ((detailSet * writer.FReportInfo.FMOEReportDetail[(int)rpt]) != new SetOf<TMOEReportDetailEnum>())
                {
                    if (!(PrintNetMOE) || (writer.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdApproach)))
                    {
                        PrintApprMOE = true;
                    }
                }

                TempMOE2 = new TMOEReportInfo();

                apI = 1;
                while (apI <= 9)
                {
                    TotalApprMOE[apI] = new TMOEReportInfo();
                    ++apI;
                }

                TempMOE = new TMOEReportInfo();
                TotalNetMOE = new TMOEReportInfo();

                d = 0;
                while (d <= CommonConstants.MAX_ARTERIAL)
                {
                    apI = 1;
                    while (apI <= 9)
                    {
                        // Arterial slots with an empty name are left null. Every later access to
                        // TotalArtMOE[d, ...] is guarded by the same empty-name check.
                        if (writer.FReportInfo.FArterials[(int)rpt, d] == string.Empty)
                        {
                            TotalArtMOE[d, apI] = null;
                        }
                        else
                        {
                            TotalArtMOE[d, apI] = new TMOEReportInfo();
                        }

                        ++apI;
                    }

                    ++d;
                }


                // Node ids run from 1 to mMaxNodeId inclusive, and gaps are skipped through the
                // null check. Only intersections that are in scope for the current zone and filter
                // node are reported.
                writer.FPrintContext.StartNewPage();
                c = 1;
                while (c <= writer.FReportWriterNet.mMaxNodeId)
                {
                    NetNod = writer.FReportWriterNet.NetNode(c);
                    if (NetNod != null && NetNod.IsIntersection())
                    {
                        if (writer.FReportWriterNet.IsIntInScope(c, writer.FReportInfo.FCurZone, a))
                        {
                            writer.FPrintContext.StdTabs(false);
                            // TempMOE holds the running total for the current intersection. It is
                            // cleared here and fed by each approach total below.
                            TempMOE.ClearMOEReportInfo();

                            // Unsignalised intersections get their HCM calculation run first, so
                            // the lane groups hold current values before UpdateMoeReportInfo reads
                            // them.
                            if (NetNod is CoreUnsig)
                            {
                                SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)NetNod);
                            }


                            if (PrintNetMOE)
                            {
                                writer.DoSetupMOERows(rpt, TMOELevel.mlLG);
                            }

                            apI = 1;
                            while (apI <= 9)
                            {
                                // v is the approach id for this report column. TotalApprMOE is
                                // indexed by v, not by apI, so ReportColumnApproachId must return
                                // a value from 1 to 9. Approaches with no adjacent node are
                                // skipped entirely.
                                v = GrapHelpUnitUnit.ReportColumnApproachId(apI);
                                if (NetNod.GetAdjacentNodeId(v) != 0)
                                {
                                    TotalApprMOE[v].ClearMOEReportInfo();
                                    // Scans every lane-group direction from LN_U_TURN to
                                    // LN_RIGHT_TURN_2. Lane groups that are missing or have zero
                                    // total volume add nothing to the totals.
                                    t = (int)DirectionEnum.LN_U_TURN;
                                    while (t <= (int)DirectionEnum.LN_RIGHT_TURN_2)
                                    {
                                        lgD = (DirectionEnum)t;
                                        lg = (SynLaneGroup)NetNod.GetLG(v, lgD);
                                        if (lg != null && lg.laneGroupScenario.mLGTotalVolume != 0)
                                        {
                                            TempMOE2.ClearMOEReportInfo();
                                            lg.UpdateMoeReportInfo(TempMOE2, false, true);
                                            // A lane group with a non-zero scenario volume but no
                                            // reported volume still adds to the approach total. It
                                            // just gets no printed row.
                                            if (TempMOE2.unVolume > 0 & PrintNetMOE)
                                            {
                                                writer.DoAddMOEData(rpt, TMOELevel.mlLG, TempMOE2, GrapHelpUnitUnit.MovementStr(v, lgD));
                                            }

                                            TotalApprMOE[v].AddMOEReportInfo(TempMOE2);
                                        }

                                        ++t;
                                    }

                                    // Each approach total is added to every named arterial whose
                                    // name matches this approach's name. One approach can
                                    // therefore feed more than one arterial, and the same approach
                                    // slot on an arterial collects entries from many
                                    // intersections.
                                    if (writer.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdArterial))
                                    {
                                        d = 0;
                                        while (d <= CommonConstants.MAX_ARTERIAL)
                                        {
                                            if (writer.FReportInfo.FArterials[(int)rpt, d] != string.Empty)
                                            {
                                                if (GrapHelpUnitUnit.NameIsArterial(NetNod.GetApproachName(v), writer.FReportInfo.FArterials[(int)rpt, d]))
                                                {
                                                    TotalArtMOE[d, v].AddMOEReportInfo(TotalApprMOE[v]);
                                                }
                                            }

                                            ++d;
                                        }
                                    }

                                    // The intersection total is the sum of its approach totals. It
                                    // is added to the network total whatever the print flags are.
                                    TempMOE.AddMOEReportInfo(TotalApprMOE[v]);
                                }

                                ++apI;
                            }

                            if ((writer.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdIntersection)) && !(PrintApprMOE))
                            {
                                writer.DoAddMOEData(rpt, TMOELevel.mlLG, TempMOE, "All");
                            }

                            if (PrintNetMOE)
                            {
                                writer.DoOutputMOERows(NetNod.GetIntNameEx(true));
                            }

                            TotalNetMOE.AddMOEReportInfo(TempMOE);
                            writer.FPrintContext.WideTabs(false);
                            if (PrintApprMOE)
                            {
                                writer.DoSetupMOERows(rpt, TMOELevel.mlApp);
                                apI = 1;
                                while (apI <= 9)
                                {
                                    v = GrapHelpUnitUnit.ReportColumnApproachId(apI);
                                    // Approach rows need a connected approach, positive volume and
                                    // approach detail. With intersection-only detail this loop
                                    // adds nothing, and only the "All" row follows.
                                    if ((NetNod.GetAdjacentNodeId(v) != 0 && TotalApprMOE[v].unVolume > 0) && writer.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdApproach))
                                    {
                                        writer.DoAddMOEData(rpt, TMOELevel.mlApp, TotalApprMOE[v], GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[v - 1]);
                                    }

                                    ++apI;
                                }

                                if (writer.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdIntersection))
                                {
                                    writer.DoAddMOEData(rpt, TMOELevel.mlApp, TempMOE, "All");
                                }

                                // The table is labelled with the intersection name. TotalApprMOE
                                // keeps this intersection's values until the next intersection
                                // clears each connected slot.
                                writer.DoOutputMOERows(NetNod.GetIntNameEx(true));
                            }
                        }
                    }

                    ++c;
                }

                writer.FPrintContext.WideTabs(false);
                if (writer.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdArterial))
                {
                    d = 0;
                    while (d <= CommonConstants.MAX_ARTERIAL)
                    {
                        if (writer.FReportInfo.FArterials[(int)rpt, d] != string.Empty)
                        {
                            TempMOE.ClearMOEReportInfo();
                            u = 0;
                            // Three passes fold low-volume approach slots into a busier neighbour,
                            // so that an arterial ends up with fewer directional rows. The
                            // neighbours of slot apI are LeftApproachByEights(apI, 1) and
                            // LeftApproachByEights(apI, 7). A slot moves only when one neighbour
                            // beats both the slot and the other neighbour. Example: the slot has
                            // 100, v has 500 and e has 200, so the 100 is added to v and the slot
                            // is cleared. If v and e are both 500, the slot stays. Repeating the
                            // passes lets volume move on again after an earlier merge.
                            while (u <= 2)
                            {
                                apI = 1;
                                while (apI <= 9)
                                {
                                    if (TotalArtMOE[d, apI].unVolume != 0)
                                    {
                                        w = TotalArtMOE[d, apI].unVolume;
                                        v = GrapHelpUnitUnit.LeftApproachByEights(apI, 1);
                                        e = GrapHelpUnitUnit.LeftApproachByEights(apI, 7);
                                        if (TotalArtMOE[d, v].unVolume > w && (TotalArtMOE[d, v].unVolume > TotalArtMOE[d, e].unVolume))
                                        {
                                            TotalArtMOE[d, v].AddMOEReportInfo(TotalArtMOE[d, apI]);
                                            TotalArtMOE[d, apI].ClearMOEReportInfo();
                                        }
                                        else if ((TotalArtMOE[d, e].unVolume > w && (TotalArtMOE[d, e].unVolume > TotalArtMOE[d, v].unVolume)))
                                        {
                                            TotalArtMOE[d, e].AddMOEReportInfo(TotalArtMOE[d, apI]);
                                            TotalArtMOE[d, apI].ClearMOEReportInfo();
                                        }
                                    }

                                    ++apI;
                                }

                                ++u;
                            }

                            writer.DoSetupMOERows(rpt, TMOELevel.mlArt);
                            // Rows are printed in report-column order, and only slots that still
                            // hold volume after merging appear. TempMOE is reused here to sum the
                            // arterial's "All" row.
                            apI = 1;
                            while (apI <= 9)
                            {
                                v = GrapHelpUnitUnit.ReportColumnApproachId(apI);
                                if (TotalArtMOE[d, v].unVolume > 0)
                                {
                                    writer.DoAddMOEData(rpt, TMOELevel.mlArt, TotalArtMOE[d, v], GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[v - 1]);
                                    TempMOE.AddMOEReportInfo(TotalArtMOE[d, v]);
                                }

                                ++apI;
                            }

                            writer.DoAddMOEData(rpt, TMOELevel.mlArt, TempMOE, "All");
                            writer.DoOutputMOERows(writer.FReportInfo.FArterials[(int)rpt, d]);
                        }

                        ++d;
                    }
                }

                // Network totals need network detail and an unfiltered run (a == 0). They are
                // titled "Zone X Totals" unless the current zone is "%any%".
                if ((writer.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdNetwork)) && a == 0)
                {
                    writer.DoSetupMOERows(rpt, TMOELevel.mlNetwork);
                    writer.DoAddMOEData(rpt, TMOELevel.mlNetwork, TotalNetMOE, string.Empty, STracker);
                    s = "Network Totals";
                    if (writer.FReportInfo.FCurZone != "%any%")
                    {
                        s = "Zone " + writer.FReportInfo.FCurZone + " Totals";
                    }

                    writer.DoOutputMOERows(s);
                }

                // Drops the references to every accumulator before returning, so that none of them
                // outlives the report.
                TempMOE2 = null;
                STracker = null;
                apI = 1;
                while (apI <= 9)
                {
                    TotalApprMOE[apI] = null;
                    ++apI;
                }

                TempMOE = null;
                TotalNetMOE = null;
                d = 0;
                while (d <= CommonConstants.MAX_ARTERIAL)
                {
                    apI = 1;
                    while (apI <= 9)
                    {
                        TotalArtMOE[d, apI] = null;
                        ++apI;
                    }

                    ++d;
                }
            }
            /// <summary>
            /// Writes the phase-by-phase timing table for one signalised intersection into
            /// FReportImage and renders it. Other node types produce nothing.
            /// </summary>
            internal void ClassicPlanPicture(CoreNode Int)
            {
                int offset;
                int PhaseRed;
                string s1;
                int Dec;
                SynPhase phase;
                SynTimePlan timePlan;
                int apI;
                int phaseId;
                string offsetString;
                if (!(Int is CoreSignal))
                {
                    return;
                }

                timePlan = (SynTimePlan)Int.GetTimePlan();
                // A time plan can be shared by several nodes. It is printed only once, through its
                // first node. Another node prints it only when that first node falls outside the
                // current zone or filter.
                if (timePlan.FNodeCount > 1)
                {
                    if (timePlan.FNodeIDs[0] != Int.mNodeId)
                    {
                        if (writer.FReportWriterNet.IsIntInScope(timePlan.FNodeIDs[0], writer.FReportInfo.FCurZone, writer.FReportInfo.FReportNodeId))
                        {
                            return;
                        }
                    }
                }

                writer.FPrintContext.SetTitle2(Int.GetIntNameEx(true));
                writer.FReportImage.clear();
                writer.FReportImage.bPhaseReport = true;
                writer.FPrintContext.SetTitle("Timing Report, Sorted By Phase");
                writer.FPrintContext.reportTitle2 = Int.GetIntNameEx(true);
                writer.FReportImage.title = " ";
                writer.DoReportSetupColumns(TReportType.PhaseSequence, new SetOf<TReportOptionsEnum>(), Int);
                writer.FPrintContext.StdTabs(false);
                writer.FReportImage.bDoColumnPic = true;
                writer.FReportImage.SetReportImageNode(Int, timePlan, writer.FReportInfo.Display == eReportDisplay.rptColor);
                // These labels fix the row order of the table. Each phase column below must add or
                // skip exactly one row per label, in this order, or the values will sit under the
                // wrong labels.
                writer.FReportImage.AddRowString("Phase Number");

                // The "Node Number" row exists only for shared plans. It is matched by the
                // conditional AddRowInteger(Dec) in each column.
                if (timePlan.FNodeCount > 1)
                {
                    writer.FReportImage.AddRowString("Node Number");
                }

                writer.FReportImage.AddRowString("Movement");
                writer.FReportImage.AddRowString("Lead/Lag");
                writer.FReportImage.AddRowString("Lead-Lag Optimize");
                writer.FReportImage.AddRowString("Recall Mode");
                writer.FReportImage.AddRowString("Maximum Split (s)");
                writer.FReportImage.AddRowString("Maximum Split (%)");
                writer.FReportImage.AddRowString("Minimum Split (s)");
                writer.FReportImage.AddRowString("Yellow Time (s)");
                writer.FReportImage.AddRowString("All-Red Time (s)");
                writer.FReportImage.AddRowString("Minimum Initial (s)");
                writer.FReportImage.AddRowString("Vehicle Extension (s)");
                writer.FReportImage.AddRowString("Minimum Gap (s)");
                writer.FReportImage.AddRowString("Time Before Reduce (s)");
                writer.FReportImage.AddRowString("Time To Reduce (s)");
                writer.FReportImage.AddRowString("Walk Time (s)");
                writer.FReportImage.AddRowString("Flash Don't Walk (s)");
                writer.FReportImage.AddRowString("Dual Entry");
                writer.FReportImage.AddRowString("Inhibit Max");
                writer.FReportImage.AddRowString("Start Time (s)");
                writer.FReportImage.AddRowString("End Time (s)");
                writer.FReportImage.AddRowString("Yield/Force Off (s)");
                writer.FReportImage.AddRowString("Yield/Force Off 170(s)");
                writer.FReportImage.AddRowString("Local Start Time (s)");
                writer.FReportImage.AddRowString("Local Yield (s)");
                writer.FReportImage.AddRowString("Local Yield 170(s)");
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                offset = timePlan.GetTimePlanOffset();

                apI = 0;
                // Each column takes its phase id from mReportColumnAppId, and the phase object
                // comes from the time plan for that id.
                while (apI <= writer.FReportImage.mReportImageColNum - 1)
                {
                    writer.FReportImage.StartColumn();
                    writer.FReportImage.SetCurFirstRow();
                    phaseId = writer.FReportImage.mReportColumnAppId[apI];
                    phase = timePlan.GetPhaseObject(phaseId);
                    writer.FReportImage.AddRowInteger(phaseId);
                    Dec = 0;
                    // PhaseStr returns the movement text and sets Dec through ref. For shared
                    // plans, Dec is shown in the "Node Number" row.
                    s1 = timePlan.PhaseStr(phaseId, ref Dec);
                    if (timePlan.FNodeCount > 1)
                    {
                        writer.FReportImage.AddRowInteger(Dec);
                    }

                    writer.FReportImage.AddRowString(s1);
                    // A phase with no swap partner leaves the "Lead/Lag" and "Lead-Lag Optimize"
                    // rows blank. A swappable phase shows "Lead" or "Lag", and shows "Yes" under
                    // optimize only when fSwappable is set.
                    if (timePlan.SwappedPositionPhaseId(phaseId) == 0)
                    {
                        writer.FReportImage.SkipRows(2);
                    }
                    else
                    {
                        if (timePlan.GetLagging(phaseId))
                        {
                            writer.FReportImage.AddRowString("Lag");
                        }
                        else
                        {
                            writer.FReportImage.AddRowString("Lead");
                        }

                        if (timePlan.timePlanScenario.mTimePlanPhases[phaseId].fSwappable)
                        {
                            writer.FReportImage.AddRowString("Yes");
                        }
                        else
                        {
                            writer.FReportImage.SkipRows(1);
                        }
                    }

                    writer.FReportImage.AddRowString(PhaseUnitUnit.RecallStrings[(int)(byte)timePlan.GetRecall(phaseId)]);
                    writer.FReportImage.AddRowFloat1Decimal((int)phase.fmaxSplit);
                    // MulDiv scales the split-to-cycle ratio by 1000, so a split of 300 in a cycle
                    // of 900 gives 333. formatDecL with argument 1 renders that before the "%"
                    // sign. Both values share a unit, so only their ratio matters.
                    writer.FReportImage.AddRowString(GrapHelpUnitUnit.formatDecL(DelphiFunctions.MulDiv((int)phase.fmaxSplit, 1000, (int)timePlan.timePlanScenario.mTimePlanCycle), 1) + "%");
                    writer.FReportImage.AddRowFloat1Decimal((int)phase.fminSplit);
                    writer.FReportImage.AddRowFloat1Decimal((int)phase.mPhaseYellowTime);
                    writer.FReportImage.AddRowFloat1Decimal((int)phase.mPhaseAllRedtime);
                    writer.FReportImage.AddRowFloat1Decimal((int)phase.mPhaseMinGreen);
                    writer.FReportImage.AddRowFloat1Decimal((int)phase.mVehicleExtension10);
                    writer.FReportImage.AddRowFloat1Decimal((int)phase.mMinimumGap10);
                    writer.FReportImage.AddRowFloat1Decimal((int)phase.mTimeBeforeReduce);
                    writer.FReportImage.AddRowFloat1Decimal((int)phase.mTimeToReduce);
                    // Walk and Flash Don't Walk are shown only for pedestrian phases. Other phases
                    // skip both rows to keep the columns aligned.
                    if (phase.mIsPedestrianPhase)
                    {
                        writer.FReportImage.AddRowFloat1Decimal((int)phase.mWalkTime);
                        writer.FReportImage.AddRowFloat1Decimal((int)phase.mFlashDontWalkTime);
                    }
                    else
                    {
                        writer.FReportImage.SkipRows(2);
                    }

                    if (phase.mPhaseDualEntry)
                    {
                        writer.FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        writer.FReportImage.AddRowString("No");
                    }

                    if (phase.mPhaseInhibitMax)
                    {
                        writer.FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        writer.FReportImage.AddRowString("No");
                    }

                    writer.FReportImage.AddRowFloat1Decimal((int)phase.mPhaseOffset);
                    writer.FReportImage.AddRowFloat1Decimal(phase.GetExtendedSplitFinishTime());

                    // The yield or force-off point is the split finish time minus yellow and
                    // all-red, wrapped into the cycle by ModulateToBottom. Example: finish 400,
                    // yellow 40, all-red 20 gives 340.
                    PhaseRed = phase.mPhaseAllRedtime + phase.mPhaseYellowTime;
                    writer.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom((phase.GetExtendedSplitFinishTime() - PhaseRed), (int)timePlan.timePlanScenario.mTimePlanCycle));
                    // The "170" variant also subtracts Flash Don't Walk for pedestrian phases that
                    // are on recall, or that are reference phases under actuated control.
                    // Continuing the example with a Flash Don't Walk of 100, the result is 240.
                    if (phase.mIsPedestrianPhase)
                    {
                        if ((timePlan.timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACTUATED_CONTROLLER_TYPE && timePlan.timePlanScenario.IsRefPhase(phaseId)) || phase.mPhaseRecall != SIM_RecallTypeEnum.NO_RECALL)
                        {
                            PhaseRed = PhaseRed + phase.mFlashDontWalkTime;
                        }
                    }

                    writer.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phase.GetExtendedSplitFinishTime() - PhaseRed, (int)timePlan.timePlanScenario.mTimePlanCycle));
                    // The local values are the same times measured from the plan offset, so the
                    // offset is subtracted before wrapping into the cycle.
                    writer.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phase.mPhaseOffset - offset, (int)timePlan.timePlanScenario.mTimePlanCycle));

                    // PhaseRed is reset because the pedestrian branch above may have added Flash
                    // Don't Walk to it. Without the reset, Local Yield would subtract that time
                    // even though the plain yield row does not.
                    PhaseRed = phase.mPhaseAllRedtime + phase.mPhaseYellowTime;
                    writer.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phase.GetExtendedSplitFinishTime() - PhaseRed - offset, (int)timePlan.timePlanScenario.mTimePlanCycle));
                    if (phase.mIsPedestrianPhase)
                    {
                        if ((timePlan.timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACTUATED_CONTROLLER_TYPE && timePlan.timePlanScenario.IsRefPhase(phaseId)) || phase.mPhaseRecall != SIM_RecallTypeEnum.NO_RECALL)
                        {
                            PhaseRed = PhaseRed + phase.mFlashDontWalkTime;
                        }
                    }

                    writer.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phase.GetExtendedSplitFinishTime() - PhaseRed - offset, (int)timePlan.timePlanScenario.mTimePlanCycle));

                    ++apI;
                }

                // The line format and EndColumn close the phase columns. The rows that follow form
                // the intersection summary below them.
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                writer.FReportImage.EndColumn();

                writer.FReportImage.AddRowString("Intersection Summary");
                writer.FReportImage.AddRowString("Cycle Length\t\u0006\u0006\u0006" + GrapHelpUnitUnit.formatDec10((int)timePlan.timePlanScenario.mTimePlanCycle));
                writer.FReportImage.AddRowString("Control Type\t\u0006\u0006\u0006" + GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)(byte)timePlan.timePlanScenario.mTimePlanControlType]);
                writer.FReportImage.AddRowString("Natural Cycle\t\u0006\u0006\u0006" + GrapHelpUnitUnit.formatDec10((int)timePlan.timePlanScenario.mNaturalCycle));
                // An offset line is added only for time plans whose control type is not actuated.
                if (!(timePlan.TimePlanControlTypeIsActuated()))
                {
                    offsetString = writer.DoGetOffsetString(timePlan);
                    writer.FReportImage.AddRowString(offsetString);
                }

                // nSplitPicRow records how many rows are used once the summary is finished, and
                // that value is set before Render draws the image to the print context.
                writer.FReportImage.nSplitPicRow = writer.FReportImage.UsedRows();
                writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
            }
        }
    }
}
