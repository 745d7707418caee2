/*
 * Builds the HCM 7th roundabout report for one unsignalized node in the writer's report image,
 * then renders it. The method first checks the node: it must be a CoreUnsig with the circle
 * controller type. An HCM7th_Roundabout model is then bound to the node, validated and asked to
 * calculate its legs, and the method stops quietly if any of these steps fails. Next it writes a
 * column of row labels in three sections: intersection, approach and lane. After column setup it
 * walks each data column and writes cells in exactly the label order, padding with blanks wherever
 * a column has no value. Intersection values go only in the first column, approach values only in
 * through columns, and lane values come from lane slots 0, 1 and 2 of the leg for left, through
 * and right columns.
 */
using System;
using System.Collections.Generic;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {
            /// <summary>
            /// Render is reached only when every check passes: the node is a CoreUnsig, its
            /// scenario type is the circle controller, SetRoundaboutNode returns true, and
            /// IsRoundaboutInvalid returns false for the validation message. Any earlier return
            /// leaves the report unrendered.
            /// </summary>
            internal void DoCreateReportHCM7thRoundabout(CoreIntersection node)
            {
                // Scratch buffer for the move letters of a lane; the left and through branches
                // reset it to empty before each use.
                var nodeSimTypeName = "";
                HCM7th_RoundaboutLane roundaboutLane;
                int columnCount, laneIndex, appId;

                // Starts as LN_NONE and is replaced by each column's direction before anything
                // reads it.
                var dir = DirectionEnum.LN_NONE;
                // Cleared before the checks below, so the image is already reset when one of them
                // returns early.
                writer.FReportImage.clear();

                // The pattern match also binds unsig, which the validation call below needs.
                if (!(node is CoreUnsig unsig))
                    return;

                // Unsignalized nodes of any other control type produce no report.
                if (node.nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                    return;

                // The model is built against the writer's network and then bound to this node by
                // id; a false result ends the method before any title is set.
                var uHCM7thRoundabout = new HCM7th_Roundabout(writer.FReportWriterNet);
                if (!uHCM7thRoundabout.SetRoundaboutNode(writer.FReportWriterNet, node.mNodeId))
                    return;

                writer.FReportImage.title = string.Empty;
                // The titles are set before validation, so they remain set even when validation
                // stops the report.
                writer.FPrintContext.StdTabs(false);
                writer.FPrintContext.SetTitle("HCM 7th Roundabout");

                // The model returns a validation message and the writer decides from it whether
                // the roundabout is invalid; an invalid roundabout ends the method with titles set
                // but no rows.
                var pRoundaboutErrorMsg = uHCM7thRoundabout.IsValidHCMRoundabout(unsig);

                if (writer.IsRoundaboutInvalid(pRoundaboutErrorMsg))
                    return;

                writer.FPrintContext.SetTitle2(node.GetIntNameEx(true));
                // The column loop reads leg and lane results from the model only after this call,
                // so it must stay ahead of that loop.
                uHCM7thRoundabout.CalculateLegs();

                // Row Settings.
                writer.FReportImage.AddRowString("Intersection");
                // The first section has three rows: a heading, intersection delay and intersection
                // LOS. Every data column writes exactly three cells for it.
                writer.FReportImage.AddRowString("Intersection Delay, s/veh");
                writer.FReportImage.AddRowString("Intersection LOS");
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                // The approach section has eleven rows, from the approach name down to approach
                // LOS; through columns fill them and every other column pads them with eleven
                // blanks.
                writer.FReportImage.AddRowString("Approach");
                writer.FReportImage.AddRowString("Entry Lanes");
                writer.FReportImage.AddRowString("Conflicting Circle Lanes");
                writer.FReportImage.AddRowString("Adj Approach Flow, veh/h");
                writer.FReportImage.AddRowString("Demand Flow Rate, veh/h");
                writer.FReportImage.AddRowString("Vehicles Circulating, veh/h");
                writer.FReportImage.AddRowString("Vehicles Exiting, veh/h");
                writer.FReportImage.AddRowString("Ped Vol Crossing Leg, #/h");
                writer.FReportImage.AddRowString("Ped Cap Adj");
                writer.FReportImage.AddRowString("Approach Delay, s/veh");
                writer.FReportImage.AddRowString("Approach LOS");
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                // The lane section has eighteen rows in either mode: five descriptive rows, four
                // model rows that depend on the CAV proportion, then nine result rows. Each lane
                // branch and its blank fallback must write these eighteen cells in this order.
                writer.FReportImage.AddRowString("Lane");
                writer.FReportImage.AddRowString("Designated Moves");
                writer.FReportImage.AddRowString("Assumed Moves");
                writer.FReportImage.AddRowString("RT Channelized");
                writer.FReportImage.AddRowString("Lane Util");

                // With a positive CAV proportion the four model rows hold intercept, slope and
                // their adjustment factors, labelled with the percentage; for example, 25 gives
                // "CAV(25%) A (Intercept)". Otherwise they hold follow-up headway, critical
                // headway, intercept and slope. Each lane branch repeats this test, so the labels
                // and the values stay matched.
                if (writer.FReportWriterNet.mCAVProportion > 0)
                {
                    writer.FReportImage.AddRowString($"CAV({writer.FReportWriterNet.mCAVProportion}%) A (Intercept)");
                    writer.FReportImage.AddRowString($"CAV({writer.FReportWriterNet.mCAVProportion}%) B (Slope)");
                    writer.FReportImage.AddRowString($"CAV({writer.FReportWriterNet.mCAVProportion}%) A Adj. Factor");
                    writer.FReportImage.AddRowString($"CAV({writer.FReportWriterNet.mCAVProportion}%) B Adj. Factor");
                }
                else
                {
                    writer.FReportImage.AddRowString("Follow-Up Headway, s");
                    writer.FReportImage.AddRowString("Critical Headway, s");
                    writer.FReportImage.AddRowString("A (Intercept)");
                    writer.FReportImage.AddRowString("B (Slope)");
                }

                writer.FReportImage.AddRowString("Entry Flow, veh/h");
                writer.FReportImage.AddRowString("Cap Entry Lane, veh/h");
                writer.FReportImage.AddRowString("Entry HV Adj Factor");
                writer.FReportImage.AddRowString("Flow Entry, veh/h");
                writer.FReportImage.AddRowString("Cap Entry, veh/h");
                writer.FReportImage.AddRowString("V/C Ratio");
                writer.FReportImage.AddRowString("Control Delay, s/veh");
                writer.FReportImage.AddRowString("LOS");
                writer.FReportImage.AddRowString("95th %tile Queue, veh");
                writer.FReportImage.SetSectionBottom();

                // The label column is complete here; column setup and the data columns follow it.
                writer.FReportImage.FinishFirstColumn();

                // The loop below reads the column count and the per-column approach id and
                // direction arrays after this setup call, using the detail report type and an
                // empty option set.
                writer.DoReportSetupColumns(TReportType.rptHCM7thRoundaboutDetail,
                                         new SetOf<TReportOptionsEnum>(),
                                         node);

                // With a count of zero the loop body never runs, but Render still runs after the
                // try block.
                columnCount = writer.FReportImage.mReportImageColNum;

                try
                {
                    for (laneIndex = 0; laneIndex <= columnCount - 1;
                                                            laneIndex++)
                    {
                        writer.FReportImage.StartColumn();
                        // Each column restarts at the first row, so its cells line up with the
                        // labels only if it writes the same number of cells per section as the
                        // label column.
                        writer.FReportImage.SetCurFirstRow();

                        // For through columns appId must be at least 1, because the label array is
                        // read at appId - 1 while the legs and approaches are read at appId
                        // itself; for example, appId 2 reads label 1 and leg 2.
                        appId = writer.FReportImage.mReportColumnAppId[laneIndex];
                        dir = writer.FReportImage.mReportColumnDir[laneIndex];

                        // Blank cell for the "Intersection" heading row.
                        writer.FReportImage.AddRowString(string.Empty);

                        // Intersection delay and LOS cover the whole roundabout, so only the first
                        // column carries them and the other columns pad these two rows.
                        if (laneIndex == 0)
                        {
                            // Delay is scaled by 10 and rounded half away from zero, and the
                            // argument 1 goes with that scale, as 3 goes with the factor-1000
                            // values below. For example, 12.25 s becomes 122.5, which rounds to
                            // 123 here, where default to-even rounding would give 122.
                            writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(uHCM7thRoundabout.mRoundaboutDelay * 10, MidpointRounding.AwayFromZero)), 1);
                            writer.FReportImage.AddRowString(uHCM7thRoundabout.mRoundaboutLOS);
                        }
                        else
                        {
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                        }

                        // Only through columns carry the approach block; columns of any other
                        // direction pad its eleven rows.
                        if (dir == DirectionEnum.LN_THRU)
                        {
                            writer.FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId - 1]);
                            writer.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mRoundaboutEntryLanes, 0);
                            // The conflicting circle lane count comes from the node's approach,
                            // not from the roundabout model.
                            writer.FReportImage.AddRowInteger((node.mApproachs[appId]).CirculatingLanesNumber(), 0);
                            writer.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mLegAdjVehFlowRate, 0);

                            // The "Demand Flow Rate" row shows the leg's passenger-car flow rate,
                            // while "Adj Approach Flow" above shows mLegAdjVehFlowRate.
                            writer.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mLegPassCarFlowRate, 0);
                            writer.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mCirculatingFlowRate, 0);
                            writer.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mExitingFlowRate, 0);
                            writer.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mPedFlowRate, 0);
                            // The pedestrian capacity adjustment is scaled by 1000 and paired with
                            // 3; for example, 0.8125 gives 812.5, which rounds to 813.
                            writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(uHCM7thRoundabout.mRoundaboutLegs[appId].mPedCapacityAdjustment * 1000, MidpointRounding.AwayFromZero)), 3);

                            // Approach delay uses the same factor-10 rounding as intersection
                            // delay.
                            writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(uHCM7thRoundabout.mRoundaboutLegs[appId].mApproachDelay * 10, MidpointRounding.AwayFromZero)), 1);
                            writer.FReportImage.AddRowString(uHCM7thRoundabout.mRoundaboutLegs[appId].mApproachLOS);
                        }
                        else
                        {
                            // Eleven blanks, one for each approach-section row.
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                        }

                        // Each direction reads a fixed lane slot: 0 for left, 1 for through and 2
                        // for right. A column with any other direction writes no lane-section
                        // cells at all.
                        if (dir == DirectionEnum.LN_LEFT_TURN)
                        {
                            // Left
                            roundaboutLane = uHCM7thRoundabout.mRoundaboutLegs[appId].mRoundaboutLanes[0];

                            nodeSimTypeName = String.Empty;
                            var laneMoveValues = roundaboutLane.mDesignatedMoves;

                            // HCM_RB_NONE_MOVE marks an unused slot; only a lane with designated
                            // moves is shown, and otherwise its eighteen rows are padded.
                            if (laneMoveValues != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                            {
                                var laneType = HCM7th_RoundaboutLaneType.RB_LEFT_LANE;

                                // The lane type name is looked up by the enum's integer value.
                                writer.FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)laneType]);

                                // Designated moves are a bit set, and each set bit adds a letter
                                // in fixed L, T, R order. For example, the left and through bits
                                // give "LT", and no matching bit gives an empty cell.
                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                                    nodeSimTypeName += "L";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                                    nodeSimTypeName += "T";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                                    nodeSimTypeName += "R";

                                writer.FReportImage.AddRowString(nodeSimTypeName);


                                // Assumed moves are decoded the same way, after the buffer is
                                // reset so the designated letters do not carry over.
                                nodeSimTypeName = string.Empty;
                                laneMoveValues = roundaboutLane.mAssumedMoves;

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                                    nodeSimTypeName += "L";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                                    nodeSimTypeName += "T";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                                    nodeSimTypeName += "R";

                                writer.FReportImage.AddRowString(nodeSimTypeName);

                                // Blank cell for the "RT Channelized" row, which is filled only
                                // for the right-turn bypass.
                                writer.FReportImage.AddRowString(string.Empty);

                                // Lane utilization is scaled by 1000 and paired with 3; for
                                // example, 0.5 becomes 500.
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.mLaneUtilization * 1000, MidpointRounding.AwayFromZero)), 3);

                                if (writer.FReportWriterNet.mCAVProportion > 0)
                                {
                                    // In CAV mode the intercept is rounded to a whole number and
                                    // the slope is written as text in exponent form. Both
                                    // adjustment factors go through AddRowFloat with 3. For
                                    // example, a slope of 0.00123 prints as "1.23e-3".
                                    writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                    writer.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                    writer.FReportImage.AddRowFloat(roundaboutLane.AInterceptFac, 3);
                                    writer.FReportImage.AddRowFloat(roundaboutLane.BSlopeFac, 3);
                                }
                                else
                                {
                                    // Without CAV the two headways come first, followed by
                                    // intercept and slope in the same formats as the CAV branch,
                                    // filling the same four rows.
                                    writer.FReportImage.AddRowFloat(roundaboutLane.mFollowUpHeadway, 3);
                                    writer.FReportImage.AddRowFloat(roundaboutLane.mCriticalHeadway, 3);
                                    writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                    writer.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                }

                                // Passenger-car flow is written as stored. The other whole-number
                                // results are converted to double and rounded half away from zero
                                // before Convert.ToInt32, which throws for a value outside the
                                // Int32 range; the catch below reports that exception.
                                writer.FReportImage.AddRowInteger(roundaboutLane.mPasCarFlowRate, 0);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                                // The heavy-vehicle factor and the v/c ratio are scaled by 1000
                                // and control delay by 10, matching the arguments 3 and 1. For
                                // example, a v/c of 0.8125 is written as 813.
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLaneHeavyVehAdjustFactor * 1000), MidpointRounding.AwayFromZero)), 3);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVolumeToCapacity * 1000), MidpointRounding.AwayFromZero)), 3);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mControlDelay * 10), MidpointRounding.AwayFromZero)), 1);
                                writer.FReportImage.AddRowString(roundaboutLane.mLegLaneLOS);
                                // The 95th-percentile queue is rounded to whole vehicles, so 2.5
                                // becomes 3.
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                            }
                            else
                            {
                                // Eighteen blanks keep an unused left slot aligned with the
                                // lane-section labels.
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                            }
                        }
                        else if (dir == DirectionEnum.LN_THRU)
                        {
                            // The through column reads slot 1 and labels it with the RB_RIGHT_LANE
                            // type name; otherwise its cells follow the left branch row for row.
                            roundaboutLane = uHCM7thRoundabout.mRoundaboutLegs[appId].mRoundaboutLanes[1];

                            nodeSimTypeName = string.Empty;
                            var laneMoveValues = roundaboutLane.mDesignatedMoves;

                            if (laneMoveValues != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                            {
                                var laneType = HCM7th_RoundaboutLaneType.RB_RIGHT_LANE;

                                writer.FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)laneType]);

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                                    nodeSimTypeName += "L";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                                    nodeSimTypeName += "T";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                                    nodeSimTypeName += "R";

                                writer.FReportImage.AddRowString(nodeSimTypeName);

                                nodeSimTypeName = string.Empty;
                                laneMoveValues = roundaboutLane.mAssumedMoves;

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                                    nodeSimTypeName += "L";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                                    nodeSimTypeName += "T";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                                    nodeSimTypeName += "R";

                                writer.FReportImage.AddRowString(nodeSimTypeName);

                                writer.FReportImage.AddRowString(string.Empty);

                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.mLaneUtilization * 1000, MidpointRounding.AwayFromZero)), 3);

                                if (writer.FReportWriterNet.mCAVProportion > 0)
                                {
                                    writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                    writer.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                    writer.FReportImage.AddRowFloat(roundaboutLane.AInterceptFac, 3);
                                    writer.FReportImage.AddRowFloat(roundaboutLane.BSlopeFac, 3);
                                }
                                else
                                {
                                    writer.FReportImage.AddRowFloat(roundaboutLane.mFollowUpHeadway, 3);
                                    writer.FReportImage.AddRowFloat(roundaboutLane.mCriticalHeadway, 3);
                                    writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                    writer.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                }

                                writer.FReportImage.AddRowInteger(roundaboutLane.mPasCarFlowRate, 0);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLaneHeavyVehAdjustFactor * 1000), MidpointRounding.AwayFromZero)), 3);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVolumeToCapacity * 1000), MidpointRounding.AwayFromZero)), 3);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mControlDelay * 10), MidpointRounding.AwayFromZero)), 1);
                                writer.FReportImage.AddRowString(roundaboutLane.mLegLaneLOS);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                            }
                            else
                            {
                                // The same eighteen-cell padding as an unused left slot.
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                            }
                        }
                        else if (dir == DirectionEnum.LN_RIGHT_TURN)
                        {
                            // Right
                            roundaboutLane = uHCM7thRoundabout.mRoundaboutLegs[appId].mRoundaboutLanes[2];

                            var laneMoveValues = roundaboutLane.mDesignatedMoves;

                            // The right slot is shown only when its designated moves equal
                            // HCM_RB_BYPASS_MOVE exactly, not merely when that bit is set among
                            // others; otherwise its eighteen rows are padded.
                            if (laneMoveValues == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                            {
                                var laneType = HCM7th_RoundaboutLaneType.RB_BYPASS_LANE;
                                writer.FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)laneType]);
                                // A bypass lane always shows "R" as its designated move and leaves
                                // assumed moves blank.
                                writer.FReportImage.AddRowString("R");
                                writer.FReportImage.AddRowString(string.Empty);

                                // The approach's right-channel type decides the next six cells.
                                // For the yield type, the channel name, a blank utilization cell
                                // and the four model values are written. For any other type, the
                                // free-channel name and five blanks are written. Either path
                                // writes six cells, so the result rows below still line up.
                                if (node.mApproachs[appId].mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                                {
                                    // The name is read at the approach's own channel type, which
                                    // this branch has just matched to the yield constant.
                                    writer.FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[node.mApproachs[appId].mRightChannelType]);
                                    writer.FReportImage.AddRowString(string.Empty);

                                    if (writer.FReportWriterNet.mCAVProportion > 0)
                                    {
                                        writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                        writer.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                        writer.FReportImage.AddRowFloat(roundaboutLane.AInterceptFac, 3);
                                        writer.FReportImage.AddRowFloat(roundaboutLane.BSlopeFac, 3);
                                    }
                                    else
                                    {
                                        writer.FReportImage.AddRowFloat(roundaboutLane.mFollowUpHeadway, 3);
                                        writer.FReportImage.AddRowFloat(roundaboutLane.mCriticalHeadway, 3);
                                        writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                        writer.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                    }
                                }
                                else
                                {
                                    writer.FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE]);
                                    writer.FReportImage.AddRowString(string.Empty);
                                    writer.FReportImage.AddRowString(string.Empty);
                                    writer.FReportImage.AddRowString(string.Empty);
                                    writer.FReportImage.AddRowString(string.Empty);
                                    writer.FReportImage.AddRowString(string.Empty);
                                }

                                // Result rows are written for every bypass lane, whether its
                                // channel is yield or free.
                                writer.FReportImage.AddRowInteger(roundaboutLane.mPasCarFlowRate, 0);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLaneHeavyVehAdjustFactor * 1000), MidpointRounding.AwayFromZero)), 3);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVolumeToCapacity * 1000), MidpointRounding.AwayFromZero)), 3);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mControlDelay * 10), MidpointRounding.AwayFromZero)), 1);
                                writer.FReportImage.AddRowString(roundaboutLane.mLegLaneLOS);
                                writer.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                            }
                            else
                            {
                                // Eighteen blanks for a right slot that is not a bypass lane.
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                            }
                            writer.FReportImage.AddRowString(string.Empty);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any exception raised while filling the columns is passed on with this
                    // method's name and the error level. Render below is reached only if this call
                    // returns, and then it renders whatever cells were written.
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel,
                                                              exception.Message,
                                                              "SynTReportWriter.DoCreateReportHCM7thRoundabout",
                                                              TExceptionLevel.elError,
                                                              "Main");
                }
                // Renders once, after the label column and the data columns are in place, through
                // the writer's print context and report info.
                writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
                uHCM7thRoundabout = null;

            }
        }
    }
}
