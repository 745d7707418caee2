/*
 * Builds the HCM 6th roundabout report page for one intersection. The method first checks that the
 * node is an unsignalized intersection with circle control and that the roundabout calculator
 * accepts it, then runs the leg calculation. It then writes a first column of row labels in three
 * sections: intersection, approach and lane. After the column layout is set up, it adds one value
 * column per report column, picking the approach and direction from arrays that the setup fills
 * in. Every branch must add as many rows as there are labels so that values line up with them,
 * which is why unused cells are filled with empty strings.
 */
using System;
using AdditionalClasses;
using CommonExceptionsUnit;
using GrapHelpUnit;
using HCM6thRoundabout;
using SynReportImgUnit;
using SynchroStudio.Models.V12.Core;

namespace SynReportUnit
{
    public partial class TReportWriter : IDisposable
    {
        void DoCreateReportHCM6thRoundabout(TCNode oCNode)
        {
            // The locals are shared across all loop passes, and tmpstr and movem are reset before
            // each move string is built.
            TCIntersection node;
            int movem;
            string tmpstr;
            int pc;
            int k;
            HCM6th_SIM_HCM6thRoundabout hsim;
            HCM6th_SIM_RoundaboutLane roundaboutsigalpLane;
            int appid;
            DirectionEnum direction;

            // The image is cleared before any early return, so a rejected node leaves an empty
            // image and nothing is rendered.
            FReportImage.clear();
            // If oCNode is not a TCIntersection, node is null, and the "is" test below is false
            // for null, so the method returns.
            node = oCNode as TCIntersection;
            if (!(node is TCUnsig)) {
                return;
            }
            // Only circle-controlled unsignalized nodes get this report; any other control type
            // returns with nothing rendered.
            if (node.nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE) {
                return;
            }

            // A new calculator is made on every call, so no results carry over from an earlier
            // report.
            hsim = new HCM6th_SIM_HCM6thRoundabout();

            // The calculator must be bound to the node id before anything is computed; if binding
            // fails, the method returns before any title or rows are set.
            if (!hsim.SetRoundaboutNode(node.mNodeId)) return;
            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

            // The leg results read below (flows, delays, LOS and lane values) are only used after
            // this call, so it must stay ahead of the column loop.
            hsim.CalculateLegs();

            FReportImage.title = string.Empty;
            FPrintContext.SetTitle("HCM 6th Roundabout");
            // The intersection section has three labels, matched by three rows in each value
            // column: a blank row, then either delay and LOS or two blanks.
            FReportImage.AddRowString("Intersection");
            FReportImage.AddRowString("Intersection Delay, s/veh");
            FReportImage.AddRowString("Intersection LOS");
            // The section format is applied right after the section's last label is added, marking
            // where the next section starts.
            FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);

            // The approach section has eleven labels, matched by the eleven values or eleven
            // blanks written for each column.
            FReportImage.AddRowString("Approach");
            FReportImage.AddRowString("Entry Lanes");
            FReportImage.AddRowString("Conflicting Circle Lanes");
            FReportImage.AddRowString("Adj Approach Flow, veh/h");
            FReportImage.AddRowString("Demand Flow Rate, veh/h");
            FReportImage.AddRowString("Vehicles Circulating, veh/h");
            FReportImage.AddRowString("Vehicles Exiting, veh/h");
            FReportImage.AddRowString("Ped Vol Crossing Leg, #/h");
            FReportImage.AddRowString("Ped Cap Adj");
            FReportImage.AddRowString("Approach Delay, s/veh");
            FReportImage.AddRowString("Approach LOS");
            FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);

            // The lane section has sixteen labels, matched by the sixteen lane values or sixteen
            // blanks written in each lane branch.
            FReportImage.AddRowString("Lane");
            FReportImage.AddRowString("Designated Moves");
            FReportImage.AddRowString("Assumed Moves");
            FReportImage.AddRowString("RT Channelized");
            FReportImage.AddRowString("Lane Util");
            FReportImage.AddRowString("Follow-Up Headway, s");
            FReportImage.AddRowString("Critical Headway, s");
            FReportImage.AddRowString("Entry Flow, veh/h");
            FReportImage.AddRowString("Cap Entry Lane, veh/h");
            FReportImage.AddRowString("Entry HV Adj Factor");
            FReportImage.AddRowString("Flow Entry, veh/h");
            FReportImage.AddRowString("Cap Entry, veh/h");
            FReportImage.AddRowString("V/C Ratio");
            FReportImage.AddRowString("Control Delay, s/veh");
            FReportImage.AddRowString("LOS");
            FReportImage.AddRowString("95th %tile Queue, veh");
            // The label column is closed before DoReportSetupColumns runs, so the value columns
            // are laid out after it.
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();

            // DoReportSetupColumns fills mReportImageColNum together with the per-column approach
            // ids and directions read in the loop.
            DoReportSetupColumns(TReportType.rptHCM6thRoundaboutDetail, new SetOf<TReportOptionsEnum>(), node);
            // The loop runs from 0 to last_appid - 1, one pass per value column; with zero
            // columns, no value columns are added.
            int last_appid = FReportImage.mReportImageColNum;

            try
            {
                for (appid = 0; appid <= last_appid - 1; appid++)
                {
                    // Each column starts again at the first row, so its rows line up with the
                    // labels from the top.
                    FReportImage.StartColumn();
                    FReportImage.SetCurFirstRow();

                    // k is the approach id for this column; it indexes the calculator legs and
                    // node approaches directly, but the world point labels at k - 1.
                    k = FReportImage.mReportColumnAppId[appid];
                    direction = FReportImage.mReportColumnDir[appid];

                    // Blank cell for the "Intersection" label row.
                    FReportImage.AddRowString(string.Empty);//first row 
                    // Intersection delay and LOS are shown only in the first value column; the
                    // other columns get blanks here.
                    if (appid == 0)
                    {
                        // Delay is multiplied by 10, rounded away from zero and passed with 1
                        // decimal; for example 8.25 s becomes 82.5, which rounds to 83.
                        FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(hsim.mRoundaboutDelay * 10), MidpointRounding.AwayFromZero)), 1);
                        FReportImage.AddRowString(hsim.mRoundaboutLOS);
                    }
                    else
                    {
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                    }

                    //next row
                    if (direction == DirectionEnum.LN_THRU)
                    {
                        // The approach name comes from the world point label table at k - 1, while
                        // the leg values below are read at index k.
                        FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[k - 1]);
                        FReportImage.AddRowInteger(hsim.mRoundaboutLegs[k].mRoundaboutEntryLanes, 0);
                        // The number of conflicting circle lanes comes from the circle object for
                        // leg k, not from the leg itself.
                        FReportImage.AddRowInteger(hsim.mRoundaboutCircle.CirculatingLanesNumber(k), 0);
                        FReportImage.AddRowInteger(hsim.mRoundaboutLegs[k].mLegAdjVehFlowRate, 0);
                        FReportImage.AddRowInteger(hsim.mRoundaboutLegs[k].mLegPassCarFlowRate, 0);
                        FReportImage.AddRowInteger(hsim.mRoundaboutLegs[k].mCirculatingFlowRate, 0);
                        FReportImage.AddRowInteger(hsim.mRoundaboutLegs[k].mExitingFlowRate, 0);
                        FReportImage.AddRowInteger(hsim.mRoundaboutLegs[k].mPedFlowRate, 0);
                        // The pedestrian capacity adjustment is scaled by 1000 and passed with 3
                        // decimals; for example 0.9375 becomes 937.5, which rounds to 938.
                        FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(hsim.mRoundaboutLegs[k].mPedCapacityAdjustment * 1000), MidpointRounding.AwayFromZero)), 3);
                        FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(hsim.mRoundaboutLegs[k].mApproachDelay * 10), MidpointRounding.AwayFromZero)), 1);
                        FReportImage.AddRowString(hsim.mRoundaboutLegs[k].mApproachLOS);
                    }
                    else
                    {
                        // Eleven blanks, one for each approach-section label, keep the lane rows
                        // below aligned.
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                    }

                    // The lane section depends on the column direction: left reads lane slot 0,
                    // through reads slot 1 and right reads slot 2. Any other direction adds no
                    // lane rows.
                    if (direction == DirectionEnum.LN_LEFT_TURN)
                    {
                        roundaboutsigalpLane = hsim.mRoundaboutLegs[k].mRoundaboutLanes[0];
                        tmpstr = string.Empty;
                        movem = roundaboutsigalpLane.mDesignatedMoves;
                        // A lane with no designated moves gets sixteen blanks instead of values.
                        if (movem != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
                        {
                            // The left-turn column's lane is labelled with the left lane type name
                            // from HCM6th_RB_LANE_TYPE_NAME.
                            pc = (int)HCM6th_SIM_RoundaboutLaneType.RB_LEFT_LANE;
                            FReportImage.AddRowString(HCM6thRoundaboutUnit.HCM6th_RB_LANE_TYPE_NAME[pc]);
                            // The move bit mask becomes letters in L, T, R order; a mask with the
                            // L and T bits set gives "LT".
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_L_MOVE) != 0) tmpstr = tmpstr + "L";
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_T_MOVE) != 0) tmpstr = tmpstr + "T";
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_R_MOVE) != 0) tmpstr = tmpstr + "R";
                            FReportImage.AddRowString(tmpstr);
                            tmpstr = string.Empty;
                            // Assumed moves use the same bit-to-letter conversion as designated
                            // moves, starting from an empty string again.
                            movem = roundaboutsigalpLane.mAssumedMoves;
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_L_MOVE) != 0) tmpstr = tmpstr + "L";
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_T_MOVE) != 0) tmpstr = tmpstr + "T";
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_R_MOVE) != 0) tmpstr = tmpstr + "R";
                            FReportImage.AddRowString(tmpstr);
                            // The RT Channelized row is left blank here; only the right bypass
                            // lane fills it.
                            FReportImage.AddRowString(string.Empty);
                            // Lane utilization is scaled by 1000 and passed with 3 decimals, like
                            // the other ratio rows.
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mLaneUtilization * 1000), MidpointRounding.AwayFromZero)), 3);
                            // Headways are read from the calculator for this leg and the left lane
                            // type, then converted with OverridableToInt and passed with 3
                            // decimals.
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(hsim.GetRoundaboutFollowUpHeadway(k, HCM6th_SIM_RoundaboutLaneType.RB_LEFT_LANE)), 3);
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(hsim.GetRoundaboutCriticalHeadway(k, HCM6th_SIM_RoundaboutLaneType.RB_LEFT_LANE)), 3);
                            // The lane's passenger-car flow rate is passed as it is, with no
                            // rounding step.
                            FReportImage.AddRowInteger(roundaboutsigalpLane.mPasCarFlowRate, 0);
                            // Capacity, vehicle flow and vehicle capacity are rounded away from
                            // zero to whole numbers with no scaling.
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mLaneHeavyVehAdjustFactor * 1000), MidpointRounding.AwayFromZero)), 3);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                            // The V/C ratio is scaled by 1000; for example 0.9375 becomes 937.5,
                            // which rounds to 938 with 3 decimals.
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mVolumeToCapacity * 1000), MidpointRounding.AwayFromZero)), 3);
                            // Control delay uses the same times-10, one-decimal scaling as the
                            // intersection and approach delays.
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mControlDelay * 10), MidpointRounding.AwayFromZero)), 1);
                            FReportImage.AddRowString(roundaboutsigalpLane.mLegLaneLOS);
                            // The 95th percentile queue is rounded to whole vehicles with no
                            // scaling.
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                        }
                        else
                        {
                            // Sixteen blanks, one for each lane-section label.
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                        }
                    }
                    else if (direction == DirectionEnum.LN_THRU)
                    {
                        // The through column reads lane slot 1 and is labelled with the right lane
                        // type name. The rows that follow match the left-turn branch row for row.
                        roundaboutsigalpLane = hsim.mRoundaboutLegs[k].mRoundaboutLanes[1];
                        tmpstr = string.Empty;
                        movem = roundaboutsigalpLane.mDesignatedMoves;
                        if (movem != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
                        {
                            // The lane type index pc selects the name shown in the "Lane" row.
                            pc = (int)HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE;
                            FReportImage.AddRowString(HCM6thRoundaboutUnit.HCM6th_RB_LANE_TYPE_NAME[pc]);
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_L_MOVE) != 0) tmpstr = tmpstr + "L";
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_T_MOVE) != 0) tmpstr = tmpstr + "T";
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_R_MOVE) != 0) tmpstr = tmpstr + "R";
                            FReportImage.AddRowString(tmpstr);
                            tmpstr = string.Empty;
                            movem = roundaboutsigalpLane.mAssumedMoves;
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_L_MOVE) != 0) tmpstr = tmpstr + "L";
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_T_MOVE) != 0) tmpstr = tmpstr + "T";
                            if ((movem & HCM6thRoundaboutUnit.HCM6th_RB_R_MOVE) != 0) tmpstr = tmpstr + "R";
                            FReportImage.AddRowString(tmpstr);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mLaneUtilization * 1000), MidpointRounding.AwayFromZero)), 3);
                            // Headways for this column are requested with the right lane type,
                            // matching the name shown above.
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(hsim.GetRoundaboutFollowUpHeadway(k, HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)), 3);
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(hsim.GetRoundaboutCriticalHeadway(k, HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)), 3);
                            FReportImage.AddRowInteger(roundaboutsigalpLane.mPasCarFlowRate, 0);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mLaneHeavyVehAdjustFactor * 1000), MidpointRounding.AwayFromZero)), 3);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mVolumeToCapacity * 1000), MidpointRounding.AwayFromZero)), 3);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mControlDelay * 10), MidpointRounding.AwayFromZero)), 1);
                            FReportImage.AddRowString(roundaboutsigalpLane.mLegLaneLOS);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                        }
                        else
                        {
                            // Sixteen blanks keep this column aligned when the lane has no
                            // designated moves.
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                        }
                    }
                    else if (direction == DirectionEnum.LN_RIGHT_TURN)
                    {
                        //RIGHT BYPASS MOVE
                        roundaboutsigalpLane = hsim.mRoundaboutLegs[k].mRoundaboutLanes[2];
                        // The right-turn column shows values only when the lane's designated moves
                        // equal the bypass move exactly; any other value, including a combined
                        // mask, gives blanks.
                        movem = roundaboutsigalpLane.mDesignatedMoves;
                        if (movem == HCM6thRoundaboutUnit.HCM6th_RB_BYPASS_MOVE)
                        {
                            pc = (int)HCM6th_SIM_RoundaboutLaneType.RB_BYPASS_LANE;
                            // The bypass lane always shows "R" as its designated move, with a
                            // blank assumed move.
                            FReportImage.AddRowString(HCM6thRoundaboutUnit.HCM6th_RB_LANE_TYPE_NAME[pc]);
                            FReportImage.AddRowString("R");
                            FReportImage.AddRowString(string.Empty);
                            //right channelized
                            if (node.mApproachs[k].mRightChannelType > GrapHelpUnitUnit.RT_CHANNELIZED_FREE)
                            {
                                FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE]);
                            }
                            else
                            {
                                FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[(int)node.mApproachs[k].mRightChannelType]);
                            }

                            // Lane utilization and both headway rows are blank for the bypass
                            // lane.
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            // From entry flow down to the queue, the bypass lane fills the same
                            // rows with the same scaling as the left and through lanes.
                            FReportImage.AddRowInteger(roundaboutsigalpLane.mPasCarFlowRate, 0);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mLaneHeavyVehAdjustFactor * 1000), MidpointRounding.AwayFromZero)), 3);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mVolumeToCapacity * 1000), MidpointRounding.AwayFromZero)), 3);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mControlDelay * 10), MidpointRounding.AwayFromZero)), 1);
                            FReportImage.AddRowString(roundaboutsigalpLane.mLegLaneLOS);
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(roundaboutsigalpLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                        }
                        else
                        {
                            // Sixteen blanks for a right-turn column whose lane is not a bypass
                            // lane.
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                        }
                        // This extra blank row is added after either right-turn branch, so
                        // right-turn columns end one row below the other columns.
                        FReportImage.AddRowString(string.Empty);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception raised while filling columns is passed to PrepareAndRaiseException
                // at the critical level, with this method's name as the source.
                TExceptionLevel eLevel = TExceptionLevel.elCritical;
                CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "TReportWriter.DoCreateReportHCM6thRoundabout", eLevel, "Main");
            }

            // Rendering happens after all columns have been filled, using the shared print context
            // and report info.
            FReportImage.Render(FPrintContext, FReportInfo);
            // The calculator reference is released once rendering is done.
            hsim = null;
        }
    }
}
