using System;
using System.Runtime.Serialization;

namespace SynchroStudio.viewModels.TIA.DataModels
{
    /// <summary>
    /// Landuse is one of the main object in applicaton, indicating landuseid(like 120,221), unique landid(guid), name
    /// </summary>
    [DataContract(Namespace = "")]
    public class LandUse
    {
        /// <summary>
        /// Id and name are saved from their backing fields under these element names; their setters
        /// are private.
        /// </summary>
        [DataMember(Name = "LandId")]
        private Guid _landId;

        [DataMember(Name = "LandUseName")]
        private string _landUseName;

        /// <summary>
        /// Private, so other code must create a land use through the constructor below.
        /// </summary>
        private LandUse()
        {
        }

        /// <summary>
        /// Outside loading, this is the only place LandId and LandUseName are set, so they stay
        /// fixed after creation. The other values remain writable.
        /// </summary>
        public LandUse(Guid landId, string landUseId, string name, int count, string description)
        {
            this.LandUseId = landUseId;
            this.LandId = landId;
            this.LandUseName = name;
            this.Count = count;
            this.Description = description;
        }

        /// <summary>
        /// landuseid of type string like 110, 210, #210...
        /// </summary>
        [DataMember]
        public string LandUseId { get; set; }

        /// <summary>
        /// count of land use
        /// </summary>
        [DataMember]
        public int Count { get; set; }

        /// <summary>
        /// Description of type string, which is entered by user in landuse window or landusewindows modification window
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// unique guid of land use
        /// </summary>
        public Guid LandId
        {
            get
            {
                return this._landId;
            }

            private set
            {
                this._landId = value;
            }
        }

        /// <summary>
        /// name of land use of type string , which is entered by user in landuse window or landusewindows modification window
        /// </summary>
        public string LandUseName
        {
            get
            {
                return _landUseName;
            }

            private set
            {
                this._landUseName = value;
            }
        }
    }
}
