/*
 * Builds the scenario comparison report, which sets out results from several stored scenarios side
 * by side. The shared state drives it: FStatTracker holds one entry per scenario, FPrintContext
 * handles paging and headers, and FReportInfo selects which rows, arterials and groups are
 * included. FReportImage is filled as a table and then rendered. The description report prints
 * plain text rows for each scenario. The other reports fill MOE columns in blocks, and
 * DoOutputMOERows titles and renders each block.
 */
using System;
using System.Linq;
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using CoreNetwork = SynchroStudioCore.Models.V12.Core.CoreNetwork;

namespace SynchroStudio.Synchro
{
    /// <summary>
    /// Project reports class
    /// </summary>
    /// <remarks>
    /// Includes functionality to build project reports
    /// </remarks>
    public partial class SynReportWriter : Interfaces.ISynReportWriter
    {
        #region Actions

        /// <summary>
        /// Renders one comparison sub-report. Nothing is printed unless statistics are available
        /// and there is at least one scenario.
        /// </summary>
        void DoScenarioCompare(SubReportType rpt)
        {
            string StoreCityName = string.Empty;
            int i = 0;
            int j = 0;
            int Scenarios = 0;
            string LabelString = string.Empty;
            if (!FStatsAvail)
                return;

            if (FNumScenarios == 0)
                return;
            i = 0;
            // Passes header values from every scenario to the print context. Only the first call
            // gets true, which lets the context treat scenario 0 differently from the others.
            while (i <= FNumScenarios - 1)
            {
                FPrintContext.SetHeaderVarsST(i == 0, FStatTracker[i]);
                i++;
            }

            // Clears the shared report image so that rows left from an earlier sub-report do not
            // carry over into this one.
            FReportImage.clear();
            FPrintContext.reportTitle = MessageConstants.ReportTitles[rpt];
            FPrintContext.reportTitle2 = string.Empty;
            // The description report is text only and has no column header. It returns straight
            // after rendering, so the MOE, arterial and totals sections below are skipped.
            if (rpt == SubReportType.ScenarioDescription)
            {
                FPrintContext.StartNewPage();
                FReportImage.title = "Scenario Information";
                FReportImage.NoColumnHeader();
                i = 0;
                while (i <= FNumScenarios - 1)
                {
                    FReportImage.AddCurRowFormat(TLineFormat.none);
                    FReportImage.AddRowString(FStatTracker[i].scenarioName);
                    if (FReportInfo.IncludedReports[ReportType.Comparison][rpt].ReportRows.Contains(ReportRowType.ScenarioDescription))
                        FReportImage.AddRowString("Description: " + FStatTracker[i].desc);

                    StoreCityName = string.Empty;
                    // A negative date or time counts as undefined. A non-negative date is read as
                    // an OLE Automation date by DateTime.FromOADate. Either way, the line always
                    // gets some text for date and for time.
                    if (FStatTracker[i].dataDate >= 0)
                    {
                        StoreCityName = StoreCityName + "Data Date: " +
                                        CommonDateConversions.StandardDateToString(
                                            DateTime.FromOADate(FStatTracker[i].dataDate), false) + "  ";
                    }
                    else
                    {
                        StoreCityName += "Data Date: Undefined  ";
                    }

                    if (FStatTracker[i].dataTime >= 0)
                    {
                        StoreCityName = StoreCityName + "Data Time: " +
                                        GrapHelpUnitUnit.FormatTimeAMPM(FStatTracker[i].dataTime);
                    }
                    else
                    {
                        StoreCityName += "Data Time: Undefined  ";
                    }

                    // The date and time line is printed only when the ScenarioRun row is selected
                    // for this sub-report.
                    if (FReportInfo.IncludedReports[ReportType.Comparison][rpt].ReportRows.Contains(ReportRowType.ScenarioRun) && StoreCityName != string.Empty &&
                        StoreCityName != string.Empty)
                        FReportImage.AddRowString(StoreCityName);
                    // The plan ID and alternative rows are also skipped when their value is an
                    // empty string.
                    if (FReportInfo.IncludedReports[ReportType.Comparison][rpt].ReportRows.Contains(ReportRowType.ScenarioPlanID) && FStatTracker[i].planID != string.Empty)
                        FReportImage.AddRowString("Timing Plan ID: " + FStatTracker[i].planID);
                    if (FReportInfo.IncludedReports[ReportType.Comparison][rpt].ReportRows.Contains(ReportRowType.ScenarioPlanAltID) && FStatTracker[i].alternate != string.Empty)
                        FReportImage.AddRowString("Alternative: " + FStatTracker[i].alternate);
                    if (FReportInfo.IncludedReports[ReportType.Comparison][rpt].ReportRows.Contains(ReportRowType.ScenarioPlanNumSignals))
                        FReportImage.AddRowString("Number of Signalized Intersections: " +
                                                  GrapHelpUnitUnit.dStr(FStatTracker[i].sigInts));
                    if (FReportInfo.IncludedReports[ReportType.Comparison][rpt].ReportRows.Contains(ReportRowType.ScenarioPlanPopCycLength))
                        FReportImage.AddRowString("Most Popular Cycle Length: " +
                                                  GrapHelpUnitUnit.formatDec10(FStatTracker[i].popCycle));
                    i++;
                }

                FReportImage.Render(FPrintContext, FReportInfo);
                return;
            }

            // All MOE reports share one new page with wide tab stops. Arterial sections come first
            // when any arterials are selected; otherwise the intersection sections are used.
            FPrintContext.StartNewPage();
            FPrintContext.WideTabs();
            // Sets the number of scenarios per printed block. For 10 scenarios: i=0 sets up a
            // block, i=7 renders scenarios 0–6 and sets up a new block, and the final render after
            // the loop prints scenarios 7–9.
            Scenarios = 7;
            if (FReportInfo.IncludedReports[ReportType.Comparison][rpt].Arterials.Count > 0)
            {
                j = 0;
                while (j < FReportInfo.IncludedReports[ReportType.Comparison][rpt].Arterials.Count)
                {
                    // An empty arterial name ends the list, so any arterials after it are not
                    // printed.
                    if (FReportInfo.IncludedReports[ReportType.Comparison][rpt].Arterials[j] == string.Empty)
                        break;
                    i = 0;
                    while (i <= FNumScenarios - 1)
                    {
                        if ((i % Scenarios) == 0)
                        {
                            if (i > 0)
                                DoOutputMOERows(FReportInfo.IncludedReports[ReportType.Comparison][rpt].Arterials[j]);
                            DoSetupMOERows(ReportType.Comparison, rpt, TMOELevel.Arterial);
                        }

                        // The MOE matrix for the sub-report is indexed by arterial position j and
                        // scenario index i.
                        DoAddMOEData(ReportType.Comparison, rpt, TMOELevel.Arterial, _scenarioComparisonArterialMOEs[rpt][j, i], FStatTracker[i].shortScenarioName(), FStatTracker[i]);
                        i++;
                    }

                    // Renders the last, possibly partial, block for this arterial, using the
                    // arterial name as its title.
                    DoOutputMOERows(FReportInfo.IncludedReports[ReportType.Comparison][rpt].Arterials[j]);
                    j++;
                }
            }
            else
            {
                // Per-intersection sections are printed only for the delay and LOS per-metric
                // reports. Other sub-reports that have no arterials selected go straight on to the
                // totals.
                if (rpt == SubReportType.DelayPerMetric || rpt == SubReportType.LOSPerMetric)
                {
                    // Node IDs are checked from 1 up to the highest mMaxNodeId among the
                    // comparison scenarios' networks, so every scenario's nodes fall within the
                    // range.
                    for (int numNodeId = FReportInfo.ComparisonReportScenarios.Select(x => SynchroDesktopSession.ProjectModel.CurrentProject.GetNetworkById(x)).Max(x => x.mMaxNodeId), nodeId = 1; nodeId <= numNodeId; nodeId++)
                    {
                        // Node IDs with no name, or with no MOE data for this sub-report, are gaps
                        // in the range and are skipped.
                        if (_scenarioIntersectionNames.ContainsKey(nodeId) && _scenarioComparisonIntersectionMOEs[rpt].ContainsKey(nodeId))
                        {
                            i = 0;
                            while (i <= FNumScenarios - 1)
                            {
                                if ((i % Scenarios) == 0)
                                {
                                    if (i > 0)
                                        DoOutputMOERows(_scenarioIntersectionNames[nodeId]);
                                    DoSetupMOERows(ReportType.Comparison, rpt, TMOELevel.Intersection);
                                }

                                DoAddMOEData(ReportType.Comparison, rpt, TMOELevel.Intersection, _scenarioComparisonIntersectionMOEs[rpt][nodeId][i], FStatTracker[i].shortScenarioName(), FStatTracker[i]);
                                i++;
                            }

                            DoOutputMOERows(_scenarioIntersectionNames[nodeId]);
                        }
                        
                    }
                }
            }

			//  Printout of network or zone totals
			if (FReportInfo.IncludedReports[ReportType.Comparison][rpt].ReportRowGroups.Contains(ReportRowGroupType.NetTotals))
            {
                // Totals are printed only for network or zone scope, and only when the NetTotals
                // row group is selected.
                if (FReportInfo.ScopeType == ReportScopeType.Network ||
                    FReportInfo.ScopeType == ReportScopeType.Zone)
                {
                    LabelString = "Network Totals";
                    // The label switches to the zone name unless the zone is "%any%".
                    if (FReportInfo.Zone != "%any%")
                        LabelString = "Zone " + FReportInfo.Zone + " Totals";
                    i = 0;
                    while (i <= FNumScenarios - 1)
                    {
                        if ((i % Scenarios) == 0)
                        {
                            if (i > 0)
                            {
                                DoOutputMOERows(LabelString);
                            }

                            DoSetupMOERows(ReportType.Comparison, rpt, TMOELevel.Network);
                        }

                        // The network-level MOEs are stored one per scenario index, using the same
                        // blocks of seven as the sections above.
                        DoAddMOEData(ReportType.Comparison, rpt, TMOELevel.Network, FNetMOEs[i], FStatTracker[i].shortScenarioName(), FStatTracker[i]);
                        i++;
                    }

                    DoOutputMOERows(LabelString);
                }
            }
        }

        /// <summary>
        /// Marks the current bottom row as the section end, sets the section title, and renders the
        /// image. Callers run DoSetupMOERows again afterwards to begin the next block.
        /// </summary>
        void DoOutputMOERows(string lbl)
        {
            FReportImage.SetSectionBottom();
            FReportImage.title = lbl;
            FReportImage.Render(FPrintContext, FReportInfo);
        }
        #endregion
    }
}
