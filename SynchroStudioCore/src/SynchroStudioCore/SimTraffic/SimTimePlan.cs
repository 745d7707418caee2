/*
 * Time plan for a Sim signal that reads timings in, lays phases out in time, and saves and
 * restores its state. SetTimePlan applies a cycle and splits from a TimePlanInput and picks the
 * control type. It then runs SetStarts to place each phase ring by ring and barrier by barrier,
 * and SetOffset shifts every phase so the reference point lands on the requested offset. Along the
 * way it sets mNextTimePlanIsChanged whenever something differs, and NextTimePlanChanged reports
 * that only once mNextTimePlanIsSet is true. BackStore copies cycle, control type, sequence and
 * per-phase timings into fields that RestoreBack writes back; phases are numbered 1 to 32.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using System;
using System.Linq;

namespace SynchroStudioCore.SimTraffic
{
    public class SimTimePlan : CoreTimePlan, IDisposable
    {
        #region Variables

        /// <summary>
        /// Saved by BackStore. The per-phase arrays below are indexed by phase number 1 to 32, so
        /// slot 0 is never used.
        /// </summary>
        internal ControlTypeEnum ControlTypeBackStore;

        internal int cycleBackStore;

        /// <summary>
        /// Set by SetTimePlan when the control type, any split, a lead-lag setting or the resulting
        /// offset differs from before.
        /// </summary>
        internal bool mNextTimePlanIsChanged;

        /// <summary>
        /// Set true at the end of SetTimePlan and false by SetNoNextTimePlan.
        /// </summary>
        public bool mNextTimePlanIsSet;

        internal int[] mSavedExtendedSplit = new int[33];

        /// <summary>
        /// BackStore replaces this with a clone of the scenario's bar-ring-position array, so its
        /// initial 5x5x5 size only matters before the first save.
        /// </summary>
        internal int[,,] phaseSeqBackStore = new int[5, 5, 5];

        internal int[] phPosnBackStore = new int[33];

        internal int[] SplitBackStore = new int[33];

        internal int[] startBackStore = new int[33];

        #endregion Variables

        #region Constructor

        public SimTimePlan(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }

        public SimTimePlan(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        #endregion Constructor

        /// <summary>
        /// Returns null for an empty slot; throws if the phase in slot p is not a SimPhase.
        /// </summary>
        private SimPhase GetPhaseS(int p)
        {
            return (SimPhase)timePlanScenario.mTimePlanPhases[p];
        }

        #region timeplan setters

        /// <summary>
        /// Moves every present phase's offset by OffsetChange and passes the sum through
        /// ModulateToBottom with the current cycle length.
        /// </summary>
        private void ChangeOffset(int OffsetChange)
        {
            int p;

            p = 1;

            while (p <= 32)
            {
                CorePhase phs = timePlanScenario.mTimePlanPhases[p];
                if (phs != null)
                {
                    phs.mPhaseOffset = (short)GrapHelpUnitUnit.ModulateToBottom(phs.mPhaseOffset + OffsetChange, timePlanScenario.mTimePlanCycle);
                }
                p++;
            }
        }

        /// <summary>
        /// Finds a reference point among up to four reference phases in tpi.refPhases[1..4], where
        /// 0 means unused. Phases that are missing, or whose fmaxSplit equals the cycle, are
        /// skipped. refGreen takes the latest normalised start, refFirstGreen the earliest, and any
        /// other refTo the earliest extended-split finish less tpi.clearance; with no usable phase
        /// the point is 0. Example: cycle 100, one refFirstGreen phase at offset 30 and tpi.offset
        /// 10 gives ChangeOffset(-20), so that phase becomes ModulateToBottom(10, 100).
        /// </summary>
        private void SetOffset(TimePlanInput tpi)
        {
            int i = 0;
            int r = 0;
            int p;

            // -1 marks that no reference point has been taken yet.
            i = -1;
            r = 1;

            while (r <= 4)
            {
                if (tpi.refPhases[r] != 0)
                {
                    if (timePlanScenario.mTimePlanPhases[tpi.refPhases[r]] != null && timePlanScenario.mTimePlanPhases[tpi.refPhases[r]].fmaxSplit != timePlanScenario.mTimePlanCycle)
                    {
                        switch (tpi.refTo)
                        {
                            case eRefPos.refGreen:
                                p = GrapHelpUnitUnit.ModulateToBottom(timePlanScenario.mTimePlanPhases[tpi.refPhases[r]].mPhaseOffset, timePlanScenario.mTimePlanCycle);
                                if (p > i)
                                {
                                    i = p;
                                }

                                break;

                            case eRefPos.refFirstGreen:
                                p = GrapHelpUnitUnit.ModulateToBottom(timePlanScenario.mTimePlanPhases[tpi.refPhases[r]].mPhaseOffset, timePlanScenario.mTimePlanCycle);
                                if (p < i || i == -1)
                                {
                                    i = p;
                                }

                                break;
                            default:
                                p = GrapHelpUnitUnit.ModulateToBottom(timePlanScenario.mTimePlanPhases[tpi.refPhases[r]].GetExtendedSplitFinishTime() - tpi.clearance, timePlanScenario.mTimePlanCycle);
                                if (p < i || i == -1)
                                {
                                    i = p;
                                }

                                break;
                        }
                    }
                }

                r++;
            }

            if (i == -1)
            {
                i = 0;
            }

            ChangeOffset(tpi.offset - i);
        }
        
        /// <summary>
        /// Lays phases out from time 0. In each of barriers 1 to 4, all rings 1 to 4 start where
        /// the longest ring of the previous barrier ended. Phases in positions 1 to 4, up to the
        /// first 0, get the running time as offset and fmaxSplit as extended split. err is the
        /// source label given to any error logged.
        /// </summary>
        private void SetStarts(String err)
        {
            int p = 0;
            int Base = 0;
            int[] Offsets = new int[5];
            int r = 0;
            int bar = 0;
            int cyc = 0;
            int pos = 0;
            string txt = string.Empty;
            
            cyc = 0;
            bar = 1;
            while (bar <= 4)
            {
                //start a new ring at the same point 
                Base = cyc;

                r = 1;
                while (r <= 4)
                {
                    Offsets[r] = Base;
                    pos = 1;
                    while (pos <= 4)
                    {
                        p = timePlanScenario.mTimePlaneBarRingPosPhases[bar, r, pos];
                        if (p == 0)
                        {
                            break; //exit while 
                        }

                        if (GetCPhaseObject(p) != null)
                        {
                            GetCPhaseObject(p).mPhaseOffset = (short)Offsets[r];
                            GetCPhaseObject(p).mExtendedSplit = GetCPhaseObject(p).fmaxSplit;
                            Offsets[r] += GetCPhaseObject(p).fmaxSplit;
                        }

                        pos++;
                    }

                    // cyc becomes the end of the longest ring seen so far.
                    cyc = Math.Max(cyc, Offsets[r]);

                    r++;
                }

                // Checks if we have mistaken split time per barrier. This will fix those issue
                r = 1;
                // Each ring that ends before cyc gives the shortfall to its last present phase's
                // extended split. Example: ring 1 splits 20 and 30 end at 50, ring 2 splits 25 and
                // 20 end at 45, so ring 2's second phase gets extended split 25 and the next
                // barrier starts at 50. A ring with no phase in that barrier is not padded.
                while (r <= 4)
                {
                    if (Offsets[r] < cyc)
                    {
                        pos = 4;
                        while (pos >= 1)
                        {
                            p = timePlanScenario.mTimePlaneBarRingPosPhases[bar, r, pos];
                            if (p != 0 && timePlanScenario.mTimePlanPhases[p] != null)
                            {
                                timePlanScenario.mTimePlanPhases[p].mExtendedSplit += cyc - Offsets[r];
                                break;
                            }

                            pos--;
                        }
                    }

                    r++;
                }
                bar++;
            }

            // A laid-out total that differs from the cycle replaces it. The mismatch is logged,
            // under err and the first node id, only for control type 0 or actuated-coordinated. A
            // total of 0 leaves the cycle alone, and a cycle that is still 0 then becomes 100.
            if (cyc != timePlanScenario.mTimePlanCycle && cyc > 0)
            {
                timePlanScenario.mTimePlanCycle = (short)cyc;
                if (timePlanScenario.mTimePlanControlType == 0 || timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
                {
                    txt = "Int #" + GrapHelpUnitUnit.dStr((FNodeIDs[0])) + ": Phases don't add up to Cycle Length, cycle adjusted.";
                    ((CoreNetwork)mTimePlanNet).project.ProjectModel.ErrorLog.AddError(err, txt);
                }
            }

            if (timePlanScenario.mTimePlanCycle == 0)
            {
                timePlanScenario.mTimePlanCycle = 100;
            }

            AddToTimePlanChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
        }
 
        #endregion timeplan setters

        /// <summary>
        /// Starts at 6 and adds the CheckSumEx values for the time plan and its scenario. For each
        /// present phase it then adds the slot number and the SimPhase checksum, so identical phase
        /// data in another slot gives a different sum. Every present phase must be a SimPhase.
        /// </summary>
        public int CheckSum()
        {
            int Result = 0;
            int iCounter = 0;

            Result = 6;
            Result += GrapHelpUnitUnit.CheckSumEx(this, "FNodeCount", "mTimePlanSerializeEndMark", 2); //Base part in the code

            Result += GrapHelpUnitUnit.CheckSumEx(timePlanScenario, "mTimePlanControlType", "endMark", 2);
            //Scenario part in the code
            iCounter = 1;
            while (iCounter <= 32)
            {
                if (timePlanScenario.mTimePlanPhases[iCounter] != null)
                {
                    Result += iCounter; //To get good check sum result
                    Result += GetPhaseS(iCounter).CheckSum();
                }
                iCounter++;
            }
            return Result;
        }

        public bool NextTimePlanChanged()
        {
            return mNextTimePlanIsSet && mNextTimePlanIsChanged;
        }
        
        /// <summary>
        /// Must run before RestoreBack. The sequence array is cloned, so later scenario edits do
        /// not reach the copy. Per-phase slots are filled only for present phases; slots of absent
        /// phases keep what they held.
        /// </summary>
        public void BackStore()
        {
            int i = 0;

            cycleBackStore = timePlanScenario.mTimePlanCycle;
            ControlTypeBackStore = timePlanScenario.mTimePlanControlType;
            phaseSeqBackStore = (int[,,])timePlanScenario.mTimePlaneBarRingPosPhases.Clone();

            i = 1;
            while (i <= 32)
            {
                if (timePlanScenario.mTimePlanPhases[i] != null)
                {
                    startBackStore[i] = timePlanScenario.mTimePlanPhases[i].mPhaseOffset;
                    SplitBackStore[i] = timePlanScenario.mTimePlanPhases[i].fmaxSplit;
                    mSavedExtendedSplit[i] = timePlanScenario.mTimePlanPhases[i].mExtendedSplit;
                    phPosnBackStore[i] = timePlanScenario.mTimePlanPhasePosn[i];
                }
                i++;
            }
        }

        public override void clear()
        {
            base.clear();
        }
        
        /// <summary>
        /// Writes saved values back over present phases only, casting offset and split to short.
        /// The stored sequence array itself is handed back, so edits to the scenario sequence after
        /// a restore also change phaseSeqBackStore until the next BackStore replaces it with a new
        /// clone.
        /// </summary>
        public void RestoreBack()
        {
            int i = 0;

            timePlanScenario.mTimePlanCycle = (short)cycleBackStore;
            timePlanScenario.mTimePlanControlType = ControlTypeBackStore;
            timePlanScenario.mTimePlaneBarRingPosPhases = phaseSeqBackStore;

            i = 1;
            while (i <= 32)
            {
                if (timePlanScenario.mTimePlanPhases[i] != null)
                {
                    timePlanScenario.mTimePlanPhases[i].mPhaseOffset = (short)startBackStore[i];
                    timePlanScenario.mTimePlanPhases[i].fmaxSplit = (short)SplitBackStore[i];
                    timePlanScenario.mTimePlanPhases[i].mExtendedSplit = mSavedExtendedSplit[i];
                    timePlanScenario.mTimePlanPhasePosn[i] = phPosnBackStore[i];
                }
                i++;
            }
        }

        public void SetNoNextTimePlan()
        {
            mNextTimePlanIsSet = false;
        }

        /// <summary>
        /// Order matters. The offset and control type are read before anything changes so they can
        /// be compared afterwards. SetStarts must run before SetOffset, because SetOffset reads the
        /// offsets and extended splits that SetStarts writes.
        /// </summary>
        public override void SetTimePlan(TimePlanInput tpi)
        {
            int offset = 0;
            ControlTypeEnum newCtype = ControlTypeEnum.PRETIMED_CONTROLLER_TYPE;
            ControlTypeEnum FoundControlType = ControlTypeEnum.PRETIMED_CONTROLLER_TYPE;
            int i = 0;

            mNextTimePlanIsChanged = false;

            offset = GetTimePlanOffset();
            FoundControlType = ScanControlType();

            timePlanScenario.mTimePlanCycle = (short) tpi.cycle;

            // With a positive cycle, any scanned type other than pretimed becomes
            // actuated-coordinated and pretimed stays pretimed; a cycle of 0 or less keeps the
            // scanned type.
            if (tpi.cycle > 0)
            {
                if (FoundControlType != ControlTypeEnum.PRETIMED_CONTROLLER_TYPE)
                {
                    newCtype = ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE;
                }
                else
                {
                    newCtype = ControlTypeEnum.PRETIMED_CONTROLLER_TYPE;
                }
            }
            else
            {
                newCtype = FoundControlType;
            }

            if (newCtype != timePlanScenario.mTimePlanControlType)
            {
                mNextTimePlanIsChanged = true;
            }

            timePlanScenario.mTimePlanControlType = newCtype;

            // A split given for an absent phase is only logged. For a present phase, a zero or
            // negative split is logged and the old split is kept, although the differing value has
            // already marked a change.
            for (i = 1; i <= 32; i++)
            {
                if (GetCPhaseObject(i) == null)
                {
                    if (tpi.splits[i] > 0)
                    {
                        ((CoreNetwork) mTimePlanNet).project.ProjectModel.ErrorLog.AddLogForPhase("SIM_ERROR_LOG 501", 0, "Non-zero split in data file for unused phase ", FNodeIDs[0], i, string.Empty);
                    }
                }
                else
                {
                    if (GetCPhaseObject(i).fmaxSplit != tpi.splits[i])
                    {
                        mNextTimePlanIsChanged = true;
                    }

                    if (tpi.splits[i] > 0)
                    {
                        GetCPhaseObject(i).fmaxSplit = (short)tpi.splits[i];
                    }
                    else
                    {
                        ((CoreNetwork)mTimePlanNet).project.ProjectModel.ErrorLog.AddLogForPhase("SIM_ERROR_LOG 502", 0, "Zero split in data file for active phase ", FNodeIDs[0], i, string.Empty);
                    }

                    // A phase asked to lead that currently lags is switched to leading only when
                    // SwappedPositionPhaseId returns a positive id.
                    if (tpi.leads[i] && GetLagging(i) && SwappedPositionPhaseId(i) > 0)
                    {
                        mNextTimePlanIsChanged = true;
                        SetLagging(i, false);
                    }
                }
            }

            SetStarts("Read Timings");

            // Offsets are aligned only for a positive input cycle; otherwise the layout from 0
            // made by SetStarts stands.
            if (tpi.cycle > 0)
            {
                SetOffset(tpi);
                if (offset != GetTimePlanOffset())
                {
                    mNextTimePlanIsChanged = true;
                }
            }

            mNextTimePlanIsSet = true;
        }
    }
}
