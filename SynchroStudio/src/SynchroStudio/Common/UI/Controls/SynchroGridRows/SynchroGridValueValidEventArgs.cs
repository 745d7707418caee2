/*
 * Event data pairing a cell value with a flag telling whether it is valid.
 */
namespace SynchroStudio.Common.UI.Controls.SynchroGridRows {
	public  class SynchroGridValueValidEventArgs : SynchroGridCellEventArgs {
		public object Value { get; set; }
		public bool IsValueValid { get; set; }
	}
}
