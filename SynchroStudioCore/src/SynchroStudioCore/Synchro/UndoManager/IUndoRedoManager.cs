/*
 * Defines the undo/redo contract. Changes are announced through the Changing methods, keyed by a
 * network Guid and node ids or an EUndoType. BeginUndoRecord and EndUndoRecord bracket a group of
 * changes. CanUndo and CanRedo report whether PerformUndo or PerformRedo has anything to apply.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.UndoManager
{
    public interface IUndoRedoManager
    {
        void Dispose();
        bool CanRedo();
        bool CanUndo();
        void BeginUndoRecord();
        void Clear();
        void EndUndoRecord();
        void ChangingNodeId(Guid networkId, int oldId, int newId);
        void ChangingNode(Guid networkId, int node, EUndoType undoType);
        void ChangingNetwork(Guid networkId, EUndoType undoType);
        void ChangingActiveNetwork();
        void PerformRedo();
        void PerformUndo();
    }
}
