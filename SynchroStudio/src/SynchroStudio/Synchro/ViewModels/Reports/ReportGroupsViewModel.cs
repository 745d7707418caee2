/*
 * Builds the list of reports in one report group: the constructor looks up the group's report
 * types in SynchroReportsMapping and wraps each one in an IncludedReportViewModel, keeping the
 * mapping's order.
 */
using System.Collections.ObjectModel;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports;

namespace SynchroStudio.Synchro.ViewModels.Reports
{
    public class ReportGroupsViewModel : ViewModelBase
    {
        public ObservableCollection<IncludedReportViewModel> Reports { get; } = new ObservableCollection<IncludedReportViewModel>();

        public ReportGroupsViewModel(ReportGroupType groupType)
        {
            foreach (ReportType type in SynchroReportsMapping.ReportGroups[groupType])
            {
                Reports.Add(new IncludedReportViewModel(type));
            }
        }
    }
}
