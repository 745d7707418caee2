// The enums and limits that HCM2010_TWSCSupport and HCM6th_TWSCSupport name. Values from what the callers do with
// them: the approach slots 1..9 of a node (the 7th edition's support loops `for (i = 1; i <= 9; i++)`), the engine's
// node type 3 for an unsignalized node and its return codes (0 done, 2 computed with an error: the TWSC engine
// stand-in's codes), the display data kinds of GetDataToBeDisplayedForCurrentLaneGroup (0 delay, 1 LOS, 2 v/c:
// TVolDiagram's calls), the struct sizes (HCM2010_IntersectionInformationT 10 approaches, HCM2010_ApproachInformationT
// 8 movements) and the 300 s delay mark.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    /// <summary>
    /// These members bound the approach slots 1..9 that node loops walk.
    /// </summary>
    public enum ApproachIndexEnum
    {
        EastApp = 1,
        NWApp = 9
    }

    public enum Approach
    {
        SIM_NORTH_APPROACH = 1,
        /// <summary>
        /// Slot 9 counts as invalid here, while ApproachIndexEnum names the same slot NWApp.
        /// </summary>
        SIM_INVALID_APPROACH = 9
    }

    public enum HCM2010_nodeType
    {
        NODE_TYPE_TWSC = 3
    }

    /// <summary>
    /// Code 1 has no name here.
    /// </summary>
    public enum HCM2010_ModuleError
    {
        MODULE_RESULT_SUCCESS = 0,
        MODULE_RESULT_CALCULATION_ERROR = 2
    }

    public enum HCM2010_DataType
    {
        Delay = 0,
        LOS = 1,
        V_c = 2
    }

    public enum DataLimits
    {
        HCM2010_MOVEMENT_DIRECTION_COUNT = 8,
        /// <summary>
        /// A size of 10 covers approach indices 0..9, so slot 9 fits.
        /// </summary>
        HCM2010_MOVEMENT_APPROACH_COUNT = 10,
        Secs300Per_HourPer_Lane = 300
    }
}

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    // `ApproachId <= (int)ApproachEnum.PED` (HCM7thVehicleEventHandler): slot 5 of a node's approaches is the
    // pedestrian one (CoreApproach.APPROACH_WORLD_POINT_LABELS[4] = "PED"); the legs before it are the ones with phases.
    public enum ApproachEnum
    {
        /// <summary>
        /// Approaches with ids up to and including 5 pass the ApproachId &lt;= PED check.
        /// </summary>
        PED = 5
    }
}
