/*
 * Holds one phase's timing values as public fields, each listed by name in the field map that
 * BuildFieldMap builds, with EndMarker naming EndMark as the closing field. The constructor stores
 * the owner and the network before calling clear, because clear reads its defaults from the
 * network's scenario. PhaseCycle takes the cycle from the owner only when the owner is a
 * TTimePlanScenario, and the offset methods fold times into that cycle. SetMins derives the
 * minimum split from the green or pedestrian times plus the clearance.
 */
using System;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // A phase of a timing plan: its splits, clearance and pedestrian times and its actuated settings.
    // Times are in tenths of a second. The phase is owned by the scenario part of its timing plan.
    public class CorePhase : BaseClass, ICorePhase
    {
        /// <summary>
        /// Assigned after clear in the constructor, so the id passed in stands whatever clear
        /// resets.
        /// </summary>
        public int mPhaseId;
        public short mPhaseMinGreen;
        /// <summary>
        /// Minimum and maximum splits include yellow and all red; SetMins keeps fmaxSplit no
        /// shorter than fminSplit.
        /// </summary>
        public short fminSplit;
        public short fmaxSplit;
        public short mPhaseOffset;
        public short mPhaseYellowTime;
        public short mPhaseAllRedtime;
        public bool fSwappable;
        public short mVehicleExtension10;
        public short mMinimumGap10;
        public short mTimeBeforeReduce;
        public short mTimeToReduce;
        public SIM_RecallTypeEnum mPhaseRecall;
        public short mWalkTime;
        public short mFlashDontWalkTime;
        public short nNumPeds;
        public bool mIsPedestrianPhase;
        /// <summary>
        /// Starts equal to fmaxSplit in clear; GetExtendedSplitFinishTime adds it to the phase
        /// offset.
        /// </summary>
        public int mExtendedSplit;
        public bool mPhaseInhibitMax;
        public bool mPhaseDualEntry;
        public int maxReduceTr;
        public int maxExtendTr;
        public int mPhaseWeightDelay;
        public short EndMark;

        /// <summary>
        /// Source of network defaults in clear.
        /// </summary>
        public IBaseClass mPhaseNet;
        /// <summary>
        /// Decides the cycle: only a TTimePlanScenario owner gives a non-zero one.
        /// </summary>
        public IBaseClass mPhaseOwner;

        public CorePhase(IBaseClass own, IBaseClass net) : this(own, net, 0)
        {
        }

        public CorePhase(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            // Both must be set before clear runs, since clear reads the network scenario through
            // mPhaseNet.
            mPhaseOwner = own;
            mPhaseNet = a_net;
            clear();
            mPhaseId = idNum;
        }

        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            FieldMap.Add(new TIntegerField(nameof(mPhaseId), this));
            FieldMap.Add(new TSmallIntField(nameof(mPhaseMinGreen), this));
            FieldMap.Add(new TSmallIntField(nameof(fminSplit), this));
            FieldMap.Add(new TSmallIntField(nameof(fmaxSplit), this));
            FieldMap.Add(new TSmallIntField(nameof(mPhaseOffset), this));
            FieldMap.Add(new TSmallIntField(nameof(mPhaseYellowTime), this));
            FieldMap.Add(new TSmallIntField(nameof(mPhaseAllRedtime), this));
            FieldMap.Add(new TBooleanField(nameof(fSwappable), this));
            FieldMap.Add(new TSmallIntField(nameof(mVehicleExtension10), this));
            FieldMap.Add(new TSmallIntField(nameof(mMinimumGap10), this));
            FieldMap.Add(new TSmallIntField(nameof(mTimeBeforeReduce), this));
            FieldMap.Add(new TSmallIntField(nameof(mTimeToReduce), this));
            FieldMap.Add(new TEnumField<SIM_RecallTypeEnum>(nameof(mPhaseRecall), this));
            FieldMap.Add(new TSmallIntField(nameof(mWalkTime), this));
            FieldMap.Add(new TSmallIntField(nameof(mFlashDontWalkTime), this));
            FieldMap.Add(new TSmallIntField(nameof(nNumPeds), this));
            FieldMap.Add(new TBooleanField(nameof(mIsPedestrianPhase), this));
            FieldMap.Add(new TIntegerField(nameof(mExtendedSplit), this));
            FieldMap.Add(new TBooleanField(nameof(mPhaseInhibitMax), this));
            FieldMap.Add(new TBooleanField(nameof(mPhaseDualEntry), this));
            FieldMap.Add(new TIntegerField(nameof(maxReduceTr), this));
            FieldMap.Add(new TIntegerField(nameof(maxExtendTr), this));
            FieldMap.Add(new TIntegerField(nameof(mPhaseWeightDelay), this));
        }

        public void Accept(NetworkVisitorBase netVisitor)
        {
            netVisitor.Visit(this);
        }

        /// <summary>
        /// Copies the fields from src, then points the copy at its new owner, so PhaseCycle reads
        /// the cycle of the plan the copy belongs to.
        /// </summary>
        public virtual void AssignPhase(IBaseClass own, CorePhase src)
        {
            assign(src);
            mPhaseOwner = own;
        }

        // A new phase takes the network's phase defaults; where the network has none, Synchro's: 4 s minimum
        // green, 3.5 s yellow, 0.5 s all red, 20 s split, 3 s extension and gap, 5 s walk, 11 s don't walk.
        public override void clear()
        {
            base.clear();
            // Null when the network isn't a CoreNetwork or has no scenario; every default below
            // then takes its fallback.
            TNetworkScenario ns = (mPhaseNet as CoreNetwork)?.networkScenario;
            // A zero or negative network value counts as unset: a network yellowTime of 0 gives
            // 35, that is 3.5 s.
            short Pick(short value, short fallback) => value > 0 ? value : fallback;
            mPhaseMinGreen = Pick(ns?.mingreen ?? 0, 40);
            mPhaseYellowTime = Pick(ns?.yellowTime ?? 0, 35);
            mPhaseAllRedtime = Pick(ns?.allRedTime ?? 0, 5);
            fminSplit = Pick(ns?.minSplit ?? 0, 80);
            // Fixed at 20 s whatever the network holds.
            fmaxSplit = 200;
            mExtendedSplit = fmaxSplit;
            mPhaseOffset = 0;
            fSwappable = ns?.defSwappable ?? false;
            mVehicleExtension10 = Pick(ns?.DefaultMaxExt10 ?? 0, 30);
            mMinimumGap10 = Pick(ns?.DefaultMinExt10 ?? 0, 30);
            // These two and nNumPeds are taken without Pick, so they stay 0 when there is no
            // network scenario.
            mTimeBeforeReduce = ns?.DefaultTimeBefore ?? 0;
            mTimeToReduce = ns?.DefaultTimeToReduce ?? 0;
            mPhaseRecall = SIM_RecallTypeEnum.NO_RECALL;
            mWalkTime = Pick(ns?.DefaultWalk ?? 0, 50);
            mFlashDontWalkTime = Pick(ns?.DefaultDontWalk ?? 0, 110);
            nNumPeds = ns?.DefNumPeds ?? 0;
            mIsPedestrianPhase = ns?.defPedPhases ?? false;
            mPhaseInhibitMax = true;
            mPhaseDualEntry = false;
            maxReduceTr = 0;
            maxExtendTr = 0;
            mPhaseWeightDelay = 0;
        }

        public override string EndMarker()
        {
            return nameof(EndMark);
        }

        // The start of the phase measured from a plan offset, folded into the cycle.
        public int GetAdjustedOffsetTime(int currentOffset)
        {
            // Example: cycle 900, phase offset 850 and plan offset 100 give 950, folded to 50;
            // with no cycle (0) the raw sum is returned.
            int cycle = PhaseCycle();
            int t = mPhaseOffset + currentOffset;
            return cycle > 0 ? Modulate(t, cycle) : t;
        }

        public int GetExtendedSplitFinishTime()
        {
            // Not folded into the cycle: offset 850 plus extended split 200 gives 1050 even in a
            // 900 cycle.
            return mPhaseOffset + mExtendedSplit;
        }

        public int GetGreen()
        {
            // Example: maximum split 200 with yellow 35 and all red 5 leaves 160, a 16 s green.
            return fmaxSplit - PhaseYelPlusRedTime();
        }

        public IBaseClass GetPhaseNet()
        {
            return mPhaseNet;
        }

        public override eObjType objectType()
        {
            return eObjType.OT_PHASE;
        }

        public int PhaseYelPlusRedTime()
        {
            return mPhaseYellowTime + mPhaseAllRedtime;
        }

        // The minimum split serves the minimum green, or the walk and flashing don't walk of a pedestrian phase,
        // plus the clearance; the maximum split is kept at least as long.
        public void SetMins()
        {
            // Example: minimum green 40 plus clearance 40 gives 80; for a pedestrian phase, walk
            // 50 plus don't walk 110 plus 40 gives 200, so fminSplit becomes 200.
            int min = mPhaseMinGreen + PhaseYelPlusRedTime();
            if (mIsPedestrianPhase)
            {
                min = Math.Max(min, mWalkTime + mFlashDontWalkTime + PhaseYelPlusRedTime());
            }
            fminSplit = (short)min;
            // Raises the maximum split to the minimum so the phase never has a maximum below its
            // minimum; a larger maximum is left as it is.
            if (fmaxSplit < fminSplit)
            {
                fmaxSplit = fminSplit;
            }
        }

        private int PhaseCycle()
        {
            // Zero when the owner is anything other than a TTimePlanScenario, which makes
            // GetAdjustedOffsetTime skip folding.
            return mPhaseOwner is TTimePlanScenario tps ? tps.mTimePlanCycle : 0;
        }

        /// <summary>
        /// Callers must pass a positive cycle; a cycle of 0 throws DivideByZeroException.
        /// </summary>
        internal static int Modulate(int value, int cycle)
        {
            // The remainder keeps the sign of value, so -50 in a 900 cycle gives -50 and is
            // shifted to 850.
            int r = value % cycle;
            return r < 0 ? r + cycle : r;
        }
    }
}
