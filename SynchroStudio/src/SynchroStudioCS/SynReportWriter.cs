/*
 * Gathers per-scenario traffic statistics for scenario comparison reports, builds the coordination
 * table for one link, and answers which report rows and row groups the current report
 * configuration includes. DoCalcs saves the project, then points FReportWriterNet at each
 * comparison scenario network in turn. For each one it recalculates the network and sums
 * lane-group MOEs per approach, per intersection, per arterial and for the whole network. The sums
 * go into arrays indexed by scenario slot (FNumScenarios), and at the end the previously active
 * network is restored. The inclusion helpers all read FReportInfo.IncludedReports, and most of
 * them widen their check to every StatParam subreport when ShowCombinedSynchroReports is set.
 */
namespace SynchroStudio.Synchro;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using SynchroStudio.Dialogs;
using SynchroStudio.Synchro.Controls;
using SynchroStudio.Synchro.Factories;
using SynchroStudio.Synchro.Helpers;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models.Reports;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

public partial class SynReportWriter : ISynReportWriter
{
    /// <summary>
    /// Set to true by EnablePreviewAllPagesMode and back to false by DisablePreviewAllPagesMode.
    /// </summary>
    internal bool FIsPreview;

    /// <summary>
    /// Number of scenarios DoCalcs has processed so far; it is also the scenario slot index into
    /// FNetMOEs, FStatTracker and both scenario comparison MOE collections.
    /// </summary>
    internal int FNumScenarios;

    /// <summary>
    /// Output table for ReportCoordinationData, which clears it and refills it for each link.
    /// </summary>
    internal TSReportImage FReportImage;

    /// <summary>
    /// Holds the maximum preview page count passed to EnablePreviewAllPagesMode.
    /// </summary>
    internal int FReportPreviewPage;

    /// <summary>
    /// Network being reported on. DoCalcs repoints it at each scenario network in turn and restores
    /// the active network when done.
    /// </summary>
    internal SynNetwork FReportWriterNet;

    /// <summary>
    /// Set to true once DoCalcs has completed its pass over the comparison scenarios.
    /// </summary>
    internal bool FStatsAvail;

    /// <summary>
    /// Maps node id to intersection display name. The name comes from the first scenario in which
    /// the node is seen in scope.
    /// </summary>
    private Dictionary<int, string> _scenarioIntersectionNames;

    /// <summary>
    /// For each scenario comparison subreport, maps node id to an array of intersection totals with
    /// one slot per entry in ComparisonReportScenarios. A slot stays null when the node is not in
    /// scope in that scenario.
    /// </summary>
    private Dictionary<SubReportType, Dictionary<int, TMOEReportInfo[]>> _scenarioComparisonIntersectionMOEs;

    /// <summary>
    /// For each subreport, a grid indexed [arterial index, scenario slot]. DoCalcs only fills
    /// existing grids, so each included subreport needs an entry here, sized for its arterials and
    /// for the scenarios.
    /// </summary>
    private Dictionary<SubReportType, TMOEReportInfo[,]> _scenarioComparisonArterialMOEs;

    /// <summary>
    /// Whole-network MOE totals, one per scenario slot, reused and cleared on each DoCalcs run.
    /// </summary>
    internal TMOEReportInfo[] FNetMOEs;

    internal SynchroReportConfiguration FReportInfo;

    /// <summary>
    /// One statistics tracker per scenario slot, created on first use and reconfigured for each
    /// scenario network.
    /// </summary>
    internal TStatTracker[] FStatTracker;

    /// <summary>
    /// Turns on all-pages preview. It stores the page limit, the callback that supplies the next
    /// page's DrawingContext, and the token used to cancel the preview.
    /// </summary>
    public void EnablePreviewAllPagesMode(int maxPreviewPages, Func<DrawingContext> getNextPageCallback, CancellationToken cancellationToken)
    {
        this.FIsPreview = true;
        this.FReportPreviewPage = maxPreviewPages;
        this.PreviewTaskCancellationToken = cancellationToken;
        this.PreviewGetNextPageCallback = getNextPageCallback;
        this.PreviewAllPages = true;
    }

    /// <summary>
    /// Reverses EnablePreviewAllPagesMode. Dropping the callback and resetting the token to None
    /// keeps a later, non-preview run from drawing into or cancelling against a finished preview.
    /// </summary>
    public void DisablePreviewAllPagesMode()
    {
        this.FIsPreview = false;
        this.PreviewGetNextPageCallback = null;
        this.PreviewTaskCancellationToken = CancellationToken.None;
        this.PreviewAllPages = false;
    }

    /// <summary>
    /// Builds the scenario comparison statistics. For each listed scenario it repoints
    /// FReportWriterNet, recalculates that network, then walks its in-scope intersections and their
    /// approaches, adding lane-group MOEs into the approach, intersection, arterial and network
    /// totals for that scenario slot.
    /// </summary>
    public void DoCalcs()
    {
        SynLaneGroup laneGroup;

        var scenarioIndex = 0;
        var arterialIndex = 0;
        // Three reusable accumulators: curLGMOEs receives one lane group, thisLGMOEs sums one
        // approach, and netLGMOEs sums one intersection.
        var thisLGMOEs = new TMOEReportInfo();

        var curLGMOEs = new TMOEReportInfo();

        var netLGMOEs = new TMOEReportInfo();

        var nodeId = 0;
        var approachIndex = 0;
        var direction = DirectionEnum.DirNotSet;
        CoreNode node;
        var activeNetworkId = Guid.Empty;

        // Nothing is computed unless the scenario comparison report includes at least one of these
        // five subreports.
        if (!this.FReportInfo.IncludedReports.ContainsKey(ReportType.ScenarioComparison) ||
            (!this.FReportInfo.IncludedReports[ReportType.ScenarioComparison].ContainsKey(SubReportType.Capacity) &&
             !this.FReportInfo.IncludedReports[ReportType.ScenarioComparison].ContainsKey(SubReportType.CyclesShortCycle) &&
             !this.FReportInfo.IncludedReports[ReportType.ScenarioComparison].ContainsKey(SubReportType.DelaysByApproach) &&
             !this.FReportInfo.IncludedReports[ReportType.ScenarioComparison].ContainsKey(SubReportType.CyclesSpatialUtilization) &&
             !this.FReportInfo.IncludedReports[ReportType.ScenarioComparison].ContainsKey(SubReportType.Uwm)))
        {
            return;
        }

        // MOEs and natural cycles are calculated on the current network before the save step
        // below.
        this.FReportWriterNet.CalcNetMOEs(CommonConstants.ALL_NODES);

        this.FReportWriterNet.CalcNatCycs(CommonConstants.ALL_NODES);

        // Declining the save prompt aborts the whole calculation.
        if (this.FReportWriterNet.project.UnsavedChanges)
        {
            var message = "OK to Save File\nFile must be saved before scenario comparison reports are run.";
            var dialogType = TMsgDlgType.mtInformation;
            var dialogButtons = new SetOf<TMsgDlgBtn>();
            dialogButtons.Add(TMsgDlgBtn.mbOK);
            dialogButtons.Add(TMsgDlgBtn.mbCancel);
            if (SynCustMessage.MessageDlgAsk(message, dialogType, dialogButtons, 0, "Save Report") == MessageBoxResult.Cancel)
            {
                return;
            }
        }

        // The save runs whether or not the prompt was shown.
        SynMainFrmModel.frmSynchroMain?.Save1Click(this, null);

        // If changes are still unsaved after the save attempt, no scenario statistics are
        // gathered.
        if (this.FReportWriterNet.project.UnsavedChanges)
        {
            return;
        }

        thisLGMOEs = new TMOEReportInfo();
        curLGMOEs = new TMOEReportInfo();
        netLGMOEs = new TMOEReportInfo();

        this.FNumScenarios = 0;
        // Remembered so that the active network and FReportWriterNet can be restored after the
        // scenario loop has switched networks.
        activeNetworkId = this.FReportWriterNet.NetworkID;

        // Each scenario comparison subreport gets an empty node map here, so the per-node lookups
        // later in the loop always find their subreport key.
        this._scenarioIntersectionNames.Clear();
        this._scenarioComparisonIntersectionMOEs.Clear();
        foreach (var subReport in SynchroReportsMapping.SubReports[ReportType.ScenarioComparison])
        {
            this._scenarioComparisonIntersectionMOEs.Add(subReport, new Dictionary<int, TMOEReportInfo[]>());
        }

        // An empty Guid ends the scenario list. For example, [A, B, Empty, C] processes A and B
        // only and leaves FNumScenarios at 2, with scenarioIndex and FNumScenarios equal on every
        // pass.
        for (scenarioIndex = 0; scenarioIndex < this.FReportInfo.ComparisonReportScenarios.Count; scenarioIndex++)
        {
            if (this.FReportInfo.ComparisonReportScenarios[scenarioIndex] == Guid.Empty)
            {
                break;
            }

            // From here until the restore at the end, FReportWriterNet refers to the scenario
            // network, not the network active when the report started.
            this.FReportWriterNet = (SynNetwork)this.FReportWriterNet.project.GetNetworkById(this.FReportInfo.ComparisonReportScenarios[scenarioIndex]);

            // Set up statistics tracker
            if (this.FNetMOEs[this.FNumScenarios] == null)
            {
                this.FNetMOEs[this.FNumScenarios] = new TMOEReportInfo();
            }

            // Reused slots are cleared so that totals from an earlier run do not carry over.
            this.FNetMOEs[this.FNumScenarios].ClearMOEReportInfo();

            if (this.FStatTracker[this.FNumScenarios] == null)
            {
                this.FStatTracker[this.FNumScenarios] = new TStatTracker();
            }

            this.FStatTracker[this.FNumScenarios].setInfo(this.FReportWriterNet, Convert.ToString(this.FReportInfo.Zone));

            // The recalculation comes before the MOE and natural-cycle calculation so that the
            // lane-group values read below reflect this scenario.
            this.FReportWriterNet.RecalculateNetwork(true, true);

            this.FReportWriterNet.CalcNetMOEs(CommonConstants.ALL_NODES);

            this.FReportWriterNet.CalcNatCycs(CommonConstants.ALL_NODES);

            var statusText = "Analyzing Scenario: " + this.FReportWriterNet.networkScenario.ScenarioName;
            var statusColor = CommonConstants.TEMP_BLUE_COLOR;
            SynMainFrmModel.frmSynchroMain.SetStatus(statusText, statusColor.ToInt());

            // Clears this scenario's column in each included subreport's arterial grid. Arterial
            // names are read up to the first empty string.
            foreach (var subReport in SynchroReportsMapping.SubReports[ReportType.ScenarioComparison])
            {
                if (!this.FReportInfo.IncludedReports[ReportType.ScenarioComparison].ContainsKey(subReport))
                {
                    continue;
                }

                for (arterialIndex = 0; arterialIndex < this.FReportInfo.IncludedReports[ReportType.ScenarioComparison][subReport].Arterials.Count; arterialIndex++)
                {
                    if (this.FReportInfo.IncludedReports[ReportType.ScenarioComparison][subReport].Arterials[arterialIndex] == string.Empty)
                    {
                        break;
                    }
                    else
                    {
                        if (this._scenarioComparisonArterialMOEs[subReport][arterialIndex, this.FNumScenarios] == null)
                        {
                            this._scenarioComparisonArterialMOEs[subReport][arterialIndex, this.FNumScenarios] = new TMOEReportInfo();
                        }

                        this._scenarioComparisonArterialMOEs[subReport][arterialIndex, this.FNumScenarios].ClearMOEReportInfo();
                    }
                }
            }

            // Node ids run from 1 to mMaxNodeId inclusive, and NetNode can return null for ids
            // with no node, so those ids are skipped.
            for (nodeId = 1; nodeId <= this.FReportWriterNet.mMaxNodeId; nodeId++)
            {
                node = this.FReportWriterNet.NetNode(nodeId);
                if (node != null && node.IsIntersection())
                {
                    // The HCM calculation for unsignalized intersections runs before the scope
                    // test, so it also runs for nodes that are not reported.
                    if (node is CoreUnsig unsigNode)
                    {
                        SynUnsignalCalcHelper.PerformHCMCalc(unsigNode);
                    }

                    if (!this.IsNodeInScope(nodeId))
                    {
                        continue;
                    }
                    
                    // The first scenario that includes the node supplies its name; later scenarios
                    // do not overwrite it.
                    if (!this._scenarioIntersectionNames.ContainsKey(nodeId))
                    {
                        this._scenarioIntersectionNames.Add(nodeId, node.GetIntNameEx(true));
                    }

                    netLGMOEs.ClearMOEReportInfo();

                    // Approach slots 1 to 9 are checked, and a slot with adjacent node id 0 has no
                    // approach and is skipped.
                    for (approachIndex = 1; approachIndex <= 9; approachIndex++)
                    {
                        if (node.GetAdjacentNodeId(approachIndex) == 0)
                        {
                            continue;
                        }

                        thisLGMOEs.ClearMOEReportInfo();

                        // Walks every direction from DirEast to DirWest in enum order, looking for
                        // a lane group on this approach.
                        for (direction = DirectionEnum.DirEast; direction <= DirectionEnum.DirWest; direction++)
                        {
                            laneGroup = (SynLaneGroup)node.GetLG(approachIndex, direction);
                            if (laneGroup != null)
                            {
                                // Lane groups with zero total volume add nothing to the totals.
                                if (laneGroup.laneGroupScenario.mLGTotalVolume != 0)
                                {
                                    laneGroup.UpdateMoeReportInfo(curLGMOEs, false, true);
                                    thisLGMOEs.AddMOEReportInfo(curLGMOEs);
                                }
                            }
                        }

                        // An approach whose name matches an arterial adds its totals to that
                        // arterial's cell for this scenario. Because each arterial is tested on
                        // its own, one approach can count toward several arterials.
                        foreach (var subReport in SynchroReportsMapping.SubReports[ReportType.ScenarioComparison])
                        {
                            if (!this.FReportInfo.IncludedReports[ReportType.ScenarioComparison].ContainsKey(subReport))
                            {
                                continue;
                            }

                            if (this.FReportInfo.IncludedReports[ReportType.ScenarioComparison][subReport].Arterials.Count <= 0)
                            {
                                continue;
                            }

                            for (arterialIndex = 0; arterialIndex < this.FReportInfo.IncludedReports[ReportType.ScenarioComparison][subReport].Arterials.Count; arterialIndex++)
                            {
                                if (this.FReportInfo.IncludedReports[ReportType.ScenarioComparison][subReport].Arterials[arterialIndex] == string.Empty)
                                {
                                    break;
                                }

                                if (GrapHelpUnitUnit.NameIsArterial(node.GetApproachName(approachIndex), this.FReportInfo.IncludedReports[ReportType.ScenarioComparison][subReport].Arterials[arterialIndex]))
                                {
                                    this._scenarioComparisonArterialMOEs[subReport][arterialIndex, this.FNumScenarios].AddMOEReportInfo(thisLGMOEs);
                                }
                            }
                        }

                        // The approach total is added to the intersection total only after the
                        // arterial attribution, so thisLGMOEs still holds the approach alone
                        // during that step.
                        netLGMOEs.AddMOEReportInfo(thisLGMOEs);
                    }

                    this.FNetMOEs[this.FNumScenarios].AddMOEReportInfo(netLGMOEs);

                    // Stores a per-subreport copy of the intersection total. A fresh
                    // TMOEReportInfo is filled because netLGMOEs is cleared and reused for the
                    // next node.
                    foreach (var subReport in SynchroReportsMapping.SubReports[ReportType.ScenarioComparison])
                    {
                        if (!this.FReportInfo.IncludedReports[ReportType.ScenarioComparison].ContainsKey(subReport))
                        {
                            continue;
                        }

                        if (!this._scenarioComparisonIntersectionMOEs[subReport].ContainsKey((int)node.mNodeId))
                        {
                            // The array is created the first time a node is seen, sized to the
                            // full scenario list, so scenarios in which the node is absent or out
                            // of scope leave null slots.
                            this._scenarioComparisonIntersectionMOEs[subReport][(int)node.mNodeId] = new TMOEReportInfo[this.FReportInfo.ComparisonReportScenarios.Count];
                        }

                        this._scenarioComparisonIntersectionMOEs[subReport][(int)node.mNodeId][this.FNumScenarios] = new TMOEReportInfo();
                        this._scenarioComparisonIntersectionMOEs[subReport][(int)node.mNodeId][this.FNumScenarios].AddMOEReportInfo(netLGMOEs);
                    }
                }
            }

            this.FNumScenarios += 1;
        }

        // Makes the remembered network active again and points FReportWriterNet back at it,
        // undoing the per-scenario switching.
        this.FReportWriterNet.project.SetActiveNetwork(activeNetworkId);

        this.FReportWriterNet = (SynNetwork)this.FReportWriterNet.project.GetNetworkById(activeNetworkId);

        this.FStatsAvail = true;
        thisLGMOEs = null;
        curLGMOEs = null;
        netLGMOEs = null;

    }

	/// <summary>
	/// Writes the coordination table for the link leaving approachId toward the next intersection.
	/// Each row is written only when its row type is selected for the subreport. The comment on
	/// each row is chosen from fixed thresholds on the computed coordination values.
	/// </summary>
	private void ReportCoordinationData(SubReportType subReport, int nodeId, int approachId, SetOf<sHereOrThereEnum> thisAndNext)
	{
		// When the link has no coordination, the method returns without clearing or writing
		// FReportImage.
		var coordinationInfo = FReportWriterNet.UpdateApproachCoordFactor(nodeId, approachId, thisAndNext);
		if (coordinationInfo.noCoordination)
		{
			return;
		}

		var node = FReportWriterNet.NetNode(nodeId);
		var linkToAdjNodeNum = 0;
		var coordinationComments = string.Empty;
		// FindNextIntersection returns the next intersection's id and writes, through
		// linkToAdjNodeNum, the approach index at that node that leads back along the link.
		var adjNodeId = node.FindNextIntersection(approachId, ref linkToAdjNodeNum, false);

		var adjacentNode = FReportWriterNet.NetNode(adjNodeId);
		var inboundApproachName1 = node.GetApproachName(approachId);
		// CrossLink gives the reverse approach index at each end, and those names make up the
		// title "Link: <this approach>, <reverse here> to <reverse there>".
		var thisNdxRev = node.GetApproach(approachId).CrossLink();
		var returnInboundApproachName1 = node.GetApproachName(thisNdxRev);
		thisNdxRev = adjacentNode.GetApproach(linkToAdjNodeNum).CrossLink();
		var returnInboundApproachName2 = adjacentNode.GetApproachName(thisNdxRev);

		FReportImage.clear();
		FReportImage.title = "Link: " + inboundApproachName1 + ", " + returnInboundApproachName1 + " to " + returnInboundApproachName2;
		FReportImage.NoColumnHeader();
		FReportImage.AddCurRowFormat(TLineFormat.TLF_ULINE);
		FReportImage.AddRowString("Variable\tValue\tComments");

		// The travel time is printed divided by 10, so the limits 800 and 40 appear as 80 and 4 in
		// the report. For example, 350 gets "okay" and prints as 35.
		if (coordinationInfo.travelTime > 800)
		{
			coordinationComments = "Travel Time too far for coordination";
		}
		else if (coordinationInfo.travelTime > 40)
		{
			coordinationComments = "Travel Time okay For Coordination";
		}
		else
		{
			coordinationComments = "Distance small enough to require coordination";
		}

		// All comment thresholds are evaluated whether or not their rows are selected, so each
		// comment is always set before its row is written.
		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationTravelTime))
		{
			FReportImage.AddRowString("Travel Time (s)" + EditTypeConstants.VbTab + GrapHelpUnitUnit.dStr(coordinationInfo.travelTime / 10) + EditTypeConstants.VbTab + coordinationComments);
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationTravelTimeCF))
		{
			FReportImage.AddRowString("CF1" + EditTypeConstants.VbTab + GrapHelpUnitUnit.dStr(coordinationInfo.coordFactor1));
		}

		// A ratio above 0.8 flags the link. It is printed as a whole number after scaling by 100,
		// so 0.834 is rounded to 83 before formatDecL.
		if (coordinationInfo.storageSpace > 0.8)
		{
			coordinationComments = "Traffic exceeds 80% of storage, coordination needed";
		}
		else
		{
			coordinationComments = "Storage Space is adequate";
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationRatio))
		{
			FReportImage.AddRowString("Traffic / Storage Space" + EditTypeConstants.VbTab + GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(coordinationInfo.storageSpace * 100)), 2) + EditTypeConstants.VbTab + coordinationComments);
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationRatioCF))
		{
			FReportImage.AddRowString("CF2" + EditTypeConstants.VbTab + GrapHelpUnitUnit.dStr(coordinationInfo.coordFactor2));
		}

		// Bands: below 55 is even traffic, 55 up to below 80 is moderately platooned, and 80 or
		// more is heavily platooned.
		if (coordinationInfo.platoonProportion < 55)
		{
			coordinationComments = "Traffic even across cycle, coordination not appropriate";
		}
		else if (coordinationInfo.platoonProportion < 80)
		{
			coordinationComments = "Traffic moderately platooned";
		}
		else
		{
			coordinationComments = "Traffic heavily platooned, coordination is appropriate";
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationPlatoon))
		{
			FReportImage.AddRowString("Proportion of Traffic In Platoon" + EditTypeConstants.VbTab + GrapHelpUnitUnit.formatDecL(coordinationInfo.platoonProportion, 2) + EditTypeConstants.VbTab + coordinationComments);
		}
		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationPlatoonCF))
		{
			FReportImage.AddRowString("Ap, platoon adjustment" + EditTypeConstants.VbTab + GrapHelpUnitUnit.dStr(coordinationInfo.platoonAdjustment));
		}

		// Bands: below 500 is low, 500 up to below 1000 is moderate, and 1000 or more is high.
		if (coordinationInfo.mainStreetVolume < 500)
		{
			coordinationComments = "Low Volumes, coordination is lower priority";
		}
		else if (coordinationInfo.mainStreetVolume < 1000)
		{
			coordinationComments = "Moderate Volumes";
		}
		else
		{
			coordinationComments = "High Volumes, coordination is high priority";
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationMainSt))
		{
			FReportImage.AddRowString("Main Street Volume (vph)" + EditTypeConstants.VbTab + GrapHelpUnitUnit.dStr(coordinationInfo.mainStreetVolume) + EditTypeConstants.VbTab + coordinationComments);
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationMainStCF))
		{
			FReportImage.AddRowString("Av, volume adjustment" + EditTypeConstants.VbTab + GrapHelpUnitUnit.dStr(coordinationInfo.volumeAdjustment));
		}

		// An increase below 200 gets no comment, 200 to below 400 is moderate, and 400 or more is
		// large.
		if (coordinationInfo.cycleLengthIncrease >= 400)
		{
			coordinationComments = "Large increase in cycle length";
		}
		else if (coordinationInfo.cycleLengthIncrease >= 200)
		{
			coordinationComments = "Moderate increase in cycle length";
		}
		else
		{
			coordinationComments = string.Empty;
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationCycle))
		{
			// cycleLength1 is labelled with the reverse approach at this node, and cycleLength2
			// with the reverse approach at the adjacent node.
			FReportImage.AddRowString("Cycle Length" + EditTypeConstants.VbTab + GrapHelpUnitUnit.formatDec10(coordinationInfo.cycleLength1) + EditTypeConstants.VbTab + "at " + returnInboundApproachName1);
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationMainStCycle))
		{
			FReportImage.AddRowString("Cycle Length" + EditTypeConstants.VbTab + GrapHelpUnitUnit.formatDec10(coordinationInfo.cycleLength2) + EditTypeConstants.VbTab + "at " + returnInboundApproachName2);
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationCombinedCycle))
		{
			FReportImage.AddRowString("Combined Cycle Length" + EditTypeConstants.VbTab + GrapHelpUnitUnit.formatDec10(coordinationInfo.combinedCycleLength));
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationCycleIncrease))
		{
			FReportImage.AddRowString("Cycle Length Increase" + EditTypeConstants.VbTab + GrapHelpUnitUnit.formatDec10(coordinationInfo.cycleLengthIncrease) + EditTypeConstants.VbTab + coordinationComments);
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationCycleIncreaseCF))
		{
			FReportImage.AddRowString("Ac, Cycle Adjustment" + EditTypeConstants.VbTab + GrapHelpUnitUnit.dStr(coordinationInfo.cycleAdjustment));
		}

		// The upper bounds are inclusive. For example, a factor of 50 gives "probably not
		// recommended" and 70.5 gives "definitely recommended".
		if (coordinationInfo.coordinatabilityFactor <= 30)
		{
			coordinationComments = "Coordination definitely not recommended";
		}
		else if (coordinationInfo.coordinatabilityFactor <= 50)
		{
			coordinationComments = "Coordination probably not recommended";
		}
		else if (coordinationInfo.coordinatabilityFactor <= 70)
		{
			coordinationComments = "Coordination probably recommended";
		}
		else
		{
			coordinationComments = "Coordination definitely recommended";
		}

		if (FReportInfo.IncludedReports[ReportType.Coordination][subReport].ReportRows.Contains(ReportRowType.CoordinationFactor))
		{
			FReportImage.AddRowString("CF, Coordinatability Factor" + EditTypeConstants.VbTab + GrapHelpUnitUnit.dStr(coordinationInfo.coordinatabilityFactor) + EditTypeConstants.VbTab + coordinationComments);
		}
	}

	/// <summary>
	/// In combined mode this is true if any StatParam subreport includes any of the groups;
	/// otherwise only mainReportType's entry is checked. An empty rowGroups list gives false.
	/// </summary>
	private bool IsAnySynchroReportsRowGroupIncluded(SubReportType mainReportType, params ReportRowGroupType[] rowGroups)
	{
		if (FReportInfo.ShowCombinedSynchroReports)
		{
			return rowGroups.Any(x => FReportInfo.IncludedReports[ReportType.StatParam].Any(y => y.Value.ReportRowGroups.Contains(x)));
		}
		else
		{
			return rowGroups.Any(x => FReportInfo.IncludedReports[ReportType.StatParam][mainReportType].ReportRowGroups.Contains(x));
		}
	}

	/// <summary>
	/// eDataRows.None counts as always included. Any other legacy row is translated through the
	/// old-to-new mapping and checked with the ReportRowType overload.
	/// </summary>
	private bool IsSynchroReportsRowIncluded(SubReportType mainReportType, eDataRows row)
	{
		if (row == eDataRows.None)
		{
			return true;
		}
		else
		{
			return IsSynchroReportsRowIncluded(mainReportType, ReportConstants.OldToNewSynchroReportRowsMapping[row]);
		}
	}

	/// <summary>
	/// In combined mode a row selected in any StatParam subreport counts; otherwise only
	/// mainReportType's own selection counts.
	/// </summary>
	private bool IsSynchroReportsRowIncluded(SubReportType mainReportType, ReportRowType row)
	{
		if (FReportInfo.ShowCombinedSynchroReports)
		{
			return FReportInfo.IncludedReports[ReportType.StatParam].Any(x => x.Value.ReportRows.Contains(row));
		}
		else
		{
			return FReportInfo.IncludedReports[ReportType.StatParam][mainReportType].ReportRows.Contains(row);
		}
	}

	/// <summary>
	/// Reads the intersection summary selection directly, without regard to
	/// ShowCombinedSynchroReports.
	/// </summary>
	private bool IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType row)
	{
		return FReportInfo.IncludedReports[ReportType.StatParam][SubReportType.IntersectionSummary].ReportRows.Contains(row);
	}

	/// <summary>
	/// In combined mode any subreport present under StatParam counts; otherwise a subreport only
	/// counts when it is the main report itself.
	/// </summary>
	private bool IsSynchroSubReportIncluded(SubReportType mainReportType, SubReportType subReportType)
	{
		if (FReportInfo.ShowCombinedSynchroReports)
		{
			return FReportInfo.IncludedReports[ReportType.StatParam].ContainsKey(subReportType);
		}
		else
		{
			return mainReportType == subReportType;
		}
	}

	private bool IsSummaryApplicableParametersIncluded(SubReportType mainReportType, SubReportType subReportType)
	{
		// The && short-circuits, so the StatParam lookup by subReportType only runs once that
		// subreport is known to be included.
		return IsSynchroSubReportIncluded(mainReportType, subReportType) && FReportInfo.IncludedReports[ReportType.StatParam][subReportType].ReportRows.Contains(ReportRowType.ReportApplicableorRelevantAttributeVariables);
	}

	/// <summary>
	/// Builds the legacy option set from the selected row groups. Groups with no legacy mapping are
	/// dropped, and combined mode gathers the groups of every StatParam subreport.
	/// </summary>
	private SetOf<TReportOptionsEnum> GetOldSynchroReportsOptions(SubReportType mainReportType)
	{
		var options = new SetOf<TReportOptionsEnum>();
		if (FReportInfo.ShowCombinedSynchroReports)
		{
			foreach (var option in FReportInfo.IncludedReports[ReportType.StatParam].SelectMany(x => x.Value.ReportRowGroups).Where(x => ReportConstants.NewToOldSynchroReportRowGroupsMapping.ContainsKey(x)).Select(x => ReportConstants.NewToOldSynchroReportRowGroupsMapping[x]))
			{
				options.Include(option);
			}

			return options;
		}
		else
		{
			foreach (var option in FReportInfo.IncludedReports[ReportType.StatParam][mainReportType].ReportRowGroups.Where(x => ReportConstants.NewToOldSynchroReportRowGroupsMapping.ContainsKey(x)).Select(x => ReportConstants.NewToOldSynchroReportRowGroupsMapping[x]))
			{
				options.Include(option);
			}

			return options;
		}
	}
}
