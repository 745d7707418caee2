using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // `net.project.BingRegions[id]`, `.mNetBackObjList`, `.saveBingAnchorLatLon/Point` (TfrmBing, the background
    // window): the map background of the network's project; an owner that is no project has none.
    public static class BaseClassProjectMapExtensions
    {
        extension(IBaseClass owner)
        {
            public BingRegion[] BingRegions => (owner as CoreProject)?.BingRegions;

            public SimBackObjList mNetBackObjList => (owner as CoreProject)?.mNetBackObjList;

            public LatLon saveBingAnchorLatLon => (owner as CoreProject)?.saveBingAnchorLatLon ?? default;

            public SynchroPoint saveBingAnchorPoint => (owner as CoreProject)?.saveBingAnchorPoint ?? default;
        }
    }
}
