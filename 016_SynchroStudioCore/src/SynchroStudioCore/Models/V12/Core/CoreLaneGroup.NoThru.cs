namespace SynchroStudioCore.Models.V12.Core
{
    // Written from its callers (the lane window's presenters, declared nowhere): a lane group with no through movement,
    // the one lane of an unsignalized approach shared by the left and right turns ("Shared L/R").
    public partial class CoreLaneGroup
    {
        public bool mNoThru;
    }
}
