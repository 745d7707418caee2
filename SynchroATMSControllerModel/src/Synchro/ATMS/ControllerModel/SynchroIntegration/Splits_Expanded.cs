using System.Runtime.Serialization;
using Synchro.ATMS.ControllerModel.Enum;

namespace Synchro.ATMS.ControllerModel.SynchroIntegration
{
    /// <summary>
    /// One phase of a split program: its split time, its split mode and whether it is a coordinated phase.
    /// </summary>
    [DataContract(Name = "Splits_Expanded")]
    public class Splits_Expanded
    {
        /// <summary>
        /// "$Split_Expanded" is always written, even when 0; the nullable members below are left
        /// out when null, so a missing value stays distinct from 0.
        /// </summary>
        [DataMember(Name = "$Split_Expanded", EmitDefaultValue = true)]
        public int SPLIT_EXPANDED { get; set; }
        [DataMember(Name = "Coord_Phase", EmitDefaultValue = false)]
        public LOOKUP_16? Coord_Phase { get; set; }
        [DataMember(Name = "Mode", EmitDefaultValue = false)]
        public LOOKUP_136? Mode { get; set; }
        [DataMember(Name = "Time", EmitDefaultValue = false)]
        public int? Time { get; set; }
    }
}
