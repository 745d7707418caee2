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
		internal void acm(CoreIntersection @int)
		{
			SynTReportWriter.DoRunReport_DoICUDReport doICUDReport = acn;
			abo.FPrintContext.SetTitle2(@int.GetIntNameEx(true));
			SynNodeSModel.PerformICUCalc(@int);
			if (@int.ICUDiamondI > 0)
			{
				doICUDReport(@int);
				return;
			}
			abo.FReportImage.clear();
			abo.FPrintContext.SetTitle("Intersection Capacity Utilization");
			abo.FReportImage.title = " ";
			abo.FReportImage.AddRowString("Movement");
			abo.FReportImage.bDoColumnPic = true;
			abo.FReportImage.laneConfigRow = abo.FReportImage.UsedRows();
			abo.FReportImage.AddRowString("Lanes");
			abo.FReportImage.AddRowString("Volume (vph)");
			abo.FReportImage.AddRowString("Pedestrians");
			abo.FReportImage.AddRowString("Ped Button");
			abo.FReportImage.AddRowString("Pedestrian Timing (s)");
			abo.FReportImage.AddRowString("Free Right");
			abo.FReportImage.AddRowString("Ideal Flow");
			abo.FReportImage.AddRowString("Lost Time (s)");
			abo.FReportImage.AddRowString("Minimum Green (s)");
			abo.FReportImage.AddRowString("Refr Cycle Length (s)");
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			abo.FReportImage.AddRowString("Volume Combined (vph)");
			abo.FReportImage.AddRowString("Lane Utilization Factor");
			abo.FReportImage.AddRowString("Turning Factor (vph)");
			abo.FReportImage.AddRowString("Saturated Flow (vph)");
			abo.FReportImage.AddRowString("Ped Intf Time (s)");
			abo.FReportImage.AddRowString("Pedestrian Frequency (%)");
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			abo.FReportImage.AddRowString("Protected Option Allowed");
			abo.FReportImage.AddRowString("Reference Time (s)");
			abo.FReportImage.AddRowString("Adj Reference Time (s)");
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			abo.FReportImage.AddRowString("Permitted Option");
			abo.FReportImage.AddRowString("Adj Saturation A (vph)");
			abo.FReportImage.AddRowString("Reference Time A (s)");
			abo.FReportImage.AddRowString("Adj Saturation B (vph");
			abo.FReportImage.AddRowString("Reference Time B (s)");
			abo.FReportImage.AddRowString("Reference Time (s)");
			abo.FReportImage.AddRowString("Adj Reference Time (s)");
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			abo.FReportImage.AddRowString("Split Option");
			abo.FReportImage.AddRowString("Ref Time Combined (s)");
			abo.FReportImage.AddRowString("Ref Time Seperate (s)");
			abo.FReportImage.AddRowString("Reference Time (s)");
			abo.FReportImage.AddRowString("Adj Reference Time (s)");
			abo.FReportImage.SetSectionBottom();
			abo.FReportImage.FinishFirstColumn();
			SynTReportWriter reportWriter = abo;
			TReportType reportType = TReportType.rptICU;
			SetOf<TReportOptionsEnum> reportOptions = default(SetOf<TReportOptionsEnum>);
			reportOptions.Add(TReportOptionsEnum.irVolumeInputs);
			reportWriter.DoReportSetupColumns(reportType, reportOptions, @int);
			SynTimePlan timePlan = (SynTimePlan)@int.GetTimePlan();
			for (int i = 0; i <= abo.FReportImage.mReportImageColNum - 1; i++)
			{
				abo.FReportImage.StartColumn();
				abo.FReportImage.SetCurFirstRow();
				int reportColumnAppId = abo.FReportImage.mReportColumnAppId[i];
				DirectionEnum reportColumnDir = abo.FReportImage.mReportColumnDir[i];
				SynLaneGroup lgt = (SynLaneGroup)@int.GetLG(reportColumnAppId, reportColumnDir);
				int reportColumnParam = abo.FReportImage.mReportColumnParam[i];
				SynPhase synPhase = null;
				if (@int is CoreSignal && reportColumnParam > 0)
				{
					synPhase = (SynPhase)timePlan.GetCPhaseObject(reportColumnParam);
				}
				abo.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(reportColumnAppId, reportColumnDir));
				if (lgt != null)
				{
					SynApproach synApproach = lgt.SLaneGroupSApproach();
					string startText = GrapHelpUnitUnit.dStr(lgt.mLaneGroupLanesNumber);
					DirectionEnum ShareUpper = default(DirectionEnum);
					DirectionEnum ShareLower = default(DirectionEnum);
					lgt.SLaneGroupSApproach().GetShareDirections(reportColumnDir, ref ShareUpper, ref ShareLower);
					if (ShareLower != 0 && synApproach.lngrps[(int)ShareLower].mIsSharedBySettings)
					{
						startText = "<" + startText;
					}
					if (ShareUpper != 0 && synApproach.lngrps[(int)ShareUpper].mIsSharedBySettings)
					{
						startText += ">";
					}
					abo.FReportImage.AddRowString(startText);
					abo.FReportImage.AddRowFloat(lgt.ICUVolAdjusted, 0);
					if (reportColumnDir != DirectionEnum.LN_THRU && lgt.laneGroupScenario.mLaneGroupConflictPeds > 0)
					{
						abo.FReportImage.AddRowInteger(lgt.laneGroupScenario.mLaneGroupConflictPeds, 0);
					}
					else
					{
						abo.FReportImage.AddRowString(string.Empty);
					}
					if (reportColumnDir == synApproach.FindPrimeDirection() && synApproach.ICUPedFreq > 0.0)
					{
						if (synApproach.ICUPedButton)
						{
							abo.FReportImage.AddRowString("Yes");
						}
						else
						{
							abo.FReportImage.AddRowString("No");
						}
						double pedTiming = 16.0;
						if (synPhase != null && synPhase.mIsPedestrianPhase)
						{
							pedTiming = (double)(synPhase.mWalkTime + synPhase.mFlashDontWalkTime) / 10.0;
						}
						abo.FReportImage.AddRowFloat(pedTiming, 1);
					}
					else
					{
						abo.FReportImage.AddRowString(string.Empty);
						abo.FReportImage.AddRowString(string.Empty);
					}
					if (reportColumnDir >= DirectionEnum.LN_RIGHT_TURN)
					{
						if (lgt.IsFree())
						{
							abo.FReportImage.AddRowString("Yes");
						}
						else
						{
							abo.FReportImage.AddRowString("No");
						}
					}
					else
					{
						abo.FReportImage.AddRowString(string.Empty);
					}
					abo.FReportImage.AddRowInteger(lgt.laneGroupScenario.mIdealSatFlow, 0);
					abo.FReportImage.AddRowInteger(lgt.GetLostTime10(), 1);
					double minGreen = 4.0;
					if (synPhase != null)
					{
						minGreen = GrapHelpUnitUnit.MaxD(4.0, (double)synPhase.mPhaseMinGreen / 10.0);
					}
					abo.FReportImage.AddRowFloat(minGreen, 1);
					abo.FReportImage.AddRowFloat(abo.FReportWriterNet.refCycle, 0);
					abo.FReportImage.AddRowFloat(lgt.ICUVolCombined, 0);
					abo.FReportImage.AddRowFloat(lgt.ICULaneUtFact, 2);
					abo.FReportImage.AddRowFloat(lgt.ICUTurnFactor, 2);
					abo.FReportImage.AddRowFloat(lgt.ICUSatFlow, 0);
					abo.FReportImage.AddRowFloat(lgt.ICUPedIntf, 1);
					if (reportColumnDir == synApproach.FindPrimeDirection())
					{
						abo.FReportImage.AddRowFloat(synApproach.ICUPedFreq, 2);
					}
					else
					{
						abo.FReportImage.AddRowString(string.Empty);
					}
					if (synApproach.FindPrimeDirection() == reportColumnDir)
					{
						if (synApproach.ICUProtAllowed)
						{
							abo.FReportImage.AddRowString("Yes");
						}
						else
						{
							abo.FReportImage.AddRowString("No");
						}
					}
					else
					{
						abo.FReportImage.AddRowString(string.Empty);
					}
					if (synApproach.ICUProtAllowed || reportColumnDir >= DirectionEnum.LN_RIGHT_TURN)
					{
						abo.FReportImage.AddRowFloatErr(lgt.ICUProtRefTime, 1);
						abo.FReportImage.AddRowFloatErr(lgt.ICUProtAdjRef, 1);
					}
					else
					{
						abo.FReportImage.AddRowString(string.Empty);
						abo.FReportImage.AddRowString(string.Empty);
					}
					abo.FReportImage.AddRowString(string.Empty);
					if (reportColumnDir < DirectionEnum.LN_RIGHT_TURN)
					{
						abo.FReportImage.AddRowFloatErr(lgt.ICUAdjSatA, 0);
						abo.FReportImage.AddRowFloatErr(lgt.ICUPermRefTimeA, 1);
						if (synApproach.ICUPermAllowedB)
						{
							abo.FReportImage.AddRowFloatErr(lgt.ICUAdjSatB, 0);
							abo.FReportImage.AddRowFloatErr(lgt.ICUPermRefTimeB, 1);
						}
						else
						{
							abo.FReportImage.AddRowString("NA");
							abo.FReportImage.AddRowString("NA");
						}
						if (reportColumnDir == DirectionEnum.LN_THRU)
						{
							abo.FReportImage.AddRowFloatErr(lgt.ICUPermRefTime, 1);
							abo.FReportImage.AddRowFloatErr(lgt.ICUPermAdjRef, 1);
						}
						else
						{
							abo.FReportImage.AddRowString(string.Empty);
							abo.FReportImage.AddRowString(string.Empty);
						}
					}
					else
					{
						abo.FReportImage.AddRowString(string.Empty);
						abo.FReportImage.AddRowString(string.Empty);
						abo.FReportImage.AddRowString(string.Empty);
						abo.FReportImage.AddRowString(string.Empty);
						abo.FReportImage.AddRowString(string.Empty);
						abo.FReportImage.AddRowString(string.Empty);
					}
					abo.FReportImage.AddRowString(string.Empty);
					if (reportColumnDir >= DirectionEnum.LN_RIGHT_TURN)
					{
						abo.FReportImage.AddRowString(string.Empty);
						abo.FReportImage.AddRowString(string.Empty);
						abo.FReportImage.AddRowString(string.Empty);
						abo.FReportImage.AddRowString(string.Empty);
					}
					else
					{
						abo.FReportImage.AddRowFloatErr(lgt.ICUSplitRefCombined, 1);
						abo.FReportImage.AddRowFloatErr(lgt.ICUSplitRefSeperate, 1);
						abo.FReportImage.AddRowFloatErr(synApproach.ICUSplitRefTime, 1);
						abo.FReportImage.AddRowFloatErr(synApproach.ICUSplitAdjRef, 1);
					}
				}
			}
			abo.FReportImage.ToSectionBottomRow();
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			abo.FReportImage.StartNewSection();
			abo.FReportImage.AddRowString("Summary");
			abo.FReportImage.AddRowString("Protected Option (s)");
			abo.FReportImage.AddRowString("Permitted Option (s)");
			abo.FReportImage.AddRowString("Split Option (s)");
			abo.FReportImage.AddRowString("Minimum (s)");
			abo.FReportImage.SetSectionBottom();
			abo.FReportImage.FinishFirstColumn();
			for (int j = 1; j <= 9; j++)
			{
				int approachId = GrapHelpUnitUnit.ReportColumnApproachId(j);
				SynApproach synApproach2 = (SynApproach)@int.GetApproach(approachId);
				SynApproach opposingApproach = (SynApproach)@int.GetApproach(10 - approachId);
				if (synApproach2 == null || (approachId > 5 && opposingApproach != null))
				{
					continue;
				}
				abo.FReportImage.StartColumn();
				abo.FReportImage.ToSectionTopRow();
				string text = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1];
				if (opposingApproach != null)
				{
					text = text + " " + GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[10 - approachId - 1];
				}
				abo.FReportImage.AddRowString(text);
				if (synApproach2.ICUProtAllowed)
				{
					abo.FReportImage.AddRowFloatErr(@int.ICUProtTime[approachId], 1);
				}
				else
				{
					abo.FReportImage.AddRowString("NA");
				}
				abo.FReportImage.AddRowFloatErr(@int.ICUPermTime[approachId], 1);
				abo.FReportImage.AddRowFloatErr(@int.ICUSplitTime[approachId], 1);
				abo.FReportImage.AddRowFloatErr(@int.ICUDirTime[approachId], 1);
				abo.FReportImage.AddTabs6();
			}
			abo.FReportImage.StartColumn();
			abo.FReportImage.ToSectionTopRow();
			abo.FReportImage.AddRowString("Combined");
			abo.FReportImage.AddRowString(string.Empty);
			abo.FReportImage.AddRowString(string.Empty);
			abo.FReportImage.AddRowString(string.Empty);
			abo.FReportImage.AddRowFloatErr(@int.ICUCombined, 1);
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			abo.FReportImage.StartNewSection();
			abo.FReportImage.AddRowString("Right Turns");
			abo.FReportImage.AddRowString("Adj Reference Time (s)");
			abo.FReportImage.AddRowString("Cross Thru Ref Time (s)");
			abo.FReportImage.AddRowString("Oncoming Left Ref Time (s)");
			abo.FReportImage.AddRowString("Combined (s)");
			abo.FReportImage.SetSectionBottom();
			abo.FReportImage.FinishFirstColumn();
			for (int j = 1; j <= 9; j++)
			{
				int approachId = GrapHelpUnitUnit.ReportColumnApproachId(j);
				SynApproach synApproach3 = (SynApproach)@int.GetApproach(approachId);
				if (synApproach3 == null)
				{
					continue;
				}
				for (DirectionEnum k = DirectionEnum.LN_RIGHT_TURN; k <= DirectionEnum.LN_RIGHT_TURN + 1; k++)
				{
					SynLaneGroup rightLaneGroup = (SynLaneGroup)@int.GetLG(approachId, k);
					if (rightLaneGroup != null && rightLaneGroup.ICUProtAdjRef != 0.0)
					{
						abo.FReportImage.StartColumn();
						abo.FReportImage.ToSectionTopRow();
						abo.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, k));
						abo.FReportImage.AddRowFloatErr(rightLaneGroup.ICUProtAdjRef, 1);
						abo.FReportImage.AddRowFloatErr(@int.ICUCrossThruRef[approachId, (int)k], 1);
						abo.FReportImage.AddRowFloatErr(@int.ICUOnLeftRef[approachId, (int)k], 1);
						abo.FReportImage.AddRowFloatErr(@int.ICURightTimeSum[approachId, (int)k], 1);
					}
				}
			}
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			abo.FReportImage.StartNewSection();
			abo.FReportImage.AddRowString("Intersection Summary");
			abo.FReportImage.AddRowString("Intersection Capacity Utilization \t\u0006\u0006\u0006" + GrapHelpUnitUnit.FormatFloatE(@int.ICUTotal * 100.0, 1) + "%\tICU Level of Service \u0006\u0006\u0006\u0006\u0006" + SynNodeSModel.ICULos(@int.ICUTotal));
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfNone);
			abo.FReportImage.AddRowString("Reference Times and Phasing Options do not represent an optimized timing plan.");
			abo.FPrintContext.StdTabs(false);
			abo.FReportImage.SetReportImageNode(@int, (SynTimePlan)@int.GetTimePlan(), abo.FReportInfo.Display == SynchroStudioCore.Common.SupportClasses.eReportDisplay.rptColor);
			abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
		}
	}
}
