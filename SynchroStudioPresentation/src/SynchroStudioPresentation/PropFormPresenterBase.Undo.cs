// A cell edit of a property window is one undo step, as Edit > Undo (the main window's Undo1Click, the project's
// UndoManager) takes it back: the network's transaction is opened, the column's node and the node at the other end
// of its approach (the link's data) are saved for undo, the value is written, the transaction is closed. The
// grid's cell commit (SynchroGridCell) writes through it.
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation
{
    public partial class PropFormPresenterBase
    {
        /// <summary>
        /// Wraps one cell write in a single network transaction so Edit &gt; Undo reverts it as one
        /// step. With no network the write runs at once and leaves nothing to undo.
        /// </summary>
        public void EditCell(Action write)
        {
            if (Network == null)
            {
                write();
                return;
            }
            // The transaction must be open before SaveForUndo, so the saved state is the state
            // from before the write.
            Network.BeginTrans(true);
            try
            {
                if (this is PropFormPresenter column && column.Node != null)
                {
                    // A column edit can change link data held on both ends of the approach, so
                    // both nodes are saved. Undo then restores both ends together.
                    Network.SaveForUndo(column.NodeId);
                    if (column.Approach != null)
                    {
                        Network.SaveForUndo(column.Approach.mAppSourceNodeId);
                    }
                }
                else if (this is NodePresenter node && node.NodeId > 0)
                {
                    Network.SaveForUndo(node.NodeId);
                }
                // The write comes after every SaveForUndo. If it came earlier, the saved state
                // would already hold the new value.
                write();
            }
            finally
            {
                // This sits in finally so the transaction is closed even when write throws. The
                // empty set passes no flags.
                Network.EndTrans(new SetOf<EFlagsEnum>());
            }
        }
    }
}
