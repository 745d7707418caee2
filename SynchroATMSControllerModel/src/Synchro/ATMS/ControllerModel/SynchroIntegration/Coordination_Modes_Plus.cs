/*
 * Data contract pairing the always-written integer $Parm key with an optional LOOKUP_135
 * ForceOffMode, which is left out while null.
 */
using System.Runtime.Serialization;
using Synchro.ATMS.ControllerModel.Enum;

namespace Synchro.ATMS.ControllerModel.SynchroIntegration
{
    [DataContract(Name = "Coordination_Modes_Plus")]
    public class Coordination_Modes_Plus
    {
        [DataMember(Name = "$Parm", EmitDefaultValue = true)]
        public int PARM { get; set; }
        [DataMember(Name = "ForceOffMode", EmitDefaultValue = false)]
        public LOOKUP_135? ForceOffMode { get; set; }
    }
}
