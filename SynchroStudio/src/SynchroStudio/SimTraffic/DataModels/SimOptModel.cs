using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.DataModels
{
    /// <summary>
    /// TSimOptModel
    /// </summary>
    public class SimOptModel
    {
        /// <summary>
        /// Static, so every caller shares one instance; it stays null until something assigns it.
        /// </summary>
        public static TdmSimOptModel DmSimOptModel { get; set; }
    }

    /// <summary>
    /// data properties for <see cref="SimOptModel.DmSimOptModel"/>
    /// </summary>
    public class TdmSimOptModel : TOptimizationBase
    {
    }

}
