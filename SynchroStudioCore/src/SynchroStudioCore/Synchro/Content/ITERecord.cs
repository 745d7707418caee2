/*
 * Serializable record tying a development id, stored under the name DevID, to its alternatives and
 * to the current selections.
 */
using System.Runtime.Serialization;
using SynchroStudioCore.Synchro.DataModels.TIA.ITEModels;
using SynchroStudioCore.Common.SupportClasses;
using System.Collections.ObjectModel;

namespace SynchroStudioCore.Synchro.Content
{
    [DataContract(Namespace = "")]
    public class ITERecord
    {
        [DataMember(Name = "DevID")]
        public long DevelopmentId { get; set; }

        [DataMember]
        public ObservableCollection<Alternative> Alternatives { get; set; } =
            new ObservableCollection<Alternative>();

        /// <summary>
        /// A struct, so it is never null; when unset, all three selections are null.
        /// </summary>
        [DataMember]
        public SelectedConfigurationModel ITESelections { get; set; }
    }
}
