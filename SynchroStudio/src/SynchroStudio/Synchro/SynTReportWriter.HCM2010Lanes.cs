/*
 * Builds the HCM signalized intersection capacity report for one intersection and renders it
 * through the writer's print context. Non-signals are dropped after the image is cleared. For a
 * signal, it runs the HCM delay and critical v/c calculations, then writes a label column whose
 * optional rows depend on the set from DoFindRelevantRows. It then fills one value column per lane
 * group, in the same row order, using SkipRows wherever a value is absent. Footnote flags gathered
 * in writer.FFootNotes across all columns decide which legend lines follow the intersection
 * summary. The label rows and every column's rows must stay in lockstep, or values land beside the
 * wrong labels.
 */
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
		/// <summary>
		/// Writes the whole report into writer.FReportImage and ends by rendering it. Each branch
		/// below writes or skips exactly as many rows as the labels it covers.
		/// </summary>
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
			// The clear runs before the type check, so an early return for a non-signal still
			// leaves an empty image rather than the previous report.
			writer.FReportImage.clear();
			if (!(intersection is SynSignal))
			{
				return;
			}
			writer.FPrintContext.SetTitle2(writer.oCNode.GetIntNameEx(true));
			var signal = (SynSignal)intersection;
			// Both calculations run before any lane group value is read, so the columns below show
			// figures computed for the current state of the signal.
			signal.CalcHCMDelay();
			signal.HCMfindCritVCs();
			// This set decides which optional label rows exist. The column loop tests the same set
			// again so each column emits a value or a skip for exactly those rows.
			relevantRows = writer.DoFindRelevantRows(signal);
			writer.FReportImage.title = " ";
			writer.FPrintContext.SetTitle("HCM Signalized Intersection Capacity Analysis");
			writer.FReportImage.AddRowString("Movement");
			writer.FReportImage.bDoColumnPic = true;
			// UsedRows is read before the label is added, so laneConfigRow holds the index that
			// the "Lane Configurations" row is about to take.
			writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
			writer.FReportImage.AddRowString("Lane Configurations");
			writer.FReportImage.AddRowString("Traffic Volume (vph)");
			writer.FReportImage.AddRowString("Future Volume (vph)");
			writer.FReportImage.AddRowString("Ideal Flow (vphpl)");
			if (relevantRows.Contains(TRowSkipOptionsEnum.roWidth))
			{
				writer.FReportImage.AddRowString("Lane Width ");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.roGrade))
			{
				writer.FReportImage.AddRowString("Grade (%)");
			}
			writer.FReportImage.AddRowString("Total Lost time (s)");
			writer.FReportImage.AddRowString("Lane Util. Factor");
			SetOf<TRowSkipOptionsEnum> skipSet;
			skipSet = default(SetOf<TRowSkipOptionsEnum>);
			skipSet.Add(TRowSkipOptionsEnum.roBicycle);
			skipSet.Add(TRowSkipOptionsEnum.roPed);
			// The * operator intersects the sets. For example, relevantRows {roPed, roGrade} gives
			// {roPed}, which is not empty, so both the Frpb and Flpb rows are added; with neither
			// ped nor bike relevant, both rows are left out.
			SetOf<TRowSkipOptionsEnum> pedBikeRows = skipSet * relevantRows;
			// skipSet is reset to the empty set only to serve as the comparison target on the next
			// line.
			skipSet = default(SetOf<TRowSkipOptionsEnum>);
			if (pedBikeRows != skipSet)
			{
				writer.FReportImage.AddRowString("Frpb, ped/bikes");
				writer.FReportImage.AddRowString("Flpb, ped/bikes");
			}
			writer.FReportImage.AddRowString("Frt");
			writer.FReportImage.AddRowString("Flt Protected");
			writer.FReportImage.AddRowString("Satd. Flow (prot)");
			writer.FReportImage.AddRowString("Flt Permitted");
			writer.FReportImage.AddRowString("Satd. Flow (perm)");
			// Marks a separator line on the current row, closing the saturation-flow block before
			// the volume block starts.
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			writer.FReportImage.AddRowString("Peak-hour factor, PHF");
			if (relevantRows.Contains(TRowSkipOptionsEnum.roGrowth))
			{
				writer.FReportImage.AddRowString("Growth Factor (vph)");
			}
			writer.FReportImage.AddRowString("Adj. Flow (vph)");
			writer.FReportImage.AddRowString("RTOR Reduction (vph)");
			writer.FReportImage.AddRowString("Lane Group Flow (vph)");
			if (relevantRows.Contains(TRowSkipOptionsEnum.roPed))
			{
				writer.FReportImage.AddRowString("Confl. Peds. (#/hr)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.roBicycle))
			{
				writer.FReportImage.AddRowString("Confl. Bikes (#/hr)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.roTruck))
			{
				writer.FReportImage.AddRowString("Heavy Vehicles (%)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.roBus))
			{
				writer.FReportImage.AddRowString("Bus Blockages (#/hr)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.roParking))
			{
				writer.FReportImage.AddRowString("Parking  (#/hr)");
			}
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			writer.FReportImage.AddRowString("Turn Type");
			writer.FReportImage.AddRowString("Protected Phases");
			writer.FReportImage.AddRowString("Permitted Phases");
			writer.FReportImage.AddRowString("Actuated Green, G (s)");
			writer.FReportImage.AddRowString("Effective Green, g (s)");
			writer.FReportImage.AddRowString("Actuated g/C Ratio");
			writer.FReportImage.AddRowString("Clearance Time (s)");
			if (relevantRows.Contains(TRowSkipOptionsEnum.roActuated))
			{
				writer.FReportImage.AddRowString("Vehicle Extension (s)");
			}
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
			writer.FReportImage.AddRowString("Lane Grp Cap (vph)");
			writer.FReportImage.AddRowString("v/s Ratio Prot");
			writer.FReportImage.AddRowString("v/s Ratio Perm");
			writer.FReportImage.AddRowString("v/c Ratio");
			writer.FReportImage.AddRowString("Uniform Delay, d1");
			writer.FReportImage.AddRowString("Progression Factor");
			writer.FReportImage.AddRowString("Incremental Delay, d2");
			writer.FReportImage.AddRowString("Delay (s)");
			writer.FReportImage.AddRowString("Level of Service");
			writer.FReportImage.AddRowString("Approach Delay (s/veh)");
			writer.FReportImage.AddRowString("Approach LOS");
			// The section bottom is recorded here so ToSectionBottomRow after the loop can return
			// below all the per-column rows for the summary.
			writer.FReportImage.SetSectionBottom();
			writer.FReportImage.FinishFirstColumn();
			SetOf<TReportOptionsEnum> reportOptions = default(SetOf<TReportOptionsEnum>);
			reportOptions.Add(TReportOptionsEnum.irVolumeInputs);
			// The loop below reads the column count and the per-column approach id, direction and
			// phase arrays of FReportImage after this call.
			writer.DoReportSetupColumns(TReportType.rptHCMSig, reportOptions, signal);
			// Footnote flags are cleared before any column is written, so only conditions found in
			// this report produce legend lines.
			writer.FFootNotes = default(SetOf<TFootNotesEnum>);
			SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
			SetOf<TFootNotesEnum> footNote;
			column = 0;
			// Walks columns 0 through mReportImageColNum - 1. Each column describes one lane
			// group, identified by its approach id and direction.
			while (column <= writer.FReportImage.mReportImageColNum - 1)
			{
				writer.FReportImage.StartColumn();
				// Each column restarts at the first row, so its values line up against the label
				// column finished earlier.
				writer.FReportImage.SetCurFirstRow();
				approachId = writer.FReportImage.mReportColumnAppId[column];
				direction = writer.FReportImage.mReportColumnDir[column];
				laneGroup = (SynLaneGroup)signal.GetLG(approachId, direction);
				// A phase number of zero or less means the column has no phase: phase stays null,
				// and every later read of phase is guarded by phaseNumber > 0.
				phaseNumber = writer.FReportImage.mReportColumnParam[column];
				timePlan = (SynTimePlan)signal.GetTimePlan();
				phase = null;
				if (phaseNumber > 0)
				{
					phase = (SynPhase)timePlan.GetCPhaseObject(phaseNumber);
				}
				// The Movement row is written for every column. When no lane group exists, the
				// rest of the column stays empty.
				writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));
				if (laneGroup != null)
				{
					approach = laneGroup.SLaneGroupSApproach();
					// The lane count is wrapped with sharing marks. For example, 2 lanes whose
					// left neighbour group is shared by settings become "<2", and with the right
					// neighbour also shared they become "<2>". A share direction of 0 means there
					// is no neighbour.
					text = GrapHelpUnitUnit.dStr(laneGroup.mLaneGroupLanesNumber);
					laneGroup.SLaneGroupSApproach().GetShareDirections(direction, ref rightShareDir, ref leftShareDir);
					if (leftShareDir != 0 && approach.lngrps[(int)leftShareDir].mIsSharedBySettings)
					{
						text = "<" + text;
					}
					if (rightShareDir != 0 && approach.lngrps[(int)rightShareDir].mIsSharedBySettings)
					{
						text += ">";
					}
					writer.FReportImage.AddRowString(text);
					writer.FReportImage.AddRowInteger(laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
					writer.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);
					writer.FReportImage.AddRowInteger(laneGroup.laneGroupScenario.mIdealSatFlow, 0);
					if (relevantRows.Contains(TRowSkipOptionsEnum.roWidth))
					{
						writer.FReportImage.AddRowString(writer.FReportWriterNet.FormatDist(laneGroup.mLaneWidth));
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.roGrade))
					{
						// Grade belongs to the whole approach, so it is printed only in the
						// prime-direction column. Other columns skip one row to stay aligned.
						if (approach.FindPrimeDirection() == direction)
						{
							writer.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(approach.mGrade) + "%");
						}
						else
						{
							writer.FReportImage.SkipRows(1);
						}
					}
					// With zero total volume, the rows from lost time through saturation flow
					// (perm) are skipped. That is 7 rows, or 9 when the Frpb/Flpb pair exists; the
					// counts must match the labels written above.
					if (laneGroup.laneGroupScenario.mLGTotalVolume == 0)
					{
						skipSet = default(SetOf<TRowSkipOptionsEnum>);
						skipSet.Add(TRowSkipOptionsEnum.roBicycle);
						skipSet.Add(TRowSkipOptionsEnum.roPed);
						SetOf<TRowSkipOptionsEnum> emptyPedBikeRows = skipSet * relevantRows;
						skipSet = default(SetOf<TRowSkipOptionsEnum>);
						if (emptyPedBikeRows != skipSet)
						{
							writer.FReportImage.SkipRows(9);
						}
						else
						{
							writer.FReportImage.SkipRows(7);
						}
					}
					else
					{
						// The second argument of AddRowInteger is used throughout as the number of
						// implied decimals, so lost time passes in tenths. Likewise, a factor of
						// 0.95 becomes 95 with 2 decimals below.
						writer.FReportImage.AddRowInteger(laneGroup.GetLostTime10(), 1);
						writer.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, laneGroup.mLaneUtilFactorOv, 2));
						skipSet = default(SetOf<TRowSkipOptionsEnum>);
						skipSet.Add(TRowSkipOptionsEnum.roBicycle);
						skipSet.Add(TRowSkipOptionsEnum.roPed);
						SetOf<TRowSkipOptionsEnum> usedPedBikeRows = skipSet * relevantRows;
						skipSet = default(SetOf<TRowSkipOptionsEnum>);
						if (usedPedBikeRows != skipSet)
						{
							// Factors are scaled by 100 and rounded away from zero. For example,
							// 0.9850 gives 98.5, which rounds to 99 and is shown with two
							// decimals.
							writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_FRPB * 100.0), MidpointRounding.AwayFromZero), 2);
							writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_FLPB * 100.0), MidpointRounding.AwayFromZero), 2);
						}
						writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_fRT * 100.0), MidpointRounding.AwayFromZero), 2);
						// Index 0 of HCM_fLT and HCM_SatFlow feeds the protected rows and index 1
						// the permitted rows, matching the label order above.
						writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_fLT[0] * 100.0), MidpointRounding.AwayFromZero), 2);
						writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_SatFlow[0]), MidpointRounding.AwayFromZero), 0);
						writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_fLT[1] * 100.0), MidpointRounding.AwayFromZero), 2);
						writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_SatFlow[1]), MidpointRounding.AwayFromZero), 0);
					}
					// PHF and the flow rows are written whatever the volume, so they are outside
					// the zero-volume branch.
					writer.FReportImage.AddRowInteger(laneGroup.GetPeakHourFactor(), 2);
					if (relevantRows.Contains(TRowSkipOptionsEnum.roGrowth))
					{
						writer.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(laneGroup.laneGroupScenario.growthFactor) + "%");
					}
					writer.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(laneGroup.laneGroupScenario.mPHFAdjustedVol));
					writer.FReportImage.AddRowFloat(laneGroup.mHCM_RTORReduct, 0);
					writer.FReportImage.AddRowFloat(laneGroup.HCM_Volume, 0);
					if (relevantRows.Contains(TRowSkipOptionsEnum.roPed))
					{
						// Conflicting pedestrians are left blank for the through direction and for
						// a zero count, but the row is still written to keep alignment.
						if (direction != SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU && laneGroup.laneGroupScenario.mLaneGroupConflictPeds > 0)
						{
							writer.FReportImage.AddRowInteger(laneGroup.laneGroupScenario.mLaneGroupConflictPeds, 0);
						}
						else
						{
							writer.FReportImage.AddRowString(string.Empty);
						}
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.roBicycle))
					{
						if (laneGroup.laneGroupScenario.mLGConflictingBicycles > 0)
						{
							writer.FReportImage.AddRowInteger(laneGroup.laneGroupScenario.mLGConflictingBicycles, 0);
						}
						else
						{
							writer.FReportImage.AddRowString(string.Empty);
						}
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.roTruck))
					{
						writer.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(laneGroup.laneGroupScenario.mHeavyVehicles) + "%");
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.roBus))
					{
						writer.FReportImage.AddRowInteger(laneGroup.laneGroupScenario.mBusStops, 0);
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.roParking))
					{
						if (laneGroup.laneGroupScenario.mIsParking)
						{
							writer.FReportImage.AddRowInteger(laneGroup.laneGroupScenario.mParkingNumber, 0);
						}
						else
						{
							writer.FReportImage.AddRowString(string.Empty);
						}
					}
					// Movements that cannot be phased skip the three rows Turn Type, Protected
					// Phases and Permitted Phases.
					if (signal.mApproachs[approachId].IsPhaseable(direction))
					{
						text = GrapHelpUnitUnit.TURN_TYPE_STRINGS[(int)signal.GetLaneGroupTurnType(approachId, direction)];
						// The "NA" turn type is blanked only when the lane group carries no
						// volume.
						if (laneGroup.laneGroupScenario.mLGTotalVolume == 0 && text == "NA")
						{
							text = string.Empty;
						}
						writer.FReportImage.AddRowString(text);
						// Row 0 of mControlPhaseIds holds the phases shown as protected, and row 1
						// those shown as permitted. A conflict found by PhaseBlockConflicts
						// appends "!" to the cell.
						text = GrapHelpUnitUnit.EncodePhaseStr(ArrayExtensions.GetRow<int>(laneGroup.laneGroupScenario.mControlPhaseIds, 0), " ");
						if (signal.PhaseBlockConflicts(ArrayExtensions.GetRow<int>(laneGroup.laneGroupScenario.mControlPhaseIds, 0), SIM_ProtPermPhaseType.SIM_PROTECTED, approachId, direction))
						{
							footNote = default(SetOf<TFootNotesEnum>);
							footNote.Add(TFootNotesEnum.fnConflict);
							// Flags are merged into FFootNotes across all columns, so the "!"
							// legend prints once after the loop if any column set it.
							writer.FFootNotes = writer.FFootNotes + footNote;
							text += "!";
						}
						writer.FReportImage.AddRowString(text);
						text = GrapHelpUnitUnit.EncodePhaseStr(ArrayExtensions.GetRow<int>(laneGroup.laneGroupScenario.mControlPhaseIds, 1), " ");
						if (signal.PhaseBlockConflicts(ArrayExtensions.GetRow<int>(laneGroup.laneGroupScenario.mControlPhaseIds, 1), SIM_ProtPermPhaseType.SIM_PERMITTED, approachId, direction))
						{
							footNote = default(SetOf<TFootNotesEnum>);
							footNote.Add(TFootNotesEnum.fnConflict);
							writer.FFootNotes = writer.FFootNotes + footNote;
							text += "!";
						}
						writer.FReportImage.AddRowString(text);
					}
					else
					{
						writer.FReportImage.SkipRows(3);
					}
					// This block covers actuated green, effective green, g/C, clearance, the
					// optional vehicle extension and capacity. That is why zero volume skips 6
					// rows when roActuated is present and 5 rows otherwise.
					if (laneGroup.laneGroupScenario.mLGTotalVolume > 0)
					{
						writer.FReportImage.AddRowInteger((int)Math.Round(laneGroup.HCM_AGreen * 10.0, MidpointRounding.AwayFromZero), 1);
						writer.FReportImage.AddRowInteger((int)Math.Round(laneGroup.mHCM_Green * 10.0, MidpointRounding.AwayFromZero), 1);
						// g/C is green over the HCM cycle, scaled by 100. For example, 30 s of
						// green in a 90 s cycle gives 33.33, which rounds to 33 and is shown as
						// 0.33.
						writer.FReportImage.AddRowInteger((int)Math.Round(laneGroup.mHCM_Green / signal.mSignal_HCM_Cycle * 100.0, MidpointRounding.AwayFromZero), 2);
						if (phaseNumber > 0)
						{
							// Clearance is yellow plus all-red, passed with one implied decimal
							// like the vehicle extension below. Columns without a phase skip the
							// row.
							writer.FReportImage.AddRowInteger(phase.mPhaseYellowTime + phase.mPhaseAllRedtime, 1);
						}
						else
						{
							writer.FReportImage.SkipRows(1);
						}
						if (relevantRows.Contains(TRowSkipOptionsEnum.roActuated))
						{
							if (phaseNumber > 0)
							{
								writer.FReportImage.AddRowInteger((int)phase.mVehicleExtension10, 1);
							}
							else
							{
								writer.FReportImage.SkipRows(1);
							}
						}
						writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_Cap), MidpointRounding.AwayFromZero), 0);
					}
					else if (relevantRows.Contains(TRowSkipOptionsEnum.roActuated))
					{
						writer.FReportImage.SkipRows(6);
					}
					else
					{
						writer.FReportImage.SkipRows(5);
					}
					// This block covers v/s prot, v/s perm, v/c, d1, progression factor, d2, delay
					// and LOS, which matches the eight rows skipped when there is no volume.
					if (laneGroup.laneGroupScenario.mLGTotalVolume > 0)
					{
						text = string.Empty;
						// A "c" prefix marks a critical lane group. Its legend line is always
						// printed at the end.
						if (laneGroup.critLG[0])
						{
							text = "c";
						}
						// A v/s ratio that is not positive leaves the cell blank instead of
						// printing zero.
						if (laneGroup.vsRatios[0] > 0.0)
						{
							writer.FReportImage.AddRowString(text + GrapHelpUnitUnit.FormatFloatE(laneGroup.vsRatios[0], 2));
						}
						else
						{
							writer.FReportImage.AddRowString(string.Empty);
						}
						text = string.Empty;
						if (laneGroup.critLG[1])
						{
							text = "c";
						}
						if (laneGroup.vsRatios[1] > 0.0)
						{
							writer.FReportImage.AddRowString(text + GrapHelpUnitUnit.FormatFloatE(laneGroup.vsRatios[1], 2));
						}
						else
						{
							writer.FReportImage.AddRowString(string.Empty);
						}
						// For a de facto lane, the v/c cell shows defactoValue with a "dl" or "dr"
						// suffix in place of HCM_X. Left wins the suffix when both flags are set,
						// but both footnotes are still recorded.
						defactoValue = laneGroup.CheckForDefactoLane(ref isDefactoLeft, ref isDefactoRight);
						if (isDefactoLeft | isDefactoRight)
						{
							if (isDefactoLeft)
							{
								footNote = default(SetOf<TFootNotesEnum>);
								footNote.Add(TFootNotesEnum.fnDefactoLeft);
								writer.FFootNotes = writer.FFootNotes + footNote;
							}
							if (isDefactoRight)
							{
								footNote = default(SetOf<TFootNotesEnum>);
								footNote.Add(TFootNotesEnum.fnDefactoRight);
								writer.FFootNotes = writer.FFootNotes + footNote;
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
							writer.FReportImage.AddRowString(text);
						}
						else if (laneGroup.HCM_X >= 0.0)
						{
							writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_X * 100.0), MidpointRounding.AwayFromZero), 2);
						}
						else
						{
							writer.FReportImage.AddRowString("no cap");
						}
						// Both branches write five rows. With a negative HCM_X, the delay cells
						// show "Error", the progression factor is blank and LOS is forced to "F".
						if (laneGroup.HCM_X >= 0.0)
						{
							writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_Delay1 * 10.0), MidpointRounding.AwayFromZero), 1);
							writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_PF * 100.0), MidpointRounding.AwayFromZero), 2);
							writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_Delay2 * 10.0), MidpointRounding.AwayFromZero), 1);
							writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(laneGroup.HCM_Delay * 10.0), MidpointRounding.AwayFromZero), 1);
							writer.FReportImage.AddRowString(GrapHelpUnitUnit.losStr(laneGroup.HCM_Delay));
						}
						else
						{
							writer.FReportImage.AddRowString("Error");
							writer.FReportImage.AddRowString(string.Empty);
							writer.FReportImage.AddRowString("Error");
							writer.FReportImage.AddRowString("Error");
							writer.FReportImage.AddRowString("F");
						}
					}
					else
					{
						writer.FReportImage.SkipRows(8);
					}
					// Approach delay and LOS appear only in the approach's prime-direction column.
					// Other columns skip those two rows.
					if (approach.FindPrimeDirection() == direction)
					{
						if (approach.HCM_Delay >= 0.0)
						{
							writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(approach.HCM_Delay * 10.0), MidpointRounding.AwayFromZero), 1);
							writer.FReportImage.AddRowString(GrapHelpUnitUnit.losStr(approach.HCM_Delay));
						}
						else
						{
							writer.FReportImage.AddRowString("Error");
							writer.FReportImage.AddRowString("F");
						}
					}
					else
					{
						writer.FReportImage.SkipRows(2);
					}
				}
				// The column index advances even when the lane group is missing, so such a column
				// shows only its Movement cell.
				column++;
			}
			// Returns to the recorded section bottom so the summary starts below every column.
			writer.FReportImage.ToSectionBottomRow();
			// A negative intersection delay prints "Error", while the level of service on the next
			// rows is still derived from that same value.
			if (signal.mSignal_HCM_Delay >= 0.0)
			{
				text = GrapHelpUnitUnit.FormatFloatE(signal.mSignal_HCM_Delay, 1);
			}
			else
			{
				text = "Error";
			}
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
			writer.FReportImage.AddRowString("Intersection Summary");
			writer.FReportImage.AddRowString(
				"HCM 2000 Control Delay (s/veh)\t\t\t\u0006" + text +
				"\tHCM 2000 Level of Service\u0006\u0006\u0006\u0006\u0006" + GrapHelpUnitUnit.losStr(signal.mSignal_HCM_Delay));
			// The ratio is SumVS times cycle over cycle minus lost time, scaled by 100. For
			// example, 0.6 × 90 × 100 / (90 − 12) gives 69.23, which rounds to 69 and is shown as
			// 0.69.
			writer.FReportImage.AddRowString("HCM 2000 Volume to Capacity ratio\t\t\t\u0006" +
			                              GrapHelpUnitUnit
				                              .formatDecL((int)Math.Round(
					                              signal.mSignal_HCM_SumVS * signal.mSignal_HCM_Cycle * 100.0 / (signal.mSignal_HCM_Cycle - signal.mSignal_HCM_Lost), MidpointRounding.AwayFromZero), 2));
			writer.FReportImage.AddRowString(
				"Actuated Cycle Length (s) \t\t\t\u0006" + GrapHelpUnitUnit.FormatFloatE(signal.mSignal_HCM_Cycle, 1) +
				"\tSum of lost time (s)\u0006\u0006\u0006\u0006\u0006" + GrapHelpUnitUnit.FormatFloatE(signal.mSignal_HCM_Lost, 1));
			// The ICU calculation runs just before ICUTotal is read. A total of 0.725 is printed
			// as "72.5%" with its ICU level of service.
			SynNodeSModel.PerformICUCalc(signal);
			writer.FReportImage.AddRowString(
				"Intersection Capacity Utilization\t\t\t\u0006" + GrapHelpUnitUnit.FormatFloatE(signal.ICUTotal * 100.0, 1) +
				"%\tICU Level of Service\u0006\u0006\u0006\u0006\u0006" + SynNodeSModel.ICULos(signal.ICUTotal));
			writer.FReportImage.AddRowString(
				"Analysis Period (min)\t\t\t\u0006" + GrapHelpUnitUnit.dStr(writer.FReportWriterNet.networkScenario.mAnalysisPeriodMins));
			// Notes are added before the cursor moves past the last row, so the footnote legend
			// below always comes after them.
			writer.DoAddNotes(signal);
			writer.FReportImage.SetCurAfterLastRow();
			// Each legend line prints only if some earlier step put its flag into FFootNotes.
			if (writer.FFootNotes.Contains(TFootNotesEnum.fnOverride))
			{
				writer.FReportImage.AddRowString("*    User Entered Value");
			}
			if (writer.FFootNotes.Contains(TFootNotesEnum.fnDefactoLeft))
			{
				writer.FReportImage.AddRowString("dl    Defacto Left Lane.  Recode with 1 though lane as a left lane.");
			}
			if (writer.FFootNotes.Contains(TFootNotesEnum.fnDefactoRight))
			{
				writer.FReportImage.AddRowString("dr    Defacto Right Lane.  Recode with 1 though lane as a right lane.");
			}
			if (writer.FFootNotes.Contains(TFootNotesEnum.fnConflict))
			{
				writer.FReportImage.AddRowString("!    Phase conflict between lane groups.");
			}
			// The critical lane group legend is written unconditionally, even when no column
			// carried a "c".
			writer.FReportImage.AddRowString("c    Critical Lane Group");
			writer.FPrintContext.StdTabs(false);
			writer.FReportImage.bDoColumnPic = true;
			// The color flag is true only when the report display is set to color. Rendering comes
			// last, after every row and footnote is in the image.
			writer.FReportImage.SetReportImageNode(signal, (SynTimePlan)signal.GetTimePlan(),
				writer.FReportInfo.Display == eReportDisplay.rptColor);
			writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
		}
	}
}
