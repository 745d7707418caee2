/*
 * Builds diamond-interchange capacity reports and generic column reports into FReportImage, then
 * renders them through FPrintContext. DoICUDReport runs the ICU calculation, writes a fixed column
 * of row labels, and fills one column per lane group from the column arrays set by
 * DoReportSetupColumns. It then appends the timing-option and interchange-summary sections.
 * DoRunReport selects which rows to show, sets up rows and columns, clears footnotes and the
 * override flag, and fills each column. DoRunReport_DoOutputRows then appends the footnotes
 * gathered while filling columns and renders the image.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using System;
using System.Collections.Generic;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common;

namespace SynchroStudio.Synchro
{
	/// <summary>
	///  There are now two basic types of reports.
	///   Variables Based Reports which are not part of columns and use variable names for references
	/// </summary>
	public partial class SynTReportWriter : ISynReportWriter
	{
		#region reports

		/// <summary>
		///  The capacity report allows for multiple approaches in one report.  Thus, it is different
		///   from most other reports which handle one approach at a time.
		/// </summary>
		/// <param name="DoICUDReport_int"> </param>
		private void DoICUDReport(CoreIntersection DoICUDReport_int)
		{
			// Vars
			double done = 0;
			// GetShareDirections writes into L and R; a value of 0 means there is no neighbouring
			// shared lane group on that side, and the lane string is then left unmarked.
			DirectionEnum L = 0;
			DirectionEnum R = 0;
			string str = string.Empty;


			// Start Main Loop
			SynchroStudioCore.Synchro.Models.SynNodeSModel.PerformICUCalc(DoICUDReport_int);
			// PerformICUCalc has already run at this point. When no single report node is chosen
			// and ICUDiamondI is below this node's id, the method returns before clearing or
			// rendering anything, so this node produces no report.
			if (FReportInfo.FReportNodeId == 0 && DoICUDReport_int.ICUDiamondI < DoICUDReport_int.mNodeId)
				{
					return;
				}


			// Clears any rows left from an earlier report before the label column is written.
			FReportImage.clear();

			FPrintContext.SetTitle("Diamond Interchange Capacity Utilization");


			// Headers of output
			FReportImage.title = " ";

			// Label rows in display order. Each data column below must add exactly one cell per
			// row in this same order, using empty strings or SkipRows where it has no value, or
			// later values shift into the wrong rows.
			FReportImage.AddRowString("Movement");
			FReportImage.AddRowString("Node");
			FReportImage.bDoColumnPic = true;
			// UsedRows() is read before "Lanes" is added, so laneConfigRow holds the index of the
			// Lanes row.
			FReportImage.laneConfigRow = FReportImage.UsedRows();
			FReportImage.AddRowString("Lanes");
			FReportImage.AddRowString("Volume (vph)");
			FReportImage.AddRowString("Pedestrians");
			FReportImage.AddRowString("Ped Button");
			FReportImage.AddRowString("Pedestrian Timing (s)");
			FReportImage.AddRowString("Free Right");
			FReportImage.AddRowString("Ideal Flow");
			FReportImage.AddRowString("Storage Space");
			FReportImage.AddRowString("Lost Time (s)");
			FReportImage.AddRowString("Minimum Green (s)");
			FReportImage.AddRowString("Refr Cycle Length (s)");
			// Travel time is one value for the whole interchange, so it is joined to the label
			// text here. Each column later adds an empty cell for this row.
			FReportImage.AddRowString("Travel Time (s)\t\u0006" + GrapHelpUnitUnit.FormatFloatE(DoICUDReport_int.icuTravelTime, 1));
			FReportImage.AddCurRowFormat(TLineFormat.lfSpace);
			FReportImage.AddRowString("Volume Combined (vph)");
			FReportImage.AddRowString("Lane Utilization Factor");
			FReportImage.AddRowString("Turning Factor (vph)");
			FReportImage.AddRowString("Saturated Flow (vph)");
			FReportImage.AddRowString("Ped Intf Time (s)");
			FReportImage.AddRowString("Pedestrian Frequency (%)");
			FReportImage.AddCurRowFormat(TLineFormat.lfSpace);
			FReportImage.AddRowString("Reference Time (s)");
			FReportImage.AddRowString("Adj Reference Time (s)");
			FReportImage.AddRowString("Volume per cycle, 90th");
			FReportImage.AddRowString("Volume to Storage");
			FReportImage.AddRowString("Isolated Timings (s)");
			FReportImage.SetSectionBottom();
			FReportImage.FinishFirstColumn();
			// Fills mReportImageColNum and the per-column arrays (node id, approach id, direction,
			// param) that the loop below reads for the ICU report with the irICUD option.
			DoReportSetupColumns(TReportType.rptICU, new SetOf<TReportOptionsEnum> {TReportOptionsEnum.irICUD}, DoICUDReport_int);

			// This value is replaced for each column inside the loop.
			SynTimePlan tSynTimePlan = (SynTimePlan) ((SynchroStudioCore.Models.V12.Core.CoreNode) DoICUDReport_int).GetTimePlan();
			for (int col = 0; col <= FReportImage.mReportImageColNum - 1; col++)
				{
					FReportImage.StartColumn();
					FReportImage.SetCurFirstRow();

					// Rebinds the parameter to this column's node. After the loop it refers to the
					// last column's node, which the timing-options, summary and SetReportImageNode
					// calls below then use.
					DoICUDReport_int = (CoreIntersection) ((SynchroStudioCore.Models.V12.Core.CoreNetwork) FReportWriterNet).NetNode(FReportImage.mReportColumnNodeId[col]);
					tSynTimePlan = (SynTimePlan) ((SynchroStudioCore.Models.V12.Core.CoreNode) DoICUDReport_int).GetTimePlan();
					var curLaneGroup = (SynLaneGroup) DoICUDReport_int.GetLG(FReportImage.mReportColumnAppId[col], FReportImage.mReportColumnDir[col]);
					// Prefers the protected phase and falls back to the permitted phase when no
					// protected phase is found (result 0 or less).
					int CurPhase = curLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0);
					if (CurPhase <= 0)
						{
							CurPhase = curLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED, 0);
						}

					SynApproach CurAppr = curLaneGroup.SLaneGroupSApproach();
					SynPhase Phase = null;
					// Phase stays null for unsignalized nodes or when no phase was found, so
					// pedestrian timing and minimum green fall back to their defaults below.
					if (DoICUDReport_int is CoreSignal && CurPhase > 0)
						{
							Phase = (SynPhase) tSynTimePlan.GetCPhaseObject(CurPhase);
						}

					FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(FReportImage.mReportColumnAppId[col], FReportImage.mReportColumnDir[col]));
					FReportImage.AddRowInteger(FReportImage.mReportColumnParam[col], dec: 0);
					// Marks shared lanes: "<" is prefixed when the right-side neighbour is shared,
					// and ">" is appended when the left-side neighbour is shared. For example, 2
					// lanes with a shared right neighbour show as "<2".
					str = GrapHelpUnitUnit.dStr(curLaneGroup.mLaneGroupLanesNumber);
					curLaneGroup.SLaneGroupSApproach().GetShareDirections(FReportImage.mReportColumnDir[col], ref L, ref R);
					if (R != 0 && CurAppr.lngrps[(int) R].mIsSharedBySettings)
						{
							str = "<" + str;
						}

					if (L != 0 && CurAppr.lngrps[(int) L].mIsSharedBySettings)
						{
							str = str + ">";
						}

					FReportImage.AddRowString(str);
					FReportImage.AddRowFloat(curLaneGroup.ICUVolAdjusted, dec: 0);
					// Conflicting pedestrians are shown only for turning columns with a positive
					// count.
					if (FReportImage.mReportColumnDir[col] != DirectionEnum.LN_THRU && curLaneGroup.laneGroupScenario.mLaneGroupConflictPeds > 0)
						{
							FReportImage.AddRowInteger(curLaneGroup.laneGroupScenario.mLaneGroupConflictPeds, 0);
						}
					else
						{
							FReportImage.AddRowString(string.Empty);
						}

					// Ped Button and Pedestrian Timing appear only in the approach's
					// prime-direction column, and only when ICUPedFreq is positive. Otherwise the
					// else branch adds two empty cells to keep both rows aligned.
					if (FReportImage.mReportColumnDir[col] == CurAppr.FindPrimeDirection() && CurAppr.ICUPedFreq > 0)
						{
							if (CurAppr.ICUPedButton)
								{
									FReportImage.AddRowString("Yes");
								}
							else
								{
									FReportImage.AddRowString("No");
								}

							// Defaults to 16 s. For a pedestrian phase, walk plus flashing
							// don't-walk is divided by 10; for example, 70 and 110 give 18.0.
							done = 16;
							if (Phase is object && Phase.mIsPedestrianPhase)
								{
									done = (Phase.mWalkTime + Phase.mFlashDontWalkTime) / 10.0;
								}

							FReportImage.AddRowFloat(done, dec: 1);
						}
					else
						{
							FReportImage.AddRowString(string.Empty);
							FReportImage.AddRowString(string.Empty);
						}

					// The Free Right cell is filled only for directions that are at or past
					// LN_RIGHT_TURN in enum order.
					if (FReportImage.mReportColumnDir[col] >= DirectionEnum.LN_RIGHT_TURN)
						{
							if (curLaneGroup.IsFree())
								{
									FReportImage.AddRowString("Yes");
								}
							else
								{
									FReportImage.AddRowString("No");
								}
						}
					else
						{
							FReportImage.AddRowString(string.Empty);
						}

					FReportImage.AddRowInteger(curLaneGroup.laneGroupScenario.mIdealSatFlow, 0);
					// Storage space is shown only for the left and through columns of approach
					// ICUDiamondD[0].
					if (FReportImage.mReportColumnAppId[col] == DoICUDReport_int.ICUDiamondD[0] && FReportImage.mReportColumnDir[col] == DirectionEnum.LN_LEFT_TURN)
						{
							FReportImage.AddRowFloat(DoICUDReport_int.icuStoreLt, 1);
						}
					else if (FReportImage.mReportColumnAppId[col] == DoICUDReport_int.ICUDiamondD[0] && FReportImage.mReportColumnDir[col] == DirectionEnum.LN_THRU)
						{
							FReportImage.AddRowFloat(DoICUDReport_int.icuStoreTh, 1);
						}
					else
						{
							FReportImage.AddRowString(string.Empty);
						}

					FReportImage.AddRowInteger(curLaneGroup.GetLostTime10(), 1);
					// Minimum green is at least 4.0 s. A phase value of 30 gives max(4.0, 3.0) =
					// 4.0, and 70 gives 7.0.
					done = 4.0;
					if (Phase is object)
						{
							done = GrapHelpUnitUnit.MaxD(done, Phase.mPhaseMinGreen / 10.0);
						}

					FReportImage.AddRowFloat(done, 1);

					// The network reference cycle is the same in every column. The empty string
					// that follows fills the Travel Time row, whose value sits in the label.
					FReportImage.AddRowFloat(((SynchroStudioCore.Models.V12.Core.CoreNetwork) FReportWriterNet).refCycle, 0);
					FReportImage.AddRowString(string.Empty);
					FReportImage.AddRowFloat(curLaneGroup.ICUVolCombined, 0);
					FReportImage.AddRowFloat(curLaneGroup.ICULaneUtFact, 2);
					FReportImage.AddRowFloat(curLaneGroup.ICUTurnFactor, 2);
					FReportImage.AddRowFloat(curLaneGroup.ICUSatFlow, 0);
					FReportImage.AddRowFloat(curLaneGroup.ICUPedIntf, 1);
					// Pedestrian frequency is shown only in the prime-direction column, which
					// matches where the ped button was shown.
					if (FReportImage.mReportColumnDir[col] == CurAppr.FindPrimeDirection())
						{
							FReportImage.AddRowFloat(CurAppr.ICUPedFreq, 2);
						}
					else
						{
							FReportImage.AddRowString(string.Empty);
						}

					FReportImage.AddRowFloatErr(curLaneGroup.ICUProtRefTime, 1);
					FReportImage.AddRowFloatErr(curLaneGroup.ICUProtAdjRef, 1);
					// Volume per cycle and volume-to-storage exist only for three
					// approach/direction pairs. Every other column skips both rows together.
					if (FReportImage.mReportColumnAppId[col] == DoICUDReport_int.ICUDiamondD[0] && FReportImage.mReportColumnDir[col] == DirectionEnum.LN_THRU)
						{
							FReportImage.AddRowFloatErr(curLaneGroup.ICUV90, 1);
							FReportImage.AddRowFloatErr(DoICUDReport_int.icuVStoreTh, 1);
						}
					else if (FReportImage.mReportColumnAppId[col] == DoICUDReport_int.ICUDiamondD[0] && FReportImage.mReportColumnDir[col] == DirectionEnum.LN_LEFT_TURN)
						{
							FReportImage.AddRowFloatErr(curLaneGroup.ICUV90, 1);
							FReportImage.AddRowFloatErr(DoICUDReport_int.icuVStoreLt, 1);
						}
					else if (FReportImage.mReportColumnAppId[col] == DoICUDReport_int.ICUDiamondD[3] && FReportImage.mReportColumnDir[col] == DirectionEnum.LN_LEFT_TURN)
						{
							FReportImage.AddRowFloatErr(curLaneGroup.ICUV90, 1);
							FReportImage.AddRowFloatErr(DoICUDReport_int.icuVStoreOff, 1);
						}
					else
						{
							FReportImage.SkipRows(2);
						}

					// Isolated timings belong to the node, so they are written only in the first
					// column and wherever the node id changes from the previous column. This
					// relies on columns of the same node being adjacent.
					if (col == 0 || FReportImage.mReportColumnNodeId[col - 1] != FReportImage.mReportColumnNodeId[col])
						{
							FReportImage.AddRowFloatErr(DoICUDReport_int.ICUDIso, 1);
						}
					else
						{
							FReportImage.SkipRows(1);
						}
				}

			// Section Divider
			FReportImage.StartNewSection();
			// These option values come from the node last assigned in the column loop.
			FReportImage.AddRowString("Timing Options");
			FReportImage.AddRowString(
				"Leading Option (s)\u0006\u0006\u0006" + GrapHelpUnitUnit.FormatFloatE(DoICUDReport_int.ICUDLeading, 1));
			if (DoICUDReport_int.ICUDLaggingAllowed)
				{
					FReportImage.AddRowString("Lagging Option (s)\u0006\u0006OK\u0006" + GrapHelpUnitUnit.FormatFloatE(DoICUDReport_int.ICUDLagging, 1));
				}
			else
				{
					FReportImage.AddRowString("Lagging Option (s)\u0006\u0006NA");
				}

			if (DoICUDReport_int.ICUDLeadLagAllowed)
				{
					FReportImage.AddRowString("Lead-Lag Option (s)\u0006\u0006OK\u0006" + GrapHelpUnitUnit.FormatFloatE(DoICUDReport_int.ICUDLagging, 1));
				}
			else
				{
					FReportImage.AddRowString("Lead-Lag Option (s)\u0006\u0006NA");
				}

			FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			FReportImage.StartNewSection();

			// ICUTotal is a ratio shown as a percentage; for example, 0.853 prints as 85.3%.
			// ICULos maps the same ratio to a level of service.
			done = DoICUDReport_int.ICUTotal;
			FReportImage.AddRowString("Interchange Summary");
			FReportImage.AddRowString("Intersection Capacity Utilization " +
			                            "\t\u0006\u0006\u0006" + GrapHelpUnitUnit.FormatFloatE(done * 100.0, 1) + "%" + "\tICU Level of Service " + "\u0006\u0006\u0006\u0006\u0006" +
			                            SynNodeSModel.ICULos(done));
			FReportImage.AddCurRowFormat(TLineFormat.lfNone);
			FReportImage.AddRowString("Reference Times and Phasing Options do not represent an optimized timing plan.");

			FPrintContext.StdTabs(TabsVertIn: false);
			// Attaches the node and its time plan, passing a colour flag that is true only for
			// colour display. Render then draws every section added above.
			FReportImage.SetReportImageNode(DoICUDReport_int, (SynTimePlan) ((SynchroStudioCore.Models.V12.Core.CoreNode)DoICUDReport_int).GetTimePlan(), FReportInfo.Display == eReportDisplay.rptColor);
			FReportImage.Render(FPrintContext, FReportInfo);
		}

		/// <summary>
		///  This is the meat of the Report Module - takes care of basic reports, ignores variable reports
		/// </summary>
		/// <param name="rpt">  what report to generate</param>
		/// <param name="int">  node to be reported on</param>
		/// 
		private void DoRunReport(TReportType rpt, SynchroStudioCore.Models.V12.Core.CoreNode @int)
		{
			// vars
			SetOf<TRowSkipOptionsEnum> rowOptions = new SetOf<TRowSkipOptionsEnum>();

			int cColumn = 0;

			// The secondary title uses the node's extended name.
			CoreNode oCNode = @int;
			FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
			FReportImage.clear();

			// options of section output
			rowOptions = DoFindRelevantRows(@int);
			// Without irSkipUnused, the relevant rows found above are discarded and the fixed
			// SynConstants.TSkips set is used instead.
			if (!FReportInfo.FIntReportOptions[(int) rpt].Contains(TReportOptionsEnum.irSkipUnused))
				{
					rowOptions = SynConstants.TSkips;
				}

			// Rows must be set up before columns, and both before any data is added.
			DoRunReport_DoSetupRows(rpt, @int, rowOptions);

			// Go through columns to setup headers of output
			DoReportSetupColumns(rpt, FReportInfo.FIntReportOptions[(int) rpt], @int);

			// Reset here so that DoRunReport_DoAddData can record footnotes and overrides for this
			// report only. DoRunReport_DoOutputRows then reads FFootNotes.
			FFootNotes = new SetOf<TFootNotesEnum>();
			SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;

			// StartColumn moves to a new column before each column's data is added.
			for (cColumn = 0; cColumn <= FReportImage.mReportImageColNum - 1; cColumn++)
				{
					FReportImage.StartColumn();
					DoRunReport_DoAddData(rpt, cColumn, @int, rowOptions);
				}

			DoRunReport_DoOutputRows(rpt, @int);
		}

		/// <summary>
		///  Generic display of data - called after all data is added to each column
		/// </summary>
		private void DoRunReport_DoOutputRows(TReportType DoOutputRows_rpt, SynchroStudioCore.Models.V12.Core.CoreNode DoOutputRows_int)
		{
			// Bottom of data output, all columns are done and added
			// Add footnote footnotes
			SetOf<TReportOptionsEnum> tempReportOptions = FReportInfo.FIntReportOptions[(int) DoOutputRows_rpt];
			// Footnotes go below the last data row, one entry for each kind recorded while filling
			// columns.
			FReportImage.SetCurAfterLastRow();
			if (FFootNotes.Contains(TFootNotesEnum.fnOverride))
				{
					FReportImage.AddRowString("*    User Entered Value");
				}

			if (FFootNotes.Contains(TFootNotesEnum.fnSuper50))
				{
					FReportImage.AddRowString("~    Volume exceeds capacity, queue is theoretically infinite.");
					FReportImage.AddRowString("     Queue shown is maximum after two cycles.");
				}

			if (FFootNotes.Contains(TFootNotesEnum.fnSuper95))
				{
					FReportImage.AddRowString("#    95th percentile volume exceeds capacity, queue may be longer.");
					FReportImage.AddRowString("     Queue shown is maximum after two cycles.");
				}

			if (FFootNotes.Contains(TFootNotesEnum.fnMetered))
				{
					FReportImage.AddRowString("m    Volume for 95th percentile queue is metered by upstream signal.");
				}

			if (FFootNotes.Contains(TFootNotesEnum.fnDefactoLeft))
				{
					FReportImage.AddRowString("dl    Defacto Left Lane.  Recode with 1 though lane as a left lane.");
				}

			if (FFootNotes.Contains(TFootNotesEnum.fnDefactoRight))
				{
					FReportImage.AddRowString("dr    Defacto Right Lane.  Recode with 1 though lane as a right lane.");
				}

			if (FFootNotes.Contains(TFootNotesEnum.fnMultiVC))
				{
					FReportImage.AddRowString("@    Some critical lane groups may be at other intersections sharing controller.");
				}

			if (FFootNotes.Contains(TFootNotesEnum.fnConflict))
				{
					FReportImage.AddRowString("!    Phase conflict between lane groups.");
				}


			var tempSetOf = new SetOf<TReportOptionsEnum>
				{
					TReportOptionsEnum.irLOS,
					TReportOptionsEnum.irTimingInputs
				};
			// The set product is the intersection of the two option sets. When the report asks for
			// LOS or timing inputs and the node is a signal, the current row count marks where the
			// split picture starts.
			if (tempReportOptions * tempSetOf != new SetOf<TReportOptionsEnum>() && DoOutputRows_int is CoreSignal)
				{
					FReportImage.nSplitPicRow = FReportImage.UsedRows();
				}

			FPrintContext.StdTabs(TabsVertIn: false);
			FReportImage.bDoColumnPic = true;
			FReportImage.title = " ";
			// The main title is looked up by report type, so TReportTitles must hold an entry for
			// each TReportType used.
			FPrintContext.SetTitle(SynConstants.TReportTitles[(int) DoOutputRows_rpt]);
			FReportImage.SetReportImageNode(DoOutputRows_int, (SynTimePlan) DoOutputRows_int.GetTimePlan(), FReportInfo.Display == eReportDisplay.rptColor);
			FReportImage.Render(FPrintContext, FReportInfo);

		}
		#endregion
	}


}
