// The crosswalk control types' names that the HCM pedestrian windows and report writers show, indexed by the
// control type (HCM_PED_ACTUATED ... 4); the names and the "none" type 0 are those of SynchroStudio's edition units
// (HCM7thPedUnit, HCM6thPedUnit, HCM2010PedUnit).
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public partial class HCM_CommonConstantsBase
    {
        public static readonly int HCM_PED_NONE_CONTROL = 0;
        /// <summary>
        /// The order must follow the control type values: index 0 is "None" and 4 is "No signal",
        /// five entries for types 0-4.
        /// </summary>
        public static readonly string[] HCM_PED_CONTROL_STRINGS = { "None", "Actuated", "Pretimed", "Act+Rest", "No signal" };
    }
}
