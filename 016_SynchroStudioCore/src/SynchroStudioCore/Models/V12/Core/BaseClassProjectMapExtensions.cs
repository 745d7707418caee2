using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // `net.project.BingRegions[id]`, `.mNetBackObjList`, `.saveBingAnchorLatLon/Point`, `.FileName`, `.BackgroundMapType`,
    // `.LiveBingLabelInvisible` (TfrmBing, the background window): the map background of the network's project; an owner that is no project has none.
    public static class BaseClassProjectMapExtensions
    {
        extension(IBaseClass owner)
        {
            public BingRegion[] BingRegions => (owner as CoreProject)?.BingRegions;

            public SimBackObjList mNetBackObjList => (owner as CoreProject)?.mNetBackObjList;

            public LatLon saveBingAnchorLatLon => (owner as CoreProject)?.saveBingAnchorLatLon ?? default;

            public SynchroPoint saveBingAnchorPoint => (owner as CoreProject)?.saveBingAnchorPoint ?? default;

            // the background window's: the project file (for relative image paths) and the background map settings
            public string FileName
            {
                get => (owner as CoreProject)?.FileName ?? string.Empty;
                // mw-sim (issue 13): SimTraffic's window closes a file it cannot simulate (`FrameSNet().project.FileName = ""`)
                set { if (owner is CoreProject p) p.FileName = value; }
            }

            public eBackgroundMapType BackgroundMapType
            {
                get => (owner as CoreProject)?.BackgroundMapType ?? default;
                set { if (owner is CoreProject p) p.BackgroundMapType = value; }
            }

            public bool LiveBingLabelInvisible
            {
                get => (owner as CoreProject)?.LiveBingLabelInvisible ?? false;
                set { if (owner is CoreProject p) p.LiveBingLabelInvisible = value; }
            }
        }
    }
}
