namespace SynchroStudioCore.Models.Reports
{
    /// <summary>
    ///     Report Node base for intersection reports
    /// </summary>
    public class ReportNodeInfo
    {
        /// <summary>
        /// Node control type
        /// </summary>
        public string ControlType { get; set; }

        /// <summary>
        /// Intersection Capacity Utilization
        /// </summary>
        public double IntersectionCapacityUtilization { get; set; }

        /// <summary>
        /// Analysis Period
        /// </summary>
        public int AnalysisPeriod { get; set; }
    }
}
