/*
 * Data contract for one overlap row keyed by the integer $Overlap. It holds nullable Green, Red
 * and Yellow values, a nullable LOOKUP_219 Type, and two parallel banks of thirty-two nullable
 * integers, Inc_1 to Inc_32 and Mod_1 to Mod_32. Only $Overlap is written when at its default;
 * every other member is left out of output while null and stays null when absent on reading. The
 * class has no methods, so nothing ties an Inc_n to its Mod_n, bounds any number or checks that
 * Type agrees with the filled members.
 */
using System.Runtime.Serialization;
using Synchro.ATMS.ControllerModel.Enum;

namespace Synchro.ATMS.ControllerModel.SynchroIntegration
{
    [DataContract(Name = "Overlap_Programming")]
    public class Overlap_Programming
    {
        /// <summary>
        /// EmitDefaultValue is true here, so $Overlap appears even as 0; an object whose key was
        /// never set is written as overlap 0, not without a key.
        /// </summary>
        [DataMember(Name = "$Overlap", EmitDefaultValue = true)]
        public int OVERLAP { get; set; }
        /// <summary>
        /// Green is an int? while Red and Yellow are float?, so only those two can keep a
        /// fractional value; putting a float into Green needs an explicit cast, which drops the
        /// fraction.
        /// </summary>
        [DataMember(Name = "Green", EmitDefaultValue = false)]
        public int? Green { get; set; }
        /// <summary>
        /// Inc_1 through Inc_32 share one pattern: each is an independent int? whose data member
        /// name equals the property name, and whose value 0 is still written because only null
        /// counts as the default for a nullable member.
        /// </summary>
        [DataMember(Name = "Inc_1", EmitDefaultValue = false)]
        public int? Inc_1 { get; set; }
        [DataMember(Name = "Inc_2", EmitDefaultValue = false)]
        public int? Inc_2 { get; set; }
        [DataMember(Name = "Inc_3", EmitDefaultValue = false)]
        public int? Inc_3 { get; set; }
        [DataMember(Name = "Inc_4", EmitDefaultValue = false)]
        public int? Inc_4 { get; set; }
        [DataMember(Name = "Inc_5", EmitDefaultValue = false)]
        public int? Inc_5 { get; set; }
        [DataMember(Name = "Inc_6", EmitDefaultValue = false)]
        public int? Inc_6 { get; set; }
        [DataMember(Name = "Inc_7", EmitDefaultValue = false)]
        public int? Inc_7 { get; set; }
        [DataMember(Name = "Inc_8", EmitDefaultValue = false)]
        public int? Inc_8 { get; set; }
        [DataMember(Name = "Inc_9", EmitDefaultValue = false)]
        public int? Inc_9 { get; set; }
        [DataMember(Name = "Inc_10", EmitDefaultValue = false)]
        public int? Inc_10 { get; set; }
        [DataMember(Name = "Inc_11", EmitDefaultValue = false)]
        public int? Inc_11 { get; set; }
        [DataMember(Name = "Inc_12", EmitDefaultValue = false)]
        public int? Inc_12 { get; set; }
        [DataMember(Name = "Inc_13", EmitDefaultValue = false)]
        public int? Inc_13 { get; set; }
        [DataMember(Name = "Inc_14", EmitDefaultValue = false)]
        public int? Inc_14 { get; set; }
        [DataMember(Name = "Inc_15", EmitDefaultValue = false)]
        public int? Inc_15 { get; set; }
        [DataMember(Name = "Inc_16", EmitDefaultValue = false)]
        public int? Inc_16 { get; set; }
        [DataMember(Name = "Inc_17", EmitDefaultValue = false)]
        public int? Inc_17 { get; set; }
        [DataMember(Name = "Inc_18", EmitDefaultValue = false)]
        public int? Inc_18 { get; set; }
        [DataMember(Name = "Inc_19", EmitDefaultValue = false)]
        public int? Inc_19 { get; set; }
        [DataMember(Name = "Inc_20", EmitDefaultValue = false)]
        public int? Inc_20 { get; set; }
        [DataMember(Name = "Inc_21", EmitDefaultValue = false)]
        public int? Inc_21 { get; set; }
        [DataMember(Name = "Inc_22", EmitDefaultValue = false)]
        public int? Inc_22 { get; set; }
        [DataMember(Name = "Inc_23", EmitDefaultValue = false)]
        public int? Inc_23 { get; set; }
        [DataMember(Name = "Inc_24", EmitDefaultValue = false)]
        public int? Inc_24 { get; set; }
        [DataMember(Name = "Inc_25", EmitDefaultValue = false)]
        public int? Inc_25 { get; set; }
        [DataMember(Name = "Inc_26", EmitDefaultValue = false)]
        public int? Inc_26 { get; set; }
        [DataMember(Name = "Inc_27", EmitDefaultValue = false)]
        public int? Inc_27 { get; set; }
        [DataMember(Name = "Inc_28", EmitDefaultValue = false)]
        public int? Inc_28 { get; set; }
        [DataMember(Name = "Inc_29", EmitDefaultValue = false)]
        public int? Inc_29 { get; set; }
        [DataMember(Name = "Inc_30", EmitDefaultValue = false)]
        public int? Inc_30 { get; set; }
        [DataMember(Name = "Inc_31", EmitDefaultValue = false)]
        public int? Inc_31 { get; set; }
        /// <summary>
        /// The index has no zero-padding, so under any text-based ordering of names Inc_10 through
        /// Inc_19 fall between Inc_1 and Inc_2.
        /// </summary>
        [DataMember(Name = "Inc_32", EmitDefaultValue = false)]
        public int? Inc_32 { get; set; }
        /// <summary>
        /// Mod_1 through Mod_32 mirror the Inc bank index for index, again as separate int?
        /// members; filling one bank never fills the other, and a missing Mod_n stays null on
        /// reading whatever its Inc_n holds.
        /// </summary>
        [DataMember(Name = "Mod_1", EmitDefaultValue = false)]
        public int? Mod_1 { get; set; }
        [DataMember(Name = "Mod_2", EmitDefaultValue = false)]
        public int? Mod_2 { get; set; }
        [DataMember(Name = "Mod_3", EmitDefaultValue = false)]
        public int? Mod_3 { get; set; }
        [DataMember(Name = "Mod_4", EmitDefaultValue = false)]
        public int? Mod_4 { get; set; }
        [DataMember(Name = "Mod_5", EmitDefaultValue = false)]
        public int? Mod_5 { get; set; }
        [DataMember(Name = "Mod_6", EmitDefaultValue = false)]
        public int? Mod_6 { get; set; }
        [DataMember(Name = "Mod_7", EmitDefaultValue = false)]
        public int? Mod_7 { get; set; }
        [DataMember(Name = "Mod_8", EmitDefaultValue = false)]
        public int? Mod_8 { get; set; }
        [DataMember(Name = "Mod_9", EmitDefaultValue = false)]
        public int? Mod_9 { get; set; }
        [DataMember(Name = "Mod_10", EmitDefaultValue = false)]
        public int? Mod_10 { get; set; }
        [DataMember(Name = "Mod_11", EmitDefaultValue = false)]
        public int? Mod_11 { get; set; }
        [DataMember(Name = "Mod_12", EmitDefaultValue = false)]
        public int? Mod_12 { get; set; }
        [DataMember(Name = "Mod_13", EmitDefaultValue = false)]
        public int? Mod_13 { get; set; }
        [DataMember(Name = "Mod_14", EmitDefaultValue = false)]
        public int? Mod_14 { get; set; }
        [DataMember(Name = "Mod_15", EmitDefaultValue = false)]
        public int? Mod_15 { get; set; }
        [DataMember(Name = "Mod_16", EmitDefaultValue = false)]
        public int? Mod_16 { get; set; }
        [DataMember(Name = "Mod_17", EmitDefaultValue = false)]
        public int? Mod_17 { get; set; }
        [DataMember(Name = "Mod_18", EmitDefaultValue = false)]
        public int? Mod_18 { get; set; }
        [DataMember(Name = "Mod_19", EmitDefaultValue = false)]
        public int? Mod_19 { get; set; }
        [DataMember(Name = "Mod_20", EmitDefaultValue = false)]
        public int? Mod_20 { get; set; }
        [DataMember(Name = "Mod_21", EmitDefaultValue = false)]
        public int? Mod_21 { get; set; }
        [DataMember(Name = "Mod_22", EmitDefaultValue = false)]
        public int? Mod_22 { get; set; }
        [DataMember(Name = "Mod_23", EmitDefaultValue = false)]
        public int? Mod_23 { get; set; }
        [DataMember(Name = "Mod_24", EmitDefaultValue = false)]
        public int? Mod_24 { get; set; }
        [DataMember(Name = "Mod_25", EmitDefaultValue = false)]
        public int? Mod_25 { get; set; }
        [DataMember(Name = "Mod_26", EmitDefaultValue = false)]
        public int? Mod_26 { get; set; }
        [DataMember(Name = "Mod_27", EmitDefaultValue = false)]
        public int? Mod_27 { get; set; }
        [DataMember(Name = "Mod_28", EmitDefaultValue = false)]
        public int? Mod_28 { get; set; }
        [DataMember(Name = "Mod_29", EmitDefaultValue = false)]
        public int? Mod_29 { get; set; }
        [DataMember(Name = "Mod_30", EmitDefaultValue = false)]
        public int? Mod_30 { get; set; }
        [DataMember(Name = "Mod_31", EmitDefaultValue = false)]
        public int? Mod_31 { get; set; }
        /// <summary>
        /// Mod_32 is the last indexed member, so both banks hold exactly thirty-two slots; a
        /// thirty-third index has no member to receive it.
        /// </summary>
        [DataMember(Name = "Mod_32", EmitDefaultValue = false)]
        public int? Mod_32 { get; set; }
        /// <summary>
        /// Red is a float?, so a value such as 2.5 is kept as written, while null keeps it out of
        /// output.
        /// </summary>
        [DataMember(Name = "Red", EmitDefaultValue = false)]
        public float? Red { get; set; }
        /// <summary>
        /// Type is a nullable LOOKUP_219; it is written for any assigned value, the enum's zero
        /// member included, and left out only while null.
        /// </summary>
        [DataMember(Name = "Type", EmitDefaultValue = false)]
        public LOOKUP_219? Type { get; set; }
        /// <summary>
        /// Yellow follows the same type and rules as Red.
        /// </summary>
        [DataMember(Name = "Yellow", EmitDefaultValue = false)]
        public float? Yellow { get; set; }
    }
}
