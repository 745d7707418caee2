using System ;
using SynchroStudioCore.Common.SupportClasses ;
using SynchroStudioCore.Models.V12.Core ;
using SynchroStudioCore.Synchro ;
using SynchroStudioCore.Synchro.DataModels.TIA ;
using SynchroStudioCore.Synchro.Models ;

namespace SynchroStudio.Synchro ;

public partial class SynTReportWriter
{
	private sealed partial class ReportBuilder
	{
		internal void WriteHcmLanesReport(
			CoreIntersection intersection)
		{
			SetOf<TRowSkipOptionsEnum> relevantRows = default(SetOf<TRowSkipOptionsEnum>);
			bool isDefactoLeft = false;
			bool isDefactoRight = false;
			int defactoValue = 0;
			SynchroStudioCore.Common.SupportClasses.DirectionEnum rightShareDir = (SynchroStudioCore.Common.SupportClasses.DirectionEnum)0;
			SynchroStudioCore.Common.SupportClasses.DirectionEnum leftShareDir = (SynchroStudioCore.Common.SupportClasses.DirectionEnum)0;
			string text = string.Empty;
			SynPhase phase;
			SynTimePlan timePlan;
			SynApproach approach;
			int phaseNumber = 0;
			SynLaneGroup laneGroup;
			SynchroStudioCore.Common.SupportClasses.DirectionEnum direction = (SynchroStudioCore.Common.SupportClasses.DirectionEnum)0;
			int approachId = 0;
			int column = 0;
			abo.FReportImage.clear();
			if (!(intersection is SynSignal))
			{
				return;
			}
			abo.FPrintContext.SetTitle2(abo.oCNode.GetIntNameEx(true));
			var signal = (SynSignal)intersection;
			signal.CalcHCMDelay();
			signal.HCMfindCritVCs();
			relevantRows = abo.DoFindRelevantRows(signal);
			abo.FReportImage.title = " ";
			abo.FPrintContext.SetTitle("HCM Signalized Intersection Capacity Analysis");
			abo.FReportImage.AddRowString("Movement");
			abo.FReportImage.bDoColumnPic = true;
			abo.FReportImage.laneConfigRow = abo.FReportImage.UsedRows();
			abo.FReportImage.AddRowString("Lane Configurations");
			abo.FReportImage.AddRowString("Traffic Volume (vph)");
			abo.FReportImage.AddRowString("Future Volume (vph)");
			abo.FReportImage.AddRowString("Ideal Flow (vphpl)");
			if (relevantRows.Contains(TRowSkipOptionsEnum.roWidth))
			{
				abo.FReportImage.AddRowString("Lane Width ");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.roGrade))
			{
				abo.FReportImage.AddRowString("Grade (%)");
			}
			abo.FReportImage.AddRowString("Total Lost time (s)");
			abo.FReportImage.AddRowString("Lane Util. Factor");
			SetOf<TRowSkipOptionsEnum> skipSet;
			skipSet = default(SetOf<TRowSkipOptionsEnum>);
			skipSet.Add(TRowSkipOptionsEnum.roBicycle);
			skipSet.Add(TRowSkipOptionsEnum.roPed);
			SetOf<TRowSkipOptionsEnum> pedBikeRows = skipSet * relevantRows;
			skipSet = default(SetOf<TRowSkipOptionsEnum>);
			if (pedBikeRows != skipSet)
			{
				abo.FReportImage.AddRowString("Frpb, ped/bikes");
				abo.FReportImage.AddRowString("Flpb, ped/bikes");
			}
			abo.FReportImage.AddRowString("Frt");
			abo.FReportImage.AddRowString("Flt Protected");
			abo.FReportImage.AddRowString("Satd. Flow (prot)");
			abo.FReportImage.AddRowString("Flt Permitted");
			abo.FReportImage.AddRowString("Satd. Flow (perm)");
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			abo.FReportImage.AddRowString("Peak-hour factor, PHF");
			if (relevantRows.Contains(TRowSkipOptionsEnum.roGrowth))
			{
				abo.FReportImage.AddRowString("Growth Factor (vph)");
			}
			abo.FReportImage.AddRowString("Adj. Flow (vph)");
			abo.FReportImage.AddRowString("RTOR Reduction (vph)");
			abo.FReportImage.AddRowString("Lane Group Flow (vph)");
			if (relevantRows.Contains(TRowSkipOptionsEnum.roPed))
			{
				abo.FReportImage.AddRowString("Confl. Peds. (#/hr)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.roBicycle))
			{
				abo.FReportImage.AddRowString("Confl. Bikes (#/hr)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.roTruck))
			{
				abo.FReportImage.AddRowString("Heavy Vehicles (%)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.roBus))
			{
				abo.FReportImage.AddRowString("Bus Blockages (#/hr)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.roParking))
			{
				abo.FReportImage.AddRowString("Parking  (#/hr)");
			}
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			abo.FReportImage.AddRowString("Turn Type");
			abo.FReportImage.AddRowString("Protected Phases");
			abo.FReportImage.AddRowString("Permitted Phases");
			abo.FReportImage.AddRowString("Actuated Green, G (s)");
			abo.FReportImage.AddRowString("Effective Green, g (s)");
			abo.FReportImage.AddRowString("Actuated g/C Ratio");
			abo.FReportImage.AddRowString("Clearance Time (s)");
			if (relevantRows.Contains(TRowSkipOptionsEnum.roActuated))
			{
				abo.FReportImage.AddRowString("Vehicle Extension (s)");
			}
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			abo.FReportImage.AddRowString("Lane Grp Cap (vph)");
			abo.FReportImage.AddRowString("v/s Ratio Prot");
			abo.FReportImage.AddRowString("v/s Ratio Perm");
			abo.FReportImage.AddRowString("v/c Ratio");
			abo.FReportImage.AddRowString("Uniform Delay, d1");
			abo.FReportImage.AddRowString("Progression Factor");
			abo.FReportImage.AddRowString("Incremental Delay, d2");
			abo.FReportImage.AddRowString("Delay (s)");
			abo.FReportImage.AddRowString("Level of Service");
			abo.FReportImage.AddRowString("Approach Delay (s/veh)");
			abo.FReportImage.AddRowString("Approach LOS");
			abo.FReportImage.SetSectionBottom();
			abo.FReportImage.FinishFirstColumn();
			SetOf<TReportOptionsEnum> reportOptions = default(SetOf<TReportOptionsEnum>);
			reportOptions.Add(TReportOptionsEnum.irVolumeInputs);
			abo.DoReportSetupColumns(TReportType.rptHCMSig, reportOptions, signal);
			abo.FFootNotes = default(SetOf<TFootNotesEnum>);
			SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
			SetOf<TFootNotesEnum> footNote;
			column = 0;
			while (column <= abo.FReportImage.mReportImageColNum - 1)
			{
				abo.FReportImage.StartColumn();
				abo.FReportImage.SetCurFirstRow();
				approachId = abo.FReportImage.mReportColumnAppId[column];
				direction = abo.FReportImage.mReportColumnDir[column];
				laneGroup = (SynLaneGroup)signal.GetLG(approachId, direction);
				phaseNumber = abo.FReportImage.mReportColumnParam[column];
				timePlan = (SynTimePlan)signal.GetTimePlan();
				phase = null;
				if (phaseNumber > 0)
				{
					phase = (SynPhase)timePlan.GetCPhaseObject(phaseNumber);
				}
				abo.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));
				if (laneGroup != null)
				{
					approach = laneGroup.SLaneGroupSApproach();
					text = GrapHelpUnitUnit.dStr((int)laneGroup.mLaneGroupLanesNumber);
					laneGroup.SLaneGroupSApproach().GetShareDirections(direction, ref rightShareDir, ref leftShareDir);
					if (leftShareDir != 0 && approach.lngrps[(int)leftShareDir].mIsSharedBySettings)
					{
						text = "<" + text;
					}
					if (rightShareDir != 0 && approach.lngrps[(int)rightShareDir].mIsSharedBySettings)
					{
						text += ">";
					}
					abo.FReportImage.AddRowString(text);
					abo.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
					abo.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);
					abo.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mIdealSatFlow, 0);
					if (relevantRows.Contains(TRowSkipOptionsEnum.roWidth))
					{
						abo.FReportImage.AddRowString(abo.FReportWriterNet.FormatDist((int)laneGroup.mLaneWidth));
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.roGrade))
					{
						if (approach.FindPrimeDirection() == direction)
						{
							abo.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(approach.mGrade) + "%");
						}
						else
						{
							abo.FReportImage.SkipRows(1);
						}
					}
					if (laneGroup.laneGroupScenario.mLGTotalVolume == 0)
					{
						skipSet = default(SetOf<TRowSkipOptionsEnum>);
						skipSet.Add(TRowSkipOptionsEnum.roBicycle);
						skipSet.Add(TRowSkipOptionsEnum.roPed);
						SetOf<TRowSkipOptionsEnum> emptyPedBikeRows = skipSet * relevantRows;
						skipSet = default(SetOf<TRowSkipOptionsEnum>);
						if (emptyPedBikeRows != skipSet)
						{
							abo.FReportImage.SkipRows(9);
						}
						else
						{
							abo.FReportImage.SkipRows(7);
						}
					}
					else
					{
						abo.FReportImage.AddRowInteger(laneGroup.GetLostTime10(), 1);
						abo.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, laneGroup.mLaneUtilFactorOv, 2));
						skipSet = default(SetOf<TRowSkipOptionsEnum>);
						skipSet.Add(TRowSkipOptionsEnum.roBicycle);
						skipSet.Add(TRowSkipOptionsEnum.roPed);
						SetOf<TRowSkipOptionsEnum> usedPedBikeRows = skipSet * relevantRows;
						skipSet = default(SetOf<TRowSkipOptionsEnum>);
						if (usedPedBikeRows != skipSet)
						{
							abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_FRPB * 100.0), MidpointRounding.AwayFromZero), 2);
							abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_FLPB * 100.0), MidpointRounding.AwayFromZero), 2);
						}
						abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_fRT * 100.0), MidpointRounding.AwayFromZero), 2);
						abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_fLT[0] * 100.0), MidpointRounding.AwayFromZero), 2);
						abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_SatFlow[0]), MidpointRounding.AwayFromZero), 0);
						abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_fLT[1] * 100.0), MidpointRounding.AwayFromZero), 2);
						abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_SatFlow[1]), MidpointRounding.AwayFromZero), 0);
					}
					abo.FReportImage.AddRowInteger(laneGroup.GetPeakHourFactor(), 2);
					if (relevantRows.Contains(TRowSkipOptionsEnum.roGrowth))
					{
						abo.FReportImage.AddRowString(GrapHelpUnitUnit.dStr((int)laneGroup.laneGroupScenario.growthFactor) + "%");
					}
					abo.FReportImage.AddRowString(GrapHelpUnitUnit.dStr((int)laneGroup.laneGroupScenario.mPHFAdjustedVol));
					abo.FReportImage.AddRowFloat(laneGroup.mHCM_RTORReduct, 0);
					abo.FReportImage.AddRowFloat(laneGroup.HCM_Volume, 0);
					if (relevantRows.Contains(TRowSkipOptionsEnum.roPed))
					{
						if (direction != SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU && laneGroup.laneGroupScenario.mLaneGroupConflictPeds > 0)
						{
							abo.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupConflictPeds, 0);
						}
						else
						{
							abo.FReportImage.AddRowString(string.Empty);
						}
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.roBicycle))
					{
						if (laneGroup.laneGroupScenario.mLGConflictingBicycles > 0)
						{
							abo.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLGConflictingBicycles, 0);
						}
						else
						{
							abo.FReportImage.AddRowString(string.Empty);
						}
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.roTruck))
					{
						abo.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(laneGroup.laneGroupScenario.mHeavyVehicles) + "%");
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.roBus))
					{
						abo.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mBusStops, 0);
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.roParking))
					{
						if (laneGroup.laneGroupScenario.mIsParking)
						{
							abo.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mParkingNumber, 0);
						}
						else
						{
							abo.FReportImage.AddRowString(string.Empty);
						}
					}
					if (signal.mApproachs[approachId].IsPhaseable(direction))
					{
						text = GrapHelpUnitUnit.TURN_TYPE_STRINGS[(int)signal.GetLaneGroupTurnType(approachId, direction)];
						if (laneGroup.laneGroupScenario.mLGTotalVolume == 0 && text == "NA")
						{
							text = string.Empty;
						}
						abo.FReportImage.AddRowString(text);
						text = GrapHelpUnitUnit.EncodePhaseStr(ArrayExtensions.GetRow<int>(laneGroup.laneGroupScenario.mControlPhaseIds, 0), " ");
						if (signal.PhaseBlockConflicts(ArrayExtensions.GetRow<int>(laneGroup.laneGroupScenario.mControlPhaseIds, 0), SIM_ProtPermPhaseType.SIM_PROTECTED, approachId, direction))
						{
							footNote = default(SetOf<TFootNotesEnum>);
							footNote.Add(TFootNotesEnum.fnConflict);
							abo.FFootNotes = abo.FFootNotes + footNote;
							text += "!";
						}
						abo.FReportImage.AddRowString(text);
						text = GrapHelpUnitUnit.EncodePhaseStr(ArrayExtensions.GetRow<int>(laneGroup.laneGroupScenario.mControlPhaseIds, 1), " ");
						if (signal.PhaseBlockConflicts(ArrayExtensions.GetRow<int>(laneGroup.laneGroupScenario.mControlPhaseIds, 1), SIM_ProtPermPhaseType.SIM_PERMITTED, approachId, direction))
						{
							footNote = default(SetOf<TFootNotesEnum>);
							footNote.Add(TFootNotesEnum.fnConflict);
							abo.FFootNotes = abo.FFootNotes + footNote;
							text += "!";
						}
						abo.FReportImage.AddRowString(text);
					}
					else
					{
						abo.FReportImage.SkipRows(3);
					}
					if (laneGroup.laneGroupScenario.mLGTotalVolume > 0)
					{
						abo.FReportImage.AddRowInteger((int)Math.Round(laneGroup.HCM_AGreen * 10.0, MidpointRounding.AwayFromZero), 1);
						abo.FReportImage.AddRowInteger((int)Math.Round(laneGroup.mHCM_Green * 10.0, MidpointRounding.AwayFromZero), 1);
						abo.FReportImage.AddRowInteger((int)Math.Round(laneGroup.mHCM_Green / signal.mSignal_HCM_Cycle * 100.0, MidpointRounding.AwayFromZero), 2);
						if (phaseNumber > 0)
						{
							abo.FReportImage.AddRowInteger(phase.mPhaseYellowTime + phase.mPhaseAllRedtime, 1);
						}
						else
						{
							abo.FReportImage.SkipRows(1);
						}
						if (relevantRows.Contains(TRowSkipOptionsEnum.roActuated))
						{
							if (phaseNumber > 0)
							{
								abo.FReportImage.AddRowInteger((int)phase.mVehicleExtension10, 1);
							}
							else
							{
								abo.FReportImage.SkipRows(1);
							}
						}
						abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_Cap), MidpointRounding.AwayFromZero), 0);
					}
					else if (relevantRows.Contains(TRowSkipOptionsEnum.roActuated))
					{
						abo.FReportImage.SkipRows(6);
					}
					else
					{
						abo.FReportImage.SkipRows(5);
					}
					if (laneGroup.laneGroupScenario.mLGTotalVolume > 0)
					{
						text = string.Empty;
						if (laneGroup.critLG[0])
						{
							text = "c";
						}
						if (laneGroup.vsRatios[0] > 0.0)
						{
							abo.FReportImage.AddRowString(text + GrapHelpUnitUnit.FormatFloatE(laneGroup.vsRatios[0], 2));
						}
						else
						{
							abo.FReportImage.AddRowString(string.Empty);
						}
						text = string.Empty;
						if (laneGroup.critLG[1])
						{
							text = "c";
						}
						if (laneGroup.vsRatios[1] > 0.0)
						{
							abo.FReportImage.AddRowString(text + GrapHelpUnitUnit.FormatFloatE(laneGroup.vsRatios[1], 2));
						}
						else
						{
							abo.FReportImage.AddRowString(string.Empty);
						}
						defactoValue = laneGroup.CheckForDefactoLane(ref isDefactoLeft, ref isDefactoRight);
						if (isDefactoLeft | isDefactoRight)
						{
							if (isDefactoLeft)
							{
								footNote = default(SetOf<TFootNotesEnum>);
								footNote.Add(TFootNotesEnum.fnDefactoLeft);
								abo.FFootNotes = abo.FFootNotes + footNote;
							}
							if (isDefactoRight)
							{
								footNote = default(SetOf<TFootNotesEnum>);
								footNote.Add(TFootNotesEnum.fnDefactoRight);
								abo.FFootNotes = abo.FFootNotes + footNote;
							}
							text = GrapHelpUnitUnit.formatDecL(defactoValue, 2);
							if (isDefactoLeft)
							{
								text += "dl";
							}
							else
							{
								text += "dr";
							}
							abo.FReportImage.AddRowString(text);
						}
						else if (laneGroup.HCM_X >= 0.0)
						{
							abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_X * 100.0), MidpointRounding.AwayFromZero), 2);
						}
						else
						{
							abo.FReportImage.AddRowString("no cap");
						}
						if (laneGroup.HCM_X >= 0.0)
						{
							abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_Delay1 * 10.0), MidpointRounding.AwayFromZero), 1);
							abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_PF * 100.0), MidpointRounding.AwayFromZero), 2);
							abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_Delay2 * 10.0), MidpointRounding.AwayFromZero), 1);
							abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_Delay * 10.0), MidpointRounding.AwayFromZero), 1);
							abo.FReportImage.AddRowString(GrapHelpUnitUnit.losStr(laneGroup.HCM_Delay));
						}
						else
						{
							abo.FReportImage.AddRowString("Error");
							abo.FReportImage.AddRowString(string.Empty);
							abo.FReportImage.AddRowString("Error");
							abo.FReportImage.AddRowString("Error");
							abo.FReportImage.AddRowString("F");
						}
					}
					else
					{
						abo.FReportImage.SkipRows(8);
					}
					if (approach.FindPrimeDirection() == direction)
					{
						if (approach.HCM_Delay >= 0.0)
						{
							abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(approach.HCM_Delay * 10.0), MidpointRounding.AwayFromZero), 1);
							abo.FReportImage.AddRowString(GrapHelpUnitUnit.losStr(approach.HCM_Delay));
						}
						else
						{
							abo.FReportImage.AddRowString("Error");
							abo.FReportImage.AddRowString("F");
						}
					}
					else
					{
						abo.FReportImage.SkipRows(2);
					}
				}
				column++;
			}
			abo.FReportImage.ToSectionBottomRow();
			if (signal.mSignal_HCM_Delay >= 0.0)
			{
				text = GrapHelpUnitUnit.FormatFloatE(signal.mSignal_HCM_Delay, 1);
			}
			else
			{
				text = "Error";
			}
			abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
			abo.FReportImage.AddRowString("Intersection Summary");
			abo.FReportImage.AddRowString(
				"HCM 2000 Control Delay (s/veh)\t\t\t\u0006" + text +
				"\tHCM 2000 Level of Service\u0006\u0006\u0006\u0006\u0006" + GrapHelpUnitUnit.losStr(signal.mSignal_HCM_Delay));
			abo.FReportImage.AddRowString("HCM 2000 Volume to Capacity ratio\t\t\t\u0006" +
			                              GrapHelpUnitUnit
				                              .formatDecL((int)Math.Round(
					                              signal.mSignal_HCM_SumVS * signal.mSignal_HCM_Cycle * 100.0 / (signal.mSignal_HCM_Cycle - signal.mSignal_HCM_Lost), MidpointRounding.AwayFromZero), 2));
			abo.FReportImage.AddRowString(
				"Actuated Cycle Length (s) \t\t\t\u0006" + GrapHelpUnitUnit.FormatFloatE(signal.mSignal_HCM_Cycle, 1) +
				"\tSum of lost time (s)\u0006\u0006\u0006\u0006\u0006" + GrapHelpUnitUnit.FormatFloatE(signal.mSignal_HCM_Lost, 1));
			SynNodeSModel.PerformICUCalc(signal);
			abo.FReportImage.AddRowString(
				"Intersection Capacity Utilization\t\t\t\u0006" + GrapHelpUnitUnit.FormatFloatE(signal.ICUTotal * 100.0, 1) +
				"%\tICU Level of Service\u0006\u0006\u0006\u0006\u0006" + SynNodeSModel.ICULos(signal.ICUTotal));
			abo.FReportImage.AddRowString(
				"Analysis Period (min)\t\t\t\u0006" + GrapHelpUnitUnit.dStr(abo.FReportWriterNet.networkScenario.mAnalysisPeriodMins));
			abo.DoAddNotes(signal);
			abo.FReportImage.SetCurAfterLastRow();
			if (abo.FFootNotes.Contains(TFootNotesEnum.fnOverride))
			{
				abo.FReportImage.AddRowString("*    User Entered Value");
			}
			if (abo.FFootNotes.Contains(TFootNotesEnum.fnDefactoLeft))
			{
				abo.FReportImage.AddRowString("dl    Defacto Left Lane.  Recode with 1 though lane as a left lane.");
			}
			if (abo.FFootNotes.Contains(TFootNotesEnum.fnDefactoRight))
			{
				abo.FReportImage.AddRowString("dr    Defacto Right Lane.  Recode with 1 though lane as a right lane.");
			}
			if (abo.FFootNotes.Contains(TFootNotesEnum.fnConflict))
			{
				abo.FReportImage.AddRowString("!    Phase conflict between lane groups.");
			}
			abo.FReportImage.AddRowString("c    Critical Lane Group");
			abo.FPrintContext.StdTabs(false);
			abo.FReportImage.bDoColumnPic = true;
			abo.FReportImage.SetReportImageNode(signal, (SynTimePlan)signal.GetTimePlan(),
				abo.FReportInfo.Display == eReportDisplay.rptColor);
			abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
		}
	}
}
