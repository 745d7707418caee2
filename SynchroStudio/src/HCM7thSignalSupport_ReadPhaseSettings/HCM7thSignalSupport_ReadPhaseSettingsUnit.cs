/*
 * Maps a movement number to its partner on the same approach, matching the timer-assignment
 * groups: left 1, 3, 5 and 7 pair with through 6, 8, 2 and 4, and the reverse.
 */
namespace HCM7thSignalSupport_ReadPhaseSettings
{
    public class HCM7thSignalSupport_ReadPhaseSettingsUnit
    {
        public static int getAdjacentMvmt(int Mvmt)
        {
            int returnvalue = 0;
            switch (Mvmt)
            {
                case 1:
                    returnvalue = 6;
                    break;
                case 2:
                    returnvalue = 5;
                    break;
                case 3:
                    returnvalue = 8;
                    break;
                case 4:
                    returnvalue = 7;
                    break;
                case 5:
                    returnvalue = 2;
                    break;
                case 6:
                    returnvalue = 1;
                    break;
                case 7:
                    returnvalue = 4;
                    break;
                case 8:
                    returnvalue = 3;
                    break;
                default:
                    returnvalue = 0;
                    break;
            }
            // Any value above 8 returns Mvmt − 10, so right-turn movement 16 gives through 6. Zero
            // and negative values give 0.
            if (Mvmt > 8)
            {
                returnvalue = Mvmt - 10;
            }
            return returnvalue;
        }

        public HCM7thSignalSupport_ReadPhaseSettingsUnit()
        {
        }
    }
}
