/*
 * Keeps bounded undo and redo stacks of UndoRedoHelper records for one project. A change is
 * captured by BeginUndoRecord, then the Changing methods, which all write to the newest record,
 * then EndUndoRecord, which drops the record if nothing changed. PerformUndo and PerformRedo
 * replay the top record inside a project transaction while a new record fills on the opposite
 * stack, then pop the replayed record. Log output goes to log4net only when logging is turned on.
 */
#region

using System;
using System.Reflection;
using log4net;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

#endregion

namespace SynchroStudioCore.Synchro.UndoManager
{
    public class MainUndoRedoManager : IDisposable, IUndoRedoManager
    {
        

        #region Fields

        private bool _disposedValue;

        private int _mRedoTransactionsNumber;

        private readonly TCProject _mUndoManagerProject;

        private int _mUndoTransactionsNumber;

        /// <summary>
        /// Stays the NullLogger unless logging is requested. Whether it was replaced also decides
        /// whether new helpers are created with logging on.
        /// </summary>
        private readonly ILog _log = NullLogger.Instance;

        /// <summary>
        /// Both stacks are 1-based: slot 1 holds the newest record, slots up to the matching count
        /// are filled, and slot 0 is not used.
        /// </summary>
        private readonly UndoRedoHelper[] _mRedoTransactions = new UndoRedoHelper[CommonConstants.MAX_UNDO + 1];

        private readonly UndoRedoHelper[] _mUndoTransactions = new UndoRedoHelper[CommonConstants.MAX_UNDO + 1];

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Leaves the project unset. PerformUndo and PerformRedo call BeginTrans on the project, so
        /// they need the constructor that takes one.
        /// </summary>
        public MainUndoRedoManager(bool logging = false)
        {
            if (logging) _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        }

        public MainUndoRedoManager(TCProject project, bool logging) : this(logging)
        {
            _mUndoManagerProject = project;
            _mUndoTransactionsNumber = 0;
            _mRedoTransactionsNumber = 0;
            _log.Debug("Loaded TUndoManager");
        }

        #endregion

        #region Public Methods and Operators

        public bool CanRedo()
        {
            return _mRedoTransactionsNumber > 0;
        }

        public bool CanUndo()
        {
            return _mUndoTransactionsNumber > 0;
        }

        /// <summary>
        /// Opening a record for a new change empties the redo stack, so nothing undone earlier can
        /// be redone after it.
        /// </summary>
        public void BeginUndoRecord()
        {
            AddUndoRecord();
            ClearRedoStack();
            _log.Debug("Begin undo record.");
        }

        public void Clear()
        {
            ClearUndoStack();
            ClearRedoStack();
        }

        public void EndUndoRecord()
        {
            // With no open record there is nothing to close, so the call is logged and ignored;
            // each Changing method below does the same.
            if (_mUndoTransactionsNumber == 0)
            {
                _log.Debug("Error: Attempted to end undo record, but no undo transactions exist.");
                return;
            }

            _mUndoTransactions[1].EndUndoTrans();
            // A record with no changes is discarded so it neither takes a stack slot nor becomes
            // an empty undo step.
            if (!_mUndoTransactions[1].mUndoTransChanged)
            {
                _log.Debug("Attempted to end undo record, but no changes exist to record. Removing undo record.");
                RemoveUndo();
            }

            _log.Debug(
                $"Ended undo record. Undo count: ({_mUndoTransactionsNumber}) Redo count: ({_mRedoTransactionsNumber})");
        }

        public void ChangingNodeId(Guid networkId, int oldId, int newId)
        {
            if (_mUndoTransactionsNumber == 0)
            {
                _log.Debug(
                    $"Error: Attempted to save node id change, but no undo records exist. NetworkID:({networkId}) Old Id:({oldId}) New Id:({newId})");
                return;
            }

            // Changes always go to slot 1, the record opened by the last BeginUndoRecord.
            _mUndoTransactions[1].ChangingNodeId(networkId, oldId, newId);
            _log.Debug($"Id Change recorded. NetworkID:({networkId}) Old Id:({oldId}) New Id:({newId})");
        }

        public void ChangingNode(Guid networkId, int node, EUndoType undoType)
        {
            if (_mUndoTransactionsNumber == 0)
            {
                _log.Debug(
                    $"Error: Attempted to save node change, but no undo records exist. Type:({undoType}) NetworkID:({networkId}) Node:({node})");
                return;
            }

            _mUndoTransactions[1].ChangingNode(networkId, node, undoType);
            _log.Debug($"Node Change recorded. Type:({undoType}) NetworkID:({networkId}) Node:({node})");
        }

        public void ChangingNetwork(Guid networkId, EUndoType undoType)
        {
            if (_mUndoTransactionsNumber == 0)
            {
                _log.Debug($"Error: Attempted to save network change, but no undo records exist. ({networkId})");
                return;
            }

            _mUndoTransactions[1].ChangingNetwork(networkId, undoType);
            _log.Debug($"Network change recorded. Type:({undoType}) NetworkID:({networkId})");
        }

        public void ChangingActiveNetwork()
        {
            if (_mUndoTransactionsNumber == 0)
            {
                _log.Debug("Error: Attempted to save active network change, but no undo records exist.");
                return;
            }

            _mUndoTransactions[1].ChangingActiveNetwork();
            _log.Debug("Active network changed.");
        }

        public void PerformRedo()
        {
            _log.Debug("Performing redo...");
            if (!CanRedo()) return;

            // A new undo record is pushed without emptying the redo stack, unlike BeginUndoRecord,
            // and the top redo record is replayed into it. If the replay records nothing, the new
            // undo record is removed. The project transaction ends flagged efInUndo.
            _mUndoManagerProject.BeginTrans(false);
            AddUndoRecord();
            _mRedoTransactions[1].PerformUndoTrans(_mUndoTransactions[1]);

            if (!_mUndoTransactions[1].mUndoTransChanged)
            {
                _log.Debug("Redo attempted, but no changes exist in redo record. Redo record removed.");
                RemoveUndo();
            }

            RemoveRedo();

            // The cast needs the active network to be a TSNetwork; any other type throws
            // InvalidCastException.
            _mUndoManagerProject.EndTrans(new SetOf<EFlagsEnum> { EFlagsEnum.efInUndo });
            ((TSNetwork)_mUndoManagerProject.ActiveNetwork).CheckTIA();
            _log.Debug(
                $"Finished performing redo.  Undo count: ({_mUndoTransactionsNumber}) Redo count: ({_mRedoTransactionsNumber})");
        }

        public void PerformUndo()
        {
            _log.Debug("Performing undo...");
            if (!CanUndo()) return;

            _mUndoManagerProject.BeginTrans(false);
            // Mirrors PerformRedo. A fresh redo record receives the replay of the top undo record
            // and is dropped if it stays unchanged; the replayed undo record is popped afterwards.
            AddRedoRecord();

            _mUndoTransactions[1].PerformUndoTrans(_mRedoTransactions[1]);

            if (!_mRedoTransactions[1].mUndoTransChanged)
            {
                _log.Debug("Undo attempted, but no changes exist in undo record. Undo record removed.");
                RemoveRedo();
            }

            RemoveUndo();

            _mUndoManagerProject.EndTrans(new SetOf<EFlagsEnum> { EFlagsEnum.efInUndo });
            ((TSNetwork)_mUndoManagerProject.ActiveNetwork).CheckTIA();

            _log.Debug(
                $"Finished performing undo. Undo count: ({_mUndoTransactionsNumber}) Redo count: ({_mRedoTransactionsNumber})");
        }

        #endregion

        #region Methods

        private void AddRedoRecord()
        {
            // When the stack is full, the oldest record at MAX_UNDO goes to FreeAndNil and the
            // count stays the same; otherwise the count grows. The shift then moves each record
            // down one slot. For example, with 3 records the count becomes 4 and slots 1 to 3 move
            // to slots 2 to 4, leaving slot 1 for the new record.
            if (_mRedoTransactionsNumber == CommonConstants.MAX_UNDO)
                DelphiFunctions.FreeAndNil(ref _mRedoTransactions[CommonConstants.MAX_UNDO]);
            else
                _mRedoTransactionsNumber += 1;

            for (var i = _mRedoTransactionsNumber; i >= 2; i--) _mRedoTransactions[i] = _mRedoTransactions[i - 1];

            _mRedoTransactions[1] = new UndoRedoHelper(_mUndoManagerProject, !(_log is NullLogger));
        }

        private void AddUndoRecord()
        {
            // Same push as AddRedoRecord, applied to the undo stack.
            if (_mUndoTransactionsNumber == CommonConstants.MAX_UNDO)
                DelphiFunctions.FreeAndNil(ref _mUndoTransactions[CommonConstants.MAX_UNDO]);
            else
                _mUndoTransactionsNumber += 1;

            for (var i = _mUndoTransactionsNumber; i >= 2; i--) _mUndoTransactions[i] = _mUndoTransactions[i - 1];

            _mUndoTransactions[1] = new UndoRedoHelper(_mUndoManagerProject, !(_log is NullLogger));
        }

        private void ClearRedoStack()
        {
            for (var i = 1; i <= _mRedoTransactionsNumber; i++) DelphiFunctions.FreeAndNil(ref _mRedoTransactions[i]);

            _mRedoTransactionsNumber = 0;
            _log.Debug("Cleared redo stack.");
        }

        private void ClearUndoStack()
        {
            for (var i = 1; i <= _mUndoTransactionsNumber; i++) DelphiFunctions.FreeAndNil(ref _mUndoTransactions[i]);

            _mUndoTransactionsNumber = 0;
            _log.Debug("Cleared undo stack.");
        }

        /// <summary>
        /// Pops the newest record by passing slot 1 to FreeAndNil and moving the rest up one slot.
        /// Both callers ensure there is at least one record first.
        /// </summary>
        private void RemoveRedo()
        {
            DelphiFunctions.FreeAndNil(ref _mRedoTransactions[1]);
            for (var i = 1; i <= _mRedoTransactionsNumber - 1; i++) _mRedoTransactions[i] = _mRedoTransactions[i + 1];

            _mRedoTransactionsNumber -= 1;

            _log.Debug("Removed redo transaction.");
        }

        private void RemoveUndo()
        {
            DelphiFunctions.FreeAndNil(ref _mUndoTransactions[1]);
            for (var i = 1; i <= _mUndoTransactionsNumber - 1; i++) _mUndoTransactions[i] = _mUndoTransactions[i + 1];

            _mUndoTransactionsNumber -= 1;

            _log.Debug("Removed undo transaction.");
        }

        /// <summary>
        /// Disposing empties both stacks, passing each record to FreeAndNil; any later call does
        /// nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing) Clear();
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
