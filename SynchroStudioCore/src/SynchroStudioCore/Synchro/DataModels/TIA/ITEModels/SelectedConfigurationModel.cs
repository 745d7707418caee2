/*
 * Value type holding the selected alternative and phase ids, null when none, and the selected time
 * period id as a string.
 */
using System;
using System.Runtime.Serialization;

namespace SynchroStudioCore.Synchro.DataModels.TIA.ITEModels
{
    [DataContract(Namespace = "")]
    public struct SelectedConfigurationModel
    {
        [DataMember]
        public Guid? SelectedAlternativeId { get; set; }

        [DataMember]
        public Guid? SelectedPhaseId { get; set; }

        [DataMember]
        public string SelectedTimePeriodId { get; set; }
    }
}
