/*
 * One pass-by rate of a development for one time period, with flags for custom and included rates;
 * copies get new ids and can move to another parent.
 */
using System;
using System.Runtime.Serialization;
using Synchro.TripGenerationData.Models;

namespace SynchroStudioCore.Synchro.DataModels.TIA.ITEModels
{
    [DataContract(Namespace = "")]
    public class LandUsePassBy
    {
        private LandUsePassBy() { }

        public LandUsePassBy(DevelopmentModel parent)
        {
            Parent = parent;
            PassById = Guid.NewGuid();
        }

        /// <summary>
        /// Not a data member, so after deserialization it stays unset until SetParentIfNull
        /// attaches the owner.
        /// </summary>
        public DevelopmentModel Parent { get; private set; }

        [DataMember(Name = "PassById")]
        private Guid _passById;

        public Guid PassById
        {
            get { return _passById; }
            private set { _passById = value; }
        }

        [DataMember]
        public bool IsCustom { get; set; }

        [DataMember]
        public bool IsIncluded { get; set; }

        [DataMember]
        public TimePeriod TimePeriod { get; set; }

        [DataMember]
        public double PassBy { get; set; }

        [DataMember]
        public int Studies { get; set; }

        public LandUsePassBy Clone(DevelopmentModel newParent)
        {
            // Shallow copy: reference members such as TimePeriod stay shared with the original;
            // only the id and parent are replaced.
            LandUsePassBy model = (LandUsePassBy)this.MemberwiseClone();

            model.PassById = Guid.NewGuid();
            model.Parent = newParent;

            return model;
        }

        /// <summary>
        /// Returns true only when Parent was null and is now newParent; an existing parent is kept.
        /// </summary>
        public bool SetParentIfNull(DevelopmentModel newParent)
        {
            if (Parent == null)
            {
                Parent = newParent;
                return true;
            }

            return false;
        }
    }
}
