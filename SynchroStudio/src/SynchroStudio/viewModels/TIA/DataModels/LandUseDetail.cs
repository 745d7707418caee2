using System.Collections.Generic;

namespace SynchroStudio.viewModels.TIA.DataModels
{
    /// <summary>
    /// The child list is created once and never replaced. Callers add sub-details through
    /// LandUseDetails, which stays empty for a single land use.
    /// </summary>
    public class LandUseDetail
    {
        /// <summary>
        /// Collection of all sub land uses of current land use, i.e if current landuse is  single landuse then 
        /// it returns empty list, or if landuse type of multiple then it returns all sub landuses
        /// </summary>
        public IList<LandUseDetail> LandUseDetails
        {
            get { return _details; }
        }

        /// <summary>
        /// primary key of name of landuse
        /// </summary>
        public string Name { get; set; }

        private readonly List<LandUseDetail> _details = new List<LandUseDetail>();
    }
}
