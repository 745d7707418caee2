/*
 * Drives the report setup dialog. It loads a SynchroReportConfiguration from the ini and builds
 * child view models for report type selection, settings and scope. On generate or print,
 * GetReportConfiguration clears that configuration and refills it from the child view models'
 * included reports, sub-reports, rows, arterials, scope and settings. It then saves the
 * configuration to the sim file and hands it, with the selected scenario's network, to a
 * ReportPreview or SynReportWriter. A change of scenario in the scope view model refreshes the
 * sub-reports' arterial lists, and four tab flags behave as one single choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Utils.Extensions;
using log4net;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Commands;
using SynchroStudio.Synchro.Models.Reports;
using SynchroStudio.Synchro.Views.Reports;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.ViewModels.Reports
{
    public class ReportSetupViewModel : ViewModelBase
    {
        /// <summary>
        /// One configuration instance that every call to GetReportConfiguration clears, refills and
        /// returns.
        /// </summary>
        private SynchroReportConfiguration _reportConfiguration;
        private readonly ILog _log = LogManager.GetLogger(typeof(ReportPreviewViewModel));
        private bool _isReportTabSelected = true;
        private bool _isSettingsTabSelected;
        private bool _isScopeTabSelected;
        private bool _isReportTemplatesTabSelected;

        public ReportScopeViewModel ReportScopeViewModel { get; }
        public ReportTypeSelectionViewModel ReportTypeSelectionViewModel { get; } = new();
        public ReportSettingsViewModel ReportSettingsViewModel { get; }
        /// <summary>
        /// Each tab setter ignores false and acts only on true, so a tab is deselected only by
        /// selecting another one.
        /// </summary>
        public bool IsReportTabSelected
        {
            get => _isReportTabSelected;
            set { if (value) SelectTab(ref _isReportTabSelected); }
        }
        public bool IsSettingsTabSelected
        {
            get => _isSettingsTabSelected;
            set { if (value) SelectTab(ref _isSettingsTabSelected); }
        }
        public bool IsScopeTabSelected
        {
            get => _isScopeTabSelected;
            set { if (value) SelectTab(ref _isScopeTabSelected); }
        }
        public bool IsReportTemplatesTabSelected
        {
            get => _isReportTemplatesTabSelected;
            set { if (value) SelectTab(ref _isReportTemplatesTabSelected); }
        }
        public RelayCommand GenerateReportsCommand { get; }
        public RelayCommand PrintSetupCommand { get; }
        public ReportSetupViewModel(HashSet<int> selectedNodes)
        {
            _reportConfiguration = new SynchroReportConfiguration((BaseClass)SynchroDesktopSession.ProjectModel.CurrentNet, "report70");
            // The ini is read before ReportSettingsViewModel is built from this configuration, so
            // the settings page starts from what was read.
            _reportConfiguration.ReadFromIni(false);
            ReportSettingsViewModel = new ReportSettingsViewModel(_reportConfiguration);
            ReportScopeViewModel = new ReportScopeViewModel(selectedNodes);
            // The subscription keeps advanced arterial lists in step with the chosen scenario; see
            // the handler below.
            ReportScopeViewModel.PropertyChanged += ReportScopeViewModelPropertyChanged;
            GenerateReportsCommand = new RelayCommand(GenerateReports);
            PrintSetupCommand = new RelayCommand(PrintSetup);
        }

        private void ReportScopeViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only a scenario change is handled. Every sub-report that has an advanced arterial
            // selection refills its list for the new scenario id, and the null-conditional call
            // skips those without one.
            if (e.PropertyName == nameof(ReportScopeViewModel.SelectedScenario))
            {
                foreach (var reportGroup in ReportTypeSelectionViewModel.ReportGroups)
                {
                    foreach (var report in reportGroup.Reports)
                    {
                        foreach (var subReport in report.SubReports)
                        {
                            subReport.AdvancedArterialSelectionViewModel?.FillArterialsList(ReportScopeViewModel.SelectedScenario.ScenarioId);
                        }
                    }
                }
            }
        }

        public void GenerateReports(object dialogOwner)
        {
            // The configuration is rebuilt and saved before the preview opens, and the network
            // shown is the one whose id matches the selected scenario.
            var preview = new ReportPreview(GetReportConfiguration(), (SynNetwork)SynchroDesktopSession.ProjectModel.CurrentProject.GetNetworkById(ReportScopeViewModel.SelectedScenario.ScenarioId));

            // The owner is set only when the command parameter is a Window; otherwise the modal
            // dialog opens without one.
            if (dialogOwner is Window windowOwner)
            {
                preview.Owner = windowOwner;
            }
            preview.ShowDialog();
        }

        private SynchroReportConfiguration GetReportConfiguration()
        {
            // These queries are lazy, so they are re-evaluated on each use below and read the
            // current IsIncluded flags. A sub-report counts only when its parent report is also
            // included.
            var reportViewModels = ReportTypeSelectionViewModel.ReportGroups.SelectMany(x => x.Reports)
                .Where(x => x.IsIncluded);

            var subReportViewModels = reportViewModels.SelectMany(x => x.SubReports)
                .Where(x => x.IsIncluded);

            // ApplySettings runs after Clear, so whatever it writes belongs to this build.
            _reportConfiguration.Clear();
            ReportSettingsViewModel.ApplySettings();

            var comparisonReport = reportViewModels.FirstOrDefault(x => x.ReportType == ReportType.Comparison);
            // Comparison scenario ids are set only when a Comparison report is included; otherwise
            // the property is not assigned here.
            if (comparisonReport != null)
            {
                _reportConfiguration.ComparisonReportScenarios = comparisonReport.Scenarios.Where(x => x.IsIncluded)
                    .Select(x => x.Scenario.ScenarioId).ToList();
            }

            // The result is keyed by report type, then by included sub-report type. For a row
            // group A whose columns are [[r1 included, r2 not], [r3 not]] and a group B with
            // nothing included, ReportRows = {r1}, ReportRowGroups = {A}, and ReportRowsByGroup =
            // {A: {r1}, B: {}}. ToDictionary throws if two included reports share a ReportType.
            var includedReports = reportViewModels.ToDictionary(x => x.ReportType, y =>
                y.SubReports.Where(x => x.IsIncluded).ToDictionary(x => x.SubReportType,
                    z => new SubReportConfiguration
                    {
                        Arterials = z.Arterials.Where(x => x.IsIncluded).Select(x => x.Name).ToList(),
                        ReportRows = z.ReportRowGroups
                            .SelectMany(x => x.ReportRows)
                            .SelectMany(rowColumn => rowColumn)
                            .Where(row => row.IsIncluded)
                            .Select(row => row.ReportRowType).ToHashSet(),
                        ReportRowGroups = z.ReportRowGroups
                            .Where(x => x.ReportRows
                                .Any(rowColumn => rowColumn
                                    .Any(row => row.IsIncluded))).Select(x => x.ReportRowGroupType).ToHashSet(),
                        ReportRowsByGroup = z.ReportRowGroups.ToDictionary(x => x.ReportRowGroupType,
                            rowGroup => rowGroup.ReportRows.SelectMany(rowColumn => rowColumn)
                                .Where(row => row.IsIncluded).Select(row => row.ReportRowType).ToHashSet())
                    }));

            var advancedArterialReport = subReportViewModels.FirstOrDefault(x =>
                x.SubReportType == SubReportType.AdvancedArterial);
            // The null-forgiving operator expects every AdvancedArterial sub-report to carry its
            // selection view model.
            if (advancedArterialReport != null)
            {
                var includedArterials = advancedArterialReport.AdvancedArterialSelectionViewModel!.IncludedArterials
                    .Where(x => x.IsIncluded);

                // The arterial names chosen in the advanced selection are appended to the
                // Arterials list already filled from z.Arterials. The entry is looked up under
                // ShortReportAD, so that report and this sub-report must both be included.
                includedReports[ReportType.ShortReportAD][advancedArterialReport.SubReportType].Arterials.AddRange(includedArterials.Select(x => x.Name));
                // Maps each included arterial name to its included cross street names; a repeated
                // arterial name would make ToDictionary throw.
                includedReports[ReportType.ShortReportAD][advancedArterialReport.SubReportType].ArterialsCrossStreets = includedArterials
                    .ToDictionary(x => x.Name, y => y.IncludedCrossStreets.Where(x => x.IsIncluded).Select(x => x.Name).ToHashSet());
            }

            _reportConfiguration.IncludedReports = includedReports;

            _reportConfiguration.ScopeType = ReportScopeViewModel.SelectedScope.ReportScopeType;
            // ApproachId is 0 in all three cases. Network uses any zone and adds no nodes,
            // Subnetwork adds the included nodes plus the selected zones joined by the separator,
            // and Intersections adds the included nodes with any zone. Other scope types set only
            // ScopeType.
            switch (ReportScopeViewModel.SelectedScope.ReportScopeType)
            {
                case ReportScopeType.Network:
                    _reportConfiguration.ApproachId = 0;
                    _reportConfiguration.Zone = CommonConstants.AnyZone;
                    break;
                case ReportScopeType.Subnetwork:
                    _reportConfiguration.ApproachId = 0;
                    _reportConfiguration.NodesInScope.AddRange(ReportScopeViewModel.Nodes.Where(x => x.IsIncluded)
                        .Select(x => x.Node.mNodeId));
                    _reportConfiguration.Zone = string.Join(CommonConstants.ZoneSeparator, ReportScopeViewModel.SelectedZones);
                    break;
                case ReportScopeType.Intersections:
                    _reportConfiguration.ApproachId = 0;
                    _reportConfiguration.NodesInScope.AddRange(ReportScopeViewModel.Nodes.Where(x => x.IsIncluded)
                        .Select(x => x.Node.mNodeId));
                    _reportConfiguration.Zone = CommonConstants.AnyZone;
                    break;
            }

            _reportConfiguration.SkipUnrelatedRows = ReportSettingsViewModel.SkipUnrelatedRows;

            var combinedSynchroReports =
                ReportTypeSelectionViewModel.ReportGroups.SelectMany(x => x.Reports).FirstOrDefault(x =>
                    x.ReportType == ReportType.NetworkList);
            // The combined-report flag is copied only when a NetworkList report exists and is
            // included.
            if (combinedSynchroReports is { IsIncluded: true })
            {
                _reportConfiguration.ShowCombinedSynchroReports = combinedSynchroReports.IsCombinedReport;
            }

            // Every generate or print saves the freshly built settings before returning the
            // configuration.
            _reportConfiguration.SaveAllSettingsToSimFile();
            return _reportConfiguration;
        }

        /// <summary>
        /// All four flags are reset before the chosen one is set, and all four notifications are
        /// raised so every bound tab control refreshes.
        /// </summary>
        private void SelectTab(ref bool tabField)
        {
            _isReportTabSelected = false;
            _isSettingsTabSelected = false;
            _isScopeTabSelected = false;
            _isReportTemplatesTabSelected = false;
            tabField = true;
            OnPropertyChanged(nameof(IsReportTabSelected));
            OnPropertyChanged(nameof(IsSettingsTabSelected));
            OnPropertyChanged(nameof(IsScopeTabSelected));
            OnPropertyChanged(nameof(IsReportTemplatesTabSelected));
        }

        private void PrintSetup()
        {
            try
            {
                // The report is built and run only when the print setup dialog returns true and
                // the printer validates. The configuration is therefore saved only on that path.
                if (PrintHelper.PrintSetup(SynMainFrmModel.frmSynchroMain) && PrintHelper.Printer.ValidatePrinter())
                {
                    var reportWriter = new SynReportWriter(GetReportConfiguration(),
                        (SynNetwork)SynchroDesktopSession.ProjectModel.CurrentProject.GetNetworkById(ReportScopeViewModel.SelectedScenario.ScenarioId));
                    reportWriter.DoRunReport(string.Empty, null);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one while building the configuration, is logged with its
                // stack trace and shown to the user instead of propagating.
                _log.Error($"ReportSetupViewModel.PrintSetup(): {ex.Message}" + Environment.NewLine + ex.StackTrace);
                MessageBox.Show($"Report Print Error: {ex.Message}", "Report Error", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }
    }
}
