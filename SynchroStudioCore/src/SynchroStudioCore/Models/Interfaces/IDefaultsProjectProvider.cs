using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.Interfaces {
    /// <summary>
    /// LoadDefaultsProject returns 1 instead of an error when no defaults exist, so callers must
    /// treat 1 as a usable default-settings result.
    /// </summary>
    public interface IDefaultsProjectProvider {
        System.Guid DefaultNetworkID { get; }
        int DefaultIniFileVersion { get; }

        /// <summary>
        /// Loads the default project.
        /// </summary>
        /// <returns>0 for success, -1 on error, 1 if defaults not found using default settings</returns>
        /// <param name="project">The project to contain the results.</param>
        /// <param name="user">Use application data folder if blank.</param>
        Result<int> LoadDefaultsProject(TCProject project, string user = "");
        bool IsProjectDefaultsProject(TCProject project);
        void DefaultsProjectChanged();
    }
}
