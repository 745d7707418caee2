using System.Runtime.Serialization;

namespace Synchro.ATMS.ControllerModel.SynchroIntegration
{
    #region Pattern

    /// <summary>
    /// Wire contract for the per-pattern loop offset table. The Name values in DataContract and
    /// DataMember are what goes on the wire, so C# types and properties can be renamed freely, but
    /// changing any Name string breaks reading of data already written under the old name.
    /// </summary>
    [DataContract(Name = "Patternplus")]
    public class Patternplus
    {
        /// <summary>
        /// Row key. EmitDefaultValue is true so the key is always written, even when it is 0; a row
        /// without its key could not be matched back to a pattern. If input lacks the key, it
        /// deserializes as 0, because DataMember does not require it by default.
        /// </summary>
        [DataMember(Name = "$Pattern", EmitDefaultValue = true)]
        public int PATTERN { get; set; }

        /// <summary>
        /// Each OlpOff_n is its own member, and there is no array. A 33rd loop needs a new property
        /// and a new DataMember name. A null value is left out of the output, but 0 or any other
        /// set value is written. With no Order given, DataContractSerializer writes members in
        /// ordinal name order, so "$Pattern" comes first and OlpOff_10 comes before OlpOff_2.
        /// Declaration order in this file does not set the wire order.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "OlpOff_1")]
        ///<summary>
        ///Loop 1 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_1 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_2")]
        ///<summary>
        ///Loop 2 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_2 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_3")]
        ///<summary>
        ///Loop 3 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_3 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_4")]
        ///<summary>
        ///Loop 4 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_4 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_5")]
        ///<summary>
        ///Loop 5 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_5 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_6")]
        ///<summary>
        ///Loop 6 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_6 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_7")]
        ///<summary>
        ///Loop 7 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_7 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_8")]
        ///<summary>
        ///Loop 8 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_8 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_9")]
        ///<summary>
        ///Loop 9 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_9 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_10")]
        ///<summary>
        ///Loop 10 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_10 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_11")]
        ///<summary>
        ///Loop 11 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_11 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_12")]
        ///<summary>
        ///Loop 12 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_12 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_13")]
        ///<summary>
        ///Loop 13 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_13 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_14")]
        ///<summary>
        ///Loop 14 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_14 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_15")]
        ///<summary>
        ///Loop 15 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_15 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_16")]
        ///<summary>
        ///Loop 16 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_16 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_17")]
        ///<summary>
        ///Loop 17 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_17 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_18")]
        ///<summary>
        ///Loop 18 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_18 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_19")]
        ///<summary>
        ///Loop 19 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_19 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_20")]
        ///<summary>
        ///Loop 20 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_20 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_21")]
        ///<summary>
        ///Loop 21 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_21 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_22")]
        ///<summary>
        ///Loop 22 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_22 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_23")]
        ///<summary>
        ///Loop 23 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_23 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_24")]
        ///<summary>
        ///Loop 24 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_24 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_25")]
        ///<summary>
        ///Loop 25 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_25 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_26")]
        ///<summary>
        ///Loop 26 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_26 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_27")]
        ///<summary>
        ///Loop 27 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_27 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_28")]
        ///<summary>
        ///Loop 28 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_28 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_29")]
        ///<summary>
        ///Loop 29 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_29 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_30")]
        ///<summary>
        ///Loop 30 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_30 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_31")]
        ///<summary>
        ///Loop 31 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_31 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OlpOff_32")]
        ///<summary>
        ///Loop 32 Offset
        ///</summary>
        public Enum.LOOKUP_16? OlpOff_32 { get; set; }
    }

    /// <summary>
    /// Wire contract for the per-pattern timing table, with one row per "$Pattern" value. Nothing
    /// in this class checks for ranges or for duplicate pattern numbers.
    /// </summary>
    [DataContract(Name = "Patterns")]
    public class Patterns
    {
        /// <summary>
        /// Always written, as in Patternplus, so a row with pattern 0 still carries its key.
        /// </summary>
        [DataMember(Name = "$Pattern", EmitDefaultValue = true)]
        public int PATTERN { get; set; }

        /// <summary>
        /// Nullable so that "not set" stays distinct from 0. Null is omitted on write, while Cycle
        /// = 0 is written as a real value, because the default of int? is null and not 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Cycle")]
        ///<summary>
        ///Pattern Cycle Length
        ///</summary>
        public int? Cycle { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Offset")]
        ///<summary>
        ///Pattern Offset
        ///</summary>
        public int? Offset { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Seqnc")]
        ///<summary>
        ///Phase Seqquence for a Pattern
        ///</summary>
        public int? Seqnc { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Split")]
        ///<summary>
        ///Phase Splits for a Pattern
        ///</summary>
        public int? Split { get; set; }

    }

    /// <summary>
    /// Wire contract for the coordinated phase settings of each pattern. It uses the same
    /// "$Pattern" key name as Patterns and Patternplus, but each class is a separate contract, and
    /// no link between their rows is enforced here.
    /// </summary>
    [DataContract(Name = "Pattern_Tran_CoorPhs")]
    public class Pattern_Tran_CoorPhs
    {
        /// <summary>
        /// Always written, so the row key survives even when it is 0.
        /// </summary>
        [DataMember(Name = "$Pattern", EmitDefaultValue = true)]
        public int PATTERN { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Call_Inh")]
        ///<summary>
        ///Concurrent Phase-based Calling Using Pattern Number
        ///</summary>
        public int? Call_Inh { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "DetGrp")]
        ///<summary>
        ///Concurrent Phase-based Calling Using Pattern Number
        ///</summary>
        public int? DetGrp { get; set; }

        /// <summary>
        /// In this contract Max_2 is an Enum.Toggle. In Phase_Times_Alt and
        /// Phase_Times_and_Options, the same wire name is an int. Each class deserializes its own
        /// type, so these properties cannot be merged into a shared base type without changing the
        /// contract.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Max_2")]
        ///<summary>
        ///Max_2 Using Pattern Number
        ///</summary>
        public Enum.Toggle? Max_2 { get; set; }

        /// <summary>
        /// Enum-typed, so a value outside Enum.LOOKUP_140 cannot be set in C#. Null is omitted on
        /// write.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Off_Ref")]
        ///<summary>
        ///Force Off Reference
        ///</summary>
        public Enum.LOOKUP_140? Off_Ref { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "POpt")]
        ///<summary>
        ///Coordinated Phase Options
        ///</summary>
        public int? POpt { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "PTime")]
        ///<summary>
        ///Coordinated Phase Times
        ///</summary>
        public int? PTime { get; set; }
    }

    /// <summary>
    /// Wire contract for the alternate phase option sets. Rows are keyed by "$Alt" and not by phase
    /// or pattern.
    /// </summary>
    [DataContract(Name = "Phase_Options_Alt")]
    public class Phase_Options_Alt
    {
        /// <summary>
        /// Always written, even when it is 0, so each alternate row keeps its key. A missing key
        /// reads as 0.
        /// </summary>
        [DataMember(Name = "$Alt", EmitDefaultValue = true)]
        public int ALT { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Assigned_P")]
        ///<summary>
        ///Assigned Phase Thru Options
        ///</summary>
        public int? Assigned_P { get; set; }

        /// <summary>
        /// Toggle fields use null for "not given". Only a set value is written, whichever toggle
        /// value it holds.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Dual_Entry")]
        ///<summary>
        ///Dual-Entry Phase Pairing
        ///</summary>
        public Enum.Toggle? Dual_Entry { get; set; }

        /// <summary>
        /// Enum.Toggle here, while Phase_Times_Alt uses int for the same "Max_2" name. The option
        /// and the time are kept in separate contracts.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Max_2")]
        ///<summary>
        ///Enable Max_2 Phase Option
        ///</summary>
        public Enum.Toggle? Max_2 { get; set; }

    }

    /// <summary>
    /// Wire contract for the alternate phase time sets, keyed by "$Alt". Its member names match
    /// those in Phase_Times_and_Options, so data can be read into either class by name.
    /// </summary>
    [DataContract(Name = "Phase_Times_Alt")]
    public class Phase_Times_Alt
    {
        /// <summary>
        /// Always written, so row 0 keeps its key.
        /// </summary>
        [DataMember(Name = "$Alt", EmitDefaultValue = true)]
        public int ALT { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Assign_Ph")]
        ///<summary>
        ///Assigned Phase Thru Min Gr
        ///</summary>
        public int? Assign_Ph { get; set; }

        /// <summary>
        /// The clearance and gap fields are float? and the other times are int?. A fractional value
        /// round-trips only in the float fields, and a value given as a fraction for an int member
        /// fails to deserialize.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Gap_Ext")]
        ///<summary>
        ///Passive Gap Extend
        ///</summary>
        public float? Gap_Ext { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Max_1")]
        ///<summary>
        ///Max_1
        ///</summary>
        public int? Max_1 { get; set; }

        /// <summary>
        /// Int here, unlike the Toggle named "Max_2" in Phase_Options_Alt.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Max_2")]
        ///<summary>
        ///Max_2
        ///</summary>
        public int? Max_2 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Min_Grn")]
        ///<summary>
        ///Minimum Green
        ///</summary>
        public int? Min_Grn { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ped_Clr")]
        ///<summary>
        ///Pedestrian Clearance
        ///</summary>
        public int? Ped_Clr { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Red_Clr")]
        ///<summary>
        ///Red Clearance
        ///</summary>
        public float? Red_Clr { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Walk")]
        ///<summary>
        ///Walk
        ///</summary>
        public int? Walk { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Yel_Clr")]
        ///<summary>
        ///Yellow Clearance
        ///</summary>
        public float? Yel_Clr { get; set; }
    }

    /// <summary>
    /// Wire contract for the main per-phase table, keyed by "$Phase". It holds the time fields of
    /// Phase_Times_Alt under the same names and types, plus the concurrency, recall, gap reduction
    /// and ring members.
    /// </summary>
    [DataContract(Name = "Phase_Times_and_Options")]
    public class Phase_Times_and_Options
    {
        /// <summary>
        /// Always written, even for phase 0. A missing key reads as 0.
        /// </summary>
        [DataMember(Name = "$Phase", EmitDefaultValue = true)]
        public int PHASE { get; set; }

        /// <summary>
        /// Concur_1 through Concur_32 are separate nullable members and not a list, so only the
        /// positions that are set appear in the output. Because members are written in ordinal name
        /// order, Concur_10 through Concur_19 come before Concur_2.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Concur_1")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_1 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_2")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_2 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_3")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_3 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_4")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_4 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_5")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_5 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_6")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_6 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_7")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_7 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_8")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_8 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_9")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_9 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_10")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_10 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_11")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_11 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_12")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_12 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_13")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_13 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_14")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_14 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_15")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_15 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_16")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_16 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_17")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_17 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_18")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_18 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_19")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_19 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_20")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_20 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_21")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_21 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_22")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_22 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_23")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_23 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_24")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_24 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_25")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_25 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_26")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_26 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_27")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_27 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_28")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_28 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_29")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_29 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_30")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_30 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_31")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_31 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Concur_32")]
        ///<summary>
        ///Concurrent Phases
        ///</summary>
        public int? Concur_32 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Dual_Entry")]
        ///<summary>
        ///Dual-Entry Phase Pairing
        ///</summary>
        public Enum.Toggle? Dual_Entry { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Enable_P")]
        ///<summary>
        ///Enable Phase
        ///</summary>
        public Enum.Toggle? Enable_P { get; set; }

        /// <summary>
        /// Float, matching Gap_Ext in Phase_Times_Alt, so that both contracts carry fractional
        /// values the same way.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Gap_Ext")]
        ///<summary>
        ///Passive Gap Extend
        ///</summary>
        public float? Gap_Ext { get; set; }

        /// <summary>
        /// Float, while the two Gap_Reduce_Time members below are int. Only the minimum gap keeps a
        /// fractional part.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Gap_Reduce_Min_Gap")]
        ///<summary>
        ///Minimum Gap Reduction
        ///</summary>
        public float? Gap_Reduce_Min_Gap { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Gap_Reduce_Time_B4")]
        ///<summary>
        ///Gap Reduction
        ///</summary>
        public int? Gap_Reduce_Time_B4 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Gap_Reduce_Time_To")]
        ///<summary>
        ///Gap Reduction
        ///</summary>
        public int? Gap_Reduce_Time_To { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Max_1")]
        ///<summary>
        ///Max Green 1
        ///</summary>
        public int? Max_1 { get; set; }

        /// <summary>
        /// Int, the same type as Max_2 in Phase_Times_Alt, so the alternate and main time tables
        /// stay alike for this member.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Max_2")]
        ///<summary>
        ///Max Green 2
        ///</summary>
        public int? Max_2 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Max_Recall")]
        ///<summary>
        ///Maximum Recall
        ///</summary>
        public Enum.Toggle? Max_Recall { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Min_Grn")]
        ///<summary>
        ///Minimum Green
        ///</summary>
        public int? Min_Grn { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Min_Recall")]
        ///<summary>
        ///Minimum Recall
        ///</summary>
        public Enum.Toggle? Min_Recall { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ped_Clr")]
        ///<summary>
        ///Pedestrian Clearance
        ///</summary>
        public int? Ped_Clr { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ped_Recall")]
        ///<summary>
        ///Ped Recall
        ///</summary>
        public Enum.Toggle? Ped_Recall { get; set; }

        /// <summary>
        /// Float, like Yel_Clr and Red_Clr in Phase_Times_Alt. Changing the type here alone would
        /// make the two time contracts differ.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Red_Clr")]
        ///<summary>
        ///Red Clearance
        ///</summary>
        public float? Red_Clr { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring")]
        ///<summary>
        ///Ring
        ///</summary>
        public int? Ring { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Walk")]
        ///<summary>
        ///Walk
        ///</summary>
        public int? Walk { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Yel_Clr")]
        ///<summary>
        ///Yellow Clearance
        ///</summary>
        public float? Yel_Clr { get; set; }

    }

    /// <summary>
    /// Wire contract for ring sequences, keyed by "$Ring". Each Ring_Pn holds the entry for
    /// sequence position n. Nothing here prevents a value from repeating across positions, and
    /// nothing forces unused positions to be null.
    /// </summary>
    [DataContract(Name = "Ring_Sequences")]
    public class Ring_Sequences
    {
        /// <summary>
        /// Always written, even when it is 0, so every ring row keeps its key.
        /// </summary>
        [DataMember(Name = "$Ring", EmitDefaultValue = true)]
        public int RING { get; set; }

        /// <summary>
        /// Positions are read and written by name and not by declaration order. In ordinal order,
        /// Ring_P10 is written before Ring_P2, so any reader of the output should match positions
        /// by name.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Ring_P1")]
        ///<summary>
        ///Sequence Position 1
        ///</summary>
        public int? Ring_P1 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P2")]
        ///<summary>
        ///Sequence Position 2
        ///</summary>
        public int? Ring_P2 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P3")]
        ///<summary>
        ///Sequence Position 3
        ///</summary>
        public int? Ring_P3 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P4")]
        ///<summary>
        ///Sequence Position 4
        ///</summary>
        public int? Ring_P4 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P5")]
        ///<summary>
        ///Sequence Position 5
        ///</summary>
        public int? Ring_P5 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P6")]
        ///<summary>
        ///Sequence Position 6
        ///</summary>
        public int? Ring_P6 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P7")]
        ///<summary>
        ///Sequence Position 7
        ///</summary>
        public int? Ring_P7 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P8")]
        ///<summary>
        ///Sequence Position 8
        ///</summary>
        public int? Ring_P8 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P9")]
        ///<summary>
        ///Sequence Position 9
        ///</summary>
        public int? Ring_P9 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P10")]
        ///<summary>
        ///Sequence Position 10
        ///</summary>
        public int? Ring_P10 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P11")]
        ///<summary>
        ///Sequence Position 11
        ///</summary>
        public int? Ring_P11 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P12")]
        ///<summary>
        ///Sequence Position 12
        ///</summary>
        public int? Ring_P12 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P13")]
        ///<summary>
        ///Sequence Position 13
        ///</summary>
        public int? Ring_P13 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P14")]
        ///<summary>
        ///Sequence Position 14
        ///</summary>
        public int? Ring_P14 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P15")]
        ///<summary>
        ///Sequence Position 15
        ///</summary>
        public int? Ring_P15 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P16")]
        ///<summary>
        ///Sequence Position 16
        ///</summary>
        public int? Ring_P16 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P17")]
        ///<summary>
        ///Sequence Position 17
        ///</summary>
        public int? Ring_P17 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P18")]
        ///<summary>
        ///Sequence Position 18
        ///</summary>
        public int? Ring_P18 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P19")]
        ///<summary>
        ///Sequence Position 19
        ///</summary>
        public int? Ring_P19 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P20")]
        ///<summary>
        ///Sequence Position 20
        ///</summary>
        public int? Ring_P20 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P21")]
        ///<summary>
        ///Sequence Position 21
        ///</summary>
        public int? Ring_P21 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P22")]
        ///<summary>
        ///Sequence Position 22
        ///</summary>
        public int? Ring_P22 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P23")]
        ///<summary>
        ///Sequence Position 23
        ///</summary>
        public int? Ring_P23 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P24")]
        ///<summary>
        ///Sequence Position 24
        ///</summary>
        public int? Ring_P24 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P25")]
        ///<summary>
        ///Sequence Position 25
        ///</summary>
        public int? Ring_P25 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P26")]
        ///<summary>
        ///Sequence Position 26
        ///</summary>
        public int? Ring_P26 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P27")]
        ///<summary>
        ///Sequence Position 27
        ///</summary>
        public int? Ring_P27 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P28")]
        ///<summary>
        ///Sequence Position 28
        ///</summary>
        public int? Ring_P28 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P29")]
        ///<summary>
        ///Sequence Position 29
        ///</summary>
        public int? Ring_P29 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P30")]
        ///<summary>
        ///Sequence Position 30
        ///</summary>
        public int? Ring_P30 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P31")]
        ///<summary>
        ///Sequence Position 31
        ///</summary>
        public int? Ring_P31 { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "Ring_P32")]
        ///<summary>
        ///Sequence Position 32
        ///</summary>
        public int? Ring_P32 { get; set; }
    }

    #endregion

}
