using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models;

namespace SynNetworkSUnit
{
    // The Synchro network unit's globals: the registry section under HKEY_CURRENT_USER where the program
    // keeps its options, the nesting count of the project's transactions (TSProject.BeginTrans/EndTrans),
    // and the window title of the licensed edition.
    public static class SynNetworkSUnitUnit
    {
        public static readonly string INISect = GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER;

        /// <summary>
        /// This is a count rather than a flag so that transactions can nest. Because it is static,
        /// there is one count for the whole process, not one per project.
        /// </summary>
        public static int gTransInCount;

        public static string AppTitle()
        {
            return SynNetworkSModel.AppTitle();
        }
    }
}
