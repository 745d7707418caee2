namespace SynchroStudioCore.Models.V12.Core
{
    // A lane group with no through movement, the one lane of an unsignalized approach shared by the left and right
    // turns ("Shared L/R"; the lane window's presenters use it).
    public partial class CoreLaneGroup
    {
        /// <summary>
        /// Set by SetData's itNoThru item; any nonzero value means true.
        /// </summary>
        public bool mNoThru;
    }
}
