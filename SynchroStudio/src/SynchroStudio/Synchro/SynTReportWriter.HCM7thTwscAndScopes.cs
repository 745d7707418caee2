/*
 * Builds the HCM 7th TWSC text reports inside SynTReportWriter's nested scope classes.
 * ReportBuilder.WriteHCM7thTwscReport first checks compliance and writes a label column through
 * DoPrintColumnTitles_HCM7th. It then fills one column per movement in the same row order, passing
 * each movement's major/minor rows to a per-approach writer, and ends with a lane capacity section
 * and an optional notes block. HCM2010ApproachScope.DoWriteCurrentMovementDataToReport writes a
 * column of that major/minor shape, using a by-ref flag so approach-level rows appear only in an
 * approach's first column. WriteHCM7thTwscPedestrianReport runs the pedestrian analysis, then
 * writes approach and crosswalk blocks for free approaches.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using Math = System.Math;

namespace SynchroStudio.Synchro;

public partial class SynTReportWriter : ISynReportWriter, IDisposable
{
	private sealed partial class HCM2010ApproachScope
	{
		/// <summary>
		/// Supplies the movement count passed to the approach control-delay helper; every other
		/// approach value in DoWriteCurrentMovementDataToReport comes from its approach parameter.
		/// </summary>
		public HCM2010_ApproachInformationT currentApproach;

		/// <summary>
		/// Writes one movement's cells for the Major/Minor and Approach sections, in the row order
		/// set by DoPrintColumnTitles_HCM7th. The by-ref hasAnyMovementOccured flag is false for an
		/// approach's first movement. That movement gets the approach name and the approach-level
		/// rows, then sets the flag, so later movements of the approach write blanks in those rows.
		/// </summary>
		internal void DoWriteCurrentMovementDataToReport(HCM2010_MovementInformationT currentMovement, ref TSReportImage DoWriteCurrentMovementDataToReport_mReportImage, ref bool DoWriteCurrentMovementDataToReport_hasAnyMovementOccured, string DoWriteCurrentMovementDataToReport_approachName, string DoWriteCurrentMovementDataToReport_appDirStr, HCM2010_ApproachInformationT DoWriteCurrentMovementDataToReport_currentApproach, ref bool DoWriteCurrentMovementDataToReport_bAnyNotesApplicable)
		{
			// Capacity and approach-delay cells are formatted by the owner's HCM7th helpers, bound
			// to new delegates on every call; either helper may set bAnyNotesApplicable through
			// its ref argument.
			DoRunReport_DoCreateReportHCM2010TWSC_GetCapacity doRunReport_DoCreateReportHCM2010TWSC_GetCapacity = null;
			DoRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay doRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay = null;
			doRunReport_DoCreateReportHCM2010TWSC_GetCapacity = new DoRunReport_DoCreateReportHCM2010TWSC_GetCapacity(owner.DoGetCapacity_HCM7th);
			doRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay = new DoRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay(owner.DoGetApproachControlDelay_HCM7th);
			if (!DoWriteCurrentMovementDataToReport_hasAnyMovementOccured)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_approachName);
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
			}
			// A negative conflicting flow prints "-"; otherwise it is rounded to a whole number
			// with midpoint away from zero, so 412.5 prints as 413 rather than the round-to-even
			// 412.
			if (currentMovement._conflictingFlowRate < 0.0)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate, MidpointRounding.AwayFromZero)));
			}
			if (currentMovement._conflictingFlowRate_stage1 < 0.0)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate_stage1, MidpointRounding.AwayFromZero)));
			}
			if (currentMovement._conflictingFlowRate_stage2 < 0.0)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate_stage2, MidpointRounding.AwayFromZero)));
			}
			// Headways use <= 0 as the not-applicable test, so zero also prints "-"; positive
			// values print unrounded through Convert.ToString.
			if (currentMovement._criticalHeadway <= 0.0)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway));
			}
			if (currentMovement._criticalHeadway_stage1 <= 0.0)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway_stage1));
			}
			if (currentMovement._criticalHeadway_stage2 <= 0.0)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway_stage2));
			}
			if (currentMovement._followUpHeadway <= 0.0)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._followUpHeadway));
			}
			// The three potential capacities (all, stage 1, stage 2) each go through the capacity
			// helper together with the movement's flow rate and all-in-platoon flag.
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._potentialCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._potentialCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._potentialCapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			// Platoon-blocked proportion: a negative value prints "-" and exactly zero leaves the
			// cell blank. Any other value is shown as a rounded percentage, so 0.125 becomes 12.5
			// and prints as 13.
			if (currentMovement.proportionTimeBlockedByPlatoon < 0.0)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
			}
			else if (currentMovement.proportionTimeBlockedByPlatoon == 0.0)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(currentMovement.proportionTimeBlockedByPlatoon) * 100, MidpointRounding.AwayFromZero)));
			}
			// Movable capacities in label order: Cap-1, Cap-2 (the two-stage value), then stage 1
			// and stage 2.
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._movementCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._movementCapacity_TwoStage, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._movementCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._movementcapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			// Blank cell for the spacer row that ends the Major/Minor section.
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
			// Later movements of an approach leave the Approach, delay and LOS rows blank. The
			// first writes the direction string, the approach control delay and, unless
			// signControl is 0, the approach LOS.
			if (DoWriteCurrentMovementDataToReport_hasAnyMovementOccured)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_appDirStr);
				// The delay helper receives the approach's control delay and the movement count
				// from this scope's currentApproach field.
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay(DoWriteCurrentMovementDataToReport_currentApproach.controlDelay_approach, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable, currentApproach.numberOfMovements));
				if (DoWriteCurrentMovementDataToReport_currentApproach.signControl == 0)
				{
					DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
				}
				else
				{
					DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_currentApproach.levelOfService_approach.ToString());
				}
				DoWriteCurrentMovementDataToReport_hasAnyMovementOccured = true;
			}
			// Final blank cell for the spacer row after the Approach section.
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
		}
	}

	private sealed partial class ReportBuilder
	{
		/// <summary>
		/// Renders the HCM 7th TWSC detail report for one intersection. The steps must run in this
		/// order: the compliance check supplies hCM7th_InStructPtrTWSC by ref, and both the column
		/// loop and the lane section read it afterwards.
		/// </summary>
		internal void WriteHCM7thTwscReport(CoreIntersection node)
		{
			string complianceMessage = string.Empty;
			string approachName = string.Empty;
			string directionLabel = string.Empty;
			int columnCount = 0;
			int approachId = 0;
			DirectionEnum movementDirection = DirectionEnum.LN_NONE;
			DirectionEnum columnDirection = DirectionEnum.LN_NONE;
			HCM7th_InStructPtrTWSC hCM7th_InStructPtrTWSC = null;
			SynLaneGroup laneGroup = null;
			SynApproach approach = null;
			bool hCM7th_MajorApproach1ReportPrintedOnce = false;
			bool hCM7th_MajorApproach2ReportPrintedOnce = false;
			bool hCM7th_MinorApproach1ReportPrintedOnce = false;
			bool hCM7th_MinorApproach2ReportPrintedOnce = false;
			bool bAnyNotesApplicable = false;
			DirectionEnum rightShareDirection = DirectionEnum.LN_NONE;
			DirectionEnum leftShareDirection = DirectionEnum.LN_NONE;
			string laneConfiguration = string.Empty;
			DoRunReport_DoWriteCurrentHCM7thApproachDataToReport doRunReport_DoWriteCurrentHCM7thApproachDataToReport = null;
			doRunReport_DoWriteCurrentHCM7thApproachDataToReport = new DoRunReport_DoWriteCurrentHCM7thApproachDataToReport(writer.DoWriteCurrentHCM7thMovementDataToReport);
			DoRunReport_DoWriteHCM7thLaneDataToReport doRunReport_DoWriteHCM7thLaneDataToReport = null;
			doRunReport_DoWriteHCM7thLaneDataToReport = new DoRunReport_DoWriteHCM7thLaneDataToReport(writer.DoWriteLaneDataToReport);
			DoRunReport_DoPrintColumnTitles doRunReport_DoPrintColumnTitles = null;
			// The column-title and storage-length delegates are cached in fields on first use and
			// reused on later calls; the other delegates are created anew on each call.
			doRunReport_DoPrintColumnTitles = printColumnTitlesHCM7th ?? (printColumnTitlesHCM7th = new DoRunReport_DoPrintColumnTitles(DoPrintColumnTitles_HCM7th));
			DoRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant doRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant = null;
			if (doRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant == null)
			{
				doRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant = new DoRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant(writer.DoHCM7thIsCurrentNodeTwoWayCompliant);
			}
			DoRunReport_DoHCM7thGetIntersectionDelay doRunReport_DoHCM7thGetIntersectionDelay = null;
			doRunReport_DoHCM7thGetIntersectionDelay = new DoRunReport_DoHCM7thGetIntersectionDelay(writer.DoHCM7thGetIntersectionDelay);
			DoRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage doRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage = null;
			doRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage = new DoRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage(writer.DoGetMedianNumberOfVehiclesInStorage);
			DoRunReport_DoGetRightChannelization doRunReport_DoGetRightChannelization = null;
			doRunReport_DoGetRightChannelization = new DoRunReport_DoGetRightChannelization(writer.DoGetRightChannelization);
			DoRunReport_DoGetStorageLength doRunReport_DoGetStorageLength = null;
			doRunReport_DoGetStorageLength = getStorageLengthHCM7th ?? (getStorageLengthHCM7th = new DoRunReport_DoGetStorageLength(DoGetStorageLength_HCM7th));
			DoRunReport_DoGetMovementFlowRate doRunReport_DoGetMovementFlowRate = null;
			doRunReport_DoGetMovementFlowRate = new DoRunReport_DoGetMovementFlowRate(writer.DoGetLaneGroupFlowRate);
			DoRunReport_DoGetGrade doRunReport_DoGetGrade = null;
			doRunReport_DoGetGrade = new DoRunReport_DoGetGrade(writer.DoGetGrade);
			DoRunReport_GetHeavyVehiclesFactor doRunReport_GetHeavyVehiclesFactor = null;
			doRunReport_GetHeavyVehiclesFactor = new DoRunReport_GetHeavyVehiclesFactor(writer.DoGetHVs);
			DoRunReport_GetPeakHourFactor doRunReport_GetPeakHourFactor = null;
			doRunReport_GetPeakHourFactor = new DoRunReport_GetPeakHourFactor(writer.DoGetPHF_HCM7th);
			// The image is cleared and standard tabs are turned on; both exit paths below turn
			// them off again.
			writer.FReportImage.clear();
			writer.FReportImage.title = string.Empty;
			writer.FPrintContext.StdTabs(true);
			writer.FPrintContext.SetTitle2(writer.oCNode.GetIntNameEx(true));
			writer.FPrintContext.SetTitle("HCM 7th TWSC");
			// A non-empty message means the node is not reported as TWSC. The report then holds
			// only that message, with no column header, and the method returns early.
			complianceMessage = doRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant(node, ref hCM7th_InStructPtrTWSC);
			if (complianceMessage != string.Empty)
			{
				writer.FReportImage.NoColumnHeader();
				writer.FReportImage.AddRowString(complianceMessage);
				writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
				writer.FPrintContext.StdTabs(false);
				return;
			}
			hCM7th_MajorApproach1ReportPrintedOnce = false;
			hCM7th_MajorApproach2ReportPrintedOnce = false;
			hCM7th_MinorApproach1ReportPrintedOnce = false;
			hCM7th_MinorApproach2ReportPrintedOnce = false;
			// The label column is written first. Its return value, the column count left by
			// DoReportSetupColumns, bounds the loop, and mReportColumnAppId and mReportColumnDir
			// give each column's approach and direction.
			columnCount = doRunReport_DoPrintColumnTitles(ref writer.FReportImage, node);
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				writer.FReportImage.StartColumn();
				writer.FReportImage.SetCurFirstRow();
				approachId = writer.FReportImage.mReportColumnAppId[columnIndex];
				columnDirection = writer.FReportImage.mReportColumnDir[columnIndex];
				movementDirection = writer.FReportImage.mReportColumnDir[columnIndex];
				// Blank beside Intersection, then the intersection delay beside Int Delay; these
				// two rows are written even for columns that have no lane group.
				writer.FReportImage.AddRowString(string.Empty);
				writer.FReportImage.AddRowString(doRunReport_DoHCM7thGetIntersectionDelay(columnIndex, ref hCM7th_InStructPtrTWSC));
				laneGroup = (SynLaneGroup)node.GetLG(approachId, movementDirection);
				// When there is no lane group for this approach and direction, the rest of the
				// column stays empty.
				if (laneGroup == null)
				{
					continue;
				}
				// A U-turn group with zero lanes and zero volume is skipped; every other group is
				// written, including a U-turn that has lanes or volume.
				if (laneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN || laneGroup.mLaneGroupLanesNumber != 0 || laneGroup.laneGroupScenario.mLaneGroupVolume != 0)
				{
					approach = laneGroup.SLaneGroupSApproach();
					writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, movementDirection));
					laneConfiguration = GrapHelpUnitUnit.dStr(laneGroup.mLaneGroupLanesNumber);
					// Shared-lane markers: a "<" prefix when the left neighbouring group is shared
					// by settings and a ">" suffix for the right one. If dStr gives "1" and both
					// sides share, the cell reads "<1>".
					laneGroup.SLaneGroupSApproach().GetShareDirections(columnDirection, ref rightShareDirection, ref leftShareDirection);
					if (leftShareDirection != DirectionEnum.LN_NONE && approach.lngrps[(int)leftShareDirection].mIsSharedBySettings)
					{
						laneConfiguration = "<" + laneConfiguration;
					}
					if (rightShareDirection != DirectionEnum.LN_NONE && approach.lngrps[(int)rightShareDirection].mIsSharedBySettings)
					{
						laneConfiguration += ">";
					}
					writer.FReportImage.AddRowString(laneConfiguration);
					writer.FReportImage.AddRowInteger(laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
					writer.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);
					// Through movements always show 0 conflicting pedestrians; other directions
					// show the lane group's stored value.
					if (columnDirection != DirectionEnum.LN_THRU)
					{
						writer.FReportImage.AddRowInteger(laneGroup.laneGroupScenario.mLaneGroupConflictPeds, 0);
					}
					else
					{
						writer.FReportImage.AddRowString("0");
					}
					writer.FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)approach.approachScenario.mApproachUnsigType]);
					writer.FReportImage.AddRowString(doRunReport_DoGetRightChannelization(node, approach, laneGroup, approachId, columnDirection));
					writer.FReportImage.AddRowString(doRunReport_DoGetStorageLength(columnDirection, approach, writer.FReportWriterNet));
					writer.FReportImage.AddRowString(doRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage(columnDirection, approach, ref hCM7th_InStructPtrTWSC));
					writer.FReportImage.AddRowString(doRunReport_DoGetGrade(columnDirection, approach));
					writer.FReportImage.AddRowString(doRunReport_GetPeakHourFactor(laneGroup));
					writer.FReportImage.AddRowString(doRunReport_GetHeavyVehiclesFactor(laneGroup));
					writer.FReportImage.AddRowString(doRunReport_DoGetMovementFlowRate(laneGroup));
					writer.FReportImage.AddRowString(string.Empty);
					// approachId and the direction's byte value both start at 1, hence the -1 when
					// indexing the label arrays.
					approachName = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1];
					directionLabel = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)columnDirection - 1];
					// The approach label is compared with each of the four record names, and a
					// match passes that record to the approach-data writer for this column. If
					// nothing matches, no Major/Minor rows are written. Each record has its own
					// PrintedOnce flag, reset to false before the loop and passed by ref.
					if (approachName == DelphiFunctions.SbyteArrayToString(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
					{
						doRunReport_DoWriteCurrentHCM7thApproachDataToReport(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.majorApproach1, ref writer.FReportImage, directionLabel, approachName, "Major1", ref hCM7th_MajorApproach1ReportPrintedOnce, ref bAnyNotesApplicable);
					}
					if (approachName == DelphiFunctions.SbyteArrayToString(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
					{
						doRunReport_DoWriteCurrentHCM7thApproachDataToReport(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.majorApproach2, ref writer.FReportImage, directionLabel, approachName, "Major2", ref hCM7th_MajorApproach2ReportPrintedOnce, ref bAnyNotesApplicable);
					}
					if (approachName == DelphiFunctions.SbyteArrayToString(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
					{
						doRunReport_DoWriteCurrentHCM7thApproachDataToReport(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.minorApproach1, ref writer.FReportImage, directionLabel, approachName, "Minor1", ref hCM7th_MinorApproach1ReportPrintedOnce, ref bAnyNotesApplicable);
					}
					if (approachName == DelphiFunctions.SbyteArrayToString(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
					{
						doRunReport_DoWriteCurrentHCM7thApproachDataToReport(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.minorApproach2, ref writer.FReportImage, directionLabel, approachName, "Minor2", ref hCM7th_MinorApproach2ReportPrintedOnce, ref bAnyNotesApplicable);
					}
				}
			}
			// Second section: a label column for the per-lane capacity, V/C, delay, LOS and
			// 95th-percentile queue rows, followed by six tab stops.
			writer.FReportImage.ToSectionBottomRow();
			writer.FReportImage.StartNewSection();
			writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
			writer.FReportImage.AddRowString("Minor Lane/Major Mvmt");
			writer.FReportImage.AddRowString("Capacity (veh/h)");
			writer.FReportImage.AddRowString("HCM Lane V/C Ratio");
			writer.FReportImage.AddRowString("HCM Ctrl Dly (s/v)");
			writer.FReportImage.AddRowString("HCM Lane LOS");
			writer.FReportImage.AddRowString("HCM 95th %tile Q(veh)");
			writer.FReportImage.SetSectionBottom();
			writer.FReportImage.FinishFirstColumn();
			writer.FReportImage.AddTabs6();
			// Footnotes and the project's overridden-value flag are reset before the lane data is
			// written.
			writer.FFootNotes = default(SetOf<TFootNotesEnum>);
			SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
			// One lane-data pass per approach record in IntersectionInformation, in stored order,
			// keyed by the record's name.
			for (int approachIndex = 0; approachIndex < hCM7th_InStructPtrTWSC.Value.IntersectionInformation.numberOfApproaches; approachIndex++)
			{
				approachName = DelphiFunctions.SbyteArrayToString(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[approachIndex].recordName);
				doRunReport_DoWriteHCM7thLaneDataToReport(approachName, ref writer.FReportImage, hCM7th_InStructPtrTWSC.Value.IntersectionInformation, ref bAnyNotesApplicable);
			}
			writer.FReportImage.ToSectionBottomRow();
			// The notes legend is added only if some helper set bAnyNotesApplicable while
			// capacities or delays were being written.
			if (bAnyNotesApplicable)
			{
				writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
				writer.FReportImage.AddRowString("Notes");
				writer.FReportImage.AddRowString("~: Volume exceeds capacity       $: Delay exceeds 300s");
				writer.FReportImage.AddRowString("+: Computation Not Defined       *: All major volume in platoon");
			}
			writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
			writer.FPrintContext.StdTabs(false);
		}

		/// <summary>
		/// Writes the label column for the detail report and returns the column count. The rows and
		/// lfNewSection breaks here fix the order every value column must follow, and the trailing
		/// " " rows are spacer rows that those columns fill with blanks.
		/// </summary>
		internal int DoPrintColumnTitles_HCM7th(ref TSReportImage mReportImage, CoreIntersection DoPrintColumnTitles_node)
		{
			mReportImage.AddRowString("Intersection");
			mReportImage.AddRowString("Int Delay, s/veh");
			mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
			mReportImage.AddRowString("Movement");
			// laneConfigRow keeps the used-row count taken just before the Lane Configurations
			// label is added; writer.FReportImage is the image the caller passes in by ref.
			writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
			writer.FReportImage.AddRowString("Lane Configurations");
			mReportImage.AddRowString("Traffic Vol, veh/h");
			mReportImage.AddRowString("Future Vol, veh/h");
			mReportImage.AddRowString("Conflicting Peds, #/hr");
			mReportImage.AddRowString("Sign Control ");
			mReportImage.AddRowString("RT Channelized");
			mReportImage.AddRowString("Storage Length");
			mReportImage.AddRowString("Veh in Median Storage, #");
			mReportImage.AddRowString("Grade, %");
			mReportImage.AddRowString("Peak Hour Factor");
			mReportImage.AddRowString("Heavy Vehicles, %");
			mReportImage.AddRowString("Mvmt Flow");
			mReportImage.AddRowString(" ");
			mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
			mReportImage.AddRowString("Major/Minor");
			mReportImage.AddRowString("Conflicting Flow All");
			mReportImage.AddRowString("          Stage 1");
			mReportImage.AddRowString("          Stage 2");
			mReportImage.AddRowString("Critical Hdwy");
			mReportImage.AddRowString("Critical Hdwy Stg 1");
			mReportImage.AddRowString("Critical Hdwy Stg 2");
			mReportImage.AddRowString("Follow-up Hdwy");
			mReportImage.AddRowString("Pot Cap-1 Maneuver");
			mReportImage.AddRowString("          Stage 1");
			mReportImage.AddRowString("          Stage 2");
			mReportImage.AddRowString("Platoon blocked, %");
			mReportImage.AddRowString("Mov Cap-1 Maneuver");
			mReportImage.AddRowString("Mov Cap-2 Maneuver");
			mReportImage.AddRowString("          Stage 1");
			mReportImage.AddRowString("          Stage 2");
			mReportImage.AddRowString(" ");
			mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
			mReportImage.AddRowString("Approach");
			mReportImage.AddRowString("HCM Ctrl Dly, s/v");
			mReportImage.AddRowString("HCM LOS");
			mReportImage.AddRowString(" ");
			mReportImage.SetSectionBottom();
			mReportImage.FinishFirstColumn();
			// Column setup runs after the labels, so mReportImageColNum, read next, reflects the
			// columns it created.
			writer.DoReportSetupColumns(TReportType.rptHCM7thTWSCDetail, default(SetOf<TReportOptionsEnum>), DoPrintColumnTitles_node);
			return mReportImage.mReportImageColNum;
		}

		/// <summary>
		/// Returns the storage length for a left or right storage bay as text. It returns "-" when
		/// the direction has no left/right storage or fewer than one storage lane. In metric mode
		/// the stored length is divided by 10.0, so 1500 gives "150"; otherwise the stored value
		/// prints as is.
		/// </summary>
		internal string DoGetStorageLength_HCM7th(DirectionEnum dir, SynApproach currentApproach, SynNetwork currentNetwork)
		{
			string storageLength = string.Empty;
			SIM_StorageType storageType = SIM_StorageType.STORAGE_NONE;
			SIM_LeftRightTypeEnum leftRightType = SIM_LeftRightTypeEnum.SIM_LEFT;
			storageLength = "-";
			storageType = currentApproach.StorageType(dir);
			if (storageType == SIM_StorageType.STORAGE_LEFT || storageType == SIM_StorageType.STORAGE_RIGHT)
			{
				if (storageType == SIM_StorageType.STORAGE_LEFT)
				{
					leftRightType = SIM_LeftRightTypeEnum.SIM_LEFT;
				}
				else
				{
					leftRightType = SIM_LeftRightTypeEnum.SIM_RIGHT;
				}
				if (currentApproach.mFStorageLanes[(int)leftRightType] < 1)
				{
					return storageLength;
				}
				if (writer.FReportWriterNet.mIsMetric)
				{
					storageLength = Convert.ToString(currentApproach.mStorageLength[(int)leftRightType] / 10.0);
				}
				else
				{
					storageLength = Convert.ToString(currentApproach.mStorageLength[(int)leftRightType]);
				}
			}
			return storageLength;
		}

		/// <summary>
		/// Runs the node's HCM 7th TWSC pedestrian analysis first. It then writes an approach block
		/// and a crosswalk block for each approach in slots 1 to 9 whose unsignalized type is
		/// UNSIGNAL_FREE, and renders only if at least one block was written.
		/// </summary>
		internal void WriteHCM7thTwscPedestrianReport(CoreIntersection node)
		{
			int approachIndex = 0;
			bool anyApproachReported = false;
			DoRunReport_WriteApproachData doRunReport_WriteApproachData = null;
			doRunReport_WriteApproachData = new DoRunReport_WriteApproachData(writer.HCM7thTWSC_WriteApproach);
			DoRunReport_WriteCrosswalkData doRunReport_WriteCrosswalkData = null;
			doRunReport_WriteCrosswalkData = new DoRunReport_WriteCrosswalkData(writer.HCM7thTWSC_WriteCrosswalks);
			node.PerformHCM7th_TWSC_PedestrianAnalysis();
			writer.FReportImage.clear();
			anyApproachReported = false;
			// Slots 1 through 9 are checked; null slots and approaches of any other unsignalized
			// type are skipped.
			approachIndex = 1;
			while (approachIndex <= 9)
			{
				if (node.mApproachs[approachIndex] != null && node.mApproachs[approachIndex].approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE)
				{
					// Titles are set inside the loop, so they are set only when some approach
					// qualifies.
					writer.FPrintContext.SetTitle2(writer.oCNode.GetIntNameEx(true));
					writer.FPrintContext.SetTitle("HCM 7th Edition TWSC-Pedestrians");
					anyApproachReported = true;
					doRunReport_WriteApproachData(node.mApproachs[approachIndex], ref writer.FReportImage);
					doRunReport_WriteCrosswalkData(node.mApproachs[approachIndex], ref writer.FReportImage);
				}
				approachIndex++;
			}
			// With no qualifying approach nothing is rendered, and the cleared image stays empty.
			if (anyApproachReported)
			{
				writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
			}
		}
	}

	private sealed partial class ActuatedNodeScope
	{
		public int sclTime;

		public int sclLeft;

		public int sclWidth;

		public int yel;

		public ReportBuilder owner;
	}
}
