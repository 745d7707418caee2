/*
 * Holds a controller timing plan as a set of optional tables for DataContract serialization. Each
 * table is a dictionary from sub-table name to an array of that table's records. A table left null
 * is left out of the serialized plan.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Synchro.ATMS.ControllerModel.SynchroIntegration
{
    /// <summary>
    /// The controller timing plan exchanged with the ATMS: one entry per controller table, each table held
    /// as numbered sub-tables ("TABLE1", "TABLE2", ...) of records.
    /// </summary>
    [DataContract(Name = "TimingPlan")]
    public class TimingPlan
    {
        /// <summary>
        /// Every table member has EmitDefaultValue false, so a null dictionary is not written at
        /// all. On reading, a table absent from the input stays null, so readers must check a table
        /// before indexing it by sub-table name.
        /// </summary>
        [DataMember(Name = "Actions", EmitDefaultValue = false)]
        public Dictionary<string, Actions[]> Actions { get; set; }
        [DataMember(Name = "Adv_Schedule", EmitDefaultValue = false)]
        public Dictionary<string, Adv_Schedule[]> Adv_Schedule { get; set; }
        [DataMember(Name = "Coordination_Modes_Plus", EmitDefaultValue = false)]
        public Dictionary<string, Coordination_Modes_Plus[]> Coordination_Modes_Plus { get; set; }
        [DataMember(Name = "Day_Plan", EmitDefaultValue = false)]
        public Dictionary<string, Day_Plan[]> Day_Plan { get; set; }
        [DataMember(Name = "Day_Plan_Link", EmitDefaultValue = false)]
        public Dictionary<string, Day_Plan_Link[]> Day_Plan_Link { get; set; }
        [DataMember(Name = "Overlap_Programming", EmitDefaultValue = false)]
        public Dictionary<string, Overlap_Programming[]> Overlap_Programming { get; set; }
        [DataMember(Name = "Pattern_Tran_CoorPhs", EmitDefaultValue = false)]
        public Dictionary<string, Pattern_Tran_CoorPhs[]> Pattern_Tran_CoorPhs { get; set; }
        [DataMember(Name = "Patternplus", EmitDefaultValue = false)]
        public Dictionary<string, Patternplus[]> Patternplus { get; set; }
        [DataMember(Name = "Patterns", EmitDefaultValue = false)]
        public Dictionary<string, Patterns[]> Patterns { get; set; }
        [DataMember(Name = "Phase_Options_Alt", EmitDefaultValue = false)]
        public Dictionary<string, Phase_Options_Alt[]> Phase_Options_Alt { get; set; }
        [DataMember(Name = "Phase_Times_Alt", EmitDefaultValue = false)]
        public Dictionary<string, Phase_Times_Alt[]> Phase_Times_Alt { get; set; }
        [DataMember(Name = "Phase_Times_and_Options", EmitDefaultValue = false)]
        public Dictionary<string, Phase_Times_and_Options[]> Phase_Times_and_Options { get; set; }
        [DataMember(Name = "Ring_Sequences", EmitDefaultValue = false)]
        public Dictionary<string, Ring_Sequences[]> Ring_Sequences { get; set; }
        /// <summary>
        /// Each record here is one phase of a split program. Its Mode holds a LOOKUP_136 code, for
        /// example 7 for omit, and Coord_Phase is Yes for the coordinated phase.
        /// </summary>
        [DataMember(Name = "Splits_Expanded", EmitDefaultValue = false)]
        public Dictionary<string, Splits_Expanded[]> Splits_Expanded { get; set; }
        [DataMember(Name = "Unit_Parms", EmitDefaultValue = false)]
        public Dictionary<string, Unit_Parms[]> Unit_Parms { get; set; }
    }
}
