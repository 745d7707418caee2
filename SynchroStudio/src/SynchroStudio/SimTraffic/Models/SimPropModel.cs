/*
 * Holds one process-wide static flag, bInPost, which starts false.
 */
namespace SynchroStudio.SimTraffic.Models
{
    /// <summary>
    /// TSimPropModel
    /// </summary>
    public class SimPropModel
    {
        public static bool bInPost { get; set; }
    }
}
