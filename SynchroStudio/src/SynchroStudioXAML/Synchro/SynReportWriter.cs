/*
 * Builds the HCM 6th all-way-stop report for one unsignalized intersection. It checks the node,
 * fills an HCM input structure from the intersection, runs the all-way-stop calculation, and
 * writes the results into FReportImage before rendering through FPrintContext. The page has two
 * grid sections. The first has a label column plus one column per report leg from
 * DoReportSetupColumns; the second has one column per lane the calculation returned. Each row is
 * gated by the row types chosen under the TrafficSig21 sub-report, and the calculation's status
 * picks between an error-only page, a full report, and a full report with a notes row.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using System;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        #region AWSC 2010
        /// <summary>
        /// When the node is not an all-way-stop unsignalized intersection, only the clear runs and
        /// nothing is rendered. Otherwise the method fills and renders the shared FReportImage in
        /// place, so callers get the result through the report image and print context rather than
        /// a return value.
        /// </summary>
        private void DoRunReport_AWSC2010(CoreIntersection node)
        {
            int legNum;
            DirectionEnum curDir, sh3Dir = default, sh4Dir = default;    // current direction and its shared directions
            int curAppId;      // current approach id for which lane group
            SynLaneGroup lngInCurApp;              // visits lanegroups to get the capacities
            SynApproach curApp;
            string unsigLnConfig;
            int v;
            int vehIndex;                // which movement is curMovement
            string curMovementStr;
            string approachLabel;
            string destMovementStr;
            string mvmtString;
            bool gotIt;                // the approach rows were written for this column
            int totalColumns;            // total num of columns
            int totFuturePHFVolume;              // total future volume including the pk hour factor
            double volFrac;                                                   // lane volume
            double laneFlowRate;
            double capacity;
            double vOverC;
            // Starts null and is assigned by InitializeIntersectionData through its ref parameter.
            // Every later read goes through its Value, which holds both the inputs and the results
            // of the calculation.
            HCM6th_InStructPtrAWSC hcm6AwscSupportUnit = null;
            HCM6th_AWSCSupport hCM6th_AWSCSupport = new HCM6th_AWSCSupport();
            DoRunReport_DoRounder nDecPlace;

            // specify a "local procedure" (Delphi has a cool syntax for this)
            nDecPlace = (ref double x, int ndigits) =>
            {
                // Rounds by magnitude so negative and positive values round alike, as sign times
                // Round(|x|·10^n)/10^n. For example, x = -1.23456 with n = 3 gives Round(1234.56)
                // = 1235, then -1.235. Math.Round here uses the library default of rounding
                // midpoints to even, unlike the AwayFromZero calls later in this method.
                string str = Convert.ToString(Math.Sign(x) * (Math.Round(Math.Abs(x * Math.Pow(10, ndigits)))) / Math.Pow(10, ndigits));
                // Strips zero-prefixed runs from the text, longest pattern first. That way a long
                // run such as "0.0000" is removed whole, before a shorter pattern like "0." could
                // match just its start and leave the remaining zeros behind.
                str = str.Replace("0.00000000000", "");
                str = str.Replace("0.0000000000", "");
                str = str.Replace("0.000000000", "");
                str = str.Replace("0.00000000", "");
                str = str.Replace("0.0000000", "");
                str = str.Replace("0.000000", "");
                str = str.Replace("0.00000", "");
                str = str.Replace("0.0000", "");
                str = str.Replace("0.000", "");
                str = str.Replace("0.00", "");
                str = str.Replace("0.0", "");
                str = str.Replace("0.", "");
                return str;
            };

            // Clears before either early return, so a node that fails the checks below leaves an
            // empty image rather than the previous report's content.
            FReportImage.clear();

            // Only unsignalized nodes are handled here; any other intersection kind returns
            // immediately and nothing is rendered.
            if (node is not CoreUnsig)
                return;

            // Unsignalized nodes that are not all-way stop also return with the cleared,
            // unrendered image.
            if (!HCM6th_AWSCSupport.IsCurrentIntersectionAllWayStop(node))
                return;

            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

            // Copies the intersection's data into the HCM input structure. This must run before
            // the analysis period is set and before the calculation, because it is what assigns
            // hcm6AwscSupportUnit; both lines below dereference it.
            hCM6th_AWSCSupport.InitializeIntersectionData(node, ref hcm6AwscSupportUnit);

            // The analysis period from the network scenario is written after initialization, so
            // this is the value the calculation sees.
            hcm6AwscSupportUnit.Value.IntersectionInformation.lenghtOfAnalysisPeriod = FReportWriterNet.networkScenario.mAnalysisPeriodMins;

            // Runs the calculation in place on the structure. The results are read back from the
            // same Value fields below, and the returned status decides the shape of the report.
            int status = HCM6thAWSCSupportUnit.HCM_AllWayStopControl(ref hcm6AwscSupportUnit.Value);

            // Status 2 ends the report with only the calculation's error message, with no column
            // header and no tables. The errorMessage sbyte buffer is converted to a string for
            // display.
            if (status == 2)
            {
                FReportImage.title = string.Empty;
                FPrintContext.SetTitle("HCM 6th AWSC");
                FReportImage.NoColumnHeader();
                FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(hcm6AwscSupportUnit.Value.errorMessage));
                FReportImage.Render(FPrintContext, FReportInfo);
                return;
            }

            // Any other status goes on to write the full report; status 3 also appends a notes row
            // at the end.
            FReportImage.title = string.Empty;
            FPrintContext.SetTitle("HCM 6th AWSC");

            // Builds the label column of the first section. Each conditional label must have a
            // matching conditional cell in every leg column below, under the same row type check,
            // or values shift onto the wrong labels.
            FReportImage.AddRowString("Intersection");

            // Intersection delay and LOS are labelled once here; their values are filled only in
            // the first leg column.
            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.HCM2kUnsigControlDel))
                FReportImage.AddRowString("Intersection Delay, s/veh");
            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.HCM2kUnsigLOS))
                FReportImage.AddRowString("Intersection LOS");

            // Blank spacer row; each leg column writes a matching empty cell after the
            // intersection rows.
            FReportImage.AddRowString(string.Empty);
            FReportImage.AddCurRowFormat(TLineFormat.tltTextLT);
            FReportImage.AddRowString("Movement");

            // Records the row count before the lane configuration label is added, so the image
            // holds the index of the row that carries lane configurations.
            FReportImage.laneConfigRow = FReportImage.UsedRows();

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.LaneConfig))
                FReportImage.AddRowString("Lane Configurations");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.TrafficVolume))
                FReportImage.AddRowString("Traffic Vol, veh/h");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.FutureVolume))
                FReportImage.AddRowString("Future Vol, veh/h");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.PeakHourFactor))
                FReportImage.AddRowString("Peak Hour Factor");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.Heavy))
                FReportImage.AddRowString("Heavy Vehicles, %");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.MvmtFlow))
                FReportImage.AddRowString("Mvmt Flow");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.NumberOfLanes))
                FReportImage.AddRowString("Number of Lanes");

            // The Approach label is unconditional. In the leg columns it receives the approach
            // label from the HCM results, or a blank when the column does not match the approach's
            // first record.
            FReportImage.AddCurRowFormat(TLineFormat.tltTextLT);
            FReportImage.AddRowString("Approach");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.HCM6_OpposingLegNum))
                FReportImage.AddRowString("Opposing Approach");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.HCM6_OpposingLaneNum))
                FReportImage.AddRowString("Opposing Lanes");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.ConflictingApproachLeft))
                FReportImage.AddRowString("Conflicting Approach Left");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.ConflictingLanesLeft))
                FReportImage.AddRowString("Conflicting Lanes Left");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.ConflictingApproachRight))
                FReportImage.AddRowString("Conflicting Approach Right");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.ConflictingLanesRight))
                FReportImage.AddRowString("Conflicting Lanes Right");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_ApproachControlDelay))
                FReportImage.AddRowString("HCM Control Delay, s/veh");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_ApproachLOS))
                FReportImage.AddRowString("HCM LOS");

            // Closes the label column; the leg columns below restart from the section's first row.
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();

            // columns
            DoReportSetupColumns(SubReportType.TrafficSig21, default(SetOf<TReportOptionsEnum>), node);
            totalColumns = FReportImage.mReportImageColNum;

            // Walks the columns from 0 to totalColumns - 1; each column pairs one approach id with
            // one movement direction.
            for (legNum = 0; legNum <= (totalColumns - 1); legNum++)
            {
                FReportImage.StartColumn();
                // Returns to the section's first row so this column's cells line up with the
                // labels written above.
                FReportImage.SetCurFirstRow();

                // The approach id and direction for this column come from the arrays filled by
                // DoReportSetupColumns.
                curAppId = FReportImage.mReportColumnAppId[legNum];
                curDir = FReportImage.mReportColumnDir[legNum];

                // Empty cell under the "Intersection" header label.
                FReportImage.AddRowString(string.Empty);

                gotIt = false;
                // Only the first column carries the intersection-wide delay and LOS. Later columns
                // write blanks for the same rows so the rows below stay aligned.
                if (legNum == 0)
                {
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.HCM2kUnsigControlDel))
                        FReportImage.AddRowString(Convert.ToString(hcm6AwscSupportUnit.Value.IntersectionInformation.controlDelay_intersection));
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.HCM2kUnsigLOS))
                        FReportImage.AddRowString(Convert.ToString(hcm6AwscSupportUnit.Value.IntersectionInformation.levelOfService_intersection));
                }
                else
                {
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.HCM2kUnsigControlDel))
                        FReportImage.AddRowString(string.Empty);
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.HCM2kUnsigLOS))
                        FReportImage.AddRowString(string.Empty);
                }

                // Matches the blank spacer row in the label column.
                FReportImage.AddRowString(string.Empty);
                // Looks up the lane group for this column's approach and direction; the result is
                // cast to SynLaneGroup.
                lngInCurApp = (SynLaneGroup)node.GetLG(curAppId, curDir);

                // somehow curapp/curdir exist, but lg got deleted..  in that case this works
                if (lngInCurApp == null)
                    continue;

                // Movement heading for this column, under the "Movement" label.
                FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(curAppId, curDir));

                // The approach that owns the lane group. It supplies the shared directions and its
                // lngrps table, which is indexed by direction.
                curApp = lngInCurApp.SLaneGroupSApproach();

                // Lane-count text for the configuration row; shared markers are added around it
                // next.
                unsigLnConfig = GrapHelpUnitUnit.dStr((int)lngInCurApp.mLaneGroupLanesNumber);
                // Fetches the two directions that can share lanes with curDir. A zero value means
                // there is no such direction, and the matching check below is skipped.
                curApp.GetShareDirections(curDir, ref sh3Dir, ref sh4Dir);

                // if this approach has anything shared with it, put brackets around it
                if (sh4Dir != 0 && curApp.lngrps[(byte)sh4Dir].mIsSharedBySettings)
                    unsigLnConfig = "<" + unsigLnConfig;

                if (sh3Dir != 0 && curApp.lngrps[(byte)sh3Dir].mIsSharedBySettings)
                    unsigLnConfig += ">";

                if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                    .ReportRows.Contains(ReportRowType.LaneConfig))
                    FReportImage.AddRowString(unsigLnConfig);

                if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                    .ReportRows.Contains(ReportRowType.TrafficVolume))
                    FReportImage.AddRowInteger((int)lngInCurApp.laneGroupScenario.mLaneGroupVolume, 0);

                if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                    .ReportRows.Contains(ReportRowType.FutureVolume))
                    FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(lngInCurApp), 0);

                // Reset per column so the Mvmt Flow row never carries a previous column's value.
                totFuturePHFVolume = 0;
                // At or above ANALYSIS_TIME_PHF_LIMIT, the peak hour factor row shows the constant
                // PEAK_HOUR_FACTOR_MAX_INT with no decimals, and the flow is the plain future
                // volume. Below the limit, the row shows the lane group's own factor with two
                // decimals, and the flow is the future adjusted flow rate.
                if (FReportWriterNet.networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                {
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.PeakHourFactor))
                        FReportImage.AddRowInteger(SynConstants.PEAK_HOUR_FACTOR_MAX_INT, 0);

                    totFuturePHFVolume = SynTIAIntegrationDMUnit.GetFutureVolume(lngInCurApp);
                }
                else
                {
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.PeakHourFactor))
                        FReportImage.AddRowInteger(lngInCurApp.GetPeakHourFactor(), 2);

                    totFuturePHFVolume = SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(lngInCurApp);
                }

                if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                    .ReportRows.Contains(ReportRowType.Heavy))
                    FReportImage.AddRowInteger((int)lngInCurApp.laneGroupScenario.mHeavyVehicles, 0);

                // Shows whichever flow the branch above chose for this column.
                if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                    .ReportRows.Contains(ReportRowType.MvmtFlow))
                    FReportImage.AddRowInteger(totFuturePHFVolume, 0);

                if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                    .ReportRows.Contains(ReportRowType.NumberOfLanes))
                    FReportImage.AddRowInteger((int)lngInCurApp.mLaneGroupLanesNumber, 0);

                // Approach ids and directions are 1-based, hence the - 1 when indexing the label
                // tables. curMovementStr joins the two into the form of the HCM movement record
                // names it is compared with below.
                approachLabel = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[curAppId - 1];
                mvmtString = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)curDir - 1];
                curMovementStr = approachLabel + mvmtString;

                // go through the approaches
                for (v = 1; v <= (byte)hcm6AwscSupportUnit.Value.IntersectionInformation.numberOfApproaches; v++)
                {
                    // Record names are fixed sbyte buffers, converted to strings before comparing.
                    destMovementStr = DelphiFunctions.SbyteArrayToString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].recordName);
                    if (destMovementStr == approachLabel)
                    {
                        // The loop bound is the approach's lane count, and the same index selects
                        // from movementsAtIntersection. The record at index 1 is the one that
                        // carries the approach-level values.
                        for (vehIndex = 1; vehIndex <= (byte)hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].numberOfLanes; vehIndex++)
                        {
                            if (DelphiFunctions.SbyteArrayToString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].movementsAtIntersection[vehIndex - 1].recordName) == curMovementStr)
                            {
                                // Approach-level rows are written only under the column whose
                                // movement matches the approach's first record, so each approach's
                                // values appear once across the columns. Other matching columns
                                // get blanks.
                                if (vehIndex == 1)
                                {
                                    FReportImage.AddRowString(approachLabel);

                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.HCM6_OpposingLegNum))
                                        FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].ApproachRecordName_Opposing));
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.HCM6_OpposingLaneNum))
                                        FReportImage.AddRowString(Convert.ToString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].numberOfLanes_Opposing));

                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.ConflictingApproachLeft))
                                        FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].ApproachRecordName_conflictingLeft));

                                    //vehicles conflicting from the left
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.ConflictingLanesLeft))
                                        FReportImage.AddRowString(Convert.ToString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].numberOfLanes_ConflictingLeft));

                                    // approach conflicting from the right
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.ConflictingApproachRight))
                                        FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].ApproachRecordName_conflictingRight));
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.ConflictingLanesRight))
                                        FReportImage.AddRowString(Convert.ToString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].numberOfLanes_ConflictingRight));
                                    // Control delay goes through CheckForNegControlDelay with one
                                    // decimal. The LOS row below shows "-" instead of a letter
                                    // when that delay is negative.
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.AWSC_ApproachControlDelay))
                                        FReportImage.AddRowString(AWSCCommon.CheckForNegControlDelay(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].controlDelay_approach, 1));
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.AWSC_ApproachLOS))
                                    {
                                        if (hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].controlDelay_approach < 0)
                                            FReportImage.AddRowString("-");
                                        else
                                            FReportImage.AddRowString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].levelOfService_approach.ToString());
                                    }

                                    // Marks the column as filled so the fallback blanks after the
                                    // search are not written as well.
                                    gotIt = true;
                                }
                                else
                                {
                                    // write blank rows
                                    FReportImage.AddRowString(string.Empty);
                                    FReportImage.AddRowString(string.Empty);

                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.HCM6_OpposingLegNum))
                                        FReportImage.AddRowString(string.Empty);
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.HCM6_OpposingLaneNum))
                                        FReportImage.AddRowString(string.Empty);
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.ConflictingApproachLeft))
                                        FReportImage.AddRowString(string.Empty);
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.ConflictingLanesLeft))
                                        FReportImage.AddRowString(string.Empty);
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.ConflictingApproachRight))
                                        FReportImage.AddRowString(string.Empty);
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.ConflictingLanesRight))
                                        FReportImage.AddRowString(string.Empty);
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.AWSC_ApproachControlDelay))
                                        FReportImage.AddRowString(string.Empty);
                                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                                        .ReportRows.Contains(ReportRowType.AWSC_ApproachLOS))
                                        FReportImage.AddRowString(" ");

                                    gotIt = true;
                                }
                            }
                        }
                    }
                }

                // No approach record matched this column's movement, so blank cells fill the
                // approach-level rows instead.
                if (!gotIt)
                {
                    // write blank rows
                    FReportImage.AddRowString(string.Empty);
                    FReportImage.AddRowString(string.Empty);

                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.HCM6_OpposingLegNum))
                        FReportImage.AddRowString(string.Empty);
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.HCM6_OpposingLaneNum))
                        FReportImage.AddRowString(string.Empty);
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.ConflictingApproachLeft))
                        FReportImage.AddRowString(string.Empty);
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.ConflictingLanesLeft))
                        FReportImage.AddRowString(string.Empty);

                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.ConflictingApproachRight))
                        FReportImage.AddRowString(string.Empty);
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.ConflictingLanesRight))
                        FReportImage.AddRowString(string.Empty);

                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_ApproachControlDelay))
                        FReportImage.AddRowString(string.Empty);
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_ApproachLOS))
                        FReportImage.AddRowString(" ");
                }
            } // for (legNum)

            // write the rest out
            FReportImage.SetCurAfterLastRow();
            FReportImage.StartNewSection();
            FReportImage.AddCurRowFormat(TLineFormat.tltTextLT);
            // Label column for the lane table. Each lane column below writes one cell per included
            // row, in this same order.
            FReportImage.AddRowString("Lane");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_VolLeft))
                FReportImage.AddRowString("Vol Left, %");
            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_VolThru))
                FReportImage.AddRowString("Vol Thru, %");
            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_VolRight))
                FReportImage.AddRowString("Vol Right, %");
            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_SignControl))
                FReportImage.AddRowString("Sign Control");


            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_TrafficVolByLane))
                FReportImage.AddRowString("Traffic Vol by Lane");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_LTVol))
                FReportImage.AddRowString("LT Vol");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_ThroughVol))
                FReportImage.AddRowString("Through Vol");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_RTVol))
                FReportImage.AddRowString("RT Vol");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_LaneFlowRate))
                FReportImage.AddRowString("Lane Flow Rate");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
               .ReportRows.Contains(ReportRowType.AWSC_GeometryGrp))
                FReportImage.AddRowString("Geometry Grp");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
               .ReportRows.Contains(ReportRowType.AWSC_DegreeOfUtil))
                FReportImage.AddRowString("Degree of Util (X)");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
               .ReportRows.Contains(ReportRowType.AWSC_DepartureHeadway))
                FReportImage.AddRowString("Departure Headway (Hd)");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
               .ReportRows.Contains(ReportRowType.AWSC_Convergence))
                FReportImage.AddRowString("Convergence, Y/N");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
               .ReportRows.Contains(ReportRowType.Cap))
                FReportImage.AddRowString("Cap");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
               .ReportRows.Contains(ReportRowType.AWSC_ServiceTime))
                FReportImage.AddRowString("Service Time");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
               .ReportRows.Contains(ReportRowType.AWSC_LaneVCRatio))
                FReportImage.AddRowString("HCM Lane V/C Ratio");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
               .ReportRows.Contains(ReportRowType.AWSC_LaneControlDelay))
                FReportImage.AddRowString("HCM Control Delay, s/veh");


            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                .ReportRows.Contains(ReportRowType.AWSC_LaneLOS))
                FReportImage.AddRowString("HCM Lane LOS");

            if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
               .ReportRows.Contains(ReportRowType.AWSC_Queue95))
                FReportImage.AddRowString("HCM 95th-tile Q");

            FReportImage.SetSectionBottom();

            // Closes the lane label column before the lane columns are added.
            FReportImage.FinishFirstColumn();

            FReportImage.AddTabs6();

            // The footnote flags and the project's overridden-value flag are reset before the lane
            // columns; this method does not set them again.
            FFootNotes = default(SetOf<TFootNotesEnum>);
            SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
            // Unlike the first section, the columns here come from the calculation's results: one
            // per lane of each HCM approach, in approach order and then lane order.
            for (v = 1; v <= (byte)hcm6AwscSupportUnit.Value.IntersectionInformation.numberOfApproaches; v++)
            {
                approachLabel = DelphiFunctions.SbyteArrayToString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].recordName);

                for (vehIndex = 1; vehIndex <= (byte)hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].numberOfLanes; vehIndex++)
                {
                    // Each lane column goes back to the top row of the lane section before
                    // starting, so its cells align with the lane labels.
                    FReportImage.ToSectionTopRow();
                    FReportImage.StartColumn();

                    destMovementStr = DelphiFunctions.SbyteArrayToString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].movementsAtIntersection[vehIndex - 1].recordName);

                    // The lane heading is the approach record name, then "Ln", then the 1-based
                    // lane number; lane 2 gives the approach name followed by "Ln2".
                    FReportImage.AddRowString(approachLabel + "Ln" + Convert.ToString((int)(vehIndex)));

                    // Proportions become whole percentages rounded away from zero: 0.125 gives
                    // 12.5 and shows "13%". The three percentages are rounded independently, so
                    // they need not add to 100.
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_VolLeft))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].proportionOfLeftTurningVehicles * 100.0, MidpointRounding.AwayFromZero)) + "%");
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_VolThru))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].proportionOfThruVehicles * 100.0, MidpointRounding.AwayFromZero)) + "%");
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_VolRight))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].proportionOfRightTurningVehicles * 100.0, MidpointRounding.AwayFromZero)) + "%");

                    // stop sign cntrl
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_SignControl))
                        FReportImage.AddRowString("Stop");

                    // Lane volume is rounded once, away from zero, and the turning volumes below
                    // are derived from this rounded value.
                    volFrac = Math.Round(Convert.ToDouble(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].volume), MidpointRounding.AwayFromZero);
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_TrafficVolByLane))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(volFrac, MidpointRounding.AwayFromZero)));
                    // Each turning volume is volFrac times its proportion, rounded on its own: 250
                    // vehicles with a left share of 0.125 gives 31.25 and shows 31. Because each
                    // is rounded separately, the three need not sum to the lane volume.
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_LTVol))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(volFrac * hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].proportionOfLeftTurningVehicles), MidpointRounding.AwayFromZero)));
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_ThroughVol))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(volFrac * hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].proportionOfThruVehicles), MidpointRounding.AwayFromZero)));
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_RTVol))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(volFrac * hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].proportionOfRightTurningVehicles), MidpointRounding.AwayFromZero)));

                    // The rounded flow rate is kept for the V/C ratio below; the displayed cell
                    // rounds the raw rate again in the same way.
                    laneFlowRate = Math.Round(Convert.ToDouble(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].laneFlowRate), MidpointRounding.AwayFromZero);
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_LaneFlowRate))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].laneFlowRate), MidpointRounding.AwayFromZero)));
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_GeometryGrp))
                        FReportImage.AddRowString(AWSCCommon.GetGeometryCodeString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].GeometryGroupCode));
                    // Each CheckForNegHeadway call receives the lane's initialDepartureHeadway
                    // together with the value and a digit count. The rows written inline below
                    // show "-" when that headway is negative.
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_DegreeOfUtil))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].initialDepartureHeadway, hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].degreeOfUtilization, 3, false));
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_DepartureHeadway))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].initialDepartureHeadway, hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].initialDepartureHeadway, 3, false));
                    // The else chain belongs to the inner if, so nothing is written when the row
                    // is not included. When it is included, a negative headway shows "-";
                    // otherwise the convergence flag shows "Yes" or "No".
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_Convergence))
                        if (hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].initialDepartureHeadway < 0)
                            FReportImage.AddRowString("-");
                        else if (hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].flagForConvergence)
                            FReportImage.AddRowString("Yes");
                        else
                            FReportImage.AddRowString("No");

                    // Capacity is both shown, with no decimals, and kept for the V/C ratio.
                    capacity = hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].capacity;
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.Cap))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].initialDepartureHeadway, capacity, 0, false));

                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_ServiceTime))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].initialDepartureHeadway, hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].serviceTime, 3, false));

                    // V/C stays 0 when capacity is zero or negative, which avoids dividing by
                    // zero. For example, a rounded flow of 413 over a capacity of 600 gives
                    // 0.68833.
                    vOverC = 0;
                    if (capacity > 0)
                        vOverC = laneFlowRate / capacity;

                    // Same nesting as the convergence row. A negative headway shows "-"; otherwise
                    // a positive capacity shows the ratio passed through nDecPlace with three
                    // digits, and anything else shows "0".
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_LaneVCRatio))
                        if (hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].initialDepartureHeadway < 0)
                            FReportImage.AddRowString("-");
                        else if (capacity > 0)
                            FReportImage.AddRowString(Convert.ToString(nDecPlace(ref vOverC, 3)));
                        else
                            FReportImage.AddRowString("0");

                    // Lane control delay is shown with one digit. It is the only
                    // CheckForNegHeadway call here whose last argument is true.
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_LaneControlDelay))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].initialDepartureHeadway, hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].controlDelay, 1, true));

                    // A negative headway shows "-" first. Otherwise lane LOS is forced to "F"
                    // whenever the computed V/C exceeds 1 (650 over 600 gives about 1.083),
                    // whatever the level of service in the results.
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_LaneLOS))
                        if (hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].initialDepartureHeadway < 0)
                            FReportImage.AddRowString("-");
                        else if (vOverC > 1)
                            FReportImage.AddRowString("F");
                        else
                            FReportImage.AddRowString(Convert.ToString(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].levelOfService_lane));

                    // The 95th-percentile queue goes through the same headway check, with three
                    // digits.
                    if (FReportInfo.IncludedReports[ReportType.Traffic][SubReportType.TrafficSig21]
                        .ReportRows.Contains(ReportRowType.AWSC_Queue95))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].initialDepartureHeadway, hcm6AwscSupportUnit.Value.IntersectionInformation.approachesAtIntersection[v - 1].lanesAtIntersection[vehIndex - 1].queueLength, 3, false));
                }
            }

            // Moves to the bottom of the lane section so a notes row, if any, lands below the
            // table.
            FReportImage.ToSectionBottomRow();

            // Status 3 still produces the full report and adds the calculation's message as a
            // notes row.
            if (status == 3)
            {
                FReportImage.AddCurRowFormat(TLineFormat.tltTextLT);
                FReportImage.AddRowString("Notes");
                FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(hcm6AwscSupportUnit.Value.errorMessage));
            }

            // Renders both sections, plus any notes, through the print context.
            FReportImage.Render(FPrintContext, FReportInfo);
        }
        #endregion
    }
}
