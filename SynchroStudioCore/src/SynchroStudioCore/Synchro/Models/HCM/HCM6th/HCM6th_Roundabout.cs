/*
 * Supplies the 6th-edition inputs that HCM_RoundaboutBase runs its roundabout method with. The
 * capacity constants come from the shared Hcm6thCapacityModel, and the user headways are read
 * straight from the approach scenario by lane type. The two getters pass the lane type to the
 * base's HeadwayOverridable, with true for a critical headway and false for a follow-up headway.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

// The HCM 6th-edition roundabout (chapter 22), the method of HCM_RoundaboutBase with the 6th/6th-edition
// capacity model, the user's headways of the approach scenario (mHCM6thRoundabout*Headway*, ms).
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public class HCM6th_Roundabout : HCM_RoundaboutBase
    {
        /// <summary>
        /// Sized by HCM_RB_MAX_LEGS; its entries start null until the constructor's StoreLegs call
        /// passes it to the base.
        /// </summary>
        public HCM6th_RoundaboutLeg[] mRoundaboutLegs = new HCM6th_RoundaboutLeg[HCM_CommonConstantsBase.HCM_RB_MAX_LEGS];

        public HCM6th_Roundabout(CoreNetwork network) : base(network)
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
            // The left and right lanes read their own fields, and any other lane value reads the
            // bypass field. A missing scenario gives 0.
            return s == null ? 0 : lane == RB_LEFT ? s.mHCM6thRoundaboutCriticalHeadwayLeft : lane == RB_RIGHT ? s.mHCM6thRoundaboutCriticalHeadwayRight : s.mHCM6thROundaboutCriticalHeadwayByPass;
        }

        protected override int UserFollowUpHeadway(CoreApproach approach, int lane)
        {
            TApproachScenario s = approach.approachScenario;
            // Uses the same lane mapping as the critical headway, applied to the follow-up fields.
            return s == null ? 0 : lane == RB_LEFT ? s.mHCM6thRoundaboutFollowUpHeadwayLeft : lane == RB_RIGHT ? s.mHCM6thRoundaboutFollowUpHeadwayRight : s.mHCM6thRoundaboutFollowUpHeadwayByPass;
        }

        public Overridable GetRoundaboutCriticalHeadway(int approachId, HCM6th_RoundaboutLaneType laneType)
        {
            return HeadwayOverridable(approachId, (int)laneType, true);
        }

        public Overridable GetRoundaboutFollowUpHeadway(int approachId, HCM6th_RoundaboutLaneType laneType)
        {
            return HeadwayOverridable(approachId, (int)laneType, false);
        }

        protected override void StoreLegs()
        {
            StoreLegs<HCM6th_RoundaboutLeg, HCM6th_RoundaboutLane>(mRoundaboutLegs);
        }
    }
}
