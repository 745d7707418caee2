/*
 * Builds report pages from network data for TReportWriter. The helpers check whether any HCM 2010,
 * 6th or 7th notes apply to a signal, work out which optional input rows a node needs, build a
 * timing-plan offset line, and print a node's description. DoScenarioCompare first sets the print
 * header from each scenario's stats. It then prints a scenario-information page, followed by MOE
 * tables for each listed arterial and for the network or zone totals. Each table is built through
 * DoSetupMOERows, then DoAddMOEData once per scenario column, then DoOutputMOERows. All of them
 * share FReportImage, FPrintContext, FReportInfo and the per-scenario arrays.
 */
using AdditionalClasses;
using CommonConstants;
using ExportToolsSUnit;
using GrapHelpUnit;
using log4net;
using SynchroSigSplitSUnit;
using SynchroStudio.Models.TransferFile;
using SynchroStudio.Models.V12;
using SynchroStudio.Models.V12.Core;
using SynCoordUnit;
using SynDetSUnit;
using SynKeys;
using SynLaneGroupSUnit;
using SynMOECalcUnit;
using SynNetworkSUnit;
using SynNodeSUnit;
using SynPhaseSSUnit;
using SynPlanSUnit;
using SynPrintConUnit;
using SynReportImgSUnit;
using SynReportImgUnit;
using SynTimePlansNESIMAUnit;
using SynTimePlansUnit;
using SynTmPlnPhsTimeSUnit;
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using static AdditionalClasses.DelphiFunctions;
using static CommonConstants.CommonConstantsUnit;
using static CommonDate.CommonDateUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;

namespace SynReportUnit
{
	public partial class TReportWriter : IDisposable
	{

		internal RenderTargetBitmap FBmpIcon;

		internal int FDataRows;

		internal AdditionalClasses.SetOf<TFootNotesEnum> FFootNotes;

		internal bool FIsPreview;

		/// <summary>
		/// Number of filled scenario slots; the comparison loops read FStatTracker, FNetMOEs and
		/// FArtMOEs only from index 0 to FNumScenarios - 1.
		/// </summary>
		internal int FNumScenarios;

		internal TSReportImage FReportImage;

		internal int FReportPreviewPage;

		internal TSNetwork FReportWriterNet;

		/// <summary>
		/// When false, DoScenarioCompare returns before printing anything.
		/// </summary>
		internal bool FStatsAvail;

		public TPrintContext FPrintContext;
		private bool disposedValue;

		/// <summary>
		/// Indexed as [(int)report type, arterial index, scenario index], matching the
		/// FReportInfo.FArterials slots and the FStatTracker entries.
		/// </summary>
		internal TMOEReportInfo[,,] FArtMOEs = new TMOEReportInfo[29, MAX_ARTERIAL + 1, MAX_FILES + 1];

		/// <summary>
		/// Network-level MOE totals, one per scenario slot, read by DoScenarioCompare for the
		/// network or zone totals table.
		/// </summary>
		internal TMOEReportInfo[] FNetMOEs = new TMOEReportInfo[MAX_FILES + 1];

		internal TReportInfo FReportInfo = new TReportInfo();

		/// <summary>
		/// Per-scenario statistics used for page headers, the scenario-information page and the
		/// file-level MOE columns.
		/// </summary>
		internal TStatTracker[] FStatTracker = new TStatTracker[MAX_FILES + 1];
		/// <summary>
		/// A null signal gives false. Otherwise the result is true if any node flag, the
		/// clearance-time check or any approach's shared-lane flag is set. Every check runs even
		/// after one succeeds, but the result only ever changes from false to true.
		/// </summary>
		private bool DoAreAnyNotesApplicableToSignalHCM2010Report(TSSignal @int)
		{
			bool result = false;
			var num = default(int);
			result = false;
			if (@int is null)
			{
				return result;
			}
			if (@int.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser)
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected)
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM2010UserApproavedIgnoreUTurns)
			{
				result = true;
			}
			if (SynReportUnitUnit.DoHCM2010IsClearanceTimesChanged(@int.mHCM2010))
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM2010UserApprovedOverlapModification)
			{
				result = true;
			}
			// Approach slots 1 to 9 are scanned, and empty slots are skipped.
			num = 1;
			while (num <= 9)
			{
				if (@int.mApproachs[num] is not null && @int.mApproachs[num].approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR)
				{
					result = true;
				}
				checked
				{
					num++;
				}
			}
			return result;
		}

		/// <summary>
		/// Same test as the HCM 2010 version, but it reads the HCM 6th fields and the 6th-edition
		/// clearance-time check. A null signal gives false.
		/// </summary>
		private bool DoAreAnyNotesApplicableToSignalHCM6thReport(TSSignal @int)
		{
			bool result = false;
			var num = default(int);
			result = false;
			if (@int is null)
			{
				return result;
			}
			if (@int.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser)
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected)
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM6thUserApproavedIgnoreUTurns)
			{
				result = true;
			}
			if (SynReportUnitUnit.DoHCM6thIsClearanceTimesChanged(@int.mHCM6th))
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM6thUserApprovedOverlapModification)
			{
				result = true;
			}
			// Checks approach slots 1 to 9 for the 6th-edition thru-on-shared-lane approval,
			// skipping empty slots.
			num = 1;
			while (num <= 9)
			{
				if (@int.mApproachs[num] is not null && @int.mApproachs[num].approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR)
				{
					result = true;
				}
				checked
				{
					num++;
				}
			}
			return result;
		}

		/// <summary>
		/// Same test again using the HCM 7th fields. A null signal gives false, and any single flag
		/// found makes the result true.
		/// </summary>
		private bool DoAreAnyNotesApplicableToSignalHCM7thReport(TSSignal @int)
		{
			bool result = false;
			var num = default(int);
			result = false;
			if (@int is null)
			{
				return result;
			}
			if (@int.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM7thUserApproavedIgnoreUTurns)
			{
				result = true;
			}
			if (SynReportUnitUnit.DoHCM7thIsClearanceTimesChanged(@int.mHCM7th))
			{
				result = true;
			}
			if (@int.nodeScenario.mHCM7thUserApprovedOverlapModification)
			{
				result = true;
			}
			// Checks approach slots 1 to 9 for the 7th-edition thru-on-shared-lane approval,
			// skipping empty slots.
			num = 1;
			while (num <= 9)
			{
				if (@int.mApproachs[num] is not null && @int.mApproachs[num].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
				{
					result = true;
				}
				checked
				{
					num++;
				}
			}
			return result;
		}

		/// <summary>
		/// Collects the set of optional rows worth printing for this node: a row is included only
		/// when some approach or lane group differs from the network default or has a nonzero
		/// value. Signal-only options come first, because the detector rows below are added only
		/// when roActuated is already in the set.
		/// </summary>
		private SetOf<TRowSkipOptionsEnum> DoFindRelevantRows(TCNode @int)
		{
			SetOf<TRowSkipOptionsEnum> result = default(SetOf<TRowSkipOptionsEnum>);
			result = default(SetOf<TRowSkipOptionsEnum>);
			DirectionEnum directionEnum = DirectionEnum.LN_NONE;
			var num = default(int);
			TCLaneGroup laneGroup;
			TCApproach approach;
			TCPhase cPhaseObject;
			// Nodes that are not signals skip the timing-plan checks, so they never get
			// roActuated, pedestrian-phase, volume-density or detector rows.
			if (!(@int is null) && @int is TCSignal)
			{
				TCTimePlan timePlan = @int.GetTimePlan();
				if (timePlan.timePlanScenario.mTimePlanControlType != TControlTypeEnum.ctPretimed)
				{
					result.Include(TRowSkipOptionsEnum.roActuated);
				}
				num = 1;
				// Phases 1 to 32 are scanned; empty phase slots are skipped.
				while (num <= 32)
				{
					cPhaseObject = timePlan.GetCPhaseObject(num);
					if (cPhaseObject is not null)
					{
						if (cPhaseObject.mIsPedestrianPhase)
						{
							result.Include(TRowSkipOptionsEnum.roPedPhase);
						}
						// A phase with any time before reduce or time to reduce counts as using
						// volume-density settings.
						if (checked(cPhaseObject.mTimeBeforeReduce + cPhaseObject.mTimeToReduce) > 0)
						{
							result.Include(TRowSkipOptionsEnum.roVolDensity);
						}
					}
					checked
					{
						num++;
					}
				}
			}
			// The approach scan runs for every node type.
			num = 1;
			while (num <= 9)
			{
				approach = @int.GetApproach(num);
				if (!(approach is null))
				{
					if (approach.mGrade != 0)
					{
						result.Include(TRowSkipOptionsEnum.roGrade);
					}
					if (approach.mStorageLength[0] > 0)
					{
						result.Include(TRowSkipOptionsEnum.roStorage);
					}
					if (approach.mStorageLength[1] > 0)
					{
						result.Include(TRowSkipOptionsEnum.roStorage);
					}
					if (approach.approachScenario.PercMidBlock > 0)
					{
						result.Include(TRowSkipOptionsEnum.roMidBlock);
					}
					directionEnum = DirectionEnum.LN_U_TURN;
					// Lane-group directions from LN_U_TURN up to enum value 6 are checked for each
					// approach.
					while ((int)directionEnum <= 6)
					{
						laneGroup = approach.lngrps[(int)directionEnum];
						if (!(laneGroup is null))
						{
							if (laneGroup.laneGroupScenario.mIsParking)
							{
								result.Include(TRowSkipOptionsEnum.roParking);
							}
							// Conflicting pedestrians on the thru lane group are ignored here;
							// only turning lane groups trigger the pedestrian row.
							if (directionEnum != DirectionEnum.LN_THRU && laneGroup.laneGroupScenario.mLaneGroupConflictPeds > 0)
							{
								result.Include(TRowSkipOptionsEnum.roPed);
							}
							if (laneGroup.laneGroupScenario.mHeavyVehicles != FReportWriterNet.networkScenario.DefHV)
							{
								result.Include(TRowSkipOptionsEnum.roTruck);
							}
							if (laneGroup.laneGroupScenario.mBusStops > 0)
							{
								result.Include(TRowSkipOptionsEnum.roBus);
							}
							if (laneGroup.laneGroupScenario.mLGConflictingBicycles > 0)
							{
								result.Include(TRowSkipOptionsEnum.roBicycle);
							}
							// Turns ordered before LN_THRU are compared with defSpeed[3] and those
							// after it with defSpeed[5], so either default can trigger the
							// turn-speed row.
							if (directionEnum < DirectionEnum.LN_THRU && laneGroup.laneGroupScenario.mTurnSpeed != FReportWriterNet.networkScenario.defSpeed[3])
							{
								result.Include(TRowSkipOptionsEnum.roTurnSpeed);
							}
							if (directionEnum > DirectionEnum.LN_THRU && laneGroup.laneGroupScenario.mTurnSpeed != FReportWriterNet.networkScenario.defSpeed[5])
							{
								result.Include(TRowSkipOptionsEnum.roTurnSpeed);
							}
							// A growth factor other than 100 triggers the growth row.
							if (laneGroup.laneGroupScenario.growthFactor != 100)
							{
								result.Include(TRowSkipOptionsEnum.roGrowth);
							}
							if (laneGroup.mLaneWidth != FReportWriterNet.DefWidth)
							{
								result.Include(TRowSkipOptionsEnum.roWidth);
							}
							// Detector rows are cumulative. For example, a phaseable lane group
							// with mDetectsNumber 3 adds roDetect1, roDetect2 and roDetect3.
							if (approach.IsPhaseable(directionEnum) && result.Contains(TRowSkipOptionsEnum.roActuated))
							{
								if (laneGroup.mDetectsNumber >= 1)
								{
									result.Include(TRowSkipOptionsEnum.roDetect1);
								}
								if (laneGroup.mDetectsNumber >= 2)
								{
									result.Include(TRowSkipOptionsEnum.roDetect2);
								}
								if (laneGroup.mDetectsNumber >= 3)
								{
									result.Include(TRowSkipOptionsEnum.roDetect3);
								}
								if (laneGroup.mDetectsNumber >= 4)
								{
									result.Include(TRowSkipOptionsEnum.roDetect4);
								}
								if (laneGroup.mDetectsNumber >= 5)
								{
									result.Include(TRowSkipOptionsEnum.roDetect5);
								}
							}
						}
						checked
						{
							directionEnum++;
						}
					}
				}
				checked
				{
					num++;
				}
			}
			return result;
		}

		/// <summary>
		/// Builds the line with the offset, the offset as a percent of cycle, the reference phase
		/// or phases, the reference position and the master note. For example, an offset of 30 in a
		/// cycle of 120 gives MulDiv(30, 100, 120) = 25%.
		/// </summary>
		private string DoGetOffsetString(TSTimePlan tp)
		{
			int num = 0;
			var num2 = default(int);
			int num3 = 0;
			string empty2 = string.Empty;
			num = tp.GetTimePlanOffset();
			empty2 = "Offset: " + formatDec10(num) + " (" + dStr(MulDiv(num, 100, (int)tp.timePlanScenario.mTimePlanCycle)) + "%), Referenced to phase ";
			num3 = tp.GetRefPhaseOld();
			num2 = default(int);
			// A stored reference of 32 or more holds two phases. For example, 206 is printed as
			// phase 2 and phase 6, and both PhaseStr calls share the same num2 by reference.
			if (num3 >= 32)
			{
				empty2 = empty2 + dStr(num3 / 100) + ":" + tp.PhaseStr(num3 / 100, ref num2) + " and " + dStr(num3 % 100) + ":" + tp.PhaseStr(num3 % 100, ref num2);
			}
			else
			{
				empty2 = empty2 + dStr(num3) + ":" + tp.PhaseStr(num3, ref num2);
			}
			// RefPos is used directly as an index into refPosType.
			empty2 = empty2 + ", " + SynReportUnitUnit.refPosType[(int)tp.timePlanScenario.RefPos];
			if (tp.mFirstNodeIsMaster)
			{
				empty2 += ", Master Intersection";
			}
			return empty2;
		}

		/// <summary>
		/// Adds one column, for one scenario or item, to the current MOE table. Rows for the level
		/// are appended first, then one block for each option in the report's option set. The order
		/// of these if blocks is the order of rows in the column.
		/// </summary>
		private void DoAddMOEData(TReportType rpt, TMOELevel lvl, TMOEReportInfo moe, string lbl, TStatTracker st)
		{
			SetOf<TMOEReportOptionsEnum> mObjMOEReportOptions = default(SetOf<TMOEReportOptionsEnum>);
			mObjMOEReportOptions = FReportInfo.FMOEReportOptions[(int)rpt];
			FReportImage.StartColumn();
			FReportImage.AddCol(0, 0, DirectionEnum.LN_NONE, 0);
			FReportImage.SetCurFirstRow();
			switch (lvl)
			{
				case TMOELevel.mlFilesNet:
					FReportImage.AddRowString(lbl);
					FReportImage.AddRowInteger(st.numInts, 0);
					FReportImage.AddRowFloat1Decimal(st.popCycle);
					FReportImage.AddRowString(StringExtentions.SafeSubstring(st.alternate, 0, 8));
					FReportImage.AddRowString(StringExtentions.SafeSubstring(st.planID, 0, 8));
					if (st.dataTime >= 0)
					{
						FReportImage.AddRowString(FormatTimeAMPM(st.dataTime));
					}
					else
					{
						FReportImage.AddRowString("Undefined");
					}
					break;
				case TMOELevel.mlFilesArt:
					FReportImage.AddRowString(lbl);
					break;
				case TMOELevel.mlNetwork:
					FReportImage.AddRowInteger(st.numInts, 0);
					break;
				case TMOELevel.mlArt:
					FReportImage.AddRowString(lbl);
					break;
				case TMOELevel.mlApp:
					FReportImage.AddRowString(lbl);
					break;
				case TMOELevel.mlLG:
					FReportImage.AddRowString(lbl);
					break;
			}
			// The volume row is added only for levels whose enum value is at most 1.
			if ((int)lvl <= 1)
			{
				FReportImage.AddRowInteger(moe.unVolume, 0);
			}
			if (mObjMOEReportOptions.Contains(TMOEReportOptionsEnum.mrControlDelay))
			{
				// Per-vehicle figures need a positive volume; otherwise a blank cell keeps the row
				// count the same. For example, delayPerc 3600 with unVolume 120 gives 30.
				if (moe.unVolume > 0)
				{
					FReportImage.AddRowInteger((int)Math.Round(moe.delayPerc / moe.unVolume, MidpointRounding.AwayFromZero), 0);
				}
				else
				{
					FReportImage.AddRowString(string.Empty);
				}
			}
			if (mObjMOEReportOptions.Contains(TMOEReportOptionsEnum.mrBlockDelay))
			{
				if (moe.unVolume > 0)
				{
					FReportImage.AddRowInteger((int)Math.Round(moe.Blockdelays / moe.unVolume, MidpointRounding.AwayFromZero), 0);
				}
				else
				{
					FReportImage.AddRowString(string.Empty);
				}
			}
			if (mObjMOEReportOptions.Contains(TMOEReportOptionsEnum.mrTotalDelaysVehicle))
			{
				if (moe.unVolume > 0)
				{
					FReportImage.AddRowInteger((int)Math.Round((moe.delayPerc + moe.Blockdelays) / moe.unVolume, MidpointRounding.AwayFromZero), 0);
				}
				else
				{
					FReportImage.AddRowString(string.Empty);
				}
			}
			if (mObjMOEReportOptions.Contains(TMOEReportOptionsEnum.mtTotalDelays))
			{
				// The total is divided by 3600 and rounded away from zero, so 7200 + 1800 = 9000
				// gives 2.5, which prints as 3.
				FReportImage.AddRowInteger((int)Math.Round((moe.delayPerc + moe.Blockdelays) / 3600.0, MidpointRounding.AwayFromZero), 0);
			}
			if (mObjMOEReportOptions.Contains(TMOEReportOptionsEnum.mrStopsVehicle))
			{
				if (moe.unVolume > 0)
				{
					// Stops per vehicle are scaled by 100 with MulDiv before being passed with 2.
					// For example, 45 stops over 60 vehicles gives 75.
					FReportImage.AddRowInteger(MulDiv(moe.mMOEStops, 100, moe.unVolume), 2);
				}
				else
				{
					FReportImage.AddRowString(string.Empty);
				}
			}
			if (mObjMOEReportOptions.Contains(TMOEReportOptionsEnum.mrStops))
			{
				FReportImage.AddRowInteger(moe.mMOEStops, 0);
			}
			if (mObjMOEReportOptions.Contains(TMOEReportOptionsEnum.mrAvgSpeed))
			{
				// Three rows are added: speed, travel time divided by 3600 and distance. Metric
				// distances are divided by 10000 and imperial ones by 5280. A zero travel time
				// gives a speed of 0 rather than a blank.
				if (FReportWriterNet.mIsMetric)
				{
					if (moe.travelTime > 0.0)
					{
						FReportImage.AddRowInteger((int)Math.Round(moe.dist / moe.travelTime * 3600.0 / 10000.0, MidpointRounding.AwayFromZero), 0);
					}
					else
					{
						FReportImage.AddRowInteger(0, 0);
					}
					FReportImage.AddRowInteger((int)Math.Round(moe.travelTime / 3600.0, MidpointRounding.AwayFromZero), 0);
					FReportImage.AddRowInteger((int)Math.Round(moe.dist / 10000.0, MidpointRounding.AwayFromZero), 0);
				}
				else
				{
					if (moe.travelTime > 0.0)
					{
						// Imperial example: dist 52800 with travelTime 3600 gives 52800 / 3600 *
						// 3600 / 5280 = 10.
						FReportImage.AddRowInteger((int)Math.Round(moe.dist / moe.travelTime * 3600.0 / 5280.0, MidpointRounding.AwayFromZero), 0);
					}
					else
					{
						FReportImage.AddRowInteger(0, 0);
					}
					FReportImage.AddRowInteger((int)Math.Round(moe.travelTime / 3600.0, MidpointRounding.AwayFromZero), 0);
					FReportImage.AddRowInteger((int)Math.Round(moe.dist / 5280.0, MidpointRounding.AwayFromZero), 0);
				}
			}
			if (mObjMOEReportOptions.Contains(TMOEReportOptionsEnum.mrFuelConsumption))
			{
				FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(moe.fuel), MidpointRounding.AwayFromZero), 0);
				// The economy row is computed only when fuel exceeds 1.0; otherwise it prints
				// "NA", which avoids dividing by a tiny or zero amount. Imperial example: dist
				// 52800 with fuel 10 gives 52800 / 5280 = 10.
				if (moe.fuel > 1.0)
				{
					if (FReportWriterNet.mIsMetric)
					{
						FReportImage.AddRowInteger((int)Math.Round(moe.dist / (1000.0 * moe.fuel), MidpointRounding.AwayFromZero), 1);
					}
					else
					{
						FReportImage.AddRowInteger((int)Math.Round(moe.dist / (528.0 * moe.fuel), MidpointRounding.AwayFromZero), 1);
					}
				}
				else
				{
					FReportImage.AddRowString("NA");
				}
			}
			if (mObjMOEReportOptions.Contains(TMOEReportOptionsEnum.mrEmissions))
			{
				// Each emission total is divided by 10 and rounded away from zero before being
				// passed with 2.
				FReportImage.AddRowInteger((int)Math.Round(moe.CO / 10.0, MidpointRounding.AwayFromZero), 2);
				FReportImage.AddRowInteger((int)Math.Round(moe.NOX / 10.0, MidpointRounding.AwayFromZero), 2);
				FReportImage.AddRowInteger((int)Math.Round(moe.VOC / 10.0, MidpointRounding.AwayFromZero), 2);
			}
			if (mObjMOEReportOptions.Contains(TMOEReportOptionsEnum.mrUnservedVehicles))
			{
				FReportImage.AddRowInteger((int)Math.Round(moe.unservedVehs, MidpointRounding.AwayFromZero), 0);
			}
			if (mObjMOEReportOptions.Contains(TMOEReportOptionsEnum.mrYellowCutoff))
			{
				FReportImage.AddRowInteger((int)Math.Round(moe.yellowCutoff, MidpointRounding.AwayFromZero), 0);
			}
			// The delay-score row, MOEDelayScore() / 360, is added only for levels whose enum
			// value is 2 or more.
			if ((int)lvl >= 2)
			{
				FReportImage.AddRowInteger((int)Math.Round(moe.MOEDelayScore() / 360.0, MidpointRounding.AwayFromZero), 1);
			}
		}

		/// <summary>
		/// Prints a node's description as rows; an empty description prints nothing. The first
		/// token gets the "Description: " prefix, and later tokens are added as plain rows until
		/// Tok returns an empty token.
		/// </summary>
		private void DoAddNotes(TCNode @int)
		{
			string text = string.Empty;
			string Sub = string.Empty;
			if (@int.description == string.Empty)
			{
				return;
			}
			text = @int.description;
			Tok(ref text, ref Sub, "\n\r");
			FReportImage.AddRowString("Description: " + Sub);
			Tok(ref text, ref Sub, "\n\r");
			while (Sub != string.Empty)
			{
				FReportImage.AddRowString(Sub);
				Tok(ref text, ref Sub, "\n\r");
			}
		}

		/// <summary>
		/// Prints the scenario comparison: an information page, then arterial tables if rdArterial
		/// is selected, then network or zone totals if rdNetwork is selected. Nothing is printed
		/// without stats or scenarios.
		/// </summary>
		private void DoScenarioCompare(TReportType rpt)
		{
			string label = string.Empty;
			var num = default(int);
			int num2 = 0;
			int num3 = 0;
			if (!FStatsAvail)
			{
				return;
			}
			if (FNumScenarios == 0)
			{
				return;
			}
			num = 0;
			while (num <= FNumScenarios - 1)
			{
				// Only the first scenario is passed with true.
				FPrintContext.SetHeaderVarsST(num == 0, FStatTracker[num]);
				checked
				{
					num++;
				}
			}
			// The image is cleared before the information page, so no rows left from an earlier
			// report are rendered with it.
			FReportImage.clear();
			FPrintContext.StartNewPage();
			FPrintContext.reportTitle = SynReportUnitUnit.TReportTitles[(int)rpt];
			FPrintContext.reportTitle2 = string.Empty;
			FReportImage.title = "Scenario Information";
			FReportImage.NoColumnHeader();
			num = 0;
			while (num <= FNumScenarios - 1)
			{
				FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
				FReportImage.AddRowString(FStatTracker[num].scenarioName);
				FReportImage.AddRowString("Description: " + FStatTracker[num].desc);
				label = string.Empty;
				if (FStatTracker[num].dataDate >= 0)
				{
					// dataDate is read as an OLE Automation date; a negative value prints as
					// Undefined.
					label = label + "Data Date: " + StandardDateToString(DateTime.FromOADate((double)FStatTracker[num].dataDate), false) + "  ";
				}
				else
				{
					label += "Data Date: Undefined  ";
				}
				if (FStatTracker[num].dataTime >= 0)
				{
					label = label + "Data Time: " + FormatTimeAMPM(FStatTracker[num].dataTime);
				}
				else
				{
					label += "Data Time: Undefined  ";
				}
				if (label != string.Empty)
				{
					FReportImage.AddRowString(label);
				}
				if (FStatTracker[num].planID != string.Empty)
				{
					FReportImage.AddRowString("Timing Plan ID: " + FStatTracker[num].planID);
				}
				if (FStatTracker[num].alternate != string.Empty)
				{
					FReportImage.AddRowString("Alternative: " + FStatTracker[num].alternate);
				}
				FReportImage.AddRowString("Number of Signalized Intersections: " + dStr(FStatTracker[num].sigInts));
				FReportImage.AddRowString("Most Popular Cycle Length: " + formatDec10(FStatTracker[num].popCycle));
				checked
				{
					num++;
				}
			}
			FReportImage.Render(FPrintContext, FReportInfo);
			FPrintContext.StartNewPage();
			FPrintContext.WideTabs();
			// At most seven scenario columns fit in one table. For example, 10 scenarios give a
			// table with columns 0 to 6, which is printed when num reaches 7, then a new table
			// with columns 7 to 9, which is printed after the loop.
			num3 = 7;
			if (FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdArterial))
			{
				num2 = 0;
				while (num2 <= MAX_ARTERIAL)
				{
					// The arterial list for this report ends at the first empty name.
					if (FReportInfo.FArterials[(int)rpt, num2] == string.Empty)
					{
						break;
					}
					num = 0;
					while (num <= FNumScenarios - 1)
					{
						if (num % num3 == 0)
						{
							if (num > 0)
							{
								DoOutputMOERows(FReportInfo.FArterials[(int)rpt, num2]);
							}
							DoSetupMOERows(rpt, TMOELevel.mlFilesArt);
						}
						DoAddMOEData(rpt, TMOELevel.mlFilesArt, FArtMOEs[(int)rpt, num2, num], FStatTracker[num].shortScenarioName(), FStatTracker[num]);
						checked
						{
							num++;
						}
					}
					checked
					{
						DoOutputMOERows(FReportInfo.FArterials[(int)rpt, num2]);
						num2++;
					}
				}
			}
			if (!FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdNetwork))
			{
				return;
			}
			string Sub = "Network Totals";
			// The zone "%any%" gives the "Network Totals" title; any other zone name is printed in
			// the title.
			if (FReportInfo.FCurZone != "%any%")
			{
				Sub = "Zone " + FReportInfo.FCurZone + " Totals";
			}
			num = 0;
			while (num <= FNumScenarios - 1)
			{
				if (num % num3 == 0)
				{
					if (num > 0)
					{
						DoOutputMOERows(Sub);
					}
					DoSetupMOERows(rpt, TMOELevel.mlFilesNet);
				}
				DoAddMOEData(rpt, TMOELevel.mlFilesNet, FNetMOEs[num], FStatTracker[num].shortScenarioName(), FStatTracker[num]);
				checked
				{
					num++;
				}
			}
			DoOutputMOERows(Sub);
		}

		/// <summary>
		/// Closes the current section, sets its title and renders it to the print context. Every
		/// table started by DoSetupMOERows is printed through this method.
		/// </summary>
		private void DoOutputMOERows(string lbl)
		{
			checked
			{
				FReportImage.SetSectionBottom();
				FReportImage.title = lbl;
				FReportImage.Render(FPrintContext, FReportInfo);
			}
		}
	}
}
