using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro
{
    // Moving a node (the map window's move-node tool, the node windows' X/Y boxes): the node is saved for
    // undo, gets its new point and is marked changed with the network.
    public partial class SynNetwork
    {
        public void MoveNetworkNode(int nodeId, PointInfo pt)
        {
            CoreNode node = NetNode(nodeId);
            // An unknown id changes nothing and records no undo.
            if (node == null)
            {
                return;
            }
            // Saved before the point changes, so an undo puts the node back where it was.
            SaveForUndo(nodeId);
            node.mCNodePoint = pt;
            node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_DATA_IS_CHANGED });
            mNetworkIsChanged = true;
        }
    }
}
