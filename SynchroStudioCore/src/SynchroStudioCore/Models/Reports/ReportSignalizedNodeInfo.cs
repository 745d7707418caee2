namespace SynchroStudioCore.Models.Reports
{
    /// <summary>
    ///     Report node info for signalized intersections
    /// </summary>
    public class ReportSignalizedNodeInfo : ReportNodeInfo
    {
        /// <summary>
        /// Flag if the node is actuated
        /// </summary>
        public bool IsTimePlanActuated { get; set; }

        /// <summary>
        /// Node cycle length
        /// </summary>
        public short CycleLength { get; set; }

        /// <summary>
        /// Detailed Offset string format optionally showing the reference phase
        /// </summary>
        public string OffsetAndReferencePhase { get; set; }

        /// <summary>
        /// Actuated node cycle length 
        /// </summary> 
        public int ActuatedCycleLength { get; set; }

        /// <summary>
        /// Natural cycle length
        /// </summary>
        public short NaturalCycle { get; set; }

        /// <summary>
        /// Maximum v/c Ratio
        /// </summary>
        public double MaxVCRatio { get; set; }

        /// <summary>
        /// Intersection Signal Delay
        /// </summary>
        public double IntersectionSignalDelay { get; set; }

        /// <summary>
        /// Intersection LOS string
        /// </summary>
        public string IntersectionLOS { get; set; }

        /// <summary>
        /// 90th percentile actuated cycle
        /// </summary>
        public int ActuatedCycle90th { get; set; }

        /// <summary>
        /// 70th percentile actuated cycle
        /// </summary>
        public int ActuatedCycle70th { get; set; }

        /// <summary>
        /// 50th percentile actuated cycle
        /// </summary>
        public int ActuatedCycle50th { get; set; }

        /// <summary>
        /// 30th percentile actuated cycle
        /// </summary>
        public int ActuatedCycle30th { get; set; }

        /// <summary>
        /// 10th percentile actuated cycle
        /// </summary>
        public int ActuatedCycle10th { get; set; }
    }
}
