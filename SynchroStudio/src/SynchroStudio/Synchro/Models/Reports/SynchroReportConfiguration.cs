/*
 * Extends TReportFormat with the report scope, nodes in scope, approach, zone filter, comparison
 * scenarios and a map from each ReportType to its per-SubReportType SubReportConfiguration. Clear
 * runs the base reset and then restores these settings, and SaveAllSettingsToSimFile hands
 * persistence to the base WriteToIni.
 */
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using System.Collections.Generic;

namespace SynchroStudio.Synchro.Models.Reports
{
    public class SynchroReportConfiguration : TReportFormat
    {
        public ReportScopeType ScopeType { get; set; }

        public HashSet<int> NodesInScope { get; } = new HashSet<int>();

        public int ApproachId { get; set; }

        public string Zone { get; set; } = "%any%";

        public bool ShowCombinedSynchroReports { get; set; } = true;

        public IReadOnlyList<System.Guid> ComparisonReportScenarios { get; set; } = new List<System.Guid>();

        public IReadOnlyDictionary<ReportType, Dictionary<SubReportType, SubReportConfiguration>> IncludedReports { get; set; } = new Dictionary<ReportType, Dictionary<SubReportType, SubReportConfiguration>>();

        public SynchroReportConfiguration()
        {
        }
        
        public SynchroReportConfiguration(BaseClass network, string iniSection) : base(network, iniSection)
        {

        }

        /// <summary>
        /// Base state is cleared first so these assignments take effect last; ScopeType becomes
        /// LinkToZoneToNetwork here, while a freshly constructed instance holds the enum's default
        /// value, and SkipUnrelatedRows is an inherited member.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            ScopeType = ReportScopeType.LinkToZoneToNetwork;
            NodesInScope.Clear();
            ApproachId = 0;
            Zone = "%any%";
            SkipUnrelatedRows = true;
            ShowCombinedSynchroReports = true;
            // ComparisonReportScenarios and IncludedReports are typed as read-only interfaces, so
            // they get new empty instances instead of being cleared in place; NodesInScope has no
            // setter and is cleared instead.
            ComparisonReportScenarios = new List<System.Guid>();

            IncludedReports = new Dictionary<ReportType, Dictionary<SubReportType, SubReportConfiguration>>();
        }

        public void SaveAllSettingsToSimFile()
        {
            base.WriteToIni();
        }
    }
}
