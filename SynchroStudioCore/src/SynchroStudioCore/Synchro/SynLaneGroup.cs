using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro
{
    // A lane group as Synchro computes it: saturated flow rates, capacity, v/c, delays and queues under the
    // node's timing plan, and the inputs and results of the ICU and unsignalized (UNS*) methods.
    // Flows are in vehicles per hour, times in tenths of a second unless a name says otherwise.
    public partial class SynLaneGroup : CoreLaneGroup
    {
        public const int DEFAULT_IDEAL_SAT_FLOW = 1900;
        public const int DEFAULT_VEHICLE_LENGTH_FT = 25;

        // Saturated flow adjustment factors (HCM), as last computed by CalcSatFlows.
        public double mLaneWidthFactor = 1;
        public double mHeavyVehFactor = 1;
        public double mApproachGradeFactor = 1;
        public double mParkingFactor = 1;
        public double mBusBlockingFactor = 1;
        public double mAreaTypeFactor = 1;

        // HCM results: [0] protected, [1] permitted.
        public double[] HCM_SatFlow = new double[2];
        public double[] HCM_fLT = new double[2];
        public double HCM_fRT = 1;
        public double HCM_FLPB = 1;
        public double HCM_FRPB = 1;
        public double HCM_PF = 1;
        public double HCM_Volume;
        public double HCM_AGreen;
        public double mHCM_Green;
        public double HCM_Cap;
        public double HCM_X;
        public double HCM_Delay1;
        public double HCM_Delay2;
        public double HCM_Delay;
        public double mHCM_RTORReduct;
        public double[] vsRatios = new double[2];
        public bool[] critLG = new bool[2];

        // ICU results (seconds, vph), filled by SynNodeSModel.PerformICUCalc.
        public double ICUVolAdjusted;
        public double ICUVolCombined;
        public double ICULaneUtFact;
        public double ICUTurnFactor;
        public double ICUSatFlow;
        public double ICUPedIntf;
        public double ICUProtRefTime;
        public double ICUProtAdjRef;
        public double ICUV90;
        public double ICUAdjSatA;
        public double ICUPermRefTimeA;
        public double ICUAdjSatB;
        public double ICUPermRefTimeB;
        public double ICUPermRefTime;
        public double ICUPermAdjRef;
        public double ICUSplitRefCombined;
        public double ICUSplitRefSeperate;

        // Unsignalized (HCM two-way stop) results, filled by SynNodeSModel.RecalcUnsigFactors.
        public int UNSMovementNumber;
        public double UNSHourlyFlowRate;
        public double UNS_Vc;
        public double UNS_Vcu;
        public double UNS_tC;
        public double UNS_px;
        public double UNS_p0;
        public double UNS_cM;
        public double UNS_Delay;
        public double UNS_Queue;
        public double uns_volCap;
        public bool UNSTwoStage;

        // Volumes per cycle by actuated percentile (SIM_ActuatedPercentile).
        public double[] mPercentileVolumes = new double[7];

        public SynLaneGroup(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public SynLaneGroup(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }

        public SynApproach SLaneGroupSApproach()
        {
            return LaneGroupApproach() as SynApproach;
        }

        public CoreNode LaneGroupNode()
        {
            return LaneGroupApproach()?.mApproachNode as CoreNode;
        }

        private CoreNetwork Net => mLaneGroupNet as CoreNetwork;

        public CoreTimePlan LaneGroupTimePlan()
        {
            return LaneGroupNode()?.GetTimePlan();
        }

        public int IdealSatFlow()
        {
            if (laneGroupScenario.mIdealSatFlow > 0)
            {
                return laneGroupScenario.mIdealSatFlow;
            }
            // The scenario's ideal flow comes first, then the network's base rate, then 1900.
            int netBase = Net?.networkScenario.mBaseSaturationFlowRate ?? 0;
            return netBase > 0 ? netBase : DEFAULT_IDEAL_SAT_FLOW;
        }

        // The lane group's flow rate: its volume and the volumes shared into it, grown and divided by the PHF.
        public int AdjustedVolume()
        {
            return GetLGVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH, sVolAdjustsEnum.VOL_ADJ_PHF });
        }

        // The share of the lane group's volume that turns in the given direction range (left or right).
        private double TurnProportion(DirectionEnum first, DirectionEnum last, ref SynLaneGroup turnGroup)
        {
            turnGroup = null;
            CoreApproach app = LaneGroupApproach();
            int total = GetLGVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH });
            if (app == null || total <= 0)
            {
                return 0;
            }
            int turn = 0;
            for (DirectionEnum d = first; d <= last; d++)
            {
                CoreLaneGroup lg = app.lngrps[(int)d];
                if (lg == null)
                {
                    continue;
                }
                // A lane group with no lanes whose movement is shared into this one adds its
                // volume here. The total is grown only, not PHF-divided, and the ratio is capped
                // at 1.
                bool carried = lg == this || lg.mLaneGroupLanesNumber == 0 && app.SharedInto(d) == mLaneGroupDirection;
                if (carried)
                {
                    turn += lg.GetVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH });
                    turnGroup = lg as SynLaneGroup;
                }
            }
            return Math.Min(1.0, (double)turn / total);
        }

        // The proportion of left turns in the lane group; plg returns the left-turn lane group they come from.
        public double AssignedLeftVolumeProportion(ref SynLaneGroup plg)
        {
            return TurnProportion(DirectionEnum.LN_U_TURN, DirectionEnum.LN_LEFT_TURN, ref plg);
        }

        public double AssignedRightVolumeProportion(ref SynLaneGroup plg)
        {
            return TurnProportion(DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2, ref plg);
        }

        private static bool IsOverridden(Overridable o)
        {
            // Values above the data mask carry the override flag.
            return o.mDataAndFlag > CoreApproach.OVERRIDE_DATA_MASK;
        }

        // The HCM saturated flow rates, protected [0] and permitted [1]:
        // s = s0 * N * fW * fHV * fG * fP * fBB * fA * fLU * fLT * fRT * fLpb * fRpb.
        public void CalcSatFlows()
        {
            int n = mLaneGroupLanesNumber;
            CoreApproach app = LaneGroupApproach();
            CoreNetwork net = Net;
            double widthFt = net != null && net.mIsMetric ? mLaneWidth * 3.2808 : mLaneWidth;
            // For example, an 11 ft lane gives 1 - 1/30 = 0.967. Metric widths are converted to
            // feet first, so 3.5 m becomes 11.48 ft.
            mLaneWidthFactor = 1 + (widthFt - 12) / 30.0;
            // For example, 10% heavy vehicles give 100 / 110 = 0.909.
            mHeavyVehFactor = 100.0 / (100.0 + laneGroupScenario.mHeavyVehicles);
            // Grade in percent, with uphill positive. For example, +4% gives 0.98 and -4% gives
            // 1.02.
            mApproachGradeFactor = 1 - (app?.mGrade ?? 0) / 200.0;
            mParkingFactor = 1;
            mBusBlockingFactor = 1;
            if (n > 0)
            {
                if (laneGroupScenario.mIsParking)
                {
                    // For example, 2 lanes and 10 maneuvers/h give (2 - 0.1 - 0.05) / 2 = 0.925.
                    // The result is never below 0.05.
                    mParkingFactor = Math.Max(0.05, (n - 0.1 - 18.0 * laneGroupScenario.mParkingNumber / 3600.0) / n);
                }
                // For example, 2 lanes and 20 buses/h give (2 - 0.08) / 2 = 0.96.
                mBusBlockingFactor = Math.Max(0.05, (n - 14.4 * laneGroupScenario.mBusStops / 3600.0) / n);
            }
            mAreaTypeFactor = LaneGroupNode()?.bCBD == true ? 0.9 : 1.0;

            SynLaneGroup turnGroup = null;
            double pL = AssignedLeftVolumeProportion(ref turnGroup);
            double pR = AssignedRightVolumeProportion(ref turnGroup);
            // An exclusive turn group with no assigned turning volume is still treated as all
            // turns, so its turn factor applies fully.
            if (n > 0 && mLaneGroupDirection <= DirectionEnum.LN_LEFT_TURN && pL == 0)
            {
                pL = 1;
            }
            if (n > 0 && mLaneGroupDirection >= DirectionEnum.LN_RIGHT_TURN && pR == 0)
            {
                pR = 1;
            }
            // Factors are stored in thousandths, so 950 means 0.95. Zero means use the default.
            double ltProt = mFfLT1000[0] > 0 ? mFfLT1000[0] / 1000.0 : 0.95;
            double ltPerm = mFfLT1000[1] > 0 ? mFfLT1000[1] / 1000.0 : 0.95;
            double rt = mFfRT1000 > 0 ? mFfRT1000 / 1000.0 : 0.85;
            // For example, pL = 1 gives 0.95, and pL = 0.2 gives 1 / (1 + 0.2 * 0.0526) = 0.990.
            HCM_fLT[0] = 1.0 / (1 + pL * (1 / ltProt - 1));
            HCM_fLT[1] = 1.0 / (1 + pL * (1 / ltPerm - 1));
            if (pL > 0 && PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED) != 0)
            {
                // When a permitted phase serves the group, the HCM permitted factor replaces the
                // simple one, but only when it is positive.
                double flt = CalcLeftFactor(pL, false, true, out LeftFactorParameters _);
                if (flt > 0)
                {
                    HCM_fLT[1] = flt;
                }
            }
            // For example, pR = 0.3 and 0.85 give 1 - 0.3 * 0.15 = 0.955.
            HCM_fRT = 1 - pR * (1 - rt);
            HCM_FLPB = FLPB > 0 ? FLPB / 1000.0 : 1;
            HCM_FRPB = FRPB > 0 ? FRPB / 1000.0 : 1;

            double common = IdealSatFlow() * n * mLaneWidthFactor * mHeavyVehFactor * mApproachGradeFactor * mParkingFactor
                * mBusBlockingFactor * mAreaTypeFactor * GetLaneUtilFactor() * HCM_fRT * HCM_FLPB * HCM_FRPB;
            // An overridden saturated flow replaces the computed one. The fLT factors above are
            // still kept.
            HCM_SatFlow[0] = IsOverridden(laneGroupScenario.FSatFlowRateProt) ? GetSatFlowRateProt() : Math.Round(common * HCM_fLT[0]);
            HCM_SatFlow[1] = IsOverridden(laneGroupScenario.FSatFlowRatePerm) ? GetSatFlowRatePerm() : Math.Round(common * HCM_fLT[1]);
            HCM_Volume = AdjustedVolume();
            // Side effect: the scenario's total volume is written back, truncated to whole
            // vehicles.
            laneGroupScenario.mLGTotalVolume = (int)HCM_Volume;
            vsRatios[0] = HCM_SatFlow[0] > 0 ? HCM_Volume / HCM_SatFlow[0] : 0;
            vsRatios[1] = HCM_SatFlow[1] > 0 ? HCM_Volume / HCM_SatFlow[1] : 0;
        }

        // The phases serving the lane group, protected ones first, each once.
        public List<int> ServingPhases(out int protectedCount)
        {
            var ids = new List<int>();
            int[,] cp = laneGroupScenario.mControlPhaseIds;
            protectedCount = 0;
            for (int pp = 0; pp <= 1; pp++)
            {
                for (int pos = 0; pos < cp.GetLength(1); pos++)
                {
                    int p = cp[pp, pos];
                    if (p > 0 && !ids.Contains(p))
                    {
                        ids.Add(p);
                    }
                }
                if (pp == 0)
                {
                    // Captured after the protected row, so a phase listed as both protected and
                    // permitted counts only as protected.
                    protectedCount = ids.Count;
                }
            }
            return ids;
        }

        // The effective green of a phase: the split less the lost time (the lane group's total lost time when
        // set, else yellow plus all red plus the lost time adjustment).
        private double EffectiveGreen10(CorePhase ph, int split10)
        {
            // For example, a 300 split with 50 yellow plus all red and no adjustment gives 250
            // tenths.
            int lost = laneGroupScenario.lostTime10 > 0 ? laneGroupScenario.lostTime10 : ph.PhaseYelPlusRedTime() + laneGroupScenario.mLostTimeAdjust;
            return Math.Max(0, split10 - lost);
        }

        private void CalcVC(ref DelayInfo di, bool actuated)
        {
            di = new DelayInfo();
            CalcSatFlows();
            CoreTimePlan tp = LaneGroupTimePlan();
            int cycle = tp?.timePlanScenario.mTimePlanCycle ?? 0;
            // The actuated cycle is used only when it is positive. Otherwise the plan cycle
            // stands.
            if (actuated && tp is SynTimePlan stp && stp.TimePlanControlTypeIsActuated() && stp.actCycles[(int)SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE] > 0)
            {
                cycle = stp.actCycles[(int)SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE];
            }
            double cap;
            double green;
            List<int> phases = ServingPhases(out int protCount);
            if (tp == null || cycle <= 0 || phases.Count == 0)
            {
                // Uncontrolled: the lane group has the whole hour.
                cap = HCM_SatFlow[0];
                green = cycle;
            }
            else
            {
                cap = 0;
                green = 0;
                for (int i = 0; i < phases.Count; i++)
                {
                    CorePhase ph = tp.GetCPhaseObject(phases[i]);
                    if (ph == null)
                    {
                        continue;
                    }
                    int split = actuated && ph is SynPhase sp ? sp.GetActSplit(SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE) : ph.fmaxSplit;
                    double g = EffectiveGreen10(ph, split);
                    green += g;
                    // Protected phases use the protected saturated flow. For example, s = 1800, g
                    // = 250 and C = 1000 tenths give 450 vph.
                    cap += HCM_SatFlow[i < protCount ? 0 : 1] * g / cycle;
                }
            }
            cap = Math.Round(cap);
            di.gr10 = green;
            di.cyc10 = cycle;
            di.cap = cap;
            // A group with volume but no capacity reports v/c 9.99. A group with neither reports
            // 0.
            di.x = cap > 0 ? HCM_Volume / cap : HCM_Volume > 0 ? 9.99 : 0;
            HCM_AGreen = green / 10.0;
            HCM_Cap = cap;
            HCM_X = di.x;
        }

        // The v/c ratio with the actuated (50th percentile) greens and cycle when the plan is actuated.
        public void CalcVCRatioAct(ref DelayInfo di)
        {
            CalcVC(ref di, true);
        }

        // The v/c ratio with the maximum splits.
        public void CalcVCRatio(ref DelayInfo di)
        {
            CalcVC(ref di, false);
        }

        // HCM control delay: uniform delay d1 = 0.5 C (1 - g/C)^2 / (1 - min(1, X) g/C) times the progression
        // factor, and incremental delay d2 = 900 T [(X - 1) + sqrt((X - 1)^2 + 8 k I X / (c T))], T = 0.25 h.
        public void CalcLGDelays(ref DelayInfo di)
        {
            CalcVC(ref di, false);
            mHCM_Green = di.gr10 / 10.0;
            if (HCM_Volume <= 0 || di.cap <= 0)
            {
                HCM_Delay1 = HCM_Delay2 = HCM_Delay = 0;
                return;
            }
            double c = di.cyc10 / 10.0;
            // g/C is capped at 1, so the red share is never negative.
            double gC = c > 0 ? Math.Min(1.0, di.gr10 / 10.0 / c) : 1;
            double x = di.x;
            // min(1, X) caps the uniform delay of an oversaturated group at its X = 1 value.
            double d1 = c > 0 ? 0.5 * c * (1 - gC) * (1 - gC) / (1 - Math.Min(1, x) * gC) : 0;
            const double T = 0.25;
            const double k = 0.5;
            const double I = 1.0;
            // For example, X = 0.8 and c = 1000 give 225 (-0.2 + sqrt(0.04 + 0.0128)) = 6.7 s.
            double d2 = 900 * T * ((x - 1) + Math.Sqrt((x - 1) * (x - 1) + 8 * k * I * x / (di.cap * T)));
            HCM_Delay1 = d1;
            HCM_Delay2 = d2;
            HCM_Delay = d1 * HCM_PF + d2;
            di.delay1 = d1;
            di.delay2 = d2;
            di.delayControl = HCM_Delay;
            di.delayBlock = 0;
            di.mTotalDelay = HCM_Delay;
            // Stored in tenths of a second.
            mLaneGroupDelay = (int)Math.Round(HCM_Delay * 10);
        }

        // Queue lengths per lane (feet, metres on metric networks): [0] the 50th percentile, the vehicles that
        // arrive during red; [1] the 95th percentile, n + 1.645 sqrt(n). bCapped returns whether the lane
        // group is over capacity (the queue can grow without bound).
        public void CalcQueueInfo(ref int[] queues, bool bUpstream, bool bNoRound, ref bool bCapped)
        {
            // A null or short array is replaced. Callers must read the array back through the ref.
            if (queues == null || queues.Length < 2)
            {
                queues = new int[2];
            }
            var di = new DelayInfo();
            CalcVC(ref di, false);
            // Set before the zero-volume return, so callers always get the over-capacity flag.
            bCapped = di.x > 1;
            queues[0] = queues[1] = 0;
            if (HCM_Volume <= 0 || mLaneGroupLanesNumber <= 0)
            {
                return;
            }
            double red = di.cyc10 > 0 ? (di.cyc10 - di.gr10) / 10.0 : 0;
            // Per lane, vehicles arriving during red. For example, 600 vph, 60 s red and 2 lanes
            // give 5, and 5 + 1.645 sqrt(5) = 8.7 at the 95th percentile (125 and 217 ft at 25
            // ft).
            double n = HCM_Volume * red / 3600.0 / mLaneGroupLanesNumber;
            double n95 = n + 1.645 * Math.Sqrt(n);
            CoreNetwork net = Net;
            double vehLen = net != null && net.mVehLength > 0 ? net.mVehLength : DEFAULT_VEHICLE_LENGTH_FT;
            queues[0] = (int)Math.Round(n * vehLen);
            queues[1] = (int)Math.Round(n95 * vehLen);
        }

        // The lane group's volume per cycle at each actuated percentile (Poisson arrivals:
        // n = v C / 3600, then n + z sqrt(n) with z = -1.28, -0.52, 0, 0.52, 1.28 for 10th..90th).
        public void PercentileVolumes(int cycle10)
        {
            // Indices 0 and 6 carry no z. The loop skips them, and 6 is set to the mean.
            double[] z = { 0, -1.28, -0.52, 0, 0.52, 1.28, 0 };
            // For example, 450 vph with an 800-tenth cycle gives n = 10, and 10 + 1.28 sqrt(10) =
            // 14.0 at the 90th.
            double n = AdjustedVolume() * cycle10 / 10.0 / 3600.0;
            for (int p = 1; p <= 5; p++)
            {
                mPercentileVolumes[p] = Math.Max(0, n + z[p] * Math.Sqrt(n));
            }
            mPercentileVolumes[0] = 0;
            mPercentileVolumes[6] = n;
        }

        // The split and effective green (tenths) of a phase, the actuated 50th percentile split when asked.
        private void PhaseGreen(CoreTimePlan tp, int phaseId, bool actuated, out double green10, out double effective10)
        {
            green10 = effective10 = 0;
            CorePhase ph = tp?.GetCPhaseObject(phaseId);
            if (ph == null)
            {
                return;
            }
            int split = actuated && ph is SynPhase sp ? sp.GetActSplit(SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE) : ph.fmaxSplit;
            // The displayed green (split less yellow and all red), as against the effective green
            // below.
            green10 = Math.Max(0, split - ph.PhaseYelPlusRedTime());
            effective10 = EffectiveGreen10(ph, split);
        }

        // The HCM (2000, appendix C) left-turn adjustment factor of a permitted left turn: the green before
        // the first left turner arrives (gf, shared lanes), the green the opposing queue takes to clear (gq),
        // the unsaturated rest (gu) in which left turns filter through the opposing flow with through-car
        // equivalent EL1 = 1800 / (1400 - vo); fm = gf/g + gu/g / (1 + PL (EL1 - 1)), at least 2 (1 + PL) / g;
        // for a shared group fLT = (fm + 0.91 (N - 1)) / N. p is null when no permitted left turn is served.
        public double CalcLeftFactor(double pLT, bool bActuated, bool bStore, out LeftFactorParameters p)
        {
            p = null;
            int permPhase = PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED);
            CoreTimePlan tp = LaneGroupTimePlan();
            CoreNode node = LaneGroupNode();
            int n = mLaneGroupLanesNumber;
            if (pLT <= 0 || permPhase == 0 || tp == null || node == null || n <= 0)
            {
                return 0;
            }
            int cycle10 = tp.timePlanScenario.mTimePlanCycle;
            if (bActuated && tp is SynTimePlan stp && stp.TimePlanControlTypeIsActuated() && stp.actCycles[(int)SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE] > 0)
            {
                cycle10 = stp.actCycles[(int)SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE];
            }
            if (cycle10 <= 0)
            {
                return 0;
            }
            PhaseGreen(tp, permPhase, bActuated, out double gAct10, out double gEff10);
            CorePhase ph = tp.GetCPhaseObject(permPhase);
            if (ph == null)
            {
                return 0;
            }
            double tl = (ph.PhaseYelPlusRedTime() + laneGroupScenario.mLostTimeAdjust) / 10.0;

            int oppId = SLaneGroupSApproach()?.OncomingFlowAppId() ?? 0;
            CoreApproach opp = node.GetApproach(oppId);
            int volOp = 0;
            int laneOp = 0;
            double go10 = 0;
            if (opp != null)
            {
                foreach (CoreLaneGroup o in opp.lngrps)
                {
                    if (o is SynLaneGroup so && so.mLaneGroupLanesNumber > 0 && so.mLaneGroupDirection >= DirectionEnum.LN_THRU)
                    {
                        volOp += so.AdjustedVolume();
                        laneOp += so.mLaneGroupLanesNumber;
                        foreach (int q in so.ServingPhases(out _))
                        {
                            PhaseGreen(tp, q, bActuated, out _, out double e10);
                            // The opposing green is the longest effective green of any phase
                            // serving an opposing through-or-later lane group.
                            go10 = Math.Max(go10, e10);
                        }
                    }
                }
            }

            double c = cycle10 / 10.0;
            double g = gEff10 / 10.0;
            double go = go10 / 10.0;
            double volLT = pLT * AdjustedVolume();
            double ltc = volLT * c / 3600.0;
            double voc = laneOp > 0 ? volOp * c / (3600.0 * laneOp) : 0;
            // Opposing arrivals are taken as random (platoon ratio 1), so qro is the opposing red
            // share, 1 - go/C.
            const int rpo = 1;
            double qro = Math.Max(1 - rpo * go / c, 0);
            bool exclusive = mLaneGroupDirection <= DirectionEnum.LN_LEFT_TURN && pLT >= 1;
            // Exclusive left lanes have no green before a left turner arrives. Shared lanes get G
            // exp(-0.882 LTC^0.717) - tl, kept between 0 and g.
            double gf = exclusive ? 0 : Math.Min(g, Math.Max(0, gAct10 / 10.0 * Math.Exp(-0.882 * Math.Pow(ltc, 0.717)) - tl));
            double gq = 0;
            if (voc > 0 && go > 0)
            {
                double den = 0.5 - voc * (1 - qro) / go;
                // A denominator at or below zero means the opposing queue never clears. gq then
                // takes the whole green, and gu becomes 0.
                gq = den > 0 ? Math.Max(0, voc * qro / den - tl) : g;
            }
            double gu = Math.Max(0, gq >= gf ? g - gq : g - gf);
            // Max keeps the divisor at 1 or more once opposing flow reaches 1400 vph. For example,
            // vo = 800 gives EL1 = 1800 / 600 = 3.0.
            double el1 = 1800.0 / Math.Max(1, 1400 - volOp);
            // The proportion of left turns in the shared group's left lane, never above 1. An
            // exclusive group is all left turns.
            double pl = exclusive ? 1 : Math.Min(1, pLT * (1 + (n - 1) * g / (gf + gu / el1 + 4.24)));
            double fmin = g > 0 ? 2 * (1 + pl) / g : 1;
            double fm = g > 0 ? gf / g + gu / g * (1 / (1 + pl * (el1 - 1))) : 0;
            // Max is applied before Min, so when fmin exceeds 1 (short greens) fm ends up as 1.
            fm = Math.Min(1, Math.Max(fmin, fm));
            // For example, fm = 0.6 and N = 2 give (0.6 + 0.91) / 2 = 0.755.
            double flt = exclusive ? fm : (fm + 0.91 * (n - 1)) / n;

            p = new LeftFactorParameters
            {
                PLT = pLT, Cycle = cycle10, GActual = gAct10, GEffective = gEff10, Go = go10, VolLT = volLT, LTC = ltc,
                VolOp = volOp, LaneOp = laneOp, LaneOpApp = oppId, VOCycle = voc, Rpo = rpo, QRo = qro,
                Gf = gf, Gq = gq, Gu = gu, EL1 = el1, PL = pl, FMin = fmin, FM = fm, N = n, PropLeftOp = 0, EL2 = 0, Flt = flt,
                GDiff = gAct10 - gEff10
            };
            if (bStore)
            {
                HCM_fLT[1] = flt;
            }
            return flt;
        }

        // A shared lane group has a de facto turn lane when its left (right) turners alone fill a lane: their
        // flow reaches the group's average flow per lane. Returns 100 times the v/c of that lane (turners on
        // one lane with the turn factor), else 100 times the group's v/c.
        public int CheckForDefactoLane(ref bool bDefactoLeft, ref bool bDefactoRight)
        {
            bDefactoLeft = bDefactoRight = false;
            var di = new DelayInfo();
            CalcVC(ref di, true);
            int n = mLaneGroupLanesNumber;
            double v = HCM_Volume;
            if (n < 2 || v <= 0 || di.cyc10 <= 0)
            {
                return (int)Math.Round(100 * di.x);
            }
            SynLaneGroup turn = null;
            // The group's own turn direction is left out, because an exclusive turn group cannot
            // have a de facto lane for it.
            double pL = mLaneGroupDirection <= DirectionEnum.LN_LEFT_TURN ? 0 : AssignedLeftVolumeProportion(ref turn);
            double pR = mLaneGroupDirection >= DirectionEnum.LN_RIGHT_TURN ? 0 : AssignedRightVolumeProportion(ref turn);
            double perLane = v / n;
            // Per-lane saturated flow without the parking, bus, lane utilization and turn factors.
            double laneSat = IdealSatFlow() * mLaneWidthFactor * mHeavyVehFactor * mApproachGradeFactor * mAreaTypeFactor;
            // cyc10 is known to be positive here.
            double gC = di.gr10 / di.cyc10;
            // For example, v = 900 and n = 3 give 300 per lane, and pL = 0.4 puts 360 left turners
            // on one lane. With g/C = 0.5 that is 100 * 360 / (1900 * 0.95 * 0.5) = 40.
            if (pL * v >= perLane)
            {
                bDefactoLeft = true;
                return (int)Math.Round(100 * pL * v / (laneSat * 0.95 * gC));
            }
            if (pR * v >= perLane)
            {
                bDefactoRight = true;
                return (int)Math.Round(100 * pR * v / (laneSat * 0.85 * gC));
            }
            return (int)Math.Round(100 * di.x);
        }

        // HCM progression factor PF = (1 - P) / (1 - g/C), P = Rp g/C, with the platoon ratio Rp kept as a
        // difference (percent) from random arrivals (Rp = 1).
        public void CalcHCM_PF()
        {
            var di = new DelayInfo();
            CalcVC(ref di, false);
            double gC = di.cyc10 > 0 ? Math.Min(1, di.gr10 / di.cyc10) : 1;
            // For example, a difference of 33 gives Rp = 1.33. With g/C = 0.4, P = 0.532 and PF =
            // 0.468 / 0.6 = 0.78.
            double rp = 1 + laneGroupScenario.mHCMPlatoonRatioDiff / 100.0;
            double pArr = Math.Min(1, rp * gC);
            // A full green (g/C = 1) keeps PF at 1, avoiding a division by zero.
            HCM_PF = gC < 1 ? Math.Max(0, (1 - pArr) / (1 - gC)) : 1;
        }

        // Capacity lost to blocking: a turn bay shorter than the 95th percentile queue of the through lanes
        // beside it is blocked for that share of the time, and a through group loses the time the bay's own
        // queue overflows into it. Returns the reduced capacity and v/c and the added incremental delay.
        public void BlockingInfo(ref TBlockingInfo info)
        {
            var di = new DelayInfo();
            CalcVC(ref di, false);
            info.cap = (int)di.cap;
            info.reducedCapStarve = info.cap;
            info.reducedCapSpill = info.cap;
            info.reducedCapStore = info.cap;
            info.bBlocking = new bool[3];
            CoreApproach app = LaneGroupApproach();
            if (app != null && di.cap > 0)
            {
                // Blocking is judged on the 95th percentile queue.
                int queueIdx = 1;
                bool left = mLaneGroupDirection <= DirectionEnum.LN_LEFT_TURN;
                bool right = mLaneGroupDirection >= DirectionEnum.LN_RIGHT_TURN;
                if (left || right)
                {
                    int storage = app.mStorageLength[left ? (int)SIM_LeftRightTypeEnum.SIM_LEFT : (int)SIM_LeftRightTypeEnum.SIM_RIGHT];
                    if (app.lngrps[(int)DirectionEnum.LN_THRU] is SynLaneGroup thru && storage > 0)
                    {
                        int[] q = new int[2];
                        bool capped = false;
                        thru.CalcQueueInfo(ref q, false, false, ref capped);
                        if (q[queueIdx] > storage)
                        {
                            // Capacity scales by storage over queue. For example, 150 ft of
                            // storage, a 200 ft queue and cap 400 give 300.
                            info.reducedCapStore = (int)Math.Round(di.cap * storage / (double)q[queueIdx]);
                            info.bBlocking[0] = true;
                        }
                    }
                }
                else
                {
                    double blocked = 0;
                    foreach (DirectionEnum d in new[] { DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_RIGHT_TURN })
                    {
                        int storage = app.mStorageLength[d == DirectionEnum.LN_LEFT_TURN ? (int)SIM_LeftRightTypeEnum.SIM_LEFT : (int)SIM_LeftRightTypeEnum.SIM_RIGHT];
                        if (app.lngrps[(int)d] is SynLaneGroup bay && bay.mLaneGroupLanesNumber > 0 && storage > 0)
                        {
                            int[] q = new int[2];
                            bool capped = false;
                            bay.CalcQueueInfo(ref q, false, false, ref capped);
                            if (q[queueIdx] > storage)
                            {
                                // The share of time the longer of the two bay queues spills past
                                // its storage.
                                blocked = Math.Max(blocked, 1 - storage / (double)q[queueIdx]);
                            }
                        }
                    }
                    if (blocked > 0)
                    {
                        // A spilling bay blocks one lane of the group. For example, 3 lanes and
                        // 25% blocked lose 8.3% of capacity.
                        info.reducedCapStore = (int)Math.Round(di.cap * (1 - blocked / Math.Max(1, mLaneGroupLanesNumber)));
                        info.bBlocking[0] = true;
                    }
                }
            }
            // Spill and starve capacities stay at cap in this method, so the result is the
            // storage-bay capacity.
            info.reducedCap = Math.Min(info.reducedCapStore, Math.Min(info.reducedCapSpill, info.reducedCapStarve));
            info.reducedVC = info.reducedCap > 0 ? HCM_Volume / info.reducedCap : 0;
            info.blockingDelay = 0;
            if (info.reducedCap > 0 && info.reducedCap < info.cap)
            {
                const double T = 0.25;
                double D2(double cap)
                {
                    double x = HCM_Volume / cap;
                    return 900 * T * ((x - 1) + Math.Sqrt((x - 1) * (x - 1) + 4 * x / (cap * T)));
                }
                // Only the delay caused by the lower capacity. Because reducedCap < cap, D2 of the
                // reduced capacity is the larger of the two.
                info.blockingDelay = D2(info.reducedCap) - D2(info.cap);
            }
        }

        // Logs the blocking problems of the lane group: its 95th percentile queue longer than the link, and a
        // turn bay whose capacity the queues block (with the v/c that leaves).
        public void BlockingErrors(IAppValidationHandler log)
        {
            if (log == null || mLaneGroupLanesNumber <= 0)
            {
                return;
            }
            var info = new TBlockingInfo();
            // BlockingInfo runs CalcVC and so CalcSatFlows, which refreshes HCM_Volume; the
            // zero-volume check has to come after it, not before.
            BlockingInfo(ref info);
            if (HCM_Volume <= 0)
            {
                return;
            }
            int[] q = new int[2];
            bool capped = false;
            CalcQueueInfo(ref q, false, false, ref capped);
            CoreApproach app = LaneGroupApproach();
            int link = app?.InputApproachLinkDistance() ?? 0;
            if (link > 0 && q[1] > link)
            {
                log.AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 120, "95th percentile queue exceeds link distance.", mLaneGroupNodeId, mLaneGroupApproachId, mLaneGroupDirection);
            }
            if (info.bBlocking != null && info.bBlocking[0])
            {
                log.AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 121, "Storage bay blocked by queues, v/c " + info.reducedVC.ToString("0.00") + ".", mLaneGroupNodeId, mLaneGroupApproachId, mLaneGroupDirection);
            }
        }

        // A movement runs permitted when a permitted phase serves it (alone or with a protected one).
        public bool IsPermMovement()
        {
            return PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED) != 0;
        }

        // The movement name of the lane group, e.g. "EBL", for the given direction.
        public string GetMovementString(DirectionEnum direction)
        {
            return CoreApproach.MovementName(mLaneGroupApproachId, direction);
        }

        public string GetMovementString()
        {
            return GetMovementString(mLaneGroupDirection);
        }
    }
}
