  /*
   * Turns two-way-stop-controlled (TWSC) analysis data into report cell text for the HCM 6th and
   * HCM 7th editions, with "-" standing for a cell that does not apply. Each 7th-edition helper
   * mirrors a 6th-edition one but reads the 7th-edition input structure. Approach values come from
   * the input structure through the label match in the GetCurrentApproach helpers. Lane-group
   * values come from the lane group's scenario. The 7th-edition compliance check passes that
   * structure by reference to the initialisation and DLL calls, so it runs before the helpers that
   * read results from it. No fields are shared; the capacity and delay formatters only ever set
   * the caller's note flag to true, so it gathers across cells.
   */
  using System;
using System.Drawing;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Services;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.CapacityAnalysisPlanning;
using SynchroStudioCore.Synchro.Models.HCM.Growth;
using SynchroStudioCore.Synchro.Models.HCM.HCM2000;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.ModuleTypes;
using SynchroStudioCore.Synchro.Models.HCM.Pointers;
using SynchroStudioCore.Synchro.Queuing;
using Synchro.BingMaps.Com;
using Synchro.TDF.ComWrapper;
using System.Windows;
using DevExpress.Xpf.Map;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2016;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Models.V12.SimCore;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using Point = SynchroStudioCore.Services.Point;
using System.IO.Packaging;
using SynchroStudioCore.Interfaces.Controller.IntersectionConfig;
using SynchroStudioCore.Models.ConvertedIntersection;
using SynchroStudioCore.Readers;
using SynchroStudioCore.Synchro.Controllers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2000.SingleIntersection;
using SynchroStudioCore.Synchro.Models.HCM.ModuleTypes.SynHCMService;
using SynchroStudioCore.Synchro.Models.HCM.Shared.HCM6th.SingleIntersectionReport;
using SynchroStudioCore.Synchro.Models.HCM.Shared.HCM6th.TransitReport;
using SynchroStudioCore.Synchro.Models.HCM.Shared.HCM7th.HCM7th_2010_LaneReports;
using SynchroStudioCore.Synchro.Models.HCM.Shared.HCM7th.LaneGroup.ConflictingFlowRateCalculators;
using SynchroStudioCore.Synchro.Models.HCM.Shared.HCM7th.LaneGroup.LaneGroupLookupServices;
using SynchroStudioCore.Synchro.Models.HCM.Shared.HCM7th.LaneGroup.ServiceTimeCalculators;
using SynchroStudioCore.Synchro.Queuing.Models;
using Synchro.ATMS.ComWrapper;
  using SynchroStudioCore.Synchro.Models.HCM.HCM7th.ACDLaneGroupElements;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.MSMLaneGroupElements;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.ReportElements;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.SimulationReport;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.TwoWayStopModels;
using SynchroStudioCore.CommonSupport.Data.Models.HCM;
using SynchroStudioCore.Interfaces.Controller.CapacityAnalysisPlanning;
using SynchroStudioCore.Models.V12.Interface.ModelContainer;
using SynchroStudioKernel.Common.Services.DependencyInjection;
using SynchroStudioKernel.Services.ATMS;
using SynchroStudioCore.Synchro.Models.ConsoleDevice;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.BicycleModes;
using System.Printing;using Synchro.PlanningAnalysis.ComWrapper;
using SynchroStudio.Common;
using log4net.Core;
using SynchroStudio.SharedData;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : Interfaces.ISynReportWriter
    {

	        /// <summary>
	        /// Reports median storage only on the approach's prime direction, so the count appears
	        /// once per approach and its other direction rows show "-". The approach lookup still
	        /// runs for those rows.
	        /// </summary>
	        private static string DoHCM6thGetMedianNumberOfVehiclesInStorage(DirectionEnum dir, CoreApproach apprch, ref HCM6th_InStructPtrTWSC hcmInPtrTWSC)
        {
	            string result = "-";
	            HCM6thApproachInformationT approachInfo = DoHCM6thGetCurrentApproach(ref hcmInPtrTWSC, apprch.mApproachId);
	            if (dir == apprch.FindPrimeDirection()) {
		            result = Convert.ToString(approachInfo.numberOfVehiclesInMedianStorage);
	            }
	            return result;
	        }

	        /// <summary>
	        /// Only the pass where i equals appID does any work, so the label used is
	        /// APPROACH_WORLD_POINT_LABELS[appID - 1]; appID 3, for example, compares against the
	        /// third label. The four records are tried in order (major 1, major 2, minor 1, minor
	        /// 2) and the first whose name matches wins. A null structure, an appID outside 1 to 9,
	        /// or no match returns the default struct, whose numeric fields are zero.
	        /// </summary>
	        private static HCM6thApproachInformationT DoHCM6thGetCurrentApproach(ref HCM6th_InStructPtrTWSC hcmInPtrTWSC, int appID)
        {
	            HCM6thApproachInformationT result = default(HCM6thApproachInformationT);
	            for (int i = 1; i <= 9; i++) {
		            string label = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1];
		            if (hcmInPtrTWSC != null && appID == i) {
			            // Record names are stored as sbyte arrays and must be converted to a
			            // string before they can be compared with the label.
			            if (DelphiFunctions.SbyteArrayToString(hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName) == label) {
				            return hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1;
			            }
			            if (DelphiFunctions.SbyteArrayToString(hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName) == label) {
				            return hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2;
			            }
			            if (DelphiFunctions.SbyteArrayToString(hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName) == label) {
				            return hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1;
			            }
			            if (DelphiFunctions.SbyteArrayToString(hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName) == label) {
				            return hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2;
			            }
		            }
	            }
	            return result;
	        }

	        /// <summary>
	        /// Fills the cell only on the rightmost direction of approach d, and only when a lane
	        /// group exists. A roundabout whose current approach has a right channel type above the
	        /// RT_CHANNELIZED_FREE constant is shown as "Free". Otherwise codes 0 to 4 of approach
	        /// d map to None, Yield, Free, Stop and Signal. Any other code leaves "-".
	        /// </summary>
	        private static string DoHCM6thGetRightChannelization(CoreIntersection node, CoreApproach currentApproach, SynLaneGroup lngrp, int d, DirectionEnum dir)
        {
	            string result = "-";
	            CoreNode coreNode = node;
	            if (lngrp != null && coreNode.mApproachs[d].FindRightestDirection() == dir) {
		            // The roundabout test reads currentApproach, while the code mapping below
		            // reads mApproachs[d].
		            if (coreNode is CoreUnsig && coreNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.Roundabout && currentApproach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE)) {
			            result = "Free";
		            } else {
			            int channelType = coreNode.mApproachs[d].mRightChannelType;
			            if (channelType == 0) {
				            result = "None";
			            } else if (channelType == 1) {
				            result = "Yield";
			            } else if (channelType == 2) {
				            result = "Free";
			            } else if (channelType == 3) {
				            result = "Stop";
			            } else if (channelType == 4) {
				            result = "Signal";
			            }
		            }
	            }
	            return result;
	        }

	        private static string DoHCM6thGetFlowRate(SynLaneGroup currentLaneGroup)
        {
	            string result = "-";
	            if (currentLaneGroup != null) {
		            // The future-adjusted flow rate is rounded to a whole number with midpoints
		            // going away from zero, so 12.5 gives "13" rather than the banker's-rounding
		            // "12".
		            result = Convert.ToString(Math.Round(Convert.ToDouble(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate((CoreLaneGroup)currentLaneGroup)), MidpointRounding.AwayFromZero));
	            }
	            return result;
	        }

	        private static string DoHCM6thGetGrade(DirectionEnum dir, CoreApproach currentApproach)
        {
	            string result = "-";
	            // As with median storage, grade is shown once per approach, on its prime
	            // direction.
	            if (dir == currentApproach.FindPrimeDirection()) {
		            result = Convert.ToString(currentApproach.mGrade);
	            }
	            return result;
	        }

	        private static string DoHCM6thGetHeavyVehicles(SynLaneGroup currentLaneGroup)
        {
	            string result = "-";
	            if (currentLaneGroup != null) {
		            // The heavy-vehicle value is converted as stored, with no rounding.
		            result = Convert.ToString(((CoreLaneGroup)currentLaneGroup).laneGroupScenario.mHeavyVehicles);
	            }
	            return result;
	        }

	        private static string DoHCM6thGetPeakHourFactor(SynLaneGroup currentLaneGroup)
        {
	            string result = "-";
	            if (currentLaneGroup != null) {
		            // The peak hour factor is converted as stored, with no rounding, like the
		            // heavy-vehicle cell.
		            result = Convert.ToString(((CoreLaneGroup)currentLaneGroup).laneGroupScenario.mPeakHourFactor);
	            }
	            return result;
	        }

	        /// <summary>
	        /// Builds factor as 10 to the power Decimals. Cases 0 and 1 are written out; the loop
	        /// covers 2 and up and leaves factor at 1 for negative counts. Value is read but not
	        /// changed despite being passed by ref.
	        /// </summary>
	        private static double RoundToDecimals(ref double Value, int Decimals)
        {
	            double factor = 1;
	            switch (Decimals) {
		            case 0:
			            factor = 1;
			            break;
		            case 1:
			            factor = 10;
			            break;
		            default:
			            for (int i = 1; i <= Decimals; i++) {
				            factor *= 10;
			            }
			            break;
	            }
	            // Adding 0.5 and casting to int rounds half up for positive values. For example,
	            // 3.14159 with 2 decimals gives 314.159 + 0.5 = 314.659, which becomes 314 and
	            // then 3.14. The cast truncates toward zero, so negative inputs do not round
	            // symmetrically: -2.7 with 0 decimals becomes (int)(-2.2) = -2.
	            return (int)(Value * factor + 0.5) / factor;
	        }

	        /// <summary>
	        /// -2 and -1 are sentinel values checked before any formatting. -2 gives "~" and raises
	        /// the note flag; -1 gives "-" with no note.
	        /// </summary>
	        private static string GetTWSCCapacity(double inputCapacity, double inputFlowRate, bool isAllConflictingVolumeInPlatoon, ref bool bAnyNotesApplicable)
        {
	            string result;
	            if (inputCapacity == -2) {
		            bAnyNotesApplicable = true;
		            return "~";
	            }
	            if (inputCapacity == -1) {
		            return "-";
	            }
	            if (inputCapacity == 0) {
		            result = "0";
	            } else if (inputCapacity < inputFlowRate) {
		            result = "~ " + Convert.ToString(Math.Round(inputCapacity, 0, MidpointRounding.AwayFromZero));
		            bAnyNotesApplicable = true;
	            } else {
		            result = Convert.ToString(Math.Round(inputCapacity, 0, MidpointRounding.AwayFromZero));
	            }
	            // The platoon marker goes in front of any earlier prefix, so the over-demand
	            // example becomes "*~ 451" and zero capacity becomes "*0".
	            if (isAllConflictingVolumeInPlatoon && result != string.Empty) {
		            result = "*" + result;
		            bAnyNotesApplicable = true;
	            }
	            return result;
	        }

	        /// <summary>
	        /// Uses the same sentinels as the capacity formatter, except that -1 yields an empty
	        /// cell rather than "-".
	        /// </summary>
	        private static string GetTWSCApproachControlDelay(double currentApproachControlDelay, ref bool bAnyNotesApplicable)
        {
	            string result = string.Empty;
	            if (currentApproachControlDelay == -2) {
		            bAnyNotesApplicable = true;
		            return "~";
	            }
	            if (currentApproachControlDelay == -1) {
		            return string.Empty;
	            }
	            // Delays over 300 get a "$ " prefix and a note, and all delays are rounded to two
	            // decimals. For example, 312.456 gives "$ 312.46", while 25.004 gives "25".
	            if (currentApproachControlDelay > 300) {
		            result = "$ ";
		            bAnyNotesApplicable = true;
	            }
	            result += Convert.ToString(Math.Round(currentApproachControlDelay, 2, MidpointRounding.AwayFromZero));
	            return result;
	        }

	        /// <summary>
	        /// Returns an empty string when the two-way analysis ran without error, and otherwise
	        /// the reason it did not. Signalized and all-way-stop intersections are rejected before
	        /// any data is prepared. InitializeIntersectionData fills hcmInPtrTWSC and returns the
	        /// approach count; the DLL is only called when that count is positive.
	        /// </summary>
	        private static string DoHCM7thIsCurrentNodeTwoWayCompliant(CoreIntersection currentNode, ref HCM7th_InStructPtrTWSC hcmInPtrTWSC)
        {
	            string errorMessage = string.Empty;
	            if (!(currentNode is CoreUnsig)) {
		            errorMessage = "Two Way Analysis cannot be performed on Signalized Intersection.";
	            } else if (HCM7th_AWSCSupport.IsCurrentIntersectionAllWayStop(currentNode)) {
		            errorMessage = "Two Way Analysis cannot be performed on an All Way Stop Intersection.";
	            } else {
		            int approachCount = HCM7th_TWSCSupport.InitializeIntersectionData(currentNode, ref hcmInPtrTWSC);
		            if (approachCount > 0) {
			            // A return code of 1 means the DLL reported a failure, and its message is
			            // read back from the same input structure.
			            if (HCM7th_TWSCSupport.CallTwoWayStopDLL(currentNode, ref hcmInPtrTWSC, approachCount) == 1) {
				            errorMessage = DelphiFunctions.SbyteArrayToString(hcmInPtrTWSC.Value.errorMessage);
			            }
		            } else {
			            errorMessage = "No input data to perform Two Way Analysis";
		            }
	            }
	            return errorMessage;
	        }

	        /// <summary>
	        /// Only the first column carries the intersection delay; every other column is blank. A
	        /// delay of -1 shows "-", and any other value is rounded to one decimal, so 14.25 gives
	        /// "14.3".
	        /// </summary>
	        private static string DoHCM7thGetIntersectionDelay(int col, ref HCM7th_InStructPtrTWSC hcmInPtrTWSC)
        {
	            string result;
	            if (col == 0) {
		            if (hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection == -1) {
			            result = "-";
		            } else {
			            result = Convert.ToString(Math.Round(hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection, 1, MidpointRounding.AwayFromZero));
		            }
	            } else {
		            result = string.Empty;
	            }
	            return result;
	        }

	        /// <summary>
	        /// The 7th-edition median storage cell uses the same prime-direction rule as the
	        /// 6th-edition cell, with the lookup running for every direction.
	        /// </summary>
	        private static string DoHCM7thGetMedianNumberOfVehiclesInStorage(DirectionEnum dir, CoreApproach apprch, ref HCM7th_InStructPtrTWSC hcmInPtrTWSC)
        {
	            string result = "-";
	            HCM7th_ApproachInformationT approachInfo = DoHCM7thGetCurrentApproach(ref hcmInPtrTWSC, apprch.mApproachId);
	            if (dir == apprch.FindPrimeDirection()) {
		            result = Convert.ToString(approachInfo.numberOfVehiclesInMedianStorage);
	            }
	            return result;
	        }

	        /// <summary>
	        /// Matches on label APPROACH_WORLD_POINT_LABELS[appID - 1] against the 7th-edition
	        /// record names, in the order major 1, major 2, minor 1, minor 2. A null structure, an
	        /// out-of-range id or no match returns the zeroed default.
	        /// </summary>
	        private static HCM7th_ApproachInformationT DoHCM7thGetCurrentApproach(ref HCM7th_InStructPtrTWSC hcmInPtrTWSC, int appID)
        {
	            HCM7th_ApproachInformationT result = default(HCM7th_ApproachInformationT);
	            for (int i = 1; i <= 9; i++) {
		            string label = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1];
		            if (hcmInPtrTWSC != null && appID == i) {
			            if (DelphiFunctions.SbyteArrayToString(hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName) == label) {
				            return hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1;
			            }
			            if (DelphiFunctions.SbyteArrayToString(hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName) == label) {
				            return hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2;
			            }
			            if (DelphiFunctions.SbyteArrayToString(hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName) == label) {
				            return hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1;
			            }
			            if (DelphiFunctions.SbyteArrayToString(hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName) == label) {
				            return hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2;
			            }
		            }
	            }
	            return result;
	        }

	        /// <summary>
	        /// Uses the same rightmost-direction guard, roundabout override and 0 to 4 code table
	        /// as the 6th-edition version; unknown codes stay "-".
	        /// </summary>
	        private static string DoHCM7thGetRightChannelization(CoreIntersection node, CoreApproach currentApproach, SynLaneGroup lngrp, int d, DirectionEnum dir)
        {
	            string result = "-";
	            CoreNode coreNode = node;
	            if (lngrp != null && coreNode.mApproachs[d].FindRightestDirection() == dir) {
		            if (coreNode is CoreUnsig && coreNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.Roundabout && currentApproach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE)) {
			            result = "Free";
		            } else {
			            int channelType = coreNode.mApproachs[d].mRightChannelType;
			            if (channelType == 0) {
				            result = "None";
			            } else if (channelType == 1) {
				            result = "Yield";
			            } else if (channelType == 2) {
				            result = "Free";
			            } else if (channelType == 3) {
				            result = "Stop";
			            } else if (channelType == 4) {
				            result = "Signal";
			            }
		            }
	            }
	            return result;
	        }

	        /// <summary>
	        /// Rounds the future-adjusted flow to a whole number with midpoints going away from
	        /// zero, and gives "-" when there is no lane group.
	        /// </summary>
	        private static string DoHCM7thGetFlowRate(SynLaneGroup currentLaneGroup)
        {
	            string result = "-";
	            if (currentLaneGroup != null) {
		            result = Convert.ToString(Math.Round(Convert.ToDouble(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate((CoreLaneGroup)currentLaneGroup)), MidpointRounding.AwayFromZero));
	            }
	            return result;
	        }

	        /// <summary>
	        /// Grade appears only on the prime direction of the approach.
	        /// </summary>
	        private static string DoHCM7thGetGrade(DirectionEnum dir, CoreApproach currentApproach)
        {
	            string result = "-";
	            if (dir == currentApproach.FindPrimeDirection()) {
		            result = Convert.ToString(currentApproach.mGrade);
	            }
	            return result;
	        }

	        /// <summary>
	        /// The value comes straight from the lane group scenario without rounding, and is "-"
	        /// when there is no lane group.
	        /// </summary>
	        private static string DoHCM7thGetHeavyVehicles(SynLaneGroup currentLaneGroup)
        {
	            string result = "-";
	            if (currentLaneGroup != null) {
		            result = Convert.ToString(((CoreLaneGroup)currentLaneGroup).laneGroupScenario.mHeavyVehicles);
	            }
	            return result;
	        }

	        /// <summary>
	        /// The peak hour factor is passed through unrounded from the lane group scenario, and
	        /// is "-" when there is no lane group.
	        /// </summary>
	        private static string DoHCM7thGetPeakHourFactor(SynLaneGroup currentLaneGroup)
        {
	            string result = "-";
	            if (currentLaneGroup != null) {
		            result = Convert.ToString(((CoreLaneGroup)currentLaneGroup).laneGroupScenario.mPeakHourFactor);
	            }
	            return result;
	        }

        }
}
