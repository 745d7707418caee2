using System.Runtime.Serialization;

namespace Synchro.ATMS.ControllerModel.SynchroIntegration
{
    /// <summary>
    /// Controller unit parameters; the ring sequence that runs free (without a coordination pattern).
    /// </summary>
    [DataContract(Name = "Unit_Parms")]
    public class Unit_Parms
    {
        /// <summary>
        /// "$Parm" is always written, even when 0; Free_Ring_Sequence is left out when null.
        /// </summary>
        [DataMember(Name = "$Parm", EmitDefaultValue = true)]
        public int PARM { get; set; }
        [DataMember(Name = "Free_Ring_Sequence", EmitDefaultValue = false)]
        public int? Free_Ring_Sequence { get; set; }
    }
}
