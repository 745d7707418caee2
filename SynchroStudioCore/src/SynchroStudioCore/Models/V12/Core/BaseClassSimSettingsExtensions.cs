using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // `net.project.CreateNetIniFileObject()` (SimCIActuateConfigHelper and 35 more lines): a network's owner is its
    // project, whose network settings (ISimSettings) this opens.
    public static class BaseClassSimSettingsExtensions
    {
        extension(IBaseClass owner)
        {
            // A hard cast, so an owner that is no CoreProject throws instead of returning null
            // settings.
            public ISimSettings CreateNetIniFileObject() => ((CoreProject)owner).CreateNetIniFileObject();
        }
    }
}
