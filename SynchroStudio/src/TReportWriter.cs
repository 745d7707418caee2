/*
 * Builds pieces of the HCM 2010 TWSC reports: the label column of the detail report, a
 * storage-length cell for one direction of an approach, and a pedestrian report with approach and
 * crosswalk data. The helper class works through this.bhn's report image, print context, report
 * info and network metric flag, so each call writes into that one shared image. big lays down
 * every label row and finishes the first column before column setup is called. bii clears the
 * image, fills it from each qualifying approach, and renders only when something was written.
 */
#pragma warning disable IDE0060, CS0219, CA1416, CS0162

#region Imports

using System;
using GrapHelpUnit;
using HCM2010_TWSC_MainUnit;
using SynchroStudio.Models.V12.Core;
using SynApproachsUnit;
using SynReportImgSUnit;
using SynSimDataSSUnit;
using SynapproachsunswigdataUnit;
using SynapproachsunswigdataSUnit;
using SynchroStudio.Lib.V12.Import;
using SynNetworkSUnit;
using SynUnsignalisedDataSUnit;
using SynSimVolumeSSUnit;
using SynSimDataUnit;
using SynchroStudio.Models.V12.Report;
using SynReportsUnit;
using SynSimVolumeSUnit;
using SynGeneralSUnit;
using SynPhaseTimingSUnit;
using SynCorridorSUnit;
using SynCycleSUnit;
using SynSimPhaseSSUnit;
using SynUnsignalisedDataSSUnit;
using SynSimDataSUnit;
using SynReportImgUnit;
using SynReportsSUnit;
using ReportHelpUnit;
using SynchroStudio.Lib.V12.Local;
using AdditionalClasses;
using Ispirer.WCharSystem;
using SynPedestrianUnit;
using SynGeneralUnit;
using SynEnumTypeUnit;
using SynLaneUnit;
using SynapproachsunsUnit;
using SynEnumSUnit;

#endregion

#nullable disable

namespace SynReportUnit
{
	#region ENUMS

	/// <summary>
	/// Report layouts the writer can produce; big passes rptHCM2010TWSCDetail when setting up the
	/// data columns beside its labels.
	/// </summary>
	public enum TReportType
	{
		rptCapacityAnalysisPlanning,
		rptCapacityAnalysisPlanningIntersection,
		rptSynchro,
		rptSynchroCornr_Phase_Timing,
		rptSynchroCornr_Phase_Timing_Int,
		rptMaxQueuingExtentIntersection,
		rptMaxQueuingExtentApproach,
		rptPlan,
		rptPlan_Phase_and_Timing,
		rptPlan_Phase_and_Timing_Int,
		rptRecapTable,
		rptRecapTableApproach,
		rptApproachSummary,
		rptMulti_Period_Time_Space,
		rptLaneGroups,
		rptAssumptions,
		rptPlaneFormatDistribution,
		rptMultiPeriodEstimates,
		rptArrivalTypes,
		rptSplitIntersection,
		rptSplitApproach,
		rptsimData,
		rptStopData,
		rptPedestrian,
		rptPedestrian2010HCM_Detail,
		rptPedestrianIntersection,
		rptFiltering,
		rptRecapTableScenario,
		rptHCM6thUnsignalized,
		rptBicycle,
		rptHCMLaneGroups,
		rptHCM6thLaneGroups,
		rptHCM6thSignal,
		rptHCM6thSignalApproach,
		rptAASHTO7thSignal,
		rptHCM7thUnsignalized,
		rptAASHTO1994Unsignalized,
		rptAASHTO1990Unsignalized,
		rptHCM2010TWSCDetail,
		rptHCM2010TWSCSumDetail,
		rptHCM6thTWSCDetail,
		rptHCM6thTWSCSumDetail,
		rptHCM6thAWSCDetail,
		rptHCM6thAWSCSumDetail,
		rptHCM7thAWSCDetail,
		rptHCM7thAWSCSumDetail,
		rptPedestrian2000HCMDetail,
		rptMitigationLevelofService,
		rptMitigationRecapTable,
		rptMitigationLaneGroups,
		rptMitigationLaneGroupsHCM,
		rptMitigationLaneGroupsHCM6th,
		rptMitigationLaneGroupsHCM6thMulti,
		rptMitigationArrivalTypes,
		rptHCM7thSignal,
		rptHCM7thSignalApproach,

		rptHCM7th_2022_TWSCDetail,
		rptHCM7th_2022_TWSCSumDetail,
		rptHCM7th_2022_AWSCDetail,
		rptHCM7th_2022_AWSCSumDetail
	}

	#endregion

	public partial class TReportWriter
		: IDisposable
	{
		#region CLASS FIELDS
		private sealed partial class lt
		{
			/// <summary>
			/// Appends the first-column row labels in fixed order, then sets up the data columns
			/// and returns the image's column number afterwards. Inserting, removing or reordering
			/// a label shifts every row below it, so the values written into later columns must
			/// follow the same order.
			/// </summary>
			internal int big(ref TSReportImage mReportImage, TCIntersection DoPrintColumnTitles_node)
			{
				mReportImage.AddRowString("Intersection");
				mReportImage.AddRowString("Int Delay, s/veh");
				mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
				mReportImage.AddRowString("Movement");
				// Takes the UsedRows count just before the Lane Configurations label is added, so
				// that row can be found again later.
				this.bhn.FReportImage.laneConfigRow = this.bhn.FReportImage.UsedRows();
				this.bhn.FReportImage.AddRowString("Lane Configurations");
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
				// A blank label row comes before each section break.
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
				mReportImage.AddRowString("HCM Control Delay, s/v");
				mReportImage.AddRowString("HCM LOS");
				mReportImage.AddRowString(" ");
				// The section bottom is set and the first column is finished before
				// DoReportSetupColumns runs, so the data columns start after a complete label
				// column.
				mReportImage.SetSectionBottom();
				mReportImage.FinishFirstColumn();
				// Passing default(SetOf<TReportOptionsEnum>) hands the setup an empty option set.
				this.bhn.DoReportSetupColumns(TReportType.rptHCM2010TWSCDetail, default(SetOf<TReportOptionsEnum>), DoPrintColumnTitles_node);
				return mReportImage.mReportImageColNum;
			}

			/// <summary>
			/// Returns the storage length shown for one direction of an approach, or "-" when the
			/// storage type is neither left nor right or when that side has no storage lanes.
			/// </summary>
			internal string bih(DirectionEnum dir, TSApproach currentApproach, TSNetwork currentNetwork)
			{
				string oRV = string.Empty;
				SIM_StorageType storageType = SIM_StorageType.STORAGE_NONE;
				SIM_LeftRightTypeEnum leftRightTypeEnum = SIM_LeftRightTypeEnum.SIM_LEFT;
				oRV = "-";
				storageType = currentApproach.StorageType(dir);
				if (storageType == SIM_StorageType.STORAGE_LEFT || storageType == SIM_StorageType.STORAGE_RIGHT)
				{
					// STORAGE_LEFT selects index SIM_LEFT and STORAGE_RIGHT selects SIM_RIGHT in
					// both the storage-lane and storage-length arrays.
					if (storageType == SIM_StorageType.STORAGE_LEFT)
					{
						leftRightTypeEnum = SIM_LeftRightTypeEnum.SIM_LEFT;
					}
					else
					{
						leftRightTypeEnum = SIM_LeftRightTypeEnum.SIM_RIGHT;
					}

					// A storage-lane count below one, such as 0, leaves the result at "-" even
					// though the storage type is left or right.
					if (GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(currentApproach.mFStorageLanes[(int)leftRightTypeEnum]) < 1)
					{
						return oRV;
					}

					// In metric mode the stored length is divided by 10 before formatting, so a
					// stored 1500 becomes "150"; otherwise the stored value is formatted as it is.
					if (this.bhn.FReportWriterNet.mIsMetric)
					{
						oRV = Convert.ToString(currentApproach.mStorageLength[(int)leftRightTypeEnum] / 10d);
					}
					else
					{
						oRV = Convert.ToString(currentApproach.mStorageLength[(int)leftRightTypeEnum]);
					}
				}

				return oRV;
			}

			/// <summary>
			/// Writes the pedestrian report for an intersection, using one approach-data writer and
			/// one crosswalk-data writer for each qualifying approach.
			/// </summary>
			internal void bii(TCIntersection node)
			{
				int ap = 0;
				bool bProintDataOut = false;
				DoRunReport_DoCreateReportHCM2010TWSC_WriteApproachData DoRunReport_DoCreateReportHCM2010TWSC_WriteApproachData13 = null;
				// The writer is read from a static field; when that field is null, it is first
				// filled from bjv.bmq, so later calls reuse the same delegate. The crosswalk
				// writer below follows the same pattern.
				DoRunReport_DoCreateReportHCM2010TWSC_WriteApproachData13 = TReportWriter.lv.bkm ?? (TReportWriter.lv.bkm = TReportWriter.lv.bjv.bmq);
				DoRunReport_DoCreateReportHCM2010TWSC_WriteCrosswalkData DoRunReport_DoCreateReportHCM2010TWSC_WriteCrosswalkData14 = null;
				DoRunReport_DoCreateReportHCM2010TWSC_WriteCrosswalkData14 = TReportWriter.lv.bkn ?? (TReportWriter.lv.bkn = TReportWriter.lv.bjv.bms);
				// The pedestrian analysis runs before the image is cleared and filled.
				node.PerformHCM2010_TWSC_PedestrianAnalysis();
				this.bhn.FReportImage.clear();
				bProintDataOut = false;
				// Approach slots 1 through 9 are checked; null slots and approaches whose
				// unsignalised type is not UNSIGT_TWSC are skipped.
				for (ap = 1; ap <= 9; ap++)
				{
					if (node.mApproachs[ap] != null && node.mApproachs[ap].approachScenario.mApproachUnsigType == ApproachUnsignalIsedTypeEnum.UNSIGT_TWSC)
					{
						// Both titles are set again for every qualifying approach, always to the
						// same values.
						this.bhn.FPrintContext.SetTitle2(this.oCNode.GetIntNameEx(true));
						this.bhn.FPrintContext.SetTitle("HCM 2010 TWSC-Pedestrians");
						bProintDataOut = true;
						// Approach data is written before that approach's crosswalk data, and both
						// are appended to the same report image.
						DoRunReport_DoCreateReportHCM2010TWSC_WriteApproachData13(node.mApproachs[ap], ref this.bhn.FReportImage);
						DoRunReport_DoCreateReportHCM2010TWSC_WriteCrosswalkData14(node.mApproachs[ap], ref this.bhn.FReportImage);
					}
				}

				// With no qualifying approach nothing is rendered, and the image is left cleared.
				if (bProintDataOut)
				{
					this.bhn.FReportImage.Render(this.bhn.FPrintContext, this.bhn.FReportInfo);
				}
			}
		}
		#endregion
	}
}
