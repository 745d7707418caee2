/*
 * Data contract holding the always-written $Link key and a separate optional Link value; the two
 * names differ only by the dollar sign.
 */
using System.Runtime.Serialization;

namespace Synchro.ATMS.ControllerModel.SynchroIntegration
{
    [DataContract(Name = "Day_Plan_Link")]
    public class Day_Plan_Link
    {
        [DataMember(Name = "$Link", EmitDefaultValue = true)]
        public int LINK { get; set; }
        [DataMember(Name = "Link", EmitDefaultValue = false)]
        public int? Link { get; set; }
    }
}
