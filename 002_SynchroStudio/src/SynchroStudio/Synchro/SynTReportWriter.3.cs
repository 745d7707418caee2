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
            internal void ace(CoreIntersection
                node)
            {
                HCM2010_RoundaboutLane
                    oLane =
                        default(HCM2010_RoundaboutLane);
                DirectionEnum
                    ucDir =
                        DirectionEnum.LN_NONE;
                int
                    apId =
                        0;
                int
                    lnIndex =
                        0;
                String
                    moves =
                        String
                            .Empty;
                int
                    rbMoves =
                        0;
                HCM2010_RoundaboutLaneType
                    rblt =
                        HCM2010_RoundaboutLaneType
                            .RB_LEFT_LANE;

                int
                    tmpColNum =
                        0;

                abo
                    .FReportImage
                    .clear();
                if (!(node is
                    CoreUnsig))
                {
                    return;
                }

                if (node
                        .nodeScenario
                        .mUnsigNodeType !=
                    ControlTypeEnum
                        .CIRCLE_CONTROLLER_TYPE)
                {
                    return;
                }
                HCM2010_Roundabout
                    rnd1 =
                        new
                            HCM2010_Roundabout(abo
                                .FReportWriterNet);
                if (!rnd1
                        .SetRoundaboutNode(abo
                                .FReportWriterNet,
                            node
                                .mNodeId))
                {
                    return;
                }

                abo
                    .FReportImage
                    .title =
                    string
                        .Empty;
                abo
                    .FPrintContext
                    .StdTabs(false);
                abo
                    .FPrintContext
                    .SetTitle("HCM 2010 Roundabout");
                String
                    ripInfo =
                        rnd1
                            .IsValidHCMRoundabout((CoreUnsig)node);
                if (abo
                        .IsRoundaboutInvalid(ripInfo))
                {
                    return;
                }

                abo
                    .FPrintContext
                    .SetTitle2(abo.oCNode
                        .GetIntNameEx(true));
                rnd1
                    .CalculateLegs();
                abo
                    .FReportImage
                    .AddRowString("Intersection");
                abo
                    .FReportImage
                    .AddRowString("Intersection Delay, s/veh");
                abo
                    .FReportImage
                    .AddRowString("Intersection LOS");
                abo
                    .FReportImage
                    .AddCurRowFormat(TLineFormat
                        .lfNewSection);
                abo
                    .FReportImage
                    .AddRowString("Approach");
                abo
                    .FReportImage
                    .AddRowString("Entry Lanes");
                abo
                    .FReportImage
                    .AddRowString("Conflicting Circle Lanes");
                abo
                    .FReportImage
                    .AddRowString("Adj Approach Flow, veh/h");
                abo
                    .FReportImage
                    .AddRowString("Demand Flow Rate, veh/h");
                abo
                    .FReportImage
                    .AddRowString("Vehicles Circulating, veh/h");
                abo
                    .FReportImage
                    .AddRowString("Vehicles Exiting, veh/h");
                abo
                    .FReportImage
                    .AddRowString("Follow-Up Headway, s");
                abo
                    .FReportImage
                    .AddRowString("Ped Vol Crossing Leg, #/h");
                abo
                    .FReportImage
                    .AddRowString("Ped Cap Adj");
                abo
                    .FReportImage
                    .AddRowString("Approach Delay, s/veh");
                abo
                    .FReportImage
                    .AddRowString("Approach LOS");
                abo
                    .FReportImage
                    .AddCurRowFormat(TLineFormat
                        .lfNewSection);
                abo
                    .FReportImage
                    .AddRowString("Lane");
                abo
                    .FReportImage
                    .AddRowString("Designated Moves");
                abo
                    .FReportImage
                    .AddRowString("Assumed Moves");
                abo
                    .FReportImage
                    .AddRowString("RT Channelized");
                abo
                    .FReportImage
                    .AddRowString("Lane Util");
                abo
                    .FReportImage
                    .AddRowString("Critical Headway, s");
                abo
                    .FReportImage
                    .AddRowString("Entry Flow, veh/h");
                abo
                    .FReportImage
                    .AddRowString("Cap Entry Lane, veh/h");
                abo
                    .FReportImage
                    .AddRowString("Entry HV Adj Factor");
                abo
                    .FReportImage
                    .AddRowString("Flow Entry, veh/h");
                abo
                    .FReportImage
                    .AddRowString("Cap Entry, veh/h");
                abo
                    .FReportImage
                    .AddRowString("V/C Ratio");
                abo
                    .FReportImage
                    .AddRowString("Control Delay, s/veh");
                abo
                    .FReportImage
                    .AddRowString("LOS");
                abo
                    .FReportImage
                    .AddRowString("95th %tile Queue, veh");
                abo
                    .FReportImage
                    .SetSectionBottom();
                abo
                    .FReportImage
                    .FinishFirstColumn();
                abo
                    .DoReportSetupColumns(TReportType
                            .rptHCM2010RoundaboutDetail,
                        default(SetOf<TReportOptionsEnum>),
                        node);
                tmpColNum =
                    abo
                        .FReportImage
                        .mReportImageColNum;
                try
                {
                    for (lnIndex =
                             0;
                         lnIndex <=
                         tmpColNum -
                         1;
                         lnIndex++)
                    {
                        abo
                            .FReportImage
                            .StartColumn();
                        abo
                            .FReportImage
                            .SetCurFirstRow();
                        apId =
                            abo
                                .FReportImage
                                .mReportColumnAppId[lnIndex];
                        ucDir =
                            abo
                                .FReportImage
                                .mReportColumnDir[lnIndex];
                        abo
                            .FReportImage
                            .AddRowString(String
                                .Empty);
                        //intersection
                        if (lnIndex ==
                            0)
                        {
                            abo
                                .FReportImage
                                .AddRowInteger((int)Math
                                        .Round(Convert
                                                .ToDouble(rnd1
                                                    .mRoundaboutDelay *
                                                    10),
                                            MidpointRounding
                                                .AwayFromZero),
                                    1);
                            abo
                                .FReportImage
                                .AddRowString(rnd1
                                    .mRoundaboutLOS);
                        }
                        else
                        {
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                        }

                        //approach
                        if (ucDir ==
                            DirectionEnum
                                .LN_THRU)
                        {
                            abo
                                .FReportImage
                                .AddRowString(GrapHelpUnitUnit
                                    .APPROACH_WORLD_POINT_LABELS[apId -
                                                                 1]);
                            abo
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mRoundaboutEntryLanes,
                                    0);
                            abo
                                .FReportImage
                                .AddRowInteger(node
                                        .mApproachs[apId]
                                        .CirculatingLanesNumber(),
                                    0);
                            abo
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mLegAdjVehFlowRate,
                                    0);
                            abo
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mLegPassCarFlowRate,
                                    0);
                            abo
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mCirculatingFlowRate,
                                    0);
                            abo
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mExitingFlowRate,
                                    0);
                            abo
                                .FReportImage
                                .AddRowInteger(GrapHelpUnitUnit
                                        .OverridableToInt(rnd1
                                            .GetRoundaboutFollowUpHeadway(node
                                                .mApproachs[apId])),
                                    3);
                            abo
                                .FReportImage
                                .AddRowInteger(rnd1
                                        .mRoundaboutLegs[apId]
                                        .mPedFlowRate,
                                    0);
                            abo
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
                            abo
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
                            abo
                                .FReportImage
                                .AddRowString(rnd1
                                    .mRoundaboutLegs[apId]
                                    .mApproachLOS);
                        }
                        else
                        {
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                        }

                        //lane
                        if (ucDir ==
                            DirectionEnum
                                .LN_LEFT_TURN)
                        {
                            oLane =
                                rnd1
                                    .mRoundaboutLegs[apId]
                                    .mRoundaboutLanes[
                                        (Int32)
                                        HCM2010_RoundaboutLaneType
                                            .RB_LEFT_LANE];
                            moves =
                                "";
                            rbMoves =
                                oLane
                                    .mDesignatedMoves;
                            if (rbMoves !=
                                HCM_CommonConstantsBase
                                    .HCM_RB_NONE_MOVE)
                            {
                                rblt =
                                    HCM2010_RoundaboutLaneType
                                        .RB_LEFT_LANE;
                                abo
                                    .FReportImage
                                    .AddRowString(HCM_CommonConstantsBase
                                            .HCM_RB_LANE_TYPE_NAME
                                        [
                                            (Int32
                                                )
                                            rblt]);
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

                                abo
                                    .FReportImage
                                    .AddRowString(moves);
                                moves =
                                    "";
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

                                abo
                                    .FReportImage
                                    .AddRowString(moves);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLaneUtilization *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                abo
                                    .FReportImage
                                    .AddRowInteger(GrapHelpUnitUnit
                                            .OverridableToInt(rnd1
                                                .GetRoundaboutCriticalHeadway(apId,
                                                    HCM2010_RoundaboutLaneType
                                                        .RB_LEFT_LANE)),
                                        3);
                                abo
                                    .FReportImage
                                    .AddRowInteger(oLane
                                            .mPasCarFlowRate,
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mPasCarCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLaneHeavyVehAdjustFactor *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehFlowRate),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVolumeToCapacity *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mControlDelay *
                                                        10),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        1);
                                abo
                                    .FReportImage
                                    .AddRowString(oLane
                                        .mLegLaneLOS);
                                abo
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
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                            }
                        }
                        else if (ucDir ==
                                 DirectionEnum
                                     .LN_THRU)
                        {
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
                            if (rbMoves !=
                                HCM_CommonConstantsBase
                                    .HCM_RB_NONE_MOVE)
                            {
                                rblt =
                                    HCM2010_RoundaboutLaneType
                                        .RB_RIGHT_LANE;
                                abo
                                    .FReportImage
                                    .AddRowString(HCM_CommonConstantsBase
                                            .HCM_RB_LANE_TYPE_NAME
                                        [
                                            (Int32
                                                )
                                            rblt]);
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

                                abo
                                    .FReportImage
                                    .AddRowString(moves);
                                moves =
                                    "";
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

                                abo
                                    .FReportImage
                                    .AddRowString(moves);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLaneUtilization *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                abo
                                    .FReportImage
                                    .AddRowInteger(GrapHelpUnitUnit
                                            .OverridableToInt(rnd1
                                                .GetRoundaboutCriticalHeadway(apId,
                                                    HCM2010_RoundaboutLaneType
                                                        .RB_RIGHT_LANE)),
                                        3);
                                abo
                                    .FReportImage
                                    .AddRowInteger(oLane
                                            .mPasCarFlowRate,
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mPasCarCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLaneHeavyVehAdjustFactor *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehFlowRate),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVolumeToCapacity *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mControlDelay *
                                                        10),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        1);
                                abo
                                    .FReportImage
                                    .AddRowString(oLane
                                        .mLegLaneLOS);
                                abo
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
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                            }
                        }
                        else if (ucDir ==
                                 DirectionEnum
                                     .LN_RIGHT_TURN)
                        {
                            oLane =
                                rnd1
                                    .mRoundaboutLegs[apId]
                                    .mRoundaboutLanes[
                                        (Int32)
                                        HCM2010_RoundaboutLaneType
                                            .RB_BYPASS_LANE];
                            rbMoves =
                                oLane
                                    .mDesignatedMoves;
                            if (rbMoves ==
                                HCM_CommonConstantsBase
                                    .HCM_RB_BYPASS_MOVE)
                            {
                                //Bypass Lane
                                rblt =
                                    HCM2010_RoundaboutLaneType
                                        .RB_BYPASS_LANE;
                                abo
                                    .FReportImage
                                    .AddRowString(HCM_CommonConstantsBase
                                            .HCM_RB_LANE_TYPE_NAME
                                        [
                                            (Int32
                                                )
                                            rblt]);
                                abo
                                    .FReportImage
                                    .AddRowString("R");
                                abo
                                    .FReportImage
                                    .AddRowString("R");
                                if (node
                                        .mApproachs[apId]
                                        .mRightChannelType >
                                    GrapHelpUnitUnit
                                        .RT_CHANNELIZED_FREE)
                                {
                                    abo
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
                                    abo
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

                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowInteger(oLane
                                            .mPasCarFlowRate,
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mPasCarCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mLaneHeavyVehAdjustFactor *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehFlowRate),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVehCapacity),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        0);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mVolumeToCapacity *
                                                        1000),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        3);
                                abo
                                    .FReportImage
                                    .AddRowInteger((int)Math
                                            .Round(Convert
                                                    .ToDouble(oLane
                                                        .mControlDelay *
                                                        10),
                                                MidpointRounding
                                                    .AwayFromZero),
                                        1);
                                abo
                                    .FReportImage
                                    .AddRowString(oLane
                                        .mLegLaneLOS);
                                abo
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
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                                abo
                                    .FReportImage
                                    .AddRowString(String
                                        .Empty);
                            }
                            abo
                                .FReportImage
                                .AddRowString(String
                                    .Empty);
                        }
                    } //'End of for
                }
                catch (Exception ex)
                {
                    CommonExceptions.PrepareAndRaiseException(
                        SynchroDesktopSession.ProjectModel,
                        ex.Message, "SynTReportWriter.DoCreateReportHCM2010Roundabout",
                        TExceptionLevel.elError,
                        "Main");
                }
                abo
                    .FReportImage
                    .Render(abo
                            .FPrintContext,
                        abo
                            .FReportInfo);

                rnd1 =
                    null;
            }
        }
    }
}
