/*
 * Tree node holding a name and child details, exposed through a list whose contents callers may
 * change but not replace.
 */
using System.Collections.Generic;

namespace SynchroStudioCore.Synchro.DataModels.TIA.ITEModels
{
    public class LandUseDetail
    {
        public IList<LandUseDetail> LandUseDetails
        {
            get { return _details; }
        }

        private readonly List<LandUseDetail> _details = new List<LandUseDetail>();

        public string Name { get; set; }
    }
}
