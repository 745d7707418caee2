/*
 * Builds one MOE comparison report for the given sub-report type by walking every in-scope
 * intersection and rolling lane-group MOE values up into approach, intersection, arterial and
 * network or zone totals. The nested class reaches report settings, row setup and row output
 * through its ya member. Each printed block follows the same order: DoSetupMOERows for a level,
 * one or more DoAddMOEData rows, then DoOutputMOERows with a heading. The rows selected for the
 * approach group decide which levels appear: pedestrian flow gives movement rows per intersection,
 * while bike flow or approach statistics give per-approach rows. The arterial section reads
 * per-approach sums gathered during the intersection pass, so it must run after that pass.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using log4net;
using Microsoft.Office.Interop.Excel;
using Synchro.Gui;
using DataTable = System.Data.DataTable;
using SynchroStudio.Comm;
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.ProxyTypes;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Images.Constants;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Helpers;
using HelpUnit = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;

#pragma warning disable CS0618
#pragma warning disable CS0168

namespace SynchroStudio.Synchro
{
	public partial class SynReportWriter : ISynReportWriter
	{
        private sealed partial class ak
        {
            /// <summary>
            /// Approach-indexed arrays here use slots 1 to 9 only, and slot 0 is never filled.
            /// Every accumulator is created or cleared before it is summed into, so the order of
            /// the clear and add calls below matters.
            /// </summary>
            internal void HandleReportComparison(SubReportType rpt)
            {
                // anApproach and anApproach2 are used directly as array indexes, so every approach
                // id returned by HelpUnit here must fall in 1..9, the only slots that hold
                // objects.
                int intNodeId, anApproach, anApproach2;
                int unApp;

                // Helpers to aggregate MOE values up the hierarchy levels
                SynLaneGroup lg;
                DirectionEnum d;
                CoreNode node;

                TMOEReportInfo ourNodeMOE = new TMOEReportInfo();

                // Holds one rollup per approach for the current intersection. An entry is cleared
                // only when its approach has an adjacent node. Every later read applies the same
                // adjacency test, so sums left over from an earlier intersection are never read.
                TMOEReportInfo[] ourApproachMovementMOE = new TMOEReportInfo[10];
                // We will keep a tally of which approaches match up the arterial list, establish a tracker table.
                TMOEReportInfo ourIntersectionApproachMOE = new TMOEReportInfo();
                // Collects the total of every intersection and is printed only in the network or
                // zone totals block at the end.
                TMOEReportInfo ourSummaryMOE = new TMOEReportInfo();
                // Has one row per arterial list entry and one column per approach id. Rows for
                // empty arterial names stay null, and every later access checks for the empty name
                // first. The list can hold at most MAX_ARTERIAL + 1 entries before the first index
                // goes out of range.
                TMOEReportInfo[,] mArterialMOE = new TMOEReportInfo[CommonConstants.MAX_ARTERIAL + 1, 10];
                TStatTracker ourArterialSegmentTimes = new TStatTracker();
                int a = 0;
                string totalLevelLabel = string.Empty;
                int b;
                int c;
                int d2;
                // Only network or zone scope allows the final totals block, and any other scope
                // skips it.
                bool networkTotals = (ya.FReportInfo.ScopeType == ReportScopeType.ReportTypeNetwork ||
                                      ya.FReportInfo.ScopeType == ReportScopeType.ReportTypeZone);

                // Set up the stats tracker
                ourArterialSegmentTimes = new TStatTracker();
                // The tracker receives the network and the zone as text, and is passed on with the
                // network-level row at the end.
                ourArterialSegmentTimes.setInfo((BaseClass)ya.FReportWriterNet, Convert.ToString(ya.FReportInfo.Zone));

                ya.FPrintContext.SetTitle(MessageConstants.ReportTitles[rpt]);
                ya.FPrintContext.reportTitle2 = string.Empty;

                // The two flags choose the layout. With approach rows {PedestrianFlow, AppStats},
                // ped is true and bike is false, so the intersection "All" row joins the movement
                // block. With only {AppStats}, bike becomes true and the "All" row moves to the
                // per-approach block instead.
                bool hasExpandedPed = false;
                bool hasExpandedBike = false;

                // Determine what is included in the report
                if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup.ContainsKey(ReportRowGroupType.ReportRowGroupTypeApproach))
                {
                    if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup[ReportRowGroupType.ReportRowGroupTypeApproach].Contains(ReportRowType.ReportRowTypePedestrianFlow))
                    {
                        hasExpandedPed = true;
                    }
                }

                if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup.ContainsKey(ReportRowGroupType.ReportRowGroupTypeApproach))
                {
                    if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup[ReportRowGroupType.ReportRowGroupTypeApproach].Contains(ReportRowType.ReportRowTypeBikeFlow) ||   //< Bike Flow does exist
                        ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup[ReportRowGroupType.ReportRowGroupTypeApproach].Contains(ReportRowType.ReportRowTypeAppStats))
                    {
                        // Note: should only be inserted if Ped Flow is not being included
                        if ((hasExpandedPed == false) || ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup[ReportRowGroupType.ReportRowGroupTypeApproach].Contains(ReportRowType.ReportRowTypeBikeFlow))
                        {
                            // Reached when BikeFlow is selected, or when AppStats is selected
                            // without PedestrianFlow.
                            hasExpandedBike = true;
                        }
                    }
                }

                ourNodeMOE = new TMOEReportInfo();
                // Slot 0 is skipped because approach ids start at 1.
                for (b = 1; b <= 9; b++)
                {
                    ourApproachMovementMOE[b] = new TMOEReportInfo();
                }
                ourIntersectionApproachMOE = new TMOEReportInfo();
                ourSummaryMOE = new TMOEReportInfo();
                // Only rows up to the arterial count are filled, and rows beyond it stay null and
                // are never read.
                for (a = 0; a < ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].Arterials.Count; a++)
                {
                    for (b = 1; b <= 9; b++)
                    {
                        if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].Arterials[a] == string.Empty)
                        {
                            mArterialMOE[a, b] = null;
                        }
                        else
                        {
                            mArterialMOE[a, b] = new TMOEReportInfo();
                        }
                    }
                }
                // The page is started once, before any intersection rows.
                ya.FPrintContext.StartNewPage();
                // Do Rows - Each Intersection-----------------------------------------------------
                for (intNodeId = 1; intNodeId <= ((CoreNetwork)ya.FReportWriterNet).mMaxNodeId; intNodeId++)
                {
                    // Ids run from 1 up to and including mMaxNodeId. Missing nodes,
                    // non-intersections and nodes outside the report scope are skipped.
                    node = ((CoreNetwork)ya.FReportWriterNet).NetNode(intNodeId);
                    if (node != null && node.IsIntersection() && ya.IsNodeInScope(intNodeId))
                    {
                        ya.FPrintContext.StdTabs(false);
                        // Set Margins and Tabs early
                        ourIntersectionApproachMOE.ClearMOEReportInfo();
                        if (node is CoreUnsig unsignalized)
                        {
                            // This calculation runs before any lane group of the node is read
                            // below.
                            SynUnsignalCalcHelper.PerformHCMCalc(unsignalized);
                        }
                        // Prime the MOE rows for intersection output
                        if (hasExpandedPed)
                        {
                            // This setup pairs with the DoOutputMOERows call under the same flag
                            // after the approach loop.
                            ya.DoSetupMOERows(ReportType.ReportTypeMOE, rpt, TMOELevel.ReportIntLevel);
                        }
                        for (unApp = 1; unApp <= 9; unApp++)
                        {
                            // Report columns 1 to 9 are mapped to approach ids, so the column
                            // order sets the row order in the output.
                            anApproach = HelpUnit.ReportColumnApproachId(unApp);
                            // An adjacent node id of zero means the approach has no neighbour, and
                            // the approach is skipped.
                            if (node.GetAdjacentNodeId(anApproach) != 0)
                            {
                                ourApproachMovementMOE[anApproach].ClearMOEReportInfo();
                                // This loop depends on Right through Thru being consecutive enum
                                // values, since it steps through them with ++.
                                for (d = DirectionEnum.Right; d <= DirectionEnum.Thru; d++)
                                {
                                    lg = (SynLaneGroup)node.GetLG(anApproach, d);
                                    // Aggregate the MOE Values from lower levels
                                    if (lg != null && lg.laneGroupScenario.mLGTotalVolume != 0)
                                    {
                                        // ourNodeMOE is reused as scratch for each lane group and
                                        // cleared first. A null lane group, or one with zero total
                                        // volume, adds nothing at any level.
                                        ourNodeMOE.ClearMOEReportInfo();
                                        lg.UpdateMoeReportInfo(ourNodeMOE, false, true);
                                        // A movement row is printed only when volume is positive
                                        // and the pedestrian layout is active, but the values are
                                        // still summed either way.
                                        if ((ourNodeMOE.unVolume > 0) && hasExpandedPed)
                                        {
                                            // Perform the output of this row
                                            ya.DoAddMOEData(ReportType.ReportTypeMOE, rpt, TMOELevel.ReportIntLevel, ourNodeMOE, HelpUnit.MovementStr(anApproach, d));
                                        }
                                        // Add this lane group stats to the rollup of stats per Intersection Approach
                                        ourApproachMovementMOE[anApproach].AddMOEReportInfo(ourNodeMOE);
                                    }
                                }
                                // Check to see if we should add this to an Arterial travel time calcualtion
                                if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].Arterials.Count > 0)
                                {
                                    for (a = 0; a < ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].Arterials.Count; a++)
                                    {
                                        if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].Arterials[a] != string.Empty)
                                        {
                                            if (HelpUnit.NameIsArterial(node.GetApproachName(anApproach),
                                                ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].Arterials[a]))
                                            {
                                                // One approach can add to several arterials when its
                                                // name matches more than one list entry.
                                                mArterialMOE[a, anApproach].AddMOEReportInfo(ourApproachMovementMOE[anApproach]);
                                            }
                                        }
                                    }
                                }
                                // The intersection total is built from the approach rollups, not
                                // from the separate lane groups.
                                ourIntersectionApproachMOE.AddMOEReportInfo(ourApproachMovementMOE[anApproach]);
                            }
                        }

                        // Output the intersection Total Row if needed.
                        if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup.ContainsKey(ReportRowGroupType.ReportRowGroupTypeApproach)
                            && ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup[ReportRowGroupType.ReportRowGroupTypeApproach].Contains(ReportRowType.ReportRowTypeAppStats)
                            && (hasExpandedBike == false))
                        {
                            // This row is printed here only when the bike layout is off. Otherwise
                            // the same "All" row is printed in the approach-level block further
                            // down.
                            ya.DoAddMOEData(ReportType.ReportTypeMOE, rpt, TMOELevel.ReportIntLevel, ourIntersectionApproachMOE, "All");
                        }

                        if (hasExpandedPed)
                        {
                            // The block is headed by the intersection name.
                            ya.DoOutputMOERows(node.GetIntNameEx(true));
                        }

                        // Move this approach output to the summary maekup totals
                        ourSummaryMOE.AddMOEReportInfo(ourIntersectionApproachMOE);

                        // The wide tab layout is set before any approach-level or arterial rows
                        // are printed.
                        ya.FPrintContext.WideTabs();
                        if (hasExpandedBike)
                        {
                            // Do Approach Rows for the Intersection
                            ya.DoSetupMOERows(ReportType.ReportTypeMOE, rpt, TMOELevel.ReportApproachLevel);
                            for (unApp = 1; unApp <= 9; unApp++)
                            {
                                anApproach = HelpUnit.ReportColumnApproachId(unApp);
                                if (node.GetAdjacentNodeId(anApproach) != 0)
                                {
                                    // A per-approach row needs positive volume and BikeFlow to be
                                    // selected. With AppStats alone, only the "All" row appears.
                                    if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup.ContainsKey(ReportRowGroupType.ReportRowGroupTypeApproach) &&
                                        ourApproachMovementMOE[anApproach].unVolume > 0 &&
                                        ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup[ReportRowGroupType.ReportRowGroupTypeApproach].Contains(ReportRowType.ReportRowTypeBikeFlow))
                                    {
                                        // The label array starts at zero while approach ids start
                                        // at 1, which is why 1 is subtracted.
                                        ya.DoAddMOEData(ReportType.ReportTypeMOE, rpt, TMOELevel.ReportApproachLevel,
                                            ourApproachMovementMOE[anApproach], HelpUnit.APPROACH_WORLD_POINT_LABELS[anApproach - 1]);
                                    }
                                }
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup.ContainsKey(ReportRowGroupType.ReportRowGroupTypeApproach) &&
                                ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowsByGroup[ReportRowGroupType.ReportRowGroupTypeApproach].Contains(ReportRowType.ReportRowTypeAppStats))
                            {
                                ya.DoAddMOEData(ReportType.ReportTypeMOE, rpt, TMOELevel.ReportApproachLevel, ourIntersectionApproachMOE, "All");
                            }
                            // This output is skipped entirely when the bike layout is off.
                            ya.DoOutputMOERows(node.GetIntNameEx(true));
                        }
                    }
                }

                // The arterial and totals sections share the wide tab layout.
                ya.FPrintContext.WideTabs();
                // Handle Arterial Lists
                if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].Arterials.Count > 0)
                {
                    for (a = 0; a < ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].Arterials.Count; a++)
                    {
                        if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].Arterials[a] != string.Empty)
                        {
                            // Arterial "Quickie"
                            // This little filter seems to make this report a bit better looking by finding the major direction. We'll want to take a 
                            // Bidirectional number as a representative of the the direction with higher volume.
                            ourIntersectionApproachMOE.ClearMOEReportInfo();
                            // ourIntersectionApproachMOE, cleared just above, now serves as the
                            // total for this arterial. Three passes let volume move more than one
                            // step. Within a pass b rises from 1 to 9, so volume folded into a
                            // higher-numbered neighbour can be checked again in the same pass,
                            // while volume folded into a lower one waits for the next pass.
                            for (c = 0; c <= 2; c++)
                            {
                                for (b = 1; b <= 9; b++)
                                {
                                    // Approaches with no volume, including those emptied by an
                                    // earlier fold, are left alone.
                                    if (mArterialMOE[a, b].unVolume != 0)
                                    {
                                        d2 = mArterialMOE[a, b].unVolume;
                                        anApproach = HelpUnit.LeftApproachByEights(b, 1);       // We'll check one approach to the left.
                                        anApproach2 = HelpUnit.LeftApproachByEights(b, 7);      // and one approach to the right.
                                        // A fold needs a neighbour strictly larger than both b and
                                        // the other neighbour. Example: if b has 100, the left
                                        // neighbour 250 and the right neighbour 50, b's data goes
                                        // to the left and b is cleared. If both neighbours have
                                        // 250, neither is strictly larger than the other, so b
                                        // stays as it is.
                                        if (mArterialMOE[a, anApproach].unVolume > d2 && mArterialMOE[a, anApproach].unVolume > mArterialMOE[a, anApproach2].unVolume)
                                        {
                                            // We have determined that the next largest approach, is the one we want to add, and we increment the main volume
                                            // by the volume of the other approach, to make sure we capture all the volume.
                                            mArterialMOE[a, anApproach].AddMOEReportInfo(mArterialMOE[a, b]);
                                            mArterialMOE[a, b].ClearMOEReportInfo();
                                        }
                                        else
                                        {
                                            // The right neighbour is tested only when the left one
                                            // failed, under the same strict rule.
                                            if (mArterialMOE[a, anApproach2].unVolume > d2 && mArterialMOE[a, anApproach2].unVolume > mArterialMOE[a, anApproach].unVolume)
                                            {
                                                // We have determined that the next largest approach, is the one we want to add, and we increment the main volume
                                                // by the volume of the other approach, to make sure we capture all the volume.
                                                mArterialMOE[a, anApproach2].AddMOEReportInfo(mArterialMOE[a, b]);
                                                mArterialMOE[a, b].ClearMOEReportInfo();
                                            }
                                        }
                                    }
                                }
                            }
                            // Row setup for the arterial level is repeated for each named
                            // arterial, because each arterial gets its own block.
                            ya.DoSetupMOERows(ReportType.ReportTypeMOE, rpt, TMOELevel.ReportArterialLevel);
                            for (unApp = 1; unApp <= 9; unApp++)
                            {
                                anApproach = HelpUnit.ReportColumnApproachId(unApp);
                                // Only approaches that still have positive volume after folding
                                // get a row. Their sums make up the arterial total.
                                if (mArterialMOE[a, anApproach].unVolume > 0)
                                {
                                    ya.DoAddMOEData(ReportType.ReportTypeMOE, rpt, TMOELevel.ReportArterialLevel,
                                        mArterialMOE[a, anApproach], HelpUnit.APPROACH_WORLD_POINT_LABELS[anApproach - 1]);
                                    // Add all of our approach data to our summary stats.
                                    ourIntersectionApproachMOE.AddMOEReportInfo(mArterialMOE[a, anApproach]);
                                }
                            }
                            // The arterial "All" row is always added, even when no approach
                            // contributed.
                            ya.DoAddMOEData(ReportType.ReportTypeMOE, rpt, TMOELevel.ReportArterialLevel,
                                ourIntersectionApproachMOE, "All");
                            // The block is headed by the arterial name as it appears in the list.
                            ya.DoOutputMOERows(ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].Arterials[a]);
                        }
                    }
                }
                // Last the totals
                if (ya.FReportInfo.IncludedReports[ReportType.ReportTypeMOE][rpt].ReportRowGroups.Contains(ReportRowGroupType.ReportRowGroupTypeArterial) && networkTotals)
                {
                    // The totals block needs the Arterial row group to be selected as well as
                    // network or zone scope.
                    ya.DoSetupMOERows(ReportType.ReportTypeMOE, rpt, TMOELevel.ReportNetworkLevel);
                    ya.DoAddMOEData(ReportType.ReportTypeMOE, rpt, TMOELevel.ReportNetworkLevel, ourSummaryMOE,
                            string.Empty, ourArterialSegmentTimes);
                    totalLevelLabel = "Network Totals";
                    // The zone value "%any%" keeps the network label. Any other zone is named in
                    // the heading.
                    if (ya.FReportInfo.Zone != "%any%") {
                        totalLevelLabel = "Zone " + ya.FReportInfo.Zone + " Totals";
                    }
                    ya.DoOutputMOERows(totalLevelLabel);
                }
                // Memory cleanup
                ourNodeMOE = null;
                // The references are released before returning. Nothing here writes any output.
                ourArterialSegmentTimes = null;
                for (unApp = 1; unApp <= 9; unApp++)
                {
                    ourApproachMovementMOE[unApp] = null;
                }
                ourIntersectionApproachMOE = null;
                ourSummaryMOE = null;
                for (a = 0; a <= CommonConstants.MAX_ARTERIAL; a++)
                {
                    for (b = 1; b <= 9; b++)
                    {
                        mArterialMOE[a, b] = null;
                    }
                }
            }
        }
    }
}
