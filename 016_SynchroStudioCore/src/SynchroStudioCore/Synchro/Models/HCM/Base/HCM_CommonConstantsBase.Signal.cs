// Written for issue 11 (declared nowhere in the first commit): the HCM constants that the signalized support
// units (ParseData, PhaseSettings, ...) and the *_SIGNAL_IN structs read. The rest of the class is issue 10's.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public partial class HCM_CommonConstantsBase
    {
        // No local approach / index found.
        public const int HCM_NOT_DEFINED = -1;

        // The four local approaches of an HCM intersection, by the through phase they carry (as the 002 units had them).
        public const int HCM_INDEX_OF_APPROACH_WITH_PHASE_2 = 1;
        public const int HCM_INDEX_OF_APPROACH_WITH_PHASE_4 = 2;
        public const int HCM_INDEX_OF_APPROACH_WITH_PHASE_6 = 3;
        public const int HCM_INDEX_OF_APPROACH_WITH_PHASE_8 = 4;

        // One intersection, one segment, one access point per engine run (HCM7thLib.GlobalConstants maxInt/maxSeg/maxAP).
        public const int MaxNumberOfIntersections = 1;
        public const int maxSeg = 1;
        public const int maxAP = 1;

        // HCM bicycle saturation flow rate (bicycles/h), used when the node has none of its own.
        public const int HCM_DEFAULT_BICYCLE_SATURATION_FLOW_RATE = 2000;
    }
}
