namespace SynchroStudioCore.Synchro.Models
{
    // The offset dialog's choice (SynOptOffsetFrm): whether the offsets are optimized with the phase weights.
    public partial class SynMOEModel
    {
        public bool UseOffsetWeight { get; set; }
    }
}

namespace SynchroStudioCore.Common.SupportClasses
{
    // The value under REGKEY_OPTIMIZE50 where the offset dialog keeps its options (RegistryUserSettings sets its default).
    public partial class GrapHelpUnitUnit
    {
        public const string REGKEY_OPTIMIZE50_OPTIONS = "Options";

        // The cycle length dialog's values under REGKEY_CYCLE_OPT60, as its older copy writes them literally.
        public const string REGKEY_CYCLE_OPT60_MAXCYCLES = "MaxCyc";
        public const string REGKEY_CYCLE_OPT60_MINCYCLES = "MinCyc";
        public const string REGKEY_CYCLE_OPT60_INCREMENT = "Incr";
        public const string REGKEY_CYCLE_OPT60_UNCOORD = "Uncoord";
        public const string REGKEY_CYCLE_OPT60_HALF = "Half";
        public const string REGKEY_CYCLE_OPT60_PRESERVE = "Preserve";
        public const string REGKEY_CYCLE_OPT60_OFFSETS = "offsets";
        public const string REGKEY_CYCLE_OPT60_SEQ = "Sequence";
        public const string REGKEY_CYCLE_OPT60_EDREFPHASE = "edtRefPhase";
    }
}
