/*
 * Models one movement's lane group on an approach. Geometry, detector and factor fields are
 * persisted through BuildFieldMap, while volume, PHF, phases and other scenario-dependent values
 * live in a TLaneGroupScenario created at construction. The constructor links the approach and
 * network, creates the scenario, applies network defaults through clear, and then takes its
 * direction from the id and its approach and node ids from a CoreApproach owner. Volume helpers
 * apply growth and PHF adjustments and add neighbours shared into this group. Phase helpers read
 * and write the protected/permitted phase table. SetData passes window items to the unsignalized
 * handler, then the signalized HCM handler, then its own switch.
 */
using System;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V12.Factories;

namespace SynchroStudioCore.Models.V12.Core
{
    // A lane group of an approach: the lanes of one movement (LN_U_TURN..LN_RIGHT_TURN_2), the node and
    // approach it leaves for, its lanes and widths. Volumes and phases are in the scenario part.
    public partial class CoreLaneGroup : BaseClass, ICoreLaneGroup
    {
        /// <summary>
        /// Set from the owning approach's mAppDestinNodeId and mApproachId at construction when the
        /// owner is a CoreApproach.
        /// </summary>
        public int mLaneGroupNodeId;
        public int mLaneGroupApproachId;
        public DirectionEnum mLaneGroupDirection;
        public int mDestinationNodeId;
        public int mDestinationApproachId;
        public int mLaneGroupLanesNumber;
        public int mLaneWidth;
        public bool mIsSharedBySettings;
        public int mLeadingDetectorPositionPlusSize;
        public int mTrailingDetectorPosition;
        /// <summary>
        /// Two entries, both reset to 950 by clear, and mapped as a two-element array.
        /// </summary>
        public int[] mFfLT1000 = new int[2];
        public int mLaneGroupDelay;
        public int stops;
        public int vehsCutoff;
        public int mLaneUtilFactorOv;
        public int mFfRT1000;
        public int FFRT1000Perm;
        public int mSatFlowRateRTOR;
        public int mFheadwayFact;
        public bool mNoRTOR;
        public byte cOldRightChannel;
        public int FRPB;
        public int FLPB;
        public int blockDelay;
        public int mLaneGroupAlignment;
        public bool mEnterBlockedIntersection;
        public int mDetectsNumber;
        public string DetectTemplate = string.Empty;
        public bool mIsFlashingYellowArrow;
        public int mReceivingLanes;
        public short endMark;

        // SimTraffic keeps the volume and PHF here while a simulation runs on changed values.
        public int volumeBackStore;
        public int phfBackStore;

        /// <summary>
        /// Used by clear to read network defaults and by Duplicate to find the factory.
        /// </summary>
        public IBaseClass mLaneGroupNet;
        public IBaseClass mLaneGroupApproach;
        /// <summary>
        /// The scenario part. Assign copies it separately after the base fields.
        /// </summary>
        public TLaneGroupScenario laneGroupScenario;

        /// <summary>
        /// Chains with id 0, which the main constructor casts to the direction.
        /// </summary>
        public CoreLaneGroup(IBaseClass own, IBaseClass net) : this(own, net, 0)
        {
        }

        public CoreLaneGroup(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            mLaneGroupApproach = own;
            mLaneGroupNet = a_net;
            // The scenario must exist before clear runs, because clear writes the PHF, growth,
            // heavy vehicle, lost time and saturation flow defaults into it.
            laneGroupScenario = new TLaneGroupScenario(this, a_net);
            clear();
            // The id doubles as the DirectionEnum value. It is set after clear so the reset cannot
            // overwrite it; Duplicate relies on this by passing the direction as the id.
            mLaneGroupDirection = (DirectionEnum)idNum;
            if (own is CoreApproach app)
            {
                mLaneGroupApproachId = app.mApproachId;
                mLaneGroupNodeId = app.mAppDestinNodeId;
            }
        }

        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            FieldMap.Add(new TIntegerField(nameof(mLaneGroupNodeId), this));
            FieldMap.Add(new TIntegerField(nameof(mLaneGroupApproachId), this));
            FieldMap.Add(new TEnumField<DirectionEnum>(nameof(mLaneGroupDirection), this));
            FieldMap.Add(new TIntegerField(nameof(mDestinationNodeId), this));
            FieldMap.Add(new TIntegerField(nameof(mDestinationApproachId), this));
            FieldMap.Add(new TIntegerField(nameof(mLaneGroupLanesNumber), this));
            FieldMap.Add(new TIntegerField(nameof(mLaneWidth), this));
            FieldMap.Add(new TBooleanField(nameof(mIsSharedBySettings), this));
            FieldMap.Add(new TIntegerField(nameof(mLeadingDetectorPositionPlusSize), this));
            FieldMap.Add(new TIntegerField(nameof(mTrailingDetectorPosition), this));
            var ff = new TArrayField<int>(nameof(mFfLT1000), this, 0);
            FieldMap.Add(ff);
            for (int i = 0; i < mFfLT1000.Length; i++)
            {
                ff.Add(new TIntegerField("Value", ff));
            }
            FieldMap.Add(new TIntegerField(nameof(mLaneGroupDelay), this));
            FieldMap.Add(new TIntegerField(nameof(stops), this));
            FieldMap.Add(new TIntegerField(nameof(vehsCutoff), this));
            FieldMap.Add(new TIntegerField(nameof(mLaneUtilFactorOv), this));
            FieldMap.Add(new TIntegerField(nameof(mFfRT1000), this));
            FieldMap.Add(new TIntegerField(nameof(FFRT1000Perm), this));
            FieldMap.Add(new TIntegerField(nameof(mSatFlowRateRTOR), this));
            FieldMap.Add(new TIntegerField(nameof(mFheadwayFact), this));
            FieldMap.Add(new TBooleanField(nameof(mNoRTOR), this));
            FieldMap.Add(new TByteField(nameof(cOldRightChannel), this));
            FieldMap.Add(new TIntegerField(nameof(FRPB), this));
            FieldMap.Add(new TIntegerField(nameof(FLPB), this));
            FieldMap.Add(new TIntegerField(nameof(blockDelay), this));
            FieldMap.Add(new TIntegerField(nameof(mLaneGroupAlignment), this));
            FieldMap.Add(new TBooleanField(nameof(mEnterBlockedIntersection), this));
            FieldMap.Add(new TIntegerField(nameof(mDetectsNumber), this));
            FieldMap.Add(new TStringField(nameof(DetectTemplate), this));
            FieldMap.Add(new TBooleanField(nameof(mIsFlashingYellowArrow), this));
            FieldMap.Add(new TIntegerField(nameof(mReceivingLanes), this));
            // Maps the detectors under the name mLaneGroupDetects with all five records, in the
            // same record layout that detect templates use.
            CoreDetectTemplate.MapDetects(FieldMap, this, nameof(mLaneGroupDetects), CoreDetectTemplate.MAX_DETECTS);
        }

        public void Accept(NetworkVisitorBase netVisitor)
        {
            netVisitor.Visit(this);
        }

        public bool AllowQuick(CoreLaneGroup lg2)
        {
            // True only when lg2 exists and the lane count, destination node, destination approach
            // and sharing setting all match. No other field is compared.
            return lg2 != null
                && mLaneGroupLanesNumber == lg2.mLaneGroupLanesNumber
                && mDestinationNodeId == lg2.mDestinationNodeId
                && mDestinationApproachId == lg2.mDestinationApproachId
                && mIsSharedBySettings == lg2.mIsSharedBySettings;
        }

        /// <summary>
        /// Copies the base fields first, then the scenario, and finally relinks to own, so the copy
        /// belongs to the new approach rather than to src's.
        /// </summary>
        public virtual void Assign(CoreApproach own, CoreLaneGroup src)
        {
            assign(src);
            laneGroupScenario.assign(src.laneGroupScenario);
            mLaneGroupApproach = own;
        }

        // A new lane group takes the network's defaults (lane width, PHF, growth, heavy vehicles, lost time,
        // ideal saturation flow, no right turn on red, blocking); where the network has none, Synchro's.
        public override void clear()
        {
            base.clear();
            CoreNetwork net = mLaneGroupNet as CoreNetwork;
            TNetworkScenario ns = net?.networkScenario;
            // Pick treats 0 or below as "no network value". For example, DefWidth 0 gives 12 and
            // DefWidth 11 gives 11. Heavy vehicles take the network value directly, or 0 without a
            // network scenario.
            int Pick(int value, int fallback) => value > 0 ? value : fallback;
            mLaneGroupLanesNumber = 0;
            mLaneWidth = Pick(net?.DefWidth ?? 0, 12);
            mIsSharedBySettings = true;
            mFfLT1000[0] = 950;
            mFfLT1000[1] = 950;
            mFfRT1000 = 850;
            FFRT1000Perm = 850;
            FRPB = 1000;
            FLPB = 1000;
            mFheadwayFact = 1000;
            mLaneUtilFactorOv = 0;
            mNoRTOR = net?.defNoRTOR ?? false;
            mEnterBlockedIntersection = (net?.mDefEnterBlockedIntersection ?? 0) != 0;
            mDetectsNumber = 0;
            mReceivingLanes = 0;
            laneGroupScenario.mPeakHourFactor = Pick(ns?.mDefaultPeakHourFactor ?? 0, 92);
            laneGroupScenario.growthFactor = Pick(ns?.Defgrowth ?? 0, 100);
            laneGroupScenario.mHeavyVehicles = ns?.DefHV ?? 0;
            laneGroupScenario.lostTime10 = Pick(ns?.DefLostTime10 ?? 0, 40);
            laneGroupScenario.mIdealSatFlow = Pick(ns?.mBaseSaturationFlowRate ?? 0, 1900);
        }

        public CoreLaneGroup Duplicate(CoreApproach own)
        {
            // The network's factory builds the new group under own with the same direction, and
            // Assign then copies this group into it.
            CoreLaneGroup lg = NetworkObjectFactory.Of(mLaneGroupNet).CreateLaneGroup(own, mLaneGroupNet, (int)mLaneGroupDirection);
            lg.Assign(own, this);
            return lg;
        }

        public override string EndMarker()
        {
            return nameof(endMark);
        }

        public override eObjType objectType()
        {
            return eObjType.OT_LG;
        }

        public CoreApproach LaneGroupApproach()
        {
            return mLaneGroupApproach as CoreApproach;
        }

        public IBaseClass LaneGroupNetwork()
        {
            return mLaneGroupNet;
        }

        public IBaseClass GetNode()
        {
            return LaneGroupApproach()?.mApproachNode;
        }

        public void ChangeLaneGroupDirection(DirectionEnum direction)
        {
            // The group moves in the approach's lngrps table only if it currently sits in its own
            // direction's slot. The old slot is cleared before the new one is set, any group
            // already in the target slot is replaced, and the field changes in every case.
            CoreApproach app = LaneGroupApproach();
            if (app != null && app.lngrps[(int)mLaneGroupDirection] == this)
            {
                app.lngrps[(int)mLaneGroupDirection] = null;
                app.lngrps[(int)direction] = this;
            }
            mLaneGroupDirection = direction;
        }

        // The volume with the asked adjustments: growth factor (percent) and peak hour factor (percent).
        public int GetVolSpec(SetOf<sVolAdjustsEnum> adjs)
        {
            // For example, volume 500 with growth 110 and PHF 92: growth gives 550 and the PHF
            // adjustment gives 550 × 100 / 92 ≈ 597.8, which rounds to 598. vaAntiPHF multiplies
            // instead, so 550 × 92 / 100 = 506. Both the old and the new enum names are accepted
            // for growth and PHF. Math.Round rounds halves to even.
            double v = laneGroupScenario.mLaneGroupVolume;
            if (adjs.Contains(sVolAdjustsEnum.VOL_ADJ_GROWTH) || adjs.Contains(sVolAdjustsEnum.vaGrowth))
            {
                v = v * laneGroupScenario.growthFactor / 100.0;
            }
            if (adjs.Contains(sVolAdjustsEnum.VOL_ADJ_PHF) || adjs.Contains(sVolAdjustsEnum.vaPHF))
            {
                int phf = GetPeakHourFactor();
                if (phf > 0)
                {
                    v = v * 100.0 / phf;
                }
            }
            if (adjs.Contains(sVolAdjustsEnum.vaAntiPHF))
            {
                v = v * GetPeakHourFactor() / 100.0;
            }
            return (int)Math.Round(v);
        }

        // The lane group's own volume plus the shares of the neighbour groups it carries when shared.
        public int GetLGVolSpec(SetOf<sVolAdjustsEnum> adjs)
        {
            // A group without lanes, or without an approach, returns only its own volume.
            // Otherwise, each other group with zero lanes that the approach's SharedInto maps to
            // this direction adds its adjusted volume. For example, a 2-lane through of 600 plus a
            // 0-lane right of 100 shared into it gives 700.
            int v = GetVolSpec(adjs);
            CoreApproach app = LaneGroupApproach();
            if (app == null || mLaneGroupLanesNumber == 0)
            {
                return v;
            }
            for (DirectionEnum d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
            {
                CoreLaneGroup other = app.lngrps[(int)d];
                if (other != null && other != this && other.mLaneGroupLanesNumber == 0 && app.SharedInto(d) == mLaneGroupDirection)
                {
                    v += other.GetVolSpec(adjs);
                }
            }
            return v;
        }

        public int TotalAssignedLGVolume()
        {
            // Applies growth only, with no PHF adjustment.
            return GetLGVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH });
        }

        public int laneGrpVolL(ref CoreLaneGroup lngrp)
        {
            // lngrp is cleared first so callers see null whenever 0 comes back for lack of a
            // neighbour.
            lngrp = null;
            CoreApproach app = LaneGroupApproach();
            if (app == null)
            {
                return 0;
            }
            // Walks down the direction order from just below this group and returns the
            // growth-adjusted volume of the first group present, even if it has no lanes.
            // laneGrpVolR mirrors this upward to LN_RIGHT_TURN_2.
            for (DirectionEnum d = mLaneGroupDirection - 1; d >= DirectionEnum.LN_U_TURN; d--)
            {
                if (app.lngrps[(int)d] != null)
                {
                    lngrp = app.lngrps[(int)d];
                    return lngrp.GetVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH });
                }
            }
            return 0;
        }

        public int laneGrpVolR(ref CoreLaneGroup lngrp)
        {
            lngrp = null;
            CoreApproach app = LaneGroupApproach();
            if (app == null)
            {
                return 0;
            }
            for (DirectionEnum d = mLaneGroupDirection + 1; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
            {
                if (app.lngrps[(int)d] != null)
                {
                    lngrp = app.lngrps[(int)d];
                    return lngrp.GetVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH });
                }
            }
            return 0;
        }

        public int GetPeakHourFactor()
        {
            // A stored PHF of 0 or below reads as 100, so GetVolSpec never divides by zero.
            return laneGroupScenario.mPeakHourFactor > 0 ? laneGroupScenario.mPeakHourFactor : 100;
        }

        public int GetLostTime10()
        {
            return laneGroupScenario.lostTime10;
        }

        // HCM lane utilization factor (x1000): 1 lane 1000; two lanes 952 thru, 971 left, 885 right;
        // three or more 908 thru, 885 left/right. A user value overrides it.
        public int CalcLaneUtilFactor()
        {
            // For example, two lanes at LN_LEFT_TURN give 971, which GetLaneUtilFactor turns into
            // 0.971. Every direction ordered up to LN_LEFT_TURN counts as left, and every
            // direction from LN_RIGHT_TURN on counts as right.
            int n = mLaneGroupLanesNumber;
            if (n <= 1)
            {
                return 1000;
            }
            bool left = mLaneGroupDirection <= DirectionEnum.LN_LEFT_TURN;
            bool right = mLaneGroupDirection >= DirectionEnum.LN_RIGHT_TURN;
            if (n == 2)
            {
                return left ? 971 : right ? 885 : 952;
            }
            return left || right ? 885 : 908;
        }

        public double GetLaneUtilFactor()
        {
            // The user override applies only when it is positive; otherwise the calculated value
            // is used.
            return (mLaneUtilFactorOv > 0 ? mLaneUtilFactorOv : CalcLaneUtilFactor()) / 1000.0;
        }

        public void UpdateLaneUtilFactor()
        {
            // Drops an override once the group has one lane or none, so the fixed 1000 applies
            // again.
            if (mLaneUtilFactorOv > 0 && mLaneGroupLanesNumber <= 1)
            {
                mLaneUtilFactorOv = 0;
            }
        }

        public int GetSatFlowRateProt()
        {
            return CoreApproach.OverridableToInt(laneGroupScenario.FSatFlowRateProt);
        }

        public int GetSatFlowRatePerm()
        {
            return CoreApproach.OverridableToInt(laneGroupScenario.FSatFlowRatePerm);
        }

        public int GetSatFlowRateRTOR()
        {
            // Returns 0 whenever PossibleTurnOnRed is false, whatever rate is stored.
            return PossibleTurnOnRed() ? mSatFlowRateRTOR : 0;
        }

        // Right turns may go on red unless the network or the lane group forbids it.
        public bool PossibleTurnOnRed()
        {
            // Only directions from LN_RIGHT_TURN to LN_RIGHT_TURN_2 qualify. The network's
            // influence reaches this check only through mNoRTOR, which clear takes from the
            // network default.
            return mLaneGroupDirection >= DirectionEnum.LN_RIGHT_TURN && mLaneGroupDirection <= DirectionEnum.LN_RIGHT_TURN_2 && !mNoRTOR;
        }

        public int PhaseId(SIM_ProtPermPhaseType prot_perm, int pos = 0)
        {
            // Rows are protected/permitted and columns are positions. The default position 0 is
            // the first phase.
            return laneGroupScenario.mControlPhaseIds[(int)prot_perm, pos];
        }

        public void SetPhaseId(int phase_id, SIM_ProtPermPhaseType prot_perm, int pos = 0)
        {
            laneGroupScenario.mControlPhaseIds[(int)prot_perm, pos] = phase_id;
        }

        public bool HasPhase(int phase_id, SIM_ProtPermPhaseType prot_perm)
        {
            // Phase id 0 means "no phase", so it never matches.
            if (phase_id == 0)
            {
                return false;
            }
            int[,] ids = laneGroupScenario.mControlPhaseIds;
            for (int pos = 0; pos < ids.GetLength(1); pos++)
            {
                if (ids[(int)prot_perm, pos] == phase_id)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetPhases(int[] temp_phase_block, int[] perm_phase_block, bool is_flashing_yellow_arrow = false)
        {
            int[,] ids = laneGroupScenario.mControlPhaseIds;
            for (int pos = 0; pos < ids.GetLength(1); pos++)
            {
                // Positions past the end of either array, or every position when the array is
                // null, become 0. No earlier phase survives the call.
                ids[(int)SIM_ProtPermPhaseType.SIM_PROTECTED, pos] = temp_phase_block != null && pos < temp_phase_block.Length ? temp_phase_block[pos] : 0;
                ids[(int)SIM_ProtPermPhaseType.SIM_PERMITTED, pos] = perm_phase_block != null && pos < perm_phase_block.Length ? perm_phase_block[pos] : 0;
            }
            mIsFlashingYellowArrow = is_flashing_yellow_arrow;
        }

        // The lane group is free-flowing when no phase controls it.
        public bool IsFree()
        {
            // Checks only position 0 of each row.
            return PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED) == 0 && PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED) == 0;
        }

        // An unsignalized (free) movement at a signal: lanes or volume but no phase (its delay is the HCM "unsignalized delay").
        public bool IsUnsigVolumeApplicable()
        {
            return IsFree() && (mLaneGroupLanesNumber > 0 || laneGroupScenario.mLaneGroupVolume > 0);
        }

        // Drops the phases the timing plan no longer has.
        public void RemoveInactivePhases(object tp)
        {
            // Any argument that is not a CoreTimePlan leaves the phases untouched.
            if (!(tp is CoreTimePlan plan))
            {
                return;
            }
            int[,] ids = laneGroupScenario.mControlPhaseIds;
            for (int pp = 0; pp < ids.GetLength(0); pp++)
            {
                for (int pos = 0; pos < ids.GetLength(1); pos++)
                {
                    // Ids the plan cannot resolve become 0 in place, without shifting the later
                    // positions.
                    if (ids[pp, pos] != 0 && plan.GetCPhaseObject(ids[pp, pos]) == null)
                    {
                        ids[pp, pos] = 0;
                    }
                }
            }
        }

        public void SetExtendPhases()
        {
            // Refills the extend list with row 0, then row 1 of the phase table, in position
            // order, skipping zeros and duplicates and stopping when the list is full. For
            // example, rows {1, 0} and {1, 6} give 1, 6.
            int[] ext = laneGroupScenario.mExtendPhaseIdsBlock;
            Array.Clear(ext, 0, ext.Length);
            int i = 0;
            for (int pp = 0; pp <= 1; pp++)
            {
                for (int pos = 0; pos < laneGroupScenario.mControlPhaseIds.GetLength(1) && i < ext.Length; pos++)
                {
                    int p = laneGroupScenario.mControlPhaseIds[pp, pos];
                    // The search is limited to the first i entries, the part already filled.
                    if (p != 0 && Array.IndexOf(ext, p, 0, i) < 0)
                    {
                        ext[i++] = p;
                    }
                }
            }
        }

        // The yellow plus all red of the lane group's first protected (else permitted) phase.
        public int GetYelRed()
        {
            // Reaches the time plan through the approach's node. A missing approach, node, plan or
            // phase gives 0.
            CoreTimePlan tp = (LaneGroupApproach()?.mApproachNode as CoreNode)?.GetTimePlan();
            int p = PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED);
            if (p == 0)
            {
                p = PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED);
            }
            CorePhase ph = tp?.GetCPhaseObject(p);
            return ph == null ? 0 : ph.PhaseYelPlusRedTime();
        }

        public virtual void SetData(int dat, eLGItem itm)
        {
            // The order matters: the HCM handlers claim their items first, unmatched items reach
            // the switch, and items the switch does not know are ignored.
            if (SetHCMUnsignalizedData(dat, itm)) return; // the HCM 6th/2010 unsignalized windows' items
            if (SetHCMSignalizedData(dat, itm)) return; // the HCM windows' signalized items, 7th TWSC headways
            switch (itm)
            {
                case eLGItem.itVolume:
                    laneGroupScenario.mLaneGroupVolume = dat;
                    break;
                case eLGItem.itPhf:
                    laneGroupScenario.mPeakHourFactor = dat;
                    break;
                case eLGItem.itGrowth:
                    laneGroupScenario.growthFactor = dat;
                    break;
                case eLGItem.IT_LANE_GROUP_LANES:
                    mLaneGroupLanesNumber = dat;
                    break;
                // The lane window's sharing and "Shared L/R" (no through) settings
                case eLGItem.IT_SHARED:
                    mIsSharedBySettings = dat != 0;
                    break;
                case eLGItem.itNoThru:
                    mNoThru = dat != 0;
                    break;
                // The detector window's column; indexed items carry the detector as index * 10000
                case eLGItem.itNumDetects:
                    mDetectsNumber = dat;
                    break;
                case eLGItem.itDetectMax:
                    mLeadingDetectorPositionPlusSize = dat;
                    break;
                case eLGItem.itDetectLast:
                    mTrailingDetectorPosition = dat;
                    break;
                case eLGItem.itDetectPosition:
                    // The detector index travels as dat / 10000 and the value as dat % 10000. For
                    // example, 20094 sets detector 2's position to 94.
                    mLaneGroupDetects[dat / 10000].mDetectorPosition = (short)(dat % 10000);
                    break;
                case eLGItem.itDetectSize:
                    mLaneGroupDetects[dat / 10000].mDetectorSize = (short)(dat % 10000);
                    break;
                case eLGItem.itExtend:
                    mLaneGroupDetects[dat / 10000].mDetectorExtendTicks = (short)(dat % 10000);
                    break;
                case eLGItem.itQueue:
                    mLaneGroupDetects[dat / 10000].queue = (short)(dat % 10000);
                    break;
                case eLGItem.itDelay:
                    mLaneGroupDetects[dat / 10000].Delay = (short)(dat % 10000);
                    break;
                // the lane data files and the network settings: the lane group's own widths and factors
                case eLGItem.itLaneWidth:
                    mLaneWidth = dat;
                    break;
                case eLGItem.itHeadwayFact:
                    mFheadwayFact = dat;
                    break;
                case eLGItem.itRTORSat:
                    mSatFlowRateRTOR = dat;
                    break;
                case eLGItem.itLaneUtil:
                    mLaneUtilFactorOv = dat;
                    break;
                case eLGItem.itAlignment:
                    mLaneGroupAlignment = dat;
                    break;
                // The Network Settings dialog's lane group items (CoreNetwork.SetAllLnGrps)
                case eLGItem.itIdealFlow:
                    laneGroupScenario.mIdealSatFlow = dat;
                    break;
                case eLGItem.itHeavyVehicles:
                    laneGroupScenario.mHeavyVehicles = dat;
                    break;
                case eLGItem.itLostAdjust:
                    laneGroupScenario.mLostTimeAdjust = dat;
                    break;
                case eLGItem.itPeds:
                    laneGroupScenario.mLaneGroupConflictPeds = dat;
                    break;
                case eLGItem.itTurnSpeed:
                    laneGroupScenario.mTurnSpeed = dat;
                    break;
                case eLGItem.itIsParking:
                    laneGroupScenario.mIsParking = dat != 0;
                    break;
                case eLGItem.itRTOR:
                    // The window sends nonzero to allow right turn on red, so 0 sets mNoRTOR.
                    mNoRTOR = dat == 0;
                    break;
                case eLGItem.itGridlock:
                    mEnterBlockedIntersection = dat != 0;
                    break;
                // end of the Network Settings dialog's items
                // the signing window's critical gap and follow-up time (overridable)
                case eLGItem.itTC:
                    // The value and its override flag are stored together in mDataAndFlag exactly
                    // as sent.
                    laneGroupScenario.FTC.mDataAndFlag = dat;
                    break;
                case eLGItem.itTF:
                    laneGroupScenario.FTF.mDataAndFlag = dat;
                    break;
                // the volume window's conflicting bicycles, bus blockages and parking maneuvers (per hour)
                case eLGItem.itBikes:
                    laneGroupScenario.mLGConflictingBicycles = dat;
                    break;
                case eLGItem.itBusStops:
                    laneGroupScenario.mBusStops = dat;
                    break;
                case eLGItem.itNumParking:
                    laneGroupScenario.mParkingNumber = dat;
                    break;
                // end of the signing window's items
            }
        }

        public void ConvertUnits(double fact, double speedFact)
        {
            // fact scales lengths and speedFact scales the turn speed, each rounded; for example,
            // a width of 12 with fact 0.5 becomes 6. Only the active detectors are converted.
            mLaneWidth = (int)Math.Round(mLaneWidth * fact);
            mLeadingDetectorPositionPlusSize = (int)Math.Round(mLeadingDetectorPositionPlusSize * fact);
            mTrailingDetectorPosition = (int)Math.Round(mTrailingDetectorPosition * fact);
            laneGroupScenario.mTurnSpeed = (int)Math.Round(laneGroupScenario.mTurnSpeed * speedFact);
            for (int i = 0; i < mDetectsNumber && i < mLaneGroupDetects.Length; i++)
            {
                mLaneGroupDetects[i].mDetectorPosition = (short)Math.Round(mLaneGroupDetects[i].mDetectorPosition * fact);
                mLaneGroupDetects[i].mDetectorSize = (short)Math.Round(mLaneGroupDetects[i].mDetectorSize * fact);
            }
        }
    }
}
