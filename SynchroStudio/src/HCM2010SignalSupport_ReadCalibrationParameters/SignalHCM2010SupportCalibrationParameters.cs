/*
 * Fills the calibration part of the HCM input structure for one signal from its network's scenario
 * and getters, plus a few node-level offsets. GetCalibrationParameters returns an error message
 * unless the node's network is found, and an empty string once every field has been written.
 */
using HCM2010;
using SynNodeSUnit;
using SynNetworkSUnit;
using SynchroStudio.Models.V12.Core;

namespace HCM2010SignalSupport_ReadCalibrationParameters
{
    public class SignalHCM2010SupportCalibrationParameters
    {
        public SignalHCM2010SupportCalibrationParameters()
        {
        }

        public static string GetCalibrationParameters(SynNodeSUnit.TSSignal currentNode, ref T_HCM_SIGNAL_IN parameters)
        {
            string processStatus = "Error occurred in reading calibration parameter data before performing HCM 2010 analysis.";
            // The explicit cast passes a null network on to the check below, which then leaves the
            // default error message as the result.
            TSNetwork meNetwork = (TSNetwork)currentNode.GetNodeNet();

            if (meNetwork != null)
            {
                // Minutes become hours, so a 15-minute analysis period gives 0.25.
                parameters.AnalysisTime = meNetwork.networkScenario.mAnalysisPeriodMins / 60f;
                
                parameters.SatFlowRate = meNetwork.networkScenario.mBaseSaturationFlowRate;

                // The node stores this value as a difference from a default, so the real value is
                // that difference plus the default constant. The pedestrian push-button portion
                // below works the same way.
                parameters.Sneakers = currentNode.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE;
                
                parameters.maxIterations = meNetwork.GetHCM2010IterationNumber();

                // Iteration counts below 1 become 35 and counts above 100 become 100, so 0 yields
                // 35 and 150 yields 100.
                if (parameters.maxIterations < 1)
                    parameters.maxIterations = 35;
                if (parameters.maxIterations > 100)
                    parameters.maxIterations = 100;



                parameters.DistBetweenStoredVeh = meNetwork.GetHCM2010DistBetweenStoredVeh();                
                parameters.QueLengthPercent = meNetwork.GetQueueLengthPercentile();
                parameters.LeftTurnEquivalency = meNetwork.GetLeftTurnEquivalencyFactor();
                parameters.RightTurnEquivalency = meNetwork.GetRightTurnEquivalencyFactor();
                parameters.HeavyVehEquivalency = meNetwork.GetHeavyVehEquivalencyFactor();
                parameters.CriticalLeftTurnGap = meNetwork.GetCriticalGap();
                parameters.FollowUpLeftTurnGap_excl = meNetwork.GetFollowUpTime();
                // The shared-lane follow-up time comes from a constant, not from the network.
                parameters.FollowUpLeftTurnGap_shrd = (float) NetworkUnitUnit.DEFAULT_FOLLOW_UP_TIME_SHARED;
                parameters.StoredCarLength = meNetwork.mVehLength;
                parameters.StoredTruckLength = meNetwork.GetStoredHeavyVehicleLength();
                parameters.PortionPushingButton = (float) (currentNode.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON);
                parameters.DecelRate = meNetwork.GetHCM2010DecelerationRate();
                parameters.AccelRate = meNetwork.GetHCM2010AccelerationRate();
                parameters.StopSpeed = meNetwork.GetStopThresholdSpeed();
                parameters.CriticalMergeGap = (float) meNetwork.GetCriticalMergeGap();
                processStatus = string.Empty; // NOTE At this point we can safely conclude that no error has occurred in retrieving input values
            }
            return processStatus;
        }
    }
}
