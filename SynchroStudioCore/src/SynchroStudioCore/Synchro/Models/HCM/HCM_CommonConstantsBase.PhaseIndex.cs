// The HCM phase indexes that the 6th-edition signalized readers compare with (SynchroStudio's older copy of
// SignalHCM6thSupportParseData writes the same numbers: phases 1-8 and the second-through phases 12, 14, 16, 18).
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public partial class HCM_CommonConstantsBase
    {
        /// <summary>
        /// These are phase numbers, not array positions. Being const, their values are compiled
        /// into every reader that uses them.
        /// </summary>
        public const int HCM_PHASE_INDEX_1 = 1;
        public const int HCM_PHASE_INDEX_2 = 2;
        public const int HCM_PHASE_INDEX_3 = 3;
        public const int HCM_PHASE_INDEX_4 = 4;
        public const int HCM_PHASE_INDEX_5 = 5;
        public const int HCM_PHASE_INDEX_6 = 6;
        public const int HCM_PHASE_INDEX_7 = 7;
        public const int HCM_PHASE_INDEX_8 = 8;
        /// <summary>
        /// 12, 14, 16 and 18 are 10 above phases 2, 4, 6 and 8.
        /// </summary>
        public const int HCM_PHASE_INDEX_12 = 12;
        public const int HCM_PHASE_INDEX_14 = 14;
        public const int HCM_PHASE_INDEX_16 = 16;
        public const int HCM_PHASE_INDEX_18 = 18;
    }
}
