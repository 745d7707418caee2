namespace SynchroStudioCore.Models.V12.Core
{
    // The HCM defaults that a node's sneakers and push-button settings are kept as differences from
    // (nodeScenario.mSneakersPerCycleDiff / mPortionPedsPushingButtonDiff).
    public static partial class NodeUnitUnit
    {
        // HCM signalized intersections: 2 left-turn sneakers per cycle; 51% of pedestrians push the button.
        public const float DEFAULT_SNEAKERS_PER_CYCLE = 2.0f;
        /// <summary>
        /// A fraction of pedestrians: 0.51 means 51 of every 100.
        /// </summary>
        public const double DEFAULT_PORTION_PEDS_PUSHING_BUTTON = 0.51;
    }
}
