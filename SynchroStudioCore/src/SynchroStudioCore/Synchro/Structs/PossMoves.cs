/*
 * Records one candidate move through the node graph. It pairs the FromNode, NodeID and ToNode ids,
 * all 64-bit longs, with the DirectionEnum Move taken.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    //-----------------------------------------------------------------------------
    //	CPossMoves::AddPosMove -> SPossMovesRec
    //-----------------------------------------------------------------------------
    public struct PossMoves
    {
        public long FromNode;
        public long NodeID;
        public long ToNode;
        public DirectionEnum Move;
    };
}
