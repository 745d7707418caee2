/*
 * Defines shared numeric constants: build number, three size limits and a step count all set to 1,
 * a through saturation flow rate of 1800, a 0.9 speed ratio, a tiny value of 1e-20, and several
 * calibration factors.
 */
using System;
namespace HCM7thLib
{
    public class GlobalConstants
    {
        /// <summary>
        /// iBuild is a float, so 8.3 is held only approximately.
        /// </summary>
        public const float iBuild = (float)8.3; public const int maxSeg = 1; public const int maxInt = 1; public const int maxAP = 1;
        public const int maxSteps = 1; public const Single AverageSpeedtoFFSRatio = (Single)0.9; public const double smallNbr = 0.00000000000000000001;
        public const Single ThruSatFlowRate = 1800;
        public const int TimeStep = 1; public const Single RightTurnClearanceTime = (Single)0.6;
        public const Single CalibDelayDueToRights = (Single)0.67; public const Single CalibSpeedVolume = 0.21F;
        public const Single CalibAlphaBeta = (Single)0.138; public const Single CalibTravelTime = (Single)0.25; public const Single CalibStartUpTime = (Single)0.0025;
        public const Single StartUpReactionTime = (Single)1.3;
    }
}
