/*
 * Builds a roundabout capacity report for one node and renders it. A cleared report image first
 * receives a label column in three sections: intersection, approach and lane. Then it gets one
 * data column for each column chosen by DoReportSetupColumns. Roundabout results come from an
 * object loaded with SetRoundaboutNode and CalculateLegs. Each column reads its approach id and
 * direction and fills the intersection, leg and lane blocks for that combination. Every data
 * column must add its rows in the same order as the label column, so each branch that has no value
 * pads with empty strings to keep rows aligned.
 */
using System;
using SynchroStudio.Models.V12.Core;

namespace SynReportUnit;

public partial class TReportWriter:IDisposable {
    private sealed partial class lt {
        /// <summary>
        /// Reports only on unsignalized nodes with circle control whose roundabout data loads. For
        /// any other node the method returns after clearing the image and never calls Render, so
        /// the image stays empty. The work runs in a fixed order: set titles, write labels, finish
        /// the first column, set up columns, fill each column, render.
        /// </summary>
        internal void bjo(TCIntersection node) {
            var roundabout = new HCM7thRoundabout.HCM7th_SIM_HCM7thRoundabout();
            HCM7thRoundabout.HCM7th_SIM_RoundaboutLane lane = new();
            var direction = GrapHelpUnit.DirectionEnum.LN_NONE;
            var approachId = 0;
            var column = 0;
            var moves = string.Empty;
            var moveFlags = 0;
			var laneType = HCM7thRoundabout.HCM7th_SIM_RoundaboutLaneType.RB_LEFT_LANE;
            var columnCount = 0;
            
            // Clearing comes before the node checks, so a rejected node still leaves an empty
            // image rather than rows from a previous report.
            bhn.FReportImage.clear();
            if (node is not TCUnsig)
                return;
            if (node.nodeScenario.mUnsigNodeType != GrapHelpUnit.ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                return;

            roundabout = new HCM7thRoundabout.HCM7th_SIM_HCM7thRoundabout();
            // A false result means the roundabout could not be set up for this node id, so nothing
            // is written and nothing is rendered.
            if (!roundabout.SetRoundaboutNode(node.mNodeId))
                return;

            bhn.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
            // Runs before any roundabout result is read below; the intersection, leg and lane
            // values printed later are all taken from this object.
            roundabout.CalculateLegs();

            //Intersection level
            bhn.FReportImage.title = string.Empty;
            bhn.FPrintContext.SetTitle("HCM 7th Roundabout");

            // The label column has 32 rows: 3 intersection rows, 11 approach rows and 18 lane
            // rows. Each branch in the column loop must add exactly the rows of its block, in this
            // order.
            bhn.FReportImage.AddRowString("Intersection");
            bhn.FReportImage.AddRowString("Intersection Delay, s/veh");
            bhn.FReportImage.AddRowString("Intersection LOS");
            // Marks the row just added as the start of a new section, which separates the
            // intersection block from the approach block.
            bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);

            //Legs level
            bhn.FReportImage.AddRowString("Approach");
            bhn.FReportImage.AddRowString("Entry Lanes");
            bhn.FReportImage.AddRowString("Conflicting Circle Lanes");
            bhn.FReportImage.AddRowString("Adj Approach Flow, veh/h");
            bhn.FReportImage.AddRowString("Demand Flow Rate, veh/h");
            bhn.FReportImage.AddRowString("Vehicles Circulating, veh/h");
            bhn.FReportImage.AddRowString("Vehicles Exiting, veh/h");
            bhn.FReportImage.AddRowString("Ped Vol Crossing Leg, #/h");
            bhn.FReportImage.AddRowString("Ped Cap Adj");
            bhn.FReportImage.AddRowString("Approach Delay, s/veh");
            bhn.FReportImage.AddRowString("Approach LOS");
            bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);

            //Lane level
            bhn.FReportImage.AddRowString("Lane");
            bhn.FReportImage.AddRowString("Designated Moves");
            bhn.FReportImage.AddRowString("Assumed Moves");
            bhn.FReportImage.AddRowString("RT Channelized");
            bhn.FReportImage.AddRowString("Lane Util");
            // With a CAV share above zero, four CAV model rows take the place of the four headway
            // and A/B rows. The count stays at four, so the rows after this block line up in both
            // modes. The percentage is written into each label.
            if (bhn.FReportWriterNet.mCAVProportion > 0) {
                bhn.FReportImage.AddRowString($"CAV({bhn.FReportWriterNet.mCAVProportion}%) A (Intercept)");
                bhn.FReportImage.AddRowString($"CAV({bhn.FReportWriterNet.mCAVProportion}%) B (Slope)");
                bhn.FReportImage.AddRowString($"CAV({bhn.FReportWriterNet.mCAVProportion}%) A Adj. Factor");
                bhn.FReportImage.AddRowString($"CAV({bhn.FReportWriterNet.mCAVProportion}%) B Adj. Factor");
            }
            else {
                bhn.FReportImage.AddRowString("Follow-Up Headway, s");
                bhn.FReportImage.AddRowString("Critical Headway, s");
                bhn.FReportImage.AddRowString("A (Intercept)");
                bhn.FReportImage.AddRowString("B (Slope)");
            }
            bhn.FReportImage.AddRowString("Entry Flow, veh/h");
            bhn.FReportImage.AddRowString("Cap Entry Lane, veh/h");
            bhn.FReportImage.AddRowString("Entry HV Adj Factor");
            bhn.FReportImage.AddRowString("Flow Entry, veh/h");
            bhn.FReportImage.AddRowString("Cap Entry, veh/h");
            bhn.FReportImage.AddRowString("V/C Ratio");
            bhn.FReportImage.AddRowString("Control Delay, s/veh");
            bhn.FReportImage.AddRowString("LOS");
            bhn.FReportImage.AddRowString("95th %tile Queue, veh");

            // The section bottom and FinishFirstColumn close the label column; this must happen
            // before DoReportSetupColumns creates the data columns.
            bhn.FReportImage.SetSectionBottom();
            bhn.FReportImage.FinishFirstColumn();

            // Fills the per-column approach ids and directions read in the loop below, and sets
            // mReportImageColNum, which is read right after into columnCount.
            bhn.DoReportSetupColumns(TReportType.rptHCM7thRoundaboutDetail, default(AdditionalClasses.SetOf<TReportOptionsEnum>), node);
            columnCount = bhn.FReportImage.mReportImageColNum;

            // Any exception while filling columns is passed to PrepareAndRaiseException with a
            // critical level. If that call returns, Render still runs with whatever rows were
            // added.
            try {
                // Runs once per report column. When columnCount is 0 the loop body never runs and
                // only the label column is rendered.
                for (column = 0; column <= columnCount - 1; column++) {
                    // Each new column restarts at the first row, so its values sit beside the
                    // matching labels.
                    bhn.FReportImage.StartColumn();
                    bhn.FReportImage.SetCurFirstRow();

                    // The column's approach id and direction decide which blocks get values: the
                    // THRU column carries the leg rows, and each direction picks one lane of the
                    // leg.
                    approachId = bhn.FReportImage.mReportColumnAppId[column];
                    direction = bhn.FReportImage.mReportColumnDir[column];

                    // Blank cell facing the "Intersection" heading label.
                    bhn.FReportImage.AddRowString(string.Empty);

                    // Intersection level
                    if (column == 0) {
                        // Values with decimals are passed as scaled integers plus a decimal count.
                        // A delay of 12.25 s becomes 122.5, and AwayFromZero rounds that to 123,
                        // where default banker's rounding would give 122. The 1 matches the factor
                        // of 10.
                        bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(roundabout.mRoundaboutDelay * 10f), MidpointRounding.AwayFromZero), 1);
                        bhn.FReportImage.AddRowString(roundabout.mRoundaboutLOS);
                    }
                    else {
                        bhn.FReportImage.AddRowString(string.Empty);  // Intersection Delay
                        bhn.FReportImage.AddRowString(string.Empty);  // Intersection LOS
                    }

                    // Legs level
                    if (direction == GrapHelpUnit.DirectionEnum.LN_THRU) {
                        // The label array is indexed from zero, so approach id 1 takes the first
                        // label. The leg and approach collections below are indexed by approachId
                        // itself.
                        bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1]);
                        bhn.FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mRoundaboutEntryLanes, 0);
                        // The conflicting lane count comes from the circle object for this
                        // approach, not from the leg.
                        bhn.FReportImage.AddRowInteger(roundabout.mRoundaboutCircle.CirculatingLanesNumber(approachId), 0);
                        bhn.FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mLegAdjVehFlowRate, 0);
                        bhn.FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mLegPassCarFlowRate, 0);
                        bhn.FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mCirculatingFlowRate, 0);
                        bhn.FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mExitingFlowRate, 0);
                        bhn.FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mPedFlowRate, 0);
                        // The pedestrian capacity adjustment is scaled by 1000 with 3 decimals.
                        // For example, 0.9876 becomes 987.6, which rounds to 988.
                        bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(roundabout.mRoundaboutLegs[approachId].mPedCapacityAdjustment * 1000f), MidpointRounding.AwayFromZero), 3);
                        bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(roundabout.mRoundaboutLegs[approachId].mApproachDelay * 10f), MidpointRounding.AwayFromZero), 1);
                        bhn.FReportImage.AddRowString(roundabout.mRoundaboutLegs[approachId].mApproachLOS);
                    }
                    else {
                        // Eleven blanks, one for each leg row from "Approach" to "Approach LOS".
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                    }

                    // left lanes
                    if (direction == GrapHelpUnit.DirectionEnum.LN_LEFT_TURN) {
                        lane = roundabout.mRoundaboutLegs[approachId].mRoundaboutLanes[0];
                        moves = string.Empty;
                        moveFlags = lane.mDesignatedMoves;
                        // A lane with no designated moves gets 18 blanks, so the lane block stays
                        // aligned with its labels.
                        if (moveFlags != HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_NONE_MOVE) {
							laneType = HCM7thRoundabout.HCM7th_SIM_RoundaboutLaneType.RB_LEFT_LANE;
                            bhn.FReportImage.AddRowString(HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_LANE_TYPE_NAME[(int)laneType]);
                            // Move letters are always joined in L, T, R order, whatever order the
                            // flag bits are in. Flags for left and through give "LT"; with no
                            // matching bit the cell is empty.
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_L_MOVE) != 0)
                                moves += "L";
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_T_MOVE) != 0)
                                moves += "T";
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_R_MOVE) != 0)
                                moves += "R";
                            bhn.FReportImage.AddRowString(moves);

                            moves = string.Empty;
                            // Assumed moves are decoded with the same L, T, R bit tests as the
                            // designated moves, reusing the same string and flag variables after a
                            // reset.
                            moveFlags = lane.mAssumedMoves;
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_L_MOVE) != 0)
                                moves += "L";
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_T_MOVE) != 0)
                                moves += "T";
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_R_MOVE) != 0)
                                moves += "R";
                            bhn.FReportImage.AddRowString(moves);

                            // Blank "RT Channelized" cell; that row gets a value only for a right
                            // bypass lane.
                            bhn.FReportImage.AddRowString(string.Empty);
                            // Lane utilization is scaled by 1000 and shown with 3 decimals. For
                            // example, 0.47 becomes 470.
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLaneUtilization * 1000f), MidpointRounding.AwayFromZero), 3);

                            // In CAV mode the A intercept is rounded to a whole number and B is
                            // shown in exponent form, followed by the two adjustment factors as
                            // 3-decimal floats. Without CAV, the follow-up and critical headways
                            // come first, then the same A and B. Both modes write four rows.
                            if (bhn.FReportWriterNet.mCAVProportion > 0) {
                                bhn.FReportImage.AddRowInteger((int)Math.Round(lane.AIntercept, MidpointRounding.AwayFromZero), 0);
                                // The custom format prints two or three significant decimals with
                                // an exponent; a slope of 0.00122 prints as "1.22e-3".
                                bhn.FReportImage.AddRowString(lane.BSlope.ToString("0.00#e0"));
                                bhn.FReportImage.AddRowFloat(lane.AInterceptFac, 3);
                                bhn.FReportImage.AddRowFloat(lane.BSlopeFac, 3);
                            }
                            else {
                                bhn.FReportImage.AddRowFloat(lane.mFollowUpHeadway, 3);
                                bhn.FReportImage.AddRowFloat(lane.mCriticalHeadway, 3);
                                bhn.FReportImage.AddRowInteger((int)Math.Round(lane.AIntercept, MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowString(lane.BSlope.ToString("0.00#e0"));
                            }

                            // Entry flow is already an integer and is passed through unchanged.
                            // The capacities and vehicle flows below are rounded with AwayFromZero
                            // first.
                            bhn.FReportImage.AddRowInteger(lane.mPasCarFlowRate, 0);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mPasCarCapacity), MidpointRounding.AwayFromZero), 0);
                            // The heavy vehicle factor uses the same scaling as utilization: times
                            // 1000, 3 decimals.
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLaneHeavyVehAdjustFactor * 1000f), MidpointRounding.AwayFromZero), 3);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehFlowRate), MidpointRounding.AwayFromZero), 0);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehCapacity), MidpointRounding.AwayFromZero), 0);
                            // V/C is scaled by 1000, so a ratio of 0.8125 rounds to 813 and has 3
                            // decimals.
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVolumeToCapacity * 1000f), MidpointRounding.AwayFromZero), 3);
                            // Control delay uses a factor of 10 with 1 decimal, like the
                            // intersection and approach delays.
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mControlDelay * 10f), MidpointRounding.AwayFromZero), 1);
                            bhn.FReportImage.AddRowString(lane.mLegLaneLOS);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLane95PercentileQueue), MidpointRounding.AwayFromZero), 0);
                        }
                        else {
                            // Eighteen blanks, one for each lane row from "Lane" to "95th %tile
                            // Queue".
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                        }
                    }
                    // thru lanes
                    else if (direction == GrapHelpUnit.DirectionEnum.LN_THRU) {
                        // The THRU column reports lane index 1 of the leg. It follows the same row
                        // sequence as the left lane.
                        lane = roundabout.mRoundaboutLegs[approachId].mRoundaboutLanes[1];
                        moves = string.Empty;
                        moveFlags = lane.mDesignatedMoves;
                        // As with the left lane, a lane with no designated moves gets the 18 blank
                        // lane rows.
                        if (moveFlags != HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_NONE_MOVE) {
							// The lane name for this column comes from the RB_RIGHT_LANE entry of
							// the lane type names.
							laneType = HCM7thRoundabout.HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE;
                            bhn.FReportImage.AddRowString(HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_LANE_TYPE_NAME[(int)laneType]);
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_L_MOVE) != 0)
                                moves += "L";
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_T_MOVE) != 0)
                                moves += "T";
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_R_MOVE) != 0)
                                moves += "R";
                            bhn.FReportImage.AddRowString(moves);

                            moves = string.Empty;
                            moveFlags = lane.mAssumedMoves;
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_L_MOVE) != 0)
                                moves += "L";
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_T_MOVE) != 0)
                                moves += "T";
                            if ((moveFlags & HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_R_MOVE) != 0)
                                moves += "R";
                            bhn.FReportImage.AddRowString(moves);

                            // The THRU lane also leaves "RT Channelized" blank.
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLaneUtilization * 1000f), MidpointRounding.AwayFromZero), 3);

                            // Same four-row choice between CAV factors and headways as for the
                            // left lane.
                            if (bhn.FReportWriterNet.mCAVProportion > 0) {
                                bhn.FReportImage.AddRowInteger((int)Math.Round(lane.AIntercept, MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowString(lane.BSlope.ToString("0.00#e0"));
                                bhn.FReportImage.AddRowFloat(lane.AInterceptFac, 3);
                                bhn.FReportImage.AddRowFloat(lane.BSlopeFac, 3);
                            }
                            else {
                                bhn.FReportImage.AddRowFloat(lane.mFollowUpHeadway, 3);
                                bhn.FReportImage.AddRowFloat(lane.mCriticalHeadway, 3);
                                bhn.FReportImage.AddRowInteger((int)Math.Round(lane.AIntercept, MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowString(lane.BSlope.ToString("0.00#e0"));
                            }

                            // The same nine result rows as the left lane, with the same scaling
                            // and rounding.
                            bhn.FReportImage.AddRowInteger(lane.mPasCarFlowRate, 0);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mPasCarCapacity), MidpointRounding.AwayFromZero), 0);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLaneHeavyVehAdjustFactor * 1000f), MidpointRounding.AwayFromZero), 3);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehFlowRate), MidpointRounding.AwayFromZero), 0);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehCapacity), MidpointRounding.AwayFromZero), 0);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVolumeToCapacity * 1000f), MidpointRounding.AwayFromZero), 3);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mControlDelay * 10f), MidpointRounding.AwayFromZero), 1);
                            bhn.FReportImage.AddRowString(lane.mLegLaneLOS);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLane95PercentileQueue), MidpointRounding.AwayFromZero), 0);
                        }
                        else {
                            // Eighteen blanks keep a THRU column with no lane moves aligned.
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                        }
                    }
                    // right lanes
                    else if (direction == GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN) {
                        // The RIGHT column reports lane index 2 of the leg.
                        lane = roundabout.mRoundaboutLegs[approachId].mRoundaboutLanes[2];
                        moveFlags = lane.mDesignatedMoves;
                        // Unlike the left and thru checks, this is an exact match. Only a lane
                        // whose designated moves equal the bypass value gets data; any other value
                        // gets the 18 blanks.
                        if (moveFlags == HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_BYPASS_MOVE) {
                            laneType = HCM7thRoundabout.HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE;
                            bhn.FReportImage.AddRowString(HCM7thRoundabout.HCM7thRoundaboutUnit.HCM7th_RB_LANE_TYPE_NAME[(int)laneType]);
                            // A bypass lane always shows "R" as its designated move and leaves the
                            // assumed moves blank.
                            bhn.FReportImage.AddRowString("R");
                            bhn.FReportImage.AddRowString(string.Empty);

                            // The approach's channel type is compared as a byte with the yield
                            // value. A yield channel shows its name and the four capacity model
                            // rows.
                            if (node.mApproachs[approachId].mRightChannelType == Convert.ToByte(GrapHelpUnit.GrapHelpUnitUnit.RT_CHANNELIZED_YIELD)) {
                                // The channel type is used directly as the index into the channel
                                // name table.
                                bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[node.mApproachs[approachId].mRightChannelType]);
                                bhn.FReportImage.AddRowString(string.Empty);

                                if (bhn.FReportWriterNet.mCAVProportion > 0) {
                                    bhn.FReportImage.AddRowInteger((int)Math.Round(lane.AIntercept, MidpointRounding.AwayFromZero), 0);
                                    bhn.FReportImage.AddRowString(lane.BSlope.ToString("0.00#e0"));
                                    bhn.FReportImage.AddRowFloat(lane.AInterceptFac, 3);
                                    bhn.FReportImage.AddRowFloat(lane.BSlopeFac, 3);
                                }
                                else {
                                    bhn.FReportImage.AddRowFloat(lane.mFollowUpHeadway, 3);
                                    bhn.FReportImage.AddRowFloat(lane.mCriticalHeadway, 3);
                                    bhn.FReportImage.AddRowInteger((int)Math.Round(lane.AIntercept, MidpointRounding.AwayFromZero), 0);
                                    bhn.FReportImage.AddRowString(lane.BSlope.ToString("0.00#e0"));
                                }
                            }
                            else {
                                // Any type other than yield is labeled with the free channel name.
                                // The lane utilization row and the four model rows are left blank.
                                bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnit.GrapHelpUnitUnit.RT_CHANNELIZED_FREE]);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                            }

                            // The bypass lane's result rows use the same scaling as the other
                            // lanes and are written whether or not the channel yields.
                            bhn.FReportImage.AddRowInteger(lane.mPasCarFlowRate, 0);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mPasCarCapacity), MidpointRounding.AwayFromZero), 0);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLaneHeavyVehAdjustFactor * 1000f), MidpointRounding.AwayFromZero), 3);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehFlowRate), MidpointRounding.AwayFromZero), 0);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehCapacity), MidpointRounding.AwayFromZero), 0);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVolumeToCapacity * 1000f), MidpointRounding.AwayFromZero), 3);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mControlDelay * 10f), MidpointRounding.AwayFromZero), 1);
                            bhn.FReportImage.AddRowString(lane.mLegLaneLOS);
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLane95PercentileQueue), MidpointRounding.AwayFromZero), 0);
                        }
                        else {
                            // Eighteen blanks for a RIGHT column whose lane is not a bypass.
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                        }

                        bhn.FReportImage.AddRowString(string.Empty);
                    }
                }
            }
            catch (Exception ex) {
                // The message is passed on with this report's name and a critical level; the
                // original exception object is not passed.
                CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message,"TReportWriter.DoCreateReportHCM7thRoundabout",CommonExceptionsUnit.TExceptionLevel.elCritical,"Main");
            }

            // Renders the label column and all data columns through the print context and report
            // info.
            bhn.FReportImage.Render(bhn.FPrintContext,bhn.FReportInfo);
            roundabout = null;
        }
    }
}
