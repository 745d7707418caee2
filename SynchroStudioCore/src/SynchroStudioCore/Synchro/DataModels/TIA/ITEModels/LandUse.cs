/*
 * Serializable description of a land use: a Guid, a code, a name, a count and a description, with
 * the Guid and name fixed once built.
 */
using System;
using System.Runtime.Serialization;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using Synchro.TripGenerationData.Models;

namespace SynchroStudioCore.Synchro.DataModels.TIA.ITEModels
{
    [DataContract(Namespace = "")]
    public class LandUse
    {
        /// <summary>
        /// The only public way to create one; LandId and LandUseName can otherwise be set only by
        /// deserialization.
        /// </summary>
        public LandUse(Guid landId, string landUseId, string name, int count, string description)
        {
            LandUseId = landUseId;
            LandId = landId;
            LandUseName = name;
            Count = count;
            Description = description;
        }

        /// <summary>
        /// Serialized through private fields under the property names, since those properties have
        /// private setters.
        /// </summary>
        [DataMember(Name = "LandId")]
        private Guid _landId;

        [DataMember(Name = "LandUseName")]
        private string _landUseName;

        private LandUse()
        { }

        [DataMember]
        public string LandUseId { get; set; }

        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public string Description { get; set; }

        public Guid LandId
        {
            get { return _landId; }
            private set { _landId = value; }
        }

        public string LandUseName
        {
            get { return _landUseName; }
            private set { _landUseName = value; }
        }
    }
}
