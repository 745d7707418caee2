/*
 * Holds the start and end positions of a selected range as ints.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    public struct TSelection
    {
        public int StartPos;
        public int EndPos;
    }
}
