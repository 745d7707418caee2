/*
 * Declares the kinds of undo entry and the state of the last undo or redo; the second enum is
 * internal.
 */
using log4net;
using SynchroStudio.Models.V12.Scenario;

namespace SynchroStudio.Synchro.UndoManager
{
    public enum EUndoType { utChanging, utAdding, utDeleting };

    enum SIM_LastUndoAction { LAST_ACTION_NONE, LAST_ACTION_UNDO, LAST_ACTION_REDO };
}
