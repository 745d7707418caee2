namespace SynchroStudioCore.Synchro.Constants
{
    // The map window's field callbacks: the field whose callbacks run when the selected node changes.
    public static partial class SynConstants
    {
        /// <summary>
        /// The node-change callbacks are found by this field name.
        /// </summary>
        public const string fieldIDNodeID = "NodeID";
    }
}
