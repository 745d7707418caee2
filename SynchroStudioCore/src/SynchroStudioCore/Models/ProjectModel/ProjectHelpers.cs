using System.IO;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.SupportClasses
{
    // Members that CoreProject's save uses.
    public partial class GrapHelpUnitUnit
    {
        /// <summary>The name an existing file is renamed to before it is saved over.</summary>
        public static string MakeBackupName(string aFileName)
        {
            // Only the last extension is replaced, e.g. "a.b.sp" becomes "a.b.bak". Files that
            // differ only in extension therefore share one backup name.
            return Path.ChangeExtension(aFileName, ".bak");
        }
    }
}

namespace SynchroStudioCore.Models.V12.Core
{
    public static partial class NetworkUnitUnit
    {
        /// <summary>mSampleFileFlag of a project saved by the program in its sample-making mode.</summary>
        public const int SIM_SAMPLE_FILE_FLAG = 1;
    }

    public partial class CoreNetwork
    {
        /// <summary>The centre of the network view, kept with the background settings ("Back70:" CenterX/CenterY).</summary>
        public PointInfo2D mSceneCenter;
    }
}
