/*
 * Data-contract record pairing a development id with its alternatives, serialized with an empty
 * XML namespace.
 */
using SynchroStudio.viewModels.TIA.DataModels;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace SynchroStudio.viewModels.TIA.Content
{
    /// <summary>
    /// type to achieve ite data equalent 
    /// </summary>
    [DataContract(Namespace = "")]
    public class ITERecord
    {
        /// <summary>
        /// Stored under the name DevID, so renaming the property leaves the serialized form
        /// unchanged.
        /// </summary>
        [DataMember(Name = "DevID")]
        public long DevelopmentId { get; set; }

        /// <summary>
        /// The empty collection is created only when a record is built in code, because
        /// data-contract deserialization skips constructors and initializers.
        /// </summary>
        [DataMember]
        public ObservableCollection<Alternative> Alternatives { get; set; } = new ObservableCollection<Alternative>();
    }
}
