/*
 * Holds, for each kind of node, the ordered eNodeRow rows a node edit grid shows, built by the
 * static constructor before first use. Each kind has its own static property, and RowSets gathers
 * all six into one jagged array. The setters are public, and calling InitializeDefinitions again
 * rebuilds every list.
 */
using SynCommonArrays;
#nullable disable
namespace SynchroStudioCore.Common.SupportClasses
{
	public class SynNodeEditGridDefinitions
	{
		/// <summary>
		/// Indexed in the order set at the end of InitializeDefinitions: 0 multiple, 1 signal, 2
		/// signal phase window, 3 unsignalized, 4 roundabout, 5 external.
		/// </summary>
		public static eNodeRow[][] RowSets { get; set; }
		public static eNodeRow[] MultipleRowSet { get; set; }
		public static eNodeRow[] SignalRowSet { get; set; }
		public static eNodeRow[] SignalPhaseWindowRowSet { get; set; }
		public static eNodeRow[] UnsignalizedRowSet { get; set; }
		public static eNodeRow[] RoundaboutRowSet { get; set; }
		public static eNodeRow[] ExternalRowSet { get; set; }

		public static void InitializeDefinitions()
		{
			// Each list begins with rowLabel and rowNode, and rows shared between lists keep the
			// same relative order. This one has 13 rows: the signal rows up to rowOptSplits,
			// without the ATMS import and export rows.
			MultipleRowSet = TQuickSetArray<eNodeRow>.SetArray(new eNodeRow[] { eNodeRow.rowLabel, eNodeRow.rowNode, eNodeRow.rowATMSControllerID, eNodeRow.rowZone, eNodeRow.rowX, eNodeRow.rowY, eNodeRow.rowZ, eNodeRow.rowMemo, eNodeRow.rowController, eNodeRow.rowCycle, eNodeRow.rowLock, eNodeRow.rowOptCycle, eNodeRow.rowOptSplits });
			SignalRowSet = TQuickSetArray<eNodeRow>.SetArray(new eNodeRow[] { eNodeRow.rowLabel, eNodeRow.rowNode, eNodeRow.rowATMSControllerID, eNodeRow.rowATMSImport, eNodeRow.rowATMSExport, eNodeRow.rowZone, eNodeRow.rowX, eNodeRow.rowY, eNodeRow.rowZ, eNodeRow.rowMemo, eNodeRow.rowController, eNodeRow.rowCycle, eNodeRow.rowLock, eNodeRow.rowOptCycle, eNodeRow.rowOptSplits, eNodeRow.rowActCycle, eNodeRow.rowNatCycle, eNodeRow.rowMaxVC, eNodeRow.RowIntDelay, eNodeRow.rowIntLOS, eNodeRow.RowICU, eNodeRow.RowICULOS, eNodeRow.rowOffset, eNodeRow.rowRefTo, eNodeRow.rowRefPhase, eNodeRow.rowCoordinationmode, eNodeRow.rowMaster, eNodeRow.rowYield, eNodeRow.rowNoReactionDelayOnYellow });
			// The 29 signal rows with rowActCycle replaced by rowActCycle90 through rowActCycle10,
			// giving 33.
			SignalPhaseWindowRowSet = TQuickSetArray<eNodeRow>.SetArray(new eNodeRow[] { eNodeRow.rowLabel, eNodeRow.rowNode, eNodeRow.rowATMSControllerID, eNodeRow.rowATMSImport, eNodeRow.rowATMSExport, eNodeRow.rowZone, eNodeRow.rowX, eNodeRow.rowY, eNodeRow.rowZ, eNodeRow.rowMemo, eNodeRow.rowController, eNodeRow.rowCycle, eNodeRow.rowLock, eNodeRow.rowOptCycle, eNodeRow.rowOptSplits, eNodeRow.rowActCycle90, eNodeRow.rowActCycle70, eNodeRow.rowActCycle50, eNodeRow.rowActCycle30, eNodeRow.rowActCycle10, eNodeRow.rowNatCycle, eNodeRow.rowMaxVC, eNodeRow.RowIntDelay, eNodeRow.rowIntLOS, eNodeRow.RowICU, eNodeRow.RowICULOS, eNodeRow.rowOffset, eNodeRow.rowRefTo, eNodeRow.rowRefPhase, eNodeRow.rowCoordinationmode, eNodeRow.rowMaster, eNodeRow.rowYield, eNodeRow.rowNoReactionDelayOnYellow });
			UnsignalizedRowSet = TQuickSetArray<eNodeRow>.SetArray(new eNodeRow[] { eNodeRow.rowLabel, eNodeRow.rowNode, eNodeRow.rowZone, eNodeRow.rowX, eNodeRow.rowY, eNodeRow.rowZ, eNodeRow.rowMemo, eNodeRow.rowController, eNodeRow.rowMaxVC, eNodeRow.RowIntDelay, eNodeRow.rowIntLOS, eNodeRow.RowICU, eNodeRow.RowICULOS });
			// The 13 unsignalized rows plus six for radii, circulating lanes, speed, color and
			// transparency, 19 in all.
			RoundaboutRowSet = TQuickSetArray<eNodeRow>.SetArray(new eNodeRow[] { eNodeRow.rowLabel, eNodeRow.rowNode, eNodeRow.rowZone, eNodeRow.rowX, eNodeRow.rowY, eNodeRow.rowZ, eNodeRow.rowMemo, eNodeRow.rowController, eNodeRow.rowMaxVC, eNodeRow.RowIntDelay, eNodeRow.rowIntLOS, eNodeRow.RowICU, eNodeRow.RowICULOS, eNodeRow.rowInRadius, eNodeRow.rowOutRadius, eNodeRow.rowCircLanes, eNodeRow.rowSpeed, eNodeRow.rowColor, eNodeRow.rowTransparent });
			ExternalRowSet = TQuickSetArray<eNodeRow>.SetArray(new eNodeRow[] { eNodeRow.rowLabel, eNodeRow.rowNode, eNodeRow.rowZone, eNodeRow.rowX, eNodeRow.rowY, eNodeRow.rowZ, eNodeRow.rowMemo });
			// Must come last, since the array literal reads the six properties now; placed
			// earlier, it would hold null entries on the first call.
			RowSets = TQuickSetArray<eNodeRow[]>.SetArray(new eNodeRow[][] { MultipleRowSet, SignalRowSet, SignalPhaseWindowRowSet, UnsignalizedRowSet, RoundaboutRowSet, ExternalRowSet });
		}
		/// <summary>
		/// Runs once before any static member is first used.
		/// </summary>
		static SynNodeEditGridDefinitions() { InitializeDefinitions(); }
	}
}
