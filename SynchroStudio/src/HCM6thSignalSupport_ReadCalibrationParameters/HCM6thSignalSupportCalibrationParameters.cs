using HCM6th;
using SynNodeSUnit;
using SynNetworkSUnit;
using SynchroStudio.Models.V12.Core;

namespace HCM6thSignalSupport_ReadCalibrationParameters
{
    /// <summary>
    /// Contains a series of C# methods used by the SynchroStudio to obtain 
    /// HCM 6th Edition calibration parameters from the network table in the Synchro SQLite database.
    /// </summary>
    public class SignalHCM6thSupportCalibrationParameters
    {
        #region Public methods

        /// <summary>
        /// Gets calibration parameters associated with the user input defined in the Synchro db Network table.
        /// </summary>
        /// <param name="currentNode">The current traffic signal.</param>
        /// <param name="parameters">A structure that contains the input parameters for intersection analysis of HCM 6th Edition.</param>     
        /// <returns>The error message.</returns>
        public static string GetCalibrationParameters(TSSignal currentNode, ref T_HCM6th_SIGNAL_IN parameters)
        {
            /* local params data */
            string returnErrorMessage = "Error occurred in reading calibration parameter data before performing HCM 6th Edition analysis.";

            /* */

            TSNetwork currentNetwork = (TSNetwork)currentNode.GetNodeNet();

            // When the node has no network, the parameters are left unchanged and the preset error
            // message is returned.
            if (currentNetwork != null)
            {
                parameters.iChapt = 18;
                // The analysis period is stored in minutes and converted to hours, so 15 minutes
                // gives 0.25.
                parameters.AnalysisTime = currentNetwork.networkScenario.mAnalysisPeriodMins / 60.00F;
                parameters.SatFlowRate = currentNetwork.networkScenario.mBaseSaturationFlowRate;
                // The node stores sneakers as an offset from the default, so the per-cycle value
                // is that offset plus the default.
                parameters.Sneakers = currentNode.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE;

                parameters.maxIterations = (currentNetwork).GetHCM6thIterationNumber();
                // A count below 1 is replaced by 35, not by 1. A count above 100 is capped at 100,
                // so 0 becomes 35 and 150 becomes 100.
                if (parameters.maxIterations < 1)
                {
                    parameters.maxIterations = 35;
                }
                if (parameters.maxIterations > 100)
                {
                    parameters.maxIterations = 100;
                }

                parameters.DistBetweenStoredVeh = (currentNetwork).GetHCM6thDistBetweenStoredVeh();
                parameters.QueLengthPercent = (currentNetwork).GetQueueLengthPercentile();
                parameters.LeftTurnEquivalency = (currentNetwork).GetLeftTurnEquivalencyFactor();
                parameters.RightTurnEquivalency = (currentNetwork).GetRightTurnEquivalencyFactor();
                parameters.HeavyVehEquivalency = (currentNetwork).GetHeavyVehEquivalencyFactor();
                parameters.CriticalLeftTurnGap = (currentNetwork).GetCriticalGap();
                parameters.FollowUpLeftTurnGap_excl = (currentNetwork).GetFollowUpTime();
                parameters.StoredCarLength = currentNetwork.mVehLength;
                parameters.StoredTruckLength = (currentNetwork).GetStoredHeavyVehicleLength();
                // Like sneakers, the push-button portion is kept as an offset from its default.
                parameters.PortionPushingButton = (float)(currentNode.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON);
                parameters.DecelRate = (currentNetwork).GetHCM6thDecelerationRate();
                parameters.AccelRate = (currentNetwork).GetHCM6thAccelerationRate();
                parameters.StopSpeed = (currentNetwork).GetStopThresholdSpeed();
                parameters.CriticalMergeGap = (currentNetwork).GetCriticalMergeGap();

                // An empty string is the success signal the caller checks for.
                returnErrorMessage = string.Empty;
            }

            return returnErrorMessage;
        }
        #endregion
    }  
}
