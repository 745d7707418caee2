/*
 * Internal start and end position pair; both are 0 by default.
 */
namespace SynDelphiCustomGridUnit
{
    struct TSelection
    {
        public int StartPos;
        public int EndPos;
    }
}
