/*
 * Maps a NEMA movement number to its paired movement through a fixed switch: 1 and 6, 2 and 5, 3
 * and 8, and 4 and 7 map to each other. Any other number up to 8, such as 0 or a negative value,
 * falls to the default and gives 0.
 */
using SynchroStudioCore.Common.SupportClasses;

using SynchroStudioCore.Models;
using SynchroStudioCore.Common.MappedFields;

namespace SynchroStudioCore.Synchro.Models.HCM
{
    public class HCM_SignalSupport_ReadPhaseSettingsUnitBase
    {
        // Gets the adjacent movement in NEMA numbering.
        public static int getAdjacentMvmt(int Mvmt)
        {
            // Numbers above 8 skip the pairing and return Mvmt − 10 instead, so 11 gives 1 and 14
            // gives 4.
            int getAdjMvmt;
            switch (Mvmt)
            {
                case 1:
                    getAdjMvmt = 6;
                    break;
                case 2:
                    getAdjMvmt = 5;
                    break;
                case 3:
                    getAdjMvmt = 8;
                    break;
                case 4:
                    getAdjMvmt = 7;
                    break;
                case 5:
                    getAdjMvmt = 2;
                    break;
                case 6:
                    getAdjMvmt = 1;
                    break;
                case 7:
                    getAdjMvmt = 4;
                    break;
                case 8:
                    getAdjMvmt = 3;
                    break;
                default:
                    getAdjMvmt = 0;
                    break;
            }
            if (Mvmt > 8)
            {// For arrows such as 11, get the corrresponding phase number to check the adjacent phase.
                getAdjMvmt = Mvmt - 10;
            }
            return getAdjMvmt;
        }
    }
}
