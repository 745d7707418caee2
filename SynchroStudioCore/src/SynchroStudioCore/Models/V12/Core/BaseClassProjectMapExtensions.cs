using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // `net.project.BingRegions[id]`, `.mNetBackObjList`, `.saveBingAnchorLatLon/Point`, `.BackgroundMapType`,
    // `.LiveBingLabelInvisible` (TfrmBing, the background window), the live map anchor (the map window): the map background of the network's project; an owner that is no project has none.
    public static class BaseClassProjectMapExtensions
    {
        extension(IBaseClass owner)
        {
            // Null, not an empty array, for an owner that is no CoreProject.
            public BingRegion[] BingRegions => (owner as CoreProject)?.BingRegions;

            public SimBackObjList mNetBackObjList => (owner as CoreProject)?.mNetBackObjList;

            public LatLon saveBingAnchorLatLon
            {
                // default stands for "no anchor" when the owner is no CoreProject, and the setter
                // then drops the value silently.
                get => (owner as CoreProject)?.saveBingAnchorLatLon ?? default;
                set { if (owner is CoreProject p) p.saveBingAnchorLatLon = value; }
            }

            public SynchroPoint saveBingAnchorPoint
            {
                get => (owner as CoreProject)?.saveBingAnchorPoint ?? default;
                set { if (owner is CoreProject p) p.saveBingAnchorPoint = value; }
            }

            // the map and Bing region windows' live map anchor (set field by field, so by reference: the owner is the
            // network's project), its test and its reset
            public ref LatLon LiveBingAnchorLatLon => ref ((CoreProject)owner).LiveBingAnchorLatLon;

            // A hard cast, unlike the getters above: a ref must point at a real field, so an owner
            // that is no CoreProject throws InvalidCastException here.
            public ref SynchroPoint LiveBingAnchorPoint => ref ((CoreProject)owner).LiveBingAnchorPoint;

            // False, not a throw, for an owner that is no project, so this can be tested before
            // the refs above are touched.
            public bool IsLiveBingAnchorSet() => (owner as CoreProject)?.IsLiveBingAnchorSet() ?? false;

            public void ClearLiveBingAnchor() => (owner as CoreProject)?.ClearLiveBingAnchor();

            // the map settings and background windows: the undo copy of a network (the project's ActiveNetwork is
            // BaseClassSimProjectExtensions')
            public void SaveForUndo(CoreNetwork net)
            {
                // Only a SynProject takes an undo copy; any other owner drops the request.
                if (owner is SynchroStudioCore.Synchro.SynProject p) p.SaveForUndo(net);
            }

            // the background window's: the project file (for relative image paths) and the background map settings
            public string FileName
            {
                // Empty, never null, for an owner that is no project.
                get => (owner as CoreProject)?.FileName ?? string.Empty;
                // SimTraffic's window closes a file it cannot simulate (`FrameSNet.project.FileName = ""`)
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
