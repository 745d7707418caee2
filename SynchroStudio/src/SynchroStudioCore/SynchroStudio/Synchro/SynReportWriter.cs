/*
 * Builds report pages for an intersection by filling a TSReportImage row by row: first a column of
 * row titles, then data columns that must give exactly one cell for each title. Which rows appear
 * is decided by looking up ReportRowType entries in FReportInfo.IncludedReports for a report type
 * and sub-report type, so titles and values have to use the same checks in the same order.
 * DoPrintColumnTitles writes the title column for the traffic-capacity input-data section and then
 * hands off to DoReportSetupColumns. InputGetStorageLength formats one approach's storage length
 * as a cell string. DoRunReport runs the pedestrian analysis, writes an approach section and a
 * crosswalk section into the shared FReportImage for each TWSCMinor approach, and renders the
 * image only if something was written.
 */
using System;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Helpers.Reports;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.MeasureOfEffectiveness;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : Interfaces.ISynReportWriter
    {
        /// <summary>
        /// Writes the row-title column of the input-data section into mReportImage, then sets up
        /// the data columns and returns the image's column number. Titles come in four groups
        /// headed by Intersection, Movement, Major/Minor and Approach. The group headers and the
        /// blank separator rows are always written. Each other title is added only when its
        /// ReportRowType is listed for rtTrafficCapacitySimulation/srtInputData, so the height of
        /// the column depends on the report configuration.
        /// </summary>
        protected int DoPrintColumnTitles(ref TSReportImage mReportImage, CoreIntersection DoPrintColumnTitles_node)
        {
            // With no optional rows selected, the column still holds the four group headers and
            // the separator rows, so it is never empty.
            mReportImage.AddRowString("Intersection");
            // Every check in this method reads the same included-rows set. Any column of values
            // written against these titles has to skip exactly the same rows in the same order, or
            // values land beside the wrong titles.
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtTSCDelay))
                mReportImage.AddRowString("Int Delay, s/veh");
            // Applies lfCenterDeco to the current row. The same format call follows each blank
            // separator row further down.
            mReportImage.AddCurRowFormat(TLineFormat.lfCenterDeco);


            // Movement group header. It is written unconditionally, like the other group headers.
            mReportImage.AddRowString("Movement");
            // Stores FReportImage's used-row count in laneConfigRow just before the optional Lane
            // Configurations title is added. This count and that title go through the FReportImage
            // field, while the neighbouring titles go through the mReportImage parameter. They
            // land in one image when the caller passes FReportImage by ref.
            FReportImage.laneConfigRow = FReportImage.UsedRows();
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtLaneConfigurations))
                FReportImage.AddRowString("Lane Configurations");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtTrafficFlow))
                mReportImage.AddRowString("Traffic Vol, veh/h");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtFutureFlow))
                mReportImage.AddRowString("Future Vol, veh/h");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtConflictingPeds))
                mReportImage.AddRowString("Conflicting Peds, #/hr");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtControlOld))
                mReportImage.AddRowString("Sign Control ");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtTrafChannelized))
                mReportImage.AddRowString("RT Channelized");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtStorageLength))
                mReportImage.AddRowString("Storage Length");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtStorageLanes))
                mReportImage.AddRowString("Veh in Median Storage, #");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtApproachGrade))
                mReportImage.AddRowString("Grade, %");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtPHF))
                mReportImage.AddRowString("Peak Hour Factor");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtHeavyVeh))
                mReportImage.AddRowString("Heavy Vehicles, %");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtMvmtFlow))
                mReportImage.AddRowString("Mvmt Flow");

            // This blank row closes the Movement group. It gets the same lfCenterDeco format as
            // the row after the Intersection group.
            mReportImage.AddRowString(" ");
            mReportImage.AddCurRowFormat(TLineFormat.lfCenterDeco);


            // Conflicting-flow, headway and capacity titles. The Stage 1 and Stage 2 titles are
            // indented with spaces so they read as sub-rows of the title checked just before them.
            // Each stage row has its own row type, so it can appear even when its parent row is
            // not selected.
            mReportImage.AddRowString("Major/Minor");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtConflFlowAll))
                mReportImage.AddRowString("Conflicting Flow All");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtConflFlowStg1))
                mReportImage.AddRowString("          Stage 1");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtConflFlowStg2))
                mReportImage.AddRowString("          Stage 2");

            // Critical headway rows follow the flow rows. Their two stage rows use "Stg 1" and
            // "Stg 2" in the label instead of indentation.
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtCritHdwy))
                mReportImage.AddRowString("Critical Hdwy");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtCritHdwyStg1))
                mReportImage.AddRowString("Critical Hdwy Stg 1");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtCritHdwyStg2))
                mReportImage.AddRowString("Critical Hdwy Stg 2");

            // The follow-up headway and potential capacity rows keep the same pattern: one
            // independent check for each title.
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtFollowupHdwy))
                mReportImage.AddRowString("Follow-up Hdwy");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtPotCapacity))
                mReportImage.AddRowString("Pot Cap-1 Maneuver");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtPotCapacityStg1))
                mReportImage.AddRowString("          Stage 1");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtPotCapacityStg2))
                mReportImage.AddRowString("          Stage 2");

            // The platoon-blocked and movement-capacity rows close the Major/Minor group. Their
            // Stage 1 and Stage 2 sub-rows are indented like the earlier stage rows.
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtMovCap2Pct))
                mReportImage.AddRowString("Platoon blocked, %");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtMovCap1))
                mReportImage.AddRowString("Mov Cap-1 Maneuver");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtMovCap2))
                mReportImage.AddRowString("Mov Cap-2 Maneuver");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtMovCapStg1))
                mReportImage.AddRowString("          Stage 1");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtMovCapStg2))
                mReportImage.AddRowString("          Stage 2");

            // Blank separator after the Major/Minor group, formatted like the other separators.
            mReportImage.AddRowString(" ");
            mReportImage.AddCurRowFormat(TLineFormat.lfCenterDeco);

            // Approach group: the two optional delay and LOS rows, then an unconditional blank row
            // before the section bottom.
            mReportImage.AddRowString("Approach");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtUnsigImpedenceVeh))
                mReportImage.AddRowString("HCM Ctrl Dly, s/v");
            if (FReportInfo.IncludedReports[ReportType.rtTrafficCapacitySimulation][SubReportType.srtInputData].ReportRows.Contains(ReportRowType.rtUnsigImpedenceLOS))
                mReportImage.AddRowString("HCM LOS");
            mReportImage.AddRowString(" ");
            // Marks the section bottom after the final blank row and closes the title column. This
            // has to happen before DoReportSetupColumns adds columns next to it.
            mReportImage.SetSectionBottom();
            mReportImage.FinishFirstColumn();



            // Sets up the input-data columns for this node with an empty TReportOptionsEnum set.
            DoReportSetupColumns(SubReportType.srtInputData, new SetOf<TReportOptionsEnum>(), DoPrintColumnTitles_node);

            // The column number is read from mReportImage only after DoReportSetupColumns has run,
            // so it counts whatever columns that call set up.
            return mReportImage.mReportImageColNum;
        }

        /// <summary>
        /// Returns the storage-length cell text for one direction of an approach. The result is "-"
        /// when the direction's storage type is neither left nor right storage, or when that side
        /// has fewer than one storage lane. Otherwise it is the stored length as a string. For
        /// example, a left-storage direction with mStorageLength 1500 gives "150" on a metric
        /// network and "1500" otherwise. The metric flag is read from FReportWriterNet.
        /// </summary>
        protected string InputGetStorageLength(SynchroStudioCore.Common.SupportClasses.DirectionEnum dir, SynApproach currentApproach, SynNetwork currentNetwork)
        {
            string result = string.Empty;
            SIM_StorageType tempStorageType = SIM_StorageType.tspNotStorage;
            SIM_LeftRightTypeEnum LeftRightType = SIM_LeftRightTypeEnum.lrtLeft;
            {
                // Default result for every path that finds no storage or returns early.
                result = "-";

                // currentApproach must be a CoreApproach; the cast throws InvalidCastException for
                // any other type.
                tempStorageType = ((CoreApproach)currentApproach).StorageType(dir);

                // Only the two storage types are reported. tspNotStorage and any other value leave
                // the result at "-".
                if (tempStorageType == SynchroStudioCore.Common.SupportClasses.SIM_StorageType.tspStorageLeft || tempStorageType == SynchroStudioCore.Common.SupportClasses.SIM_StorageType.tspStorageRight)
                {
                    if (tempStorageType == SynchroStudioCore.Common.SupportClasses.SIM_StorageType.tspStorageLeft)
                    {
                        // The side picked here indexes both mFStorageLanes and mStorageLength, so
                        // the lane check and the length printed refer to the same side.
                        LeftRightType = SIM_LeftRightTypeEnum.lrtLeft;
                    }
                    else
                    {
                        LeftRightType = SIM_LeftRightTypeEnum.lrtRight;
                    }
                    // A lane count of zero or less returns "-" even when a length is stored for
                    // that side.
                    if (((CoreApproach)currentApproach).mFStorageLanes[(int)LeftRightType].OverridableToInt() < 1)
                    {
                        return result;
                    }
                    if (((CoreNetwork)FReportWriterNet).mIsMetric)
                    {
                        // In metric mode the stored value is divided by 10.0 as a double, so 1505
                        // prints as "150.5". Convert.ToString uses the current culture, so the
                        // decimal separator follows it.
                        result = Convert.ToString(((CoreApproach)currentApproach).mStorageLength[(int)LeftRightType] / 10.0);
                    }
                    else
                    {
                        // Non-metric values are printed as stored, with no scaling.
                        result = Convert.ToString(((CoreApproach)currentApproach).mStorageLength[(int)LeftRightType]);
                    }
                }

                return result;
            }

        }

        /// <summary>
        /// Writes the HCM 7th Edition TWSC pedestrian report for an intersection into FReportImage
        /// and renders it through FPrintContext. Two local delegates each append one section for an
        /// approach. The approach section holds yes/no flags, K-factor, delay and LOS values. The
        /// crosswalk section holds values from the approach's first crosswalk entry. After the
        /// analysis runs and the image is cleared, slots 1 through 9 are scanned, and both sections
        /// are written for each TWSCMinor approach in index order.
        /// </summary>
        protected void DoRunReport(CoreNode oCNode)
        {
            // oCNode must be a CoreIntersection; the cast throws for any other node type.
            var aCNode = (CoreIntersection)oCNode;
            int i = 0;
            // Becomes true once any approach is written. It gates Render, so an intersection with
            // no TWSCMinor approach produces no rendered output.
            bool bSomethiingReported = false;

            // Lambda that appends one complete approach section: the title column, a four-row
            // filler column and a value column. It then moves to the section bottom and starts a
            // new section.
            DoRunReport_WriteApproachData DoRunReport_WriteApproachDataDelegate = new DoRunReport_WriteApproachData((CoreApproach aAppr, ref TSReportImage mReportImage) =>
            {
                // Maps an approach index to its direction label, e.g. index 4 gives "EB" and index
                // 8 gives "SB". Index 5 and any index outside 1..9 give an empty string.
                Func<int, string> DoRunReport_GetApproachTitle = delegate (int aApprIndex)
                {
                    string result = string.Empty;
                    switch (aApprIndex)
                    {
                        case 1: result = "NE"; break;
                        case 2: result = "NB"; break;
                        case 3: result = "NW"; break;
                        case 4: result = "EB"; break;
                        case 6: result = "WB"; break;
                        case 7: result = "SE"; break;
                        case 8: result = "SB"; break;
                        case 9: result = "SW"; break;
                        default: result = string.Empty; break;
                    };

                    return result;
                };

                // The Approach header is always written. Each optional title uses the
                // srtTSCApproach row set of rtTSCSummary. The value column below repeats every
                // check in the same order, so each value sits beside its title.
                mReportImage.AddRowString("Approach");
                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_ApprDir))
                    mReportImage.AddRowString("Approach Direction");
                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_MedianRefuge))
                    mReportImage.AddRowString("Median Refuge?");
                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_MarkedCrosswalk))
                    mReportImage.AddRowString("Marked Crosswalk?");
                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_RectFlashBeacon))
                    mReportImage.AddRowString("RRFB?");
                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_K_Factor))
                    mReportImage.AddRowString("K-Factor");
                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_Auto_Del))
                    mReportImage.AddRowString("Approach Delay(s)");
                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_Auto_LOS))
                    mReportImage.AddRowString("Level of Service");

                // The dissatisfaction and crossing-LOS titles come last. Their values are written
                // last in the value column too.
                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_AvgDissatisfactionProb))
                    mReportImage.AddRowString("Average Dissatisfaction Prob");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_HCM7th_TWSC_Ped_PedCrossingLOS))
                    mReportImage.AddRowString("Ped Crossing LOS");


                // Closes the title column before the try block. The titles stay in the image even
                // if reading a value throws later.
                mReportImage.SetSectionBottom();
                mReportImage.FinishFirstColumn();
                // -----------------------------------------


                try
                {
                    // Second column: it starts at the section top, skips the header row and holds
                    // four blank cells, however many titles were written.
                    mReportImage.StartColumn();
                    mReportImage.ToSectionTopRow();
                    mReportImage.SkipRows(1);
                    mReportImage.AddRowString(" ");
                    mReportImage.AddRowString(" ");
                    mReportImage.AddRowString(" ");
                    mReportImage.AddRowString(" ");

                    // ----------------------------------------- 
                    // All TWSC Approach reporting is done here
                    mReportImage.StartColumn();
                    // Value column: it again starts at the section top and skips one row, so the
                    // first value lines up with the first optional title under the Approach
                    // header.
                    mReportImage.ToSectionTopRow();
                    mReportImage.SkipRows(1);

                    // ---------------------------------------------------------------
                    // Approach Direction
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_ApprDir))
                    {
                        // mApproachId drives the label lookup. An id without a mapping still takes
                        // a row with an empty cell, which keeps alignment.
                        mReportImage.AddRowString(DoRunReport_GetApproachTitle(aAppr.mApproachId));
                    }

                    // ---------------------------------------------------------------
                    // Median Present?
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_MedianRefuge))
                    {
                        // Each yes/no row writes exactly one cell in either branch, keeping the
                        // number of value rows equal to the number of titles.
                        if (aAppr.GetHCM7thTWSCMedianPresent())
                            mReportImage.AddRowString("Yes");
                        else
                            mReportImage.AddRowString("No");
                    }

                    // ---------------------------------------------------------------
                    // Marked Crosswalk?
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_MarkedCrosswalk))
                    {
                        // The crosswalk marking comes from an approach flag, not from the
                        // crosswalk list used in the crosswalk section.
                        if (aAppr.GetApproachFlag(SIM_ApproachFlagEnum.HCM7thTWSCCrossWalkMarked))
                            mReportImage.AddRowString("Yes");
                        else
                            mReportImage.AddRowString("No");
                    }
                    // ---------------------------------------------------------------
                    // RRFB?
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_RectFlashBeacon))
                    {
                        // RRFB presence is read from its own approach flag and written as Yes or
                        // No.
                        if (aAppr.GetApproachFlag(SIM_ApproachFlagEnum.HCM7thTWSCCrosswalkRRFB))
                            mReportImage.AddRowString("Yes");
                        else
                            mReportImage.AddRowString("No");
                    }
                    // ---------------------------------------------------------------
                    // KFactor
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_K_Factor))
                    {
                        // Printed with two decimal places, e.g. 0.1 becomes "0.10".
                        mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.GetHCM7thTWSCKFactor()));
                    }

                    // ---------------------------------------------------------------
                    // Approach Delay
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_Auto_Del))
                    {
                        // The delay is read from approachScenario and also shown with two
                        // decimals, e.g. 7.5 becomes "7.50".
                        mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.dHCM7thTWSCPedApproachDelay));
                    }

                    // ---------------------------------------------------------------
                    // Level of Service
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_Auto_LOS))
                    {
                        // The LOS text is written exactly as stored in approachScenario.
                        mReportImage.AddRowString(aAppr.approachScenario.strHCM7thTWSCPedApproachLOS);
                    }

                    // ---------------------------------------------------------------
                    // Average Dissatisfaction Prob
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_AvgDissatisfactionProb))
                    {
                        // Converted to double, rounded to three decimals with midpoint values
                        // rounded away from zero, then printed with exactly three decimals. For
                        // example, 0.4567 becomes "0.457" and 0.5 becomes "0.500".
                        mReportImage.AddRowString(Math.Round(Convert.ToDouble(aAppr.approachScenario.fHCM7thTWSCAvgPropDissPeds), 3, MidpointRounding.AwayFromZero).ToString("F3"));
                    }

                    // ---------------------------------------------------------------
                    // Ped Crossing LOS
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCApproach].ReportRows.Contains(ReportRowType.rtApproach_HCM7th_TWSC_Ped_PedCrossingLOS))
                    {
                        // Like the approach LOS, the crossing LOS is written as stored, with no
                        // formatting.
                        mReportImage.AddRowString(aAppr.approachScenario.strHCM7thTWSCPedCrossingLOS);
                    }

                }
                catch (System.Exception ex)
                {
                    // A failure while writing values is passed to PrepareAndRaiseException with
                    // the tag HCM7thTWSC_WriteApproach at error level. Rows written before the
                    // failure remain, so the value column can end up shorter than the title
                    // column.
                    SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(Common.SupportClasses.SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thTWSC_WriteApproach", TExceptionLevel.elError, "Main");
                }

                // Runs after the try/catch whenever PrepareAndRaiseException returns. It moves to
                // the section's bottom row, starts the next section and gives its current row the
                // lfCenterDeco format.
                mReportImage.ToSectionBottomRow();
                mReportImage.StartNewSection();
                mReportImage.AddCurRowFormat(TLineFormat.lfCenterDeco);
            });

            // Lambda that appends the crosswalk section for an approach using the srtTSCCrosswalk
            // row set. It follows the same three-column layout as the approach section but ends
            // with lfNorm instead of lfCenterDeco.
            DoRunReport_WriteCrosswalkData DoRunReport_WriteCrosswalkDataDelegate = new DoRunReport_WriteCrosswalkData((CoreApproach aAppr, ref TSReportImage mReportImage) =>
            {
                // The units in these titles are fixed text. The values written below are printed
                // without any unit conversion in this code.
                mReportImage.AddRowString("Crosswalk");

                // As in the approach section, each title's check is repeated in the same order in
                // the value column.
                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Upstream_Signal_Dist))
                    mReportImage.AddRowString("Upstream Signal Dist, ft");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Xwalk_Distance))
                    mReportImage.AddRowString("Xwalk Distance, ft");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Xwalk_Width))
                    mReportImage.AddRowString("Xwalk Width, ft");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Number_Lanes))
                    mReportImage.AddRowString("Number of Lanes (#)");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Total_Ped_Cross_Rate))
                    mReportImage.AddRowString("Total Ped Cross Rate, p/h");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Ped_Equiv_Rate))
                    mReportImage.AddRowString("Pedestrian Equiv Rate, p/h");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Eff_2_Way_Flow_Rate))
                    mReportImage.AddRowString("Eff 2 Way Flow Rate, p/h");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Ped_Src_Domin_Flow))
                    mReportImage.AddRowString("Ped Src Domin Flow, p/h");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Platoon_Rate_Arriving_On_RED))
                    mReportImage.AddRowString("Platoon Rate Arriving on RED by Ped, p/h");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Adj_Factor_For_Start_Up_Lost_Time))
                    mReportImage.AddRowString("Adj Start Up Lost Time Factor");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Ped_Cross_Flow_Rate_w_Adj))
                    mReportImage.AddRowString("Ped Cross Flow Rate with Adj, p/h");

                // The titles with bracketed names and units are plain labels; nothing in this
                // method parses them.
                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Conv_Ped_Cross_Flow_Rate_to_Per_min))
                    mReportImage.AddRowString("Conv Ped Cross Flow Rate, p/min [vped]");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Ped_Jam_Density_Ckmax))
                    mReportImage.AddRowString("Ped Jam Density Ck_max (p/m)");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Ped_speed_Sigma))
                    mReportImage.AddRowString("Ped Speed Sigma [Delta]");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Predictive_Ped_Density_Ck))
                    mReportImage.AddRowString("Predictive Ped Density Ck, p/m");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Predictive_Ped_Speed_Sk))
                    mReportImage.AddRowString("Predicted Pedestrian Speed Sk, m/s");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Actual_Ln_Occupation_Time_H))
                    mReportImage.AddRowString("Actual Lane-Occupation Time, sec [H]");

                if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Required_Walk_Plus_Ped_Clearance))
                    mReportImage.AddRowString("Required Walk + Ped. Clearance, sec (ped_need)");

                // The title column is closed before the try block, so the crosswalk titles survive
                // a failure while reading values.
                mReportImage.SetSectionBottom();
                mReportImage.FinishFirstColumn();
                // -----------------------------------------


                try
                {
                    // The same four-row blank filler column as in the approach section.
                    mReportImage.StartColumn();
                    mReportImage.ToSectionTopRow();
                    mReportImage.SkipRows(1);
                    mReportImage.AddRowString(" ");
                    mReportImage.AddRowString(" ");
                    mReportImage.AddRowString(" ");
                    mReportImage.AddRowString(" ");

                    // ----------------------------------------- 
                    // All TWSC Crosswalk reporting is done here
                    mReportImage.StartColumn();
                    // The value column starts at the section top and skips the Crosswalk header
                    // row, keeping values aligned with titles.
                    mReportImage.ToSectionTopRow();
                    mReportImage.SkipRows(1);


                    // --------------------------------------------------------
                    // Upstream_Signal_Dist
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Upstream_Signal_Dist))
                    {
                        // Every crosswalk value is read from the Value of the first entry of
                        // PedCrosswalkList, and any later entries do not appear. With an empty
                        // list, each included row gets an empty cell, so alignment still holds.
                        // Values are printed with Convert.ToString in the current culture with no
                        // fixed precision.
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Upstream_Signal_Dist));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Xwalk_Distance
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Xwalk_Distance))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Xwalk_Distance));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Xwalk_Width
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Xwalk_Width))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Xwalk_Width));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Number_Lanes
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Number_Lanes))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Number_Lanes));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Total_Ped_Cross_Rate
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Total_Ped_Cross_Rate))
                    {
                        // This row prints the entry's TotalPedCrossRateProp under the Total Ped
                        // Cross Rate title.
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.TotalPedCrossRateProp));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // ---------------------------------------------------------
                    // Ped_Equiv_Rate
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Ped_Equiv_Rate))
                    {
                        // The same first-entry-or-blank pattern holds for every value row through
                        // the end of the section.
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Ped_Equiv_Rate));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Eff_2_Way_Flow_Rate
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Eff_2_Way_Flow_Rate))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Eff_2_Way_Flow_Rate));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Ped_Src_Domin_Flow
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Ped_Src_Domin_Flow))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Ped_Src_Domin_Flow));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Platoon_Rate_Arriving_On_RED
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Platoon_Rate_Arriving_On_RED))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Platoon_Rate_Arriving_On_RED));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Adj_Factor_For_Start_Up_Lost_Time
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Adj_Factor_For_Start_Up_Lost_Time))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                        {
                            // An infinite value prints as an empty cell instead of the culture's
                            // infinity text. NaN is not filtered and is printed as
                            // Convert.ToString formats it.
                            double dTemp = aAppr.PedCrosswalkList.ToList()[0].Value.Adj_Factor_For_Start_Up_Lost_Time;

                            if (Double.IsInfinity(dTemp))
                                mReportImage.AddRowString(String.Empty);
                            else
                                mReportImage.AddRowString(Convert.ToString(dTemp));
                        }
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Ped_Cross_Flow_Rate_w_Adj
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Ped_Cross_Flow_Rate_w_Adj))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                        {
                            // Same infinity filter as the start-up lost-time factor row.
                            double dTemp = aAppr.PedCrosswalkList.ToList()[0].Value.Ped_Cross_Flow_Rate_w_Adj;

                            if (Double.IsInfinity(dTemp))
                                mReportImage.AddRowString(string.Empty);
                            else
                                mReportImage.AddRowString(Convert.ToString(dTemp));
                        }
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Conv_Ped_Cross_Flow_Rate_to_Per_min
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Conv_Ped_Cross_Flow_Rate_to_Per_min))
                    {
                        // From here on, values print unfiltered, so an infinite value would appear
                        // as text.
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Conv_Ped_Cross_Flow_Rate_to_Per_min));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Ped_Jam_Density_Ckmax
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Ped_Jam_Density_Ckmax))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Ped_Jam_Density_Ckmax));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Ped_speed_Sigma
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Ped_speed_Sigma))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Ped_speed_Sigma));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Predictive_Ped_Density_Ck
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Predictive_Ped_Density_Ck))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Predictive_Ped_Density_Ck));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Predictive_Ped_Speed_Sk
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Predictive_Ped_Speed_Sk))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Predictive_Ped_Speed_Sk));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Actual_Ln_Occupation_Time_H
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Actual_Ln_Occupation_Time_H))
                    {
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Actual_Ln_Occupation_Time_H));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }

                    // --------------------------------------------------------
                    // Required_Walk_Plus_Ped_Clearance
                    if (FReportInfo.IncludedReports[ReportType.rtTSCSummary][SubReportType.srtTSCCrosswalk].ReportRows.Contains(ReportRowType.rtCrosswalk_Required_Walk_Plus_Ped_Clearance))
                    {
                        // Last value row; its order matches the last title written above.
                        if (aAppr.PedCrosswalkList.Count > 0)
                            mReportImage.AddRowString(Convert.ToString(aAppr.PedCrosswalkList.ToList()[0].Value.Required_Walk_Plus_Ped_Clearance));
                        else
                            mReportImage.AddRowString(string.Empty);
                    }


                }
                catch (System.Exception ex)
                {
                    // Crosswalk failures are reported with the tag HCM7thTWSC_WriteCrosswalk,
                    // passing SIM_FileErrors.ioeError as the level argument.
                    SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(Common.SupportClasses.SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thTWSC_WriteCrosswalk", SIM_FileErrors.ioeError, "Main");
                }

                // Uses lfNorm here, so the row after a crosswalk section is formatted differently
                // from the row after an approach section.
                mReportImage.ToSectionBottomRow();
                mReportImage.StartNewSection();
                mReportImage.AddCurRowFormat(TLineFormat.lfNorm);
            });

            // Runs the intersection's TWSC pedestrian analysis before the image is cleared and any
            // section is written. The delegates only read approachScenario and PedCrosswalkList;
            // they compute nothing themselves.
            aCNode.PerformHCM7th_TWSC_PedestrianAnalysis();
            // Discards earlier content of the shared image, so the render below holds only the
            // sections written in this call.
            FReportImage.clear();
            bSomethiingReported = false;

            // Scans indexes 1 through 9, so mApproachs must have at least ten slots; index 0 is
            // never read. Null slots and approaches of any other unsignalized type are skipped.
            for (i = 1; i <= 9; i++)
            {
                if ((aCNode.mApproachs[i] != null) && (aCNode.mApproachs[i].approachScenario.mApproachUnsigType == ApproachUnsignalizedType.TWSCMinor))
                {
                    // The titles are set again for every matching approach, with the same values
                    // each time.
                    FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                    FPrintContext.SetTitle("HCM 7th Edition TWSC-Pedestrians");
                    bSomethiingReported = true;

                    // For each approach, the approach section is written before the crosswalk
                    // section, both into FReportImage. With two TWSCMinor approaches, the image
                    // holds four sections in index order.
                    DoRunReport_WriteApproachDataDelegate((CoreApproach)aCNode.mApproachs[i], ref FReportImage); // write Approach
                    DoRunReport_WriteCrosswalkDataDelegate((CoreApproach)aCNode.mApproachs[i], ref FReportImage); // write Crosswalk data
                }
            }

            // Renders only when at least one section was written. Otherwise the cleared image is
            // left unrendered and no titles were set.
            if (bSomethiingReported)
            {
                FReportImage.Render(FPrintContext, FReportInfo);
            }
        }
    }
}
