/*
 * Builds one ReportGroupsViewModel for each key in SynchroReportsMapping.ReportGroups and tracks a
 * single selected report. SelectReportCommand clears the previous report's IsSelected flag and
 * sets it on the new one. In the designer, the first report of the first group starts out selected
 * so the view has something to show.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SynchroStudio.Commands;
using SynchroStudioCore.Models.Reports;

namespace SynchroStudio.Synchro.ViewModels.Reports
{
    public class ReportTypeSelectionViewModel : ViewModelBase
    {
        private IncludedReportViewModel? _selectedReport;
        public ObservableCollection<ReportGroupsViewModel> ReportGroups { get; } = new();
        public IncludedReportViewModel? SelectedReport
        {
            get => _selectedReport;
            // The setter is private, so selection changes only go through SelectReport or the
            // constructor.
            private set
            {
                _selectedReport = value;
                OnPropertyChanged(nameof(SelectedReport));
            }
        }
        public RelayCommand SelectReportCommand { get; }

        public ReportTypeSelectionViewModel()
        {
            SelectReportCommand = new RelayCommand(SelectReport);
            foreach (var reportGroup in SynchroReportsMapping.ReportGroups.Keys)
            {
                ReportGroups.Add(new ReportGroupsViewModel(reportGroup));
            }

            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                ReportGroups.First().Reports.First().IsSelected = true;
                SelectedReport = ReportGroups.First().Reports.First();
            }
        }

        /// <summary>
        /// Any parameter that is not an IncludedReportViewModel is ignored. Clearing the old flag
        /// first keeps at most one report marked selected.
        /// </summary>
        public void SelectReport(object parameter)
        {
            if (parameter is IncludedReportViewModel report)
            {
                if (SelectedReport != null)
                {
                    SelectedReport.IsSelected = false;
                }
                SelectedReport = report;
                report.IsSelected = true;
            }
        }
    }
}
