/*
 * Holds the simulator's static default tables, with ten columns per table: some are named for
 * vehicle types (names, shapes, sizes, speeds) and some for driver behaviour (reactions, headways,
 * decelerations, safety factors). It also holds the route-step approval flag masks and shared
 * history record templates. Two-row tables keep two parallel rows of ten, and callers choose the
 * row and the column.
 */
#region using

using AdditionalClasses;
using GrapHelpUnit;
using Synchro3_00;
using SimCommonRecords;
using UnsignalUnit;
using NetworkUtilityUnit;
using DriverModelsUnit;
using System.Windows.Media.Media3D;
using SignalControllerUnit;
using HeapMgrUnit;
using Microsoft.Win32;

#endregion 

namespace VehicleUnit
{
    public class VehicleUnitUnit
    {
        /// <summary>
        /// This is the highest valid route-step index, not a count. The approval arrays below hold
        /// four entries, at indexes 0 to 3.
        /// </summary>
        public static readonly int MAX_ROUTE_STEPS_TO_APROVE = 3; // set to highest index covered
        /// <summary>
        /// Entry i of ROUTE_STEP_APPROVED and ROUTE_STEP_COND_APPROVED is the single flag for step
        /// i. Entry i of ROUTE_STEP_APPROVED_AFTER ORs the approved flags of steps i through 3, so
        /// index 2 gives VF_APPROVED_2|VF_APPROVED_3.
        /// </summary>
        public static readonly eVehFlags[] 
            ROUTE_STEP_APPROVED = {eVehFlags.VF_APPROVED_0,eVehFlags.VF_APPROVED_1,eVehFlags.VF_APPROVED_2,eVehFlags.VF_APPROVED_3},
            ROUTE_STEP_COND_APPROVED = {eVehFlags.VF_COND_APPROVED_0,eVehFlags.VF_COND_APPROVED_1,eVehFlags.VF_COND_APPROVED_2,eVehFlags.VF_COND_APPROVED_3},
            ROUTE_STEP_APPROVED_AFTER = {(eVehFlags.VF_APPROVED_0|eVehFlags.VF_APPROVED_1|eVehFlags.VF_APPROVED_2|eVehFlags.VF_APPROVED_3),
                                                            (eVehFlags.VF_APPROVED_1|eVehFlags.VF_APPROVED_2|eVehFlags.VF_APPROVED_3),
                                                            (eVehFlags.VF_APPROVED_2|eVehFlags.VF_APPROVED_3),
                                                            (eVehFlags.VF_APPROVED_3) };
        /// <summary>
        /// This is an empty flag mask, used as a start value or to compare a masked result against.
        /// </summary>
        public static readonly eVehFlags noFlags = 0;

        public static readonly double SIM_ENTER_SLOW_DOWN_TRAFFIC = 0.7;
        public static readonly int AGGRESSIVE_DRIVER_TYPE = 6;
        /// <summary>
        /// This is one more than the largest entry of DEFAULT_SNEAK_MAX_WAIT_TIME, whose entries
        /// equal their own index, 0 to 9.
        /// </summary>
        public static readonly int MAX_VEH_SNEAK_WAIT_RED_TICKS = 10;
        public static readonly int[] DEFAULT_SNEAK_MAX_WAIT_TIME = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

        /// <summary>
        /// Each row has ten columns. The second row's values are larger than the first's by a
        /// near-constant ratio, for example 12 and 36 here.
        /// </summary>
        public static readonly double[,] defyellowDecel = { { 12, 12, 12, 12, 12, 11, 10, 9, 8, 7 }, { 36, 36, 36, 36, 36, 33, 30, 27, 24, 21 } };
        public static readonly int[] defSpeedFactor100 = { 85, 88, 92, 95, 98, 102, 105, 108, 112, 115 };
        public static readonly double[,] defyieldDecel = { { 10, 9, 8, 7, 6, 5, 4, 4, 3, 3 }, { 30, 27, 24, 21, 18, 15, 12, 12, 9, 9 } };

        public static readonly int[] defyellowReact10 = { 7, 9, 10, 10, 12, 13, 13, 14, 14, 17 };
        public static readonly int[] defgreenReact10 = { 8, 7, 6, 6, 5, 5, 5, 4, 3, 2 };

        public static readonly int[] defHeadway0 = { 65, 63, 60, 58, 55, 45, 42, 40, 37, 35 };
        public static readonly int[] defHeadway20 = { 180, 170, 160, 150, 140, 120, 110, 100, 90, 80 };
        public static readonly int[] defHeadway50 = { 220, 200, 190, 180, 170, 150, 140, 130, 120, 100 };
        /// <summary>
        /// These values are identical to defHeadway50, so the two defaults give equal headways.
        /// </summary>
        public static readonly int[] defHeadway80 = { 220, 200, 190, 180, 170, 150, 140, 130, 120, 100 };

        public static readonly int[] defGapFactor = { 115, 112, 110, 105, 100, 100, 95, 90, 88, 85 };
        public static readonly int[] defdeltaPlus = { 150, 150, 150, 150, 150, 20, 20, 20, 12, 12 };
        public static readonly int[] defDelta = { 23, 23, 23, 10, 10, 10, 10, 10, 5, 5 };

        /* safety factors */
        public static readonly int[] DefMandFactor = { 200, 170, 150, 135, 110, 90, 80, 70, 60, 50 };
        public static readonly int[] DefPositFactor = { 150, 140, 130, 120, 110, 95, 90, 80, 70, 60 };
        
        public static readonly int[] defAvgLaneChangeTime = { 55, 50, 45, 40, 35, 30, 25, 20, 15, 10 };
        public static readonly int[] defLaneChangeVariance = { 10, 10, 10, 20, 20, 20, 30, 30, 30, 30 };

        /// <summary>
        /// These arrays line up by column. For example, column 6 is "Bus" with shape "Bus", fleet
        /// 2, occupancy 200 and table index 7.
        /// </summary>
        public static readonly string[] defName = { "Car1", "Car2", "Truck SU", "SemiTrk1", "SemiTrk2", "Truck DB", "Bus", "Carpool1", "Carpool2", "" };
        public static readonly string[] defShape = { "Car", "Car", "Truck", "SemiTrk", "SemiTrk", "DBTruck", "Bus", "Car", "Car", "Car" };
        public static readonly int[] defOccurance = { 64, 16, 60, 10, 5, 5, 20, 16, 4, 0 };

        public static readonly int[,] defMaxSpeed = { { 80, 80, 80, 72, 65, 65, 70, 80, 80, 75 }, { 128, 128, 128, 115, 104, 104, 112, 128, 128, 120 } };
        public static readonly int[,] deflength10 = { { 160, 140, 350, 530, 530, 640, 400, 160, 140, 160 }, { 488, 426, 1067, 1616, 1616, 1950, 1220, 488, 426, 488 } };
        public static readonly int[,] defwidth10 = { { 60, 60, 80, 80, 80, 80, 80, 60, 60, 60 }, { 180, 180, 240, 240, 240, 240, 240, 180, 180, 180 } };

        public static readonly int[] deffleet = { 0, 0, 1, 1, 1, 1, 2, 3, 3, 0 };
        public static readonly int[] defoccupancy10 = { 13, 13, 12, 12, 12, 12, 200, 28, 28, 13 };

        public static readonly int[] defdischarge100 = { 100, 100, 120, 120, 120, 120, 120, 100, 100, 100 };
        /// <summary>
        /// The table indexes repeat. Columns 7 and 9 map to 1 and column 8 maps to 2, the same as
        /// columns 0 and 1.
        /// </summary>
        public static readonly int[] defTableIndex = { 1, 2, 3, 4, 5, 6, 7, 1, 2, 1 };

        // syn8 index values defaults
        public static readonly int[] defpercETC = { 10, 10, 5, 5, 5, 5, 20, 20, 20, 10 };
        public static readonly int[] defpercExact = { 20, 20, 0, 0, 0, 0, 0, 30, 30, 20 };
        public static readonly int[] defpercViolator100 = { 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 };
        /// <summary>
        /// This is the global vehicle type set, created when the class loads. Its public setter
        /// lets other code replace the whole set.
        /// </summary>
        public static TVehicleTypes gVehTypes { get; set; } = new TVehicleTypes();

        /// <summary>
        /// Each history record template is created with its record tag already set. Because each is
        /// a single static instance, a field written by one user is seen by every other.
        /// </summary>
        public static SimCommonRecords.TVehicleBeginLink vLink = new SimCommonRecords.TVehicleBeginLink() {mVehicleBeginLinkTag = SIM_HistoryRecordType.SIM_VEH_LINK_RECORD };
        public static SimCommonRecords.TVehiclePositionNode vPos = new SimCommonRecords.TVehiclePositionNode() { mVehiclePositionNodeTag = SIM_HistoryRecordType.SIM_VEH_POSITION_RECORD };
        public static SimCommonRecords.TVehicleRemove vRemove = new SimCommonRecords.TVehicleRemove() { mVehicleRemoveTag = SIM_HistoryRecordType.SIM_VEH_REMOVE_RECORD };
        public static SimCommonRecords.TVehicleStartNode vstart = new SimCommonRecords.TVehicleStartNode() { mVehicleStartNodeTag = SIM_HistoryRecordType.SIM_VEH_START_RECORD };
    };
}
