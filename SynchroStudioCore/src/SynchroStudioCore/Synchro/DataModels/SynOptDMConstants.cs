/*
 * Groups two sets of integer codes: four option selectors numbered 0 to 3, and seven column
 * selectors numbered 1 to 7, so no column constant uses 0.
 */
namespace SynchroStudioCore.Synchro.DataModels
{
    public class SynOptDMConstants
    {
        public const int OPT_DETAIL = 0;
        public const int OPT_CYCLE = 1;
        public const int OPT_CYCLE_NODE = 2;
        public const int OPT_DELAY = 3;

        public const int COL_FUEL = 1;
        public const int COL_AVGSPEED = 2;
        public const int COL_QUEUE50 = 3;
        public const int COL_QUEUE95 = 4;
        public const int COL_CO = 5;
        public const int COL_NOX = 6;
        public const int COL_VOC = 7;
    }
}
