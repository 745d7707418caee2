/*
 * Plain data structs for a recovery state with file names, simulation report choices and
 * time-space view settings. As structs they are copied on assignment, but the array fields arts
 * and timeSpaceColors are references, so copies share one array.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models {
    #region Structs
    public struct RecoveryInfo {
        public int state;
        public string filename;
        public string savefilename;
    }

    public struct SimReportSettings {
        public string sect;
        public int intSel;
        public string curZone;
        public SetOf<sReportOptionsEnum> options;
        public eReportSection section;
        public int maxArt;
        public string[] arts; // Alloca
    }

    public struct TimeSpaceSettings {
        public short timeSpaceHorzScale;
        public short timeSpaceVertScale;
        public int[] timeSpaceColors;
        public SetOf<sTSSetOptsEnum> options;
    }
    #endregion
}
