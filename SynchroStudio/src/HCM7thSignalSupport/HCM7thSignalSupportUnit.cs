/*
 * Keeps static state shared by the HCM 7th signal support code. It holds index constants that pair
 * each approach with phases 2, 4, 6 and 8. It holds five-slot arrays of approaches and of left,
 * through and right lane groups, which indices 1 to 4 fit. It also has two flags and a helper that
 * prepares the output folder.
 */
using SynchroStudio.Models.V12.Core;

namespace HCM7thSignalSupport
{
    public class HCM7thSignalSupportUnit
    {
        /// <summary>
        /// Marks an index that is not defined.
        /// </summary>
        public static readonly int HCM7th_NOT_DEFINED = -1;
        public static readonly int HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2 = 1;
        public static readonly int HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4 = 2;
        public static readonly int HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6 = 3;
        public static readonly int HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8 = 4;
        /// <summary>
        /// Length 5 so that the phase indices 1 to 4 can be used directly; slot 0 is not named by
        /// any constant here.
        /// </summary>
        public static TCApproach[] HCM7th_localApproaches { get; set; } = new TCApproach[5];
        public static TCLaneGroup[] HCM7th_localLeftLaneGroup { get; set; } = new TCLaneGroup[5];
        public static TCLaneGroup[] HCM7th_localThruLaneGroup { get; set; } = new TCLaneGroup[5];
        public static TCLaneGroup[] HCM7th_localRightLaneGroup { get; set; } = new TCLaneGroup[5];
        public static bool HCM7th_flagLanesModified { get; set; } = false;
        public static int HCM7th_approachIndexWithFakeThru { get; set; } = 0;

        public static string DoGetOutDir()
        {
            // The base folder string is joined directly with "HCM7th\", so it has to end with a
            // path separator.
            string dir = CommonConstants.CommonConstantsUnit.SynchroLocalAppDataFolder() + "HCM7th\\";
            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }

            // Each level is created only if it is missing, and the result ends with a backslash so
            // file names can be appended directly.
            dir = dir + "SynchroValues" + "\\";
            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }

            return dir;
        }
    }
}
