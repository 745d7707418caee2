/*
 * Lists every child window kind, starting with cwNone at 0. After the map, scenario and editor
 * windows come three HCM families (2010, 6th and 7th). Each family has the same fourteen forms:
 * auto, node, pedestrian, bicycle, roundabout, AWSC and TWSC. The list ends with the controller,
 * overlap, simulation, detector, time-space, node edit and volume balance windows.
 */
namespace SynChildFormUnit
{
    public enum eChildWindow
    {
        /// <summary>
        /// Values are positional, so inserting a member anywhere shifts the number of every later
        /// member.
        /// </summary>
        cwNone, cwMap, cwMapAccess, cwScenarioManager, cwLane, cwVolume, cwTiming, cwPhase, cwHCM2010AutoForm, cwHCM2010NodeForm, cwHCM2010PedForm,
        cwHCM2010PedNodeForm, cwHCM2010BicycleForm, cwHCM2010BicycleNodeForm, cwHCM2010RoundaboutPropertyForm, cwHCM2010RoundaboutNodeForm,
        cwHCM2010AWSCForm, cwHCM2010AWSCNodeForm, cwHCM2010AWSCLaneForm, cwHCM2010TWSCForm, cwHCM2010TWSCLaneForm, cwHCM2010TWSCPedForm,
        cwHCM6thAutoForm, cwHCM6thNodeForm, cwHCM6thPedForm, cwHCM6thPedNodeForm, cwHCM6thBicycleForm, cwHCM6thBicycleNodeForm, cwHCM6thRoundaboutPropertyForm, cwHCM6thRoundaboutNodeForm,
        cwHCM6thAWSCForm, cwHCM6thAWSCNodeForm, cwHCM6thAWSCLaneForm, cwHCM6thTWSCForm, cwHCM6thTWSCLaneForm, cwHCM6thTWSCPedForm,
        cwHCM7thAutoForm, cwHCM7thNodeForm, cwHCM7thPedForm, cwHCM7thPedNodeForm, cwHCM7thBicycleForm, cwHCM7thBicycleNodeForm, cwHCM7thRoundaboutPropertyForm, cwHCM7thRoundaboutNodeForm,
        cwHCM7thAWSCForm, cwHCM7thAWSCNodeForm, cwHCM7thAWSCLaneForm, cwHCM7thTWSCForm, cwHCM7thTWSCLaneForm, cwHCM7thTWSCPedForm, cwVirtualController, cwOverlaps,
        cwSimulate, cwDetector, cwTimeSpace, cwNodeEdit, cwVolBalance };
}
