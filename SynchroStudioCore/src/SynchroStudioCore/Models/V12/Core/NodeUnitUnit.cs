namespace SynchroStudioCore.Models.V12.Core
{
    // The node unit's constants: a node's approaches are numbered 1 to 9 (mApproachs[1..9]).
    public static partial class NodeUnitUnit
    {
        /// <summary>
        /// IDs start at 1, so an array indexed directly by approach ID needs 10 slots.
        /// </summary>
        public const int gMinApproachId = 1;
        public const int gMaxApproachId = 9;
    }
}
