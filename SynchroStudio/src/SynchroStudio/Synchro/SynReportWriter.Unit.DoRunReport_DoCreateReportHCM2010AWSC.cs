/*
 * Builds and renders the HCM 2010 all-way-stop report for one intersection into the shared report
 * image FReportImage. The method first checks that the node is an unsignalized all-way stop. It
 * then fills an input structure through HCM2010_AWSCSupport and runs the calculation with
 * HCM_AllWayStopControl. A return code of 2 renders only the error message. Otherwise it writes a
 * label column and one column per approach movement set up by DoReportSetupColumns, then a by-lane
 * section with one column per lane in the computed structure, and a Notes block for code 3. Every
 * optional row is tested against the same ReportRows set in the label column and in each value
 * column, so both must check the same rows in the same order for values to line up with their
 * labels.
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
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using System;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        /// <summary>
        /// Writes nothing for nodes that are not CoreUnsig or not all-way stop: the image is
        /// cleared and the method returns without calling Render. All calculated figures come from
        /// the single structure filled and computed at the start, and every later section reads
        /// that same structure.
        /// </summary>
        private void DoRunReport_DoCreateReportHCM2010AWSC(CoreIntersection node)
        {
            int numColumns;
            int dirCounter;
            int appId;
            DirectionEnum thisDirection;
            SynLaneGroup laneGroup;
            SynApproach thisApproach;
            int laneVolume_i;
            String mReportRow;
            String tempApproachName;
            String tempApproachName_i;
            String tempMovementName;
            DirectionEnum tempReportRowDirection;
            int approachCounter;
            int laneCounter;
            int numberLanes;
            int numberApproaches;
            String str;
            Boolean noDataPrinted;
            double real_i;
            // Set to zero because the lane LOS branch reads real_j even in passes where the V/C
            // branch does not assign it, and C# requires a definite value before the read.
            double real_j = 0;
            double real_k;
            double real_l;
            // Starts as null and is filled through the ref argument of InitializeIntersectionData.
            // All later reads go through its Value.
            HCM2010_InStructPtrAWSC HCM2010_InStructPtrAWSC_i = null;
            HCM2010_AWSCSupport oCHCM2010_AWSCSupport = new HCM2010_AWSCSupport();

            int controlCode;
            // share and shareO are ref outputs of GetShareDirections and start as none. The
            // lane-configuration markers are only added when a value is not none.
            DirectionEnum share = DirectionEnum.none;
            DirectionEnum shareO = DirectionEnum.none;
            String customHeaderString;
            DoRunReport_DoCreateReportHCM2010AWSC_DoRounder doRounder;

            // Rounds half away from zero instead of .NET's default banker's rounding. For example,
            // 0.8125 to 3 digits gives 0.813 here but 0.812 with to-even. The value is passed by
            // ref but only read.
            doRounder = (ref double value, int digits) => Math.Round(value, digits, MidpointRounding.AwayFromZero);

            // Clearing first means the early returns below leave an empty image rather than
            // content from a previous report.
            FReportImage.clear();
            if (!(node is CoreUnsig))
            {
                return;
            }
            // The all-way-stop test sits in the support class. Two-way stop and other unsignalized
            // control never reach the calculation.
            if (!oCHCM2010_AWSCSupport.IsCurrentIntersectionAllWayStop(node))
            {
                return;
            }
            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
            // Builds the calculation input from the node. The analysis period is overwritten on
            // the next line, so it must be set after this call and before HCM_AllWayStopControl.
            oCHCM2010_AWSCSupport.InitializeIntersectionData(node, ref HCM2010_InStructPtrAWSC_i);
            // Copies the scenario's analysis period in minutes into the calculation input, so the
            // results follow the network scenario setting.
            HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.lenghtOfAnalysisPeriod = ((CoreNetwork)FReportWriterNet).networkScenario.mAnalysisPeriodMins;

            // The calculation runs once on the filled structure and writes its results back into
            // it. The report treats 2 as a failure that stops the report and 3 as success with a
            // message shown in a Notes block at the end.
            controlCode = HCM2010AWSCSupportUnit.HCM_AllWayStopControl(ref HCM2010_InStructPtrAWSC_i.Value);
            // Failure path: a titled, header-less image holding only the error message text,
            // converted from the structure's sbyte buffer.
            if (controlCode == 2)
            {
                FReportImage.title = "";
                FPrintContext.SetTitle("HCM 2010 AWSC");
                FReportImage.NoColumnHeader();
                FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrAWSC_i.Value.errorMessage));
                FReportImage.Render(FPrintContext, FReportInfo);
                return;
            }
            FReportImage.title = "";
            FPrintContext.SetTitle("HCM 2010 AWSC");
            // First column of the first section: row labels. Each optional label added here has a
            // matching value or blank added in the same order in every data column below.
            FReportImage.AddRowString("Intersection");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.IntersectionDelay))
                FReportImage.AddRowString("Intersection Delay, s/veh");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.IntersectionLOS))
                FReportImage.AddRowString("Intersection LOS");
            // This blank row lines up with the blank each data column writes after its
            // intersection rows.
            FReportImage.AddRowString("");
            FReportImage.AddCurRowFormat(TLineFormat.Header);
            FReportImage.AddRowString("Movement");
            // Records UsedRows right after the Movement label, before any lane-configuration label
            // is added.
            FReportImage.laneConfigRow = FReportImage.UsedRows();
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.LaneConfigurations))
                FReportImage.AddRowString("Lane Configurations");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.TrafficVolume))
                FReportImage.AddRowString("Traffic Vol, veh/h");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.FutureVolume))
                FReportImage.AddRowString("Future Vol, veh/h");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.PeakHourFactor))
                FReportImage.AddRowString("Peak Hour Factor");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HeavyVehicles))
                FReportImage.AddRowString("Heavy Vehicles, %");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.MvmtFlow))
                FReportImage.AddRowString("Mvmt Flow");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.NumberOfLanes))
                FReportImage.AddRowString("Number of Lanes");
            // Marks the Approach row as a header line, separating the movement block from the
            // approach block.
            FReportImage.AddCurRowFormat(TLineFormat.Header);

            FReportImage.AddRowString("Approach");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.OpposingApproach))
                FReportImage.AddRowString("Opposing Approach");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.OpposingLanes))
                FReportImage.AddRowString("Opposing Lanes");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingApproachLeft))
                FReportImage.AddRowString("Conflicting Approach Left");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingLanesLeft))
                FReportImage.AddRowString("Conflicting Lanes Left");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingApproachRight))
                FReportImage.AddRowString("Conflicting Approach Right");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingLanesRight))
                FReportImage.AddRowString("Conflicting Lanes Right");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMControlDelay))
                FReportImage.AddRowString("HCM Control Delay, s/veh");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMLOS))
                FReportImage.AddRowString("HCM LOS");
            // Closes the first section's label column. Data columns start again from its first row
            // through SetCurFirstRow.
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();

            // By Approach & Movement
            DoReportSetupColumns(SubReportType.HCM2010AWSC, new SetOf<TReportOptionsEnum>(), node);
            numColumns = FReportImage.mReportImageColNum;
            // One column per approach/direction pair from the setup call. Each column is written
            // top to bottom in the same row order as the label column.
            for (dirCounter = 0; dirCounter <= (numColumns - 1); dirCounter++)
            {
                FReportImage.StartColumn();
                FReportImage.SetCurFirstRow();
                appId = FReportImage.mReportColumnAppId[dirCounter];
                tempReportRowDirection = FReportImage.mReportColumnDir[dirCounter];
                thisDirection = FReportImage.mReportColumnDir[dirCounter];
                // Lines up with the Intersection label row.
                FReportImage.AddRowString("");
                noDataPrinted = false;

                // Intersection delay and LOS appear once, in the first column. Other columns write
                // blanks there so later rows keep their positions.
                if (dirCounter == 0)
                {
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.IntersectionDelay))
                        FReportImage.AddRowString(Convert.ToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.controlDelay_intersection));
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.IntersectionLOS))
                        FReportImage.AddRowString(Convert.ToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.levelOfService_intersection));
                }
                else
                {
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.IntersectionDelay))
                        FReportImage.AddRowString("");
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.IntersectionLOS))
                        FReportImage.AddRowString("");
                }
                FReportImage.AddRowString("");

                // The lane group is looked up by approach id and direction. When none exists, the
                // column keeps only the rows written so far and the rest of its cells stay empty.
                laneGroup = (SynLaneGroup)node.GetLG(appId, thisDirection);
                if (laneGroup != null)
                {
                    FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(appId, thisDirection));
                    thisApproach = ((SynLaneGroup)(laneGroup)).SLaneGroupSApproach();
                    // Lane count as text, decorated below to show shared lanes. For example, a
                    // two-lane group whose shareO and share groups are both marked shared by
                    // settings shows "<2>".
                    mReportRow = GrapHelpUnitUnit.dStr((int)((SynLaneGroup)(laneGroup)).mLaneGroupLanesNumber);
                    ((SynLaneGroup)laneGroup).SLaneGroupSApproach().GetShareDirections(thisDirection, ref share, ref shareO);

                    // "<" is prefixed when the lane group in the shareO direction on the same
                    // approach is shared by settings.
                    if ((shareO != DirectionEnum.none)
                        && thisApproach.lngrps[(int)shareO].mIsSharedBySettings)
                    {
                        mReportRow = "<" + mReportRow;
                    }
                    // ">" is appended when the lane group in the share direction is shared by
                    // settings.
                    if ((share != DirectionEnum.none)
                        && thisApproach.lngrps[(int)share].mIsSharedBySettings)
                    {
                        mReportRow += ">";
                    }
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.LaneConfigurations))
                        FReportImage.AddRowString(mReportRow);
                    // 'groups
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.TrafficVolume))
                        FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                    // Future volume comes from the TIA integration helper, not from the lane
                    // group's own scenario volume shown in the row above.
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.FutureVolume))
                        FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);

                    // laneVolume_i becomes the Mvmt Flow value. Which source it uses depends on
                    // the analysis period test below.
                    laneVolume_i = 0;
                    // When the analysis period is at or above ANALYSIS_TIME_PHF_LIMIT, the PHF row
                    // shows PEAK_HOUR_FACTOR_MAX_INT with no decimals and the movement flow is the
                    // plain future volume.
                    if (((CoreNetwork)FReportWriterNet).networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                    {
                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.PeakHourFactor))
                            FReportImage.AddRowInteger(SynConstants.PEAK_HOUR_FACTOR_MAX_INT, 0);
                        laneVolume_i = SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup);
                    }
                    else
                    {
                        // Shorter periods show the lane group's own peak hour factor with 2
                        // decimals and use the future adjusted flow rate as the movement flow.
                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.PeakHourFactor))
                            FReportImage.AddRowInteger(laneGroup.GetPeakHourFactor(), 2);
                        laneVolume_i = SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(laneGroup);
                    }
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HeavyVehicles))
                        FReportImage.AddRowInteger(laneGroup.laneGroupScenario.mHeavyVehicles, 0);
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.MvmtFlow))
                        FReportImage.AddRowInteger(laneVolume_i, 0);
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.NumberOfLanes))
                        FReportImage.AddRowInteger((int)(laneGroup.mLaneGroupLanesNumber), 0);

                    // appId and the direction value are both used as 1-based indexes into the
                    // label tables. The concatenated name is what the calculation's movement
                    // records are matched against.
                    str = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId - 1];
                    customHeaderString = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)(tempReportRowDirection) - 1];
                    tempMovementName = str + customHeaderString;
                    // Finds the computed approach whose recordName equals this column's approach
                    // label, then the movement in it whose recordName equals the
                    // approach-plus-direction name.
                    numberApproaches = HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.numberOfApproaches;
                    approachCounter = 0;
                    for (; approachCounter <= (numberApproaches - 1); approachCounter++)
                    {
                        tempApproachName_i = DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].recordName);
                        if (str == tempApproachName_i)
                        {
                            numberLanes = HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].numberOfLanes;
                            laneCounter = 0;
                            // Movement records are read by the same index as the approach's lane
                            // count, numberOfLanes.
                            for (; laneCounter <= (numberLanes - 1); laneCounter++)
                            {
                                tempApproachName = DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].movementsAtIntersection[laneCounter].recordName);
                                if (tempApproachName == tempMovementName)
                                {
                                    // Only the column whose movement sits at index 0 of its
                                    // approach writes the approach-level figures. Columns matching
                                    // later movements of the same approach get blanks, so each
                                    // approach's values appear once.
                                    if (laneCounter == 0)
                                    {
                                        // The approach label fills the Approach row. The opposing
                                        // and conflicting names and lane counts follow, each as
                                        // computed for the whole approach.
                                        FReportImage.AddRowString(str);
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.OpposingApproach))
                                            FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].ApproachRecordName_Opposing));
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.OpposingLanes))
                                            FReportImage.AddRowString(Convert.ToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].numberOfLanes_Opposing));
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingApproachLeft))
                                            FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].ApproachRecordName_conflictingLeft));
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingLanesLeft))
                                            FReportImage.AddRowString(Convert.ToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].numberOfLanes_ConflictingLeft));
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingApproachRight))
                                            FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].ApproachRecordName_conflictingRight));
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingLanesRight))
                                            FReportImage.AddRowString(Convert.ToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].numberOfLanes_ConflictingRight));
                                        // Approach delay goes through CheckForNegControlDelay with
                                        // 1 digit. The LOS row below shows "-" whenever that delay
                                        // is negative, instead of the computed letter.
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMControlDelay))
                                            FReportImage.AddRowString(AWSCCommon.CheckForNegControlDelay(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].controlDelay_approach, 1));
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMLOS))
                                        {
                                            if (HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].controlDelay_approach < 0.0)
                                            {
                                                FReportImage.AddRowString("-");
                                            }
                                            else
                                            {
                                                FReportImage.AddRowString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].levelOfService_approach.ToString());
                                            }
                                        }

                                        // noDataPrinted is set to true once the approach block has
                                        // been written. Any later match in the same column does
                                        // not reach the fallback below.
                                        noDataPrinted = true;
                                    }
                                    else
                                    {
                                        // Approach block filled with blanks for movements that are
                                        // not first in their approach. The HCM LOS cell gets a
                                        // single space rather than an empty string.
                                        FReportImage.AddRowString("");
                                        FReportImage.AddRowString("");
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.OpposingApproach))
                                            FReportImage.AddRowString("");
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.OpposingLanes))
                                            FReportImage.AddRowString("");
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingApproachLeft))
                                            FReportImage.AddRowString("");
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingLanesLeft))
                                            FReportImage.AddRowString("");
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingApproachRight))
                                            FReportImage.AddRowString("");
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingLanesRight))
                                            FReportImage.AddRowString("");
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMControlDelay))
                                            FReportImage.AddRowString("");
                                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMLOS))
                                            FReportImage.AddRowString(" ");

                                        noDataPrinted = true;
                                    }
                                }
                            }
                        }
                    }
                    // Reached when no computed movement matched this column's name. The approach
                    // block is filled with blanks so the column still spans the section.
                    if (!noDataPrinted)
                    {
                        FReportImage.AddRowString("");
                        FReportImage.AddRowString("");
                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.OpposingApproach))
                            FReportImage.AddRowString("");
                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.OpposingLanes))
                            FReportImage.AddRowString("");
                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingApproachLeft))
                            FReportImage.AddRowString("");
                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingLanesLeft))
                            FReportImage.AddRowString("");
                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingApproachRight))
                            FReportImage.AddRowString("");
                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ConflictingLanesRight))
                            FReportImage.AddRowString("");
                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMControlDelay))
                            FReportImage.AddRowString("");
                        if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMLOS))
                            FReportImage.AddRowString(" ");
                    }
                }
            }

            // By Lane
            FReportImage.SetCurAfterLastRow();
            // The by-lane section starts below the first section. It has its own header and label
            // column and is not tied to the movement columns above.
            FReportImage.StartNewSection();
            FReportImage.AddCurRowFormat(TLineFormat.Header);
            FReportImage.AddRowString("Lane");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.VolLeft))
                FReportImage.AddRowString("Vol Left, %");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.VolThru))
                FReportImage.AddRowString("Vol Thru, %");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.VolRight))
                FReportImage.AddRowString("Vol Right, %");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.SignControl))
                FReportImage.AddRowString("Sign Control");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.TrafficVolByLane))
                FReportImage.AddRowString("Traffic Vol by Lane");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.LTVol))
                FReportImage.AddRowString("LT Vol");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ThroughVol))
                FReportImage.AddRowString("Through Vol");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.RTVol))
                FReportImage.AddRowString("RT Vol");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.LaneFlowRate))
                FReportImage.AddRowString("Lane Flow Rate");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.GeometryGrp))
                FReportImage.AddRowString("Geometry Grp");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.DegreeOfUtil))
                FReportImage.AddRowString("Degree of Util (X)");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.DepartureHeadway))
                FReportImage.AddRowString("Departure Headway (Hd)");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.Convergence))
                FReportImage.AddRowString("Convergence, Y/N");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.Cap))
                FReportImage.AddRowString("Cap");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ServiceTime))
                FReportImage.AddRowString("Service Time");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMLaneVCRatio))
                FReportImage.AddRowString("HCM Lane V/C Ratio");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMLaneControlDelay))
                FReportImage.AddRowString("HCM Control Delay, s/veh");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMLaneLOS))
                FReportImage.AddRowString("HCM Lane LOS");
            if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCM95thQueue))
                FReportImage.AddRowString("HCM 95th-tile Q");
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();
            // Called after the lane label column is finished and before any lane columns are
            // added.
            FReportImage.AddTabs6();
            // Footnotes and the project's override flag are reset before the lane values are
            // written.
            FFootNotes = new SetOf<TFootNotesEnum>();
            SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
            numberApproaches = HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.numberOfApproaches;
            approachCounter = 0;
            // One column per lane for each computed approach, in the order the calculation holds
            // them. The number of lane columns depends on the computed structure, not on the
            // column setup used above.
            for (; approachCounter <= (numberApproaches - 1); approachCounter++)
            {
                tempApproachName_i = DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].recordName);
                numberLanes = HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].numberOfLanes;
                laneCounter = 0;
                for (; laneCounter <= (numberLanes - 1); laneCounter++)
                {
                    // Each lane column returns to the top row of this section before starting, so
                    // all lane columns line up with the label column.
                    FReportImage.ToSectionTopRow();
                    FReportImage.StartColumn();
                    tempApproachName = DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].movementsAtIntersection[laneCounter].recordName);
                    // Column heading is the approach record name plus "Ln" and the 1-based lane
                    // index. For example, record name R with laneCounter 0 gives "RLn1".
                    FReportImage.AddRowString(tempApproachName_i + "Ln" + Convert.ToString((laneCounter + 1)));
                    // Proportions are stored as fractions and shown as whole percentages rounded
                    // half away from zero. For example, 0.125 becomes 12.5 and then "13%".
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.VolLeft))
                        FReportImage.AddRowString(Convert.ToString((Math.Round(Convert.ToDouble((HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfLeftTurningVehicles * 100)), MidpointRounding.AwayFromZero))) + "%");
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.VolThru))
                        FReportImage.AddRowString(Convert.ToString((Math.Round(Convert.ToDouble((HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfThruVehicles * 100)), MidpointRounding.AwayFromZero))) + "%");
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.VolRight))
                        FReportImage.AddRowString(Convert.ToString((Math.Round(Convert.ToDouble((HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfRightTurningVehicles * 100)), MidpointRounding.AwayFromZero))) + "%");
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.SignControl))
                        FReportImage.AddRowString("Stop");
                    // Lane volume is rounded once here. The left, through and right volumes below
                    // multiply this rounded value by each proportion and round each result
                    // separately, so they need not add up to it. For example, 101 with 0.5 left
                    // and 0.5 right shows 51 and 51.
                    real_k = Math.Round(Convert.ToDouble(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].volume), MidpointRounding.AwayFromZero);
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.TrafficVolByLane))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(real_k, MidpointRounding.AwayFromZero)));
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.LTVol))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(real_k * HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfLeftTurningVehicles), MidpointRounding.AwayFromZero)));
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ThroughVol))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(real_k * HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfThruVehicles), MidpointRounding.AwayFromZero)));
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.RTVol))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(real_k * HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfRightTurningVehicles), MidpointRounding.AwayFromZero)));
                    // real_l keeps the rounded flow rate for the V/C ratio below. The Lane Flow
                    // Rate row itself re-reads and rounds the same field.
                    real_l = Math.Round(Convert.ToDouble(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].laneFlowRate), MidpointRounding.AwayFromZero);
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.LaneFlowRate))
                        FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].laneFlowRate), MidpointRounding.AwayFromZero)));
                    // Geometry group is stored per approach, so every lane of one approach shows
                    // the same code.
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.GeometryGrp))
                        FReportImage.AddRowString(AWSCCommon.GetGeometryCodeString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].GeometryGroupCode));
                    // Each CheckForNegHeadway call receives the lane's initial departure headway,
                    // the value to show and a digit count: 3 for utilization, headway, service
                    // time and queue, 0 for capacity and 1 for delay. Only the delay call passes
                    // true as the last argument.
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.DegreeOfUtil))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].degreeOfUtilization, 3, false));
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.DepartureHeadway))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, 3, false));
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.Convergence))
                    {
                        // A negative initial departure headway shows "-". Otherwise the
                        // calculation's convergence flag is shown as Yes or No.
                        if (HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway < 0.0)
                        {
                            FReportImage.AddRowString("-");
                        }
                        else if (HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].flagForConvergence == true)
                        {
                            FReportImage.AddRowString("Yes");
                        }
                        else
                        {
                            FReportImage.AddRowString("No");
                        }
                    }
                    // Raw capacity is kept in real_i as the divisor for the V/C ratio. It is not
                    // rounded, unlike the flow rate.
                    real_i = HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].capacity;
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.Cap))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].capacity, 0, false));
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.ServiceTime))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].serviceTime, 3, false));
                    // V/C is the rounded lane flow rate divided by capacity, rounded to 3 digits.
                    // For example, 450 / 600 gives 0.75. A capacity of zero or less shows "0"
                    // instead of dividing, and a negative headway shows "-".
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMLaneVCRatio))
                    {
                        if (HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway < 0.0)
                        {
                            FReportImage.AddRowString("-");
                        }
                        else if (real_i > 0.0)
                        {
                            real_j = real_l / real_i;
                            FReportImage.AddRowString(Convert.ToString(doRounder(ref real_j, 3)));
                        }
                        else
                        {
                            FReportImage.AddRowString("0");
                        }
                    }
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMLaneControlDelay))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].controlDelay, 1, true));
                    // A negative headway shows "-". A V/C value in real_j above 1.0 forces "F".
                    // Otherwise the lane LOS from the calculation is shown.
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCMLaneLOS))
                    {
                        if (HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway < 0.0)
                        {
                            FReportImage.AddRowString("-");
                        }
                        else if (real_j > 1.0)
                        {
                            FReportImage.AddRowString("F");
                        }
                        else
                        {
                            FReportImage.AddRowString(Convert.ToString(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].levelOfService_lane));
                        }
                    }
                    if (FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010AWSC].ReportRows.Contains(ReportRowType.HCM95thQueue))
                        FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, HCM2010_InStructPtrAWSC_i.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].queueLength, 3, false));
                }
            }

            // Moves below the lane columns so any Notes block starts after the whole section.
            FReportImage.ToSectionBottomRow();

            // Return code 3 still produces the full report, with the calculation's message added
            // under a Notes header.
            if (controlCode == 3)
            {
                FReportImage.AddCurRowFormat(TLineFormat.Header);
                FReportImage.AddRowString("Notes");
                FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrAWSC_i.Value.errorMessage));
            }

            // Render runs only on the successful paths: here and in the code-2 error branch.
            FReportImage.Render(FPrintContext, FReportInfo);
        }
    }
}
