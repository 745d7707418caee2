/*
 * Builds the intersection capacity utilization report for one intersection, or for a diamond
 * interchange, as a table in the shared FReportImage and renders it through FPrintContext.
 * DoICUReport runs PerformICUCalc and passes control to DoICUDReport whenever ICUDiamondI is
 * positive. Both methods keep the same order: clear the image, write the row labels as the first
 * column, call DoReportSetupColumns, then write one column per lane group, cell by cell in label
 * order. Option and total sections follow, and SetReportImageNode and Render come last. Each
 * column must write, or skip, exactly one cell per label row, or later values land under the wrong
 * label.
 */
using System;
using System.Windows.Threading;
using AdditionalClasses;
using Intersects;
using SynchroATMSInt;
using SynchroCustomDataUnit;
using SynchroModelsInt;
using SynchroStudio.Models.V12.Core;
using System.Timers;
using SynchroStudio;

namespace SynReportUnit
{
	public partial class TReportWriter : IDisposable
	{
		/// <summary>
		/// Writes the interchange report, whose columns can belong to different nodes. Each column
		/// looks up its own intersection through FReportWriterNet.NetNode. The parameter therefore
		/// only sets the starting node, and after the loop it holds the last column's node.
		/// </summary>
		private void DoICUDReport(TCIntersection DoICUDReport_int)
		{
			// hold carries the pedestrian timing and hold2 the minimum green. hold3 and hold4
			// receive the two directions from GetShareDirections, and hold5 builds the text for
			// the Lanes row.
			double hold = default(double);
			double hold2 = default(double);

			GrapHelpUnit.DirectionEnum hold3 = GrapHelpUnit.DirectionEnum.LN_NONE;
			GrapHelpUnit.DirectionEnum hold4 = GrapHelpUnit.DirectionEnum.LN_NONE;

			string hold5 = string.Empty;
			SynPhasesUnit.TSPhase phase = default(SynPhasesUnit.TSPhase);
			SynApproachsUnit.TSApproach App = default(SynApproachsUnit.TSApproach);

			int phaseId = 0;
			SynApproachsUnit.TSLaneGroup lg = default(SynApproachsUnit.TSLaneGroup);
			GrapHelpUnit.DirectionEnum dir = GrapHelpUnit.DirectionEnum.LN_NONE;
			int appId = 0;
			SynTimePlansUnit.TSTimePlan TimingPlan = default(SynTimePlansUnit.TSTimePlan);
			int i = 0;

			SynNodeSUnit.SynNodeSUnitUnit.PerformICUCalc((TCIntersection) DoICUDReport_int);

			// When FReportNodeId is 0, a node whose ICUDiamondI is below its own mNodeId writes
			// nothing: node 7 with ICUDiamondI 3 returns, while node 3 with ICUDiamondI 7 goes on.
			// The return comes before clear, so the image is left as it was.
			if ((FReportInfo.FReportNodeId == 0 && ((TCIntersection) DoICUDReport_int).ICUDiamondI < ((TCIntersection) DoICUDReport_int).mNodeId))
			{
				return;
			}

			// FReportImage is a field reused by every report, so it is emptied before any rows are
			// added.
			FReportImage.clear();

			FPrintContext.SetTitle("Diamond Interchange Capacity Utilization");
			FReportImage.title = " ";
			FReportImage.AddRowString("Movement");
			FReportImage.AddRowString("Node");
			FReportImage.bDoColumnPic = true;
			// UsedRows is read before Lanes is added, so laneConfigRow holds the index the Lanes
			// row gets.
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
			// The travel time is one value for the whole report, so it is appended to the label
			// text itself, and the matching cell in every column is written blank.
			FReportImage.AddRowString("Travel Time (s)\t\u0006" + GrapHelpUnit.GrapHelpUnitUnit.
				FormatFloatE(DoICUDReport_int.icuTravelTime, 1));
			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine);
			FReportImage.AddRowString("Volume Combined (vph)");
			FReportImage.AddRowString("Lane Utilization Factor");
			FReportImage.AddRowString("Turning Factor (vph)");
			FReportImage.AddRowString("Saturated Flow (vph)");
			FReportImage.AddRowString("Ped Intf Time (s)");
			FReportImage.AddRowString("Pedestrian Frequency (%)");
			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine);
			FReportImage.AddRowString("Reference Time (s)");
			FReportImage.AddRowString("Adj Reference Time (s)");
			FReportImage.AddRowString("Volume per cycle, 90th");
			FReportImage.AddRowString("Volume to Storage");
			FReportImage.AddRowString("Isolated Timings (s)");
			// The label column is closed here. Each lane group column below restarts at the first
			// row and must fill the same 25 rows in the same order.
			FReportImage.SetSectionBottom();
			FReportImage.FinishFirstColumn();

			// The loop below reads mReportImageColNum and the mReportColumnAppId, Dir, NodeId and
			// Param arrays after this call with the irICUD option.
			DoReportSetupColumns(TReportType.irLaneSummary, new SetOf<TReportOptionsEnum>()
			{ TReportOptionsEnum.irICUD
			}, (TCIntersection) DoICUDReport_int);

			// The time plan is taken once from the starting node and used for phase lookups in
			// every column, even when a column switches to another node.
			TimingPlan = (SynTimePlansUnit.TSTimePlan) DoICUDReport_int.GetTimePlan();

			for (i = 0; i <= (FReportImage.mReportImageColNum - 1); i++)
			{
				FReportImage.StartColumn();
				FReportImage.SetCurFirstRow();

				appId = FReportImage.mReportColumnAppId[i];
				dir = FReportImage.mReportColumnDir[i];
				// Each column switches DoICUDReport_int to the node listed for it, so GetLG and
				// the ICUDiamond and icu fields below refer to that column's node.
				DoICUDReport_int = (TCIntersection) FReportWriterNet.NetNode(FReportImage.mReportColumnNodeId[i]);
				lg = (SynApproachsUnit.TSLaneGroup) DoICUDReport_int.GetLG(appId, dir);

				// phase Id of the lane group
				phaseId = lg.PhaseId(GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED, 0);
				// With no protected phase (id 0 or below), the permitted phase is tried. If that
				// is also 0 or below, phase stays null.
				if (phaseId <= 0)
				{
					phaseId = lg.PhaseId(GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PERMITTED, 0);
				}

				App = (SynApproachsUnit.TSApproach) lg.SLaneGroupSApproach();
				phase = null;
				// Phases are looked up only on a TCSignal with a positive id. Otherwise phase
				// stays null, and the pedestrian timing and minimum green keep their defaults of
				// 16 and 4.
				if (DoICUDReport_int is TCSignal && phaseId > 0)
				{
					phase = (SynPhasesUnit.TSPhase) TimingPlan.GetCPhaseObject(phaseId);
				}

				FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.MovementStr(
					appId, dir));
				// mReportColumnParam is printed here as the Node row.
				FReportImage.AddRowInteger(FReportImage.mReportColumnParam[i], 0);
				hold5 = GrapHelpUnit.GrapHelpUnitUnit.dStr(lg.mLaneGroupLanesNumber);
				// GetShareDirections fills hold3 and hold4 by reference. A marker is added on each
				// side whose lane group is shared by settings, so 2 lanes shared on both sides
				// show as <2>. App.lngrps is indexed by the direction cast to sbyte.
				lg.SLaneGroupSApproach().GetShareDirections(dir, ref hold3, ref hold4);

				if (hold4 != GrapHelpUnit.DirectionEnum.LN_NONE && (App.lngrps[(sbyte) hold4].
					mIsSharedBySettings))
				{
					hold5 = "<" + hold5;
				}

				if (hold3 != GrapHelpUnit.DirectionEnum.LN_NONE && (App.lngrps[(sbyte) hold3].
					mIsSharedBySettings))
				{
					hold5 += ">";
				}

				FReportImage.AddRowString(hold5);
				FReportImage.AddRowFloat(lg.ICUVolAdjusted, 0);
				// The Pedestrians cell is filled only for non-through movements with a positive
				// conflicting pedestrian count; otherwise a blank keeps the row aligned.
				if ((dir != GrapHelpUnit.DirectionEnum.LN_THRU && lg.laneGroupScenario.
					mLaneGroupConflictPeds > 0))
				{
					FReportImage.AddRowInteger(lg.laneGroupScenario.mLaneGroupConflictPeds, 0);
				}
				else
				{
					FReportImage.AddRowString(string.Empty);
				}
				// Ped Button and Pedestrian Timing are filled only in the approach's prime
				// direction column, and only when ICUPedFreq is positive. Both branches write two
				// cells.
				if ((dir == App.FindPrimeDirection() && App.ICUPedFreq > 0.0))
				{
					if (App.ICUPedButton)
					{
						FReportImage.AddRowString("Yes");
					}
					else
					{
						FReportImage.AddRowString("No");
					}
					hold = 16;
					if ((phase != null && phase.mIsPedestrianPhase))
					{
						// Walk plus flashing don't walk is divided by 10, so 70 and 110 give 18.0.
						// Without a pedestrian phase the value stays 16.
						hold = (phase.mWalkTime + phase.mFlashDontWalkTime) / 10.0;
					}
					FReportImage.AddRowFloat(hold, 1);
				}
				else
				{
					FReportImage.AddRowString(string.Empty);
					FReportImage.AddRowString(string.Empty);
				}
				// The comparison uses enum order: directions from LN_LEFT_TURN on get Yes or No
				// from IsFree, and earlier ones get a blank.
				if (dir >= GrapHelpUnit.DirectionEnum.LN_LEFT_TURN)
				{
					if (lg.IsFree())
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

				FReportImage.AddRowInteger(lg.laneGroupScenario.mIdealSatFlow, 0);
				// Storage space is shown only for the left and through movements of approach
				// ICUDiamondD[0], using the node's icuStoreLt or icuStoreTh.
				if (appId == DoICUDReport_int.ICUDiamondD[0] && dir ==
					GrapHelpUnit.DirectionEnum.LN_LEFT_TURN)
				{
					FReportImage.AddRowFloat(DoICUDReport_int.icuStoreLt, 1);
				}
				else if ((appId == DoICUDReport_int.ICUDiamondD[0] && dir ==
					GrapHelpUnit.DirectionEnum.LN_THRU))
				{
					FReportImage.AddRowFloat(DoICUDReport_int.icuStoreTh, 1);
				}
				else
				{
					FReportImage.AddRowString(string.Empty);
				}

				FReportImage.AddRowInteger(lg.GetLostTime10(), 1);

				// MaxD keeps the minimum green at 4 or more: mPhaseMinGreen 30 gives 4.0, and 50
				// gives 5.0.
				hold2 = 4;
				if ((phase != null))
				{
					hold2 = GrapHelpUnit.GrapHelpUnitUnit.MaxD(hold2, phase.
						mPhaseMinGreen / 10.0);
				}
				FReportImage.AddRowFloat(hold2, 1);
				FReportImage.AddRowFloat(FReportWriterNet.refCycle, 0);
				// This is the blank cell for the Travel Time row, whose value sits in the label.
				FReportImage.AddRowString(string.Empty);
				FReportImage.AddRowFloat(lg.ICUVolCombined, 0);
				FReportImage.AddRowFloat(lg.ICULaneUtFact, 2);
				FReportImage.AddRowFloat(lg.ICUTurnFactor, 2);
				FReportImage.AddRowFloat(lg.ICUSatFlow, 0);
				FReportImage.AddRowFloat(lg.ICUPedIntf, 1);
				// Pedestrian frequency is an approach value, so it goes only in the prime
				// direction column.
				if ((dir == App.FindPrimeDirection()))
				{
					FReportImage.AddRowFloat(App.ICUPedFreq, 2);
				}
				else
				{
					FReportImage.AddRowString(string.Empty);
				}
				FReportImage.AddRowFloatErr(lg.ICUProtRefTime, 1);
				FReportImage.AddRowFloatErr(lg.ICUProtAdjRef, 1);
				// Volume per cycle and Volume to Storage are filled for three movements, each with
				// its own storage value. Every other column skips both rows so the Isolated
				// Timings cell stays in its row.
				if (appId == DoICUDReport_int.ICUDiamondD[0] && dir ==
					GrapHelpUnit.DirectionEnum.LN_THRU)
				{
					FReportImage.AddRowFloatErr(lg.ICUV90, 1);
					FReportImage.AddRowFloatErr(DoICUDReport_int.icuVStoreTh, 1);
				}
				else if ((appId == DoICUDReport_int.ICUDiamondD[0] &&
					dir == GrapHelpUnit.DirectionEnum.LN_LEFT_TURN))
				{
					FReportImage.AddRowFloatErr(lg.ICUV90, 1);
					FReportImage.AddRowFloatErr(DoICUDReport_int.icuVStoreLt, 1);
				}
				else if ((appId == DoICUDReport_int.ICUDiamondD[3] &&
					dir == GrapHelpUnit.DirectionEnum.LN_LEFT_TURN))
				{
					FReportImage.AddRowFloatErr(lg.ICUV90, 1);
					FReportImage.AddRowFloatErr(DoICUDReport_int.icuVStoreOff, 1);
				}
				else
				{
					FReportImage.SkipRows(2);
				}
				// ICUDIso is a node value, so it is written only in the first of adjacent columns
				// sharing a node id. The later columns in that run skip the row.
				if ((i == 0 || FReportImage.mReportColumnNodeId[i - 1] != FReportImage.
					mReportColumnNodeId[i]))
				{
					FReportImage.AddRowFloatErr(DoICUDReport_int.ICUDIso, 1);
				}
				else
				{
					FReportImage.SkipRows(1);
				}
			}

			// The sections below read DoICUDReport_int as the loop left it, which is the node of
			// the last column.
			FReportImage.StartNewSection();
			FReportImage.AddRowString("Timing Options");
			FReportImage.AddRowString("Leading Option (s)\u0006\u0006\u0006" + GrapHelpUnit.GrapHelpUnitUnit.
				FormatFloatE(DoICUDReport_int.ICUDLeading, 1));
			// Lagging and lead-lag show NA when their Allowed flag is false, and otherwise OK
			// followed by a value.
			if (DoICUDReport_int.ICUDLaggingAllowed)
			{
				FReportImage.AddRowString("Lagging Option (s)\u0006\u0006OK\u0006" +
				GrapHelpUnit.GrapHelpUnitUnit.
				FormatFloatE(DoICUDReport_int.ICUDLagging, 1));
			}
			else
			{
				FReportImage.AddRowString("Lagging Option (s)\u0006\u0006NA");
			}
			if (DoICUDReport_int.ICUDLeadLagAllowed)
			{
				FReportImage.AddRowString("Lead-Lag Option (s)\u0006\u0006OK\u0006" +
				GrapHelpUnit.GrapHelpUnitUnit.
				FormatFloatE(DoICUDReport_int.ICUDLagging, 1));
			}
			else
			{
				FReportImage.AddRowString("Lead-Lag Option (s)\u0006\u0006NA");
			}

			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lf50Space);
			FReportImage.StartNewSection();
			FReportImage.AddRowString("Interchange Summary");
			// ICUTotal is shown as a percentage with one decimal, so 0.853 gives 85.3. Next to it
			// goes the level of service that ICULos returns for the same total.
			FReportImage.AddRowString("Intersection Capacity Utilization \t\u0006\u0006\u0006" +
				GrapHelpUnit.GrapHelpUnitUnit.
				FormatFloatE(DoICUDReport_int.ICUTotal * 100, 1) +
				"%\tICU Level of Service \u0006\u0006\u0006\u0006\u0006" +
				SynNodeSUnit.SynNodeSUnitUnit.ICULos(DoICUDReport_int.
				ICUTotal));
			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNoShade);
			FReportImage.AddRowString("Reference Times and Phasing Options do not " +
				"represent an optimized timing plan.");
			FPrintContext.StdTabs(false);
			// The color flag is true only when the report display is rptColor. Render must follow
			// every added row.
			FReportImage.SetReportImageNode(DoICUDReport_int, (SynTimePlansUnit.TSTimePlan)
				DoICUDReport_int.GetTimePlan(), FReportInfo.Display == CommonEnumerations.
				eReportDisplay.rptColor);
			FReportImage.Render(FPrintContext, FReportInfo);
		}

		/// <summary>
		/// Writes the single intersection report, or hands interchanges to DoICUDReport after the
		/// subtitle is set.
		/// </summary>
		private void DoICUReport(TCNode oCNode, TCIntersection DoICUReport_int)
		{
			int i = 0;
			int turnPhaseId = 0;
			var hold = default(double);

			GrapHelpUnit.DirectionEnum dir = GrapHelpUnit.DirectionEnum.LN_NONE;
			int appId = 0;
			SynApproachsUnit.TSApproach App = default(SynApproachsUnit.TSApproach);
			SynApproachsUnit.TSApproach App2 = default(SynApproachsUnit.TSApproach);
			SynApproachsUnit.TSLaneGroup lg = default(SynApproachsUnit.TSLaneGroup);

			GrapHelpUnit.DirectionEnum hold3 = GrapHelpUnit.DirectionEnum.LN_NONE;
			GrapHelpUnit.DirectionEnum hold4 = GrapHelpUnit.DirectionEnum.LN_NONE;
			string hold5 = string.Empty;
			SynPhasesUnit.TSPhase phase = default(SynPhasesUnit.TSPhase);
			SynTimePlansUnit.TSTimePlan TimingPlan = default(SynTimePlansUnit.TSTimePlan);
			// The subtitle is set before the diamond check, so the interchange report gets it too.
			FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
			// PerformICUCalc runs before any ICU field is read. For interchanges, DoICUDReport
			// calls it again itself.
			SynNodeSUnit.SynNodeSUnitUnit.PerformICUCalc((TCIntersection) DoICUReport_int);
			if (((TCIntersection) DoICUReport_int).ICUDiamondI > 0)
			{
				DoICUDReport((TCIntersection) DoICUReport_int);
				return;
			}

			FReportImage.clear();

			FPrintContext.SetTitle("Intersection Capacity Utilization");
			FReportImage.title = " ";
			FReportImage.AddRowString("Movement");
			FReportImage.bDoColumnPic = true;
			// laneConfigRow again takes the index of the next row, Lanes.
			FReportImage.laneConfigRow = FReportImage.UsedRows();
			FReportImage.AddRowString("Lanes");
			FReportImage.AddRowString("Volume (vph)");
			FReportImage.AddRowString("Pedestrians");
			FReportImage.AddRowString("Ped Button");
			FReportImage.AddRowString("Pedestrian Timing (s)");
			FReportImage.AddRowString("Free Right");
			FReportImage.AddRowString("Ideal Flow");
			FReportImage.AddRowString("Lost Time (s)");
			FReportImage.AddRowString("Minimum Green (s)");
			FReportImage.AddRowString("Refr Cycle Length (s)");
			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine);
			FReportImage.AddRowString("Volume Combined (vph)");
			FReportImage.AddRowString("Lane Utilization Factor");
			FReportImage.AddRowString("Turning Factor (vph)");
			FReportImage.AddRowString("Saturated Flow (vph)");
			FReportImage.AddRowString("Ped Intf Time (s)");
			FReportImage.AddRowString("Pedestrian Frequency (%)");
			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine);
			FReportImage.AddRowString("Protected Option Allowed");
			FReportImage.AddRowString("Reference Time (s)");
			FReportImage.AddRowString("Adj Reference Time (s)");
			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine);
			FReportImage.AddRowString("Permitted Option");
			FReportImage.AddRowString("Adj Saturation A (vph)");
			FReportImage.AddRowString("Reference Time A (s)");
			FReportImage.AddRowString("Adj Saturation B (vph");
			FReportImage.AddRowString("Reference Time B (s)");
			FReportImage.AddRowString("Reference Time (s)");
			FReportImage.AddRowString("Adj Reference Time (s)");

			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine);
			FReportImage.AddRowString("Split Option");
			FReportImage.AddRowString("Ref Time Combined (s)");
			FReportImage.AddRowString("Ref Time Seperate (s)");
			FReportImage.AddRowString("Reference Time (s)");
			FReportImage.AddRowString("Adj Reference Time (s)");
			FReportImage.SetSectionBottom();
			// This label column has 32 rows and no Node, Storage or Travel Time rows. Each column
			// with a lane group fills them in order, including blank cells under the Permitted
			// Option and Split Option headings.
			FReportImage.FinishFirstColumn();
			// setup columns
			DoReportSetupColumns(TReportType.irLaneSummary, new SetOf<TReportOptionsEnum>()
			{ TReportOptionsEnum.
				irVolumeInputs
			}, (TCIntersection) DoICUReport_int);

			// One time plan serves the phase lookups for all columns, and here every column's lane
			// group comes from this intersection.
			TimingPlan = (SynTimePlansUnit.TSTimePlan) DoICUReport_int.GetTimePlan();
			for (i = 0; i <= (FReportImage.mReportImageColNum - 1); i++)
			{
				FReportImage.StartColumn();
				FReportImage.SetCurFirstRow();
				appId = FReportImage.mReportColumnAppId[i];
				dir = FReportImage.mReportColumnDir[i];
				lg = (SynApproachsUnit.TSLaneGroup) DoICUReport_int.GetLG(appId,
					dir);
				// Here mReportColumnParam is used as a phase id, whereas the interchange report
				// prints it in the Node row.
				turnPhaseId = FReportImage.mReportColumnParam[i];
				phase = null;
				if (DoICUReport_int is TCSignal && turnPhaseId > 0)
				{
					phase = (SynPhasesUnit.TSPhase) TimingPlan.GetCPhaseObject(turnPhaseId);
				}

				FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.MovementStr(appId, dir
					));

				// A column without a lane group gets only its movement cell, and the rows below
				// stay unwritten for that column.
				if (lg != null)
				{  // normal intersection or turn phase lane group on signal
					App = (SynApproachsUnit.TSApproach) lg.SLaneGroupSApproach();
					hold5 = GrapHelpUnit.GrapHelpUnitUnit.dStr(lg.mLaneGroupLanesNumber);
					lg.SLaneGroupSApproach().GetShareDirections(dir, ref hold3,
						ref hold4);
					if (hold4 != GrapHelpUnit.DirectionEnum.LN_NONE && (App.lngrps[
						(sbyte) hold4].mIsSharedBySettings))
					{
						hold5 = "<" + hold5;
					}
					if (hold3 != GrapHelpUnit.DirectionEnum.LN_NONE && (App.lngrps[
						(sbyte) hold3].mIsSharedBySettings))
					{
						hold5 += ">";
					}
					FReportImage.AddRowString(hold5);
					FReportImage.AddRowFloat(lg.ICUVolAdjusted, 0);
					if ((dir != GrapHelpUnit.DirectionEnum.LN_THRU && lg.
						laneGroupScenario.mLaneGroupConflictPeds > 0))
					{
						FReportImage.AddRowInteger(lg.laneGroupScenario.
							mLaneGroupConflictPeds, 0);
					}
					else
					{
						FReportImage.AddRowString(string.Empty);
					}
					if ((dir == App.FindPrimeDirection() && App.ICUPedFreq > 0))
					{
						if (App.ICUPedButton)
						{
							FReportImage.AddRowString("Yes");
						}
						else
						{
							FReportImage.AddRowString("No");
						}
						hold = 16;
						if ((phase != null && phase.mIsPedestrianPhase))
						{
							hold = (phase.mWalkTime + phase.mFlashDontWalkTime) / 10.0;
						}

						FReportImage.AddRowFloat(hold, 1);
					}
					else
					{
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
					}
					if (dir >= GrapHelpUnit.DirectionEnum.LN_LEFT_TURN)
					{
						if (lg.IsFree())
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

					FReportImage.AddRowInteger(lg.laneGroupScenario.mIdealSatFlow,
						0);
					FReportImage.AddRowInteger(lg.GetLostTime10(), 1);

					hold = 4;
					if ((phase != null))
					{
						// As in the interchange report, MaxD keeps the shown minimum green at 4 or
						// more.
						hold = GrapHelpUnit.GrapHelpUnitUnit.MaxD(4, phase.
							mPhaseMinGreen / 10.0);
					}

					FReportImage.AddRowFloat(hold, 1);
					FReportImage.AddRowFloat(FReportWriterNet.refCycle, 0);
					FReportImage.AddRowFloat(lg.ICUVolCombined, 0);
					FReportImage.AddRowFloat(lg.ICULaneUtFact, 2);
					FReportImage.AddRowFloat(lg.ICUTurnFactor, 2);
					FReportImage.AddRowFloat(lg.ICUSatFlow, 0);

					FReportImage.AddRowFloat(lg.ICUPedIntf, 1);
					if (dir == App.FindPrimeDirection())
					{
						FReportImage.AddRowFloat(App.ICUPedFreq, 2);
					}
					else
					{
						FReportImage.AddRowString(string.Empty);
					}

					// Protected Option Allowed is an approach flag, shown once in the prime
					// direction column.
					if (App.FindPrimeDirection() == dir)
					{
						if (App.ICUProtAllowed)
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

					// Protected reference times appear whenever the approach allows the protected
					// option, and always for directions from LN_LEFT_TURN on in enum order.
					if ((App.ICUProtAllowed || dir >= GrapHelpUnit.DirectionEnum.
						LN_LEFT_TURN))
					{
						FReportImage.AddRowFloatErr(lg.ICUProtRefTime, 1);
						FReportImage.AddRowFloatErr(lg.ICUProtAdjRef, 1);
					}
					else
					{
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
					}
					// This is the blank cell under the Permitted Option heading.
					FReportImage.AddRowString(string.Empty);
					// Permitted rows apply only to directions before LN_LEFT_TURN. The A values
					// are always written, the B values or NA depend on ICUPermAllowedB, and the
					// combined times appear only for LN_THRU. Every branch writes six cells.
					if (dir < GrapHelpUnit.DirectionEnum.LN_LEFT_TURN)
					{
						FReportImage.AddRowFloatErr(lg.ICUAdjSatA, 0);
						FReportImage.AddRowFloatErr(lg.ICUPermRefTimeA, 1);
						if (App.ICUPermAllowedB)
						{
							FReportImage.AddRowFloatErr(lg.ICUAdjSatB, 0);
							FReportImage.AddRowFloatErr(lg.ICUPermRefTimeB, 1);
						}
						else
						{
							FReportImage.AddRowString("NA");
							FReportImage.AddRowString("NA");
						}
						if (dir == GrapHelpUnit.DirectionEnum.LN_THRU)
						{
							FReportImage.AddRowFloatErr(lg.ICUPermRefTime, 1);
							FReportImage.AddRowFloatErr(lg.ICUPermAdjRef, 1);
						}
						else
						{
							FReportImage.AddRowString(string.Empty);
							FReportImage.AddRowString(string.Empty);
						}
					}
					else
					{
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
					}
					// This is the blank cell under the Split Option heading, followed by four
					// split cells, which are blank for directions from LN_LEFT_TURN on.
					// ICUSplitRefTime and ICUSplitAdjRef are approach values, so they repeat in
					// each such column of the approach.
					FReportImage.AddRowString(string.Empty);
					if (dir >= GrapHelpUnit.DirectionEnum.LN_LEFT_TURN)
					{
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
					}
					else
					{
						FReportImage.AddRowFloatErr(lg.ICUSplitRefCombined, 1);
						FReportImage.AddRowFloatErr(lg.ICUSplitRefSeperate, 1);
						FReportImage.AddRowFloatErr(App.ICUSplitRefTime, 1);
						FReportImage.AddRowFloatErr(App.ICUSplitAdjRef, 1);
					}
				}
			}
			// The image moves to the section's bottom row before the next section, whatever row
			// the last column stopped on.
			FReportImage.ToSectionBottomRow();
			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lf50Space);
			FReportImage.StartNewSection();
			FReportImage.AddRowString("Summary");
			FReportImage.AddRowString("Protected Option (s)");
			FReportImage.AddRowString("Permitted Option (s)");
			FReportImage.AddRowString("Split Option (s)");
			FReportImage.AddRowString("Minimum (s)");
			FReportImage.SetSectionBottom();
			FReportImage.FinishFirstColumn();
			// Approaches are visited in ReportColumnApproachId order, and each is paired with
			// approach 10 - appId. A column is written for appId up to 5, or for a larger id whose
			// partner is missing. With approaches 2 and 8 both present, appId 2 writes one column
			// for both and appId 8 is skipped.
			for (i = 1; i <= 9; i++)
			{
				appId = GrapHelpUnit.GrapHelpUnitUnit.ReportColumnApproachId(i);
				App = (SynApproachsUnit.TSApproach) DoICUReport_int.GetApproach(appId);
				App2 = (SynApproachsUnit.TSApproach) DoICUReport_int.GetApproach(10 -
					appId);
				if ((App != null))
				{
					if ((appId <= 5 || App2 == null))
					{
						FReportImage.StartColumn();
						FReportImage.ToSectionTopRow();
						// The labels array is zero-based while approach ids start at 1, hence
						// appId - 1 and 10 - appId - 1.
						hold5 = GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[
							appId - 1];
						if (App2 != null)
						{
							hold5 = hold5 + " " +
								GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[
									10 - appId - 1];
						}
						FReportImage.AddRowString(hold5);
						// Protected time shows NA when the approach disallows the protected
						// option; the other three times are always written. The time arrays are
						// indexed by appId directly.
						if (App.ICUProtAllowed)
						{
							FReportImage.AddRowFloatErr(DoICUReport_int.ICUProtTime[appId],
								1);
						}
						else
						{
							FReportImage.AddRowString("NA");
						}
						FReportImage.AddRowFloatErr(DoICUReport_int.ICUPermTime[appId], 1);
						FReportImage.AddRowFloatErr(DoICUReport_int.ICUSplitTime[appId], 1);
						FReportImage.AddRowFloatErr(DoICUReport_int.ICUDirTime[appId],
							1);
						FReportImage.AddTabs6();
					}
				}
			}
			// The Combined column writes three blanks so that ICUCombined lines up with the
			// Minimum (s) row.
			FReportImage.StartColumn();
			FReportImage.ToSectionTopRow();
			FReportImage.AddRowString("Combined");
			FReportImage.AddRowString(string.Empty);
			FReportImage.AddRowString(string.Empty);
			FReportImage.AddRowString(string.Empty);
			FReportImage.AddRowFloatErr(DoICUReport_int.ICUCombined, 1);
			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lf50Space);
			FReportImage.StartNewSection();
			FReportImage.AddRowString("Right Turns");
			FReportImage.AddRowString("Adj Reference Time (s)");
			FReportImage.AddRowString("Cross Thru Ref Time (s)");
			FReportImage.AddRowString("Oncoming Left Ref Time (s)");
			FReportImage.AddRowString("Combined (s)");
			FReportImage.SetSectionBottom();
			FReportImage.FinishFirstColumn();
			// For each approach, directions LN_RIGHT_TURN through LN_OFF_LEFTTURN in enum order
			// get a column only when the lane group exists and its ICUProtAdjRef is non-zero. The
			// cross-through, oncoming-left and sum arrays are indexed by approach id and direction
			// number.
			for (i = 1; i <= 9; i++)
			{
				appId = GrapHelpUnit.GrapHelpUnitUnit.ReportColumnApproachId(i);
				App = (SynApproachsUnit.TSApproach) DoICUReport_int.GetApproach(appId);
				if (App != null)
				{
					for (dir = GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN; dir <=
						GrapHelpUnit.DirectionEnum.LN_OFF_LEFTTURN; dir++)
					{
						lg = (SynApproachsUnit.TSLaneGroup) DoICUReport_int.GetLG(appId,
							dir);
						if (lg != null && lg.ICUProtAdjRef != 0)
						{
							FReportImage.StartColumn();
							FReportImage.ToSectionTopRow();
							FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.
								MovementStr(appId, dir));
							FReportImage.AddRowFloatErr(lg.ICUProtAdjRef, 1);
							FReportImage.AddRowFloatErr(DoICUReport_int.ICUCrossThruRef[
								appId, (int) dir], 1);
							FReportImage.AddRowFloatErr(DoICUReport_int.ICUOnLeftRef[appId, (int) dir],
								1);
							FReportImage.AddRowFloatErr(DoICUReport_int.ICURightTimeSum[appId,
								(int) dir], 1);
						}
					}
				}
			}
			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lf50Space);
			FReportImage.StartNewSection();
			FReportImage.AddRowString("Intersection Summary");
			// This is the same total and level of service line as in the interchange report:
			// ICUTotal 0.72 prints 72.0%.
			FReportImage.AddRowString("Intersection Capacity Utilization \t\u0006\u0006\u0006" +
				GrapHelpUnit.GrapHelpUnitUnit.
				FormatFloatE(DoICUReport_int.ICUTotal * 100, 1) + "%\t" +
				"ICU Level of Service \u0006\u0006\u0006\u0006\u0006" +
				SynNodeSUnit.SynNodeSUnitUnit.ICULos(DoICUReport_int.ICUTotal
				));
			FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNoShade);
			FReportImage.AddRowString("Reference Times and Phasing Options do not represent" +
				" an optimized timing plan.");
			FPrintContext.StdTabs(false);
			// Render comes last, after the node, time plan and color flag are set on the image.
			FReportImage.SetReportImageNode(DoICUReport_int, (SynTimePlansUnit.
				TSTimePlan) DoICUReport_int.GetTimePlan(), FReportInfo.Display ==
				CommonEnumerations.eReportDisplay.rptColor);
			FReportImage.Render(FPrintContext, FReportInfo);
		}
	}
}
