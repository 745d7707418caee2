using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // Settings that only the legacy (V10) file has: they are kept so that a legacy file opened and saved
    // again as a legacy file keeps them.
    public partial class CoreNetwork
    {
        public bool mAttachedDXFOld;
        public bool mAttachedDXF;
        public int aclLinkOld;
        public int crMapBackOld;
        public int aclNamesOld;
        public bool ver32;
        public bool bMOEsCalced40;
        public bool bLoadRecalcNeeded40;
        public SynchroColor aclDiagOld;
        public bool bLoadRecalcNeededUnused;
        public double bmpPixelScale;
        public double bmpWorldScale;
        public SynchroPoint bmpPtPixels;
        public SynchroPoint bmpPtWorld;
        public bool mAttachedBitmapOld;
    }
}
