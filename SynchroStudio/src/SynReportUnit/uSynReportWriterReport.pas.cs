/*
 * Turns intersection analysis results into text cells of a TSReportImage for the report writer.
 * Small getters for channelization, flow rate, grade, heavy vehicles and peak hour factor return
 * "-" when the lane group is null or the direction does not apply, and a string value otherwise.
 * The two-way-stop section writers follow one layout order: a title column, then SetSectionBottom
 * and FinishFirstColumn, then blank parameter columns and value columns started from the section
 * top, and finally ToSectionBottomRow and StartNewSection. The HCM 7th movement writer passes two
 * ref flags through every call. One keeps approach-level rows under the first movement only, and
 * the other records whether any "~", "*" or "$" marker was written.
 */
using System;
using AdditionalClasses;
using ApplicationGlobal;
using CommonExceptionsUnit;
using Database.Models.FacilityIntegration;
using Database.Models.ReportExportResult;
using Database.Models.SynchroAnalysis;
using GrapHelpUnit;
using HCM2kArterialChartsUnit;
using HCM2kReportUnit;
using HCM2kShortSegmentUnit;
using HCM6thAWSCNodeEdit;
using HCM6thFreewayManualUnit;
using HCM6thSignalPhaseObjectUnit;
using HCM7thAWSCNodeEdit;
using HCM7thManualUnit;
using Ispirer.AdditionalClasses;
using log4net;
using MetricsHelpUnit;
using PerfHelpUnit;
using SafetyPerformanceEdit;
using SafetyPerformanceObjectUnit;
using SaveGrid;
using SelfHealingSyncSummaryEdit;
using SynApproachsUnit;
using SynchroModule;
using SynchroStudio.Models.V12.Core;
using SynCmnDataUnit;
using SynConnectionUnit;
using SynCycleUnit;
using Synchro_Main;
using SynchroATMSInteractionHelpUnit;
using SynchroATMSInteractionUnit;
using SynchroBarrierConditionsObjectUnit;
using SynchroCoordinationPlanObjectUnit;
using SynchroCoordinationReportsUnit;
using SynchroLibrary2kDefaults;
using SynchroLibrary2kObjectUnit;
using SynchroPhaseRingObjectUnit;
using SynchroPhaseStructureObjectUnit;
using SynchroPhasingAnalysisObjectUnit;
using SynchroPMBObjectManager;
using SynchroRouteObjectUnit;
using SynchroRoundaboutGLRsUnit;
using SynchroRSUObjectUnit;
using SynchroTrafficDataFileObjectUnit;
using SynchroTrafficFileObjectUnit;
using SynchroTrafficFileReadWriteUnit;
using SynchroTrafficFileUnit;
using SynchroTASignalTimingObjectUnit;
using SynchroTimingPlanObjectUnit;
using SynchroTimingPlanUnit;
using SynchroVehicleDesignGroupObjectUnit;
using SynCmnObjUnit;
using SynCorridoorEditNewUnit;
using SynCycleObjectUnit;
using SynGeneralFuncsUnit;
using SynGlobalUnit;
using SynIntersectionObjectUnit;
using SynIntersectionUnit;
using SynLibDefExportUnit;
using SynLibraryExportUnit;
using SynMD5Unit;
using SynNetworkObjectUnit;
using SynNetworkUnit;
using SynNodeManualUnit;
using SynNodeObjectUnit;
using SynNodeUnit;
using SynPhaseObjectUnit;
using SynPhaseUnit;
using SynReportImgSUnit;
using SynReportImgUnit;
using SynSUMOUnit;
using SynTAGlobal2Unit;
using SynTAGlobalUnit;
using SynTAIntersectionUnit;
using SynTAModulesUnit;
using SynTANetworkUnit;
using SynTAPhaseUnit;
using SynTAReportsUnit;
using SynTAScenarioUnit;
using SynTASignalTimingUnit;
using SynTASystemReportsUnit;
using SynTATimingPlanUnit;
using SynTIAIntegrationDM;
using SynTrfMngUnit;
using SynSystemEvaluationUnit;
using SynTrfStreamUnit;
using SynTrafficFileStatisticsObjectUnit;
using SynTransitObjectUnit;
using SynTransitVehiclesManageUnit;
using SynUnsignalObjectUnit;
using SynUnsignalUnit;
using SynUnsignal6thUnit;
using SynUTDFIntegrationObjectUnit;
using SynUTDFIntegrationUnit;
using SynVehPaceEntry;
using SynWarrantsManagerUnit;
using SynWarrantsUnit;
using SynControlCalculationsUnit;
using Syrolio.Synchro.Interface.IntersectionImportTool.TransferObjects.V1;
using Syrolio.ExcelAddin.Sync;
using Syrolio.SAPRefAddin;
using Syrolio.SynchroStudio.CoreApp.Extensions.ATMSIntClasses; 


namespace SynReportUnit {
   public partial class TReportWriter : System.IDisposable
   {

	    /// <summary>
	    /// Gets right channelization
	    /// </summary>
	    /// <param name="DoGetRightChannelization_node">
	    /// Node
	    /// </param>
	    /// <param name="currentApproach">
	    /// Current approach
	    /// </param>
	    /// <param name="DoGetRightChannelization_lngrp">
	    /// Lane group
	    /// </param>
	    /// <param name="DoGetRightChannelization_d">
	    /// Index
	    /// </param>
	    /// <param name="dir">
	    /// Represents the four cardinal compass directions
	    /// </param>
	    /// <returns>Right channelization</returns>
	    private string DoGetRightChannelization(TCIntersection DoGetRightChannelization_node, TCApproach currentApproach, TSLaneGroup DoGetRightChannelization_lngrp, int DoGetRightChannelization_d, DirectionEnum dir)
	    {
	        // The result starts as "-". That placeholder is returned when the lane group is null,
	        // when the direction is not the approach's rightmost one, or when the channel type
	        // code is not one of the mapped codes.
	        string result = string.Empty;
	        result = "-";
	        TCNode currentNode = DoGetRightChannelization_node;
			// The && short-circuits, so the approach table is indexed only when a lane group
			// exists. d must be a valid index into mApproachs or the lookup throws. Only the
			// direction equal to that approach's rightmost direction gets a value.
			if (DoGetRightChannelization_lngrp != null && (currentNode.mApproachs[DoGetRightChannelization_d].FindRightestDirection() == dir))
	        {
	            // Unsignalized circle-controller nodes bypass the code table: a currentApproach
	            // channel type above RT_CHANNELIZED_FREE prints "Free". This test reads
	            // currentApproach, while the table below reads the approach at index d.
	            if (currentNode is TCUnsig && (currentNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE) && currentApproach.mRightChannelType > Convert.ToByte(GrapHelpUnit.GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
	            {
	                result = "Free";
	            }
	            else
	            {
	                // Codes 0 to 4 map in order to None, Yield, Free, Stop and Signal. For
	                // example, code 3 gives "Stop". A code of 5, or any other value, leaves the
	                // "-" placeholder.
	                int rightChannelType = currentNode.mApproachs[DoGetRightChannelization_d].mRightChannelType;
	                if (rightChannelType == 0)
	                {
	                    result = "None";
	                }
	                else if (rightChannelType == 1)
	                {
	                    result = "Yield";
	                }
	                else if (rightChannelType == 2)
	                {
	                    result = "Free";
	                }
	                else if (rightChannelType == 3)
	                {
	                    result = "Stop";
	                }
	                else if (rightChannelType == 4)
	                {
	                    result = "Signal";
	                }
	            }
	        }

	        return result;
	    }

	    /// <summary>
	    /// Gets lane group flow rate
	    /// </summary>
	    /// <param name="currentLaneGroup">
	    /// Lane Group
	    /// </param>
	    /// <returns>Lane group flow rate</returns>
	    private string DoGetFlowRate(TSLaneGroup currentLaneGroup)
	    {
	        // Defaults to "-" so a null lane group still yields a printable cell.
	        string result = string.Empty;
	        result = "-";
		    if (currentLaneGroup != null)
		    {
		        // The future-adjusted rate comes from the integration module and is rounded to a
		        // whole number with halves away from zero, so 412.5 becomes "413".
		        // Convert.ToString formats with the current culture.
		        result = Convert.ToString(Math.Round(Convert.ToDouble(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(currentLaneGroup)), MidpointRounding.AwayFromZero));
		    }

		    return result;
		}

	    /// <summary>
	    /// Gets grade
	    /// </summary>
	    /// <param name="dir">
	    /// Represents the four cardinal compass directions
	    /// </param>
	    /// <param name="currentApproach">
	    /// Current approach
	    /// </param>
	    /// <returns>Grade</returns>
	    private string DoGetGrade(DirectionEnum dir, TCApproach currentApproach)
	    {
	        string result = string.Empty;
	        result = "-";
	        // The grade is printed only for the approach's prime direction, and every other
	        // direction gets "-". currentApproach is dereferenced with no null check, so it must
	        // not be null.
	        if (dir == currentApproach.FindPrimeDirection())
	        {
	            result = Convert.ToString(currentApproach.mGrade);
	        }

	        return result;
	    }

	    /// <summary>
	    /// Gets lane group heavy vehicle
	    /// </summary>
	    /// <param name="currentLaneGroup">
	    /// Lane Group
	    /// </param>
	    /// <returns>Lane group heavy vehicle</returns>
	    private string DoGetHeavyVehicles(TSLaneGroup currentLaneGroup)
	    {
	        string result = string.Empty;
	        result = "-";
	        // A null lane group yields "-" instead of throwing. Otherwise the scenario's
	        // heavy-vehicle value is printed with default ToString, so no fixed decimal count
	        // applies.
	        if (currentLaneGroup != null)
	        {
	            result = Convert.ToString(currentLaneGroup.laneGroupScenario.mHeavyVehicles);
	        }

	        return result;
	    }

	    /// <summary>
	    /// Gets lane group peak hour factor
	    /// </summary>
	    /// <param name="currentLaneGroup">
	    /// Lane Group
	    /// </param>
	    /// <returns>Lane group peak hour factor</returns>
	    private string DoGetPeakHourFactor(TSLaneGroup currentLaneGroup)
	    {
	        string result = string.Empty;
	        result = "-";
	        // Same null guard as the heavy-vehicle getter. The peak hour factor is likewise
	        // printed unformatted.
	        if (currentLaneGroup != null)
	        {
	            result = Convert.ToString(currentLaneGroup.laneGroupScenario.mPeakHourFactor);
	        }

	        return result;
	    }

	    /// <summary>
	    /// Writes the pedestrian approach section
	    /// </summary>
	    /// <param name="aAppr">
	    /// Approach
	    /// </param>
	    /// <param name="mReportImage">
	    /// Report image
	    /// </param>
	    private void DoWriteHCM6thTWSCApproach(TCApproach aAppr, ref TSReportImage mReportImage){
	      // The local delegate maps approach IDs 1 to 9 to compass labels, with 5 unmapped. For
	      // example, 4 gives "EB" and 6 gives "WB". An ID of 5, or any value outside 1 to 9, gives
	      // an empty string.
	      DoRunReport_GetApproachTitle GetApproachTitle_Local = null;
	        GetApproachTitle_Local = new DoRunReport_GetApproachTitle((int aApprIndex) =>
	        {
	            string result = string.Empty;
	            switch (aApprIndex)
	            {
	                case 1:
	                    result = "NE";
	                    break;
	                case 2:
	                    result = "NB";
	                    break;
	                case 3:
	                    result = "NW";
	                    break;
	                case 4:
	                    result = "EB";
	                    break;
	                case 6:
	                    result = "WB";
	                    break;
	                case 7:
	                    result = "SE";
	                    break;
	                case 8:
	                    result = "SB";
	                    break;
	                case 9:
	                    result = "SW";
	                    break;
	                default:
	                    result = string.Empty;
	                    break;
	            }

	            return result;
	        });

	        // # Define Row Titles #
	        mReportImage.AddRowString("Approach");
	        // There are five title rows. The first one, "Approach", is a heading row, which is why
	        // each data column below skips one row before writing.
	        mReportImage.AddRowString("Approach Direction ");
	        mReportImage.AddRowString("Median Present? ");
	        mReportImage.AddRowString("Approach Delay(s)");
	        mReportImage.AddRowString("Level of Service");

	        // Records where the title column ends and then closes it. Each later column returns to
	        // the section top with ToSectionTopRow rather than continuing from here.
	        mReportImage.SetSectionBottom();
	        mReportImage.FinishFirstColumn();

	        try
	        {
	            // ## Parameter Rows ##
	            mReportImage.StartColumn();
	            mReportImage.ToSectionTopRow();
	            // Skipping the heading row lets the four blank parameter cells line up with the
	            // four titles beneath it.
	            mReportImage.SkipRows(1);

	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);

	            // ## Value Rows ##
	            mReportImage.StartColumn();
	            mReportImage.ToSectionTopRow();
	            mReportImage.SkipRows(1);

	            // Value cells follow the title order: direction label, median Yes/No, delay, LOS.
	            // An mApproachId outside the mapped IDs writes an empty direction cell.
	            mReportImage.AddRowString(GetApproachTitle_Local(aAppr.mApproachId));
	            if (aAppr.GetHCM6thTWSCMedianPresent())
	            {
	                mReportImage.AddRowString("Yes");
	            }
	            else
	            {
	                mReportImage.AddRowString("No");
	            }

	            // The delay is written with one decimal, so 12.34 becomes "12.3". The LOS string
	            // from the scenario is written as stored.
	            mReportImage.AddRowString(string.Format("{0:0.0}", aAppr.approachScenario.dHCM6thTWSCPedApproachDelay));
	            mReportImage.AddRowString(aAppr.approachScenario.strHCM6thTWSCPedApproachLOS);
	        }
	        catch(Exception e)
	        {
	            // Any exception while writing the columns goes to PrepareAndRaiseException, tagged
	            // "HCM6thTWSC_WriteApproach" at critical level. The closing steps below run only
	            // if that call returns.
	            CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "HCM6thTWSC_WriteApproach", TExceptionLevel.elCritical, "Main");
	        }

	        // Returns to the recorded section bottom before opening the next section. The
	        // new-section format is then attached to the current row.
	        mReportImage.ToSectionBottomRow();
	        mReportImage.StartNewSection();
	        mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
	    }

	    /// <summary>
	    /// Writes crosswalks
	    /// </summary>
	    /// <param name="aAppr">
	    /// Approach
	    /// </param>
	    /// <param name="mReportImage">
	    /// Report image
	    /// </param>
	    private void DoWriteHCM6thTWSCCrosswalks(TCApproach aAppr, ref TSReportImage mReportImage)
	    {
	        // There are fourteen title rows, including two blank spacers. One separates the
	        // crossing inputs from the computed results, and the other ends the block.
	        mReportImage.AddRowString("Crosswalk");
	        mReportImage.AddRowString("Length (ft)");
	        mReportImage.AddRowString("Lanes Crossed");
	        mReportImage.AddRowString("Veh Vol Crossed");
	        mReportImage.AddRowString("Ped Vol Crossed");
	        mReportImage.AddRowString("Yield Rate(%)");
	        mReportImage.AddRowString("Ped Platooning");
	        mReportImage.AddRowString(string.Empty);
	        mReportImage.AddRowString("Critical Headway (s)");
	        mReportImage.AddRowString("Prob of Delayed X-ing");
	        mReportImage.AddRowString("Prob of Blocked Lane");
	        mReportImage.AddRowString("Delay for adq Gap");
	        mReportImage.AddRowString("Avg Ped Delay (s)");
	        mReportImage.AddRowString(string.Empty);

	        mReportImage.SetSectionBottom();
	        mReportImage.FinishFirstColumn();

	        try
	        {
	            // ## Parameter Rows ##
	            mReportImage.StartColumn();
	            // The parameter column holds thirteen blank cells starting at the section top, one
	            // fewer than the title rows.
	            mReportImage.ToSectionTopRow();
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(string.Empty);

	            // The main-crosswalk value column starts at the section top with a blank under the
	            // "Crosswalk" heading. It then follows the title order, fourteen rows in all.
	            mReportImage.ToSectionTopRow();
	            mReportImage.StartColumn();
	            mReportImage.AddRowString(string.Empty);
	            mReportImage.AddRowString(aAppr.GetHCM6thTWSCMainCrossWalkLength(false).ToString());
	            mReportImage.AddRowString(aAppr.GetHCM6thTWSCMainCrosswalkThroughLanesCrossed().ToString());
	            mReportImage.AddRowString(aAppr.GetHCM6thTWSCMainCrosswalkVehicularVolumeCrossed().ToString());
	            mReportImage.AddRowString(aAppr.GetHCM6thTWSCMainPedestrianVolume().ToString());
	            mReportImage.AddRowString(aAppr.GetHCM6thTWSCMainYieldRate().ToString());
	            // Platooning is a boolean, written as "Yes" or "No" on the "Ped Platooning" row.
	            if (aAppr.GetHCM6thTWSCMainPedestrianPlatooning())
	            {
	                mReportImage.AddRowString("Yes");
	            }
	            else
	            {
	                mReportImage.AddRowString("No");
	            }

	            // This blank lines up with the blank spacer title that precedes "Critical Headway
	            // (s)".
	            mReportImage.AddRowString(string.Empty);
	            // The five computed results use two decimals, so 6.4 becomes "6.40".
	            mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCMainCritialHeadway));
	            mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCMainProbDelayedCrossing));
	            mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCMainProbBlockedLane));
	            mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCMainDelayForAdqGap));
	            mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCMainAvgPedDelay));
	            mReportImage.AddRowString(string.Empty);
	        }
	        catch(Exception e)
	        {
	            CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "HCM6thTWSC_WriteCrosswalks", TExceptionLevel.elCritical, "Main");
	        }

	        // A second pair of parameter and value columns is added only when a median is present.
	        // It is filled from the Additional getters and scenario fields. Without a median, the
	        // section has just the main crosswalk columns.
	        if (aAppr.GetHCM6thTWSCMedianPresent())
	        {
	            try
	            {
	                // ## Parameter Rows ##
	                mReportImage.StartColumn();
	                mReportImage.ToSectionTopRow();

	                // This parameter column holds twelve blank cells, one fewer than the first
	                // parameter column.
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Empty);

	                // Same fourteen-row value layout as the main column: a blank heading cell,
	                // five inputs, the Yes/No platooning cell, a spacer, five two-decimal results
	                // and a closing blank.
	                mReportImage.ToSectionTopRow();
	                mReportImage.StartColumn();
	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(aAppr.GetHCM6thTWSCAdditionalCrossWalkLength(false).ToString());
	                mReportImage.AddRowString(aAppr.GetHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed().ToString());
	                mReportImage.AddRowString(aAppr.GetHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed().ToString());
	                mReportImage.AddRowString(aAppr.GetHCM6thTWSCAdditionalPedestrianVolume().ToString());
	                mReportImage.AddRowString(aAppr.GetHCM6thTWSCAdditionalYieldRate().ToString());
	                if (aAppr.GetHCM6thTWSCAdditionalPedestrianPlatooning())
	                {
	                    mReportImage.AddRowString("Yes");
	                }
	                else
	                {
	                    mReportImage.AddRowString("No");
	                }

	                mReportImage.AddRowString(string.Empty);
	                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCAdditionalCritialHeadway));
	                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCAdditionalProbDelayedCrossing));
	                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCAdditionalProbBlockedLane));
	                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCAdditionalDelayForAdqGap));
	                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM6thTWSCAdditionalAvgPedDelay));
	                mReportImage.AddRowString(string.Empty);
	            }
	            catch(Exception e)
	            {
	                // Errors here use the same tag as the main-crosswalk columns, so the tag alone
	                // does not show which column failed.
	                CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "HCM6thTWSC_WriteCrosswalks", TExceptionLevel.elCritical, "Main");
	            }
	        }

	        // Same closing sequence as the approach section: back to the section bottom, a new
	        // section, and the new-section format on the current row.
	        mReportImage.ToSectionBottomRow();
	        mReportImage.StartNewSection();
	        mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
	    }

		/// <summary>
		/// Gets the current approach
		/// </summary>
		/// <param name="DoHCM6thGetCurrentApproach_hcmInPtrTWSC">
		/// Input structure of the two-way stop analysis
		/// </param>
		/// <param name="appID">
		/// Approach ID
		/// </param>
		/// <returns>Matching approach information</returns>
		private HCM6thApproachInformationT DoHCM6thGetCurrentApproach(ref HCM6thInStructPtrTWSC DoHCM6thGetCurrentApproach_hcmInPtrTWSC, int appID){
	      
	        // The default struct is returned when the input is null, when appID is outside 1 to 9,
	        // or when none of the four records carries the matching label.
	        HCM6thApproachInformationT result = default(HCM6thApproachInformationT);
	        int approachID = 0;
	        string currentTag = string.Empty;
	        approachID = 1;
	        // The loop walks IDs 1 to 9 but does work only on the iteration where approachID
	        // equals appID. The net effect is a single lookup of the label at index appID − 1 in
	        // APPROACH_WORLD_POINT_LABELS.
	        while (approachID <= 9)
	        {
	            currentTag = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachID - 1];

	            // The null test comes before any .Value access. The input is passed by ref but
	            // never assigned here.
	            if (DoHCM6thGetCurrentApproach_hcmInPtrTWSC != null && appID == approachID)
	            {
	                // The four records are tried in fixed order: major 1, major 2, minor 1, minor
	                // 2. Each record name is converted from its sbyte array and compared with the
	                // label. The first match is returned, so a later record carrying the same name
	                // is never reached. For example, appID 4 compares each name against the label
	                // at index 3.
	                if(DelphiFunctions.SbyteArrayToString(DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName) == currentTag)
	                {
	                    result = DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1;
	                    return result;
	                }
	                else if (DelphiFunctions.SbyteArrayToString(DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName) == currentTag)
	                {
	                    result = DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2;
	                    return result;
	                }
	                else if (DelphiFunctions.SbyteArrayToString(DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName) == currentTag)
	                {
	                    result = DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1;
	                    return result;
	                }
	                else if (DelphiFunctions.SbyteArrayToString(DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName) == currentTag)
	                {
	                    result = DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2;
	                    return result;
	                }
	            }

	            approachID += 1;
	        }

	        return result;
	    }

		/// <summary>	  
		/// Convert a decimal into a formatted number up to decimal places desired. 
		/// </summary>
		/// <param name="Value">double  - number to round</param>
		/// <param name="Decimals">integer  - Number of digits to keep</param>
		/// <returns>double  - Value of the rounded number</returns>
		private double DoGetDecimalValue(ref double Value, int Decimals){
	        double result = 0d;
	        int i = 0;
	        double Factor = 0.0;
	        // The factor starts at 1. A negative Decimals falls to the default branch, where the
	        // loop never runs, so it keeps factor 1 and rounds to a whole number.
	        Factor = 1;
	        switch (Decimals)
	        {
	            case 0:
	                {
	                    Factor = 1;
	                    break;
	                }

	            case 1:
	                {
	                    Factor = 10;
	                    break;
	                }

	            default:
	                {
	                    // For two or more decimals, the loop multiplies by ten Decimals times, so
	                    // 3 decimals gives a factor of 1000.
	                    i = 1;
	                    while (i <= Decimals)
	                    {
	                        Factor = Factor * 10;
	                        i += 1;
	                    }

	                    break;
	                }
	        }

	        // Adding 0.5 and casting to int truncates toward zero, which rounds halves up for
	        // non-negative values. Trace: 3.14159 with 2 decimals gives 314.159 + 0.5 = 314.659,
	        // cast to 314, divided by 100 gives 3.14. For a negative value the cast still moves
	        // toward zero: −2.7 with 0 decimals gives −2.2, cast to −2. Value is passed by ref but
	        // left unchanged.
	        result = (int)((Value * Factor) + 0.5) / Factor;
	        return result;
	    }

		/// <summary>
		/// Writes current approach data to report
		/// </summary>
		/// <param name="currentApproach">
		/// Current approach
		/// </param>
		/// <param name="mReportImage">
		/// Report image
		/// </param>
		/// <param name="laneDirStr">
		/// Lane direction as a string
		/// </param>
		/// <param name="appDirStr">
		/// Appproach direction as a string
		/// </param>
		/// <param name="approachName">
		/// Approach name
		/// </param>
		/// <param name="hasAnyMovementOccured">
		/// Have any movements occurred (true or false)
		/// </param>
		/// <param name="DoWriteCurrentApproachDataToReport_bAnyNotesApplicable">
		/// Are there any notations (true or false)
		/// </param>
		private void DoWriteCurrentApproachDataToReport(HCM7thApproachInformationT currentApproach, ref TSReportImage mReportImage, string laneDirStr, string appDirStr, string approachName, ref bool hasAnyMovementOccured, ref bool DoWriteCurrentApproachDataToReport_bAnyNotesApplicable){
	      
	        // The movement writer is invoked through a local delegate of type
	        // DoRunReport_DoWriteCurrentHCM7thMovementDataToReport. Both ref flags pass straight
	        // through, so its updates reach this method's caller.
	        DoRunReport_DoWriteCurrentHCM7thMovementDataToReport WriteCurrentMovementDataToReport_Local = DoWriteCurrentMovementDataToReport;
	        // Only "U", "L", "T" and "R" are handled, compared case-sensitively. Any other string
	        // writes no rows and leaves both flags untouched.
	        if (laneDirStr == "U")
	        {
	            WriteCurrentMovementDataToReport_Local(currentApproach.movementU, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
	        }
	        else if (laneDirStr == "L")
	        {
	            WriteCurrentMovementDataToReport_Local(currentApproach.movementLeft, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
	        }
	        else if (laneDirStr == "T")
	        {
	            WriteCurrentMovementDataToReport_Local(currentApproach.movementThru, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
	        }
	        else if (laneDirStr == "R")
	        {
	            WriteCurrentMovementDataToReport_Local(currentApproach.movementRight, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
	        }
	    }

		/// <summary>
		/// Writes current movement data to report
		/// </summary>
		/// <param name="currentMovement">
		/// Current movement
		/// </param>
		/// <param name="DoWriteCurrentMovementDataToReport_mReportImage">
		/// Report image
		/// </param>
		/// <param name="DoWriteCurrentMovementDataToReport_hasAnyMovementOccured">
		/// Have any movements occurred (true or false)
		/// </param>
		/// <param name="DoWriteCurrentMovementDataToReport_approachName">
		/// Approach name
		/// </param>
		/// <param name="DoWriteCurrentMovementDataToReport_appDirStr">
		/// Approach direction as a string
		/// </param>
		/// <param name="DoWriteCurrentMovementDataToReport_currentApproach">
		/// Current Approach
		/// </param>
		/// <param name="DoWriteCurrentMovementDataToReport_bAnyNotesApplicable">
		/// Are there any notations (true or false)
		/// </param>
		private void DoWriteCurrentMovementDataToReport(HCM7thMovementInformationT currentMovement, ref TSReportImage DoWriteCurrentMovementDataToReport_mReportImage, ref bool DoWriteCurrentMovementDataToReport_hasAnyMovementOccured, string DoWriteCurrentMovementDataToReport_approachName, string DoWriteCurrentMovementDataToReport_appDirStr, HCM7thApproachInformationT DoWriteCurrentMovementDataToReport_currentApproach, ref bool DoWriteCurrentMovementDataToReport_bAnyNotesApplicable){
	        // Capacity and delay cells are formatted through these local delegates. They forward
	        // to DoGetCapacity and DoGetApproachControlDelay and share the notes flag by ref.
	        // Every call appends 21 rows whichever branches run, so movement columns stay
	        // row-aligned.
	        DoRunReport_GetCapacity GetCapacity_Local = DoGetCapacity;

	        DoRunReport_GetApproachControlDelay GetApproachControlDelay_Local = DoGetApproachControlDelay;

	        //# Write downstream label #
	        if (!DoWriteCurrentMovementDataToReport_hasAnyMovementOccured)
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_approachName);
	        }
	        else
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
	        }

	        // A negative conflicting flow prints "-". Zero or more is rounded to a whole number
	        // with halves away from zero, so 87.5 becomes "88". The stage 1 and stage 2 values
	        // below follow the same rule.
	        if (currentMovement._conflictingFlowRate < 0)
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
	        }
	        else
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate, MidpointRounding.AwayFromZero)));
	        }

	        if (currentMovement._conflictingFlowRate_stage1 < 0)
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
	        }
	        else
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate_stage1, MidpointRounding.AwayFromZero)));
	        }

	        if (currentMovement._conflictingFlowRate_stage2 < 0)
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
	        }
	        else
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(currentMovement._conflictingFlowRate_stage2, MidpointRounding.AwayFromZero)));
	        }

	        // Headways test <= 0 rather than < 0, so zero also prints "-". Positive values print
	        // unrounded through Convert.ToString, so 6.42 stays "6.42". The same applies to both
	        // stage values and the follow-up headway.
	        if (currentMovement._criticalHeadway <= 0)
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
	        }
	        else
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway));
	        }

	        if (currentMovement._criticalHeadway_stage1 <= 0)
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
	        }
	        else
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway_stage1));
	        }

	        if (currentMovement._criticalHeadway_stage2 <= 0)
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
	        }
	        else
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._criticalHeadway_stage2));
	        }

	        if (currentMovement._followUpHeadway <= 0)
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
	        }
	        else
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(currentMovement._followUpHeadway));
	        }

	        // The potential capacity and its stage 1 and stage 2 values are all compared with the
	        // same movement flow rate. Each can therefore gain the "~" or "*" marker on its own.
	        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(GetCapacity_Local(currentMovement._potentialCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
	        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(GetCapacity_Local(currentMovement._potentialCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
	        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(GetCapacity_Local(currentMovement._potentialCapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
	        // The proportion blocked has three cases: negative prints "-", exactly zero gives an
	        // empty cell, and anything else is rounded to a whole number, so 2.5 becomes "3".
	        if (currentMovement.proportionTimeBlockedByPlatoon < 0)
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString("-");
	        }
	        else if (currentMovement.proportionTimeBlockedByPlatoon == 0)
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
	        }
	        else
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(currentMovement.proportionTimeBlockedByPlatoon), MidpointRounding.AwayFromZero)));
	        }

	        // The four movement capacities (single-stage, two-stage, stage 1 and stage 2) use the
	        // same capacity formatting and the same flow rate.
	        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(GetCapacity_Local(currentMovement._movementCapacity, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
	        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(GetCapacity_Local(currentMovement._movementCapacity_TwoStage, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
	        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(GetCapacity_Local(currentMovement._movementCapacity_stage1, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
	        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(GetCapacity_Local(currentMovement._movementcapacity_stage2, currentMovement._flowRate, currentMovement.isAllConflictingVolumeInPlatoon, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));
	        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);

	        // Approach-level rows (direction, control delay, LOS) are written only under the first
	        // movement. Later movements write three blanks in their place so every column keeps
	        // the same row count.
	        if (DoWriteCurrentMovementDataToReport_hasAnyMovementOccured)
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
	        }
	        else
	        {
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_appDirStr);
	            DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(GetApproachControlDelay_Local(DoWriteCurrentMovementDataToReport_currentApproach.controlDelay_approach, ref DoWriteCurrentMovementDataToReport_bAnyNotesApplicable));

	            // A signControl of 0 leaves the LOS cell blank, even though the delay row above it
	            // was written.
	            if (DoWriteCurrentMovementDataToReport_currentApproach.signControl == 0)
	            {
	                DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
	            }
	            else
	            {
	                DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(DoWriteCurrentMovementDataToReport_currentApproach.levelOfService_approach.ToString());
	            }

	            // Setting the flag makes later calls skip the name and approach rows. The caller
	            // has to clear it before the next approach, or that approach gets neither.
	            DoWriteCurrentMovementDataToReport_hasAnyMovementOccured = true;
	        }

	        DoWriteCurrentMovementDataToReport_mReportImage.AddRowString(string.Empty);
	    }

		/// <summary>
		/// Gets capacity
		/// </summary>
		/// <param name="inputCapacity">
		/// Input capacity
		/// </param>
		/// <param name="inputFlowRate">
		/// Flow rate
		/// </param>
		/// <param name="isAllConflictingVolumeInPlatoon">
		/// Is in platoon (true or false)
		/// </param>
		/// <param name="GetCapacity_bAnyNotesApplicable">
		/// Are there any notations (true or false)
		/// </param>
		/// <returns>Capacity</returns>
		    private string DoGetCapacity(double inputCapacity, double inputFlowRate, bool isAllConflictingVolumeInPlatoon, ref bool GetCapacity_bAnyNotesApplicable){
	        string result = string.Empty;
	        // The sentinels are exact comparisons. −2 gives "~" and sets the notes flag, and −1
	        // gives "-". Both return early, so the platoon "*" is never added to them.
	        if (inputCapacity == -2)
	        {
	            GetCapacity_bAnyNotesApplicable = true;
	            result = "~";
	            return result;
	        }
	        else if (inputCapacity == -1)
	        {
	            result = "-";
	            return result;
	        }
	        else if (inputCapacity == 0)
	        {
	            result = "0";
	        }
	        else if (inputCapacity < inputFlowRate)
	        {
	            // A capacity below the flow rate gets a "~ " prefix and sets the notes flag. For
	            // example, capacity 523.5 with flow 600 prints "~ 524".
	            result = "~ " + Convert.ToString(Math.Round(inputCapacity, 0, MidpointRounding.AwayFromZero));
	            GetCapacity_bAnyNotesApplicable = true;
	        }
	        else
	        {
	            result = Convert.ToString(Math.Round(inputCapacity, 0, MidpointRounding.AwayFromZero));
	        }

	        // When all conflicting volume is in a platoon, a "*" is put in front and the notes
	        // flag is set. The example above becomes "*~ 524", and a zero capacity becomes "*0".
	        if (isAllConflictingVolumeInPlatoon && result != string.Empty)
	        {
	            result = "*" + result;
	            GetCapacity_bAnyNotesApplicable = true;
	        }

	        return result;
	    }

		/// <summary>
		/// Gets approach delay 
		/// </summary>
		/// <param name="currentApproachControlDelay">
		/// Current approach control delay
		/// </param>
		/// <param name="GetApproachControlDelay_bAnyNotesApplicable">
		/// Are there any notations (true or false)
		/// </param>
		/// <returns>Approach delay</returns>
		    private string DoGetApproachControlDelay(double currentApproachControlDelay, ref bool GetApproachControlDelay_bAnyNotesApplicable)
	    {
	        string result = string.Empty;
	        // −2 returns "~" with the notes flag set, and −1 returns an empty cell. Both skip the
	        // numeric part entirely.
	        if (currentApproachControlDelay == -2)
	        {
	            result = "~";
	            GetApproachControlDelay_bAnyNotesApplicable = true;
	            return result;
	        }
	        else if (currentApproachControlDelay == -1)
	        {
	            result = string.Empty;
	            return result;
	        }
	        else if (currentApproachControlDelay > 300)
	        {
	            result = "$ ";
	            GetApproachControlDelay_bAnyNotesApplicable = true;
	        }

			// The value is rounded to two decimals with halves away from zero and appended after
			// any prefix. Negative values other than −1 and −2 also reach this line and print as
			// plain numbers. The decimal separator follows the current culture.
			result += Convert.ToString(Math.Round(currentApproachControlDelay, 2, MidpointRounding.AwayFromZero));
			return result;
	    }
	  }
}
