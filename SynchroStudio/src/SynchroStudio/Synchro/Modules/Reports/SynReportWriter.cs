/*
 * Builds the label column of MOE report tables and prepares per-scenario storage for MOE results.
 * DoSetupMOERows resets the shared report image and writes a header row chosen by MOE level. It
 * then writes one label for each row type that the report configuration includes, with units
 * picked by the network's metric flag. GetMOEReportRowGroupByReportType supplies the row group
 * used for every one of those lookups. The constructor stores the network, creates the report
 * image, allocates and nulls the arterial and per-scenario slots, assigns the configuration and
 * only then runs DoCalcs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Threading;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models.Reports;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.MessageLog;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Synchro.Communications;
using SynchroStudioCore.Models.V12.Node;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Geometry;

namespace SynchroStudio.Synchro;

/// <summary>
/// TSynReportWriter, big class that handles the tedious process of laying out reports.
/// </summary>
public partial class SynReportWriter : ISynReportWriter
{
    #region Private methods

    /// <summary>
    /// Writes the first column of an MOE table as text labels, one row per included row type. Every
    /// lookup indexes the configuration by reportType, subReport and the derived row group, so
    /// entries for all three must already exist. The order of the calls below fixes the
    /// top-to-bottom order of the labels.
    /// </summary>
    private void DoSetupMOERows(ReportType reportType, SubReportType subReport, TMOELevel moeLevel)
    {
        // Clearing comes first so labels from an earlier report do not stay in the image. A new
        // section is then opened with no column header.
        FReportImage.clear();
        FReportImage.NoColumnHeader();
        FReportImage.StartNewSection();
        // Resolved once so every Contains check below reads the same row list, for example
        // NetworkMoe at Network level reads the NetworkMoeSummaries list.
        var rowGroup = GetMOEReportRowGroupByReportType(reportType, moeLevel);

        switch (moeLevel)
        {
            // Network level gets an underlined blank header row, then the network-only rows, each
            // only if the configuration includes it.
            case TMOELevel.Network:
                FReportImage.AddCurRowFormat(TLineFormat.Underline);
                FReportImage.AddRowString(string.Empty);
                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                    .Contains(ReportRowType.NumberOfIntersections))
                    FReportImage.AddRowString("Number of Intersections");
                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                    .Contains(ReportRowType.MostPopularCycle))
                    FReportImage.AddRowString("Most Popular Cycle (s)");
                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                    .Contains(ReportRowType.Alternative)) FReportImage.AddRowString("Alternative");
                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                    .Contains(ReportRowType.TimingPlanId)) FReportImage.AddRowString("Timing Plan ID");
                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                    .Contains(ReportRowType.DataTime)) FReportImage.AddRowString("Data Time");
                break;
            // Artery level has only an underlined blank header, so all of its labels come from the
            // shared checks below.
            case TMOELevel.Artery:
                FReportImage.AddCurRowFormat(TLineFormat.Underline);
                FReportImage.AddRowString(string.Empty);
                break;
            // IntersectionMulti adds this label whatever the configuration holds, and it sets no
            // underline format.
            case TMOELevel.IntersectionMulti:
                FReportImage.AddRowString("Number of Intersections");
                break;
            // Lane group and direction levels name their header row and may add Future Volume
            // right under it.
            case TMOELevel.LaneGroup:
                FReportImage.AddCurRowFormat(TLineFormat.Underline);
                FReportImage.AddRowString("Lane Group");
                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                    .Contains(ReportRowType.FutureVolume)) FReportImage.AddRowString("Future Volume (vph)");
                break;
            case TMOELevel.Direction:
                FReportImage.AddCurRowFormat(TLineFormat.Underline);
                FReportImage.AddRowString("Direction");
                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                    .Contains(ReportRowType.FutureVolume)) FReportImage.AddRowString("Future Volume (vph)");
                break;
            // Intersection level uses the "Direction" header but never adds Future Volume.
            case TMOELevel.Intersection:
                FReportImage.AddCurRowFormat(TLineFormat.Underline);
                FReportImage.AddRowString("Direction");
                break;
        }

        // These checks run for every MOE level, after the level-specific header rows.
        if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
            .Contains(ReportRowType.ControlDelayPerVeh)) FReportImage.AddRowString("Control Delay / Veh (s/v)");
        if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
            .Contains(ReportRowType.QueueDelayPerVeh)) FReportImage.AddRowString("Queue Delay / Veh (s/v)");
        if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
            .Contains(ReportRowType.TotalDelayPerVeh)) FReportImage.AddRowString("Total Delay / Veh (s/v)");
        if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
            .Contains(ReportRowType.TotalDelayHr)) FReportImage.AddRowString("Total Delay (hr)");
        if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
            .Contains(ReportRowType.StopsPerVeh)) FReportImage.AddRowString("Stops / Veh");
        if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
            .Contains(ReportRowType.StopsTotal)) FReportImage.AddRowString("Stops  (#)");
        // The same row types get metric or imperial unit labels, chosen by the network's mIsMetric
        // flag.
        if (FReportWriterNet.mIsMetric)
        {
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.AverageSpeed)) FReportImage.AddRowString("Average Speed (km/hr");
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.TotalTravelTime)) FReportImage.AddRowString("Total Travel Time (hr)");
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.DistanceTraveled)) FReportImage.AddRowString("Distance Traveled (km)");
        }
        else
        {
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.AverageSpeed)) FReportImage.AddRowString("Average Speed (mph)");
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.TotalTravelTime)) FReportImage.AddRowString("Total Travel Time (hr)");
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.DistanceTraveled)) FReportImage.AddRowString("Distance Traveled (mi)");
        }

        // Fuel labels follow the same metric switch as the speed and distance labels.
        if (FReportWriterNet.mIsMetric)
        {
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.FuelConsumed)) FReportImage.AddRowString("Fuel Consumed (l)");
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.FuelEconomy)) FReportImage.AddRowString("Fuel Economy (km/l)");
        }
        else
        {
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.FuelConsumed)) FReportImage.AddRowString("Fuel Consumed (gal)");
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.FuelEconomy)) FReportImage.AddRowString("Fuel Economy (mpg)");
        }

        if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
            .Contains(ReportRowType.CoEmissions)) FReportImage.AddRowString("CO Emissions (kg)");
        if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
            .Contains(ReportRowType.NoxEmissions)) FReportImage.AddRowString("NOx Emissions (kg)");
        if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
            .Contains(ReportRowType.VocEmissions)) FReportImage.AddRowString("VOC Emissions (kg)");
        if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
            .Contains(ReportRowType.UnservedVehicles))
            FReportImage.AddRowString("Unserved Vehicles (#)");
        // The dilemma zone row has a shorter label at lane group level; both branches test the
        // same row type.
        if (moeLevel == TMOELevel.LaneGroup)
        {
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.DilemmaZone)) FReportImage.AddRowString("Vehs dilemma zone (#)");
        }
        else
        {
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.DilemmaZone)) FReportImage.AddRowString("Vehicles in dilemma zone (#)");
        }

        // This relies on the declared order of TMOELevel: only Intersection and the levels
        // declared after it can show Performance Index.
        if (moeLevel >= TMOELevel.Intersection)
        {
            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGroup]
                .Contains(ReportRowType.PerformanceIndex)) FReportImage.AddRowString("Performance Index");
        }

        // Marks the end of this section and closes the label column after the last label has been
        // added.
        FReportImage.SetSectionBottom();
        FReportImage.FinishFirstColumn();
    }


    /// <summary>
    /// Picks which configured row list an MOE table reads. It defaults to Moe. PhaseMoe with
    /// IntersectionMulti gives PhaseIntersectionMoe. NetworkMoe with Network gives
    /// NetworkMoeSummaries, and NetworkMoe with any other level gives NetworkArterialMoe. PhaseMoe
    /// with Artery falls through to Moe.
    /// </summary>
    private ReportRowGroupType GetMOEReportRowGroupByReportType(ReportType reportType, TMOELevel moeLevel)
    {
        var result = ReportRowGroupType.Moe;
        if (reportType == ReportType.PhaseMoe && moeLevel == TMOELevel.IntersectionMulti)
            result = ReportRowGroupType.PhaseIntersectionMoe;

        if (reportType == ReportType.NetworkMoe)
        {
            if (moeLevel == TMOELevel.Network)
                result = ReportRowGroupType.NetworkMoeSummaries;
            else
                result = ReportRowGroupType.NetworkArterialMoe;
        }

        return result;
    }


    #endregion

    // scenario comparison MOE reports
    private readonly Dictionary<int, string> _scenarioIntersectionNames = new();

    /// <summary>
    /// Intersection MOE results for scenario comparison, keyed first by subreport and then by an
    /// integer key, each holding an array of report info.
    /// </summary>
    private readonly Dictionary<SubReportType, Dictionary<int, TMOEReportInfo[]>>
        _scenarioComparisonIntersectionMOEs = new();

    /// <summary>
    /// One two-dimensional array per NetworkMoe subreport, indexed [arterial, scenario], filled in
    /// by the constructor.
    /// </summary>
    private readonly Dictionary<SubReportType, TMOEReportInfo[,]> _scenarioComparisonArterialMOEs = new();

    // net moes
    internal TMOEReportInfo[] FNetMOEs = new TMOEReportInfo[CommonConstants.MAX_FILES + 1];
    /// <summary>
    /// The constructor replaces this default instance with the configuration passed in.
    /// </summary>
    internal SynchroReportConfiguration FReportInfo = new();

    /// <summary>
    /// Sized MAX_FILES + 1 so that indices 0 through MAX_FILES are all valid, matching FNetMOEs.
    /// </summary>
    internal TStatTracker[] FStatTracker = new TStatTracker[CommonConstants.MAX_FILES + 1];
    /// <summary>
    /// Starts as CancellationToken.None, which can never be cancelled. The setter is private, and
    /// the code here does not assign it.
    /// </summary>
    public CancellationToken PreviewTaskCancellationToken { get; private set; } = CancellationToken.None;

    /// <summary>
    /// Construction order matters: the arrays are created before the loop indexes them, and the
    /// configuration and network are in place before DoCalcs runs.
    /// </summary>
    public SynReportWriter(SynchroReportConfiguration a_reportInfo, SynNetwork a_net)
    {
        var nSc = 0;
        var nInt = 0;
        FReportWriterNet = a_net;
        FPrintContext = null; // never start a report unless one exists
        FReportImage = new TSReportImage(FReportWriterNet);

        // Creates one [MAX_ARTERIAL + 1, MAX_FILES + 1] array per NetworkMoe subreport. The
        // indexer in the loop below depends on these entries, and Add throws if the subreport list
        // repeats a value.
        foreach (var subReport in SynchroReportsMapping.SubReports[ReportType.NetworkMoe])
            _scenarioComparisonArterialMOEs.Add(subReport,
                new TMOEReportInfo[CommonConstants.MAX_ARTERIAL + 1, CommonConstants.MAX_FILES + 1]);

        // The inclusive upper bound matches the + 1 sizing, so the loop sets every scenario slot
        // from 0 to MAX_FILES to null.
        for (nSc = 0; nSc <= CommonConstants.MAX_FILES; nSc++)
        {
            // init net moes
            FNetMOEs[nSc] = null;

            // init stat trackers
            FStatTracker[nSc] = null;

            // set the arterial MOEs to null
            for (nInt = 0; nInt <= CommonConstants.MAX_ARTERIAL; nInt++)
            {
                foreach (var subReport in SynchroReportsMapping.SubReports[ReportType.NetworkMoe])
                    _scenarioComparisonArterialMOEs[subReport][nInt, nSc] = null;
            }
        }


        // Assigned after the storage setup and before DoCalcs, so the calculations see the
        // caller's configuration.
        FReportInfo = a_reportInfo;

        FStatsAvail = false;

        // Runs last, once the network, report image, configuration and FStatsAvail = false are all
        // set.
        DoCalcs();
    }

    /// <summary>
    /// Returns the print context's current output page. The constructor sets FPrintContext to null,
    /// so calling this before a print context is assigned throws NullReferenceException.
    /// </summary>
    public int DoCurOutputPage()
    {
        return FPrintContext.mCurOutputPage;
    }
}
