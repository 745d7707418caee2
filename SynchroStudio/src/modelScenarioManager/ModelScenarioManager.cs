using System;

namespace modelScenarioManager
{
    public struct TScenarioMeta
    {
        public String Name;
        public String Description;
        public DateTime DataDateTime;
        public String Alternative;
        public String TimingPlan;
        public String Analyst;
    }
    /// <summary>
    /// Options combine as bits; for example, sdoTimings | sdoVolumes = 3 selects timings and
    /// volumes. Zero selects no data category.
    /// </summary>
    [Flags]
    public enum TCopyScenarioDataOption
    {
        /// <summary>
        ///  Signal Timings
        /// </summary>
        sdoTimings = 1,
        /// <summary>
        /// Volumes
        /// </summary>
        sdoVolumes = 2,
        /// <summary>
        /// Node, Lane, and Link Settings
        /// </summary>
        sdoNetSettings = 4,
        /// <summary>
        /// Geometry 
        /// </summary>
        sdoGeometry = 8
    }
}
