using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // The network unit's constants and checks. The detector limits are the project's maxDetectDist and
    // maxDetectSize (CoreProject.SetupProjectConstants): 1000 ft, or 3000 dm in metric networks.
    public static partial class NetworkUnitUnit
    {
        /// <summary>
        /// Feet and decimetres give about the same length: 1000 ft is about 305 m, and 3000 dm is
        /// 300 m.
        /// </summary>
        public const int SIM_MAX_DETECTOR_DIST_FT = 1000;
        public const int SIM_MAX_DETECTOR_DIST_DM = 3000;
        public const int SIM_MAX_DETECTOR_SIZE_FT = 1000;
        public const int SIM_MAX_DETECTOR_SIZE_DM = 3000;

        // The Light licence does not allow the feature.
        public static bool NotAllowedForLightStatus()
        {
            // Only the Light mode is refused; every other mode passes.
            return LicensingUnit.gAppMode == eAppMode.amLight;
        }
    }
}
