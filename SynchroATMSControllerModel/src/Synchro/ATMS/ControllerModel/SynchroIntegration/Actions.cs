/*
 * Data contract for one entry keyed by $Action, whose optional Pattern number is written only when
 * set.
 */
using System.Runtime.Serialization;

namespace Synchro.ATMS.ControllerModel.SynchroIntegration
{
    [DataContract(Name = "Actions")]
    public class Actions
    {
        [DataMember(Name = "$Action", EmitDefaultValue = true)]
        public int ACTION { get; set; }
        [DataMember(Name = "Pattern", EmitDefaultValue = false)]
        public int? Pattern { get; set; }
    }
}
