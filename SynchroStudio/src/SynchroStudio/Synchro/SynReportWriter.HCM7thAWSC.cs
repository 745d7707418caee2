/*
 * Builds the HCM 7th all-way-stop report for one unsignalized intersection. DoReportHCM7thAWSC
 * copies the node's data into an HCM7th input structure, runs HCM_AllWayStopControl on it, writes
 * the results into the shared report image ya.FReportImage and renders it through
 * ya.FPrintContext. The report has two sections. The first is laid out over the columns that
 * DoReportSetupColumns defines for SYN_TYPE25 and shows lane-group inputs plus approach results
 * matched by name from the computed structure; the second has one column per computed lane. Each
 * section writes its label column first, then its data columns, and every row is gated by the same
 * ReportRows membership test. A status of 2 gives an error-only page; a status of 3 appends the
 * error text as a note.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using System;


namespace SynchroStudio.Synchro
{
    // ISynReportWriter
    public partial class SynReportWriter : Interfaces.ISynReportWriter
    {
        private sealed partial class ReportRun
        {
            /// <summary>
            /// Produces the all-way-stop page for one node. It returns early with a cleared image
            /// when the node is not a CoreUnsig or is not all-way stop. Otherwise it runs the HCM
            /// 7th calculation once and reads every result from the inPtr_AWSC structure, so that
            /// call must finish before any data column is written. Lane-group inputs such as
            /// volume, peak hour factor and heavy vehicles come straight from the node's lane
            /// groups instead of the computed structure.
            /// </summary>
            internal void DoReportHCM7thAWSC(CoreIntersection node)
            {
                // Index reused in two loops: first over an approach's movements while matching
                // names, then over an approach's lanes in the lane section.
                int lgLaneNum = 0;

                // Direction of the current report column, passed to GetLG, MovementStr and
                // GetShareDirections; it is read from the same mReportColumnDir entry as SPDir.
                DirectionEnum sCDir = 0;

                // Approach id of the current report column; it is 1-based, because it indexes
                // APPROACH_WORLD_POINT_LABELS after subtracting one.
                int sAppId = 0;

                SynchroStudioCore.Synchro.SynLaneGroup lngrp;

                SynchroStudioCore.Synchro.SynApproach sApp;

                // Holds the approach label built from sAppId in the first section and the computed
                // approach's record name in the lane section; it is compared against record names
                // from the HCM structure.
                string appNameOpp = string.Empty;
                // Movement name: approach label plus direction string in the first section, a
                // lane's movement record name in the second.
                string appNameCur = string.Empty;
                // Scratch holder for each computed approach's record name during the name-matching
                // search.
                string appNameConflictingLeft = string.Empty;
                // Direction string for SPDir; appended to the approach label to form the movement
                // name that is searched for.
                string sNameLeft = string.Empty;

                // Direction on sApp to be worked on
                DirectionEnum SPDir = 0;

                // Count from numberOfLanes of the computed approach being scanned; bounds the
                // inner loops.
                int lNum = 0;

                // Loop bound: the report column count in the first section, the number of computed
                // approaches in the lane section.
                int i1 = 0;

                // Loop index paired with i1: column index first, approach index later.
                int i2 = 0;

                // Movement flow shown in the "Mvmt Flow" row; reset for each column and filled by
                // one of the two peak-hour-factor branches.
                int i4 = 0;

                // Index over the computed approaches while searching for the one whose record name
                // matches the current column's approach label.
                int i5 = 0;

                // Number of approaches in the computed structure; the name search runs over all of
                // them for every column.
                int unOptAppNum = 0;

                // Lane configuration text: lane count, optionally wrapped with "<" and ">"
                // shared-lane marks.
                string t1 = string.Empty;

                // Becomes true once the name search has written the approach rows for this column;
                // if it stays false, blanks are written in their place.
                bool printApproach = false;

                // OUTPUT VARIABLES
                double volume = 0d;

                // Rounded lane flow rate, kept as the numerator of the V/C ratio.
                double laneFlowRate1 = 0d;

                // V/C ratio (rounded flow over capacity). It is reassigned only inside the V/C
                // row, and the lane LOS test reads whatever value it holds at that point.
                double laneFlowRate2 = 0d;

                // Despite its name, holds the lane's capacity from the computed structure; V/C is
                // computed only when it is above zero.
                double satFlowRate = 0d;

                // Filled by InitializeIntersectionData through its ref argument; every later read
                // goes through its Value.
                HCM7th_InStructPtrAWSC inPtr_AWSC = null;

                HCM7th_AWSCSupport aWSC_Sup = new HCM7th_AWSCSupport();

                // Result code of HCM_AllWayStopControl: 2 ends the report with only the error
                // text, 3 adds that text as a note at the end, and any other value gives the full
                // report without notes.
                int i3AWSC_Status = 0;

                // Both are filled by GetShareDirections for the current column direction. The lane
                // groups at these directions decide the shared-lane marks: newDir gives the
                // leading "<", oldDir the trailing ">".
                DirectionEnum oldDir = 0;

                DirectionEnum newDir = 0;

                // Rounding helper used only for the V/C ratio; it forwards the value and digit
                // count to HCM7thAWSCSupportUnit.CheckForNegHeadway with false as the third
                // argument.
                DoRunReport_DoRounder DoRunReport_Rounder = delegate (ref double a, int num)
                {
                    return HCM7thAWSCSupportUnit.CheckForNegHeadway(a, num, false);
                };

                // The image is cleared before the type checks, so a node that is skipped leaves an
                // empty image rather than a previous node's report.
                ya.FReportImage.clear();
                // Only unsignalized nodes can be all-way stop; any other node type gets no report.
                if ((!(node is CoreUnsig)))
                {
                    return;
                }

                // Unsignalized nodes that are not all-way stop (for example, two-way stop) are
                // left to other report code.
                if ((!HCM7th_AWSCSupport.IsCurrentIntersectionAllWayStop(node)))
                {
                    return;
                }

                // The secondary title carries the intersection name from oCNode; the primary title
                // is set after the calculation.
                ya.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                // Must run before the analysis period is written below, because it is this call
                // that assigns inPtr_AWSC.
                aWSC_Sup.InitializeIntersectionData(node, ref inPtr_AWSC);
                // The scenario's analysis period in minutes is stored in the structure before the
                // calculation receives it by ref.
                inPtr_AWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = ((CoreNetwork)ya.FReportWriterNet).networkScenario.mAnalysisPeriodMins;
                // The whole computation happens in this one call; everything written afterwards
                // reads results out of inPtr_AWSC.Value.
                i3AWSC_Status = HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref inPtr_AWSC.Value);
                // Status 2: the page is reduced to the title and the error text with no column
                // header, and it is rendered straight away.
                if ((i3AWSC_Status == 2))
                {
                    ya.FReportImage.title = string.Empty;
                    ya.FPrintContext.SetTitle("HCM 7th AWSC");
                    ya.FReportImage.NoColumnHeader();
                    // errorMessage is a signed-byte buffer in the structure, so it is turned into
                    // a .NET string before being written as a row.
                    ya.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(inPtr_AWSC.Value.errorMessage));
                    ya.FReportImage.Render(ya.FPrintContext, ya.FReportInfo);
                    return;
                }

                // Normal path: the label column of the first section starts here. Each optional
                // label is added only when its row type is in the SYN_TYPE25 ReportRows set, and
                // the data loop below uses the same checks.
                ya.FReportImage.title = string.Empty;
                ya.FPrintContext.SetTitle("HCM 7th AWSC");
                ya.FReportImage.AddRowString("Intersection");
                // Intersection-wide delay and LOS labels; their values are written only in the
                // first data column.
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                    .Contains(ReportRowType.SYN_ROW600))
                {
                    ya.FReportImage.AddRowString("Intersection Delay, s/veh");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                   .Contains(ReportRowType.SYN_ROW601))
                {
                    ya.FReportImage.AddRowString("Intersection LOS");
                }

                // Blank spacer row under the intersection rows; each data column writes a matching
                // empty string before its lane-group rows.
                ya.FReportImage.AddRowString(string.Empty);
                // Starts the movement block with a name-line format before its "Movement" heading.
                ya.FReportImage.AddCurRowFormat(TLineFormat.ReportNameLineWFourLinesOneDown);
                ya.FReportImage.AddRowString("Movement");
                // Records the image's used-row count just after the Movement heading, so the
                // lane-configuration row position is known to the image.
                ya.FReportImage.laneConfigRow = ya.FReportImage.UsedRows();
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                   .Contains(ReportRowType.SYN_ROW0))
                {
                    ya.FReportImage.AddRowString("Lane Configurations");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                  .Contains(ReportRowType.SYN_ROW331))
                {
                    ya.FReportImage.AddRowString("Traffic Vol, veh/h");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                 .Contains(ReportRowType.SYN_ROW332))
                {
                    ya.FReportImage.AddRowString("Future Vol, veh/h");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                  .Contains(ReportRowType.SYN_ROW24))
                {
                    ya.FReportImage.AddRowString("Peak Hour Factor");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                 .Contains(ReportRowType.SYN_ROW333))
                {
                    ya.FReportImage.AddRowString("Heavy Vehicles, %");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                  .Contains(ReportRowType.SYN_ROW336))
                {
                    ya.FReportImage.AddRowString("Mvmt Flow");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                  .Contains(ReportRowType.SYN_ROW337))
                {
                    ya.FReportImage.AddRowString("Number of Lanes");
                }
                // The approach block starts here. Its values come from the computed structure, not
                // from the lane groups.
                ya.FReportImage.AddCurRowFormat(TLineFormat.ReportNameLineWFourLinesOneDown);
                ya.FReportImage.AddRowString("Approach");
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                  .Contains(ReportRowType.SYN_ROW342))
                {
                    ya.FReportImage.AddRowString("Opposing Approach");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                  .Contains(ReportRowType.SYN_ROW343))
                {
                    ya.FReportImage.AddRowString("Opposing Lanes");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                .Contains(ReportRowType.SYN_ROW344))
                {
                    ya.FReportImage.AddRowString("Conflicting Approach Left");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                .Contains(ReportRowType.SYN_ROW345))
                {
                    ya.FReportImage.AddRowString("Conflicting Lanes Left");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                .Contains(ReportRowType.SYN_ROW346))
                {
                    ya.FReportImage.AddRowString("Conflicting Approach Right");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                .Contains(ReportRowType.SYN_ROW347))
                {
                    ya.FReportImage.AddRowString("Conflicting Lanes Right");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                .Contains(ReportRowType.SYN_ROW348))
                {
                    ya.FReportImage.AddRowString("HCM Control Delay, s/veh");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows
                .Contains(ReportRowType.SYN_ROW349))
                {
                    ya.FReportImage.AddRowString("HCM LOS");
                }

                // Closes the label column. DoReportSetupColumns then fills mReportImageColNum,
                // mReportColumnAppId and mReportColumnDir, which the column loop reads.
                ya.FReportImage.SetSectionBottom();
                ya.FReportImage.FinishFirstColumn();
                ya.DoReportSetupColumns(SubReportType.SYN_TYPE25, default(SetOf<TReportOptionsEnum>), node);
                i1 = ya.FReportImage.mReportImageColNum;
                i2 = 0;
                // One pass per report column. Each pass starts a new column at the first row and
                // writes its rows in the same order as the label column.
                while ((i2 <= (i1 - 1)))
                {
                    ya.FReportImage.StartColumn();
                    ya.FReportImage.SetCurFirstRow();
                    // Approach id and direction identify the column's lane group; SPDir and sCDir
                    // get the same value.
                    sAppId = ya.FReportImage.mReportColumnAppId[i2];
                    SPDir = ya.FReportImage.mReportColumnDir[i2];
                    sCDir = ya.FReportImage.mReportColumnDir[i2];
                    // Empty cell beside the "Intersection" heading.
                    ya.FReportImage.AddRowString(string.Empty);
                    printApproach = false;
                    // Only the first column carries the intersection delay and LOS values. The
                    // other columns write blanks under the same row checks, so the later rows stay
                    // aligned.
                    if ((i2 == 0))
                    {
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW600))
                        {
                            // controlDelay_intersection is converted with the default formatting;
                            // no rounding is applied here.
                            ya.FReportImage.AddRowString(System.Convert.ToString(inPtr_AWSC.Value.IntersectionInformation.controlDelay_intersection));
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW601))
                        {
                            ya.FReportImage.AddRowString(System.Convert.ToString(inPtr_AWSC.Value.IntersectionInformation.levelOfService_intersection));
                        }
                    }
                    else
                    {
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW600))
                        {
                            ya.FReportImage.AddRowString(string.Empty);
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW601))
                        {
                            ya.FReportImage.AddRowString(string.Empty);
                        }
                    }
                    // Matches the blank spacer row in the label column.
                    ya.FReportImage.AddRowString(string.Empty);
                    // GetLG may return null for a column without a lane group; in that case
                    // nothing more is written to this column after the spacer.
                    lngrp = ((SynchroStudioCore.Synchro.SynLaneGroup)(((CoreNode)node).GetLG(sAppId, sCDir)));
                    if ((lngrp != null))
                    {
                        // Movement name for the "Movement" row, built from approach id and
                        // direction.
                        ya.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.MovementStr(sAppId, sCDir));
                        sApp = lngrp.SLaneGroupSApproach();
                        // The lane count is cast to int before formatting, so any fraction is
                        // dropped.
                        t1 = (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(((int)(((CoreLaneGroup)lngrp).mLaneGroupLanesNumber))));
                        ((CoreApproach)sApp).GetShareDirections(sCDir, ref oldDir, ref newDir);
                        // Lane-count text with shared marks: for a 1-lane group whose newDir and
                        // oldDir groups are both shared by settings, t1 becomes "<1>"; with only
                        // oldDir shared it becomes "1>". A direction of 0 means no neighbour and
                        // adds no mark.
                        if (((newDir != 0)
                                    && ((CoreApproach)sApp).lngrps[((int)(newDir))].mIsSharedBySettings))
                        {
                            t1 = ("<" 
                                        + t1);
                        }
                        if (((oldDir != 0)
                                    && ((CoreApproach)sApp).lngrps[((int)(oldDir))].mIsSharedBySettings))
                        {
                            t1 = (t1 + ">");
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW0))
                        {
                            ya.FReportImage.AddRowString(t1);
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW331))
                        {
                            // The lane-group volume is cast to int, which truncates: 250.7 appears
                            // as 250.
                            ya.FReportImage.AddRowInteger(((int)(((CoreLaneGroup)(lngrp)).laneGroupScenario.mLaneGroupVolume)), 0);
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW332))
                        {
                            ya.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume((CoreLaneGroup)lngrp), 0);
                        }
                        // i4 is reset so a column never shows the previous column's flow.
                        i4 = 0;
                        // When the analysis period reaches ANALYSIS_TIME_PHF_LIMIT, the peak hour
                        // factor row shows the constant PEAK_HOUR_FACTOR_MAX_INT and the flow is
                        // the unadjusted future volume. Shorter periods show the lane group's own
                        // factor and use the future adjusted flow rate.
                        if ((((CoreNetwork)ya.FReportWriterNet).networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT))
                        {
                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW24))
                            {
                                ya.FReportImage.AddRowInteger(SynConstants.PEAK_HOUR_FACTOR_MAX_INT, 0);
                            }
                            i4 = SynTIAIntegrationDMUnit.GetFutureVolume((CoreLaneGroup)lngrp);
                        }
                        else
                        {
                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW24))
                            {
                                // The lane group's own factor is written with 2 as the second
                                // argument, where the constant above uses 0.
                                ya.FReportImage.AddRowInteger(((CoreLaneGroup)lngrp).GetPeakHourFactor(), 2);
                            }
                            i4 = SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate((CoreLaneGroup)lngrp);
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW333))
                        {
                            ya.FReportImage.AddRowInteger(((CoreLaneGroup)lngrp).laneGroupScenario.mHeavyVehicles, 0);
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW336))
                        {
                            // Mvmt Flow prints i4 from whichever branch ran above.
                            ya.FReportImage.AddRowInteger(i4, 0);
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW337))
                        {
                            ya.FReportImage.AddRowInteger(((int)(((CoreLaneGroup)(lngrp)).mLaneGroupLanesNumber)), 0);
                        }
                        // Approach label and direction string are looked up with 1-based values
                        // made 0-based. Joined together, they must equal a movement record name in
                        // the computed structure for the approach rows to appear.
                        appNameOpp = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[(sAppId - 1)];
                        sNameLeft = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[((int)(SPDir) - 1)];
                        appNameCur = (appNameOpp + sNameLeft);
                        // Search over the computed approaches for the one whose record name equals
                        // this column's approach label.
                        unOptAppNum = inPtr_AWSC.Value.IntersectionInformation.numberOfApproaches;
                        i5 = 0;
                        while ((i5 <= (unOptAppNum - 1)))
                        {
                            appNameConflictingLeft = SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].recordName);
                            // Only an approach with a matching record name is scanned for
                            // movements; the other approaches are skipped.
                            if (appNameOpp == appNameConflictingLeft)
                            {
                                lNum = inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].numberOfLanes;
                                lgLaneNum = 0;
                                while ((lgLaneNum <= (lNum - 1)))
                                {
                                    // Looks for this column's movement name among the first
                                    // numberOfLanes movement records of the matched approach.
                                    if (SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].movementsAtIntersection[lgLaneNum].recordName) == appNameCur)
                                    {
                                        // Approach-level values are written only in the column
                                        // whose movement is the approach's first movement record.
                                        // The approach's other movement columns get blanks, so
                                        // each approach shows its values once.
                                        if ((lgLaneNum == 0))
                                        {
                                            ya.FReportImage.AddRowString(appNameOpp);
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW342))
                                            {
                                                ya.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].ApproachRecordName_Opposing));
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW343))
                                            {
                                                ya.FReportImage.AddRowString(Convert.ToString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].numberOfLanes_Opposing));
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW344))
                                            {
                                                ya.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].ApproachRecordName_conflictingLeft));
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW345))
                                            {
                                                ya.FReportImage.AddRowString(Convert.ToString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].numberOfLanes_ConflictingLeft));
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW346))
                                            {
                                                ya.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].ApproachRecordName_conflictingRight));
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW347))
                                            {
                                                ya.FReportImage.AddRowString(Convert.ToString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].numberOfLanes_ConflictingRight));
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW348))
                                            {
                                                // CheckForNegControlDelay formats the approach delay
                                                // with 1 as its digit argument.
                                                ya.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.CheckForNegControlDelay(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].controlDelay_approach, 1));
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW349))
                                            {
                                                // A negative approach control delay shows "-" in
                                                // place of the approach LOS.
                                                if ((inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].controlDelay_approach < 0))
                                                {
                                                    ya.FReportImage.AddRowString("-");
                                                }
                                                else
                                                {
                                                    ya.FReportImage.AddRowString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i5].levelOfService_approach.ToString());
                                                }
                                            }
                                            // Marks that approach rows were written so the
                                            // fallback blanks below are not added as well.
                                            printApproach = true;
                                        }
                                        else
                                        {
                                            // Column for a later movement of the same approach:
                                            // the approach rows are filled with blanks under the
                                            // same row checks. The LOS row gets a single space.
                                            ya.FReportImage.AddRowString(string.Empty);
                                            ya.FReportImage.AddRowString(string.Empty);
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW342))
                                            {
                                                ya.FReportImage.AddRowString(string.Empty);
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW343))
                                            {
                                                ya.FReportImage.AddRowString(string.Empty);
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW344))
                                            {
                                                ya.FReportImage.AddRowString(string.Empty);
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW345))
                                            {
                                                ya.FReportImage.AddRowString(string.Empty);
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW346))
                                            {
                                                ya.FReportImage.AddRowString(string.Empty);
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW347))
                                            {
                                                ya.FReportImage.AddRowString(string.Empty);
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW348))
                                            {
                                                ya.FReportImage.AddRowString(string.Empty);
                                            }
                                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW349))
                                            {
                                                ya.FReportImage.AddRowString(" ");
                                            }
                                            // This path also sets printApproach, because blanks
                                            // have already been written for the approach rows.
                                            printApproach = true;
                                        }
                                    }
                                    lgLaneNum = (lgLaneNum + 1);
                                }
                            }
                            i5 = (i5 + 1);
                        }
                        // No computed movement matched this column's name, so the approach rows
                        // are filled with blanks; the LOS row again gets a single space.
                        if ((printApproach == false))
                        {
                            ya.FReportImage.AddRowString(string.Empty);
                            ya.FReportImage.AddRowString(string.Empty);
                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW342))
                            {
                                ya.FReportImage.AddRowString(string.Empty);
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW343))
                            {
                                ya.FReportImage.AddRowString(string.Empty);
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW344))
                            {
                                ya.FReportImage.AddRowString(string.Empty);
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW345))
                            {
                                ya.FReportImage.AddRowString(string.Empty);
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW346))
                            {
                                ya.FReportImage.AddRowString(string.Empty);
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW347))
                            {
                                ya.FReportImage.AddRowString(string.Empty);
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW348))
                            {
                                ya.FReportImage.AddRowString(string.Empty);
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW349))
                            {
                                ya.FReportImage.AddRowString(" ");
                            }
                        }
                    }
                    i2 = (i2 + 1);
                }
                // Moves past the deepest row of the first section so the lane section starts below
                // every column written above.
                ya.FReportImage.SetCurAfterLastRow();
                ya.FReportImage.StartNewSection();
                ya.FReportImage.AddCurRowFormat(TLineFormat.ReportNameLineWFourLinesOneDown);
                // Label column of the lane section. Each row is gated by the same ReportRows check
                // that guards its value in the lane loop.
                ya.FReportImage.AddRowString("Lane");
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW463))
                {
                    ya.FReportImage.AddRowString("Vol Left, %");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW464))
                {
                    ya.FReportImage.AddRowString("Vol Thru, %");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW465))
                {
                    ya.FReportImage.AddRowString("Vol Right, %");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW466))
                {
                    ya.FReportImage.AddRowString("Sign Control");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW467))
                {
                    ya.FReportImage.AddRowString("Traffic Vol by Lane");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW468))
                {
                    ya.FReportImage.AddRowString("LT Vol");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW469))
                {
                    ya.FReportImage.AddRowString("Through Vol");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW470))
                {
                    ya.FReportImage.AddRowString("RT Vol");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW471))
                {
                    ya.FReportImage.AddRowString("Lane Flow Rate");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW472))
                {
                    ya.FReportImage.AddRowString("Geometry Grp");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW473))
                {
                    ya.FReportImage.AddRowString("Degree of Util (X)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW474))
                {
                    ya.FReportImage.AddRowString("Departure Headway (Hd)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW475))
                {
                    ya.FReportImage.AddRowString("Convergence, Y/N");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW477))
                {
                    ya.FReportImage.AddRowString("Cap");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW478))
                {
                    ya.FReportImage.AddRowString("Service Time");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW479))
                {
                    ya.FReportImage.AddRowString("HCM Lane V/C Ratio");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW480))
                {
                    ya.FReportImage.AddRowString("HCM Control Delay, s/veh");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW482))
                {
                    ya.FReportImage.AddRowString("HCM Lane LOS");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW483))
                {
                    ya.FReportImage.AddRowString("HCM 95th-tile Q");
                }
                // Closes the lane-section label column before any per-lane columns are started.
                ya.FReportImage.SetSectionBottom();
                ya.FReportImage.FinishFirstColumn();
                // Tab layout for the lane columns that follow.
                ya.FReportImage.AddTabs6();
                // Footnote flags and the project-wide overridden-value flag are cleared before the
                // lane values are written.
                ya.FFootNotes = default(SetOf<TFootNotesEnum>);
                SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                // Lane columns are driven by the computed structure: one column per lane of each
                // approach, in approach order.
                i1 = inPtr_AWSC.Value.IntersectionInformation.numberOfApproaches;
                i2 = 0;
                while ((i2 <= (i1 - 1)))
                {
                    appNameOpp = SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].recordName);
                    lNum = inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].numberOfLanes;
                    lgLaneNum = 0;
                    while ((lgLaneNum <= (lNum - 1)))
                    {
                        // Each lane column begins at the top of the lane section, beside the
                        // labels.
                        ya.FReportImage.ToSectionTopRow();
                        ya.FReportImage.StartColumn();
                        // appNameCur is refreshed for each lane from the movement record at the
                        // same index.
                        appNameCur = SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].movementsAtIntersection[lgLaneNum].recordName);
                        // Column heading: the approach record name, then "Ln" and the 1-based lane
                        // number; for an approach named "X", lane index 0 gives "XLn1".
                        ya.FReportImage.AddRowString((appNameOpp 
                                        + ("Ln" 
                                        + Convert.ToString((lgLaneNum + 1)))));
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW463))
                        {
                            // Proportions are scaled to percent and rounded away from zero: 0.125
                            // gives 12.5, which rounds to 13 and prints as "13%".
                            ya.FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].proportionOfLeftTurningVehicles * 100d), MidpointRounding.AwayFromZero)) + "%");
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW464))
                        {
                            ya.FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].proportionOfThruVehicles * 100d), MidpointRounding.AwayFromZero)) + "%");
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW465))
                        {
                            ya.FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].proportionOfRightTurningVehicles * 100d), MidpointRounding.AwayFromZero)) + "%");
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW466))
                        {
                            // Every lane in this report is shown as "Stop"; no per-lane value is
                            // read.
                            ya.FReportImage.AddRowString("Stop");
                        }

                        // The lane volume is rounded once here, and the turning volumes below
                        // multiply this rounded value.
                        volume = Math.Round(Convert.ToDouble(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].volume), MidpointRounding.AwayFromZero);
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW467))
                        {
                            ya.FReportImage.AddRowString(System.Convert.ToString(Math.Round(volume, MidpointRounding.AwayFromZero)));
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW468))
                        {
                            // Left-turn volume = rounded volume × left proportion, rounded again:
                            // 101 × 0.25 = 25.25 prints as 25. The through and right volumes are
                            // computed the same way.
                            ya.FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(volume * inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].proportionOfLeftTurningVehicles), MidpointRounding.AwayFromZero)));
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW469))
                        {
                            ya.FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(volume * inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].proportionOfThruVehicles), MidpointRounding.AwayFromZero)));
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW470))
                        {
                            ya.FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(volume * inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].proportionOfRightTurningVehicles), MidpointRounding.AwayFromZero)));
                        }

                        // The rounded flow rate is kept for the V/C ratio, whether or not the flow
                        // rate row is shown.
                        laneFlowRate1 = Math.Round(Convert.ToDouble(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].laneFlowRate), MidpointRounding.AwayFromZero);
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW471))
                        {
                            ya.FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].laneFlowRate), MidpointRounding.AwayFromZero)));
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW472))
                        {
                            // The geometry group code belongs to the approach, so every lane of an
                            // approach shows the same value.
                            ya.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.GetGeometryCodeString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].GeometryGroupCode));
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW473))
                        {
                            // Degree of utilization is passed to CheckForNegHeadway together with
                            // the lane's initial departure headway and 3 as the digit count. The
                            // same pattern is used for the headway, capacity, service time, delay
                            // and queue rows.
                            ya.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.CheckForNegHeadway(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].initialDepartureHeadway, inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].degreeOfUtilization, 3, false));
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW474))
                        {
                            // The departure headway row passes initialDepartureHeadway as both the
                            // guard and the value.
                            ya.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.CheckForNegHeadway(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].initialDepartureHeadway, inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].initialDepartureHeadway, 3, false));
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW475))
                        {
                            // A negative initial departure headway shows "-" in place of the
                            // convergence flag; otherwise the numeric flag is turned into Yes or
                            // No.
                            if ((inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].initialDepartureHeadway < 0))
                            {
                                ya.FReportImage.AddRowString("-");
                            }
                            else
                            {
                                if (Convert.ToBoolean(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].flagForConvergence))
                                {
                                    ya.FReportImage.AddRowString("Yes");
                                }
                                else
                                {
                                    ya.FReportImage.AddRowString("No");
                                }
                            }
                        }
                        // Capacity is read for every lane, even when the capacity row is hidden,
                        // because the V/C ratio divides by it.
                        satFlowRate = Convert.ToDouble(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].capacity);
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW477))
                        {
                            // Capacity is passed with 0 as its digit count.
                            ya.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.CheckForNegHeadway(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].initialDepartureHeadway, inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].capacity, 0, false));
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW478))
                        {
                            ya.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.CheckForNegHeadway(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].initialDepartureHeadway, inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].serviceTime, 3, false));
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW479))
                        {
                            // V/C shows "-" for a negative headway. A capacity of zero or less
                            // prints "0", so it is never divided by. Otherwise the rounded flow is
                            // divided by capacity: 450 / 600 = 0.75, passed through the rounding
                            // delegate with 3 digits.
                            if ((inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].initialDepartureHeadway < 0))
                            {
                                ya.FReportImage.AddRowString("-");
                            }
                            else
                            {
                                if ((satFlowRate > 0d))
                                {
                                    laneFlowRate2 = (laneFlowRate1 / satFlowRate);
                                    ya.FReportImage.AddRowString(System.Convert.ToString(DoRunReport_Rounder(ref laneFlowRate2, 3)));
                                }
                                else
                                {
                                    ya.FReportImage.AddRowString("0");
                                }
                            }
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW480))
                        {
                            // Lane control delay is the only lane row that passes true as the last
                            // argument to CheckForNegHeadway; it uses 1 as the digit count.
                            ya.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.CheckForNegHeadway(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].initialDepartureHeadway, inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].controlDelay, 1, true));
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW482))
                        {
                            // Lane LOS is "-" for a negative headway and "F" when laneFlowRate2 is
                            // above 1. Otherwise the computed levelOfService_lane is shown.
                            // laneFlowRate2 is set only in the V/C row above, so that row's
                            // visibility and outcome change what this test sees.
                            if ((inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].initialDepartureHeadway < 0))
                            {
                                ya.FReportImage.AddRowString("-");
                            }
                            else
                            {
                                if ((laneFlowRate2 > 1))
                                {
                                    ya.FReportImage.AddRowString("F");
                                }
                                else
                                {
                                    ya.FReportImage.AddRowString(Convert.ToString(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].levelOfService_lane));
                                }
                            }
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.SYN_TYPE8][SubReportType.SYN_TYPE25].ReportRows.Contains(ReportRowType.SYN_ROW483))
                        {
                            // The 95th-percentile queue is passed with 3 as its digit count.
                            ya.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.CheckForNegHeadway(inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].initialDepartureHeadway, inPtr_AWSC.Value.IntersectionInformation.approachesAtIntersection[i2].lanesAtIntersection[lgLaneNum].queueLength, 3, false));
                        }
                        lgLaneNum = (lgLaneNum + 1);
                    }
                    i2 = (i2 + 1);
                }
                // Moves below the lane section so a note, if any, lands after all lane columns.
                ya.FReportImage.ToSectionBottomRow();
                // Status 3 keeps the full report but adds the calculation's error text under a
                // "Notes" heading.
                if ((i3AWSC_Status == 3))
                {
                    ya.FReportImage.AddCurRowFormat(TLineFormat.ReportNameLineWFourLinesOneDown);
                    ya.FReportImage.AddRowString("Notes");
                    ya.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(inPtr_AWSC.Value.errorMessage));
                }
                // Renders the finished image with the current print context and report settings;
                // the error path renders through the same call.
                ya.FReportImage.Render(ya.FPrintContext, ya.FReportInfo);
            }
        }
    }
}
