/*
 * Data contract for one event keyed by the always-written $Event number, with optional Action,
 * Hour and Minute integers each left out while null; no range is enforced on them.
 */
using System.Runtime.Serialization;

namespace Synchro.ATMS.ControllerModel.SynchroIntegration
{
    [DataContract(Name = "Day_Plan")]
    public class Day_Plan
    {
        [DataMember(Name = "$Event", EmitDefaultValue = true)]
        public int EVENT { get; set; }
        [DataMember(Name = "Action", EmitDefaultValue = false)]
        public int? Action { get; set; }
        [DataMember(Name = "Hour", EmitDefaultValue = false)]
        public int? Hour { get; set; }
        [DataMember(Name = "Minute", EmitDefaultValue = false)]
        public int? Minute { get; set; }
    }
}
