/*
 * Event data carrying a cell's default value and whether a handler supplied it.
 */
namespace SynchroStudio.Common.UI.Controls.SynchroGridRows {
	public  class SynchroGridGetDefaultEventArgs : SynchroGridCellEventArgs {
		public object DefaultValue { get; set; }
		public bool Handled { get; set; }
	}
}
