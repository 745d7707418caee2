/*
 * Turns stored traffic-measure totals and node settings into report rows. Results are put in
 * FReportImage as columns of rows and then rendered through FPrintContext, using the options held
 * in FReportInfo. DoScenarioCompare drives the comparison pages: a scenario information page, then
 * per-arterial and network tables. In each table, DoSetupMOERows starts a block, DoAddMOEData adds
 * one column per scenario, and DoOutputMOERows renders the block. The remaining helpers work out
 * which optional input rows and HCM notes apply to a node, build a time plan's offset line and
 * split a node description into note rows.
 */
using SynReportUnit;
using System;
using System.Windows.Media.Imaging;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynMOECalcUnit;

namespace SynchroStudio.Synchro;

public partial class SynTReportWriter : ISynReportWriter, IDisposable
{
	/// <summary>
	/// Accumulated measures indexed as [report type, arterial, scenario]; the +1 sizes let indexes
	/// run from 0 up to and including each maximum.
	/// </summary>
	internal TMOEReportInfo[,,] FArtMOEs = new TMOEReportInfo[29, CommonConstants.MAX_ARTERIAL + 1, CommonConstants.MAX_FILES + 1];

	/// <summary>
	/// Network-level totals, one per scenario index, read by DoScenarioCompare for the network
	/// table.
	/// </summary>
	internal TMOEReportInfo[] FNetMOEs = new TMOEReportInfo[CommonConstants.MAX_FILES + 1];

	internal TReportInfo FReportInfo = new TReportInfo();

	/// <summary>
	/// Per-scenario statistics supplying names, dates, plan IDs and counts; DoScenarioCompare reads
	/// entries 0 to FNumScenarios - 1.
	/// </summary>
	internal TStatTracker[] FStatTracker = new TStatTracker[CommonConstants.MAX_FILES + 1];

	internal RenderTargetBitmap FBmpIcon;

	internal int FDataRows;

	internal SetOf<TFootNotesEnum> FFootNotes;

	internal bool FIsPreview;

	/// <summary>
	/// Number of scenarios to compare; zero makes DoScenarioCompare produce nothing.
	/// </summary>
	internal int FNumScenarios;

	/// <summary>
	/// Row and column buffer that the Do* methods fill; it is cleared or rendered by
	/// DoScenarioCompare and DoOutputMOERows.
	/// </summary>
	internal TSReportImage FReportImage;

	internal int FReportPreviewPage;

	/// <summary>
	/// Network whose defaults (heavy vehicles, speeds, lane width, metric flag) decide whether a
	/// value counts as changed or which unit conversion applies.
	/// </summary>
	internal SynNetwork FReportWriterNet;

	/// <summary>
	/// Gate checked first by DoScenarioCompare; when false, no comparison pages are produced.
	/// </summary>
	internal bool FStatsAvail;

	public TPrintContext FPrintContext;

	private bool disposedValue;

	/// <summary>
	/// Returns true when the signal carries any HCM 2010 user-approved adjustment, changed
	/// clearance times, or the approved thru-on-shared-lane flag on any of approaches 1 to 9. A
	/// null signal returns false. Every check runs even after one has matched.
	/// </summary>
	private bool DoAreAnyNotesApplicableToSignalHCM2010Report(SynSignal @int)
	{
		bool result = false;
		if (@int == null)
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
		if (@int.nodeScenario.mHCM2010UserApprovedIgnoreUTurns)
		{
			result = true;
		}
		if (SynConstants.DoHCM2010IsClearanceTimesChanged(@int.mHCM2010))
		{
			result = true;
		}
		if (@int.nodeScenario.mHCM2010UserApprovedOverlapModification)
		{
			result = true;
		}
		for (int i = 1; i <= 9; i++)
		{
			if (@int.mApproachs[i] != null && @int.mApproachs[i].approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR)
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Same test as the HCM 2010 version, but it reads the HCM 6th flags, clearance data and
	/// approach flags.
	/// </summary>
	private bool DoAreAnyNotesApplicableToSignalHCM6thReport(SynSignal @int)
	{
		bool result = false;
		if (@int == null)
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
		if (@int.nodeScenario.mHCM6thUserApprovedIgnoreUTurns)
		{
			result = true;
		}
		if (SynConstants.DoHCM6thIsClearanceTimesChanged(@int.mHCM6th))
		{
			result = true;
		}
		if (@int.nodeScenario.mHCM6thUserApprovedOverlapModification)
		{
			result = true;
		}
		for (int i = 1; i <= 9; i++)
		{
			if (@int.mApproachs[i] != null && @int.mApproachs[i].approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR)
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Same test again, reading the HCM 7th flags, clearance data and approach flags; a null signal
	/// gives false.
	/// </summary>
	private bool DoAreAnyNotesApplicableToSignalHCM7thReport(SynSignal @int)
	{
		bool result = false;
		if (@int == null)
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
		if (@int.nodeScenario.mHCM7thUserApprovedIgnoreUTurns)
		{
			result = true;
		}
		if (SynConstants.DoHCM7thIsClearanceTimesChanged(@int.mHCM7th))
		{
			result = true;
		}
		if (@int.nodeScenario.mHCM7thUserApprovedOverlapModification)
		{
			result = true;
		}
		for (int i = 1; i <= 9; i++)
		{
			if (@int.mApproachs[i] != null && @int.mApproachs[i].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Collects the optional input rows worth printing for a node, meaning those whose data differs
	/// from zero or from the network defaults. Signal checks run first because the detector rows
	/// further down depend on roActuated being set already. Non-signal nodes never get roActuated,
	/// so they never get detector rows.
	/// </summary>
	private SetOf<TRowSkipOptionsEnum> DoFindRelevantRows(CoreNode @int)
	{
		SetOf<TRowSkipOptionsEnum> result = default(SetOf<TRowSkipOptionsEnum>);
		result = default(SetOf<TRowSkipOptionsEnum>);
		DirectionEnum direction = DirectionEnum.LN_NONE;
		int num = 0;
		if (@int is CoreSignal)
		{
			CoreTimePlan timePlan = @int.GetTimePlan();
			// Any control type other than pretimed counts as actuated.
			if (timePlan.timePlanScenario.mTimePlanControlType != ControlTypeEnum.PRETIMED_CONTROLLER_TYPE)
			{
				result.Include(TRowSkipOptionsEnum.roActuated);
			}
			for (int i = 1; i <= 32; i++)
			{
				CorePhase cPhaseObject = timePlan.GetCPhaseObject(i);
				if (cPhaseObject == null)
				{
					continue;
				}
				if (cPhaseObject.mIsPedestrianPhase)
				{
					result.Include(TRowSkipOptionsEnum.roPedPhase);
				}
				// A phase with time-before-reduce plus time-to-reduce above zero uses
				// volume-density settings.
				if (cPhaseObject.mTimeBeforeReduce + cPhaseObject.mTimeToReduce > 0)
				{
					result.Include(TRowSkipOptionsEnum.roVolDensity);
				}
			}
		}
		for (num = 1; num <= 9; num++)
		{
			CoreApproach approach = @int.GetApproach(num);
			if (approach == null)
			{
				continue;
			}
			if (approach.mGrade != 0)
			{
				result.Include(TRowSkipOptionsEnum.roGrade);
			}
			// Either of the two storage-length slots being positive turns on the storage row.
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
			direction = DirectionEnum.LN_U_TURN;
			while (direction <= DirectionEnum.LN_RIGHT_TURN_2)
			{
				// A missing lane group must still advance direction before continue; otherwise the
				// while loop would never end.
				CoreLaneGroup coreLaneGroup = approach.lngrps[(int)direction];
				if (coreLaneGroup == null)
				{
					direction++;
					continue;
				}
				if (coreLaneGroup.laneGroupScenario.mIsParking)
				{
					result.Include(TRowSkipOptionsEnum.roParking);
				}
				// Conflicting pedestrians are only counted on turning lane groups, not on thru.
				if (direction != DirectionEnum.LN_THRU && coreLaneGroup.laneGroupScenario.mLaneGroupConflictPeds > 0)
				{
					result.Include(TRowSkipOptionsEnum.roPed);
				}
				if (coreLaneGroup.laneGroupScenario.mHeavyVehicles != FReportWriterNet.networkScenario.DefHV)
				{
					result.Include(TRowSkipOptionsEnum.roTruck);
				}
				if (coreLaneGroup.laneGroupScenario.mBusStops > 0)
				{
					result.Include(TRowSkipOptionsEnum.roBus);
				}
				if (coreLaneGroup.laneGroupScenario.mLGConflictingBicycles > 0)
				{
					result.Include(TRowSkipOptionsEnum.roBicycle);
				}
				// Directions before thru are compared with default speed index 3 and directions
				// after thru with index 5, so the thru group never sets roTurnSpeed.
				if (direction < DirectionEnum.LN_THRU && coreLaneGroup.laneGroupScenario.mTurnSpeed != FReportWriterNet.networkScenario.defSpeed[3])
				{
					result.Include(TRowSkipOptionsEnum.roTurnSpeed);
				}
				if (direction > DirectionEnum.LN_THRU && coreLaneGroup.laneGroupScenario.mTurnSpeed != FReportWriterNet.networkScenario.defSpeed[5])
				{
					result.Include(TRowSkipOptionsEnum.roTurnSpeed);
				}
				// A growth factor of 100 is treated as unchanged.
				if (coreLaneGroup.laneGroupScenario.growthFactor != 100)
				{
					result.Include(TRowSkipOptionsEnum.roGrowth);
				}
				if (coreLaneGroup.mLaneWidth != FReportWriterNet.DefWidth)
				{
					result.Include(TRowSkipOptionsEnum.roWidth);
				}
				// Detector rows are cumulative: a phaseable lane group with 3 detectors on an
				// actuated signal sets Detect1, Detect2 and Detect3.
				if (approach.IsPhaseable(direction) && result.Contains(TRowSkipOptionsEnum.roActuated))
				{
					if (coreLaneGroup.mDetectsNumber >= 1)
					{
						result.Include(TRowSkipOptionsEnum.roDetect1);
					}
					if (coreLaneGroup.mDetectsNumber >= 2)
					{
						result.Include(TRowSkipOptionsEnum.roDetect2);
					}
					if (coreLaneGroup.mDetectsNumber >= 3)
					{
						result.Include(TRowSkipOptionsEnum.roDetect3);
					}
					if (coreLaneGroup.mDetectsNumber >= 4)
					{
						result.Include(TRowSkipOptionsEnum.roDetect4);
					}
					if (coreLaneGroup.mDetectsNumber >= 5)
					{
						result.Include(TRowSkipOptionsEnum.roDetect5);
					}
				}
				direction++;
			}
		}
		return result;
	}

	/// <summary>
	/// Builds the offset line: the offset, its share of the cycle, the reference phase or phases,
	/// the reference position and a master note. The percentage is MulDiv(offset, 100, cycle); an
	/// offset of 300 on a cycle of 900 gives 33.
	/// </summary>
	private string DoGetOffsetString(SynTimePlan tp)
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		string text = string.Empty;
		num = tp.GetTimePlanOffset();
		text = "Offset: " + GrapHelpUnitUnit.formatDec10(num) + " (" + GrapHelpUnitUnit.dStr(DelphiFunctions.MulDiv(num, 100, (int)tp.timePlanScenario.mTimePlanCycle)) + "%), Referenced to phase ";
		num3 = tp.GetRefPhaseOld();
		// num2 is reset before the PhaseStr calls, which share it by reference.
		num2 = 0;
		// A value of 32 or more is read as two phases packed as hundreds and remainder, so 206
		// prints phase 2 and phase 6.
		if (num3 >= 32)
		{
			text = text + GrapHelpUnitUnit.dStr(num3 / 100) + ":" + tp.PhaseStr(num3 / 100, ref num2) + " and " + GrapHelpUnitUnit.dStr(num3 % 100) + ":" + tp.PhaseStr(num3 % 100, ref num2);
		}
		else
		{
			text = text + GrapHelpUnitUnit.dStr(num3) + ":" + tp.PhaseStr(num3, ref num2);
		}
		text = text + ", " + SynConstants.refPosType[(int)tp.timePlanScenario.RefPos];
		if (tp.mFirstNodeIsMaster)
		{
			text += ", Master Intersection";
		}
		return text;
	}

	/// <summary>
	/// Appends one column to the current block. It first adds header cells chosen by lvl, then one
	/// cell for each measure enabled for report type rpt. Cells are appended in a fixed order, so
	/// reordering the checks moves values into other rows. st is read only for mlNetwork and
	/// mlFilesNet, so it may be null for the other levels.
	/// </summary>
	private void DoAddMOEData(TReportType rpt, TMOELevel lvl, TMOEReportInfo moe, string lbl, TStatTracker st = null)
	{
		SetOf<TMOEReportOptionsEnum> setOf = default(SetOf<TMOEReportOptionsEnum>);
		setOf = FReportInfo.FMOEReportOptions[(int)rpt];
		FReportImage.StartColumn();
		FReportImage.AddCol(0, 0, DirectionEnum.LN_NONE, 0);
		FReportImage.SetCurFirstRow();
		switch (lvl)
		{
		case TMOELevel.mlNetwork:
			FReportImage.AddRowString(lbl);
			FReportImage.AddRowInteger(st.numInts);
			FReportImage.AddRowFloat1Decimal(st.popCycle);
			FReportImage.AddRowString(st.alternate.SafeSubstring(0, 8));
			FReportImage.AddRowString(st.planID.SafeSubstring(0, 8));
			if (st.dataTime >= 0)
			{
				FReportImage.AddRowString(GrapHelpUnitUnit.FormatTimeAMPM(st.dataTime));
			}
			else
			{
				FReportImage.AddRowString("Undefined");
			}
			break;
		case TMOELevel.mlArt:
			FReportImage.AddRowString(lbl);
			break;
		case TMOELevel.mlFilesNet:
			FReportImage.AddRowInteger(st.numInts);
			break;
		case TMOELevel.mlFilesArt:
			FReportImage.AddRowString(lbl);
			break;
		case TMOELevel.mlApp:
			FReportImage.AddRowString(lbl);
			break;
		case TMOELevel.mlLG:
			FReportImage.AddRowString(lbl);
			break;
		}
		// Only levels with numeric value 0 or 1 get a volume row, and only levels 2 and above get
		// the delay score row at the end.
		if ((int)lvl <= 1)
		{
			FReportImage.AddRowInteger(moe.unVolume);
		}
		if (setOf.Contains(TMOEReportOptionsEnum.mrControlDelay))
		{
			// Per-vehicle delay is the delay total over volume, rounded away from zero; a delay of
			// 4500 over 150 vehicles gives 30. Zero volume leaves a blank cell instead of
			// dividing.
			if (moe.unVolume > 0)
			{
				FReportImage.AddRowInteger((int)Math.Round(moe.delayPerc / (double)moe.unVolume, MidpointRounding.AwayFromZero));
			}
			else
			{
				FReportImage.AddRowString(string.Empty);
			}
		}
		if (setOf.Contains(TMOEReportOptionsEnum.mrBlockDelay))
		{
			if (moe.unVolume > 0)
			{
				FReportImage.AddRowInteger((int)Math.Round(moe.Blockdelays / (double)moe.unVolume, MidpointRounding.AwayFromZero));
			}
			else
			{
				FReportImage.AddRowString(string.Empty);
			}
		}
		if (setOf.Contains(TMOEReportOptionsEnum.mrTotalDelaysVehicle))
		{
			if (moe.unVolume > 0)
			{
				FReportImage.AddRowInteger((int)Math.Round((moe.delayPerc + moe.Blockdelays) / (double)moe.unVolume, MidpointRounding.AwayFromZero));
			}
			else
			{
				FReportImage.AddRowString(string.Empty);
			}
		}
		if (setOf.Contains(TMOEReportOptionsEnum.mtTotalDelays))
		{
			// The combined delay is divided by 3600 with no volume check, so 7200 prints as 2.
			FReportImage.AddRowInteger((int)Math.Round((moe.delayPerc + moe.Blockdelays) / 3600.0, MidpointRounding.AwayFromZero));
		}
		if (setOf.Contains(TMOEReportOptionsEnum.mrStopsVehicle))
		{
			if (moe.unVolume > 0)
			{
				// Stops per vehicle are scaled by 100 and passed with a precision argument of 2;
				// 75 stops over 150 vehicles gives 50.
				FReportImage.AddRowInteger(DelphiFunctions.MulDiv(moe.mMOEStops, 100, moe.unVolume), 2);
			}
			else
			{
				FReportImage.AddRowString(string.Empty);
			}
		}
		if (setOf.Contains(TMOEReportOptionsEnum.mrStops))
		{
			FReportImage.AddRowInteger(moe.mMOEStops);
		}
		// This option adds three rows: speed, travel time and distance. Metric data divides by
		// 10000 and other data by 5280. A zero travel time prints speed 0 rather than dividing.
		if (setOf.Contains(TMOEReportOptionsEnum.mrAvgSpeed))
		{
			if (FReportWriterNet.mIsMetric)
			{
				if (moe.travelTime > 0.0)
				{
					FReportImage.AddRowInteger((int)Math.Round(moe.dist / moe.travelTime * 3600.0 / 10000.0, MidpointRounding.AwayFromZero));
				}
				else
				{
					FReportImage.AddRowInteger(0);
				}
				FReportImage.AddRowInteger((int)Math.Round(moe.travelTime / 3600.0, MidpointRounding.AwayFromZero));
				FReportImage.AddRowInteger((int)Math.Round(moe.dist / 10000.0, MidpointRounding.AwayFromZero));
			}
			else
			{
				if (moe.travelTime > 0.0)
				{
					FReportImage.AddRowInteger((int)Math.Round(moe.dist / moe.travelTime * 3600.0 / 5280.0, MidpointRounding.AwayFromZero));
				}
				else
				{
					FReportImage.AddRowInteger(0);
				}
				FReportImage.AddRowInteger((int)Math.Round(moe.travelTime / 3600.0, MidpointRounding.AwayFromZero));
				FReportImage.AddRowInteger((int)Math.Round(moe.dist / 5280.0, MidpointRounding.AwayFromZero));
			}
		}
		if (setOf.Contains(TMOEReportOptionsEnum.mrFuelConsumption))
		{
			FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(moe.fuel), MidpointRounding.AwayFromZero));
			// The efficiency figure needs fuel above 1.0; smaller amounts print NA, which also
			// avoids dividing by zero.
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
		if (setOf.Contains(TMOEReportOptionsEnum.mrEmissions))
		{
			// The three emission rows are each divided by 10 and passed with precision 2.
			FReportImage.AddRowInteger((int)Math.Round(moe.CO / 10.0, MidpointRounding.AwayFromZero), 2);
			FReportImage.AddRowInteger((int)Math.Round(moe.NOX / 10.0, MidpointRounding.AwayFromZero), 2);
			FReportImage.AddRowInteger((int)Math.Round(moe.VOC / 10.0, MidpointRounding.AwayFromZero), 2);
		}
		if (setOf.Contains(TMOEReportOptionsEnum.mrUnservedVehicles))
		{
			FReportImage.AddRowInteger((int)Math.Round(moe.unservedVehs, MidpointRounding.AwayFromZero));
		}
		if (setOf.Contains(TMOEReportOptionsEnum.mrYellowCutoff))
		{
			FReportImage.AddRowInteger((int)Math.Round(moe.yellowCutoff, MidpointRounding.AwayFromZero));
		}
		if ((int)lvl >= 2)
		{
			// MOEDelayScore is divided by 360 and passed with precision 1.
			FReportImage.AddRowInteger((int)Math.Round(moe.MOEDelayScore() / 360.0, MidpointRounding.AwayFromZero), 1);
		}
	}

	/// <summary>
	/// Adds the node description as note rows, split on newline and carriage-return characters. The
	/// first piece is prefixed with "Description: ", and rows stop at the first empty token. An
	/// empty description adds nothing.
	/// </summary>
	private void DoAddNotes(CoreNode @int)
	{
		string text = string.Empty;
		string tok = string.Empty;
		if (@int.description == string.Empty)
		{
			return;
		}
		text = @int.description;
		GrapHelpUnitUnit.Tok(ref text, ref tok, "\n\r");
		FReportImage.AddRowString("Description: " + tok);
		GrapHelpUnitUnit.Tok(ref text, ref tok, "\n\r");
		while (tok != string.Empty)
		{
			FReportImage.AddRowString(tok);
			GrapHelpUnitUnit.Tok(ref text, ref tok, "\n\r");
		}
	}

	/// <summary>
	/// Produces the scenario comparison: an information page listing each scenario, then a new page
	/// with wide tabs holding one MOE table per named arterial and an optional network table. It
	/// does nothing when statistics are unavailable or there are no scenarios.
	/// </summary>
	private void DoScenarioCompare(TReportType rpt)
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		string text = string.Empty;
		if (!FStatsAvail)
		{
			return;
		}
		if (FNumScenarios == 0)
		{
			return;
		}
		for (num = 0; num <= FNumScenarios - 1; num++)
		{
			// Only the first scenario is passed with true, marking where header setup starts.
			FPrintContext.SetHeaderVarsST(num == 0, FStatTracker[num]);
		}
		FReportImage.clear();
		FPrintContext.StartNewPage();
		FPrintContext.reportTitle = SynConstants.TReportTitles[(int)rpt];
		FPrintContext.reportTitle2 = string.Empty;
		FReportImage.title = "Scenario Information";
		FReportImage.NoColumnHeader();
		for (num = 0; num <= FNumScenarios - 1; num++)
		{
			FReportImage.AddCurRowFormat(TLineFormat.lfNoShade);
			FReportImage.AddRowString(FStatTracker[num].scenarioName);
			FReportImage.AddRowString("Description: " + FStatTracker[num].desc);
			string text2 = string.Empty;
			// The stored date is an OLE Automation date; its date part plus dataTime minutes gives
			// the printed date and time.
			DateTime dateTime = DateTime.FromOADate(FStatTracker[num].dataDate).Date.AddMinutes(FStatTracker[num].dataTime);
			text2 = text2 + "Data Date: " + dateTime.ToString("d") + "  ";
			text2 += "Data Time: " + dateTime.ToString("t");
			if (text2 != string.Empty)
			{
				FReportImage.AddRowString(text2);
			}
			if (FStatTracker[num].planID != string.Empty)
			{
				FReportImage.AddRowString("Timing Plan ID: " + FStatTracker[num].planID);
			}
			if (FStatTracker[num].alternate != string.Empty)
			{
				FReportImage.AddRowString("Alternative: " + FStatTracker[num].alternate);
			}
			FReportImage.AddRowString("Number of Signalized Intersections: " + GrapHelpUnitUnit.dStr(FStatTracker[num].sigInts));
			FReportImage.AddRowString("Most Popular Cycle Length: " + GrapHelpUnitUnit.formatDec10(FStatTracker[num].popCycle));
		}
		FReportImage.Render(FPrintContext, FReportInfo);
		FPrintContext.StartNewPage();
		FPrintContext.WideTabs(true);
		// At most seven scenario columns fit in one block before it is output and a new block
		// begins.
		num3 = 7;
		if (FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdArterial))
		{
			for (num2 = 0; num2 <= CommonConstants.MAX_ARTERIAL; num2++)
			{
				// Arterial names are read in order, and the first empty name ends the list.
				if (FReportInfo.FArterials[(int)rpt, num2] == string.Empty)
				{
					break;
				}
				for (num = 0; num <= FNumScenarios - 1; num++)
				{
					// With 10 scenarios, columns 0 to 6 are rendered when index 7 arrives, and the
					// remaining 3 by the output call after the loop.
					if (num % num3 == 0)
					{
						if (num > 0)
						{
							DoOutputMOERows(FReportInfo.FArterials[(int)rpt, num2]);
						}
						DoSetupMOERows(rpt, TMOELevel.mlArt);
					}
					DoAddMOEData(rpt, TMOELevel.mlArt, FArtMOEs[(int)rpt, num2, num], FStatTracker[num].shortScenarioName(), FStatTracker[num]);
				}
				DoOutputMOERows(FReportInfo.FArterials[(int)rpt, num2]);
			}
		}
		if (FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdNetwork))
		{
			text = "Network Totals";
			// The "%any%" zone marker keeps the Network Totals title; any other zone names the
			// table after that zone.
			if (FReportInfo.FCurZone != "%any%")
			{
				text = "Zone " + FReportInfo.FCurZone + " Totals";
			}
			for (num = 0; num <= FNumScenarios - 1; num++)
			{
				if (num % num3 == 0)
				{
					if (num > 0)
					{
						DoOutputMOERows(text);
					}
					DoSetupMOERows(rpt, TMOELevel.mlNetwork);
				}
				DoAddMOEData(rpt, TMOELevel.mlNetwork, FNetMOEs[num], FStatTracker[num].shortScenarioName(), FStatTracker[num]);
			}
			DoOutputMOERows(text);
		}
	}

	/// <summary>
	/// Closes the current section, gives it the label as its title and renders the accumulated
	/// columns; DoScenarioCompare calls it once per seven-column block.
	/// </summary>
	private void DoOutputMOERows(string lbl)
	{
		FReportImage.SetSectionBottom();
		FReportImage.title = lbl;
		FReportImage.Render(FPrintContext, FReportInfo);
	}
}
