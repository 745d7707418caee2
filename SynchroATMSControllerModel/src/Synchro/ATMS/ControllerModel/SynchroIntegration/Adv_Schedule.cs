/*
 * Data contract for one schedule row keyed by the integer $TOD, carrying nullable Toggle flags for
 * the day keys _01 to _31, for month and weekday keys, and an optional Plan number. Every member
 * except $TOD is left out of output while null, so a row written from a fresh object holds only
 * its key. On reading, any absent flag stays null rather than taking a Toggle value. No Order is
 * set on any member, so element order comes from the serializer's own name ordering, not from
 * these declarations.
 */
using System.Runtime.Serialization;
using Synchro.ATMS.ControllerModel.Enum;

namespace Synchro.ATMS.ControllerModel.SynchroIntegration
{
    [DataContract(Name = "Adv_Schedule")]
    public class Adv_Schedule
    {
        /// <summary>
        /// EmitDefaultValue is true, so $TOD is written even at its default 0, unlike every other
        /// member here; an unset key therefore shows up as 0 in output rather than disappearing.
        /// </summary>
        [DataMember(Name = "$TOD", EmitDefaultValue = true)]
        public int TOD { get; set; }
        /// <summary>
        /// The flags _01 through _31 each follow one rule: null means not written, while any Toggle
        /// value is written, including the enum's zero member, because a nullable member's default
        /// is null.
        /// </summary>
        [DataMember(Name = "_01", EmitDefaultValue = false)]
        public Toggle? _01 { get; set; }
        [DataMember(Name = "_02", EmitDefaultValue = false)]
        public Toggle? _02 { get; set; }
        [DataMember(Name = "_03", EmitDefaultValue = false)]
        public Toggle? _03 { get; set; }
        [DataMember(Name = "_04", EmitDefaultValue = false)]
        public Toggle? _04 { get; set; }
        [DataMember(Name = "_05", EmitDefaultValue = false)]
        public Toggle? _05 { get; set; }
        [DataMember(Name = "_06", EmitDefaultValue = false)]
        public Toggle? _06 { get; set; }
        [DataMember(Name = "_07", EmitDefaultValue = false)]
        public Toggle? _07 { get; set; }
        [DataMember(Name = "_08", EmitDefaultValue = false)]
        public Toggle? _08 { get; set; }
        [DataMember(Name = "_09", EmitDefaultValue = false)]
        public Toggle? _09 { get; set; }
        [DataMember(Name = "_10", EmitDefaultValue = false)]
        public Toggle? _10 { get; set; }
        [DataMember(Name = "_11", EmitDefaultValue = false)]
        public Toggle? _11 { get; set; }
        [DataMember(Name = "_12", EmitDefaultValue = false)]
        public Toggle? _12 { get; set; }
        [DataMember(Name = "_13", EmitDefaultValue = false)]
        public Toggle? _13 { get; set; }
        [DataMember(Name = "_14", EmitDefaultValue = false)]
        public Toggle? _14 { get; set; }
        [DataMember(Name = "_15", EmitDefaultValue = false)]
        public Toggle? _15 { get; set; }
        [DataMember(Name = "_16", EmitDefaultValue = false)]
        public Toggle? _16 { get; set; }
        [DataMember(Name = "_17", EmitDefaultValue = false)]
        public Toggle? _17 { get; set; }
        [DataMember(Name = "_18", EmitDefaultValue = false)]
        public Toggle? _18 { get; set; }
        [DataMember(Name = "_19", EmitDefaultValue = false)]
        public Toggle? _19 { get; set; }
        [DataMember(Name = "_20", EmitDefaultValue = false)]
        public Toggle? _20 { get; set; }
        [DataMember(Name = "_21", EmitDefaultValue = false)]
        public Toggle? _21 { get; set; }
        [DataMember(Name = "_22", EmitDefaultValue = false)]
        public Toggle? _22 { get; set; }
        [DataMember(Name = "_23", EmitDefaultValue = false)]
        public Toggle? _23 { get; set; }
        [DataMember(Name = "_24", EmitDefaultValue = false)]
        public Toggle? _24 { get; set; }
        [DataMember(Name = "_25", EmitDefaultValue = false)]
        public Toggle? _25 { get; set; }
        [DataMember(Name = "_26", EmitDefaultValue = false)]
        public Toggle? _26 { get; set; }
        [DataMember(Name = "_27", EmitDefaultValue = false)]
        public Toggle? _27 { get; set; }
        [DataMember(Name = "_28", EmitDefaultValue = false)]
        public Toggle? _28 { get; set; }
        [DataMember(Name = "_29", EmitDefaultValue = false)]
        public Toggle? _29 { get; set; }
        [DataMember(Name = "_30", EmitDefaultValue = false)]
        public Toggle? _30 { get; set; }
        [DataMember(Name = "_31", EmitDefaultValue = false)]
        public Toggle? _31 { get; set; }
        /// <summary>
        /// The three-letter month and weekday keys are declared in alphabetical order rather than
        /// calendar order, mixed with each other and with Plan; the class holds no logic linking
        /// them, so setting one never changes another.
        /// </summary>
        [DataMember(Name = "APR", EmitDefaultValue = false)]
        public Toggle? APR { get; set; }
        [DataMember(Name = "AUG", EmitDefaultValue = false)]
        public Toggle? AUG { get; set; }
        [DataMember(Name = "DEC", EmitDefaultValue = false)]
        public Toggle? DEC { get; set; }
        [DataMember(Name = "FEB", EmitDefaultValue = false)]
        public Toggle? FEB { get; set; }
        [DataMember(Name = "FRI", EmitDefaultValue = false)]
        public Toggle? FRI { get; set; }
        [DataMember(Name = "JAN", EmitDefaultValue = false)]
        public Toggle? JAN { get; set; }
        [DataMember(Name = "JUL", EmitDefaultValue = false)]
        public Toggle? JUL { get; set; }
        [DataMember(Name = "JUN", EmitDefaultValue = false)]
        public Toggle? JUN { get; set; }
        [DataMember(Name = "MAR", EmitDefaultValue = false)]
        public Toggle? MAR { get; set; }
        [DataMember(Name = "MAY", EmitDefaultValue = false)]
        public Toggle? MAY { get; set; }
        [DataMember(Name = "MON", EmitDefaultValue = false)]
        public Toggle? MON { get; set; }
        [DataMember(Name = "NOV", EmitDefaultValue = false)]
        public Toggle? NOV { get; set; }
        [DataMember(Name = "OCT", EmitDefaultValue = false)]
        public Toggle? OCT { get; set; }
        /// <summary>
        /// Plan is the only member besides $TOD that holds a number instead of a Toggle; as an int?
        /// it is written whenever non-null, including the value 0.
        /// </summary>
        [DataMember(Name = "Plan", EmitDefaultValue = false)]
        public int? Plan { get; set; }
        [DataMember(Name = "SAT", EmitDefaultValue = false)]
        public Toggle? SAT { get; set; }
        [DataMember(Name = "SEP", EmitDefaultValue = false)]
        public Toggle? SEP { get; set; }
        [DataMember(Name = "SUN", EmitDefaultValue = false)]
        public Toggle? SUN { get; set; }
        [DataMember(Name = "THU", EmitDefaultValue = false)]
        public Toggle? THU { get; set; }
        [DataMember(Name = "TUE", EmitDefaultValue = false)]
        public Toggle? TUE { get; set; }
        /// <summary>
        /// WED is the last declared member; nothing in the class requires a row to set at least one
        /// day, month or weekday flag.
        /// </summary>
        [DataMember(Name = "WED", EmitDefaultValue = false)]
        public Toggle? WED { get; set; }
    }
}
