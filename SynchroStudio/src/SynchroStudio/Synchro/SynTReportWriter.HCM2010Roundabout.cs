/*
 * Builds the HCM 2010 roundabout detail report for one intersection and renders it through the
 * report writer's shared FReportImage and FPrintContext. The method checks that the node is an
 * unsignalized node with circle control and that an HCM2010_Roundabout can be bound to it and
 * passes validation. It then writes the row labels as the first column and asks
 * DoReportSetupColumns for the data columns, each tagged with an approach id and a lane direction.
 * Each column is filled top to bottom: intersection results go only in the first column, approach
 * results go only in through columns, and a lane block is chosen by direction. The image is
 * rendered after the loop, including when the loop raised an error that the error handler returned
 * from.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

namespace SynchroStudio.Synchro
{
    /// <summary>
    ///     Class to handle Report Writer functions
    /// </summary>
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {
            /// <summary>
            /// Fills writer.FReportImage with a roundabout report for node and renders it. Every
            /// early return happens after the image has been cleared, so an unsuitable or invalid
            /// node leaves the image empty or holding only its title. The rows are positional: each
            /// data column must add its cells in the same order as the labels written below,
            /// because nothing else ties a cell to its label.
            /// </summary>
            internal void DoCreateReportHCM2010Roundabout(CoreIntersection
                node)
            {
                // Lane record for the lane block of the current column; it is reassigned from the
                // leg's mRoundaboutLanes each time a left, through or right column is handled, and
                // is not read in other columns.
                HCM2010_RoundaboutLane
                    oLane =
                        default(HCM2010_RoundaboutLane);
                // Lane direction of the current column, read from mReportColumnDir; it decides
                // whether the approach block is filled and which lane record feeds the lane block.
                DirectionEnum
                    ucDir =
                        DirectionEnum.LN_NONE;
                // Approach id of the current column. It indexes mRoundaboutLegs and
                // node.mApproachs directly, but APPROACH_WORLD_POINT_LABELS at apId - 1, so the
                // label table is read one position lower than the leg arrays.
                int
                    apId =
                        0;
                // Column index for the fill loop; column 0 is the only one that receives the
                // intersection delay and LOS.
                int
                    lnIndex =
                        0;
                // Text built from move bit flags, always in the order L, T, R; it is reset to
                // empty before each flag set is decoded so designated and assumed moves do not run
                // together.
                String
                    moves =
                        String
                            .Empty;
                // Copy of a lane's designated or assumed move flags, tested bit by bit with the
                // HCM_RB_*_MOVE masks.
                int
                    rbMoves =
                        0;
                // Lane type used to look up the printed lane name in HCM_RB_LANE_TYPE_NAME; each
                // branch sets it before the lookup, so its starting value is never printed.
                HCM2010_RoundaboutLaneType
                    rblt =
                        HCM2010_RoundaboutLaneType
                            .RB_LEFT_LANE;

                // Number of data columns, captured once after DoReportSetupColumns so the loop
                // bound does not change while columns are being added.
                int
                    tmpColNum =
                        0;

                // Clears any earlier report before the checks, so each return below leaves no
                // stale content behind.
                writer
                    .FReportImage
                    .clear();
                // Only unsignalized nodes are reported here; any other node type returns with an
                // empty image.
                if (!(node is
                    CoreUnsig))
                {
                    return;
                }

                // Among unsignalized nodes, only those whose control type is
                // CIRCLE_CONTROLLER_TYPE are treated as roundabouts.
                if (node
                        .nodeScenario
                        .mUnsigNodeType !=
                    ControlTypeEnum
                        .CIRCLE_CONTROLLER_TYPE)
                {
                    return;
                }
                // The roundabout model is built over the writer's network and supplies every
                // computed value printed below.
                HCM2010_Roundabout
                    rnd1 =
                        new
                            HCM2010_Roundabout(writer
                                .FReportWriterNet);
                // Binds the model to this node by id; when binding fails the method stops before
                // any title or rows are written.
                if (!rnd1
                        .SetRoundaboutNode(writer
                                .FReportWriterNet,
                            node
                                .mNodeId))
                {
                    return;
                }

                // Clears the image title so the header comes only from the print context titles
                // set next.
                writer
                    .FReportImage
                    .title =
                    string
                        .Empty;
                // Resets the print context to its standard tab layout before titles are set.
                writer
                    .FPrintContext
                    .StdTabs(false);
                // Sets the report heading; it is set before validation, so an invalid roundabout
                // returns after the heading is in place but before any rows are added.
                writer
                    .FPrintContext
                    .SetTitle("HCM 2010 Roundabout");
                // Validation result as text; the writer's IsRoundaboutInvalid judges this string,
                // so the model itself does not stop the report.
                String
                    ripInfo =
                        rnd1
                            .IsValidHCMRoundabout((CoreUnsig)node);
                // An invalid roundabout ends the report here, before the legs are calculated and
                // before any rows exist.
                if (writer
                        .IsRoundaboutInvalid(ripInfo))
                {
                    return;
                }

                // The second title line is taken from writer.oCNode rather than from the node
                // argument.
                writer
                    .FPrintContext
                    .SetTitle2(writer.oCNode
                        .GetIntNameEx(true));
                // Runs before the column loop, which reads the per-leg fields of mRoundaboutLegs
                // (entry lanes, flows, delays, lanes) that this model holds.
                rnd1
                    .CalculateLegs();
                // First column: row labels. There are three intersection rows, then a section
                // break, twelve approach rows, another break, and fifteen lane rows; every data
                // column below adds its cells against these rows in the same order.
                writer
                    .FReportImage
                    .AddRowString("Intersection");
                writer
                    .FReportImage
                    .AddRowString("Intersection Delay, s/veh");
                writer
                    .FReportImage
                    .AddRowString("Intersection LOS");
                // Marks the row just added (Intersection LOS) with lfNewSection, which separates
                // the intersection rows from the approach rows.
                writer
                    .FReportImage
                    .AddCurRowFormat(TLineFormat
                        .lfNewSection);
                // Approach rows; in a data column these are filled only when the column direction
                // is LN_THRU, so each approach's values appear once, in its through column.
                writer
                    .FReportImage
                    .AddRowString("Approach");
                writer
                    .FReportImage
                    .AddRowString("Entry Lanes");
                writer
                    .FReportImage
                    .AddRowString("Conflicting Circle Lanes");
                writer
                    .FReportImage
                    .AddRowString("Adj Approach Flow, veh/h");
                writer
                    .FReportImage
                    .AddRowString("Demand Flow Rate, veh/h");
                writer
                    .FReportImage
                    .AddRowString("Vehicles Circulating, veh/h");
                writer
                    .FReportImage
                    .AddRowString("Vehicles Exiting, veh/h");
                writer
                    .FReportImage
                    .AddRowString("Follow-Up Headway, s");
                writer
                    .FReportImage
                    .AddRowString("Ped Vol Crossing Leg, #/h");
                writer
                    .FReportImage
                    .AddRowString("Ped Cap Adj");
                writer
                    .FReportImage
                    .AddRowString("Approach Delay, s/veh");
                writer
                    .FReportImage
                    .AddRowString("Approach LOS");
                // Second lfNewSection, set on the Approach LOS row, ending the approach block
                // before the lane rows.
                writer
                    .FReportImage
                    .AddCurRowFormat(TLineFormat
                        .lfNewSection);
                // Lane rows; a column fills them from the left lane, right lane or bypass lane
                // record depending on its direction.
                writer
                    .FReportImage
                    .AddRowString("Lane");
                writer
                    .FReportImage
                    .AddRowString("Designated Moves");
                writer
                    .FReportImage
                    .AddRowString("Assumed Moves");
                // Only a bypass lane puts a value in this row; left and through columns add an
                // empty cell in its place.
                writer
                    .FReportImage
                    .AddRowString("RT Channelized");
                writer
                    .FReportImage
                    .AddRowString("Lane Util");
                writer
                    .FReportImage
                    .AddRowString("Critical Headway, s");
                writer
                    .FReportImage
                    .AddRowString("Entry Flow, veh/h");
                writer
                    .FReportImage
                    .AddRowString("Cap Entry Lane, veh/h");
                writer
                    .FReportImage
                    .AddRowString("Entry HV Adj Factor");
                writer
                    .FReportImage
                    .AddRowString("Flow Entry, veh/h");
                writer
                    .FReportImage
                    .AddRowString("Cap Entry, veh/h");
                writer
                    .FReportImage
                    .AddRowString("V/C Ratio");
                writer
                    .FReportImage
                    .AddRowString("Control Delay, s/veh");
                writer
                    .FReportImage
                    .AddRowString("LOS");
                writer
                    .FReportImage
                    .AddRowString("95th %tile Queue, veh");
                // Closes the last section of the label column before the column is finished.
                writer
                    .FReportImage
                    .SetSectionBottom();
                // Ends the label column; the data columns are started after this with StartColumn.
                writer
                    .FReportImage
                    .FinishFirstColumn();
                // Sets mReportImageColNum together with the parallel arrays mReportColumnAppId and
                // mReportColumnDir, which the loop reads per column; no report options are passed.
                writer
                    .DoReportSetupColumns(TReportType
                            .rptHCM2010RoundaboutDetail,
                        default(SetOf<TReportOptionsEnum>),
                        node);
                // A column count of zero skips the loop and renders only the label column.
                tmpColNum =
                    writer
                        .FReportImage
                        .mReportImageColNum;
                // Errors raised while filling the columns are handed to the project exception
                // handler instead of leaving the method, so Render still runs if that handler
                // returns.
                try
                {
                    // Walks the columns from 0 to tmpColNum - 1, the index range of
                    // mReportColumnAppId and mReportColumnDir.
                    for (lnIndex =
                             0;
                         lnIndex <=
                         tmpColNum -
                         1;
                         lnIndex++)
                    {
                        // Opens a new column, and SetCurFirstRow moves the cursor to the top row,
                        // so each AddRow call below lands on the next label in order.
                        writer
                            .FReportImage
                            .StartColumn();
                        writer
                            .FReportImage
                            .SetCurFirstRow();
                        // Both tags come from the same index, so the approach id and direction
                        // always describe the same column.
                        apId =
                            writer
                                .FReportImage
                                .mReportColumnAppId[lnIndex];
                        ucDir =
                            writer
                                .FReportImage
                                .mReportColumnDir[lnIndex];
                        // Blank cell for the Intersection heading row.
                        writer
                            .FReportImage
                            .AddRowString(String
                                .Empty);
                        //intersection
                        if (lnIndex ==
                            0)
                        {
                            // Intersection delay in column 0 only. The value is multiplied by 10
                            // and paired with 1, as 1000 is paired with 3 elsewhere, so the
                            // integer holds tenths; for example a delay of 8.25 becomes 82.5,
                            // which AwayFromZero rounds to 83, shown as 8.3.
                            writer
                                .FReportImage
                                .AddRowInteger((int)Math
                                        .Round(Convert
                                                .ToDouble(rnd1
                                                    .mRoundaboutDelay *
                                                    10),
                                            MidpointRounding
                                                .AwayFromZero),
                                    1);
                            // Intersection LOS text, taken as is from the model.
                            writer
                                .FReportImage
                                .AddRowString(rnd1
                                    .mRoundaboutLOS);
                        }
                        else
                        {
                            // Columns after the first leave both intersection rows blank, which
                            // keeps the approach rows aligned with their labels.
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                        }

                        //approach
                        if (ucDir ==
                            DirectionEnum
                                .LN_THRU)
                        {
                            // Approach label from the world point table at apId - 1; the rows that
                            // follow read the leg at apId.
                            writer
                                .FReportImage
                                .AddRowString(GrapHelpUnitUnit
                                    .APPROACH_WORLD_POINT_LABELS[apId -
                                                                 1]);
                            // Entry lane count for the leg, written with no decimal places.
                            writer
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mRoundaboutEntryLanes,
                                    0);
                            // Circulating lane count comes from the node's approach, not from the
                            // roundabout model.
                            writer
                                .FReportImage
                                .AddRowInteger(node
                                        .mApproachs[apId]
                                        .CirculatingLanesNumber(),
                                    0);
                            // Adjusted approach flow for the leg, already an integer in the model
                            // and written with 0 decimals.
                            writer
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mLegAdjVehFlowRate,
                                    0);
                            // Demand flow row shows the leg's passenger car flow rate.
                            writer
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mLegPassCarFlowRate,
                                    0);
                            // Circulating and exiting flows for the leg, both written as whole
                            // vehicles per hour.
                            writer
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mCirculatingFlowRate,
                                    0);
                            writer
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mExitingFlowRate,
                                    0);
                            // Follow-up headway is asked of the model for this approach and turned
                            // into an integer by OverridableToInt, then written with 3 decimal
                            // places.
                            writer
                                .FReportImage
                                .AddRowInteger(GrapHelpUnitUnit
                                        .OverridableToInt(rnd1
                                            .GetRoundaboutFollowUpHeadway(node
                                                .mApproachs[apId])),
                                    3);
                            // Pedestrian volume crossing the leg, as a whole number per hour.
                            writer
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mPedFlowRate,
                                    0);
                            // Pedestrian capacity adjustment in thousandths: 0.8125 becomes 812.5,
                            // which AwayFromZero rounds to 813, shown as 0.813; banker's rounding
                            // would have given 812.
                            writer
                                .FReportImage
                                .AddRowInteger((int)Math
                                        .Round(Convert
                                                .ToDouble(rnd1
                                                    .mRoundaboutLegs[apId]
                                                    .mPedCapacityAdjustment *
                                                    1000),
                                            MidpointRounding
                                                .AwayFromZero),
                                    3);
                            // Approach delay in tenths of a second, rounded like the intersection
                            // delay.
                            writer
                                .FReportImage
                                .AddRowInteger((int)Math
                                        .Round(Convert
                                                .ToDouble(rnd1
                                                    .mRoundaboutLegs[apId]
                                                    .mApproachDelay *
                                                    10),
                                            MidpointRounding
                                                .AwayFromZero),
                                    1);
                            // Approach LOS text for the leg closes the approach block.
                            writer
                                .FReportImage
                                .AddRowString(rnd1
                                    .mRoundaboutLegs[apId]
                                    .mApproachLOS);
                        }
                        else
                        {
                            // Columns whose direction is not LN_THRU fill the approach block with
                            // blank cells so the lane rows below still start at the Lane label.
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                        }

                        //lane
                        if (ucDir ==
                            DirectionEnum
                                .LN_LEFT_TURN)
                        {
                            // A left turn column reports the leg's RB_LEFT_LANE record; the cast
                            // turns the lane type into the array index.
                            oLane =
                                rnd1
                                    .mRoundaboutLegs[apId]
                                    .mRoundaboutLanes[
                                        (Int32)
                                        HCM2010_RoundaboutLaneType
                                            .RB_LEFT_LANE];
                            // Starts the designated moves text empty for this column.
                            moves =
                                "";
                            rbMoves =
                                oLane
                                    .mDesignatedMoves;
                            // A lane whose designated moves equal HCM_RB_NONE_MOVE is treated as
                            // absent, and its whole lane block is written as blanks.
                            if (rbMoves !=
                                HCM_CommonConstantsBase
                                    .HCM_RB_NONE_MOVE)
                            {
                                // The left lane's name is looked up in HCM_RB_LANE_TYPE_NAME using
                                // the lane type as index.
                                rblt =
                                    HCM2010_RoundaboutLaneType
                                        .RB_LEFT_LANE;
                                writer
                                    .FReportImage
                                    .AddRowString(HCM_CommonConstantsBase
                                            .HCM_RB_LANE_TYPE_NAME
                                        [
                                            (Int32
                                                )
                                            rblt]);
                                // Each move flag adds one letter, tested in the fixed order L, T,
                                // R; for example flags for L and T give "LT" whatever order they
                                // were set in.
                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_L_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "L";
                                }

                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_T_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "T";
                                }

                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_R_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "R";
                                }

                                // Writes the designated moves text; if none of the three flags is
                                // set the cell is empty.
                                writer
                                    .FReportImage
                                    .AddRowString(moves);
                                // Cleared again so the assumed moves are decoded on their own.
                                moves =
                                    "";
                                // Assumed moves are decoded with the same L, T, R tests and may
                                // differ from the designated moves.
                                rbMoves =
                                    oLane
                                        .mAssumedMoves;
                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_L_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "L";
                                }

                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_T_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "T";
                                }

                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_R_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "R";
                                }

                                // Writes the assumed moves text in the row after the designated
                                // moves.
                                writer
                                    .FReportImage
                                    .AddRowString(moves);
                                // Blank for RT Channelized, which only a bypass lane reports.
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                // Lane utilization in thousandths, rounded away from zero, written
                                // with 3 decimals.
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLaneUtilization *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                // Critical headway for this approach's left lane, turned into an
                                // integer by OverridableToInt and written with 3 decimals, as the
                                // follow-up headway is.
                                writer
                                    .FReportImage
                                    .AddRowInteger(GrapHelpUnitUnit
                                            .OverridableToInt(rnd1
                                                .GetRoundaboutCriticalHeadway(apId,
                                                    HCM2010_RoundaboutLaneType
                                                        .RB_LEFT_LANE)),
                                        3);
                                // Entry flow row shows the lane's passenger car flow rate, already
                                // an integer.
                                writer
                                    .FReportImage
                                    .AddRowInteger(oLane
                                            .mPasCarFlowRate,
                                        0);
                                // Passenger car capacity rounded to whole vehicles per hour; with
                                // AwayFromZero, 412.5 becomes 413.
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mPasCarCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                // Heavy vehicle adjustment factor in thousandths, written with 3
                                // decimals.
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLaneHeavyVehAdjustFactor *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                // Flow and capacity in vehicles follow the passenger car values
                                // and are rounded to whole numbers in the same way.
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehFlowRate),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                // Volume to capacity ratio in thousandths; a ratio of 0.9375
                                // becomes 937.5 and then 938, shown as 0.938.
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVolumeToCapacity *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                // Lane control delay in tenths of a second, written with 1
                                // decimal.
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mControlDelay *
                                                        10),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        1);
                                // Lane LOS text as the model holds it.
                                writer
                                    .FReportImage
                                    .AddRowString(oLane
                                        .mLegLaneLOS);
                                // 95th percentile queue rounded to whole vehicles; it is the last
                                // lane row.
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLane95PercentileQueue),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                            }
                            else
                            {
                                // With no designated moves the left lane block is filled with
                                // empty cells instead of values.
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                            }
                        }
                        else if (ucDir ==
                                 DirectionEnum
                                     .LN_THRU)
                        {
                            // A through column's lane block reports the leg's RB_RIGHT_LANE
                            // record, and the same column has already filled the approach block.
                            oLane =
                                rnd1
                                    .mRoundaboutLegs[apId]
                                    .mRoundaboutLanes[
                                        (Int32)
                                        HCM2010_RoundaboutLaneType
                                            .RB_RIGHT_LANE];
                            moves =
                                "";
                            rbMoves =
                                oLane
                                    .mDesignatedMoves;
                            // The right lane is reported only when it has designated moves, using
                            // the same test as the left lane.
                            if (rbMoves !=
                                HCM_CommonConstantsBase
                                    .HCM_RB_NONE_MOVE)
                            {
                                rblt =
                                    HCM2010_RoundaboutLaneType
                                        .RB_RIGHT_LANE;
                                // Prints the right lane's name; the rows that follow mirror the
                                // left lane block in the same order.
                                writer
                                    .FReportImage
                                    .AddRowString(HCM_CommonConstantsBase
                                            .HCM_RB_LANE_TYPE_NAME
                                        [
                                            (Int32
                                                )
                                            rblt]);
                                // Designated moves are decoded into letters in the same L, T, R
                                // order as for the left lane.
                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_L_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "L";
                                }

                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_T_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "T";
                                }

                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_R_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "R";
                                }

                                writer
                                    .FReportImage
                                    .AddRowString(moves);
                                moves =
                                    "";
                                // Assumed moves for the right lane, decoded the same way.
                                rbMoves =
                                    oLane
                                        .mAssumedMoves;
                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_L_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "L";
                                }

                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_T_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "T";
                                }

                                if ((rbMoves &
                                     HCM_CommonConstantsBase
                                         .HCM_RB_R_MOVE) !=
                                    0)
                                {
                                    moves +=
                                        "R";
                                }

                                writer
                                    .FReportImage
                                    .AddRowString(moves);
                                // RT Channelized stays blank for the right lane.
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLaneUtilization *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                // The critical headway is asked for with RB_RIGHT_LANE, which
                                // matches the lane record read above.
                                writer
                                    .FReportImage
                                    .AddRowInteger(GrapHelpUnitUnit
                                            .OverridableToInt(rnd1
                                                .GetRoundaboutCriticalHeadway(apId,
                                                    HCM2010_RoundaboutLaneType
                                                        .RB_RIGHT_LANE)),
                                        3);
                                writer
                                    .FReportImage
                                    .AddRowInteger(oLane
                                            .mPasCarFlowRate,
                                        0);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mPasCarCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLaneHeavyVehAdjustFactor *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehFlowRate),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVolumeToCapacity *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mControlDelay *
                                                        10),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        1);
                                writer
                                    .FReportImage
                                    .AddRowString(oLane
                                        .mLegLaneLOS);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLane95PercentileQueue),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                            }
                            else
                            {
                                // With no designated moves the right lane block is written as
                                // blanks.
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                            }
                        }
                        else if (ucDir ==
                                 DirectionEnum
                                     .LN_RIGHT_TURN)
                        {
                            // A right turn column reports the leg's RB_BYPASS_LANE record.
                            oLane =
                                rnd1
                                    .mRoundaboutLegs[apId]
                                    .mRoundaboutLanes[
                                        (Int32)
                                        HCM2010_RoundaboutLaneType
                                            .RB_BYPASS_LANE];
                            // Only the designated moves are read for the bypass lane; its moves
                            // are printed as fixed "R" text instead of being decoded.
                            rbMoves =
                                oLane
                                    .mDesignatedMoves;
                            // Unlike the other lanes, which test against NONE, the bypass lane
                            // needs its designated moves to equal HCM_RB_BYPASS_MOVE exactly; any
                            // other value blanks the block.
                            if (rbMoves ==
                                HCM_CommonConstantsBase
                                    .HCM_RB_BYPASS_MOVE)
                            {
                                //Bypass Lane
                                rblt =
                                    HCM2010_RoundaboutLaneType
                                        .RB_BYPASS_LANE;
                                // Prints the bypass lane's name from the lane type table.
                                writer
                                    .FReportImage
                                    .AddRowString(HCM_CommonConstantsBase
                                            .HCM_RB_LANE_TYPE_NAME
                                        [
                                            (Int32
                                                )
                                            rblt]);
                                // Designated and assumed moves are both written as "R" for a
                                // bypass lane.
                                writer
                                    .FReportImage
                                    .AddRowString("R");
                                writer
                                    .FReportImage
                                    .AddRowString("R");
                                // Any channel type above RT_CHANNELIZED_FREE is reported with the
                                // name at RT_CHANNELIZED_FREE, which keeps the index within the
                                // part of RT_CHANNELIZED_NAMES this code reads.
                                if (node
                                        .mApproachs[apId]
                                        .mRightChannelType >
                                    GrapHelpUnitUnit
                                        .RT_CHANNELIZED_FREE)
                                {
                                    writer
                                        .FReportImage
                                        .AddRowString(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit
                                                .RT_CHANNELIZED_NAMES
                                            [
                                                GrapHelpUnitUnit
                                                    .RT_CHANNELIZED_FREE]
                                        );
                                }
                                else
                                {
                                    // Types at or below RT_CHANNELIZED_FREE use their own entry in
                                    // RT_CHANNELIZED_NAMES.
                                    writer
                                        .FReportImage
                                        .AddRowString(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit
                                                .RT_CHANNELIZED_NAMES
                                            [
                                                (Int32
                                                    )
                                                node
                                                    .mApproachs[apId]
                                                    .mRightChannelType]
                                        );
                                }

                                // Lane utilization and critical headway are left blank for a
                                // bypass lane.
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                // Entry flow onward follows the same rows and rounding as the left
                                // and right lanes.
                                writer
                                    .FReportImage
                                    .AddRowInteger(oLane
                                            .mPasCarFlowRate,
                                        0);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mPasCarCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLaneHeavyVehAdjustFactor *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehFlowRate),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVolumeToCapacity *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mControlDelay *
                                                        10),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        1);
                                writer
                                    .FReportImage
                                    .AddRowString(oLane
                                        .mLegLaneLOS);
                                writer
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLane95PercentileQueue),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                            }
                            else
                            {
                                // A right turn column without a bypass lane writes blank cells in
                                // the lane rows.
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                writer
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                            }
                            // Written after either bypass branch, so a right turn column always
                            // adds this extra cell.
                            writer
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                        }
                    } //'End of for
                }
                catch (Exception ex)
                {
                    // Reports the failure at error level with the method name as source; the cells
                    // already added stay in the image.
                    CommonExceptions.PrepareAndRaiseException(
                        SynchroDesktopSession.ProjectModel,
                        ex.Message, "SynTReportWriter.DoCreateReportHCM2010Roundabout",
                        TExceptionLevel.elError,
                        "Main");
                }
                // Draws the finished image, the label column plus the data columns, through the
                // print context with the writer's report info.
                writer
                    .FReportImage
                    .Render(writer
                            .FPrintContext,
                        writer
                            .FReportInfo);

                // Clears the local reference to the model once the report has been rendered.
                rnd1 =
                    null;
            }
        }
    }
}
