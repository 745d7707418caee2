/*
 * Builds the row layout of an intersection report for one node in two parts. The first is a column
 * of row labels, picked from the static row table by report options, signal or unsigned control,
 * and caller skip flags, with unit suffixes added. The second is an "Intersection Summary" block
 * of cycle, control, v/c, delay, ICU and actuated-cycle lines. All output goes through
 * writer.FReportImage. The label column must be finished and its row count stored in
 * writer.FDataRows before the summary section starts. Notes are added last.
 */
using System;
using System.Linq;

namespace SynchroStudio.Synchro
{
	public partial class SynTReportWriter : SynchroStudio.Synchro.Interfaces.ISynReportWriter, System.IDisposable
	{
		private sealed partial class ReportBuilder
		{
			/// <summary>
			/// True when options shares at least one member with wanted. The wanted values are
			/// collected into a set and intersected with options, and the result is compared
			/// against the default set. With no wanted values the set stays default, so the result
			/// is false.
			/// </summary>
			private static bool HasAnyOption(SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum> options, params SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum[] wanted)
			{
				SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum> wantedSet = default(SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>);
				foreach (SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum option in wanted)
					wantedSet.Add(option);
				return (wantedSet * options) != default(SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>);
			}

			/// <summary>
			/// DoSetupRows_rpt selects which option set applies. DoSetupRows_skips holds flags that
			/// row entries with skip options must match before those rows are shown.
			/// </summary>
			internal void DoSetupRows(SynchroStudioCore.Common.SupportClasses.TReportType DoSetupRows_rpt, SynchroStudioCore.Models.V12.Core.CoreNode DoSetupRows_int, SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TRowSkipOptionsEnum> DoSetupRows_skips)
			{
                double intersectionDelay = 0;
				double maxVolumeToCapacity = 0;
				string rowLabel = ""; string distanceUnits = ""; string speedUnits = "";
				SynchroStudioCore.Common.SupportClasses.SIM_ActuatedPercentile percentile;
				int cycleSum;
				SynchroStudioCore.Synchro.SynTimePlan timePlan;
                SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum> reportOptions;
				string intersectionLos = ""; int rowIndex = 0;
				// Each report type has its own option set, indexed by the enum's integer value.
				// The same set drives both the row filter and every summary line below.
				reportOptions = writer.FReportInfo.FIntReportOptions[(int)DoSetupRows_rpt];
				distanceUnits = ("(ft)");
				speedUnits = ("(mph)");
				// Length and speed suffixes switch together on the network's metric flag, so a row
				// label always matches the network's unit system.
				if (((SynchroStudioCore.Models.V12.Core.CoreNetwork)writer.FReportWriterNet).mIsMetric)
					{
						distanceUnits = ("(m)");
						speedUnits = ("(k/h)");
					}
				// The upper bound is inclusive: every entry from 0 through drLast in
				// SIM_REPORT_ROW_INFO is considered, in table order, and that order becomes the
				// row order.
				for (rowIndex = 0; rowIndex <= SynchroStudioCore.Synchro.Constants.SynConstants.drLast; rowIndex++)
					{
                        // A row is a candidate only if its opts set shares a member with the
                        // report's options.
                        if ((SynchroStudioCore.Synchro.Constants.SynConstants.SIM_REPORT_ROW_INFO[rowIndex].opts * reportOptions) != default(SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>))
                            {
							rowLabel = SynchroStudioCore.Synchro.Constants.SynConstants.SIM_REPORT_ROW_INFO[rowIndex].lbl;
                            // Rows marked roUnsig are dropped for signals, and rows marked
                            // roSignal are dropped for any other node type. Rows with neither mark
                            // appear for both.
                            if ((DoSetupRows_int is SynchroStudioCore.Models.V12.Core.CoreSignal &&
                                                    SynchroStudioCore.Synchro.Constants.SynConstants.SIM_REPORT_ROW_INFO[rowIndex].rOpts.Contains(
                                                        SynchroStudioCore.Common.SupportClasses.sRowOptsEnum.roUnsig)) || 
                                (!(DoSetupRows_int is SynchroStudioCore.Models.V12.Core.CoreSignal) &&
                                                SynchroStudioCore.Synchro.Constants.SynConstants.SIM_REPORT_ROW_INFO[rowIndex].rOpts.Contains(
                                                        SynchroStudioCore.Common.SupportClasses.sRowOptsEnum.roSignal)))
                                continue;
                            // A row with an empty rSkipOpts is unaffected. A row with any skip
                            // option is dropped unless DoSetupRows_skips contains at least one of
                            // them. For example, a row with skip option A is dropped when
                            // DoSetupRows_skips holds only B, and kept when it holds A.
                            if (SynchroStudioCore.Synchro.Constants.SynConstants.SIM_REPORT_ROW_INFO[rowIndex].rSkipOpts != default(SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TRowSkipOptionsEnum>) &&
                                ((DoSetupRows_skips * SynchroStudioCore.Synchro.Constants.SynConstants.SIM_REPORT_ROW_INFO[rowIndex].rSkipOpts) == default(SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TRowSkipOptionsEnum>)))
                                continue;
                            // The row count is taken before this row's label is added, so
                            // laneConfigRow is the position the lane-configuration row is about to
                            // occupy.
                            if (SynchroStudioCore.Synchro.Constants.SynConstants.SIM_REPORT_ROW_INFO[rowIndex].rOpts.Contains(SynchroStudioCore.Common.SupportClasses.sRowOptsEnum.roLaneConfig))
                                    writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
                            // Suffixes are appended in table-flag order, so a row flagged for both
                            // length and speed gets the distance unit first, e.g. label + "(ft)" +
                            // "(mph)".
                            if (SynchroStudioCore.Synchro.Constants.SynConstants.SIM_REPORT_ROW_INFO[rowIndex].rOpts.Contains(
                                    SynchroStudioCore.Common.SupportClasses.sRowOptsEnum.roLength)) 
                                rowLabel = (rowLabel + distanceUnits) ;
                            if (SynchroStudioCore.Synchro.Constants.SynConstants.SIM_REPORT_ROW_INFO[rowIndex].rOpts.Contains(
                                    SynchroStudioCore.Common.SupportClasses.sRowOptsEnum.roSpd)) 
                                rowLabel = (rowLabel + speedUnits) ;
                            if (SynchroStudioCore.Synchro.Constants.SynConstants.SIM_REPORT_ROW_INFO[rowIndex].rOpts.Contains(
                                        SynchroStudioCore.Common.SupportClasses.sRowOptsEnum.roGallon))
                                {
                                    if (((SynchroStudioCore.Models.V12.Core.CoreNetwork)writer.FReportWriterNet).mIsMetric)
                                        rowLabel = (rowLabel + ("(l)")) ;
                                    else
                                        rowLabel = (rowLabel + ("(gal)")) ;
                                }
                            // Only rows that passed every filter above reach the image. Skipped
                            // rows leave no gap.
                            writer.FReportImage.AddRowString(rowLabel);
                        }
                    }
                // These three steps close the label column. FDataRows records how many label rows
                // exist, read after the column is finished and before the summary section adds
                // more rows.
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                writer.FDataRows = writer.FReportImage.UsedRows();
				// The summary block begins a new section, so it is formatted apart from the
				// per-row data above it.
				writer.FReportImage.AddCurRowFormat(SynchroStudioCore.Common.SupportClasses.TLineFormat.lfNewSection);
                writer.FReportImage.AddRowString(("Intersection Summary"));
                // The area type line depends only on the lane-inputs option and the node's CBD
                // flag.
                if (HasAnyOption(reportOptions, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irLaneInputs)) {
                    if (DoSetupRows_int.bCBD) writer.FReportImage.AddRowString(("Area Type:\tCBD"));
                    else writer.FReportImage.AddRowString(("Area Type:\tOther"));
                }
                // The time plan is stored on the image together with the node before any summary
                // line that needs it. For nodes without a plan, timePlan may be null, which the
                // control-type line below handles.
                timePlan = ((SynchroStudioCore.Synchro.SynTimePlan)(object)DoSetupRows_int.GetTimePlan());
                writer.FReportImage.@int = DoSetupRows_int; writer.FReportImage.tp = timePlan;
				if (DoSetupRows_int is SynchroStudioCore.Models.V12.Core.CoreSignal) {
					// Cycle lines appear only for signals and only when the report includes LOS,
					// timing, actuated or v/c-delay data.
					if (HasAnyOption(reportOptions,
							SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irLOS, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irTimingInputs,
							SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irActuatedInputs, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irVCDelay)) {
                        writer.FReportImage.AddRowString((("Cycle Length: ") + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10((int)((SynchroStudioCore.Models.V12.Core.CoreTimePlan)timePlan).timePlanScenario.mTimePlanCycle))));
						cycleSum = 0;
						// Sums actCycles across the percentile enum from the 10th to the 90th
						// value. The sum is then divided by 5.0 and rounded away from zero. For
						// example, a sum of 453 gives 90.6, which prints from 91.
						for (percentile = SynchroStudioCore.Common.SupportClasses.SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE; percentile <= SynchroStudioCore.Common.SupportClasses.SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE; percentile++)
							cycleSum = (cycleSum + timePlan.actCycles[(int)percentile]) ;
                        writer.FReportImage.AddRowString((("Actuated Cycle Length: ") + 
							(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10((int)Math.Round(cycleSum / 5.0, MidpointRounding.AwayFromZero)))));
                        // The offset string is written only for non-actuated plans.
                        if (!((SynchroStudioCore.Models.V12.Core.CoreTimePlan)timePlan).TimePlanControlTypeIsActuated())
                            writer.FReportImage.AddRowString((writer.DoGetOffsetString(timePlan)));
                    }
                    // Natural cycle is shown for signals with timing inputs, independently of the
                    // block above.
                    if (HasAnyOption(reportOptions, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irTimingInputs))
                        writer.FReportImage.AddRowString((("Natural Cycle: ") + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10((int)((SynchroStudioCore.Models.V12.Core.CoreTimePlan)timePlan).timePlanScenario.mNaturalCycle)));
                }
                if (HasAnyOption(reportOptions,
						SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irLOS, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irTimingInputs,
						SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irActuatedInputs, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irVCDelay))
                    if (timePlan != null)
                        writer.FReportImage.AddRowString(("Control Type: ") + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(byte)(((SynchroStudioCore.Models.V12.Core.CoreTimePlan)timePlan).timePlanScenario.mTimePlanControlType)]));
                    else writer.FReportImage.AddRowString(("Control Type: ") + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(byte)(DoSetupRows_int.nodeScenario.mUnsigNodeType)]));
				// Max v/c and intersection delay or LOS are reported only for signals with the LOS
				// or v/c-delay option.
				if (DoSetupRows_int is SynchroStudioCore.Models.V12.Core.CoreSignal)
                    if (HasAnyOption(reportOptions,
							SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irLOS, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irVCDelay))
                        {
                            maxVolumeToCapacity = timePlan.findMaxVC();
                            writer.FReportImage.AddRowString((("Maximum v/c Ratio: ") + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.FormatFloatE(maxVolumeToCapacity, 2))));
                            // GetIntLOS returns the LOS text and writes the delay into
                            // intersectionDelay through the ref argument. The delay value is only
                            // meaningful after this call.
                            intersectionLos = ((SynchroStudioCore.Synchro.SynSignal)(object)DoSetupRows_int).GetIntLOS(ref intersectionDelay);
                            rowLabel = "Intersection Signal Delay (s/veh): " + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.FormatFloatE(intersectionDelay, 1));
                            // The delay and LOS share one line, separated by tabs, so they fall
                            // into later columns of the image.
                            writer.FReportImage.AddRowString(rowLabel + ("\t\t\t\t\tIntersection LOS: ") + intersectionLos);
                        }
                // ICU is computed for every node, whatever the options are, so ICUTotal is current
                // before the ICU line reads it.
                SynchroStudioCore.Synchro.Models.SynNodeSModel.PerformICUCalc((SynchroStudioCore.Models.V12.Core.CoreIntersection)(object)DoSetupRows_int);
                if (HasAnyOption(reportOptions,
						SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irLOS, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irVCDelay))
                    {
                        // ICUTotal is a fraction shown as a percentage. For example, 0.853 prints
                        // as 85.3%, followed by the ICU level of service derived from the same
                        // value.
                        writer.FReportImage.AddRowString((("Intersection Capacity Utilization ") + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.FormatFloatE(((SynchroStudioCore.Models.V12.Core.CoreIntersection)(object)DoSetupRows_int).ICUTotal * 100.0, 1)) + ("%\t\t\t\t\tICU Level of Service ") + (SynchroStudioCore.Synchro.Models.SynNodeSModel.ICULos(((SynchroStudioCore.Models.V12.Core.CoreIntersection)(object)DoSetupRows_int).ICUTotal))));
                        writer.FReportImage.AddRowString((("Analysis Period (min) ") + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(((SynchroStudioCore.Models.V12.Core.CoreNetwork)writer.FReportWriterNet).networkScenario.mAnalysisPeriodMins))));
                    }
                // Percentile cycle lines apply only to actuated signal plans. The check on the
                // node type comes first, so the time plan is only examined for signals.
                if ((DoSetupRows_int is SynchroStudioCore.Models.V12.Core.CoreSignal) && (((SynchroStudioCore.Models.V12.Core.CoreTimePlan)timePlan).TimePlanControlTypeIsActuated()))
                    {
                        if (HasAnyOption(reportOptions, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irActuatedGreens)) {
                            // Percentiles are listed from 90th down to 10th, each read directly
                            // from actCycles by its enum index, unlike the rounded average above.
                            writer.FReportImage.AddRowString((("90th %ile Actuated Cycle: ") + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10(timePlan.actCycles[(int)SynchroStudioCore.Common.SupportClasses.SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE]))));
                            writer.FReportImage.AddRowString((("70th %ile Actuated Cycle: ") + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10(timePlan.actCycles[(int)SynchroStudioCore.Common.SupportClasses.SIM_ActuatedPercentile.SIM_70_TH_PERCENTILE]))));
                            writer.FReportImage.AddRowString((("50th %ile Actuated Cycle: ") + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10(timePlan.actCycles[(int)SynchroStudioCore.Common.SupportClasses.SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE]))));
                            writer.FReportImage.AddRowString((("30th %ile Actuated Cycle: ") + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10(timePlan.actCycles[(int)SynchroStudioCore.Common.SupportClasses.SIM_ActuatedPercentile.SIM_30_TH_PERCENTILE]))));
                            writer.FReportImage.AddRowString((("10th %ile Actuated Cycle: ") + (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10(timePlan.actCycles[(int)SynchroStudioCore.Common.SupportClasses.SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE]))));
                        }
                    }
				// Notes come last, after every summary line, so they appear at the end of the
				// report.
				writer.DoAddNotes(DoSetupRows_int);
			}
		}
    }
}
