/*
 * Fills the calibration part of the HCM 7th Edition signal input record for one signalized node.
 * GetCalibrationParameters finds the network that owns the node and copies values into the
 * caller's record through a ref parameter. Those values are the analysis period, saturation flow,
 * iteration limit, equivalency factors, gaps, stored vehicle lengths, rates and speeds, plus two
 * node-level values. It returns an empty string when the record was filled and an error message
 * when the node has no network.
 */
using SynchroStudio.Models.V12.Core;

// The purpose of this unit is to read actual calibration parameters to be supplied to HCM 7th Edition signal analysis algorithm.
namespace HCM7thSignalSupport_ReadCalibrationParameters
{
    public class SignalHCM7thSupportCalibrationParameters
    {
        public SignalHCM7thSupportCalibrationParameters()
        {
        }

        /// <summary>
        /// On failure no field of the record is touched and the error text is returned, so callers
        /// must test the result for an empty string.
        /// </summary>
        public static string GetCalibrationParameters(SynNodeSUnit.TSSignal currentNode, ref HCM7th.T_HCM7th_SIGNAL_IN parameters)
        {
            string result = "Error occurred in reading calibration parameter data before performing HCM 7th Edition analysis.";
            // A null result from GetNodeNet passes the cast unchanged and leads to the error text
            // below.
            SynNetworkSUnit.TSNetwork currentNet = (SynNetworkSUnit.TSNetwork)currentNode.GetNodeNet();
            if (currentNet != null)
            {
                parameters.iChapt = 18;
                // The scenario holds the period in minutes and the record takes hours: a 15-minute
                // period gives 15 / 60f = 0.25.
                parameters.AnalysisTime = currentNet.networkScenario.mAnalysisPeriodMins / 60f;
                parameters.SatFlowRate = currentNet.networkScenario.mBaseSaturationFlowRate;
                // The node scenario stores an offset from the default, so the default is added
                // back; an offset of 0 yields the default itself.
                parameters.Sneakers = currentNode.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE;
                parameters.maxIterations = currentNet.GetHCM7thIterationNumber();
                // Clamp the iteration count into 1..100: a value below 1, such as an unset 0,
                // falls back to 35, and 250 would be cut to 100.
                if (parameters.maxIterations < 1)
                {
                    parameters.maxIterations = 35;
                }
                if (parameters.maxIterations > 100)
                {
                    parameters.maxIterations = 100;
                }
                parameters.DistBetweenStoredVeh = currentNet.GetHCM7thDistBetweenStoredVeh();
                parameters.QueLengthPercent = currentNet.GetQueueLengthPercentile();
                parameters.LeftTurnEquivalency = currentNet.GetLeftTurnEquivalencyFactor();
                parameters.RightTurnEquivalency = currentNet.GetRightTurnEquivalencyFactor();
                parameters.HeavyVehEquivalency = currentNet.GetHeavyVehEquivalencyFactor();
                parameters.CriticalLeftTurnGap = currentNet.GetCriticalGap();
                parameters.FollowUpLeftTurnGap_excl = currentNet.GetFollowUpTime();
                parameters.StoredCarLength = currentNet.mVehLength;
                parameters.StoredTruckLength = currentNet.GetStoredHeavyVehicleLength();
                // This uses the same offset-from-default pattern as Sneakers, narrowed to float
                // for the record field.
                parameters.PortionPushingButton = (float)(currentNode.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON);
                parameters.DecelRate = currentNet.GetHCM7thDecelerationRate();
                parameters.AccelRate = currentNet.GetHCM7thAccelerationRate();
                parameters.StopSpeed = currentNet.GetStopThresholdSpeed();
                parameters.CriticalMergeGap = currentNet.GetCriticalMergeGap();
                // An empty string tells the caller that every field above was written.
                result = string.Empty;
            }
            return result;
        }
    }
}
