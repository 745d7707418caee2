using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

// The HCM roundabout method shared by the 2010, 6th and 7th edition engines (HCM2010_Roundabout,
// HCM6th_Roundabout, HCM7th_Roundabout), from the fields of their leg and lane structs and from their
// callers (presenters, forms, report writers). Steps: movement flows in passenger cars, circulating and
// exiting flows, lane assignment of one- and two-lane entries and a yielding right-turn bypass lane,
// entry capacity c = A·exp(-B·vc) with A = 3600/tf and B = (tc - tf/2)/3600, pedestrian and
// heavy-vehicle adjustments, control delay, LOS and the 95th-percentile queue per lane, then per
// approach and for the intersection.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    /// <summary>
    /// Call SetRoundaboutNode, then CalculateLegs. Both clear the results and call StoreLegs, so an
    /// edition's structs never keep the results of another node.
    /// </summary>
    public abstract class HCM_RoundaboutBase
    {
        // Lane indexes of a leg: left (or only) entry lane, right entry lane, right-turn bypass lane.
        protected const int RB_LEFT = 0;
        protected const int RB_RIGHT = 1;
        protected const int RB_BYPASS = 2;

        // Channelized right turn types of an approach (as GrapHelpUnitUnit.RT_CHANNELIZED_YIELD, _FREE).
        protected const int RT_CHANNELIZED_YIELD = 1;
        protected const int RT_CHANNELIZED_FREE = 2;

        // Passenger car equivalent of a heavy vehicle (HCM roundabouts).
        protected const double HEAVY_VEHICLE_PCE = 2.0;

        protected CoreNetwork mNetwork;
        protected CoreNode mNode;

        /// <summary>
        /// These hold the results of the last CalculateLegs; SetRoundaboutNode resets them to zero
        /// and empty.
        /// </summary>
        public float mRoundaboutDelay;
        public string mRoundaboutLOS = string.Empty;
        public float mMaxVolumeToCapacityRatio;

        // Edition-neutral results, copied by each edition into its own leg and lane structs.
        protected class RbLane
        {
            /// <summary>
            /// HCM_RB_NONE_MOVE marks an unused lane; the per-lane loop of CalculateLeg skips it
            /// and stores only zeros for it.
            /// </summary>
            public byte DesignatedMoves;
            public byte AssumedMoves;
            public double Utilization;
            public double FlowPce;
            /// <summary>
            /// Headways are in seconds here; user input and display use milliseconds.
            /// </summary>
            public double CriticalHeadway;
            public double FollowUpHeadway;
            public bool CriticalHeadwayByUser;
            public bool FollowUpHeadwayByUser;
            public double A;
            public double B;
            public double CapacityPce;
            public double HeavyVehFactor;
            public double FlowVeh;
            public double CapacityVeh;
            public double VolumeToCapacity;
            public double ControlDelay;
            public string LOS = string.Empty;
            public double Queue95;
        }

        protected class RbLeg
        {
            /// <summary>
            /// The slots stay null until CalculateLeg fills them; StoreLegs puts empty lanes in
            /// place of nulls.
            /// </summary>
            public RbLane[] Lanes = new RbLane[HCM_CommonConstantsBase.HCM_RB_LANES_PER_LEG];
            public int EntryLanes;
            public int CirculatingLanes;
            public HCM2010_RoundaboutApproachCase ApproachCase;
            public double AdjVehFlow;
            public double PassCarFlow;
            public double CirculatingFlow;
            public double ExitingFlow;
            public int PedFlow;
            /// <summary>
            /// The factors start at 1.0, so legs without pedestrians or heavy vehicles copy neutral
            /// factors.
            /// </summary>
            public double PedCapacityAdjustment = 1.0;
            public double ApproachDelay;
            public string ApproachLOS = string.Empty;
            public double HeavyVehFactor = 1.0;
            public double MaxVolumeToCapacity;
        }

        /// <summary>
        /// The index is the approach id (1..9); slot 0 and ids without an approach stay null.
        /// </summary>
        protected RbLeg[] mLegs = new RbLeg[HCM_CommonConstantsBase.HCM_RB_MAX_LEGS];

        /// <summary>
        /// mNode stays null until SetRoundaboutNode, so CalculateLegs before it stores only empty
        /// results.
        /// </summary>
        protected HCM_RoundaboutBase(CoreNetwork network)
        {
            mNetwork = network;
        }

        // The edition's entry capacity model (A intercept, B slope) for a lane of an entry with
        // entryLanes lanes facing circulatingLanes lanes.
        protected abstract void DefaultCapacityModel(int entryLanes, int circulatingLanes, int lane, out double a, out double b);

        // The user's critical and follow-up headways of a lane in milliseconds (0: the default).
        protected abstract int UserCriticalHeadway(CoreApproach approach, int lane);

        protected abstract int UserFollowUpHeadway(CoreApproach approach, int lane);

        // The edition copies the results into its leg and lane structs (with StoreLegs(target)).
        protected abstract void StoreLegs();

        // Copies the results into an edition's leg structs (and their lane structs), field by field by name:
        // the editions' structs share the names; the 7th edition's lanes add the headways and A/B coefficients.
        protected void StoreLegs<TLeg, TLane>(TLeg[] target) where TLeg : struct where TLane : struct
        {
            // Leg i of target gets mLegs[i], and a null leg becomes an empty one, so every slot of
            // target is rewritten.
            for (int i = 0; i < target.Length; i++)
            {
                RbLeg leg = mLegs[i] ?? new RbLeg();
                var lanes = new TLane[HCM_CommonConstantsBase.HCM_RB_LANES_PER_LEG];
                for (int j = 0; j < lanes.Length; j++)
                {
                    RbLane l = leg.Lanes[j] ?? new RbLane();
                    // The struct is boxed once and unboxed only after all the writes.
                    // FieldInfo.SetValue changes the box, so writing to an unboxed copy would lose
                    // the values.
                    object lane = new TLane();
                    Store(lane, "mDesignatedMoves", l.DesignatedMoves);
                    Store(lane, "mAssumedMoves", l.AssumedMoves);
                    Store(lane, "mLaneUtilization", l.Utilization);
                    // FlowPce is stored under both mLaneFlowRate and mPasCarFlowRate.
                    Store(lane, "mLaneFlowRate", l.FlowPce);
                    Store(lane, "mFollowUpHeadway", l.FollowUpHeadway);
                    Store(lane, "mCriticalHeadway", l.CriticalHeadway);
                    Store(lane, "mPasCarFlowRate", l.FlowPce);
                    Store(lane, "mVehFlowRate", l.FlowVeh);
                    Store(lane, "mPasCarCapacity", l.CapacityPce);
                    Store(lane, "mVehCapacity", l.CapacityVeh);
                    Store(lane, "mVolumeToCapacity", l.VolumeToCapacity);
                    Store(lane, "mControlDelay", l.ControlDelay);
                    Store(lane, "mLegLaneLOS", l.LOS);
                    Store(lane, "mLane95PercentileQueue", l.Queue95);
                    Store(lane, "mLaneHeavyVehAdjustFactor", l.HeavyVehFactor);
                    Store(lane, "AIntercept", l.A);
                    Store(lane, "BSlope", l.B);
                    // A and B are stored as computed, so their factors are written as 1.
                    Store(lane, "AInterceptFac", 1.0);
                    Store(lane, "BSlopeFac", 1.0);
                    lanes[j] = (TLane)lane;
                }
                object box = new TLeg();
                Store(box, "mRoundaboutLanes", lanes);
                Store(box, "mRoundaboutEntryLanes", leg.EntryLanes);
                // The enum goes in as its int value; Store converts it to the field's own enum
                // type.
                Store(box, "mRoundaboutApproachCase", (int)leg.ApproachCase);
                Store(box, "mLegAdjVehFlowRate", leg.AdjVehFlow);
                Store(box, "mLegPassCarFlowRate", leg.PassCarFlow);
                // mApproachVehFlowRate gets the same value as mLegAdjVehFlowRate, bypass flow
                // included.
                Store(box, "mApproachVehFlowRate", leg.AdjVehFlow);
                Store(box, "mCirculatingFlowRate", leg.CirculatingFlow);
                Store(box, "mExitingFlowRate", leg.ExitingFlow);
                Store(box, "mPedFlowRate", leg.PedFlow);
                Store(box, "mPedCapacityAdjustment", leg.PedCapacityAdjustment);
                Store(box, "mApproachDelay", leg.ApproachDelay);
                Store(box, "mApproachLOS", leg.ApproachLOS);
                Store(box, "mLegHeavyVehAdjustFactor", leg.HeavyVehFactor);
                Store(box, "mMaxVolumeToCapacity", leg.MaxVolumeToCapacity);
                target[i] = (TLeg)box;
            }
        }

        // Sets a field of a boxed struct when it has it: counts rounded, numbers to the field's type, enums by value.
        private static void Store(object box, string name, object value)
        {
            // Fields are matched by name string. A field missing from an edition's struct is
            // skipped, and renaming a struct field silently stops its copy.
            System.Reflection.FieldInfo f = box.GetType().GetField(name);
            if (f == null)
            {
                return;
            }
            Type t = f.FieldType;
            if (t.IsEnum)
            {
                value = Enum.ToObject(t, value);
            }
            else if (t == typeof(int) && value is double d)
            {
                // Rounds half away from zero (2.5 to 3). Convert.ChangeType would round half to
                // even (2.5 to 2).
                value = (int)Math.Round(d, MidpointRounding.AwayFromZero);
            }
            else if (t != value.GetType() && value is IConvertible)
            {
                // Other mismatches, such as double to float or int to double, go through Convert.
                value = Convert.ChangeType(value, t);
            }
            f.SetValue(box, value);
        }

        /// <summary>
        /// A null network keeps the previous one. Results are cleared and stored before the check,
        /// so a failed selection leaves the edition's structs empty rather than stale.
        /// </summary>
        public bool SetRoundaboutNode(CoreNetwork network, int nodeId)
        {
            mNetwork = network ?? mNetwork;
            // Only an unsignalized node passes this cast; any other node makes mNode null.
            mNode = mNetwork?.NetNode(nodeId) as CoreUnsig;
            mLegs = new RbLeg[HCM_CommonConstantsBase.HCM_RB_MAX_LEGS];
            mRoundaboutDelay = 0;
            mRoundaboutLOS = string.Empty;
            mMaxVolumeToCapacityRatio = 0;
            StoreLegs();
            return mNode != null && IsRoundabout(mNode);
        }

        private static bool IsRoundabout(CoreNode node)
        {
            // Either the node's control type or its scenario's unsignalized type marks a
            // roundabout.
            return node.GetControlType() == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE
                || node.nodeScenario?.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE;
        }

        // An empty text when the HCM method applies to the node, else why it does not.
        public string IsValidHCMRoundabout(CoreUnsig node)
        {
            if (node == null || !IsRoundabout(node))
            {
                return "HCM Roundabout: the node is not a roundabout.";
            }
            int legs = 0;
            for (int d = 1; d < HCM_CommonConstantsBase.HCM_RB_MAX_LEGS; d++)
            {
                CoreApproach app = node.GetApproach(d);
                if (app == null)
                {
                    continue;
                }
                legs++;
                if (EntryLanesOf(app) > HCM_CommonConstantsBase.HCM_RB_MAX_ENTRY_LANES)
                {
                    // The labels start at approach id 1, hence d - 1.
                    return "HCM Roundabout: the " + CoreApproach.APPROACH_WORLD_POINT_LABELS[d - 1] + " approach has more than "
                        + HCM_CommonConstantsBase.HCM_RB_MAX_ENTRY_LANES + " entry lanes.";
                }
                if (app.CirculatingLanesNumber() > HCM_CommonConstantsBase.HCM_RB_MAX_CIRCULATING_LANES)
                {
                    return "HCM Roundabout: the " + CoreApproach.APPROACH_WORLD_POINT_LABELS[d - 1] + " approach faces more than "
                        + HCM_CommonConstantsBase.HCM_RB_MAX_CIRCULATING_LANES + " circulating lanes.";
                }
            }
            // The lane checks run first, so too many lanes is reported even when the leg count is
            // also out of range.
            if (legs < 3 || legs > 4)
            {
                return "HCM Roundabout: the method applies to roundabouts of 3 or 4 legs.";
            }
            return string.Empty;
        }

        private static bool HasYieldBypass(CoreApproach app)
        {
            // A yield bypass needs both channel type 1 and at least one right-turn lane.
            return app.mRightChannelType == RT_CHANNELIZED_YIELD && LanesOf(app, DirectionEnum.LN_RIGHT_TURN) > 0;
        }

        private static bool HasFreeBypass(CoreApproach app)
        {
            return app.mRightChannelType >= RT_CHANNELIZED_FREE && LanesOf(app, DirectionEnum.LN_RIGHT_TURN) > 0;
        }

        private static int LanesOf(CoreApproach app, DirectionEnum dir)
        {
            // lngrps is indexed by direction; a missing group counts as 0 lanes.
            return app.lngrps[(int)dir]?.mLaneGroupLanesNumber ?? 0;
        }

        protected static int EntryLanesOf(CoreApproach app)
        {
            int lanes = app.ApproachLanesNumber();
            // Channelized right-turn lanes belong to the bypass, not the entry. The floor of 0
            // keeps the count from going negative.
            if (app.HasRightChannel())
            {
                lanes -= LanesOf(app, DirectionEnum.LN_RIGHT_TURN);
            }
            return Math.Max(0, lanes);
        }

        // Demand flow of a lane group in vehicles (growth and peak hour factor applied) and in passenger cars.
        private static void GroupFlows(CoreLaneGroup lg, out double veh, out double pce)
        {
            // 400 veh/h with 5% heavy vehicles gives 400 × (1 + 0.05 × 1) = 420 pc/h.
            veh = lg.GetVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH, sVolAdjustsEnum.VOL_ADJ_PHF });
            pce = veh * (1 + lg.laneGroupScenario.mHeavyVehicles / 100.0 * (HEAVY_VEHICLE_PCE - 1));
        }

        protected double AnalysisPeriodHours()
        {
            int mins = mNetwork?.networkScenario?.mAnalysisPeriodMins ?? 0;
            // A missing or zero analysis period falls back to 15 min, so T = 0.25 h.
            return (mins > 0 ? mins : 15) / 60.0;
        }

        public void CalculateLegs()
        {
            // Reset first, so a null node leaves empty results.
            mLegs = new RbLeg[HCM_CommonConstantsBase.HCM_RB_MAX_LEGS];
            mRoundaboutDelay = 0;
            mRoundaboutLOS = string.Empty;
            mMaxVolumeToCapacityRatio = 0;
            if (mNode == null)
            {
                StoreLegs();
                return;
            }
            double T = AnalysisPeriodHours();
            double nodeDelayFlow = 0, nodeFlow = 0;
            for (int e = 1; e < HCM_CommonConstantsBase.HCM_RB_MAX_LEGS; e++)
            {
                CoreApproach app = mNode.GetApproach(e);
                if (app == null)
                {
                    continue;
                }
                RbLeg leg = CalculateLeg(app, e, T);
                mLegs[e] = leg;
                double laneFlow = 0;
                foreach (RbLane lane in leg.Lanes)
                {
                    laneFlow += lane.FlowVeh;
                }
                // Intersection delay is weighted by each leg's vehicle flow, bypass lane included.
                // 10 s at 600 veh/h and 20 s at 200 veh/h give 10000 / 800 = 12.5 s.
                nodeDelayFlow += leg.ApproachDelay * laneFlow;
                nodeFlow += laneFlow;
                mMaxVolumeToCapacityRatio = Math.Max(mMaxVolumeToCapacityRatio, (float)leg.MaxVolumeToCapacity);
            }
            // With no flow the delay is 0, which DelayToLOS grades as "A".
            mRoundaboutDelay = nodeFlow > 0 ? (float)(nodeDelayFlow / nodeFlow) : 0;
            mRoundaboutLOS = DelayToLOS(mRoundaboutDelay);
            StoreLegs();
        }

        private RbLeg CalculateLeg(CoreApproach app, int e, double T)
        {
            var leg = new RbLeg();
            for (int i = 0; i < leg.Lanes.Length; i++)
            {
                leg.Lanes[i] = new RbLane();
            }

            // Entry flows by movement (U-turns go with the lefts); a bypassed right turn is counted apart.
            double vL = 0, vT = 0, vR = 0, vehEntry = 0, pceEntry = 0, vehBypass = 0, pceBypass = 0;
            bool yieldBypass = HasYieldBypass(app);
            bool freeBypass = HasFreeBypass(app);
            // Only groups from LN_U_TURN to LN_RIGHT_TURN_2 count; any group that is neither right
            // nor through is added to the lefts.
            for (DirectionEnum d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
            {
                CoreLaneGroup lg = app.lngrps[(int)d];
                if (lg == null)
                {
                    continue;
                }
                GroupFlows(lg, out double veh, out double pce);
                bool right = d == DirectionEnum.LN_RIGHT_TURN || d == DirectionEnum.LN_RIGHT_TURN_2;
                // With either bypass the rights leave the entry flows but stay in the leg totals;
                // only a yield bypass gets a lane of its own below.
                if (right && (yieldBypass || freeBypass))
                {
                    vehBypass += veh;
                    pceBypass += pce;
                    continue;
                }
                if (right)
                {
                    vR += pce;
                }
                else if (d == DirectionEnum.LN_THRU)
                {
                    vT += pce;
                }
                else
                {
                    vL += pce;
                }
                vehEntry += veh;
                pceEntry += pce;
            }
            leg.AdjVehFlow = vehEntry + vehBypass;
            leg.PassCarFlow = pceEntry + pceBypass;
            // Entry lanes only: 400 veh over 420 pc gives a factor of 0.952.
            leg.HeavyVehFactor = pceEntry > 0 ? vehEntry / pceEntry : 1.0;

            // Circulating flow: the movements of the other entries that pass this entry before they leave;
            // exiting flow: the movements that leave by this leg.
            for (int o = 1; o < HCM_CommonConstantsBase.HCM_RB_MAX_LEGS; o++)
            {
                CoreApproach other = mNode.GetApproach(o);
                if (other == null)
                {
                    continue;
                }
                foreach (CoreLaneGroup lg in other.lngrps)
                {
                    if (lg == null || lg.mLaneGroupDirection < DirectionEnum.LN_U_TURN || lg.mLaneGroupDirection > DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        continue;
                    }
                    GroupFlows(lg, out _, out double pce);
                    int dest = lg.mDestinationApproachId;
                    // The own entry is never circulating. ApproachIsBetween decides whether a
                    // movement from o to dest passes this entry. Exiting flow counts every entry,
                    // this one included.
                    if (o != e && app.ApproachIsBetween(o, dest))
                    {
                        leg.CirculatingFlow += pce;
                    }
                    if (dest == e)
                    {
                        leg.ExitingFlow += pce;
                    }
                }
            }

            // Clamped to 2, so the capacity model never sees more lanes even when
            // IsValidHCMRoundabout was not called.
            leg.EntryLanes = Math.Min(EntryLanesOf(app), HCM_CommonConstantsBase.HCM_RB_MAX_ENTRY_LANES);
            leg.CirculatingLanes = Math.Min(app.CirculatingLanesNumber(), HCM_CommonConstantsBase.HCM_RB_MAX_CIRCULATING_LANES);
            leg.PedFlow = app.approachScenario?.mPedVolumeCrossingLeg ?? 0;
            // Uses the circulating flow in pc, taken before the lanes are assigned.
            leg.PedCapacityAdjustment = PedestrianAdjustment(leg.EntryLanes, leg.CirculatingFlow, leg.PedFlow);
            AssignEntryLanes(app, leg, vL, vT, vR);
            if (yieldBypass)
            {
                // The bypass lane keeps its own heavy-vehicle factor, taken from the right-turn
                // flow.
                RbLane by = leg.Lanes[RB_BYPASS];
                by.DesignatedMoves = HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE;
                by.AssumedMoves = HCM_CommonConstantsBase.HCM_RB_R_MOVE;
                by.FlowPce = pceBypass;
                by.Utilization = 1.0;
                by.HeavyVehFactor = pceBypass > 0 ? vehBypass / pceBypass : 1.0;
            }

            double delayFlow = 0, flow = 0;
            for (int i = 0; i < leg.Lanes.Length; i++)
            {
                RbLane lane = leg.Lanes[i];
                // Unused lanes add no delay, flow or v/c to the leg.
                if (lane.DesignatedMoves == HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    continue;
                }
                if (i != RB_BYPASS)
                {
                    lane.HeavyVehFactor = leg.HeavyVehFactor;
                }
                // A bypass lane yields to the flow leaving by its own leg.
                double conflicting = i == RB_BYPASS ? leg.ExitingFlow : leg.CirculatingFlow;
                // The bypass faces the leg's exiting flow, modelled as a one-lane entry against
                // the leg's circulating lane count.
                int modelEntryLanes = i == RB_BYPASS ? 1 : leg.EntryLanes;
                int modelLane = i == RB_BYPASS ? RB_RIGHT : i;
                // The lane's own index i selects the user values, and the model lane selects the
                // defaults.
                Headways(app, leg, i, modelEntryLanes, modelLane, out lane.CriticalHeadway, out lane.FollowUpHeadway);
                lane.CriticalHeadwayByUser = UserCriticalHeadway(app, i) > 0;
                lane.FollowUpHeadwayByUser = UserFollowUpHeadway(app, i) > 0;
                // A and B are rebuilt from the headways, so user headways change capacity. The
                // defaults round-trip: 1380 and 1.02e-3 give tf 2.609 s and tc 4.976 s, and back
                // again.
                lane.A = 3600.0 / lane.FollowUpHeadway;
                lane.B = (lane.CriticalHeadway - lane.FollowUpHeadway / 2.0) / 3600.0;
                // 1380 · exp(-1.02e-3 · 500) ≈ 829 pc/h.
                lane.CapacityPce = lane.A * Math.Exp(-lane.B * conflicting);
                lane.FlowVeh = lane.FlowPce * lane.HeavyVehFactor;
                // The pedestrian factor reduces capacity only, the bypass lane's capacity
                // included.
                lane.CapacityVeh = lane.CapacityPce * lane.HeavyVehFactor * leg.PedCapacityAdjustment;
                lane.VolumeToCapacity = lane.CapacityVeh > 0 ? lane.FlowVeh / lane.CapacityVeh : 0;
                lane.ControlDelay = ControlDelay(lane.CapacityVeh, lane.VolumeToCapacity, T);
                // Any v/c above 1 is F, whatever the delay.
                lane.LOS = lane.VolumeToCapacity > 1.0 ? "F" : DelayToLOS(lane.ControlDelay);
                lane.Queue95 = Queue95(lane.CapacityVeh, lane.VolumeToCapacity, T);
                delayFlow += lane.ControlDelay * lane.FlowVeh;
                flow += lane.FlowVeh;
                leg.MaxVolumeToCapacity = Math.Max(leg.MaxVolumeToCapacity, lane.VolumeToCapacity);
            }
            leg.ApproachDelay = flow > 0 ? delayFlow / flow : 0;
            leg.ApproachLOS = DelayToLOS(leg.ApproachDelay);
            return leg;
        }

        // Default headways from the edition's capacity model (tf = 3600/A, tc = 3600·B + tf/2) unless the user set them.
        private void Headways(CoreApproach app, RbLeg leg, int lane, int entryLanes, int modelLane, out double tc, out double tf)
        {
            // At least one lane of each, so a leg with no entry or circulating lanes still gets a
            // model.
            DefaultCapacityModel(Math.Max(1, entryLanes), Math.Max(1, leg.CirculatingLanes), modelLane, out double a, out double b);
            // User values are in ms: 3186 gives 3.186 s.
            tf = 3600.0 / a;
            tc = 3600.0 * b + tf / 2.0;
            int userTc = UserCriticalHeadway(app, lane);
            int userTf = UserFollowUpHeadway(app, lane);
            if (userTf > 0)
            {
                tf = userTf / 1000.0;
            }
            if (userTc > 0)
            {
                tc = userTc / 1000.0;
            }
        }

        // Lanes of the entry and their flows (HCM lane assignment of two-lane entries): an exclusive left lane
        // takes the lefts; an exclusive right lane the rights; with LT and TR lanes the through flow is split so
        // that the lanes carry equal flows where the turns allow it (a lane that the turns fill alone becomes a
        // de facto turn lane).
        private static void AssignEntryLanes(CoreApproach app, RbLeg leg, double vL, double vT, double vR)
        {
            byte L = HCM_CommonConstantsBase.HCM_RB_L_MOVE, Tm = HCM_CommonConstantsBase.HCM_RB_T_MOVE, R = HCM_CommonConstantsBase.HCM_RB_R_MOVE;
            RbLane left = leg.Lanes[RB_LEFT];
            RbLane right = leg.Lanes[RB_RIGHT];
            double total = vL + vT + vR;
            // With no entry lanes no lane gets moves, so the leg has no lane results.
            if (leg.EntryLanes <= 0)
            {
                leg.ApproachCase = HCM2010_RoundaboutApproachCase.RB_NONE_CASE;
                return;
            }
            if (leg.EntryLanes == 1)
            {
                left.DesignatedMoves = (byte)(L | Tm | R);
                left.AssumedMoves = left.DesignatedMoves;
                left.FlowPce = total;
                left.Utilization = 1.0;
                leg.ApproachCase = HCM2010_RoundaboutApproachCase.RB_NONE_CASE;
                return;
            }
            bool exclusiveLeft = LanesOf(app, DirectionEnum.LN_LEFT_TURN) > 0;
            // A right-turn lane counts as exclusive only without a channel; channelized right-turn
            // lanes are the bypass.
            bool exclusiveRight = !app.HasRightChannel() && LanesOf(app, DirectionEnum.LN_RIGHT_TURN) > 0;
            // An exclusive left lane wins when both exclusive lanes exist.
            if (exclusiveLeft)
            {
                leg.ApproachCase = HCM2010_RoundaboutApproachCase.RB_L_TR_CASE;
                left.DesignatedMoves = L;
                right.DesignatedMoves = (byte)(Tm | R);
                left.FlowPce = vL;
                right.FlowPce = vT + vR;
            }
            else if (exclusiveRight)
            {
                leg.ApproachCase = HCM2010_RoundaboutApproachCase.RB_LTR_R_CASE;
                left.DesignatedMoves = (byte)(L | Tm);
                right.DesignatedMoves = R;
                left.FlowPce = vL + vT;
                right.FlowPce = vR;
            }
            else
            {
                leg.ApproachCase = HCM2010_RoundaboutApproachCase.RB_LT_TR_CASE;
                left.DesignatedMoves = (byte)(L | Tm);
                right.DesignatedMoves = (byte)(Tm | R);
                // With vL 500, vT 100 and vR 50, the lanes carry 500 and 150. With vL 100, vT 300
                // and vR 100, each lane carries 250.
                if (vL >= vT + vR)
                {
                    left.FlowPce = vL;
                    right.FlowPce = vT + vR;
                }
                else if (vR >= vL + vT)
                {
                    left.FlowPce = vL + vT;
                    right.FlowPce = vR;
                }
                else
                {
                    left.FlowPce = total / 2.0;
                    right.FlowPce = total / 2.0;
                }
            }
            left.AssumedMoves = Assumed(left.DesignatedMoves, left.FlowPce, vL, vT, vR, true);
            right.AssumedMoves = Assumed(right.DesignatedMoves, right.FlowPce, vL, vT, vR, false);
            // With no flow, each lane takes half.
            left.Utilization = total > 0 ? left.FlowPce / total : 0.5;
            right.Utilization = total > 0 ? right.FlowPce / total : 0.5;
        }

        // The moves a lane really carries: a shared lane whose flow is only the turns is a de facto turn lane.
        private static byte Assumed(byte designated, double flow, double vL, double vT, double vR, bool leftLane)
        {
            byte a = designated;
            if ((a & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
            {
                double turns = leftLane ? vL : vR;
                // The 0.0001 margin absorbs rounding. When the lane's flow is only its turn, the
                // through move is dropped.
                if (flow <= turns + 0.0001)
                {
                    a &= unchecked((byte)~HCM_CommonConstantsBase.HCM_RB_T_MOVE);
                }
            }
            // A shared left-through lane with no lefts is treated as a through lane.
            if (leftLane && (a & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0 && vL <= 0 && (a & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
            {
                a &= unchecked((byte)~HCM_CommonConstantsBase.HCM_RB_L_MOVE);
            }
            if (!leftLane && (a & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0 && vR <= 0 && (a & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
            {
                a &= unchecked((byte)~HCM_CommonConstantsBase.HCM_RB_R_MOVE);
            }
            return a;
        }

        // Pedestrian impedance of the entry capacity (HCM): one-lane entries
        // fped = min(1, (1119.5 - 0.715 vc - 0.644 vped + 0.00073 vc vped) / 1068.6), no effect above 881 pc/h;
        // two-lane entries fped = min(1 - 0.000137 vped, (1260.6 - 0.329 vc - 0.381 vped) / 1380).
        protected static double PedestrianAdjustment(int entryLanes, double vc, int vped)
        {
            // No pedestrians gives no reduction.
            if (vped <= 0)
            {
                return 1.0;
            }
            if (entryLanes <= 1)
            {
                if (vc > 881)
                {
                    return 1.0;
                }
                // With vc 400 and vped 100, (1119.5 - 286 - 64.4 + 29.2) / 1068.6 = 0.747.
                return Math.Min(1.0, (1119.5 - 0.715 * vc - 0.644 * vped + 0.00073 * vc * vped) / 1068.6);
            }
            // With vc 500 and vped 100, min(0.986, 1058 / 1380) = 0.767.
            return Math.Min(1.0 - 0.000137 * vped, (1260.6 - 0.329 * vc - 0.381 * vped) / 1380.0);
        }

        // HCM control delay of a roundabout lane:
        // d = 3600/c + 900T[x - 1 + sqrt((x - 1)^2 + (3600/c)x/(450T))] + 5 min(x, 1).
        protected static double ControlDelay(double c, double x, double T)
        {
            // Zero or negative capacity gives 0 delay, not an unbounded one.
            if (c <= 0)
            {
                return 0;
            }
            // With c 800, x 0.5 and T 0.25, the delay is 4.5 + 225 · 0.0196 + 2.5 = 11.4 s, LOS B.
            return 3600.0 / c + 900.0 * T * (x - 1 + Math.Sqrt((x - 1) * (x - 1) + 3600.0 / c * x / (450.0 * T))) + 5.0 * Math.Min(x, 1.0);
        }

        // HCM 95th-percentile queue (vehicles): Q95 = 900T[x - 1 + sqrt((1 - x)^2 + (3600/c)x/(150T))](c/3600).
        protected static double Queue95(double c, double x, double T)
        {
            // Zero or negative capacity gives no queue.
            if (c <= 0)
            {
                return 0;
            }
            // With c 800, x 0.5 and T 0.25, the queue is 225 · 0.0568 · 800 / 3600 = 2.84 veh.
            return 900.0 * T * (x - 1 + Math.Sqrt((1 - x) * (1 - x) + 3600.0 / c * x / (150.0 * T))) * c / 3600.0;
        }

        // LOS by control delay (HCM roundabouts and stop control): A ≤ 10, B ≤ 15, C ≤ 25, D ≤ 35, E ≤ 50, F above.
        protected static string DelayToLOS(double delay)
        {
            // The bounds are inclusive: exactly 10 s is A.
            if (delay <= 10) return "A";
            if (delay <= 15) return "B";
            if (delay <= 25) return "C";
            if (delay <= 35) return "D";
            if (delay <= 50) return "E";
            return "F";
        }

        // A headway for display: milliseconds, flagged as overridden when the user set it.
        protected Overridable HeadwayOverridable(int approachId, int lane, bool critical)
        {
            // An id outside 1..9, or a leg that was not computed, gives the default value. lane
            // must be 0-2.
            RbLane l = approachId > 0 && approachId < mLegs.Length ? mLegs[approachId]?.Lanes[lane] : null;
            if (l == null)
            {
                return default;
            }
            // 2.6087 s becomes 2609 ms, rounded half away from zero.
            int ms = (int)Math.Round((critical ? l.CriticalHeadway : l.FollowUpHeadway) * 1000.0, MidpointRounding.AwayFromZero);
            bool user = critical ? l.CriticalHeadwayByUser : l.FollowUpHeadwayByUser;
            // Only user-set values go through OverrideData; defaults carry the plain value.
            return user ? CoreApproach.OverrideData(ms) : new Overridable { mDataAndFlag = ms };
        }

        // Entry capacity model of the HCM 6th and 7th editions (A, B): one entry lane facing one circulating lane
        // 1380, 1.02e-3; two entry lanes facing one 1420, 0.91e-3; one entry lane facing two 1420, 0.85e-3; two
        // facing two: right lane 1420, 0.85e-3, left lane 1350, 0.92e-3.
        protected static void Hcm6thCapacityModel(int entryLanes, int circulatingLanes, int lane, out double a, out double b)
        {
            // With one circulating lane, both lanes of a two-lane entry share one model.
            if (circulatingLanes <= 1)
            {
                a = entryLanes <= 1 ? 1380 : 1420;
                b = entryLanes <= 1 ? 1.02e-3 : 0.91e-3;
            }
            else if (entryLanes <= 1 || lane != RB_LEFT)
            {
                a = 1420;
                b = 0.85e-3;
            }
            else
            {
                a = 1350;
                b = 0.92e-3;
            }
        }
    }
}
