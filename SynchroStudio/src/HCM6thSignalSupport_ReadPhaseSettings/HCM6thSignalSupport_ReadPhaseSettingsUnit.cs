/*
 * Maps a movement number to its paired movement, pairing 1 and 6, 2 and 5, 3 and 8, 4 and 7, the
 * same pairs GetCurrentPhaseDallas uses.
 */
namespace HCM6thSignalSupport_ReadPhaseSettings
{

    public class HCM6thSignalSupport_ReadPhaseSettingsUnit
    {
        public static int getAdjacentMvmt(int Mvmt)
        {
            int num;
            switch (Mvmt)
            {
                case 1:
                    num = 6;
                    break;
                case 2:
                    num = 5;
                    break;
                case 3:
                    num = 8;
                    break;
                case 4:
                    num = 7;
                    break;
                case 5:
                    num = 2;
                    break;
                case 6:
                    num = 1;
                    break;
                case 7:
                    num = 4;
                    break;
                case 8:
                    num = 3;
                    break;
                default:
                    num = 0;
                    break;
            }
            // Codes above 8 are right-turn codes such as 12, which yields through movement 2; 0
            // and negatives give 0.
            if (Mvmt > 8)
                num = Mvmt - 10;
            return num;
        }
    }
}
