using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    // The vehicle constants of GraphicsConstants, the program's name for the old VehicleUnitUnit
    // (Simulator/VehicleUnit/VehicleUnitUnit.cs, whose values these are, with the program's eVehFlags and history
    // records).
    public static partial class GraphicsConstants
    {
        /// <summary>
        /// This is the highest index, not a count. The arrays below therefore have 3 + 1 = 4
        /// entries, indices 0 to 3.
        /// </summary>
        public static readonly int MAX_ROUTE_STEPS_TO_APROVE = 3; // set to highest index covered
        /// <summary>
        /// ROUTE_STEP_APPROVED_AFTER[i] is the OR of VF_APPROVED_i through VF_APPROVED_3; for
        /// example, entry 2 holds steps 2 and 3. A new step means extending all three arrays and
        /// MAX_ROUTE_STEPS_TO_APROVE together.
        /// </summary>
        public static readonly eVehFlags[]
            ROUTE_STEP_APPROVED = { eVehFlags.VF_APPROVED_0, eVehFlags.VF_APPROVED_1, eVehFlags.VF_APPROVED_2, eVehFlags.VF_APPROVED_3 },
            ROUTE_STEP_COND_APPROVED = { eVehFlags.VF_COND_APPROVED_0, eVehFlags.VF_COND_APPROVED_1, eVehFlags.VF_COND_APPROVED_2, eVehFlags.VF_COND_APPROVED_3 },
            ROUTE_STEP_APPROVED_AFTER = { (eVehFlags.VF_APPROVED_0 | eVehFlags.VF_APPROVED_1 | eVehFlags.VF_APPROVED_2 | eVehFlags.VF_APPROVED_3),
                                          (eVehFlags.VF_APPROVED_1 | eVehFlags.VF_APPROVED_2 | eVehFlags.VF_APPROVED_3),
                                          (eVehFlags.VF_APPROVED_2 | eVehFlags.VF_APPROVED_3),
                                          (eVehFlags.VF_APPROVED_3) };
        /// <summary>
        /// Zero cast to eVehFlags, meaning no bits are set.
        /// </summary>
        public static readonly eVehFlags noFlags = 0;
        // the flags findVehToTrack is given for the lane to the right (no relation to a stopping vehicle asked) and for the
        // lane to the left (the vehicles there that attempt to change right, into this vehicle's lane)
        public static readonly eVehFlags noStopVehRelation = noFlags;
        public static readonly eVehFlags vfInLL = eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE;

        public static readonly int AGGRESSIVE_DRIVER_TYPE = 6;
        // the red ticks a sneaker waits in the node at most, and the default red ticks it waits, by driver type
        public static readonly int MAX_VEH_SNEAK_WAIT_RED_TICKS = 10;
        /// <summary>
        /// Indexed by driver type 0 to 9: type n waits n red ticks by default, all below
        /// MAX_VEH_SNEAK_WAIT_RED_TICKS (10).
        /// </summary>
        public static readonly int[] DEFAULT_SNEAK_MAX_WAIT_TIME = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        // a vehicle that is not approved yet asks for a gap when it is less than this (tenths of a second) from the stop bar
        public static readonly int MAX_GAP_TIME_TO_APPROVE = 100;

        // the vehicle history records, filled in by TVehicle.WriteVehHistoryRecord
        public static TVehicleBeginLink vLink = new TVehicleBeginLink() { mVehicleBeginLinkTag = SIM_HistoryRecordType.SIM_VEH_LINK_RECORD };
        /// <summary>
        /// These records are shared by every vehicle, and each tag is set once here. A record holds
        /// one vehicle's data only until the next write fills it.
        /// </summary>
        public static TVehiclePositionNode vPos = new TVehiclePositionNode() { mVehiclePositionNodeTag = SIM_HistoryRecordType.SIM_VEH_POSITION_RECORD };
        public static TVehicleRemove vRemove = new TVehicleRemove() { mVehicleRemoveTag = SIM_HistoryRecordType.SIM_VEH_REMOVE_RECORD };
        public static TVehicleStartNode vstart = new TVehicleStartNode() { mVehicleStartNodeTag = SIM_HistoryRecordType.SIM_VEH_START_RECORD };
    }
}
