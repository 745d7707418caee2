// The sizes SynSplitPicModel draws phase arrows in (declared nowhere in the first commit; named from its callers):
// the phase settings' large arrows, the splits picture's small ones and the reports'.
namespace SynchroStudio.Synchro.Models
{
    public enum SplitPicDrawMode
    {
        LargeArrows,
        SmallArrows,
        Report
    }
}
