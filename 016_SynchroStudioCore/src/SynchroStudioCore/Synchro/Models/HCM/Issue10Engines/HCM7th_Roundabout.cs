using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

// Written for issue 10 (declared nowhere in the first commit): the HCM 7th-edition roundabout (chapter 22),
// the method of HCM_RoundaboutBase with the 6th/7th-edition capacity model, the user's headways of
// the approach scenario (mHCM7thRoundabout*Headway*, ms) and the A/B coefficients of each lane.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public class HCM7th_Roundabout : HCM_RoundaboutBase
    {
        public HCM7th_RoundaboutLeg[] mRoundaboutLegs = new HCM7th_RoundaboutLeg[HCM_CommonConstantsBase.HCM_MAX_LOCAL_APPROACHES];

        public HCM7th_Roundabout(CoreNetwork network) : base(network)
        {
            StoreLegs();
        }

        protected override void DefaultCapacityModel(int entryLanes, int circulatingLanes, int lane, out double a, out double b)
        {
            Hcm6thCapacityModel(entryLanes, circulatingLanes, lane, out a, out b);
        }

        protected override int UserCriticalHeadway(CoreApproach approach, int lane)
        {
            TApproachScenario s = approach.approachScenario;
            return s == null ? 0 : lane == RB_LEFT ? s.mHCM7thRoundaboutCriticalHeadwayLeft : lane == RB_RIGHT ? s.mHCM7thRoundaboutCriticalHeadwayRight : s.mHCM7thROundaboutCriticalHeadwayByPass;
        }

        protected override int UserFollowUpHeadway(CoreApproach approach, int lane)
        {
            TApproachScenario s = approach.approachScenario;
            return s == null ? 0 : lane == RB_LEFT ? s.mHCM7thRoundaboutFollowUpHeadwayLeft : lane == RB_RIGHT ? s.mHCM7thRoundaboutFollowUpHeadwayRight : s.mHCM7thRoundaboutFollowUpHeadwayByPass;
        }

        public Overridable GetRoundaboutCriticalHeadway(int approachId, HCM7th_RoundaboutLaneType laneType)
        {
            return HeadwayOverridable(approachId, (int)laneType, true);
        }

        public Overridable GetRoundaboutFollowUpHeadway(int approachId, HCM7th_RoundaboutLaneType laneType)
        {
            return HeadwayOverridable(approachId, (int)laneType, false);
        }

        protected override void StoreLegs()
        {
            for (int i = 0; i < mRoundaboutLegs.Length; i++)
            {
                RbLeg leg = mLegs[i] ?? new RbLeg();
                var lanes = new HCM7th_RoundaboutLane[HCM_CommonConstantsBase.HCM_RB_LANES_PER_LEG];
                for (int j = 0; j < lanes.Length; j++)
                {
                    RbLane l = leg.Lanes[j] ?? new RbLane();
                    lanes[j] = new HCM7th_RoundaboutLane
                    {
                        mDesignatedMoves = l.DesignatedMoves,
                        mAssumedMoves = l.AssumedMoves,
                        mLaneUtilization = (float)l.Utilization,
                        mLaneFlowRate = (float)l.FlowPce,
                        mFollowUpHeadway = l.FollowUpHeadway,
                        mCriticalHeadway = l.CriticalHeadway,
                        mPasCarFlowRate = (int)System.Math.Round(l.FlowPce, System.MidpointRounding.AwayFromZero),
                        mVehFlowRate = (float)l.FlowVeh,
                        mPasCarCapacity = (float)l.CapacityPce,
                        mVehCapacity = (float)l.CapacityVeh,
                        mVolumeToCapacity = (float)l.VolumeToCapacity,
                        mControlDelay = (float)l.ControlDelay,
                        mLegLaneLOS = l.LOS,
                        mLane95PercentileQueue = (float)l.Queue95,
                        mLaneHeavyVehAdjustFactor = (float)l.HeavyVehFactor,
                        AIntercept = l.A,
                        BSlope = l.B,
                        AInterceptFac = 1.0,
                        BSlopeFac = 1.0,
                    };
                }
                mRoundaboutLegs[i] = new HCM7th_RoundaboutLeg
                {
                    mRoundaboutLanes = lanes,
                    mRoundaboutEntryLanes = leg.EntryLanes,
                    mRoundaboutApproachCase = (HCM7th_RoundaboutApproachCase)leg.ApproachCase,
                    mLegAdjVehFlowRate = (int)System.Math.Round(leg.AdjVehFlow, System.MidpointRounding.AwayFromZero),
                    mLegPassCarFlowRate = (int)System.Math.Round(leg.PassCarFlow, System.MidpointRounding.AwayFromZero),
                    mApproachVehFlowRate = (float)leg.AdjVehFlow,
                    mCirculatingFlowRate = (int)System.Math.Round(leg.CirculatingFlow, System.MidpointRounding.AwayFromZero),
                    mExitingFlowRate = (int)System.Math.Round(leg.ExitingFlow, System.MidpointRounding.AwayFromZero),
                    mPedFlowRate = leg.PedFlow,
                    mPedCapacityAdjustment = (float)leg.PedCapacityAdjustment,
                    mApproachDelay = (float)leg.ApproachDelay,
                    mApproachLOS = leg.ApproachLOS,
                    mLegHeavyVehAdjustFactor = (float)leg.HeavyVehFactor,
                    mMaxVolumeToCapacity = (float)leg.MaxVolumeToCapacity,
                };
            }
        }
    }
}
