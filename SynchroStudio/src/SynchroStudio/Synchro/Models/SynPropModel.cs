/*
 * Holds one process-wide flag, bInPost, as static state.
 */
namespace SynchroStudio.Synchro.Models
{
    public class SynPropModel
    {
        public static bool bInPost { get; set; }
    }
}
