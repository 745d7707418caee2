/*
 * Implements IUndoRedoManager with no effect. Nothing is recorded, every call returns at once, and
 * CanUndo and CanRedo both report false, so callers that check them never undo or redo.
 */
#region

using System;

using SynchroStudioCore.Common.SupportClasses;

#endregion

namespace SynchroStudioCore.Synchro.UndoManager
{
    public class DummyUndoRedoManager : IUndoRedoManager
    {
        /// <summary>
        /// Holds nothing to release, so disposing does nothing.
        /// </summary>
        public void Dispose()
        {
        }

        #region Public Methods and Operators

        public bool CanRedo()
        {
            return false;
        }

        public bool CanUndo()
        {
            return false;
        }

        public void BeginUndoRecord()
        {
        }

        public void Clear()
        {
        }

        public void EndUndoRecord()
        {
        }

        public void ChangingNodeId(Guid networkId, int oldId, int newId)
        {
        }

        public void ChangingNode(Guid networkId, int node, EUndoType undoType)
        {
        }

        public void ChangingNetwork(Guid networkId, EUndoType undoType)
        {
        }

        public void ChangingActiveNetwork()
        {
        }

        public void PerformRedo()
        {
        }

        public void PerformUndo()
        {
        }

        #endregion
    }
}
