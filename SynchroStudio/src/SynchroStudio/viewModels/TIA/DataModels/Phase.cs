using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace SynchroStudio.viewModels.TIA.DataModels
{
    /// <summary>
    /// Represents phase for existing land uses in Trip window, new phase landuses cannot be added to existing phases
    /// </summary>
    [DataContract(Namespace = "")]
    public class Phase
    {
        [DataMember(Name = "PhaseId")]
        private Guid _phaseId;

        [DataMember(Name = "PhaseName")]
        private string _phaseName;

        /// <summary>
        /// Land uses are saved inside their phase. A DevelopmentModel's Phase property is not a
        /// data member, so the back link is not restored on load.
        /// </summary>
        [DataMember(Name = "LandUses")]
        private ObservableCollection<DevelopmentModel> _landUses = new ObservableCollection<DevelopmentModel>();

        /// <summary>
        /// .ctor overidden, takes phase name and initialises phase id with guid
        /// </summary>
        /// <param name="name"></param>
        public Phase(string name)
        {
            // A new phase always gets a fresh id. A loaded phase keeps its saved id, since
            // deserialization does not run this constructor.
            PhaseId = Guid.NewGuid();
            PhaseName = name;
        }

        /// <summary>
        /// observablecollection of landuses
        /// </summary>
        public ObservableCollection<DevelopmentModel> LandUses
        {
            get
            {
                return _landUses;
            }
        }

        /// <summary>
        /// unique guid of phase
        /// </summary>
        public Guid PhaseId
        {
            get { return _phaseId; }
            private set { _phaseId = value; }
        }

        /// <summary>
        /// name of phase
        /// </summary>
        public string PhaseName
        {
            get { return _phaseName; }
            private set { _phaseName = value; }
        }
    }
}
