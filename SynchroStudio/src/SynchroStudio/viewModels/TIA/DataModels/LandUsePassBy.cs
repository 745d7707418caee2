using Synchro.TripGenerationData.Models;
using System;
using System.Runtime.Serialization;

namespace SynchroStudio.viewModels.TIA.DataModels
{
    /// <summary>
    /// LandUsePassby is one of the main model object in applicaton, which has various properties, for single landUse type
    /// </summary>
    [DataContract(Namespace = "")]
    public class LandUsePassBy
    {
        /// <summary>
        /// The id is stored through this private field under the name "PassById", because the
        /// PassById property has a private setter and is not a data member.
        /// </summary>
        [DataMember(Name = "PassById")]
        private Guid _passById;

        //Parameterless .ctor is kept for Serilization purposes, every model should have a parameterless .ctor for this purpose
        private LandUsePassBy()
        {
        }

        /// <summary>
        /// .ctor overidden, DevelopmentModel type is back reference whose Passbyrates property property we used
        /// to initialize the passby rates for all three possible chooses of aiarates, aiiarates and custom rates
        /// </summary>
        /// <param name="parent"></param>
        public LandUsePassBy(DevelopmentModel parent)
        {
            this.Parent = parent;
            // Every new instance gets its own id; Clone also assigns a fresh one.
            PassById = Guid.NewGuid();
        }

        /// <summary>
        /// back reference to development model object 
        /// </summary>
        public DevelopmentModel Parent { get; private set; }

        /// <summary>
        /// unique guid of passbyrates 
        /// </summary>
        public Guid PassById
        {
            get { return _passById; }
            private set { _passById = value; }
        }

        /// <summary>
        /// If true, indicates the passbyrates are custom rates, in this condition data in PassActivity window will be readonly
        /// </summary>
        [DataMember]
        public bool IsCustom { get; set; }

        /// <summary>
        /// indicates whether current passby is included
        /// </summary>
        [DataMember]
        public bool IsIncluded { get; set; }

        /// <summary>
        /// Timeperiod object of type TimePeriod
        /// </summary>
        [DataMember]
        public TimePeriod TimePeriod { get; set; }

        /// <summary>
        /// passbyrate of type double
        /// </summary>
        [DataMember]
        public double PassBy { get; set; }

        /// <summary>
        /// count of studies for respective landuse
        /// </summary>
        [DataMember]
        public int Studies { get; set; }

        /// <summary>
        /// cloning the passby for to pass modified rates to copied land use
        /// </summary>
        /// <param name="newParent"></param>
        /// <returns></returns>
        public LandUsePassBy Clone(DevelopmentModel newParent)
        {
            // MemberwiseClone is a shallow copy, so the clone shares the same TimePeriod instance
            // with this object.
            LandUsePassBy clonePassBy = (LandUsePassBy)this.MemberwiseClone();
            // A new id keeps the clone distinct from its source; the parent is then pointed at the
            // copied land use.
            clonePassBy.PassById = Guid.NewGuid();
            clonePassBy.Parent = newParent;
            return clonePassBy;
        }

        /// <summary>
        /// used to set landusepassby object to development model object, while after desearilization
        /// </summary>
        /// <param name="newParent"></param>
        /// <returns></returns>
        public bool SetParentIfNull(DevelopmentModel newParent)
        {
            // Parent is not a data member, so it is null after deserialization; an existing parent
            // is never replaced and the call returns false.
            if (Parent != null) return false;

            Parent = newParent;
            return true;
        }
    }
}
