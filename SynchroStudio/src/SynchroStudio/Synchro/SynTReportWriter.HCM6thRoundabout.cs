/*
 * Builds the HCM 6th roundabout detail report for one node and renders it through the print
 * context. The node comes from the report input provider. It must be a CoreUnsig whose
 * unsignalized type is CIRCLE_CONTROLLER_TYPE, and it must be accepted by an HCM6th_Roundabout
 * bound to the writer's network. After CalculateLegs fills leg and lane results, FReportImage is
 * filled as a grid. The first column holds the row labels, and each later column comes from
 * DoReportSetupColumns. Each later column's approach id picks the leg, and its direction picks
 * which lane block is printed. The steps must run in order: clear, validate, title, calculate,
 * label column, column setup, fill columns, then Render, with FReportImage, FPrintContext and
 * FReportInfo shared along the way.
 */
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using System;
using System.Collections.Generic;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : SynchroStudio.Synchro.Interfaces.ISynReportWriter, IDisposable
    {
        //
        // HCM 6th Roundabout
        //
        private void DoCreateReportHCM6thRoundabout(SynchroStudioCore.Synchro.Models.ReportInput.CreateReport_Parameters oParams)
        {
            // This is a direct cast, so a provider returning any other input type throws
            // InvalidCastException here rather than producing an empty report.
            SynchroStudioCore.Synchro.Models.ReportInput.CreateReport_InputObjectProvider_HCM6thRoundabout input = (SynchroStudioCore.Synchro.Models.ReportInput.CreateReport_InputObjectProvider_HCM6thRoundabout)oParams.PageInputProvider.getInputObject;

            // The same node object serves both as the lambda argument and as the source of the
            // Title2 text, so both always describe one intersection.
            SynchroStudioCore.Models.V12.Core.CoreNode oCNode = input.oCNode;

            // Every early return inside this lambda skips Render, so rejected nodes produce no
            // output for this report.
            Action<CoreIntersection> createRoundaboutReport = node =>
            {
                // Clearing comes before any check, so a rejected node still leaves the report
                // image empty instead of holding rows from an earlier report.
                FReportImage.clear();
                // The call site passes the node through "as CoreIntersection", so a node of
                // another type arrives as null; the "is" test is false for null, so this also
                // returns.
                if (!((object)node is CoreUnsig)) { return; }
                // The node must also have its unsignalized type set to CIRCLE_CONTROLLER_TYPE;
                // other unsignalized control types end here.
                if (((SynchroStudioCore.Models.V12.Core.CoreNode)node).nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE) { return; }

                // The calculator takes the writer's network so that leg and lane results come from
                // the same network the report columns are built from.
                HCM6th_Roundabout oRB = new SynchroStudioCore.Synchro.Models.HCM.HCM6th.HCM6th_Roundabout((CoreNetwork)this.FReportWriterNet);
                // A false result from binding the node id ends the report before any title or row
                // is written.
                if (!((SynchroStudioCore.Synchro.Models.HCM.HCM_RoundaboutBase)oRB).SetRoundaboutNode((CoreNetwork)this.FReportWriterNet, ((SynchroStudioCore.Models.V12.Core.CoreNode)node).mNodeId)) { return; }
                // The titles and tab stops are set before the validity check. An invalid
                // roundabout therefore still changes the print context, although nothing is
                // rendered for it here.
                FReportImage.title = string.Empty;
                FPrintContext.StdTabs(false);
                FPrintContext.SetTitle("HCM 6th Roundabout");

                // The message from IsValidHCMRoundabout is handed to IsRoundaboutInvalid, and a
                // true result ends the report without rendering.
                string ErrMsg = ((SynchroStudioCore.Synchro.Models.HCM.HCM_RoundaboutBase)oRB).IsValidHCMRoundabout((CoreUnsig)node);
                if (IsRoundaboutInvalid(ErrMsg)) { return; }

                // The subtitle is the intersection name taken from oCNode, the same node that
                // passed the checks above.
                FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

                ((SynchroStudioCore.Synchro.Models.HCM.HCM_RoundaboutBase)oRB).CalculateLegs();

                // ** First Column Headers ** //
                FReportImage.AddRowString("Intersection");
                // Each label row in this column must match exactly one row added per data column
                // below. The groups are 3 Intersection rows, 11 Approach rows and 16 Lane rows, so
                // adding or removing a label here needs the same change in every branch of the
                // column loop.
                FReportImage.AddRowString("Intersection Delay, s/veh");
                FReportImage.AddRowString("Intersection LOS");
                // Marks the Intersection delay and LOS group as its own section, before the
                // Approach labels start.
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);

                // These eleven labels pair with the eleven rows written in the LN_THRU approach
                // block, or with the eleven blanks for other directions.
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
                // Closes the Approach group of eleven rows with a section format, so the Lane
                // block starts a new section.
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);

                // The "Lane" row shows the lane type name from HCM_RB_LANE_TYPE_NAME, and the
                // fifteen rows after it hold lane results.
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

                // The label column is closed before DoReportSetupColumns runs, because the data
                // columns are started only after it.
                FReportImage.SetSectionBottom();
                FReportImage.FinishFirstColumn();

                // The loop below reads mReportImageColNum, mReportColumnAppId and
                // mReportColumnDir, so this setup call must come before it.
                DoReportSetupColumns(TReportType.rptHCM6thRoundaboutDetail, new SetOf<TReportOptionsEnum>(), node);

                // With zero columns the loop body never runs, and only the label column is
                // rendered.
                int lendata = FReportImage.mReportImageColNum;
                // These working variables are declared once and reused for every column; str is
                // reset before each move string is built.
                HCM6th_RoundaboutLane oLane = default;
                DirectionEnum iDir = DirectionEnum.LN_NONE;
                int iId = 0;
                int j = 0;
                string str = string.Empty;
                int i_mIsMove = 0;
                HCM6th_RoundaboutLaneType lnType = HCM6th_RoundaboutLaneType.RB_LEFT_LANE;
                try
                {
                    // Each pass writes one data column. Its approach id iId indexes both
                    // mRoundaboutLegs and the node's mApproachs, and its direction iDir selects
                    // the approach and lane blocks.
                    for (j = 0; j <= lendata - 1; j++)
                    {
                        // start next column
                        FReportImage.StartColumn();
                        // Returning to the first row makes this column's values line up with the
                        // label column row for row.
                        FReportImage.SetCurFirstRow();

                        iId = FReportImage.mReportColumnAppId[j];
                        iDir = FReportImage.mReportColumnDir[j];

                        // ** Intersection ** //
                        FReportImage.AddRowString(string.Empty);
                        // Intersection delay and LOS are printed once, in the first data column;
                        // the other columns get two blanks to keep the alignment.
                        if (j == 0)
                        {
                            // Values are scaled to integers with implied decimals, and the second
                            // argument matches the scale (×10 with 1, ×1000 with 3). For example,
                            // a delay of 12.25 becomes 122.5, which rounds away from zero to 123
                            // and is passed with 1 decimal.
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(((SynchroStudioCore.Synchro.Models.HCM.HCM_RoundaboutBase)oRB).mRoundaboutDelay * 10.0F), MidpointRounding.AwayFromZero)), 1);
                            FReportImage.AddRowString(((SynchroStudioCore.Synchro.Models.HCM.HCM_RoundaboutBase)oRB).mRoundaboutLOS);
                        }
                        else
                        {
                            // Two blanks stand in for the delay and LOS rows, so later rows keep
                            // their positions.
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                        }

                        // ** Approach ** //
                        if (iDir == DirectionEnum.LN_THRU)
                        {
                            // The label array is read at iId - 1 while legs and approaches are
                            // read at iId, so approach ids start at 1. Approach rows appear only
                            // in the LN_THRU column, which gives one set per approach.
                            FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[iId - 1]);
                            // Entry lanes come from the computed leg, while conflicting circle
                            // lanes at the next line are read from the node's approach data.
                            FReportImage.AddRowInteger(oRB.mRoundaboutLegs[iId].mRoundaboutEntryLanes, 0);
                            FReportImage.AddRowInteger(((SynchroStudioCore.Models.V12.Core.CoreNode)node).mApproachs[iId].CirculatingLanesNumber(), 0);
                            FReportImage.AddRowInteger(oRB.mRoundaboutLegs[iId].mLegAdjVehFlowRate, 0);
                            FReportImage.AddRowInteger(oRB.mRoundaboutLegs[iId].mLegPassCarFlowRate, 0);
                            FReportImage.AddRowInteger(oRB.mRoundaboutLegs[iId].mCirculatingFlowRate, 0);
                            FReportImage.AddRowInteger(oRB.mRoundaboutLegs[iId].mExitingFlowRate, 0);
                            FReportImage.AddRowInteger(oRB.mRoundaboutLegs[iId].mPedFlowRate, 0);
                            // The pedestrian capacity adjustment uses the ×1000 scale with 3
                            // decimals. For example, 0.9876 becomes 987.6, which rounds to 988.
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oRB.mRoundaboutLegs[iId].mPedCapacityAdjustment * 1000.0F), MidpointRounding.AwayFromZero)), 3);
                            // Approach delay uses the same ×10, 1 decimal scale as intersection
                            // delay.
                            FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oRB.mRoundaboutLegs[iId].mApproachDelay * 10.0F), MidpointRounding.AwayFromZero)), 1);
                            FReportImage.AddRowString(oRB.mRoundaboutLegs[iId].mApproachLOS);
                        }
                        else { FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); }

                        // ** First Lane ** //
                        if (iDir == DirectionEnum.LN_LEFT_TURN)
                        {
                            // The left-turn column reports lane slot 0 of the leg; slot 1 is shown
                            // under LN_THRU and slot 2 under LN_RIGHT_TURN.
                            oLane = oRB.mRoundaboutLegs[iId].mRoundaboutLanes[0];
                            str = string.Empty;
                            i_mIsMove = oLane.mDesignatedMoves;
                            // A lane with no designated moves prints sixteen blanks, so the lane
                            // block keeps its height even when the lane is absent.
                            if (i_mIsMove != SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                            {
                                lnType = HCM6th_RoundaboutLaneType.RB_LEFT_LANE;
                                // The lane type chosen here both names the lane and selects which
                                // follow-up and critical headway are looked up below.
                                FReportImage.AddRowString(SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[((int)(lnType))]);
                                // The move bits are turned into letters in a fixed L, T, R order.
                                // For example, a mask with the L and T bits set prints "LT", and
                                // an empty mask prints an empty string.
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0) { str += "L"; }
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0) { str += "T"; }
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0) { str += "R"; }
                                FReportImage.AddRowString(str);
                                str = string.Empty;
                                // Assumed moves are decoded with the same bit tests as designated
                                // moves, after str is reset so the two strings do not run
                                // together.
                                i_mIsMove = oLane.mAssumedMoves;
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0) { str += "L"; }
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0) { str += "T"; }
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0) { str += "R"; }
                                FReportImage.AddRowString(str);
                                // The RT Channelized row is left blank for entry lanes; it is
                                // filled only for a bypass lane.
                                FReportImage.AddRowString(string.Empty);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mLaneUtilization * 1000.0F), MidpointRounding.AwayFromZero)), 3);
                                // Unlike the neighbouring rows, the headways are not scaled in
                                // this method. Conversion is left to
                                // GrapHelpUnitUnit.OverridableToInt, while the decimals argument
                                // stays 3.
                                FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oRB.GetRoundaboutFollowUpHeadway(iId, lnType)), 3);
                                FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oRB.GetRoundaboutCriticalHeadway(iId, lnType)), 3);
                                FReportImage.AddRowInteger(oLane.mPasCarFlowRate, 0);
                                // Capacities and flows are rounded to whole vehicles (scale 1, 0
                                // decimals), with halves rounding away from zero.
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mLaneHeavyVehAdjustFactor * 1000.0F), MidpointRounding.AwayFromZero)), 3);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                                // The V/C ratio uses the ×1000, 3 decimal scale; for example,
                                // 0.8125 becomes 812.5, which rounds to 813.
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mVolumeToCapacity * 1000.0F), MidpointRounding.AwayFromZero)), 3);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mControlDelay * 10.0F), MidpointRounding.AwayFromZero)), 1);
                                FReportImage.AddRowString(oLane.mLegLaneLOS);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                            }
                            else { FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); }
                        }
                        else if (iDir == DirectionEnum.LN_THRU)
                        {
                            // The through column reports lane slot 1, but it uses RB_RIGHT_LANE
                            // for both the name and the headway lookup.
                            oLane = oRB.mRoundaboutLegs[iId].mRoundaboutLanes[1];
                            str = string.Empty;
                            i_mIsMove = oLane.mDesignatedMoves;
                            // Same rule as slot 0: with no designated moves, sixteen blanks keep
                            // the column aligned.
                            if (i_mIsMove != SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                            {
                                lnType = HCM6th_RoundaboutLaneType.RB_RIGHT_LANE;
                                FReportImage.AddRowString(SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[((int)(lnType))]);
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0) { str += "L"; }
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0) { str += "T"; }
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0) { str += "R"; }
                                FReportImage.AddRowString(str);
                                str = string.Empty;
                                i_mIsMove = oLane.mAssumedMoves;
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0) { str += "L"; }
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0) { str += "T"; }
                                if ((i_mIsMove & SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0) { str += "R"; }
                                FReportImage.AddRowString(str);
                                FReportImage.AddRowString(string.Empty);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mLaneUtilization * 1000.0F), MidpointRounding.AwayFromZero)), 3);
                                // The headways are looked up for the leg id and RB_RIGHT_LANE, so
                                // they may differ from the slot 0 values on the same leg.
                                FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oRB.GetRoundaboutFollowUpHeadway(iId, lnType)), 3);
                                FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oRB.GetRoundaboutCriticalHeadway(iId, lnType)), 3);
                                FReportImage.AddRowInteger(oLane.mPasCarFlowRate, 0);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mLaneHeavyVehAdjustFactor * 1000.0F), MidpointRounding.AwayFromZero)), 3);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mVolumeToCapacity * 1000.0F), MidpointRounding.AwayFromZero)), 3);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mControlDelay * 10.0F), MidpointRounding.AwayFromZero)), 1);
                                FReportImage.AddRowString(oLane.mLegLaneLOS);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                            }
                            else { FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); }
                        }
                        else if (iDir == DirectionEnum.LN_RIGHT_TURN)
                        {
                            // The right-turn column reports lane slot 2, and it fills the row only
                            // when that slot is a bypass lane.
                            oLane = oRB.mRoundaboutLegs[iId].mRoundaboutLanes[2];
                            i_mIsMove = oLane.mDesignatedMoves;
                            // This is an exact equality test, not a bit test, so a lane whose
                            // designated moves combine the bypass value with other bits falls to
                            // the blank branch.
                            if (i_mIsMove == SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                            {
                                lnType = HCM6th_RoundaboutLaneType.RB_BYPASS_LANE;
                                FReportImage.AddRowString(SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[((int)(lnType))]);
                                // A bypass lane always shows "R" as its designated move and leaves
                                // assumed moves blank.
                                FReportImage.AddRowString("R");
                                FReportImage.AddRowString(string.Empty);
                                // Channel types above RT_CHANNELIZED_FREE are shown with the FREE
                                // name, which keeps the index into RT_CHANNELIZED_NAMES no greater
                                // than RT_CHANNELIZED_FREE.
                                if (((SynchroStudioCore.Models.V12.Core.CoreNode)node).mApproachs[iId].mRightChannelType > GrapHelpUnitUnit.RT_CHANNELIZED_FREE)
                                { FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE]); }
                                else { FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[((int)(((SynchroStudioCore.Models.V12.Core.CoreNode)node).mApproachs[iId].mRightChannelType))]); }
                                // Lane utilization and both headways are left blank for a bypass
                                // lane; its results start at the entry flow row.
                                FReportImage.AddRowString(string.Empty);
                                FReportImage.AddRowString(string.Empty);
                                FReportImage.AddRowString(string.Empty);
                                FReportImage.AddRowInteger(oLane.mPasCarFlowRate, 0);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mLaneHeavyVehAdjustFactor * 1000.0F), MidpointRounding.AwayFromZero)), 3);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mVolumeToCapacity * 1000.0F), MidpointRounding.AwayFromZero)), 3);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mControlDelay * 10.0F), MidpointRounding.AwayFromZero)), 1);
                                FReportImage.AddRowString(oLane.mLegLaneLOS);
                                FReportImage.AddRowInteger((int)(Math.Round(Convert.ToDouble(oLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                            }
                            else { FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); FReportImage.AddRowString(string.Empty); }
                            // For right-turn columns one more blank row is added after the sixteen
                            // lane rows.
                            FReportImage.AddRowString(string.Empty);
                        }
                    }
                }
                catch (Exception err)
                {
                    // Any exception while filling columns is passed to PrepareAndRaiseException
                    // with this method's name. If that call returns, execution goes on to Render
                    // with the partly filled image.
                    CommonExceptions.PrepareAndRaiseException(Common.SupportClasses.SynchroDesktopSession.ProjectModel,
                        Convert.ToString(err.Message), "SynTReportWriter.DoCreateReportHCM6thRoundabout",
                        SynchroStudioCore.Common.SupportClasses.TExceptionLevel.elError, "Main");
                }
                // Rendering happens once, after all columns are written. It is reached only by
                // nodes that passed every check above.
                FReportImage.Render(FPrintContext, FReportInfo);
                oRB = null;
            };
            // "as" yields null for an oCNode that is not a CoreIntersection, and the lambda then
            // returns after clearing the report image.
            createRoundaboutReport(oCNode as CoreIntersection);
        }
    }
}
