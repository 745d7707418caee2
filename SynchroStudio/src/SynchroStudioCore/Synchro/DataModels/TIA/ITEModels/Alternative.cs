/*
 * Represents a named alternative that owns an ordered collection of phases and has a Guid id
 * generated when it is constructed. DataContractSerializer reads and writes its fields. After
 * deserialization, it links each land use back to its alternative and phase.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.DataModels.TIA.ITEModels
{
    [DataContract(Namespace = "")]
    public class Alternative : ObservableModel
    {
        [DataMember(Name = "AlternativeId")]
        private Guid _alternativeId;
        [DataMember(Name = "AlternativeName")]
        private string _alternativeName;
        [DataMember(Name = "Phases")]
        private ObservableCollection<Phase> _phases = new ObservableCollection<Phase>();

        public Alternative(string alternativeName)
        {
            AlternativeId = Guid.NewGuid();
            AlternativeName = alternativeName;
        }

        public Guid AlternativeId
        {
            get
            {
                return _alternativeId;
            }
            private set { _alternativeId = value; }
        }

        public string AlternativeName
        {
            get
            {
                return _alternativeName;
            }
            private set { _alternativeName = value; }
        }

        public ObservableCollection<Phase> Phases
        {
            get { return _phases; }
        }

        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            foreach (var phase in Phases)
            {
                foreach (var landUse in phase.LandUses)
                {
                    landUse.Alternative = this;
                    landUse.Phase = phase;
                }
            }
        }
    }
}
