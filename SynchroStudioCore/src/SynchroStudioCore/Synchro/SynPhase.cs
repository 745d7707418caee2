using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Synchro
{
    // What the actuated model found for a phase at one percentile: how its green ended, when it started,
    // the time the queue took to clear and the gap and unused times (tenths of a second).
    public struct TActInfo
    {
        public eTermCode tcTermCode;
        public int mActGreen10;
        public int mActInfoPhaseOffset;
        public int mQueueClear10;
        public int nGapTime10;
        public int nUnusedTime10;
    }

    // A phase of a Synchro timing plan: the phase data plus its actuated green times by percentile.
    public class SynPhase : CorePhase
    {
        // Index: SIM_ActuatedPercentile (10th..90th = 1..5).
        public TActInfo[] actinfo = new TActInfo[7];
        public bool mActInfoValid;

        public SynPhase(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public SynPhase(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }

        // The green the phase shows at a percentile: the actuated green when the model has run, else the
        // maximum green (split less yellow and all red).
        public int GetActGreen(SIM_ActuatedPercentile pct)
        {
            int p = (int)pct;
            // Before the actuated model has run, or for an index outside the seven-entry table,
            // the maximum green is used instead. A negative maximum green reads as 0.
            if (mActInfoValid && p >= 0 && p < actinfo.Length)
            {
                return actinfo[p].mActGreen10;
            }
            return Math.Max(0, GetGreen());
        }

        // The split used at a percentile: the actuated green plus the clearance, 0 when the phase is skipped.
        public int GetActSplit(SIM_ActuatedPercentile pct)
        {
            int green = GetActGreen(pct);
            // A green of 0 or less gives a split of 0, not the clearance time alone.
            return green > 0 ? green + PhaseYelPlusRedTime() : 0;
        }

        // Stores the actuated result of one percentile.
        public void SetActInfo(SIM_ActuatedPercentile pct, int green10, int start10, eTermCode term)
        {
            actinfo[(int)pct].mActGreen10 = green10;
            actinfo[(int)pct].mActInfoPhaseOffset = start10;
            actinfo[(int)pct].tcTermCode = term;
            // One call marks the whole table valid, not only this percentile. From then on
            // GetActGreen reads actinfo for every percentile until ClearActInfo.
            mActInfoValid = true;
        }

        public void ClearActInfo()
        {
            Array.Clear(actinfo, 0, actinfo.Length);
            mActInfoValid = false;
        }

        // The timing plan whose scenario owns the phase.
        public SynTimePlan PhasePlan()
        {
            // Returns null when the owner is not a time-plan scenario, when the network is not a
            // CoreNetwork, or when no signal's plan belongs to that scenario. The search is a
            // linear scan of nodes 1..mMaxNodeId.
            if (!(mPhaseOwner is TTimePlanScenario tps) || !(mPhaseNet is CoreNetwork net))
            {
                return null;
            }
            for (int i = 1; i <= net.mMaxNodeId; i++)
            {
                if (net.nodes[i] is CoreSignal sig && sig.mSignalTimePlan is SynTimePlan tp && tp.timePlanScenario == tps)
                {
                    return tp;
                }
            }
            return null;
        }

        // Sets one item of the phase data; the times are in tenths of a second. The maximum split is kept
        // at least the minimum split, which serves the minimum green and the clearance.
        public void SetPhaseData(int dat, ePhItem itm, bool bRecordUndo = false)
        {
            SynTimePlan tp = PhasePlan();
            // The plan is saved before any field changes, so the undo holds the old values. When
            // no plan is found, nothing is saved.
            if (bRecordUndo)
            {
                tp?.saveForUndo();
            }
            // Values are cast to short, so the times must fit in 16 bits.
            switch (itm)
            {
                case ePhItem.itMinGreen:
                    mPhaseMinGreen = (short)dat;
                    SetMins();
                    break;
                case ePhItem.itmaxGreen:
                    // The maximum green is stored as a split. For example, a green of 250 with
                    // yellow 35 and all red 15 gives an fmaxSplit of 300.
                    fmaxSplit = (short)(dat + PhaseYelPlusRedTime());
                    SetMins();
                    break;
                case ePhItem.itMinSplit:
                    fminSplit = (short)dat;
                    // Raising the minimum split above the maximum lifts the maximum with it.
                    // Lowering the minimum leaves the maximum unchanged.
                    if (fmaxSplit < fminSplit)
                    {
                        fmaxSplit = fminSplit;
                    }
                    break;
                case ePhItem.itmaxSplit:
                    fmaxSplit = (short)Math.Max(dat, fminSplit);
                    break;
                case ePhItem.ityellowTime:
                    mPhaseYellowTime = (short)dat;
                    SetMins();
                    break;
                case ePhItem.itAllRedTime:
                    mPhaseAllRedtime = (short)dat;
                    SetMins();
                    break;
                case ePhItem.itLagging:
                    // Lagging is held by the plan, not the phase, so the change has no effect when
                    // no plan is found.
                    tp?.SetLagging(mPhaseId, dat != 0);
                    break;
                case ePhItem.itSwappable:
                    fSwappable = dat != 0;
                    break;
                case ePhItem.itPhaseWeightDelay:
                    mPhaseWeightDelay = dat;
                    break;
                case ePhItem.itMaxExt10:
                    mVehicleExtension10 = (short)dat;
                    break;
                case ePhItem.itMinExt10:
                    mMinimumGap10 = (short)dat;
                    break;
                case ePhItem.itTimeBeforeReduce:
                    mTimeBeforeReduce = (short)dat;
                    break;
                case ePhItem.itTimeToReduce:
                    mTimeToReduce = (short)dat;
                    break;
                case ePhItem.itRecall:
                    mPhaseRecall = (SIM_RecallTypeEnum)dat;
                    break;
                case ePhItem.itPedPhase:
                    mIsPedestrianPhase = dat != 0;
                    SetMins();
                    break;
                case ePhItem.itWalkTime:
                    mWalkTime = (short)dat;
                    SetMins();
                    break;
                case ePhItem.itDontWalkTime:
                    mFlashDontWalkTime = (short)dat;
                    SetMins();
                    break;
                case ePhItem.itNumPeds:
                    nNumPeds = (short)dat;
                    break;
                case ePhItem.itDualEntry:
                    mPhaseDualEntry = dat != 0;
                    break;
                case ePhItem.itInhibitMax:
                    mPhaseInhibitMax = dat != 0;
                    break;
            }
            // Every item, whether its value changed or not, marks the plan's timing as changed.
            tp?.AddToTimePlanChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
        }
    }
}
