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
	private sealed class bu
	{
		public HCM2010_ApproachInformationT currentApproach;

		internal void adx(HCM2010_MovementInformationT currentMovement, ref TSReportImage DoWriteCurrentMovementDataToReport_mReportImage, ref bool DoWriteCurrentMovementDataToReport_hasAnyMovementOccured, string DoWriteCurrentMovementDataToReport_approachName, string DoWriteCurrentMovementDataToReport_appDirStr, HCM2010_ApproachInformationT DoWriteCurrentMovementDataToReport_currentApproach, ref bool DoWriteCurrentMovementDataToReport_bAnyNotesApplicable)
		{
			DoRunReport_DoCreateReportHCM2010TWSC_GetCapacity doRunReport_DoCreateReportHCM2010TWSC_GetCapacity = null;
			DoRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay doRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay = null;
			doRunReport_DoCreateReportHCM2010TWSC_GetCapacity = bs.xo ?? (bs.xo = new DoRunReport_DoCreateReportHCM2010TWSC_GetCapacity(bs.xm.zp));
			doRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay = bs.xp ?? (bs.xp = new DoRunReport_DoCreateReportHCM2010TWSC_GetApproachControlDelay(bs.xm.zq));
			if (!DoWriteCurrentMovementDataToReport_hasAnyMovementOccured)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_approachName);
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
			}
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
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._potentialCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._potentialCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._potentialCapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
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
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(0.5 + currentMovement.proportionTimeBlockedByPlatoon), MidpointRounding.AwayFromZero)));
			}
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._movementCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._movementCapacity_TwoStage, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._movementCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(doRunReport_DoCreateReportHCM2010TWSC_GetCapacity(currentMovement._movementcapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
			if (DoWriteCurrentMovementDataToReport_hasAnyMovementOccured)
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
			}
			else
			{
				DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_appDirStr);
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
			DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
		}
	}

	private sealed partial class bt
	{
		internal void adt(CoreIntersection node)
		{
			string complianceMessage = string.Empty;
			string approachName = string.Empty;
			string directionLabel = string.Empty;
			int columnCount = 0;
			int approachId = 0;
			DirectionEnum movementDirection = DirectionEnum.Unknown;
			DirectionEnum columnDirection = DirectionEnum.Unknown;
			HCM7th_InStructPtrTWSC hCM7th_InStructPtrTWSC = null;
			SynLaneGroup laneGroup = null;
			SynApproach approach = null;
			bool hCM7th_MajorApproach1ReportPrintedOnce = false;
			bool hCM7th_MajorApproach2ReportPrintedOnce = false;
			bool hCM7th_MinorApproach1ReportPrintedOnce = false;
			bool hCM7th_MinorApproach2ReportPrintedOnce = false;
			bool bAnyNotesApplicable = false;
			DirectionEnum rightShareDirection = DirectionEnum.Unknown;
			DirectionEnum leftShareDirection = DirectionEnum.Unknown;
			string laneConfiguration = string.Empty;
			DoRunReport_DoWriteCurrentHCM7thApproachDataToReport doRunReport_DoWriteCurrentHCM7thApproachDataToReport = null;
			doRunReport_DoWriteCurrentHCM7thApproachDataToReport = bs.yz ?? (bs.yz = new DoRunReport_DoWriteCurrentHCM7thApproachDataToReport(bs.xm.aay));
			DoRunReport_DoWriteHCM7thLaneDataToReport doRunReport_DoWriteHCM7thLaneDataToReport = null;
			doRunReport_DoWriteHCM7thLaneDataToReport = bs.za ?? (bs.za = new DoRunReport_DoWriteHCM7thLaneDataToReport(bs.xm.abb));
			DoRunReport_DoPrintColumnTitles doRunReport_DoPrintColumnTitles = null;
			doRunReport_DoPrintColumnTitles = abz ?? (abz = new DoRunReport_DoPrintColumnTitles(adu));
			DoRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant doRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant = bs.zb;
			if (doRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant == null)
			{
				doRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant = new DoRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant(bs.xm.abc);
				bs.zb = doRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant;
			}
			DoRunReport_DoHCM7thGetIntersectionDelay doRunReport_DoHCM7thGetIntersectionDelay = null;
			doRunReport_DoHCM7thGetIntersectionDelay = bs.zc ?? (bs.zc = new DoRunReport_DoHCM7thGetIntersectionDelay(bs.xm.abd));
			DoRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage doRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage = null;
			doRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage = bs.ze ?? (bs.ze = new DoRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage(bs.xm.abe));
			DoRunReport_DoGetRightChannelization doRunReport_DoGetRightChannelization = null;
			doRunReport_DoGetRightChannelization = bs.zf ?? (bs.zf = new DoRunReport_DoGetRightChannelization(bs.xm.abg));
			DoRunReport_DoGetStorageLength doRunReport_DoGetStorageLength = null;
			doRunReport_DoGetStorageLength = aca ?? (aca = new DoRunReport_DoGetStorageLength(adv));
			DoRunReport_DoGetMovementFlowRate doRunReport_DoGetMovementFlowRate = null;
			doRunReport_DoGetMovementFlowRate = bs.zg ?? (bs.zg = new DoRunReport_DoGetMovementFlowRate(bs.xm.abh));
			DoRunReport_DoGetGrade doRunReport_DoGetGrade = null;
			doRunReport_DoGetGrade = bs.zh ?? (bs.zh = new DoRunReport_DoGetGrade(bs.xm.abi));
			DoRunReport_GetHeavyVehiclesFactor doRunReport_GetHeavyVehiclesFactor = null;
			doRunReport_GetHeavyVehiclesFactor = bs.zi ?? (bs.zi = new DoRunReport_GetHeavyVehiclesFactor(bs.xm.abj));
			DoRunReport_GetPeakHourFactor doRunReport_GetPeakHourFactor = null;
			doRunReport_GetPeakHourFactor = bs.zj ?? (bs.zj = new DoRunReport_GetPeakHourFactor(bs.xm.abk));
			abo.FReportImage.clear();
			abo.FReportImage.title = string.Empty;
			abo.FPrintContext.StdTabs(true);
			abo.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
			abo.FPrintContext.SetTitle("HCM 7th TWSC");
			complianceMessage = doRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant(node, ref hCM7th_InStructPtrTWSC);
			if (complianceMessage != string.Empty)
			{
				abo.FReportImage.NoColumnHeader();
				abo.FReportImage.AddRowString(complianceMessage);
				abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
				abo.FPrintContext.StdTabs(false);
				return;
			}
			hCM7th_MajorApproach1ReportPrintedOnce = false;
			hCM7th_MajorApproach2ReportPrintedOnce = false;
			hCM7th_MinorApproach1ReportPrintedOnce = false;
			hCM7th_MinorApproach2ReportPrintedOnce = false;
			columnCount = doRunReport_DoPrintColumnTitles(ref abo.FReportImage, node);
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				abo.FReportImage.StartColumn();
				abo.FReportImage.SetCurFirstRow();
				approachId = abo.FReportImage.mReportColumnAppId[columnIndex];
				columnDirection = abo.FReportImage.mReportColumnDir[columnIndex];
				movementDirection = abo.FReportImage.mReportColumnDir[columnIndex];
				abo.FReportImage.AddRowString(string.Empty);
				abo.FReportImage.AddRowString(doRunReport_DoHCM7thGetIntersectionDelay(columnIndex, ref hCM7th_InStructPtrTWSC));
				laneGroup = (SynLaneGroup)node.GetLG(approachId, movementDirection);
				if (laneGroup == null)
				{
					continue;
				}
				if (laneGroup.mLaneGroupDirection != DirectionEnum.Right || laneGroup.mLaneGroupLanesNumber != 0 || laneGroup.laneGroupScenario.mLaneGroupVolume != 0)
				{
					approach = laneGroup.SLaneGroupSApproach();
					abo.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, movementDirection));
					laneConfiguration = GrapHelpUnitUnit.dStr(laneGroup.mLaneGroupLanesNumber);
					laneGroup.SLaneGroupSApproach().GetShareDirections(columnDirection, ref rightShareDirection, ref leftShareDirection);
					if (leftShareDirection != DirectionEnum.Unknown && approach.lngrps[(int)leftShareDirection].mIsSharedBySettings)
					{
						laneConfiguration = "<" + laneConfiguration;
					}
					if (rightShareDirection != DirectionEnum.Unknown && approach.lngrps[(int)rightShareDirection].mIsSharedBySettings)
					{
						laneConfiguration += ">";
					}
					abo.FReportImage.AddRowString(laneConfiguration);
					abo.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
					abo.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);
					if (columnDirection != DirectionEnum.UTurn)
					{
						abo.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupConflictPeds, 0);
					}
					else
					{
						abo.FReportImage.AddRowString("0");
					}
					abo.FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)approach.approachScenario.mApproachUnsigType]);
					abo.FReportImage.AddRowString(doRunReport_DoGetRightChannelization(node, approach, laneGroup, approachId, columnDirection));
					abo.FReportImage.AddRowString(doRunReport_DoGetStorageLength(columnDirection, approach, abo.FReportWriterNet));
					abo.FReportImage.AddRowString(doRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage(columnDirection, approach, ref hCM7th_InStructPtrTWSC));
					abo.FReportImage.AddRowString(doRunReport_DoGetGrade(columnDirection, approach));
					abo.FReportImage.AddRowString(doRunReport_GetPeakHourFactor(laneGroup));
					abo.FReportImage.AddRowString(doRunReport_GetHeavyVehiclesFactor(laneGroup));
					abo.FReportImage.AddRowString(doRunReport_DoGetMovementFlowRate(laneGroup));
					abo.FReportImage.AddRowString(string.Empty);
					approachName = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1];
					directionLabel = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)columnDirection - 1];
					if (approachName == DelphiFunctions.SbyteArrayToString(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
					{
						doRunReport_DoWriteCurrentHCM7thApproachDataToReport(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.majorApproach1, ref abo.FReportImage, directionLabel, approachName, "Major1", ref hCM7th_MajorApproach1ReportPrintedOnce, ref bAnyNotesApplicable);
					}
					if (approachName == DelphiFunctions.SbyteArrayToString(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
					{
						doRunReport_DoWriteCurrentHCM7thApproachDataToReport(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.majorApproach2, ref abo.FReportImage, directionLabel, approachName, "Major2", ref hCM7th_MajorApproach2ReportPrintedOnce, ref bAnyNotesApplicable);
					}
					if (approachName == DelphiFunctions.SbyteArrayToString(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
					{
						doRunReport_DoWriteCurrentHCM7thApproachDataToReport(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.minorApproach1, ref abo.FReportImage, directionLabel, approachName, "Minor1", ref hCM7th_MinorApproach1ReportPrintedOnce, ref bAnyNotesApplicable);
					}
					if (approachName == DelphiFunctions.SbyteArrayToString(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
					{
						doRunReport_DoWriteCurrentHCM7thApproachDataToReport(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.minorApproach2, ref abo.FReportImage, directionLabel, approachName, "Minor2", ref hCM7th_MinorApproach2ReportPrintedOnce, ref bAnyNotesApplicable);
					}
				}
			}
			abo.FReportImage.ToSectionBottomRow();
			abo.FReportImage.StartNewSection();
			abo.FReportImage.AddCurRowFormat(TLineFormat.BoldTop);
			abo.FReportImage.AddRowString("Minor Lane/Major Mvmt");
			abo.FReportImage.AddRowString("Capacity (veh/h)");
			abo.FReportImage.AddRowString("HCM Lane V/C Ratio");
			abo.FReportImage.AddRowString("HCM Ctrl Dly (s/v)");
			abo.FReportImage.AddRowString("HCM Lane LOS");
			abo.FReportImage.AddRowString("HCM 95th %tile Q(veh)");
			abo.FReportImage.SetSectionBottom();
			abo.FReportImage.FinishFirstColumn();
			abo.FReportImage.AddTabs6();
			abo.FFootNotes = default(SetOf<TFootNotesEnum>);
			SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
			for (int approachIndex = 0; approachIndex < hCM7th_InStructPtrTWSC.Value.IntersectionInformation.numberOfApproaches; approachIndex++)
			{
				approachName = DelphiFunctions.SbyteArrayToString(hCM7th_InStructPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[approachIndex].recordName);
				doRunReport_DoWriteHCM7thLaneDataToReport(approachName, ref abo.FReportImage, hCM7th_InStructPtrTWSC.Value.IntersectionInformation, ref bAnyNotesApplicable);
			}
			abo.FReportImage.ToSectionBottomRow();
			if (bAnyNotesApplicable)
			{
				abo.FReportImage.AddCurRowFormat(TLineFormat.BoldTop);
				abo.FReportImage.AddRowString("Notes");
				abo.FReportImage.AddRowString("~: Volume exceeds capacity       $: Delay exceeds 300s");
				abo.FReportImage.AddRowString("+: Computation Not Defined       *: All major volume in platoon");
			}
			abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
			abo.FPrintContext.StdTabs(false);
		}

		internal int adu(ref TSReportImage mReportImage, CoreIntersection DoPrintColumnTitles_node)
		{
			mReportImage.AddRowString("Intersection");
			mReportImage.AddRowString("Int Delay, s/veh");
			mReportImage.AddCurRowFormat(TLineFormat.BoldTop);
			mReportImage.AddRowString("Movement");
			abo.FReportImage.laneConfigRow = abo.FReportImage.UsedRows();
			abo.FReportImage.AddRowString("Lane Configurations");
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
			mReportImage.AddCurRowFormat(TLineFormat.BoldTop);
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
			mReportImage.AddCurRowFormat(TLineFormat.BoldTop);
			mReportImage.AddRowString("Approach");
			mReportImage.AddRowString("HCM Ctrl Dly, s/v");
			mReportImage.AddRowString("HCM LOS");
			mReportImage.AddRowString(" ");
			mReportImage.SetSectionBottom();
			mReportImage.FinishFirstColumn();
			abo.DoReportSetupColumns(TReportType.rtHCM7th_TWSC, default(SetOf<TReportOptionsEnum>), DoPrintColumnTitles_node);
			return (int)mReportImage.mReportImageColNum;
		}

		internal string adv(DirectionEnum dir, SynApproach currentApproach, SynNetwork currentNetwork)
		{
			string storageLength = string.Empty;
			SIM_StorageType storageType = SIM_StorageType.NotDefined;
			SIM_LeftRightTypeEnum leftRightType = SIM_LeftRightTypeEnum.Left;
			storageLength = "-";
			storageType = currentApproach.StorageType(dir);
			if (storageType == SIM_StorageType.StorageTypeLeftTurnLanes || storageType == SIM_StorageType.StorageTypeRightTurnLanes)
			{
				if (storageType == SIM_StorageType.StorageTypeLeftTurnLanes)
				{
					leftRightType = SIM_LeftRightTypeEnum.Left;
				}
				else
				{
					leftRightType = SIM_LeftRightTypeEnum.Right;
				}
				if (GrapHelpUnitUnit.OverridableToInt(currentApproach.mFStorageLanes[(int)leftRightType]) < 1)
				{
					return storageLength;
				}
				if (abo.FReportWriterNet.mIsMetric)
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

		internal void adw(CoreIntersection node)
		{
			int approachIndex = 0;
			bool anyApproachReported = false;
			DoRunReport_WriteApproachData doRunReport_WriteApproachData = null;
			doRunReport_WriteApproachData = bs.zl ?? (bs.zl = new DoRunReport_WriteApproachData(bs.xm.abl));
			DoRunReport_WriteCrosswalkData doRunReport_WriteCrosswalkData = null;
			doRunReport_WriteCrosswalkData = bs.zm ?? (bs.zm = new DoRunReport_WriteCrosswalkData(bs.xm.abn));
			node.PerformHCM7th_TWSC_PedestrianAnalysis();
			abo.FReportImage.clear();
			anyApproachReported = false;
			approachIndex = 1;
			while (approachIndex <= 9)
			{
				if (node.mApproachs[approachIndex] != null && node.mApproachs[approachIndex].approachScenario.mApproachUnsigType == ApproachUnsigType.PerformHcmAnalysis)
				{
					abo.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
					abo.FPrintContext.SetTitle("HCM 7th Edition TWSC-Pedestrians");
					anyApproachReported = true;
					doRunReport_WriteApproachData(node.mApproachs[approachIndex], ref abo.FReportImage);
					doRunReport_WriteCrosswalkData(node.mApproachs[approachIndex], ref abo.FReportImage);
				}
				approachIndex++;
			}
			if (anyApproachReported)
			{
				abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
			}
		}
	}

	private sealed partial class bv
	{
		public int sclTime;

		public int sclLeft;

		public int sclWidth;

		public int yel;

		public bt ady;
	}
}
