/*
 * Holds what one sub-report includes: sets of row groups and row types, the row types chosen under
 * each group, a list of arterials, and cross streets keyed by arterial name. Every collection
 * starts empty, so a new instance can be enumerated without null checks.
 */
using SynchroStudioCore.Models.Reports.Enums;
using System.Collections.Generic;

namespace SynchroStudio.Synchro.Models.Reports
{
    public class SubReportConfiguration
    {
        public HashSet<ReportRowGroupType> ReportRowGroups { get; set; } = new HashSet<ReportRowGroupType>();

        public HashSet<ReportRowType> ReportRows { get; set; } = new HashSet<ReportRowType>();

        public Dictionary<ReportRowGroupType, HashSet<ReportRowType>> ReportRowsByGroup { get; set; } = new Dictionary<ReportRowGroupType, HashSet<ReportRowType>>();

        public List<string> Arterials { get; set; } = new List<string>();

        public IReadOnlyDictionary<string, HashSet<string>> ArterialsCrossStreets { get; set; } = new Dictionary<string, HashSet<string>>();
    }
}
