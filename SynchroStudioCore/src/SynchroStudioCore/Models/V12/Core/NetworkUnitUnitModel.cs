using System;

namespace SynchroStudioCore.Models.V12.Core
{
    // The network unit's class table and the HCM defaults of the network settings.
    public static partial class NetworkUnitUnit
    {
        // The class made for each object type, indexed by (eObjType - OT_NET): network, node, intersection,
        // approach, lane group, bend, signal, unsignalized, phase, time plan, detector template. The file
        // readers construct through a network factory's ClassRefs: this table, or the Synchro or SimTraffic one.
        public static Type[] classrefs =
        {
            typeof(CoreNetwork),
            typeof(CoreNode),
            typeof(CoreIntersection),
            typeof(CoreApproach),
            typeof(CoreLaneGroup),
            typeof(CoreBend),
            typeof(CoreSignal),
            typeof(CoreUnsig),
            typeof(CorePhase),
            typeof(CoreTimePlan),
            typeof(CoreDetectTemplate),
        };

        /// <summary>
        /// These alias CoreNetwork's constants, so the two names always hold the same value.
        /// </summary>
        public const float DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY = CoreNetwork.DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY;
        public const float DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY = CoreNetwork.DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY;
        public const float DEFAULT_PASSENGER_CAR_EQUIVALENT = CoreNetwork.DEFAULT_PASSENGER_CAR_EQUIVALENT;
        public const float DEFAULT_HEAVY_VEH_EQUIVALENCY_FACTOR = CoreNetwork.DEFAULT_PASSENGER_CAR_EQUIVALENT;
        public const float DEFAULT_FOLLOW_UP_TIME_SHARED = CoreNetwork.DEFAULT_FOLLOW_UP_TIME_SHARED;
    }
}
