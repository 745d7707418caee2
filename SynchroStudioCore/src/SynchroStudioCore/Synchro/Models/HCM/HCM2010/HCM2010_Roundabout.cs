using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

// The HCM 2010 roundabout (chapter 21), the method of HCM_RoundaboutBase with the 2010 capacity model, the user's
// critical headways of the approach scenario (mHCM2010RoundaboutCriticalHeadwayLeft/Right, ms more than the lane's
// default) and its follow-up headway (mHCM2010RoundaboutFollowUpHeadway, ms more than
// HCM_DEFAULT_ROUNDABOUT_FOLLOWUP_HEADWAY).
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_Roundabout : HCM_RoundaboutBase
    {
        /// <summary>
        /// The field initializer allocates this before the base constructor runs. StoreLegs then
        /// fills it once the object is built.
        /// </summary>
        public HCM2010_RoundaboutLeg[] mRoundaboutLegs = new HCM2010_RoundaboutLeg[HCM_CommonConstantsBase.HCM_RB_MAX_LEGS];

        public HCM2010_Roundabout(CoreNetwork network) : base(network)
        {
            StoreLegs();
        }

        protected override void DefaultCapacityModel(int entryLanes, int circulatingLanes, int lane, out double a, out double b)
        {
            // One circulating lane: 1130, 1.0e-3 for every entry lane; two circulating lanes: 1130, 0.7e-3 for a
            // one-lane entry and the right lane, 1130, 0.75e-3 for the left lane of a two-lane entry.
            a = 1130;
            b = circulatingLanes <= 1 ? 1.0e-3 : entryLanes > 1 && lane == RB_LEFT ? 0.75e-3 : 0.7e-3;
        }

        protected override int UserCriticalHeadway(CoreApproach approach, int lane)
        {
            TApproachScenario s = approach.approachScenario;
            int more = s == null ? 0 : lane == RB_LEFT ? s.mHCM2010RoundaboutCriticalHeadwayLeft : s.mHCM2010RoundaboutCriticalHeadwayRight;
            // A stored offset of 0 means the user set nothing. In that case 0 is returned, not the
            // default headway.
            return more == 0 ? 0 : DefaultCriticalHeadway(approach, lane) + more;
        }

        // The 2010 window (HCM2010RoundaboutPresenter) keeps a user's critical headway as ms more than the lane's
        // default, the capacity model's tc = 3600·B + tf/2 (tf = 3600/A) for the approach's entry and circulating
        // lanes (a bypass lane: a one-lane entry's right lane, as the analysis takes it).
        public int DefaultCriticalHeadway(int approachId, HCM2010_RoundaboutLaneType laneType)
        {
            CoreApproach approach = mNode?.GetApproach(approachId);
            // This returns 0 when there is no node or the approach id is not on it.
            return approach == null ? 0 : DefaultCriticalHeadway(approach, (int)laneType);
        }

        private int DefaultCriticalHeadway(CoreApproach approach, int lane)
        {
            // A bypass lane is modelled as the right lane of a one-lane entry. Lane counts are
            // capped at the model's maxima, and the call below raises each to at least 1.
            int entryLanes = lane == RB_BYPASS ? 1 : Math.Min(EntryLanesOf(approach), HCM_CommonConstantsBase.HCM_RB_MAX_ENTRY_LANES);
            int circulatingLanes = Math.Min(approach.CirculatingLanesNumber(), HCM_CommonConstantsBase.HCM_RB_MAX_CIRCULATING_LANES);
            DefaultCapacityModel(Math.Max(1, entryLanes), Math.Max(1, circulatingLanes), lane == RB_BYPASS ? RB_RIGHT : lane, out double a, out double b);
            // tc = 3600·b + tf/2 in ms, with tf = 3600/1130 = 3.186 s. For b = 1.0e-3 this gives
            // 5193 ms, for 0.7e-3 it gives 4113 ms, and for 0.75e-3 it gives 4293 ms.
            double tf = 3600.0 / a;
            return (int)Math.Round((3600.0 * b + tf / 2.0) * 1000.0, MidpointRounding.AwayFromZero);
        }

        protected override int UserFollowUpHeadway(CoreApproach approach, int lane)
        {
            TApproachScenario s = approach.approachScenario;
            // An offset of 0, or no scenario, returns 0 rather than the default follow-up headway.
            return s == null || s.mHCM2010RoundaboutFollowUpHeadway == 0 ? 0 : HCM_CommonConstantsBase.HCM_DEFAULT_ROUNDABOUT_FOLLOWUP_HEADWAY + s.mHCM2010RoundaboutFollowUpHeadway;
        }

        public Overridable GetRoundaboutCriticalHeadway(int approachId, HCM2010_RoundaboutLaneType laneType)
        {
            return HeadwayOverridable(approachId, (int)laneType, true);
        }

        // One follow-up headway for the approach (its left or only lane).
        public Overridable GetRoundaboutFollowUpHeadway(CoreApproach approach)
        {
            // There is one follow-up headway per approach, so it is always read through the left
            // lane.
            return HeadwayOverridable(approach.mApproachId, RB_LEFT, false);
        }

        protected override void StoreLegs()
        {
            StoreLegs<HCM2010_RoundaboutLeg, HCM2010_RoundaboutLane>(mRoundaboutLegs);
        }
    }
}
