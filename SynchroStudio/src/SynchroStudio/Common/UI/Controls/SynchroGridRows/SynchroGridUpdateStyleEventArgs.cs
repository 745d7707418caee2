/*
 * Event data through which a handler reports whether a cell is enabled and whether it is
 * read-only.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows {
	public  class SynchroGridUpdateStyleEventArgs : SynchroGridCellEventArgs {
		public bool IsEnabled { get; set; }
		public bool IsReadOnly { get; set; }
	}
}
