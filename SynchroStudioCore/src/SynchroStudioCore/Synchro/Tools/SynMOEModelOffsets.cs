namespace SynchroStudioCore.Synchro.Models
{
    // The offset dialog's choice (SynOptOffsetFrm): whether the offsets are optimized with the phase weights.
    public partial class SynMOEModel
    {
        /// <summary>
        /// the offset dialog's choice to optimize offsets with the phase weights
        /// </summary>
        public bool UseOffsetWeight { get; set; }
    }
}

namespace SynchroStudioCore.Common.SupportClasses
{
    // The value under REGKEY_OPTIMIZE50 where the offset dialog keeps its options (RegistryUserSettings sets its default).
    public partial class GrapHelpUnitUnit
    {
        /// <summary>
        /// the value name the saved options are read back by; changing it loses them
        /// </summary>
        public const string REGKEY_OPTIMIZE50_OPTIONS = "Options";
    }
}
