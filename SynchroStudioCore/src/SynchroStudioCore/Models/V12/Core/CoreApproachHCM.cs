/*
 * Computes the two-way-stop pedestrian delay for each crosswalk of an approach and exposes
 * per-edition getters and setters over the approach scenario. Every input and result lives in a
 * field of approachScenario found by reflection from a name built from an edition tag (HCM2010,
 * HCM6th, HCM7th), a side (Main or Additional) and an item, so a misspelt name fails only at run
 * time. Lane, through-lane and volume counts come from this approach and its reverse approach,
 * split between the two crosswalks by the edition's median flag. A user-changed flag beside each
 * overridable input chooses between the stored value and the calculated default. The Perform
 * methods write headway, probabilities and delay for each side, then store the sum of both sides'
 * delays.
 */
using System;
using System.Reflection;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // The HCM two-way-stop pedestrian crossing of an approach (HCM 2010, 6th and 7th editions share the
    // method; each edition keeps its own inputs and results in the approach scenario). The main crosswalk
    // crosses the whole leg; with a median refuge the crossing is split and the additional crosswalk is the
    // second stage.
    public partial class CoreApproach
    {
        /// <summary>
        /// Looks up a public field of TApproachScenario by exact name; GetField returns null for an
        /// unknown name, so Scen and SetScen then throw NullReferenceException.
        /// </summary>
        private static FieldInfo ScenarioField(string name) => typeof(TApproachScenario).GetField(name);

        /// <summary>
        /// The cast unboxes the field value, so T must be the field's exact type: a short field
        /// read as int throws InvalidCastException.
        /// </summary>
        private T Scen<T>(string name) => (T)ScenarioField(name).GetValue(approachScenario);

        /// <summary>
        /// The boxed value must be convertible to the field's type, or FieldInfo.SetValue throws.
        /// </summary>
        private void SetScen(string name, object value) => ScenarioField(name).SetValue(approachScenario, value);

        /// <summary>
        /// The approach whose lanes and volume count as leaving traffic in the Crossed helpers; a
        /// null result counts as zero leaving lanes and volume.
        /// </summary>
        private CoreApproach ExitLink() => ReverseApp();

        /// <summary>
        /// Falls back to a width of 12 when this approach has no lane group for the direction.
        /// </summary>
        private int LaneWidthOf(DirectionEnum dir) => lngrps[(int)dir]?.mLaneWidth ?? 12;

        // Lanes, through lanes and volume crossed: the main crosswalk crosses the entering and the leaving
        // lanes, or only the entering ones when a median splits the crossing.
        private int CrossedLanes(bool main, bool median)
        {
            int entering = ApproachLanesNumber();
            int leaving = ExitLink()?.ApproachLanesNumberWithoutStorage() ?? 0;
            // Example: 2 entering and 3 leaving lanes give Main 5 and Additional 0 without a
            // median, and Main 2 and Additional 3 with one.
            if (!median)
            {
                return main ? entering + leaving : 0;
            }
            return main ? entering : leaving;
        }

        /// <summary>
        /// Same split as CrossedLanes, counted over the through lane group only; a missing through
        /// lane group on either side counts as zero.
        /// </summary>
        private int CrossedThroughLanes(bool main, bool median)
        {
            int entering = lngrps[(int)DirectionEnum.LN_THRU]?.mLaneGroupLanesNumber ?? 0;
            int leaving = ExitLink()?.lngrps[(int)DirectionEnum.LN_THRU]?.mLaneGroupLanesNumber ?? 0;
            if (!median)
            {
                return main ? entering + leaving : 0;
            }
            return main ? entering : leaving;
        }

        private int CrossedVolume(bool main, bool median)
        {
            // ApproachExitVolume(true) of this approach counts as the entering flow and
            // ApproachEntryVolume(true) of the exit link as the leaving flow; PedestrianCrossing
            // divides the result by 3600.
            int entering = ApproachExitVolume(true);
            int leaving = ExitLink()?.ApproachEntryVolume(true) ?? 0;
            if (!median)
            {
                return main ? entering + leaving : 0;
            }
            return main ? entering : leaving;
        }

        /// <summary>
        /// The median flag is kept per edition, so each edition may split its crossing differently.
        /// </summary>
        private bool MedianPresent(string ed) => Scen<bool>("b" + ed + "TWSCMedianPresent");

        private short CrossWalkLength(string ed, string side, bool getDefault)
        {
            bool main = side == "Main";
            // A stored length is used only when its user-changed flag is set and the caller did
            // not ask for the default.
            if (!getDefault && Scen<bool>("b" + ed + "TWSC" + side + "CrossWalkLengthUserChanged"))
            {
                return Scen<short>("i" + ed + "TWSC" + side + "CrossWalkLength");
            }
            // The default multiplies all lanes CrossedLanes counts by the through lane width: 4
            // lanes at 12 give 48; without a median the Additional side gets 0.
            return (short)(CrossedLanes(main, MedianPresent(ed)) * LaneWidthOf(DirectionEnum.LN_THRU));
        }

        private void SetCrossWalkLength(string ed, string side, short length, bool setToDefault)
        {
            // Resetting to default clears the flag and stores the freshly computed default,
            // ignoring length; otherwise length is stored and wins over the default on later
            // reads.
            SetScen("b" + ed + "TWSC" + side + "CrossWalkLengthUserChanged", !setToDefault);
            SetScen("i" + ed + "TWSC" + side + "CrossWalkLength", setToDefault ? CrossWalkLength(ed, side, true) : length);
        }

        private short CrossWalkWidth(string ed)
        {
            float w = Scen<float>("m" + ed + "CrosswalkWidthInFeet");
            // A width of zero or less falls back to 12; Math.Round rounds halves to even, so 10.5
            // gives 10 and 11.5 gives 12.
            return (short)(w > 0 ? Math.Round(w) : 12);
        }

        private short UserShort(string ed, string side, string item, short calculated)
        {
            // Returns the stored override only while its user-changed flag is set, otherwise the
            // caller's calculated value.
            return Scen<bool>("b" + ed + "TWSC" + side + item + "UserChanged") ? Scen<short>("i" + ed + "TWSC" + side + item) : calculated;
        }

        private void SetUserShort(string ed, string side, string item, short value)
        {
            // Once the flag is raised, UserShort returns this stored value instead of the
            // calculated one.
            SetScen("i" + ed + "TWSC" + side + item, value);
            SetScen("b" + ed + "TWSC" + side + item + "UserChanged", true);
        }

        /// <summary>
        /// Reads the platooning flag directly; the user-changed companion that SetPlatooning raises
        /// is not consulted.
        /// </summary>
        private bool Platooning(string ed, string side) => Scen<bool>("b" + ed + "TWSC" + side + "PedestrianPlatooning");

        private void SetPlatooning(string ed, string side, bool value)
        {
            SetScen("b" + ed + "TWSC" + side + "PedestrianPlatooning", value);
            SetScen("b" + ed + "TWSC" + side + "PedestrianPlatooningUserChanged", true);
        }

        /// <summary>
        /// Without an override both sides default to the scenario's leg pedestrian volume.
        /// </summary>
        private short PedVolume(string ed, string side) => UserShort(ed, side, "PedestrianVolume", approachScenario.mPedVolumeCrossingLeg);

        /// <summary>
        /// Defaults to a 0 percent yield rate, which removes the yielding term from the average
        /// delay.
        /// </summary>
        private short YieldRate(string ed, string side) => UserShort(ed, side, "YieldRate", 0);

        // HCM pedestrian gap acceptance at a two-way stop: critical headway tc = L/Sp + ts (grown by the
        // rows of a platoon), probability of a blocked lane, of a delayed crossing, the delay waiting for an
        // adequate gap, and the average delay with the motorists' yielding.
        private void PedestrianCrossing(string ed, string side, float walkSpeed, float startUpClearance)
        {
            bool main = side == "Main";
            bool median = MedianPresent(ed);
            double length = CrossWalkLength(ed, side, false);
            // At least one lane counts whenever any lane is crossed, even with no through lanes,
            // so the lane divisor below is positive whenever lanes exist.
            int lanes = Math.Max(CrossedThroughLanes(main, median), CrossedLanes(main, median) > 0 ? 1 : 0);
            // Both flows become per-second rates: 720 vehicles give 0.2 and 36 pedestrians give
            // 0.01.
            double v = CrossedVolume(main, median) / 3600.0;
            double vp = PedVolume(ed, side) / 3600.0;
            double width = CrossWalkWidth(ed);
            // With a non-positive walking speed only the start-up and clearance time is used,
            // avoiding a division by zero; 48 over 3.5 plus 3 gives about 16.71 seconds.
            double tc = walkSpeed > 0 ? length / walkSpeed + startUpClearance : startUpClearance;
            double tcg = tc;
            // Platoon spreading applies only with platooning on and both flows positive; otherwise
            // the group headway equals tc.
            if (Platooning(ed, side) && v > 0 && vp > 0)
            {
                // nc is the platoon size of the HCM formula, built from both arrival rates over
                // tc.
                double nc = (vp * Math.Exp(vp * tc) + v * Math.Exp(-v * tc)) / ((v + vp) * Math.Exp((vp - v) * tc));
                // The cast truncates, so nc of 4 on a crosswalk 12 wide gives 8·3/12 = 2, plus 1,
                // which is 3 rows.
                int np = (int)(8.0 * (nc - 1) / width) + 1;
                // Each row after the first adds 2 seconds: 3 rows make tcg = tc + 4.
                tcg = tc + 2 * (np - 1);
            }
            double pb = 0, pd = 0, dgd = 0, dp = 0;
            // With no lane or no vehicles, pb, pd, the gap delay and the average delay all stay 0,
            // and v and lanes are kept out of the divisors below.
            if (lanes > 0 && v > 0)
            {
                // With 0.2 vehicles per second over 2 lanes and tcg 16.71: pb = 1 − e^−1.671 ≈
                // 0.812, pd = 1 − 0.188² ≈ 0.965, dgd = (e^3.342 − 3.342 − 1)/0.2 ≈ 119.7 seconds.
                pb = 1 - Math.Exp(-tcg * v / lanes);
                pd = 1 - Math.Pow(1 - pb, lanes);
                dgd = (Math.Exp(v * tcg) - v * tcg - 1) / v;
                // my is the percentage yield rate as a fraction raised to the lane count, the
                // chance that motorists in every crossed lane yield.
                double my = Math.Pow(YieldRate(ed, side) / 100.0, lanes);
                // n counts the whole critical headways that fit in the wait for an adequate gap:
                // 119.7 over 16.71 gives 7.
                int n = tcg > 0 ? (int)(dgd / tcg) : 0;
                double sumP = 0;
                double prevP = 0;
                for (int i = 1; i <= n; i++)
                {
                    // Each yield opportunity i takes the share of pd not yet assigned, times my,
                    // and charges it a delay of tcg·(i − 0.5); prevP and sumP carry the same
                    // running total.
                    double p = (pd - prevP) * my;
                    dp += tcg * (i - 0.5) * p;
                    sumP += p;
                    prevP += p;
                }
                // Pedestrians not served by yielding wait the full gap delay; with a yield rate of
                // 0, dp = pd·dgd ≈ 0.965 × 119.7 ≈ 115.5 seconds.
                dp += (pd - sumP) * dgd;
            }
            string pre = "i" + ed + "TWSC" + side;
            SetScen(pre + "CriticalHeadway", (float)tc);
            // Results are stored as floats; the group headway field uses an f prefix while the
            // others share the i prefix built above.
            SetScen("f" + ed + "TWSC" + side + "GroupCriticalHeadway", (float)tcg);
            SetScen(pre + "ProbBlockedLane", (float)pb);
            SetScen(pre + "ProbDelayedCrossing", (float)pd);
            SetScen(pre + "DelayForAdqGap", (float)dgd);
            SetScen(pre + "AvgPedDelay", (float)dp);
        }

        private void PerformTWSCPedestrianAnalysis(string ed, float walkSpeed, float startUpClearance)
        {
            // Main runs before Additional and both before the sum, because the sum reads back the
            // two AvgPedDelay fields just written; without a median the Additional side crosses
            // nothing and adds 0.
            PedestrianCrossing(ed, "Main", walkSpeed, startUpClearance);
            PedestrianCrossing(ed, "Additional", walkSpeed, startUpClearance);
            SetScen("d" + ed + "TWSCPedApproachDelay", Scen<float>("i" + ed + "TWSCMainAvgPedDelay") + Scen<float>("i" + ed + "TWSCAdditionalAvgPedDelay"));
        }

        public void PerformHCM2010_TWSC_PedestrianAnalysis()
        {
            // Without a node, walking speed falls back to 3.5 and start-up and clearance time to
            // 3; the other editions do the same with their own node settings.
            PerformTWSCPedestrianAnalysis("HCM2010", Node?.GetHCM2010TWSCPedWalkSpeed() ?? 3.5f, Node?.GetHCM2010TWSCPedClearanceTime() ?? 3f);
        }

        public void PerformHCM6th_TWSC_PedestrianAnalysis()
        {
            PerformTWSCPedestrianAnalysis("HCM6th", Node?.GetHCM6thTWSCPedWalkSpeed() ?? 3.5f, Node?.GetHCM6thTWSCPedClearanceTime() ?? 3f);
        }

        public void PerformHCM7th_TWSC_PedestrianAnalysis()
        {
            PerformTWSCPedestrianAnalysis("HCM7th", Node?.GetHCM7thTWSCPedWalkSpeed() ?? 3.5f, Node?.GetHCM7thTWSCPedClearanceTime() ?? 3f);
        }

        // The additional (second-stage) crosswalk of a node's approach: the lanes leaving by the leg.
        public short CalcHCMTWSCAdditionalCrossWalkLength(object mApproachNode, int mApproachId)
        {
            // Uses the node's approach with the given id when the object is a CoreNode and it
            // returns one, otherwise this approach.
            CoreApproach app = (mApproachNode as CoreNode)?.GetApproach(mApproachId) ?? this;
            // Always computes as if a median were present and ignores any stored override: the
            // leaving lanes times the through lane width.
            return (short)(app.CrossedLanes(false, true) * app.LaneWidthOf(DirectionEnum.LN_THRU));
        }

        /// <summary>
        /// Each edition's getters read that edition's median flag, so the Additional counts return
        /// 0 while it is off; the casts to short keep only the low 16 bits of larger values.
        /// </summary>
        public short GetHCM2010TWSCAdditionalCrossWalkLength(bool getDefault = false) => CrossWalkLength("HCM2010", "Additional", getDefault);
        public short GetHCM2010TWSCAdditionalCrosswalkThroughLanesCrossed() => (short)CrossedThroughLanes(false, MedianPresent("HCM2010"));
        public short GetHCM2010TWSCAdditionalCrosswalkVehicularVolumeCrossed() => (short)CrossedVolume(false, MedianPresent("HCM2010"));
        /// <summary>
        /// Main and Additional share one crosswalk width per edition.
        /// </summary>
        public short GetHCM2010TWSCAdditionalCrossWalkWidth() => CrossWalkWidth("HCM2010");
        public short GetHCM2010TWSCAdditionalLanesCrossed() => (short)CrossedLanes(false, MedianPresent("HCM2010"));
        public bool GetHCM2010TWSCAdditionalPedestrianPlatooning() => Platooning("HCM2010", "Additional");
        public short GetHCM2010TWSCAdditionalPedestrianVolume() => PedVolume("HCM2010", "Additional");
        public short GetHCM2010TWSCAdditionalYieldRate() => YieldRate("HCM2010", "Additional");
        public short GetHCM2010TWSCMainCrossWalkLength(bool getDefault = false) => CrossWalkLength("HCM2010", "Main", getDefault);
        public short GetHCM2010TWSCMainCrosswalkThroughLanesCrossed() => (short)CrossedThroughLanes(true, MedianPresent("HCM2010"));
        public short GetHCM2010TWSCMainCrosswalkVehicularVolumeCrossed() => (short)CrossedVolume(true, MedianPresent("HCM2010"));
        public short GetHCM2010TWSCMainCrossWalkWidth() => CrossWalkWidth("HCM2010");
        public short GetHCM2010TWSCMainLanesCrossed() => (short)CrossedLanes(true, MedianPresent("HCM2010"));
        public bool GetHCM2010TWSCMainPedestrianPlatooning() => Platooning("HCM2010", "Main");
        public short GetHCM2010TWSCMainPedestrianVolume() => PedVolume("HCM2010", "Main");
        public short GetHCM2010TWSCMainYieldRate() => YieldRate("HCM2010", "Main");
        public bool GetHCM2010TWSCMedianPresent() => MedianPresent("HCM2010");

        public short GetHCM6thTWSCAdditionalCrossWalkLength(bool getDefault = false) => CrossWalkLength("HCM6th", "Additional", getDefault);
        public short GetHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed() => (short)CrossedThroughLanes(false, MedianPresent("HCM6th"));
        public short GetHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed() => (short)CrossedVolume(false, MedianPresent("HCM6th"));
        public short GetHCM6thTWSCAdditionalCrossWalkWidth() => CrossWalkWidth("HCM6th");
        public short GetHCM6thTWSCAdditionalLanesCrossed() => (short)CrossedLanes(false, MedianPresent("HCM6th"));
        public bool GetHCM6thTWSCAdditionalPedestrianPlatooning() => Platooning("HCM6th", "Additional");
        public short GetHCM6thTWSCAdditionalPedestrianVolume() => PedVolume("HCM6th", "Additional");
        public short GetHCM6thTWSCAdditionalYieldRate() => YieldRate("HCM6th", "Additional");
        public short GetHCM6thTWSCMainCrossWalkLength(bool getDefault = false) => CrossWalkLength("HCM6th", "Main", getDefault);
        public short GetHCM6thTWSCMainCrosswalkThroughLanesCrossed() => (short)CrossedThroughLanes(true, MedianPresent("HCM6th"));
        public short GetHCM6thTWSCMainCrosswalkVehicularVolumeCrossed() => (short)CrossedVolume(true, MedianPresent("HCM6th"));
        public short GetHCM6thTWSCMainCrossWalkWidth() => CrossWalkWidth("HCM6th");
        public short GetHCM6thTWSCMainLanesCrossed() => (short)CrossedLanes(true, MedianPresent("HCM6th"));
        public bool GetHCM6thTWSCMainPedestrianPlatooning() => Platooning("HCM6th", "Main");
        public short GetHCM6thTWSCMainPedestrianVolume() => PedVolume("HCM6th", "Main");
        public short GetHCM6thTWSCMainYieldRate() => YieldRate("HCM6th", "Main");
        public bool GetHCM6thTWSCMedianPresent() => MedianPresent("HCM6th");

        public short GetHCM7thTWSCAdditionalCrossWalkLength(bool getDefault = false) => CrossWalkLength("HCM7th", "Additional", getDefault);
        public short GetHCM7thTWSCAdditionalCrosswalkThroughLanesCrossed() => (short)CrossedThroughLanes(false, MedianPresent("HCM7th"));
        public short GetHCM7thTWSCAdditionalCrosswalkVehicularVolumeCrossed() => (short)CrossedVolume(false, MedianPresent("HCM7th"));
        public short GetHCM7thTWSCAdditionalCrossWalkWidth() => CrossWalkWidth("HCM7th");
        public short GetHCM7thTWSCAdditionalLanesCrossed() => (short)CrossedLanes(false, MedianPresent("HCM7th"));
        public bool GetHCM7thTWSCAdditionalPedestrianPlatooning() => Platooning("HCM7th", "Additional");
        public short GetHCM7thTWSCAdditionalPedestrianVolume() => PedVolume("HCM7th", "Additional");
        public short GetHCM7thTWSCAdditionalYieldRate() => YieldRate("HCM7th", "Additional");
        public short GetHCM7thTWSCMainCrossWalkLength(bool getDefault = false) => CrossWalkLength("HCM7th", "Main", getDefault);
        public short GetHCM7thTWSCMainCrosswalkThroughLanesCrossed() => (short)CrossedThroughLanes(true, MedianPresent("HCM7th"));
        public short GetHCM7thTWSCMainCrosswalkVehicularVolumeCrossed() => (short)CrossedVolume(true, MedianPresent("HCM7th"));
        public short GetHCM7thTWSCMainCrossWalkWidth() => CrossWalkWidth("HCM7th");
        public short GetHCM7thTWSCMainLanesCrossed() => (short)CrossedLanes(true, MedianPresent("HCM7th"));
        public bool GetHCM7thTWSCMainPedestrianPlatooning() => Platooning("HCM7th", "Main");
        public short GetHCM7thTWSCMainPedestrianVolume() => PedVolume("HCM7th", "Main");
        public short GetHCM7thTWSCMainYieldRate() => YieldRate("HCM7th", "Main");
        public bool GetHCM7thTWSCMedianPresent() => MedianPresent("HCM7th");

        // The HCM 7th pedestrian K factor (proportion of pedestrians dissipating per gap).
        public float GetHCM7thTWSCKFactor() => approachScenario.fHCM7thTWSCAvgPropDissPeds;

        /// <summary>
        /// Stored as given, with no range check, in the same field the getter reads.
        /// </summary>
        public void SetHCM7thTWSCKFactor(float aValue) => approachScenario.fHCM7thTWSCAvgPropDissPeds = aValue;

        /// <summary>
        /// Length setters go through SetCrossWalkLength, so setToDefault discards the passed
        /// length.
        /// </summary>
        public void SetHCM2010TWSCAdditionalCrossWalkLength(short crossWalkLength, bool setToDefault = false) => SetCrossWalkLength("HCM2010", "Additional", crossWalkLength, setToDefault);
        public void SetHCM2010TWSCAdditionalPedestrianPlatooning(bool aValue) => SetPlatooning("HCM2010", "Additional", aValue);
        /// <summary>
        /// Volume and yield setters raise the user-changed flag, after which the stored value
        /// overrides the calculated default.
        /// </summary>
        public void SetHCM2010TWSCAdditionalPedestrianVolume(short aValue) => SetUserShort("HCM2010", "Additional", "PedestrianVolume", aValue);
        public void SetHCM2010TWSCAdditionalYieldRate(short aValue) => SetUserShort("HCM2010", "Additional", "YieldRate", aValue);
        public void SetHCM2010TWSCMainCrossWalkLength(short crossWalkLength, bool setToDefault = false) => SetCrossWalkLength("HCM2010", "Main", crossWalkLength, setToDefault);
        public void SetHCM2010TWSCMainPedestrianPlatooning(bool aValue) => SetPlatooning("HCM2010", "Main", aValue);
        public void SetHCM2010TWSCMainPedestrianVolume(short aValue) => SetUserShort("HCM2010", "Main", "PedestrianVolume", aValue);
        public void SetHCM2010TWSCMainYieldRate(short aValue) => SetUserShort("HCM2010", "Main", "YieldRate", aValue);
        /// <summary>
        /// Changing the median flag changes how lanes and volume split and the default lengths on
        /// the next read; stored user lengths are kept.
        /// </summary>
        public void SetHCM2010TWSCMedianPresent(bool aValue) => SetScen("bHCM2010TWSCMedianPresent", aValue);

        public void SetHCM6thTWSCAdditionalCrossWalkLength(short crossWalkLength, bool setToDefault = false) => SetCrossWalkLength("HCM6th", "Additional", crossWalkLength, setToDefault);
        public void SetHCM6thTWSCAdditionalPedestrianPlatooning(bool aValue) => SetPlatooning("HCM6th", "Additional", aValue);
        public void SetHCM6thTWSCAdditionalPedestrianVolume(short aValue) => SetUserShort("HCM6th", "Additional", "PedestrianVolume", aValue);
        public void SetHCM6thTWSCAdditionalYieldRate(short aValue) => SetUserShort("HCM6th", "Additional", "YieldRate", aValue);
        public void SetHCM6thTWSCMainCrossWalkLength(short crossWalkLength, bool setToDefault = false) => SetCrossWalkLength("HCM6th", "Main", crossWalkLength, setToDefault);
        public void SetHCM6thTWSCMainPedestrianPlatooning(bool aValue) => SetPlatooning("HCM6th", "Main", aValue);
        public void SetHCM6thTWSCMainPedestrianVolume(short aValue) => SetUserShort("HCM6th", "Main", "PedestrianVolume", aValue);
        public void SetHCM6thTWSCMainYieldRate(short aValue) => SetUserShort("HCM6th", "Main", "YieldRate", aValue);
        public void SetHCM6thTWSCMedianPresent(bool aValue) => SetScen("bHCM6thTWSCMedianPresent", aValue);

        public void SetHCM7thTWSCAdditionalCrossWalkLength(short crossWalkLength, bool setToDefault = false) => SetCrossWalkLength("HCM7th", "Additional", crossWalkLength, setToDefault);
        public void SetHCM7thTWSCAdditionalPedestrianPlatooning(bool aValue) => SetPlatooning("HCM7th", "Additional", aValue);
        public void SetHCM7thTWSCAdditionalPedestrianVolume(short aValue) => SetUserShort("HCM7th", "Additional", "PedestrianVolume", aValue);
        public void SetHCM7thTWSCAdditionalYieldRate(short aValue) => SetUserShort("HCM7th", "Additional", "YieldRate", aValue);
        public void SetHCM7thTWSCMainCrossWalkLength(short crossWalkLength, bool setToDefault = false) => SetCrossWalkLength("HCM7th", "Main", crossWalkLength, setToDefault);
        public void SetHCM7thTWSCMainPedestrianPlatooning(bool aValue) => SetPlatooning("HCM7th", "Main", aValue);
        public void SetHCM7thTWSCMainPedestrianVolume(short aValue) => SetUserShort("HCM7th", "Main", "PedestrianVolume", aValue);
        public void SetHCM7thTWSCMainYieldRate(short aValue) => SetUserShort("HCM7th", "Main", "YieldRate", aValue);
        public void SetHCM7thTWSCMedianPresent(bool aValue) => SetScen("bHCM7thTWSCMedianPresent", aValue);
    }
}
