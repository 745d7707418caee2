using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // `net.project.ProjectModel` (TLaneFile, TTimingFile): a network's owner is its project (an ICoreProject), whose
    // session model this gives; an owner that is not a project has none.
    public static class BaseClassProjectExtensions
    {
        extension(IBaseClass owner)
        {
            // Null, not an exception, when the owner is no ICoreProject, so a caller must test the
            // model before using it.
            public SynchroProjectModel ProjectModel => (owner as ICoreProject)?.ProjectModel;

            // `net.project.mSampleFileFlag` (SimNetwork.AllowQuick): the project's sample-file flag, 0 for an owner that is no project.
            public int mSampleFileFlag => (owner as CoreProject)?.mSampleFileFlag ?? 0;

            // `currentNode.mNodeNet.mIsMetric` (the HCM 2010 TWSC support): the network's unit flag, false for an owner that is no network.
            public bool mIsMetric => (owner as CoreNetwork)?.mIsMetric ?? false;
        }
    }
}
