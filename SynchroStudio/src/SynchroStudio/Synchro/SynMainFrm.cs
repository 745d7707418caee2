/*
 * Holds application-wide static state for the main Synchro window: two strings that start empty, a
 * reference to the main frame that stays null until assigned, and a fixed list of child window
 * types. Nothing here reads or writes these values; other code sets and consumes them.
 */
using SynchroStudio.Synchro.Views;
using SynchroStudio.Synchro.Views.HCM2010;
using SynchroStudio.Synchro.Views.Scenario;
using System;

namespace SynchroStudio.Synchro
{
	public class SynMainFrmModel
	{
		/// <summary>
		/// Starts as an empty string rather than null, so readers can compare it against
		/// string.Empty without a null check.
		/// </summary>
		public static string sFileFromParameters { get; set; } = string.Empty;
		public static string sScenarioFromParameters { get; set; } = string.Empty;
		/// <summary>
		/// Has no initializer, so it is null until some caller assigns the main frame.
		/// </summary>
		public static SynMainFrm frmSynchroMain { get; set; }


		/// <summary>
		/// Lists 63 form types: eight general editors, then sixteen for each HCM edition (2010,
		/// 6th, 7th) in the same vehicle, pedestrian, bicycle, roundabout, AWSC and TWSC order,
		/// then seven more tools. readonly stops the field being reassigned, but the array elements
		/// can still be replaced.
		/// </summary>
		public static readonly Type[] arChildFormTypes = new Type[]
		{
				typeof(SynMapFrm),
				typeof(SynMapQuickAccessFrm),
				typeof(SynScenarioManagerMainFrm),
				typeof(SynLaneFrm),
				typeof(SynVolumeFrm),
				typeof(SynTimingFrm),
				typeof(SynSigningFrm),
				typeof(SynPhaseWindFrm),
				typeof(HCM2010VehicleForm),
				typeof(HCM2010VehicleNodeForm),
				typeof(HCM2010PedForm),
				typeof(HCM2010PedNodeForm),
				typeof(HCM2010BicycleForm),
				typeof(HCM2010BicycleNodeForm),
				typeof(HCM2010RoundaboutForm),
				typeof(HCM2010RoundaboutNodeForm),
				typeof(HCM2010AWSCForm),
				typeof(HCM2010AWSCNodeForm),
				typeof(HCM2010AWSCLaneForm),
				typeof(HCM2010TWSCForm),
				typeof(HCM2010TWSCNodeForm),
				typeof(HCM2010TWSCLaneForm),
				typeof(HCM2010TWSCPedForm),
				typeof(HCM2010TWSCPedNodeForm),
				typeof(Views.HCM6TH.HCM6thVehicleForm),
				typeof(Views.HCM6TH.HCM6thVehicleNodeForm),
				typeof(Views.HCM6TH.HCM6thPedForm),
				typeof(Views.HCM6TH.HCM6thPedNodeForm),
				typeof(Views.HCM6TH.HCM6thBicycleForm),
				typeof(Views.HCM6TH.HCM6thBicycleNodeForm),
				typeof(Views.HCM6TH.HCM6thRoundaboutForm),
				typeof(Views.HCM6TH.HCM6thRoundaboutNodeForm),
				typeof(Views.HCM6TH.HCM6thAWSCForm),
				typeof(Views.HCM6TH.HCM6thAWSCNodeForm),
				typeof(Views.HCM6TH.HCM6thAWSCLaneForm),
				typeof(Views.HCM6TH.HCM6thTWSCForm),
				typeof(Views.HCM6TH.HCM6thTWSCNodeForm),
				typeof(Views.HCM6TH.HCM6thTWSCLaneForm),
				typeof(Views.HCM6TH.HCM6thTWSCPedForm),
				typeof(Views.HCM6TH.HCM6thTWSCPedNodeForm),
				typeof(Views.HCM7TH.HCM7thVehicleForm),
				typeof(Views.HCM7TH.HCM7thVehicleNodeForm),
				typeof(Views.HCM7TH.HCM7thPedForm),
				typeof(Views.HCM7TH.HCM7thPedNodeForm),
				typeof(Views.HCM7TH.HCM7thBicycleForm),
				typeof(Views.HCM7TH.HCM7thBicycleNodeForm),
				typeof(Views.HCM7TH.HCM7thRoundaboutForm),
				typeof(Views.HCM7TH.HCM7thRoundaboutNodeForm),
				typeof(Views.HCM7TH.HCM7thAWSCForm),
				typeof(Views.HCM7TH.HCM7thAWSCNodeForm),
				typeof(Views.HCM7TH.HCM7thAWSCLaneForm),
				typeof(Views.HCM7TH.HCM7thTWSCForm),
				typeof(Views.HCM7TH.HCM7thTWSCNodeForm),
				typeof(Views.HCM7TH.HCM7thTWSCLaneForm),
				typeof(Views.HCM7TH.HCM7thTWSCPedForm),
				typeof(Views.HCM7TH.HCM7thTWSCPedNodeForm),
				typeof(SynVirtualControllerFrm),
				typeof(SynOverlapFrm),
				typeof(SynSimulateFrm),
				typeof(SynDetectFrm),
				typeof(SynTimeSpaceFrm),
				typeof(SynNodeEditFrm),
				typeof(SynVolBalanceFrm)
		};
	}
}
