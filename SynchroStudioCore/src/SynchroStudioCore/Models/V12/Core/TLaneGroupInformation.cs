
/*
 * Four lane counts for a link: main lanes, left and right storage lanes, and lanes at exit.
 */
namespace SynchroStudioCore.Models.V12.Core
{
    public struct LanesNumberInfo 
    {
        public int linkMainLanesNumber;
        public int leftStorageLanesNum;
        public int rightStorageLanesNum;
        public int linkLanesNumberAtExit;
    }
}
