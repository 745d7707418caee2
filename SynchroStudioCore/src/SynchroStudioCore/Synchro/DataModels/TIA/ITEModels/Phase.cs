/*
 * Named group of development models with a Guid assigned at construction; the id, name and
 * collection are serialized through private fields and cannot be replaced from outside.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.DataModels.TIA.ITEModels
{
    [DataContract(Namespace = "")]
    public class Phase
    {
        /// <summary>
        /// Each call creates a new id, so two phases with the same name stay distinct.
        /// </summary>
        public Phase(string name)
        {
            PhaseId = Guid.NewGuid();
            PhaseName = name;
        }
        [DataMember(Name = "PhaseId")]
        private Guid _phaseId;

        [DataMember(Name = "PhaseName")]
        private string _phaseName;

        /// <summary>
        /// Callers change membership through the LandUses getter; the collection instance itself is
        /// not replaced from outside.
        /// </summary>
        [DataMember(Name = "LandUses")]
        private ObservableCollection<DevelopmentModel> _landUses = new ObservableCollection<DevelopmentModel>();

        public ObservableCollection<DevelopmentModel> LandUses
        {
            get { return _landUses; }
        }

        public Guid PhaseId
        {
            get { return _phaseId; }
            private set { _phaseId = value; }
        }

        public string PhaseName
        {
            get { return _phaseName; }
            private set { _phaseName = value; }
        }
    }
}
