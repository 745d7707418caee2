/*
 * Builds the HCM 6th Edition two-way stop-controlled (TWSC) intersection reports. The detail
 * report first checks that the node is two-way compliant, which also loads the analysis input
 * structure. It then writes a title column and fills one column per movement with input values,
 * handing each matched major or minor approach record to the approach writer. A second section
 * lists minor-lane and major-movement results. The pedestrian report runs the node's pedestrian
 * analysis and writes approach and crosswalk data. Both methods write into the shared FReportImage
 * and render it through FPrintContext.
 */
#nullable disable
using AdditionalClasses;
using CommonConstants;
using csDiaglog;
using GrapHelpUnit;
using SharpAvi;
using SharpAvi.Output;
using SynApproachsUnit;
using Synchro.TripGenerationData;
using SynchroATMSInt;
using SynchroStudio.Models.AppDisplayModel;
using SynchroStudio.Models.AppDisplayModel.Enum;
using SynchroStudio.Models.DrawingModel;
using SynchroStudio.Models.Facade.HCM6th;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Models.V12.Facade.HCM2010;
using SynchroStudio.Models.V12.Facade.HCM6th;
using SynchroStudio.V12.Views;
using SynCollisionSUnit;
using SynConstAndTYpeUnit;
using SynCorridorSUnit;
using SynHeadwayUnit;
using SynHTMLPrintUnit;
using SynJunctionSUnit;
using SynNetworkSUnit;
using SynNodeSUnit;
using SynPerformanceSUnit;
using SynPlot2Unit;
using SynReportImgOptionsDlgUnit;
using SynReportImgOptionsSUnit;
using SynReportImgSUnit;
using SynReportImgUnit;
using SynReportOptionsDlgUnit;
using SynReportRecordingUnit;
using SynReportScreenUnit;
using SynSectionSUnit;
using SynSensorDesignCopyUnit;
using SynSingle;
using SynStageSUnit;
using SynSummaryReportUtils;
using SynTIAIntegrationDM;
using SynURLActiveXUnit;
using SynUTDFCalculations;
using SynViewPlanDlgUnit;
using SynVolumeSUnit;
using System;
using System.Windows;
using System.Windows.Controls;
using UnitUTDF8Functions;

namespace SynReportUnit
{
    public partial class TReportWriter : IDisposable
    {
        /// <summary>
        /// Writes the TWSC detail report for one intersection. Every TWSC-specific step goes
        /// through a local delegate bound to a TWSC helper, so the body only calls those delegates.
        /// The flags passed by ref are declared outside the loops, so their values carry over from
        /// one column to the next and from one approach record to the next.
        /// </summary>
        private void DoRunReport_DoHCM6thTWSCDetailReport(TCNode oCNode, TCIntersection node)
        {
            string empty = string.Empty;
            string empty2 = string.Empty;
            string empty3 = string.Empty;
            int num = 0;
            int num2 = 0;
            int appId1 = 0;
            DirectionEnum Dir = DirectionEnum.LN_NONE;
            DirectionEnum DirReport = DirectionEnum.LN_NONE;
            HCM6thAWSCNodeEdit.HCM6thInStructPtrTWSC hCM6thInStructPtrTWSC = null;
            TSLaneGroup tSLaneGroup;
            TSApproach tSApproach;
            bool isMajor = false;
            bool isMajor2 = false;
            bool isMinor = false;
            bool isMinor2 = false;
            bool isNotDefined = false;
            DirectionEnum leftApproachDirection = DirectionEnum.LN_NONE;
            DirectionEnum rightApproachDirection = DirectionEnum.LN_NONE;
            string text = string.Empty;
            DoRunReport_DoWriteCurrentHCM6thApproachDataToReport DoRunReport_DoWriteCurrentHCM6thApproachDataToReport = DoHCM6thTWSCWriteApproachDataToReport;
            DoRunReport_DoWriteHCM6thLaneDataToReport DoRunReport_DoWriteHCM6thLaneDataToReport = DoHCM6thTWSCWriteLaneDataToReport;
            TReportWriter.DoRunReport_DoPrintColumnTitles DoPrintColumnTitles = DoHCM6thTWSCPrintColumnTitles;
            DoRunReport_DoHCM6thIsCurrentNodeTwoWayCompliant DoRunReport_DoHCM6thIsCurrentNodeTwoWayCompliant = DoHCM6thTWSCIsCurrentNodeTwoWayCompliant;
            DoRunReport_DoHCM6thGetIntersectionDelay DoRunReport_DoHCM6thGetIntersectionDelay = DoHCM6thTWSCGetIntersectionDelay;
            DoRunReport_DoHCM6thGetMedianNumberOfVehiclesInStorage DoRunReport_DoHCM6thGetMedianNumberOfVehiclesInStorage = DoHCM6thTWSCGetMedianNumberOfVehiclesInStorage;
            DoRunReport_DoGetRightChannelization DoRunReport_DoGetRightChannelization = DoHCM6thTWSCGetRightChannelization;
            DoRunReport_DoGetStorageLength DoRunReport_DoGetStorageLength = DoHCM6thTWSCGetStorageLength;
            DoRunReport_DoGetMovementFlowRate DoRunReport_DoGetMovementFlowRate = DoHCM6thTWSCGetMovementFlowRate;
            DoRunReport_DoGetGrade DoRunReport_DoGetGrade = DoHCM6thTWSCGetGrade;
            DoRunReport_GetHeavyVehiclesFactor DoRunReport_GetHeavyVehiclesFactor = DoHCM6thTWSCGetHeavyVehiclesFactor;
            DoRunReport_GetPeakHourFactor DoRunReport_DoGetPeakHourFactor = DoHCM6thTWSCGetPeakHourFactor;
            FReportImage.clear();
            FReportImage.title = string.Empty;
            FPrintContext.StdTabs(true);
            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
            FPrintContext.SetTitle("HCM 6th TWSC");
            // The compliance check must run first, because it fills hCM6thInStructPtrTWSC by ref
            // and everything below reads its Value. A non-empty result is a message explaining why
            // the node cannot be reported. That message is written as a single row with no column
            // header, and the method returns without rendering the image.
            empty = DoRunReport_DoHCM6thIsCurrentNodeTwoWayCompliant(node, ref hCM6thInStructPtrTWSC);
            if (empty != string.Empty)
            {
                FReportImage.NoColumnHeader();
                FReportImage.AddRowString(empty);
                return;
            }
            isMajor = false;
            isMajor2 = false;
            isMinor = false;
            isMinor2 = false;
            // Writes the row labels and sets up the report columns, then returns the column count.
            // The loop reads each column's approach id and direction from the parallel arrays
            // mReportColumnAppId and mReportColumnDir, indexed from 0 to num - 1.
            num = DoPrintColumnTitles(ref FReportImage, node);
            for (num2 = 0; num2 <= num - 1; num2++)
            {
                FReportImage.StartColumn();
                FReportImage.SetCurFirstRow();
                appId1 = FReportImage.mReportColumnAppId[num2];
                DirReport = FReportImage.mReportColumnDir[num2];
                Dir = FReportImage.mReportColumnDir[num2];
                // The blank row and the intersection delay row are written before the lane group
                // check. A skipped column therefore still holds these two leading rows.
                FReportImage.AddRowString(string.Empty);
                FReportImage.AddRowString(DoRunReport_DoHCM6thGetIntersectionDelay(num2, ref hCM6thInStructPtrTWSC));
                tSLaneGroup = node.GetLG(appId1, Dir);
                // Skips columns with no lane group, and also U-turn groups that have zero lanes
                // and zero volume. Such a column keeps only its two leading rows.
                if (tSLaneGroup == null || (tSLaneGroup.mLaneGroupDirection == DirectionEnum.LN_U_TURN && tSLaneGroup.mLaneGroupLanesNumber == 0 && tSLaneGroup.laneGroupScenario.mLaneGroupVolume == 0))
                {
                    continue;
                }
                tSApproach = tSLaneGroup.SLaneGroupSApproach();
                FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(appId1, Dir));
                // The lane count gets a "<" prefix when the left neighbouring lane group is shared
                // by settings, and a ">" suffix when the right one is. For example, one lane with
                // a shared left neighbour becomes "<1", and with both neighbours shared it becomes
                // "<1>". A neighbour direction left at zero by GetShareDirections is not tested.
                text = GrapHelpUnitUnit.dStr(tSLaneGroup.mLaneGroupLanesNumber);
                tSLaneGroup.SLaneGroupSApproach().GetShareDirections(DirReport, ref rightApproachDirection, ref leftApproachDirection);
                if (leftApproachDirection != 0 && tSApproach.lngrps[(byte)leftApproachDirection].mIsSharedBySettings)
                {
                    text = "<" + text;
                }
                if (rightApproachDirection != 0 && tSApproach.lngrps[(byte)rightApproachDirection].mIsSharedBySettings)
                {
                    text += ">";
                }
                FReportImage.AddRowString(text);
                FReportImage.AddRowInteger(tSLaneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(tSLaneGroup), 0);
                // Through movements always report "0" conflicting pedestrians. All other movements
                // report the lane group's own count.
                if (DirReport != DirectionEnum.LN_THRU)
                {
                    FReportImage.AddRowInteger(tSLaneGroup.laneGroupScenario.mLaneGroupConflictPeds, 0);
                }
                else
                {
                    FReportImage.AddRowString("0");
                }
                // The approach's unsignalized control type, converted to a byte, indexes the
                // sign-control label table.
                FReportImage.AddRowString(CommonConstantsUnit.UNSIGNAL_TYPE_STRINGS[(byte)tSApproach.approachScenario.mApproachUnsigType]);
                FReportImage.AddRowString(DoRunReport_DoGetRightChannelization(node, tSApproach, tSLaneGroup, appId1, DirReport));
                FReportImage.AddRowString(DoRunReport_DoGetStorageLength(DirReport, tSApproach, FReportWriterNet));
                FReportImage.AddRowString(DoRunReport_DoHCM6thGetMedianNumberOfVehiclesInStorage(DirReport, tSApproach, ref hCM6thInStructPtrTWSC));
                FReportImage.AddRowString(DoRunReport_DoGetGrade(DirReport, tSApproach));
                FReportImage.AddRowString(DoRunReport_DoGetPeakHourFactor(tSLaneGroup));
                FReportImage.AddRowString(DoRunReport_GetHeavyVehiclesFactor(tSLaneGroup));
                FReportImage.AddRowString(DoRunReport_DoGetMovementFlowRate(tSLaneGroup));
                FReportImage.AddRowString(string.Empty);
                // APPROACH_WORLD_POINT_LABELS is indexed with appId1 - 1, so approach ids start at
                // 1. SIM_DIRECTION_STRINGS is likewise indexed with the direction byte minus 1.
                // The label is compared with the record name of each of the four major and minor
                // approach records. These are independent ifs, not else-ifs, so every record whose
                // name matches gets written, each with its own ref flag.
                empty2 = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId1 - 1];
                empty3 = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)DirReport - 1];
                if (empty2 == AdditionalClasses.DelphiFunctions.SbyteArrayToString(hCM6thInStructPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
                {
                    DoRunReport_DoWriteCurrentHCM6thApproachDataToReport(hCM6thInStructPtrTWSC.Value.IntersectionInformation.majorApproach1, ref FReportImage, empty3, empty2, "Major1", ref isMajor, ref isNotDefined);
                }
                if (empty2 == AdditionalClasses.DelphiFunctions.SbyteArrayToString(hCM6thInStructPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
                {
                    DoRunReport_DoWriteCurrentHCM6thApproachDataToReport(hCM6thInStructPtrTWSC.Value.IntersectionInformation.majorApproach2, ref FReportImage, empty3, empty2, "Major2", ref isMajor2, ref isNotDefined);
                }
                if (empty2 == AdditionalClasses.DelphiFunctions.SbyteArrayToString(hCM6thInStructPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                {
                    DoRunReport_DoWriteCurrentHCM6thApproachDataToReport(hCM6thInStructPtrTWSC.Value.IntersectionInformation.minorApproach1, ref FReportImage, empty3, empty2, "Minor1", ref isMinor, ref isNotDefined);
                }
                if (empty2 == AdditionalClasses.DelphiFunctions.SbyteArrayToString(hCM6thInStructPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                {
                    DoRunReport_DoWriteCurrentHCM6thApproachDataToReport(hCM6thInStructPtrTWSC.Value.IntersectionInformation.minorApproach2, ref FReportImage, empty3, empty2, "Minor2", ref isMinor2, ref isNotDefined);
                }
            }
            // Closes the input section and starts the results section. Its six title rows form the
            // first column, followed by the six-column tab layout.
            FReportImage.ToSectionBottomRow();
            FReportImage.StartNewSection();
            FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
            FReportImage.AddRowString("Minor Lane/Major Mvmt");
            FReportImage.AddRowString("Capacity (veh/h)");
            FReportImage.AddRowString("HCM Lane V/C Ratio");
            FReportImage.AddRowString("HCM Control Delay (s/veh)");
            FReportImage.AddRowString("HCM Lane LOS");
            FReportImage.AddRowString("HCM 95th %tile Q (veh)");
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();
            FReportImage.AddTabs6();
            // Footnotes and the overridden marker are reset before any lane results are written.
            // Marks set while writing the earlier section therefore do not carry into this one.
            FFootNotes = default(SetOf<TFootNotesEnum>);
            GrapHelpUnitUnit.ResetbOverridden();
            // Loops over the first numberOfApproaches entries of approachesAtIntersection. Each
            // approach's record name, together with the whole intersection information, goes to
            // the lane data writer, which may set isNotDefined.
            for (num2 = 0; num2 <= hCM6thInStructPtrTWSC.Value.IntersectionInformation.numberOfApproaches - 1; num2++)
            {
                empty2 = AdditionalClasses.DelphiFunctions.SbyteArrayToString(hCM6thInStructPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[num2].recordName);
                DoRunReport_DoWriteHCM6thLaneDataToReport(empty2, ref FReportImage, hCM6thInStructPtrTWSC.Value.IntersectionInformation, ref isNotDefined);
            }
            // The notes legend is added only when some approach or lane writer set isNotDefined.
            if (isNotDefined)
            {
                FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
                FReportImage.AddRowString("Notes");
                FReportImage.AddRowString("~: Volume exceeds capacity       $: Delay exceeds 300s      +: Computation Not Defined      *: All major volume in platoon");
            }
            // StdTabs(false) after rendering pairs with the StdTabs(true) call at the start of the
            // method.
            FReportImage.Render(FPrintContext, FReportInfo);
            FPrintContext.StdTabs(false);
        }

        /// <summary>
        /// Writes the first column of row labels in three sections: inputs, the Major/Minor
        /// capacity rows, and the approach delay and LOS rows. The data for each movement column is
        /// written row by row, so a label added or moved here must match a row written in the same
        /// place by the column writers. The two Lane Configurations lines go through the
        /// FReportImage field rather than the mReportImage parameter. The return value is
        /// mReportImageColNum, read after DoReportSetupColumns has set up the detail report
        /// columns.
        /// </summary>
        private int DoHCM6thTWSCPrintColumnTitles(ref SynReportImgSUnit.TSReportImage mReportImage, TCIntersection DoPrintColumnTitles_node)
        {
            mReportImage.AddRowString("Intersection");
            mReportImage.AddRowString("Int Delay, s/veh");
            mReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
            mReportImage.AddRowString("Movement");
            // Records the row count just before the Lane Configurations label is added, which
            // gives that row's position.
            FReportImage.laneConfigRow = FReportImage.UsedRows();
            FReportImage.AddRowString("Lane Configurations");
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
            mReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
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
            mReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
            mReportImage.AddRowString("Approach");
            mReportImage.AddRowString("HCM Control Delay, s/v");
            mReportImage.AddRowString("HCM LOS");
            mReportImage.AddRowString(" ");
            mReportImage.SetSectionBottom();
            mReportImage.FinishFirstColumn();
            DoReportSetupColumns(TReportType.rptHCM6thTWSCDetail, default(SetOf<TReportOptionsEnum>), DoPrintColumnTitles_node);
            return mReportImage.mReportImageColNum;
        }

        /// <summary>
        /// Returns "-" unless the movement has left or right storage with at least one storage
        /// lane. Otherwise it returns the storage length as text for that side.
        /// </summary>
        private string DoHCM6thTWSCGetStorageLength(DirectionEnum dir2, TSApproach currentApproach, TSNetwork currentNetwork)
        {
            string a = string.Empty;
            SIM_StorageType sIM_StorageType = SIM_StorageType.STORAGE_NONE;
            SIM_LeftRightTypeEnum sIM_LeftRightTypeEnum = SIM_LeftRightTypeEnum.SIM_LEFT;
            a = "-";
            sIM_StorageType = currentApproach.StorageType(dir2);
            if (sIM_StorageType != SIM_StorageType.STORAGE_LEFT && sIM_StorageType != SIM_StorageType.STORAGE_RIGHT)
            {
                return a;
            }
            // STORAGE_LEFT maps to SIM_LEFT and STORAGE_RIGHT maps to SIM_RIGHT. That side then
            // indexes both mFStorageLanes and mStorageLength.
            sIM_LeftRightTypeEnum = ((sIM_StorageType != SIM_StorageType.STORAGE_LEFT) ? SIM_LeftRightTypeEnum.SIM_RIGHT : SIM_LeftRightTypeEnum.SIM_LEFT);
            // Storage lanes may be overridden, so the value is read through OverridableToInt. A
            // count below 1 means there is no storage to report.
            if (GrapHelpUnitUnit.OverridableToInt(currentApproach.mFStorageLanes[(int)sIM_LeftRightTypeEnum]) < 1)
            {
                return a;
            }
            // In metric mode the stored length is divided by 10.0 before it is converted to text.
            // For example, a stored value of 1500 is shown as "150" in metric mode and as "1500"
            // otherwise. The check reads FReportWriterNet, not the currentNetwork parameter.
            if (FReportWriterNet.mIsMetric)
            {
                return Convert.ToString(currentApproach.mStorageLength[(int)sIM_LeftRightTypeEnum] / 10.0);
            }
            return Convert.ToString(currentApproach.mStorageLength[(int)sIM_LeftRightTypeEnum]);
        }

        /// <summary>
        /// Writes the TWSC pedestrian report. The pedestrian analysis runs on the node before the
        /// image is cleared and written.
        /// </summary>
        private void DoRunReport_DoHCM6thTWSCPedestrianReport(TCNode oCNode, TCIntersection node)
        {
            int num = 0;
            bool flag = false;
            TReportWriter.DoRunReport_WriteApproachData DoRunReport_WriteApproachData = DoHCM6thTWSCPedWriteApproachData;
            TReportWriter.DoRunReport_WriteCrosswalkData DoRunReport_WriteCrosswalkData = DoHCM6thTWSCPedWriteCrosswalkData;
            node.PerformHCM6th_TWSC_PedestrianAnalysis();
            FReportImage.clear();
            flag = false;
            // Visits approach slots 1 through 9; slot 0 is never read. A slot is written only when
            // it holds an approach whose unsignalized type byte is 0. For each such approach, its
            // data is written first and then its crosswalk data. The titles are set again for
            // every qualifying approach, but always to the same values.
            for (num = 1; num <= 9; num++)
            {
                if (node.mApproachs[num] != null && (byte)node.mApproachs[num].approachScenario.mApproachUnsigType == 0)
                {
                    FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                    FPrintContext.SetTitle("HCM 6th Edition TWSC-Pedestrians");
                    flag = true;
                    DoRunReport_WriteApproachData(node.mApproachs[num], ref FReportImage);
                    DoRunReport_WriteCrosswalkData(node.mApproachs[num], ref FReportImage);
                }
            }
            // Renders only if at least one approach qualified. Otherwise the cleared image is left
            // unrendered and the report produces no output.
            if (flag)
            {
                FReportImage.Render(FPrintContext, FReportInfo);
            }
        }
    }
}
