/*
 * Pairs each movement number 1 to 8 with its partner (1 with 6, 2 with 5, 3 with 8, 4 with 7),
 * lowers numbers above 8 by ten, and returns 0 for anything else.
 */
namespace HCM2010SignalSupport_ReadPhaseSettings
{
    public class HCM2010SignalSupport_ReadPhaseSettingsUnit
    {
        public static int getAdjacentMvmt(int Mvmt)
        {
            int result;
          switch (Mvmt)
          {
            case 1: result = 6; break;
            case 2: result = 5; break;
            case 3: result = 8; break;
            case 4: result = 7; break;
            case 5: result = 2; break;
            case 6: result = 1; break;
            case 7: result = 4; break;
            case 8: result = 3; break;
            default: result = 0; break;
          }

          // Numbers above 8 override the table's 0: 12 becomes 2 and 18 becomes 8.
          if (Mvmt > 8)
              result = Mvmt - 10;

          return result; 
        }
    }

}
