/*
 * Binds the roundabout procedure of HCM_RoundaboutBase to the 7th edition. Capacity coefficients
 * come from the 6th-edition model, and user headways per lane come from the approach scenario's
 * 7th-edition fields. Legs are stored as typed 7th-edition leg and lane objects.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

// The HCM 7th-edition roundabout (chapter 22), the method of HCM_RoundaboutBase with the 6th/7th-edition
// capacity model, the user's headways of the approach scenario (mHCM7thRoundabout*Headway*, ms) and the A/B
// coefficients of each lane.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public class HCM7th_Roundabout : HCM_RoundaboutBase
    {
        /// <summary>
        /// Sized to the base class's maximum leg count and filled by StoreLegs.
        /// </summary>
        public HCM7th_RoundaboutLeg[] mRoundaboutLegs = new HCM7th_RoundaboutLeg[HCM_CommonConstantsBase.HCM_RB_MAX_LEGS];

        public HCM7th_Roundabout(CoreNetwork network) : base(network)
        {
            // The array already exists here because field initializers run before any constructor
            // code.
            StoreLegs();
        }

        protected override void DefaultCapacityModel(int entryLanes, int circulatingLanes, int lane, out double a, out double b)
        {
            Hcm6thCapacityModel(entryLanes, circulatingLanes, lane, out a, out b);
        }

        protected override int UserCriticalHeadway(CoreApproach approach, int lane)
        {
            TApproachScenario s = approach.approachScenario;
            // An approach without a scenario gives 0, and any lane that is neither RB_LEFT nor
            // RB_RIGHT takes the bypass headway.
            return s == null ? 0 : lane == RB_LEFT ? s.mHCM7thRoundaboutCriticalHeadwayLeft : lane == RB_RIGHT ? s.mHCM7thRoundaboutCriticalHeadwayRight : s.mHCM7thROundaboutCriticalHeadwayByPass;
        }

        protected override int UserFollowUpHeadway(CoreApproach approach, int lane)
        {
            TApproachScenario s = approach.approachScenario;
            return s == null ? 0 : lane == RB_LEFT ? s.mHCM7thRoundaboutFollowUpHeadwayLeft : lane == RB_RIGHT ? s.mHCM7thRoundaboutFollowUpHeadwayRight : s.mHCM7thRoundaboutFollowUpHeadwayByPass;
        }

        public Overridable GetRoundaboutCriticalHeadway(int approachId, HCM7th_RoundaboutLaneType laneType)
        {
            // true selects the critical headway, and false, below, selects the follow-up one.
            return HeadwayOverridable(approachId, (int)laneType, true);
        }

        public Overridable GetRoundaboutFollowUpHeadway(int approachId, HCM7th_RoundaboutLaneType laneType)
        {
            return HeadwayOverridable(approachId, (int)laneType, false);
        }

        protected override void StoreLegs()
        {
            StoreLegs<HCM7th_RoundaboutLeg, HCM7th_RoundaboutLane>(mRoundaboutLegs);
        }
    }
}
