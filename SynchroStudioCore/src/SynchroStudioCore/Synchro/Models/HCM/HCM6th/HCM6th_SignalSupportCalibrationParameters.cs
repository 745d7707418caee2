/*
 * Copies analysis settings from a signal node and its network into an HCM6th_SIGNAL_IN before an
 * HCM 6th Edition analysis. Returns an error message when the node has no network, or an empty
 * string once the fields are set.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public class HCM6th_SignalSupportCalibrationParameters
    { 
        public HCM6th_SignalSupportCalibrationParameters()
        { }
        public static string GetCalibrationParameters(TSSignal currentNode, ref HCM6th_SIGNAL_IN parameters)
        {
            // The message is cleared only when a network is found, so a null network returns it
            // and leaves parameters unchanged.
            string cachedErrorMessage = "Error occurred in reading calibration parameter data before performing HCM 6th Edition analysis.";
            TSNetwork currentNetwork = (TSNetwork)currentNode.GetNodeNet();
            if (currentNetwork != null)
            {
                parameters.iChapt = 18;
                // Converts minutes to hours; for example, a 15-minute period gives 0.25.
                parameters.AnalysisTime = (((float)currentNetwork.networkScenario.mAnalysisPeriodMins) / 60.0f);
                parameters.SatFlowRate = currentNetwork.networkScenario.mBaseSaturationFlowRate;
                // The node stores this value as an offset from a default, and the default is added
                // back here; the push-button portion below follows the same pattern.
                parameters.Sneakers = currentNode.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE;
                parameters.maxIterations = currentNetwork.GetHCM6thIterationNumber();
                // Clamps the iteration count: below 1 becomes 35 and above 100 becomes 100, so 0
                // gives 35 and 250 gives 100.
                if (parameters.maxIterations < 1)
                    parameters.maxIterations = 35;
                if (parameters.maxIterations > 100)
                    parameters.maxIterations = 100;
                parameters.DistBetweenStoredVeh = currentNetwork.GetHCM6thDistBetweenStoredVeh();
                parameters.QueLengthPercent = currentNetwork.GetQueueLengthPercentile();
                parameters.LeftTurnEquivalency = currentNetwork.GetLeftTurnEquivalencyFactor();
                parameters.RightTurnEquivalency = currentNetwork.GetRightTurnEquivalencyFactor();
                parameters.HeavyVehEquivalency = currentNetwork.GetPassengerCarEquivalent();
                parameters.CriticalLeftTurnGap = currentNetwork.GetCriticalGap();
                parameters.FollowUpLeftTurnGap_excl = currentNetwork.GetFollowUpTime();
                parameters.StoredCarLength = currentNetwork.mVehLength;
                parameters.StoredTruckLength = currentNetwork.GetStoredHeavyVehicleLength();
                parameters.PortionPushingButton = (float)(currentNode.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON);
                parameters.DecelRate = currentNetwork.GetHCM6thDecelerationRate();
                parameters.AccelRate = currentNetwork.GetHCM6thAccelerationRate();
                parameters.StopSpeed = currentNetwork.GetStopThresholdSpeed();
                parameters.CriticalMergeGap = currentNetwork.GetCriticalMergeGap();
                cachedErrorMessage = string.Empty;
            }
            return cachedErrorMessage;
        }
    }
}
