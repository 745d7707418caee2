/*
 * Builds the Intersection Capacity Utilization report for one intersection into the writer's
 * shared report image, then renders it. It runs the ICU calculation first. If the intersection has
 * a diamond index, it hands off to the diamond variant. Otherwise it lays out a label column,
 * fills one data column per lane group with inputs and reference times for each phasing option,
 * and then adds summary sections for approach pairs, right turns and the intersection total. Data
 * rows line up with the label column only by position, so branches that have no value still add
 * empty or "NA" rows.
 */
using System;
using System.Windows.Threading;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudio.Synchro.Interfaces;

namespace SynchroStudio.Synchro;

public partial class SynTReportWriter : ISynReportWriter, IDisposable
{
	private sealed partial class ReportBuilder
	{
		/// <summary>
		/// Every value comes from the intersection, its lane groups, approaches and time plan, and
		/// the results are written through the writer's FReportImage and FPrintContext.
		/// </summary>
		internal void DoICUReport(CoreIntersection @int)
		{
			SynTReportWriter.DoRunReport_DoICUDReport doICUDReport = DoICUDReport;
			writer.FPrintContext.SetTitle2(@int.GetIntNameEx(true));
			// The calculation runs before anything is read, so the diamond check below and the ICU
			// fields used in every section come from the current data.
			SynNodeSModel.PerformICUCalc(@int);
			// A positive diamond index sends the intersection to the diamond report and returns,
			// so none of the layout below is built.
			if (@int.ICUDiamondI > 0)
			{
				doICUDReport(@int);
				return;
			}
			// The image is cleared so rows from an earlier report do not carry into this one.
			writer.FReportImage.clear();
			writer.FPrintContext.SetTitle("Intersection Capacity Utilization");
			writer.FReportImage.title = " ";
			writer.FReportImage.AddRowString("Movement");
			writer.FReportImage.bDoColumnPic = true;
			// UsedRows is read before the "Lanes" label is added, so laneConfigRow records the
			// index of the Lanes row.
			writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
			writer.FReportImage.AddRowString("Lanes");
			writer.FReportImage.AddRowString("Volume (vph)");
			writer.FReportImage.AddRowString("Pedestrians");
			writer.FReportImage.AddRowString("Ped Button");
			writer.FReportImage.AddRowString("Pedestrian Timing (s)");
			writer.FReportImage.AddRowString("Free Right");
			writer.FReportImage.AddRowString("Ideal Flow");
			writer.FReportImage.AddRowString("Lost Time (s)");
			writer.FReportImage.AddRowString("Minimum Green (s)");
			writer.FReportImage.AddRowString("Refr Cycle Length (s)");
			// A line rule under the current row separates the input block from the derived-factor
			// block. The later rules mark off each option block.
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			writer.FReportImage.AddRowString("Volume Combined (vph)");
			writer.FReportImage.AddRowString("Lane Utilization Factor");
			writer.FReportImage.AddRowString("Turning Factor (vph)");
			writer.FReportImage.AddRowString("Saturated Flow (vph)");
			writer.FReportImage.AddRowString("Ped Intf Time (s)");
			writer.FReportImage.AddRowString("Pedestrian Frequency (%)");
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			writer.FReportImage.AddRowString("Protected Option Allowed");
			writer.FReportImage.AddRowString("Reference Time (s)");
			writer.FReportImage.AddRowString("Adj Reference Time (s)");
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			writer.FReportImage.AddRowString("Permitted Option");
			writer.FReportImage.AddRowString("Adj Saturation A (vph)");
			writer.FReportImage.AddRowString("Reference Time A (s)");
			writer.FReportImage.AddRowString("Adj Saturation B (vph");
			writer.FReportImage.AddRowString("Reference Time B (s)");
			writer.FReportImage.AddRowString("Reference Time (s)");
			writer.FReportImage.AddRowString("Adj Reference Time (s)");
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			writer.FReportImage.AddRowString("Split Option");
			writer.FReportImage.AddRowString("Ref Time Combined (s)");
			writer.FReportImage.AddRowString("Ref Time Seperate (s)");
			writer.FReportImage.AddRowString("Reference Time (s)");
			writer.FReportImage.AddRowString("Adj Reference Time (s)");
			// The bottom of this label section is marked, and the first column is closed so the
			// data columns can start beside it.
			writer.FReportImage.SetSectionBottom();
			writer.FReportImage.FinishFirstColumn();
			SynTReportWriter reportWriter = writer;
			TReportType reportType = TReportType.rptICU;
			SetOf<TReportOptionsEnum> reportOptions = default(SetOf<TReportOptionsEnum>);
			reportOptions.Add(TReportOptionsEnum.irVolumeInputs);
			// Setting up the columns for the volume-inputs option fills the column count and the
			// per-column approach, direction and parameter arrays read in the loop below.
			reportWriter.DoReportSetupColumns(reportType, reportOptions, @int);
			SynTimePlan timePlan = (SynTimePlan)@int.GetTimePlan();
			// One pass per report column, from 0 to mReportImageColNum - 1. Each pass starts back
			// at the first row so its values line up with the labels.
			for (int i = 0; i <= writer.FReportImage.mReportImageColNum - 1; i++)
			{
				writer.FReportImage.StartColumn();
				writer.FReportImage.SetCurFirstRow();
				int reportColumnAppId = writer.FReportImage.mReportColumnAppId[i];
				DirectionEnum reportColumnDir = writer.FReportImage.mReportColumnDir[i];
				SynLaneGroup lgt = (SynLaneGroup)@int.GetLG(reportColumnAppId, reportColumnDir);
				int reportColumnParam = writer.FReportImage.mReportColumnParam[i];
				SynPhase synPhase = null;
				// A phase is looked up only for signals with a positive column parameter.
				// Otherwise synPhase stays null, and the 16 s pedestrian timing and 4 s minimum
				// green defaults apply.
				if (@int is CoreSignal && reportColumnParam > 0)
				{
					synPhase = (SynPhase)timePlan.GetCPhaseObject(reportColumnParam);
				}
				// The movement name is written even when the column has no lane group, so such a
				// column holds only this row.
				writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(reportColumnAppId, reportColumnDir));
				if (lgt != null)
				{
					SynApproach synApproach = lgt.SLaneGroupSApproach();
					string startText = GrapHelpUnitUnit.dStr(lgt.mLaneGroupLanesNumber);
					DirectionEnum ShareUpper = default(DirectionEnum);
					DirectionEnum ShareLower = default(DirectionEnum);
					lgt.SLaneGroupSApproach().GetShareDirections(reportColumnDir, ref ShareUpper, ref ShareLower);
					// A shared neighbour lane group on the lower side prefixes "<" and one on the
					// upper side appends ">". For example, 2 lanes shared on both sides show as
					// "<2>".
					if (ShareLower != 0 && synApproach.lngrps[(int)ShareLower].mIsSharedBySettings)
					{
						startText = "<" + startText;
					}
					if (ShareUpper != 0 && synApproach.lngrps[(int)ShareUpper].mIsSharedBySettings)
					{
						startText += ">";
					}
					writer.FReportImage.AddRowString(startText);
					writer.FReportImage.AddRowFloat(lgt.ICUVolAdjusted, 0);
					// Conflicting pedestrians are shown for turning columns only, and only when
					// there are more than zero.
					if (reportColumnDir != DirectionEnum.LN_THRU && lgt.laneGroupScenario.mLaneGroupConflictPeds > 0)
					{
						writer.FReportImage.AddRowInteger(lgt.laneGroupScenario.mLaneGroupConflictPeds, 0);
					}
					else
					{
						writer.FReportImage.AddRowString(string.Empty);
					}
					// Ped Button and Pedestrian Timing appear only on the approach's prime
					// direction and only when its pedestrian frequency is positive. Either branch
					// adds two rows.
					if (reportColumnDir == synApproach.FindPrimeDirection() && synApproach.ICUPedFreq > 0.0)
					{
						if (synApproach.ICUPedButton)
						{
							writer.FReportImage.AddRowString("Yes");
						}
						else
						{
							writer.FReportImage.AddRowString("No");
						}
						double pedTiming = 16.0;
						if (synPhase != null && synPhase.mIsPedestrianPhase)
						{
							// Walk and flashing don't walk are stored in tenths of a second. For
							// example, 70 + 110 = 180 gives 18.0 s.
							pedTiming = (double)(synPhase.mWalkTime + synPhase.mFlashDontWalkTime) / 10.0;
						}
						writer.FReportImage.AddRowFloat(pedTiming, 1);
					}
					else
					{
						writer.FReportImage.AddRowString(string.Empty);
						writer.FReportImage.AddRowString(string.Empty);
					}
					// Directions at or above LN_RIGHT_TURN are treated as right turns throughout
					// this method. Only those columns get a Yes/No on the Free Right row.
					if (reportColumnDir >= DirectionEnum.LN_RIGHT_TURN)
					{
						if (lgt.IsFree())
						{
							writer.FReportImage.AddRowString("Yes");
						}
						else
						{
							writer.FReportImage.AddRowString("No");
						}
					}
					else
					{
						writer.FReportImage.AddRowString(string.Empty);
					}
					writer.FReportImage.AddRowInteger(lgt.laneGroupScenario.mIdealSatFlow, 0);
					writer.FReportImage.AddRowInteger(lgt.GetLostTime10(), 1);
					double minGreen = 4.0;
					if (synPhase != null)
					{
						// Minimum green has a floor of 4 s. A phase minimum of 30 tenths gives
						// 4.0, while 70 tenths gives 7.0.
						minGreen = GrapHelpUnitUnit.MaxD(4.0, (double)synPhase.mPhaseMinGreen / 10.0);
					}
					writer.FReportImage.AddRowFloat(minGreen, 1);
					writer.FReportImage.AddRowFloat(writer.FReportWriterNet.refCycle, 0);
					writer.FReportImage.AddRowFloat(lgt.ICUVolCombined, 0);
					writer.FReportImage.AddRowFloat(lgt.ICULaneUtFact, 2);
					writer.FReportImage.AddRowFloat(lgt.ICUTurnFactor, 2);
					writer.FReportImage.AddRowFloat(lgt.ICUSatFlow, 0);
					writer.FReportImage.AddRowFloat(lgt.ICUPedIntf, 1);
					// Pedestrian frequency is an approach-level value, so it is printed only under
					// the approach's prime direction.
					if (reportColumnDir == synApproach.FindPrimeDirection())
					{
						writer.FReportImage.AddRowFloat(synApproach.ICUPedFreq, 2);
					}
					else
					{
						writer.FReportImage.AddRowString(string.Empty);
					}
					if (synApproach.FindPrimeDirection() == reportColumnDir)
					{
						if (synApproach.ICUProtAllowed)
						{
							writer.FReportImage.AddRowString("Yes");
						}
						else
						{
							writer.FReportImage.AddRowString("No");
						}
					}
					else
					{
						writer.FReportImage.AddRowString(string.Empty);
					}
					// Protected reference times are shown when the approach allows the protected
					// option, and always for right-turn columns.
					if (synApproach.ICUProtAllowed || reportColumnDir >= DirectionEnum.LN_RIGHT_TURN)
					{
						writer.FReportImage.AddRowFloatErr(lgt.ICUProtRefTime, 1);
						writer.FReportImage.AddRowFloatErr(lgt.ICUProtAdjRef, 1);
					}
					else
					{
						writer.FReportImage.AddRowString(string.Empty);
						writer.FReportImage.AddRowString(string.Empty);
					}
					// This blank fills the "Permitted Option" heading row.
					writer.FReportImage.AddRowString(string.Empty);
					// Right-turn columns get no permitted values. Both branches add six rows to
					// keep the Split Option block aligned.
					if (reportColumnDir < DirectionEnum.LN_RIGHT_TURN)
					{
						writer.FReportImage.AddRowFloatErr(lgt.ICUAdjSatA, 0);
						writer.FReportImage.AddRowFloatErr(lgt.ICUPermRefTimeA, 1);
						// Without option B, its two rows show "NA" instead of numbers.
						if (synApproach.ICUPermAllowedB)
						{
							writer.FReportImage.AddRowFloatErr(lgt.ICUAdjSatB, 0);
							writer.FReportImage.AddRowFloatErr(lgt.ICUPermRefTimeB, 1);
						}
						else
						{
							writer.FReportImage.AddRowString("NA");
							writer.FReportImage.AddRowString("NA");
						}
						// The combined permitted reference times are shown only in the through
						// column.
						if (reportColumnDir == DirectionEnum.LN_THRU)
						{
							writer.FReportImage.AddRowFloatErr(lgt.ICUPermRefTime, 1);
							writer.FReportImage.AddRowFloatErr(lgt.ICUPermAdjRef, 1);
						}
						else
						{
							writer.FReportImage.AddRowString(string.Empty);
							writer.FReportImage.AddRowString(string.Empty);
						}
					}
					else
					{
						writer.FReportImage.AddRowString(string.Empty);
						writer.FReportImage.AddRowString(string.Empty);
						writer.FReportImage.AddRowString(string.Empty);
						writer.FReportImage.AddRowString(string.Empty);
						writer.FReportImage.AddRowString(string.Empty);
						writer.FReportImage.AddRowString(string.Empty);
					}
					// This blank fills the "Split Option" heading row. The four rows after it are
					// filled or left blank depending on whether the column is a right turn.
					writer.FReportImage.AddRowString(string.Empty);
					if (reportColumnDir >= DirectionEnum.LN_RIGHT_TURN)
					{
						writer.FReportImage.AddRowString(string.Empty);
						writer.FReportImage.AddRowString(string.Empty);
						writer.FReportImage.AddRowString(string.Empty);
						writer.FReportImage.AddRowString(string.Empty);
					}
					else
					{
						writer.FReportImage.AddRowFloatErr(lgt.ICUSplitRefCombined, 1);
						writer.FReportImage.AddRowFloatErr(lgt.ICUSplitRefSeperate, 1);
						writer.FReportImage.AddRowFloatErr(synApproach.ICUSplitRefTime, 1);
						writer.FReportImage.AddRowFloatErr(synApproach.ICUSplitAdjRef, 1);
					}
				}
			}
			// The image moves to the section's bottom row, which is past the tallest column,
			// before the rule and the next section are added.
			writer.FReportImage.ToSectionBottomRow();
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			writer.FReportImage.StartNewSection();
			writer.FReportImage.AddRowString("Summary");
			writer.FReportImage.AddRowString("Protected Option (s)");
			writer.FReportImage.AddRowString("Permitted Option (s)");
			writer.FReportImage.AddRowString("Split Option (s)");
			writer.FReportImage.AddRowString("Minimum (s)");
			writer.FReportImage.SetSectionBottom();
			writer.FReportImage.FinishFirstColumn();
			// Approach ids come from ReportColumnApproachId. The opposing approach is 10 - id, so
			// 3 pairs with 7. An id above 5 whose opposite exists is skipped because it was
			// already shown in its lower partner's column.
			for (int j = 1; j <= 9; j++)
			{
				int approachId = GrapHelpUnitUnit.ReportColumnApproachId(j);
				SynApproach synApproach2 = (SynApproach)@int.GetApproach(approachId);
				SynApproach opposingApproach = (SynApproach)@int.GetApproach(10 - approachId);
				if (synApproach2 == null || (approachId > 5 && opposingApproach != null))
				{
					continue;
				}
				writer.FReportImage.StartColumn();
				writer.FReportImage.ToSectionTopRow();
				// The label table is zero-based, so id 3 reads index 2. A paired column joins both
				// labels with a space.
				string text = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1];
				if (opposingApproach != null)
				{
					text = text + " " + GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[10 - approachId - 1];
				}
				writer.FReportImage.AddRowString(text);
				if (synApproach2.ICUProtAllowed)
				{
					// The protected time prints only where the approach allows that option.
					// Otherwise it shows "NA".
					writer.FReportImage.AddRowFloatErr(@int.ICUProtTime[approachId], 1);
				}
				else
				{
					writer.FReportImage.AddRowString("NA");
				}
				writer.FReportImage.AddRowFloatErr(@int.ICUPermTime[approachId], 1);
				writer.FReportImage.AddRowFloatErr(@int.ICUSplitTime[approachId], 1);
				writer.FReportImage.AddRowFloatErr(@int.ICUDirTime[approachId], 1);
				writer.FReportImage.AddTabs6();
			}
			// The Combined column leaves three rows blank so ICUCombined lands on the "Minimum
			// (s)" row.
			writer.FReportImage.StartColumn();
			writer.FReportImage.ToSectionTopRow();
			writer.FReportImage.AddRowString("Combined");
			writer.FReportImage.AddRowString(string.Empty);
			writer.FReportImage.AddRowString(string.Empty);
			writer.FReportImage.AddRowString(string.Empty);
			writer.FReportImage.AddRowFloatErr(@int.ICUCombined, 1);
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			writer.FReportImage.StartNewSection();
			writer.FReportImage.AddRowString("Right Turns");
			writer.FReportImage.AddRowString("Adj Reference Time (s)");
			writer.FReportImage.AddRowString("Cross Thru Ref Time (s)");
			writer.FReportImage.AddRowString("Oncoming Left Ref Time (s)");
			writer.FReportImage.AddRowString("Combined (s)");
			writer.FReportImage.SetSectionBottom();
			writer.FReportImage.FinishFirstColumn();
			for (int j = 1; j <= 9; j++)
			{
				int approachId = GrapHelpUnitUnit.ReportColumnApproachId(j);
				SynApproach synApproach3 = (SynApproach)@int.GetApproach(approachId);
				if (synApproach3 == null)
				{
					continue;
				}
				// k covers LN_RIGHT_TURN and the next direction value. A column is added only for
				// a lane group whose protected adjusted reference time is nonzero.
				for (DirectionEnum k = DirectionEnum.LN_RIGHT_TURN; k <= DirectionEnum.LN_RIGHT_TURN + 1; k++)
				{
					SynLaneGroup rightLaneGroup = (SynLaneGroup)@int.GetLG(approachId, k);
					if (rightLaneGroup != null && rightLaneGroup.ICUProtAdjRef != 0.0)
					{
						writer.FReportImage.StartColumn();
						writer.FReportImage.ToSectionTopRow();
						writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, k));
						writer.FReportImage.AddRowFloatErr(rightLaneGroup.ICUProtAdjRef, 1);
						// Cross-through, oncoming-left and summed times are indexed by approach id
						// and the direction's integer value.
						writer.FReportImage.AddRowFloatErr(@int.ICUCrossThruRef[approachId, (int)k], 1);
						writer.FReportImage.AddRowFloatErr(@int.ICUOnLeftRef[approachId, (int)k], 1);
						writer.FReportImage.AddRowFloatErr(@int.ICURightTimeSum[approachId, (int)k], 1);
					}
				}
			}
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			writer.FReportImage.StartNewSection();
			writer.FReportImage.AddRowString("Intersection Summary");
			// ICUTotal is a fraction shown as a percent, so 0.853 prints as 85.3%. The level of
			// service comes from ICULos applied to the same total.
			writer.FReportImage.AddRowString("Intersection Capacity Utilization \t\u0006\u0006\u0006" + GrapHelpUnitUnit.FormatFloatE(@int.ICUTotal * 100.0, 1) + "%\tICU Level of Service \u0006\u0006\u0006\u0006\u0006" + SynNodeSModel.ICULos(@int.ICUTotal));
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfNone);
			writer.FReportImage.AddRowString("Reference Times and Phasing Options do not represent an optimized timing plan.");
			writer.FPrintContext.StdTabs(false);
			// The image is tied to this intersection and its time plan, and it uses color only
			// when the report display is set to color. It is then rendered through the print
			// context.
			writer.FReportImage.SetReportImageNode(@int, (SynTimePlan)@int.GetTimePlan(), writer.FReportInfo.Display == SynchroStudioCore.Common.SupportClasses.eReportDisplay.rptColor);
			writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
		}
	}
}
