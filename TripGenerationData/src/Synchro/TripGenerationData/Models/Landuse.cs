using System.Collections.Generic;

namespace Synchro.TripGenerationData.Models
{
    /// <summary>
    /// A land use with the studies the service holds for it (one per sub-category, setting, period, trip type and
    /// independent variable).
    /// </summary>
    public class Landuse
    {
        public string LandUseId { get; set; }
        public string LandUseName { get; set; }
        public string GroupId { get; set; }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public List<Study> Studies { get; set; } = new List<Study>();
    }
}
