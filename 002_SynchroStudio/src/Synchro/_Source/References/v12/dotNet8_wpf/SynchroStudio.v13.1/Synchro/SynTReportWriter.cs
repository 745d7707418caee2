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
            internal void ads(CoreIntersection node)
            {
                var nodeSimTypeName = "";
                HCM7th_RoundaboutLane roundaboutLane;
                int columnCount, laneIndex, appId;

                var dir = DirectionEnum.LN_NONE;
                abo.FReportImage.clear();

                if (!(node is CoreUnsig unsig))
                    return;

                if (node.nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                    return;

                var uHCM7thRoundabout = new HCM7th_Roundabout(abo.FReportWriterNet);
                if (!uHCM7thRoundabout.SetRoundaboutNode(abo.FReportWriterNet, (int)node.mNodeId))
                    return;

                abo.FReportImage.title = string.Empty;
                abo.FPrintContext.StdTabs(false);
                abo.FPrintContext.SetTitle("HCM 7th Roundabout");

                var pRoundaboutErrorMsg = uHCM7thRoundabout.IsValidHCMRoundabout(unsig);

                if (abo.IsRoundaboutInvalid(pRoundaboutErrorMsg))
                    return;

                abo.FPrintContext.SetTitle2(node.GetIntNameEx(true));
                uHCM7thRoundabout.CalculateLegs();

                // Row Settings.
                abo.FReportImage.AddRowString("Intersection");
                abo.FReportImage.AddRowString("Intersection Delay, s/veh");
                abo.FReportImage.AddRowString("Intersection LOS");
                abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                abo.FReportImage.AddRowString("Approach");
                abo.FReportImage.AddRowString("Entry Lanes");
                abo.FReportImage.AddRowString("Conflicting Circle Lanes");
                abo.FReportImage.AddRowString("Adj Approach Flow, veh/h");
                abo.FReportImage.AddRowString("Demand Flow Rate, veh/h");
                abo.FReportImage.AddRowString("Vehicles Circulating, veh/h");
                abo.FReportImage.AddRowString("Vehicles Exiting, veh/h");
                abo.FReportImage.AddRowString("Ped Vol Crossing Leg, #/h");
                abo.FReportImage.AddRowString("Ped Cap Adj");
                abo.FReportImage.AddRowString("Approach Delay, s/veh");
                abo.FReportImage.AddRowString("Approach LOS");
                abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                abo.FReportImage.AddRowString("Lane");
                abo.FReportImage.AddRowString("Designated Moves");
                abo.FReportImage.AddRowString("Assumed Moves");
                abo.FReportImage.AddRowString("RT Channelized");
                abo.FReportImage.AddRowString("Lane Util");

                if (abo.FReportWriterNet.mCAVProportion > 0)
                {
                    abo.FReportImage.AddRowString($"CAV({abo.FReportWriterNet.mCAVProportion}%) A (Intercept)");
                    abo.FReportImage.AddRowString($"CAV({abo.FReportWriterNet.mCAVProportion}%) B (Slope)");
                    abo.FReportImage.AddRowString($"CAV({abo.FReportWriterNet.mCAVProportion}%) A Adj. Factor");
                    abo.FReportImage.AddRowString($"CAV({abo.FReportWriterNet.mCAVProportion}%) B Adj. Factor");
                }
                else
                {
                    abo.FReportImage.AddRowString("Follow-Up Headway, s");
                    abo.FReportImage.AddRowString("Critical Headway, s");
                    abo.FReportImage.AddRowString("A (Intercept)");
                    abo.FReportImage.AddRowString("B (Slope)");
                }

                abo.FReportImage.AddRowString("Entry Flow, veh/h");
                abo.FReportImage.AddRowString("Cap Entry Lane, veh/h");
                abo.FReportImage.AddRowString("Entry HV Adj Factor");
                abo.FReportImage.AddRowString("Flow Entry, veh/h");
                abo.FReportImage.AddRowString("Cap Entry, veh/h");
                abo.FReportImage.AddRowString("V/C Ratio");
                abo.FReportImage.AddRowString("Control Delay, s/veh");
                abo.FReportImage.AddRowString("LOS");
                abo.FReportImage.AddRowString("95th %tile Queue, veh");
                abo.FReportImage.SetSectionBottom();

                abo.FReportImage.FinishFirstColumn();

                abo.DoReportSetupColumns(TReportType.rptHCM7thRoundaboutDetail,
                                         new SetOf<TReportOptionsEnum>(),
                                         node);

                columnCount = abo.FReportImage.mReportImageColNum;

                try
                {
                    for (laneIndex = 0; laneIndex <= columnCount - 1;
                                                            laneIndex++)
                    {
                        abo.FReportImage.StartColumn();
                        abo.FReportImage.SetCurFirstRow();

                        appId = abo.FReportImage.mReportColumnAppId[laneIndex];
                        dir = abo.FReportImage.mReportColumnDir[laneIndex];

                        abo.FReportImage.AddRowString(string.Empty);

                        if (laneIndex == 0)
                        {
                            abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(uHCM7thRoundabout.mRoundaboutDelay * 10, MidpointRounding.AwayFromZero)), 1);
                            abo.FReportImage.AddRowString(uHCM7thRoundabout.mRoundaboutLOS);
                        }
                        else
                        {
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                        }

                        if (dir == DirectionEnum.LN_THRU)
                        {
                            abo.FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId - 1]);
                            abo.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mRoundaboutEntryLanes, 0);
                            abo.FReportImage.AddRowInteger((node.mApproachs[appId]).CirculatingLanesNumber(), 0);
                            abo.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mLegAdjVehFlowRate, 0);

                            abo.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mLegPassCarFlowRate, 0);
                            abo.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mCirculatingFlowRate, 0);
                            abo.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mExitingFlowRate, 0);
                            abo.FReportImage.AddRowInteger(uHCM7thRoundabout.mRoundaboutLegs[appId].mPedFlowRate, 0);
                            abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(uHCM7thRoundabout.mRoundaboutLegs[appId].mPedCapacityAdjustment * 1000, MidpointRounding.AwayFromZero)), 3);

                            abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(uHCM7thRoundabout.mRoundaboutLegs[appId].mApproachDelay * 10, MidpointRounding.AwayFromZero)), 1);
                            abo.FReportImage.AddRowString(uHCM7thRoundabout.mRoundaboutLegs[appId].mApproachLOS);
                        }
                        else
                        {
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                        }

                        if (dir == DirectionEnum.LN_LEFT_TURN)
                        {
                            // Left
                            roundaboutLane = uHCM7thRoundabout.mRoundaboutLegs[appId].mRoundaboutLanes[0];

                            nodeSimTypeName = String.Empty;
                            var laneMoveValues = roundaboutLane.mDesignatedMoves;

                            if (laneMoveValues != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                            {
                                var laneType = HCM7th_RoundaboutLaneType.RB_LEFT_LANE;

                                abo.FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)laneType]);

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                                    nodeSimTypeName += "L";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                                    nodeSimTypeName += "T";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                                    nodeSimTypeName += "R";

                                abo.FReportImage.AddRowString(nodeSimTypeName);


                                nodeSimTypeName = string.Empty;
                                laneMoveValues = roundaboutLane.mAssumedMoves;

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                                    nodeSimTypeName += "L";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                                    nodeSimTypeName += "T";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                                    nodeSimTypeName += "R";

                                abo.FReportImage.AddRowString(nodeSimTypeName);

                                abo.FReportImage.AddRowString(string.Empty);

                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.mLaneUtilization * 1000, MidpointRounding.AwayFromZero)), 3);

                                if (abo.FReportWriterNet.mCAVProportion > 0)
                                {
                                    abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                    abo.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                    abo.FReportImage.AddRowFloat(roundaboutLane.AInterceptFac, 3);
                                    abo.FReportImage.AddRowFloat(roundaboutLane.BSlopeFac, 3);
                                }
                                else
                                {
                                    abo.FReportImage.AddRowFloat(roundaboutLane.mFollowUpHeadway, 3);
                                    abo.FReportImage.AddRowFloat(roundaboutLane.mCriticalHeadway, 3);
                                    abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                    abo.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                }

                                abo.FReportImage.AddRowInteger(roundaboutLane.mPasCarFlowRate, 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLaneHeavyVehAdjustFactor * 1000), MidpointRounding.AwayFromZero)), 3);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVolumeToCapacity * 1000), MidpointRounding.AwayFromZero)), 3);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mControlDelay * 10), MidpointRounding.AwayFromZero)), 1);
                                abo.FReportImage.AddRowString(roundaboutLane.mLegLaneLOS);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                            }
                            else
                            {
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                            }
                        }
                        else if (dir == DirectionEnum.LN_THRU)
                        {
                            roundaboutLane = uHCM7thRoundabout.mRoundaboutLegs[appId].mRoundaboutLanes[1];

                            nodeSimTypeName = string.Empty;
                            var laneMoveValues = roundaboutLane.mDesignatedMoves;

                            if (laneMoveValues != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                            {
                                var laneType = HCM7th_RoundaboutLaneType.RB_RIGHT_LANE;

                                abo.FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)laneType]);

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                                    nodeSimTypeName += "L";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                                    nodeSimTypeName += "T";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                                    nodeSimTypeName += "R";

                                abo.FReportImage.AddRowString(nodeSimTypeName);

                                nodeSimTypeName = string.Empty;
                                laneMoveValues = roundaboutLane.mAssumedMoves;

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                                    nodeSimTypeName += "L";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                                    nodeSimTypeName += "T";

                                if ((laneMoveValues & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                                    nodeSimTypeName += "R";

                                abo.FReportImage.AddRowString(nodeSimTypeName);

                                abo.FReportImage.AddRowString(string.Empty);

                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.mLaneUtilization * 1000, MidpointRounding.AwayFromZero)), 3);

                                if (abo.FReportWriterNet.mCAVProportion > 0)
                                {
                                    abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                    abo.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                    abo.FReportImage.AddRowFloat(roundaboutLane.AInterceptFac, 3);
                                    abo.FReportImage.AddRowFloat(roundaboutLane.BSlopeFac, 3);
                                }
                                else
                                {
                                    abo.FReportImage.AddRowFloat(roundaboutLane.mFollowUpHeadway, 3);
                                    abo.FReportImage.AddRowFloat(roundaboutLane.mCriticalHeadway, 3);
                                    abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                    abo.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                }

                                abo.FReportImage.AddRowInteger(roundaboutLane.mPasCarFlowRate, 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLaneHeavyVehAdjustFactor * 1000), MidpointRounding.AwayFromZero)), 3);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVolumeToCapacity * 1000), MidpointRounding.AwayFromZero)), 3);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mControlDelay * 10), MidpointRounding.AwayFromZero)), 1);
                                abo.FReportImage.AddRowString(roundaboutLane.mLegLaneLOS);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                            }
                            else
                            {
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                            }
                        }
                        else if (dir == DirectionEnum.LN_RIGHT_TURN)
                        {
                            // Right
                            roundaboutLane = uHCM7thRoundabout.mRoundaboutLegs[appId].mRoundaboutLanes[2];

                            var laneMoveValues = roundaboutLane.mDesignatedMoves;

                            if (laneMoveValues == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                            {
                                var laneType = HCM7th_RoundaboutLaneType.RB_BYPASS_LANE;
                                abo.FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)laneType]);
                                abo.FReportImage.AddRowString("R");
                                abo.FReportImage.AddRowString(string.Empty);

                                if (node.mApproachs[appId].mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                                {
                                    abo.FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[node.mApproachs[appId].mRightChannelType]);
                                    abo.FReportImage.AddRowString(string.Empty);

                                    if (abo.FReportWriterNet.mCAVProportion > 0)
                                    {
                                        abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                        abo.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                        abo.FReportImage.AddRowFloat(roundaboutLane.AInterceptFac, 3);
                                        abo.FReportImage.AddRowFloat(roundaboutLane.BSlopeFac, 3);
                                    }
                                    else
                                    {
                                        abo.FReportImage.AddRowFloat(roundaboutLane.mFollowUpHeadway, 3);
                                        abo.FReportImage.AddRowFloat(roundaboutLane.mCriticalHeadway, 3);
                                        abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(roundaboutLane.AIntercept, MidpointRounding.AwayFromZero)), 0);
                                        abo.FReportImage.AddRowString(roundaboutLane.BSlope.ToString("0.00#e0"));
                                    }
                                }
                                else
                                {
                                    abo.FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE]);
                                    abo.FReportImage.AddRowString(string.Empty);
                                    abo.FReportImage.AddRowString(string.Empty);
                                    abo.FReportImage.AddRowString(string.Empty);
                                    abo.FReportImage.AddRowString(string.Empty);
                                    abo.FReportImage.AddRowString(string.Empty);
                                }

                                abo.FReportImage.AddRowInteger(roundaboutLane.mPasCarFlowRate, 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mPasCarCapacity), MidpointRounding.AwayFromZero)), 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLaneHeavyVehAdjustFactor * 1000), MidpointRounding.AwayFromZero)), 3);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehFlowRate), MidpointRounding.AwayFromZero)), 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVehCapacity), MidpointRounding.AwayFromZero)), 0);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mVolumeToCapacity * 1000), MidpointRounding.AwayFromZero)), 3);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mControlDelay * 10), MidpointRounding.AwayFromZero)), 1);
                                abo.FReportImage.AddRowString(roundaboutLane.mLegLaneLOS);
                                abo.FReportImage.AddRowInteger(Convert.ToInt32(Math.Round(Convert.ToDouble(roundaboutLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero)), 0);
                            }
                            else
                            {
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                            }
                            abo.FReportImage.AddRowString(string.Empty);
                        }
                    }
                }
                catch (Exception exception)
                {
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel,
                                                              exception.Message,
                                                              "SynTReportWriter.DoCreateReportHCM7thRoundabout",
                                                              TExceptionLevel.elError,
                                                              "Main");
                }
                abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
                uHCM7thRoundabout = null;

            }
        }
    }
}
