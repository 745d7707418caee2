// The HCM constants that the signalized support units (ParseData, PhaseSettings, ...) and the *_SIGNAL_IN
// structs read. The rest of the class stands in HCM_CommonConstantsBase.cs.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public partial class HCM_CommonConstantsBase
    {
        // One intersection, one segment, one access point per engine run (HCM7thLib.GlobalConstants maxInt/maxSeg/maxAP).
        public const int MaxNumberOfIntersections = 1;
        /// <summary>
        /// Being const, any array bound taken from these is fixed when the readers are built.
        /// </summary>
        public const int maxSeg = 1;
        public const int maxAP = 1;

        // HCM bicycle saturation flow rate (bicycles/h), used when the node has none of its own.
        public const int HCM_DEFAULT_BICYCLE_SATURATION_FLOW_RATE = 2000;
    }
}
