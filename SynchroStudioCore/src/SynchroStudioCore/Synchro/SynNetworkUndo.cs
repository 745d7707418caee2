using System.Linq;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro
{
    // A Synchro network's transactions are its project's (as TSProject ran them): they open and close the
    // project's transaction, and a node saved for undo is recorded in the project's undo manager before it
    // changes, so that an optimization or merge can be undone (the optimizer dialogs undo a cancelled run).
    public partial class SynNetwork
    {
        /// <summary>
        /// Checked before the base call, so a node goes to the undo manager only the first time it
        /// enters UndoNodes, and only while it still exists in the network.
        /// </summary>
        private SynProject UndoProject => project as SynProject;

        public override void BeginTrans(bool bRecordUndo)
        {
            base.BeginTrans(bRecordUndo);
            UndoProject?.BeginTrans(bRecordUndo);
        }

        public override void EndTrans(SetOf<EFlagsEnum> flags)
        {
            base.EndTrans(flags);
            UndoProject?.EndTrans(flags);
        }

        public override void SaveForUndo(int nde)
        {
            bool recorded = UndoNodes.Contains(nde);
            base.SaveForUndo(nde);
            if (!recorded && UndoNodes.Contains(nde) && NetNode(nde) != null)
            {
                UndoProject?.UndoManager.ChangingNode(NetworkID, nde, EUndoType.utChanging);
            }
        }
    }
}
