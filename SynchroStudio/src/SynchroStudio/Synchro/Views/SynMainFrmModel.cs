/*
 * Holds static state for the main frame: the main window, two strings taken from parameters, and a
 * fixed list of child form types. Nothing here assigns the window or the strings, so they stay
 * null and empty until other code sets them. The type list is the only member whose content is
 * fixed at load time, and it is built once when the statics initialize.
 */
using SynchroStudio.Synchro.Views;
using SynchroStudio.Synchro.Views.Scenario;
using SynchroStudio.Synchro.Views.HCM2010;
using SynchroStudio.Synchro.Views.HCM6TH;
using SynchroStudio.Synchro.Views.HCM7TH;
using System;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Only static members, so instances carry no state and all access goes through the type name.
    /// </summary>
    public class SynMainFrmModel
    {
        /// <summary>
        /// Auto-property with no initializer, so it reads as null until assigned; callers must not
        /// assume a window exists before then.
        /// </summary>
        public static SynMainFrm frmSynchroMain { get; set; }
        /// <summary>
        /// Defaults to an empty string rather than null, so length or equality tests work without a
        /// null check until something assigns it.
        /// </summary>
        public static string sFileFromParameters { get; set; } = string.Empty;
        /// <summary>
        /// Same empty-string default as the file name, and set independently of it.
        /// </summary>
        public static string sScenarioFromParameters { get; set; } = string.Empty;
        /// <summary>
        /// readonly fixes only the array reference; elements can still be replaced in place. The
        /// order is map and quick-access forms, scenario manager, then lane, volume, timing,
        /// signing and phase windows. Next come three blocks of fourteen HCM types, for 2010, 6th
        /// and 7th, each in the same vehicle, pedestrian, bicycle, roundabout, AWSC and TWSC
        /// sequence. Controller, overlap, simulate, detector, time-space, node edit and volume
        /// balance come last. Inserting an entry shifts the position of every entry after it.
        /// </summary>
        public static readonly Type[] arChildFormTypes = new Type[]{typeof(SynMapFrm), typeof(SynMapQuickAccessFrm), typeof(TviewScenarioManagerForm), typeof(TLaneWnd),
                                                                        typeof(TVolumeWnd), typeof(SynTimingFrm), typeof(SynSigningFrm), typeof(TPhaseWnd),
                                                                        typeof(HCM2010VehicleForm), typeof(HCM2010VehicleNodeForm),
                                                                        typeof(HCM2010PedForm), typeof(HCM2010.HCM2010PedNodeForm),
                                                                        typeof(HCM2010BicycleForm), typeof(HCM2010BicycleNodeForm),
                                                                        typeof(HCM2010RoundaboutForm), typeof(HCM2010RoundaboutNodeForm),
                                                                        typeof(HCM2010AWSCForm), typeof(HCM2010AWSCTWSCNodeForm),
                                                                        typeof(HCM2010AWSCLaneForm), typeof(HCM2010TWSCForm),
                                                                        typeof(HCM2010TWSCLaneForm), typeof(HCM2010TWSCPedForm),
                                                                        typeof(HCM6thVehicleForm), typeof(HCM6thVehicleNodeForm),
                                                                        typeof(HCM6thPedForm), typeof(HCM6TH.HCM6thPedNodeForm),
                                                                        typeof(HCM6thBicycleForm), typeof(HCM6thBicycleNodeForm),
                                                                        typeof(HCM6thRoundaboutForm), typeof(HCM6thRoundaboutNodeForm),
                                                                        typeof(HCM6thAWSCForm), typeof(HCM6thAWSCTWSCNodeForm),
                                                                        typeof(HCM6thAWSCLaneForm), typeof(HCM6thTWSCForm),
                                                                        typeof(HCM6thTWSCLaneForm), typeof(HCM6thTWSCPedForm),
                                                                        typeof(HCM7thVehicleForm), typeof(HCM7thVehicleNodeForm),
                                                                        typeof(HCM7thPedForm), typeof(HCM7TH.HCM7thPedNodeForm),
                                                                        typeof(HCM7thBicycleForm), typeof(HCM7TH.HCM7thBicycleNodeForm),
                                                                        typeof(HCM7thRoundaboutForm), typeof(HCM7thRoundaboutNodeForm),
                                                                        typeof(HCM7thAWSCForm), typeof(HCM7thAWSCTWSCNodeForm),
                                                                        typeof(HCM7thAWSCLaneForm), typeof(HCM7thTWSCForm),
                                                                        typeof(HCM7thTWSCLaneForm), typeof(HCM7thTWSCPedForm),
                                                                        typeof(SynVirtualControllerFrm), typeof(SynOverlapFrm), typeof(SynSimulateFrm), typeof(TDetectorWnd), typeof(SynTimeSpaceFrm),
                                                                        typeof(SynNodeEditFrm), typeof(TVolumeBalance)};

    }
}
