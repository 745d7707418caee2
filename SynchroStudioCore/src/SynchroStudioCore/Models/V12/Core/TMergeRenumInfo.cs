/*
 * Builds per-node-ID tables for merging and renumbering, starting as an identity mapping with
 * every replace flag cleared.
 */
using static SynchroStudioCore.Models.V12.Core.CoreNetwork;

namespace SynchroStudioCore.Models.V12.Core
{
    public class TMergeRenumInfo
    {
        public bool[] bReplace = new bool[MAX_NODE_ID + 1];
        public short[] newNde = new short[MAX_NODE_ID + 1];

        public TMergeRenumInfo()
        {
            // Starts at 1, so slot 0 keeps its default of 0 and false, and node IDs index the
            // arrays directly.
            for (int i = 1; i <= MAX_NODE_ID; i++)
            {
                newNde[i] = (short)i;
                bReplace[i] = false;
            }
        }
    }
}
