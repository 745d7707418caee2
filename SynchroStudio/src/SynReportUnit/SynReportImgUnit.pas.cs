/*
 * Builds the text image of one intersection's report and renders it. bin drives each run: it
 * clears the image, has DoSetupRows write the label column and an intersection summary block, and
 * configures the columns. It then resets the footnote flags, starts and fills each data column,
 * and finally calls DoOutputRows to append footnote legends and render. State is shared through
 * bhn's FReportImage, FReportInfo, FPrintContext, FFootNotes and FDataRows, so the steps only work
 * in bin's order. The option set stored for the report type decides which rows and summary lines
 * appear.
 */
using System;
using SynchroStudio.Models.V12.Core;

namespace SynReportUnit
{
	public partial class TReportWriter : IDisposable
	{
		private sealed partial class lt
		{
			internal void bin(TReportType rpt, TCNode @int)
			{
				AdditionalClasses.SetOf<TRowSkipOptionsEnum> skips = default(AdditionalClasses.SetOf<TRowSkipOptionsEnum>);
				// The three delegates are created on first use and cached in bhr, bhs and bht, so
				// later runs reuse the same instances.
				DoRunReport_DoOutputRows outputRows = bhr ?? (bhr = new DoRunReport_DoOutputRows(DoOutputRows));
				DoRunReport_DoSetupRows setupRows = bhs ?? (bhs = new DoRunReport_DoSetupRows(DoSetupRows));
				DoRunReport_DoAddData addData = bht ?? (bht = new DoRunReport_DoAddData(biq));
				bhn.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
				bhn.FReportImage.clear();
				// The relevant-row set is only kept when the report type's options include
				// irSkipUnused; otherwise it is replaced by the fixed SynReportUnitUnit.TSkips
				// set.
				skips = bhn.DoFindRelevantRows(@int);
				if (!bhn.FReportInfo.FIntReportOptions[(int)rpt].Contains(TReportOptionsEnum.irSkipUnused))
				{
					skips = SynReportUnitUnit.TSkips;
				}
				// Rows are set up before the columns so the label column and FDataRows exist when
				// DoReportSetupColumns and the data step run.
				setupRows(rpt, @int, skips);
				bhn.DoReportSetupColumns(rpt, bhn.FReportInfo.FIntReportOptions[(int)rpt], @int);
				// Footnote flags are cleared before any column is filled, so DoOutputRows only
				// sees flags set during this run.
				bhn.FFootNotes = default(AdditionalClasses.SetOf<TFootNotesEnum>);
				GrapHelpUnit.GrapHelpUnitUnit.ResetbOverridden();
				// Every column is started on the image before its data is added; with
				// mReportImageColNum of zero no data column is filled, but output still runs.
				for (int colNum = 0; colNum <= bhn.FReportImage.mReportImageColNum - 1; colNum++)
				{
					bhn.FReportImage.StartColumn();
					addData(rpt, colNum, @int, skips);
				}
				outputRows(rpt, @int);
			}

			/// <summary>
			/// Appends footnote legends below the last row for each flag set during the column
			/// fill, then sets up the print context and renders the image with the node and its
			/// time plan.
			/// </summary>
			internal void DoOutputRows(TReportType DoOutputRows_rpt, TCNode DoOutputRows_int)
			{
				AdditionalClasses.SetOf<TReportOptionsEnum> opts = bhn.FReportInfo.FIntReportOptions[(int)DoOutputRows_rpt];
				bhn.FReportImage.SetCurAfterLastRow();
				// Each footnote flag is tested on its own, so several legends can be printed, in
				// this fixed order.
				if (bhn.FFootNotes.Contains(TFootNotesEnum.fnOverride))
				{
					bhn.FReportImage.AddRowString("*    User Entered Value");
				}
				if (bhn.FFootNotes.Contains(TFootNotesEnum.fnSuper50))
				{
					bhn.FReportImage.AddRowString("~    Volume exceeds capacity, queue is theoretically infinite.");
					bhn.FReportImage.AddRowString("     Queue shown is maximum after two cycles.");
				}
				if (bhn.FFootNotes.Contains(TFootNotesEnum.fnSuper95))
				{
					bhn.FReportImage.AddRowString("#    95th percentile volume exceeds capacity, queue may be longer.");
					bhn.FReportImage.AddRowString("     Queue shown is maximum after two cycles.");
				}
				if (bhn.FFootNotes.Contains(TFootNotesEnum.fnMetered))
				{
					bhn.FReportImage.AddRowString("m    Volume for 95th percentile queue is metered by upstream signal.");
				}
				if (bhn.FFootNotes.Contains(TFootNotesEnum.fnDefactoLeft))
				{
					bhn.FReportImage.AddRowString("dl    Defacto Left Lane.  Recode with 1 though lane as a left lane.");
				}
				if (bhn.FFootNotes.Contains(TFootNotesEnum.fnDefactoRight))
				{
					bhn.FReportImage.AddRowString("dr    Defacto Right Lane.  Recode with 1 though lane as a right lane.");
				}
				if (bhn.FFootNotes.Contains(TFootNotesEnum.fnMultiVC))
				{
					bhn.FReportImage.AddRowString("@    Some critical lane groups may be at other intersections sharing controller.");
				}
				if (bhn.FFootNotes.Contains(TFootNotesEnum.fnConflict))
				{
					bhn.FReportImage.AddRowString("!    Phase conflict between lane groups.");
				}
				AdditionalClasses.SetOf<TReportOptionsEnum> optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
				optSet.Add(TReportOptionsEnum.irLOS);
				optSet.Add(TReportOptionsEnum.irTimingInputs);
				// Option sets use * for intersection; the result is compared with an empty set to
				// ask whether any of the listed options is selected.
				AdditionalClasses.SetOf<TReportOptionsEnum> common = opts * optSet;
				optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
				if (common != optSet && DoOutputRows_int is TCSignal)
				{
					// For a signal with irLOS or irTimingInputs selected, the current used-row
					// count, taken after the footnotes, is stored in nSplitPicRow.
					bhn.FReportImage.nSplitPicRow = bhn.FReportImage.UsedRows();
				}
				bhn.FPrintContext.StdTabs(bTight: false);
				bhn.FReportImage.bDoColumnPic = true;
				bhn.FReportImage.title = " ";
				bhn.FPrintContext.SetTitle(SynReportUnitUnit.TReportTitles[(int)DoOutputRows_rpt]);
				// The node's time plan is cast to TSTimePlan, and colour output is requested only
				// when the report display is rptColor.
				bhn.FReportImage.SetReportImageNode(DoOutputRows_int, (SynTimePlansUnit.TSTimePlan)DoOutputRows_int.GetTimePlan(), bhn.FReportInfo.Display == CommonEnumerations.eReportDisplay.rptColor);
				bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
			}

			/// <summary>
			/// Writes the first column: one label per report row selected by the options and node
			/// kind, followed by an "Intersection Summary" section of single-line entries gated by
			/// option groups.
			/// </summary>
			internal void DoSetupRows(TReportType DoSetupRows_rpt, TCNode DoSetupRows_int, AdditionalClasses.SetOf<TRowSkipOptionsEnum> DoSetupRows_skips)
			{
				double intDelay = 0.0;
				double maxVC = 0.0;
				string rowLabel = string.Empty;
				string lengthUnit = string.Empty;
				string speedUnit = string.Empty;
				GrapHelpUnit.SIM_ActuatedPercentile percentile = GrapHelpUnit.SIM_ActuatedPercentile.SIM_0_TH_PERCENTILE;
				int cycleSum = 0;
				SynTimePlansUnit.TSTimePlan TimePlan = null;
				string intLos = string.Empty;
				AdditionalClasses.SetOf<TReportOptionsEnum> opts = bhn.FReportInfo.FIntReportOptions[(int)DoSetupRows_rpt];
				// Unit suffixes default to imperial and switch to metric when the network is
				// metric; they are appended to labels flagged roLength or roSpd.
				lengthUnit = "(ft)";
				speedUnit = "(mph)";
				if (bhn.FReportWriterNet.mIsMetric)
				{
					lengthUnit = "(m)";
					speedUnit = "(k/h)";
				}
				AdditionalClasses.SetOf<TReportOptionsEnum> optSet;
				// The row loop runs from 0 to drLast inclusive; a row is included only when its
				// own option set shares at least one option with the report's options.
				for (int row = 0; row <= SynReportUnitUnit.drLast; row++)
				{
					AdditionalClasses.SetOf<TReportOptionsEnum> rowCommon = SynReportUnitUnit.SIM_REPORT_ROW_INFO[row].opts * opts;
					optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
					if (rowCommon != optSet)
					{
						rowLabel = SynReportUnitUnit.SIM_REPORT_ROW_INFO[row].lbl;
						// Rows flagged roUnsig are dropped for signals, and rows flagged roSignal
						// are dropped for any other node.
						if (DoSetupRows_int is TCSignal && SynReportUnitUnit.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roUnsig))
						{
							continue;
						}
						if (!(DoSetupRows_int is TCSignal) && SynReportUnitUnit.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roSignal))
						{
							continue;
						}
						AdditionalClasses.SetOf<TRowSkipOptionsEnum> rowSkips = SynReportUnitUnit.SIM_REPORT_ROW_INFO[row].rSkipOpts;
						AdditionalClasses.SetOf<TRowSkipOptionsEnum> noSkips = default(AdditionalClasses.SetOf<TRowSkipOptionsEnum>);
						// A row with no skip options is always kept; a row that has skip options
						// is kept only if at least one of them is in the skips set. For example, a
						// row whose only skip option is absent from skips is dropped.
						if (rowSkips != noSkips)
						{
							AdditionalClasses.SetOf<TRowSkipOptionsEnum> commonSkips = DoSetupRows_skips * SynReportUnitUnit.SIM_REPORT_ROW_INFO[row].rSkipOpts;
							noSkips = default(AdditionalClasses.SetOf<TRowSkipOptionsEnum>);
							if (commonSkips == noSkips)
							{
								continue;
							}
						}
						if (SynReportUnitUnit.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roLaneConfig))
						{
							// laneConfigRow is the row count before the lane-configuration label
							// is added, which is that label's own index.
							bhn.FReportImage.laneConfigRow = bhn.FReportImage.UsedRows();
						}
						if (SynReportUnitUnit.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roLength))
						{
							rowLabel += lengthUnit;
						}
						if (SynReportUnitUnit.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roSpd))
						{
							rowLabel += speedUnit;
						}
						if (SynReportUnitUnit.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roGallon))
						{
							// Gallon rows get "(gal)", or "(l)" when metric.
							rowLabel = ((!bhn.FReportWriterNet.mIsMetric) ? (rowLabel + "(gal)") : (rowLabel + "(l)"));
						}
						bhn.FReportImage.AddRowString(rowLabel);
					}
				}
				bhn.FReportImage.SetSectionBottom();
				bhn.FReportImage.FinishFirstColumn();
				// FDataRows is taken after the label column is finished and before the summary
				// lines, so it counts only the per-lane data rows.
				bhn.FDataRows = bhn.FReportImage.UsedRows();
				bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
				bhn.FReportImage.AddRowString("Intersection Summary");
				optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
				optSet.Add(TReportOptionsEnum.irLaneInputs);
				AdditionalClasses.SetOf<TReportOptionsEnum> laneCommon = optSet * opts;
				optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
				// The area type line is written only when irLaneInputs is selected; bCBD chooses
				// between "CBD" and "Other".
				if (laneCommon != optSet)
				{
					if (DoSetupRows_int.bCBD)
					{
						bhn.FReportImage.AddRowString("Area Type:\tCBD");
					}
					else
					{
						bhn.FReportImage.AddRowString("Area Type:\tOther");
					}
				}
				// The node and its time plan are stored on the image for later use by the
				// rendering and data steps.
				TimePlan = (SynTimePlansUnit.TSTimePlan)DoSetupRows_int.GetTimePlan();
				bhn.FReportImage.@int = DoSetupRows_int;
				bhn.FReportImage.tp = TimePlan;
				if (DoSetupRows_int is TCSignal)
				{
					optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
					optSet.Add(TReportOptionsEnum.irLOS);
					optSet.Add(TReportOptionsEnum.irTimingInputs);
					optSet.Add(TReportOptionsEnum.irActuatedInputs);
					optSet.Add(TReportOptionsEnum.irVCDelay);
					AdditionalClasses.SetOf<TReportOptionsEnum> cycleCommon = optSet * opts;
					optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
					if (cycleCommon != optSet)
					{
						bhn.FReportImage.AddRowString("Cycle Length: " + GrapHelpUnit.GrapHelpUnitUnit.formatDec10(TimePlan.timePlanScenario.mTimePlanCycle));
						cycleSum = 0;
						// The percentile time-plan cycles from the 10th to the 90th are summed,
						// and the sum is divided by 5.0 with rounding away from zero. For example,
						// a sum of 303 gives 60.6, printed as 61.
						for (percentile = GrapHelpUnit.SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE; percentile <= GrapHelpUnit.SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE; percentile++)
						{
							cycleSum += TimePlan.actCycles[(int)percentile];
						}
						bhn.FReportImage.AddRowString("Actuated Cycle Length: " + GrapHelpUnit.GrapHelpUnitUnit.formatDec10((int)Math.Round((double)cycleSum / 5.0, MidpointRounding.AwayFromZero)));
						// The offset line is written only for time plans whose control type is not
						// actuated.
						if (!TimePlan.TimePlanControlTypeIsActuated())
						{
							bhn.FReportImage.AddRowString(bhn.DoGetOffsetString(TimePlan));
						}
					}
					optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
					optSet.Add(TReportOptionsEnum.irTimingInputs);
					AdditionalClasses.SetOf<TReportOptionsEnum> timingCommon = optSet * opts;
					optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
					if (timingCommon != optSet)
					{
						bhn.FReportImage.AddRowString("Natural Cycle: " + GrapHelpUnit.GrapHelpUnitUnit.formatDec10(TimePlan.timePlanScenario.mNaturalCycle));
					}
				}
				optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
				optSet.Add(TReportOptionsEnum.irLOS);
				optSet.Add(TReportOptionsEnum.irTimingInputs);
				optSet.Add(TReportOptionsEnum.irActuatedInputs);
				optSet.Add(TReportOptionsEnum.irVCDelay);
				AdditionalClasses.SetOf<TReportOptionsEnum> controlCommon = optSet * opts;
				optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
				// Control type comes from the time plan when there is one; otherwise it comes from
				// the node's unsignalised type. Both enums index CONTROLLER_TYPE_STRINGS through a
				// byte cast.
				if (controlCommon != optSet)
				{
					if (TimePlan != null)
					{
						bhn.FReportImage.AddRowString("Control Type: " + GrapHelpUnit.GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)(byte)TimePlan.timePlanScenario.mTimePlanControlType]);
					}
					else
					{
						bhn.FReportImage.AddRowString("Control Type: " + GrapHelpUnit.GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)(byte)DoSetupRows_int.nodeScenario.mUnsigNodeType]);
					}
				}
				if (DoSetupRows_int is TCSignal)
				{
					optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
					optSet.Add(TReportOptionsEnum.irLOS);
					optSet.Add(TReportOptionsEnum.irVCDelay);
					AdditionalClasses.SetOf<TReportOptionsEnum> losCommon = optSet * opts;
					optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
					if (losCommon != optSet)
					{
						maxVC = TimePlan.findMaxVC();
						bhn.FReportImage.AddRowString("Maximum v/c Ratio: " + GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(maxVC, 2));
						// GetIntLOS returns the level-of-service text and fills intDelay through
						// ref, so the delay must be read after this call.
						intLos = ((SynNodeSUnit.TSSignal)DoSetupRows_int).GetIntLOS(ref intDelay);
						rowLabel = "Intersection Signal Delay (s/veh): " + GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(intDelay, 1);
						bhn.FReportImage.AddRowString(rowLabel + "\t\t\t\t\tIntersection LOS: " + intLos);
					}
				}
				// The capacity utilization calculation runs for every node, whatever the options,
				// before ICUTotal is read below.
				SynNodeSUnit.SynNodeSUnitUnit.PerformICUCalc((TCIntersection)DoSetupRows_int);
				optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
				optSet.Add(TReportOptionsEnum.irLOS);
				optSet.Add(TReportOptionsEnum.irVCDelay);
				AdditionalClasses.SetOf<TReportOptionsEnum> icuCommon = optSet * opts;
				optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
				if (icuCommon != optSet)
				{
					// ICUTotal is a fraction shown as a percentage with one decimal, so 0.734 is
					// printed as 73.4%.
					bhn.FReportImage.AddRowString("Intersection Capacity Utilization " + GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(((TCIntersection)DoSetupRows_int).ICUTotal * 100.0, 1) + "%\t\t\t\t\tICU Level of Service " + SynNodeSUnit.SynNodeSUnitUnit.ICULos(((TCIntersection)DoSetupRows_int).ICUTotal));
					bhn.FReportImage.AddRowString("Analysis Period (min) " + GrapHelpUnit.GrapHelpUnitUnit.dStr(bhn.FReportWriterNet.networkScenario.mAnalysisPeriodMins));
				}
				if (DoSetupRows_int is TCSignal && TimePlan.TimePlanControlTypeIsActuated())
				{
					optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
					optSet.Add(TReportOptionsEnum.irActuatedGreens);
					AdditionalClasses.SetOf<TReportOptionsEnum> greensCommon = optSet * opts;
					optSet = default(AdditionalClasses.SetOf<TReportOptionsEnum>);
					if (greensCommon != optSet)
					{
						// actCycles indices 5 down to 1 are printed as the 90th down to the 10th
						// percentile, only for actuated signals with irActuatedGreens selected.
						bhn.FReportImage.AddRowString("90th %ile Actuated Cycle: " + GrapHelpUnit.GrapHelpUnitUnit.formatDec10(TimePlan.actCycles[5]));
						bhn.FReportImage.AddRowString("70th %ile Actuated Cycle: " + GrapHelpUnit.GrapHelpUnitUnit.formatDec10(TimePlan.actCycles[4]));
						bhn.FReportImage.AddRowString("50th %ile Actuated Cycle: " + GrapHelpUnit.GrapHelpUnitUnit.formatDec10(TimePlan.actCycles[3]));
						bhn.FReportImage.AddRowString("30th %ile Actuated Cycle: " + GrapHelpUnit.GrapHelpUnitUnit.formatDec10(TimePlan.actCycles[2]));
						bhn.FReportImage.AddRowString("10th %ile Actuated Cycle: " + GrapHelpUnit.GrapHelpUnitUnit.formatDec10(TimePlan.actCycles[1]));
					}
				}
				// Notes are added last, after all summary lines.
				bhn.DoAddNotes(DoSetupRows_int);
			}
		}
	}
}
