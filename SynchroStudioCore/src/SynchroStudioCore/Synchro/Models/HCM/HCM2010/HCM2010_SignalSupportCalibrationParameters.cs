/*
 * Copies calibration settings from the node's network and from the node scenario into the HCM 2010
 * signal input before analysis. A missing network leaves the parameters untouched and returns the
 * error message, while success returns an empty string.
 */
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
	public class HCM2010_SignalSupportCalibrationParameters
	{
		
		/// <summary>
		/// parameters is passed by ref, so every assignment lands in the caller's value.
		/// </summary>
		public static string GetCalibrationParameters(TSSignal currentNode, ref Structs.HCM2010_SIGNAL_IN parameters)
		{
			string result = "Error occurred in reading calibration parameter data before performing HCM 2010 analysis.";

			var currentNetwork = (TSNetwork)currentNode.GetNodeNet();

			if (currentNetwork != null)
			{
				// Converts minutes to hours, so 15 minutes gives 0.25.
				parameters.AnalysisTime = currentNetwork.networkScenario.mAnalysisPeriodMins / 60f;

				parameters.SatFlowRate = currentNetwork.networkScenario.mBaseSaturationFlowRate;

				// The node scenario stores this as a difference from a default, so the default is
				// added back. The pedestrian button portion below is built the same way.
				parameters.Sneakers = currentNode.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE;

				parameters.maxIterations = currentNetwork.GetHCM2010IterationNumber();

				// Values below 1 become 35 rather than 1, and values above 100 are capped, so 0
				// becomes 35 and 250 becomes 100.
				if(parameters.maxIterations < 1)
				{
					parameters.maxIterations = 35;
				}
				if (parameters.maxIterations > 100)
				{
					parameters.maxIterations = 100;
				}

				parameters.DistBetweenStoredVeh = currentNetwork.GetHCM2010DistBetweenStoredVeh();
				parameters.QueLengthPercent = currentNetwork.GetQueueLengthPercentile();
				parameters.LeftTurnEquivalency = currentNetwork.GetLeftTurnEquivalencyFactor();
				parameters.RightTurnEquivalency = currentNetwork.GetRightTurnEquivalencyFactor();
				parameters.HeavyVehEquivalency = currentNetwork.GetPassengerCarEquivalent();
				parameters.CriticalLeftTurnGap = currentNetwork.GetCriticalGap();
				parameters.FollowUpLeftTurnGap_excl = currentNetwork.GetFollowUpTime();
				// The shared follow-up gap always takes the fixed default rather than a network
				// setting.
				parameters.FollowUpLeftTurnGap_shrd = NetworkUnitUnit.DEFAULT_FOLLOW_UP_TIME_SHARED;
				parameters.StoredCarLength = currentNetwork.mVehLength;
				parameters.StoredTruckLength = currentNetwork.GetStoredHeavyVehicleLength();
				parameters.PortionPushingButton = (float)(currentNode.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON);
				parameters.DecelRate = currentNetwork.GetHCM2010DecelerationRate();
				parameters.AccelRate = currentNetwork.GetHCM2010AccelerationRate();
				parameters.StopSpeed = currentNetwork.GetStopThresholdSpeed();
				parameters.CriticalMergeGap = currentNetwork.GetCriticalMergeGap();

				result = string.Empty;
			}
				
			return result;
		}
	}
}
