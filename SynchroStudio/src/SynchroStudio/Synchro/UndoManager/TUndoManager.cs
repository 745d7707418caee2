/*
 * Sets the undo limit constant at 100, shared as static read-only.
 */
namespace SynchroStudio.Synchro.UndoManager {
	internal class Const {
		public static readonly int MAX_UNDO = 100;
	}
}
