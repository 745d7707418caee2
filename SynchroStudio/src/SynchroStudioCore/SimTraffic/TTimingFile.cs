/*
 * Reads and writes timing plans of signal nodes as rows of a text table through the TSmartTextFile
 * base. On export, VAddFields marks which columns are used, and VAddRecord fills one row per plan
 * with cycle, offset, reference phase code, clearance, splits, shifted phases and optimizer
 * settings. On import, VProcessReadRecord parses the same fields back into a TimePlanInput and
 * applies it with SetTimePlan. Both directions handle a plan only on the node listed first in its
 * FNodeIDs, so a plan shared by several nodes is written and read once. Phase numbers above 9 are
 * coded as letters starting at 'A', so phase 10 is 'A'.
 */
using System;
using System.Linq;
using System.Windows;
using SynchroStudio.SimTraffic;
using SynchroStudio.SimTraffic.DataModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.SimTraffic
{
    public class TTimingFile : TSmartTextFile, IDisposable
    {
        /// <summary>
        /// Keeps the network for node lookups and tags the table as the timing kind.
        /// </summary>
        public TTimingFile(CoreNetwork a_net) : base(a_net)
        {
            net = a_net;
            this.tableType = TTableType.ttTiming;
        }

        public override string vGetDescription()
        {
            return "Timing Plans";
        }

        /// <summary>
        /// A row is in scope only for a non-null node that is a CoreSignal.
        /// </summary>
        public override bool VInScope(int i)
            {
                bool result = false;
                if (net.nodes[i] == null)
                {
                    return false;
                }
                if (net.nodes[i] is CoreSignal)
                {
                    result = true;
                }

                return result;
            }

        /// <summary>
        /// Marks columns in mFieldUseLevel as used, either for node i or, when i is 0, for every
        /// selected node from 1 to MAX_NODE_ID through recursion. The split column of each phase
        /// present in the plan is marked, so unused phase columns stay off.
        /// </summary>
        public override void VAddFields(int i)
        {
            if (i == 0)
            {
                i = 1;
                while (i <= GrapHelpUnitUnit.MAX_NODE_ID)
                {
                    if (this.mNodeIsSelected[i])
                    {
                        this.VAddFields(i);
                    }
                    i++;
                }
                return;
            }
            // Without grouping by plan or by node, the fields at index 5 and 3 are marked used.
            // With the empty groupBy from VGetSectionStyle, both are marked.
            if (!(this.groupBy.Contains(eGroupBy.Plan)))
            {
                this.mFieldUseLevel[5] = 1;
            }
            if (!(this.groupBy.Contains(eGroupBy.Node)))
            {
                this.mFieldUseLevel[3] = 1;
            }
            CoreTimePlan cIP = null;
            CoreNode d = null;
            d = net.nodes[i];
            if (d == null)
            {
                return;
            }
            if (!(d is CoreSignal))
            {
                return;
            }
            cIP = d.GetTimePlan();
            // Only the plan's first listed node handles it; the other nodes that share it return
            // here.
            if (cIP.FNodeIDs[0] != i)
            {
                return;
            }
            for (int p = 1; p <= 32; p++)
            {
                if (cIP.timePlanScenario.mTimePlanPhases[p] != null)
                {
                    this.mFieldUseLevel[(int)TextDataUnitUnit.FAPhase(p)] = 1;
                }
            }
        }

        /// <summary>
        /// Writes one table row for the plan of signal node i, then counts it in recsDone.
        /// Non-signal nodes and nodes that are not the plan's first listed node write nothing.
        /// </summary>
        public override void VAddRecord(int i, int r)
        {
            int cc = 0;
            string x = string.Empty;
            CoreTimePlan cIP = null;
            CoreNode d = null;
            int dd = 0;
            int p = 0;
            bool[] hasoffset = new bool[33];
            string shiftedPhases = string.Empty;
            d = net.nodes[i];
            if (d == null)
            {
                return;
            }
            if (d is CoreSignal)
            {
                cIP = d.GetTimePlan();
                if (cIP.FNodeIDs[0] != i)
                {
                    return;
                }
                this.SetFieldFA(SIM_FieldEnum.planID, this.filter.planID);
                this.SetFieldIntFA(SIM_FieldEnum.intNum, i);
                // Actuated plans get a cycle of 0 and no offset, reference phase or clearance
                // fields.
                if (cIP.TimePlanControlTypeIsActuated())
                {
                    this.SetFieldIntFA(SIM_FieldEnum.CycleLength, 0);
                }
                else
                {
                    this.SetFieldFA(SIM_FieldEnum.CycleLength, GrapHelpUnitUnit.formatDec10((int)cIP.timePlanScenario.mTimePlanCycle));
                    this.SetFieldFA(SIM_FieldEnum.Offset, GrapHelpUnitUnit.formatDec10(cIP.GetTimePlanOffset()));
                    x = string.Empty;
                    // Builds the reference code from the ring reference phases of slots 1 to 4,
                    // skipping empty slots and phases missing from the plan. For example,
                    // reference phases 2 and 6 give "26", and phase 12 gives 'C'.
                    for (int pd = 1; pd <= 4; pd++)
                    {
                        p = cIP.timePlanScenario.mRingsRefPhaseIds[pd];
                        if (p != 0 && cIP.timePlanScenario.mTimePlanPhases[p] != null)
                        {
                            if (p <= 9)
                            {
                                x = string.Concat(x, Convert.ToChar(48 + p).ToString());
                            }
                            else
                            {
                                x = string.Concat(x, Convert.ToChar(65 + (p - 10)).ToString());
                            }
                        }
                    }
                    // With no reference phase, the code is "0" and no sign or clearance is added.
                    if (x == string.Empty)
                    {
                        x = "0";
                    }
                    else
                    {
                        switch (cIP.timePlanScenario.RefPos)
                        {
                            // Green and FDW both add "-" and write Ref2Clear as the
                            // yellow-plus-red time of the offset reference phase. The import uses
                            // that clearance to tell Green from FDW again.
                            case eRefPos.Green:
                            case eRefPos.FDW:
                                {
                                    x = string.Concat(x, "-");
                                    p = cIP.GetOffsetRefPhase();
                                    if (p <= 0)
                                    {
                                        break;
                                    }
                                    cc = cIP.timePlanScenario.mTimePlanPhases[p].PhaseYelPlusRedTime();
                                    // For FDW, the flash-don't-walk time is added only when the
                                    // phase is a pedestrian phase whose recall is not Min.
                                    if (cIP.timePlanScenario.RefPos == eRefPos.FDW && cIP.timePlanScenario.mTimePlanPhases[p].mPhaseRecall != SIM_RecallTypeEnum.Min && cIP.timePlanScenario.mTimePlanPhases[p].mIsPedestrianPhase)
                                    {
                                        cc = cc + cIP.timePlanScenario.mTimePlanPhases[p].mFlashDontWalkTime;
                                    }
                                    this.SetFieldFA(SIM_FieldEnum.Ref2Clear, GrapHelpUnitUnit.formatDec10(cc));
                                    break;
                                }
                            // Yellow also adds "-" but writes no clearance; on import a clearance
                            // of 0 with "-" selects Yellow.
                            case eRefPos.Yellow:
                                {
                                    x = string.Concat(x, "-");
                                    break;
                                }
                            case eRefPos.RedPlusYellow:
                                {
                                    x = string.Concat(x, "+");
                                    break;
                                }
                        }
                    }
                    this.SetFieldFA(SIM_FieldEnum.RefPhase, x);
                }
                for (dd = 1; dd <= 32; dd++)
                {
                    hasoffset[dd] = false;
                }
                // Writes each present phase's maximum split and flags the phase as shifted when it
                // has a swapped-position partner and is not lagging.
                for (dd = 1; dd <= 32; dd++)
                {
                    if (cIP.timePlanScenario.mTimePlanPhases[dd] != null)
                    {
                        this.SetFieldFA(TextDataUnitUnit.FAPhase(dd), GrapHelpUnitUnit.formatDec10((int)cIP.timePlanScenario.mTimePlanPhases[dd].fmaxSplit));
                        if (cIP.SwappedPositionPhaseId(dd) > 0 && !cIP.GetLagging(dd))
                        {
                            hasoffset[dd] = true;
                        }
                    }
                }
                shiftedPhases = string.Empty;
                // Shifted phases 1 to 9 are listed as digits and then phases 10 to 32 as letters.
                // For example, flagged phases 3 and 11 give "3B".
                for (dd = 1; dd <= 9; dd++)
                {
                    if (hasoffset[dd])
                    {
                        shiftedPhases = string.Concat(shiftedPhases, GrapHelpUnitUnit.dStr(dd));
                    }
                }
                for (dd = 10; dd <= 32; dd++)
                {
                    if (hasoffset[dd])
                    {
                        shiftedPhases = string.Concat(shiftedPhases, Convert.ToChar(65 + (dd - 10)).ToString());
                    }
                }
                this.SetFieldFA(SIM_FieldEnum.ShiftedPhases, shiftedPhases);
                // The optimizer settings are written only when their columns were marked used.
                if (this.mFieldUseLevel[(int)SIM_FieldEnum.mPhaseChoice] > 0)
                {
                    this.SetFieldFA(SIM_FieldEnum.mPhaseChoice, SimOptModel.DmSimOptModel.PhaseChoice.ToString());
                }
                if (this.mFieldUseLevel[(int)SIM_FieldEnum.PhaseWeight] > 0)
                {
                    this.SetFieldFA(SIM_FieldEnum.PhaseWeight, SimOptModel.DmSimOptModel.Weight.ToString());
                }
                if (this.mFieldUseLevel[(int)SIM_FieldEnum.mInOpt] > 0)
                {
                    if (SimOptModel.DmSimOptModel.InOpt)
                    {
                        this.SetFieldFA(SIM_FieldEnum.mInOpt, "From Opt");
                    }
                    else
                    {
                        this.SetFieldFA(SIM_FieldEnum.mInOpt, "From Synchro");
                    }
                }
                // Choice 2 writes the global weight divided by 10, so 15 becomes "1.5". Choice 3
                // writes each present phase's weight delay divided by 10, joined with "; ". Other
                // choices write an empty string.
                if (this.mFieldUseLevel[(int)SIM_FieldEnum.phaseWeightDelayEditor] > 0)
                {
                    x = string.Empty;
                    switch (SimOptModel.DmSimOptModel.PhaseChoice)
                    {
                        case 2:
                            {
                                x = Convert.ToString((double)SimOptModel.DmSimOptModel.Weight / 10);
                                break;
                            }
                        case 3:
                            {
                                for (dd = 1; dd <= 32; dd++)
                                {
                                    CorePhase corePhase = cIP.timePlanScenario.mTimePlanPhases[dd];
                                    if (corePhase != null)
                                    {
                                        if (x != string.Empty)
                                        {
                                            x = string.Concat(x, "; ");
                                        }
                                        x = string.Concat(x, Convert.ToString((double)corePhase.mPhaseWeightDelay / 10));
                                    }
                                }
                                break;
                            }
                    }
                    this.SetFieldFA(SIM_FieldEnum.phaseWeightDelayEditor, x);
                }
                base.WriteLine();
                this.recsDone++;
            }
        }

        /// <summary>
        /// An empty set means the table is not grouped by plan or node.
        /// </summary>
        public override void VGetSectionStyle()
        {
            this.groupBy = new SetOf<eGroupBy>();
        }

        /// <summary>
        /// Parses one table row back into the plan of signal node i and applies it. Locked plans,
        /// non-signal nodes and nodes that are not the plan's first listed node are left unchanged.
        /// Each number is read by GetLong with the arguments 1, 0 and 3600.
        /// </summary>
        public override void VProcessReadRecord(int i, string pln)
        {
            int j = 0;
            CoreTimePlan cIP = null;
            CoreNode d = null;
            int dd = 0;
            TimePlanInput nTS;
            nTS = default(TimePlanInput);
            int k = 0;
            string x = string.Empty;
            SIM_ReferenceSign refSign = default(SIM_ReferenceSign);
            short fdw = 0;
            short ymax = 0;
            bool valueInt = false;
            d = net.nodes[i];
            if (d == null)
            {
                return;
            }
            if (!(d is CoreSignal))
            {
                return;
            }
            cIP = d.GetTimePlan();
            if (cIP.timePlanScenario.mTimePlanIsLocked)
            {
                return;
            }
            if (cIP.FNodeIDs[0] != i)
            {
                return;
            }
            nTS.cycle = GrapHelpUnitUnit.GetLong(this.GetFieldFA(SIM_FieldEnum.CycleLength), 1, 0, 3600, out valueInt);
            nTS.splits = new int[33];
            nTS.leads = new bool[33];
            nTS.refPhases = new int[5];
            for (k = 1; k <= 32; k++)
            {
                nTS.splits[k] = GrapHelpUnitUnit.GetLong(this.GetFieldFA(TextDataUnitUnit.FAPhase(k)), 1, 0, 3600, out valueInt);
                nTS.leads[k] = false;
            }
            // A phase is leading when its digit or letter code occurs anywhere in the
            // ShiftedPhases text; all others stay false.
            x = this.GetFieldFA(SIM_FieldEnum.ShiftedPhases);
            for (k = 1; k <= 9; k++)
            {
                nTS.leads[k] = x.IndexOf(GrapHelpUnitUnit.dStr(k)) + 1 > 0;
            }
            for (k = 10; k <= 32; k++)
            {
                nTS.leads[k] = x.IndexOf(Convert.ToChar(65 + (k - 10))) + 1 > 0;
            }
            nTS.offset = GrapHelpUnitUnit.GetLong(this.GetFieldFA(SIM_FieldEnum.Offset), 1, 0, 3600, out valueInt);
            x = this.GetFieldFA(SIM_FieldEnum.RefPhase);
            for (j = 1; j <= 4; j++)
            {
                nTS.refPhases[j] = 0;
            }
            j = 1;
            // Reads up to four reference phases from the code: digits give 0 to 9 and letters 'A'
            // to 'W' give 10 to 32, while other characters such as the sign are skipped. For
            // example, "26-" gives phases 2 and 6, and the "0" written for no reference gives a 0
            // in slot 1.
            for (dd = 1; dd <= x.Length && j <= 4; dd++)
            {
                if (dd > x.Length)
                {
                    break;
                }
                if (x[dd - 1].CompareTo('0') >= 0)
                {
                    if (x[dd - 1].CompareTo('9') <= 0)
                    {
                        nTS.refPhases[j] = x[dd - 1] - '0';
                        j++;
                        continue;
                    }
                }
                if (x[dd - 1].CompareTo('A') >= 0)
                {
                    if (x[dd - 1].CompareTo('W') <= 0)
                    {
                        nTS.refPhases[j] = x[dd - 1] - 'A' + 10;
                        j++;
                    }
                }
            }
            // '+' means the reference is before the sign, '-' means after it, and a code with
            // neither sign gives Lost.
            if (x.IndexOf('+') + 1 > 0)
            {
                refSign = SIM_ReferenceSign.ReferenceBeforeSign;
            }
            else if (x.IndexOf('-') + 1 > 0)
            {
                refSign = SIM_ReferenceSign.ReferenceAfterSign;
            }
            else
            {
                refSign = SIM_ReferenceSign.ReferenceToAbsolutePosition;
            }
            nTS.clearance = GrapHelpUnitUnit.GetLong(this.GetFieldFA(SIM_FieldEnum.Ref2Clear), 1, 0, 3600, out valueInt);
            if (refSign == SIM_ReferenceSign.ReferenceBeforeSign)
            {
                nTS.refTo = eRefPos.RedPlusYellow;
            }
            else if (refSign == SIM_ReferenceSign.ReferenceAfterSign)
            {
                // After a "-", a zero clearance selects Yellow. Otherwise the clearance is matched
                // against the reference phases' largest yellow plus all-red time for Green, then
                // against the fdw total for FDW, and any other value gives Lost.
                if (nTS.clearance == 0)
                {
                    nTS.refTo = eRefPos.Yellow;
                }
                else
                {
                    ymax = 0;
                    fdw = 0;
                    j = 1;
                    // ymax keeps the largest yellow plus all-red over the reference phases. For
                    // example, yellow 30 and all-red 20 give ymax 50, so a clearance of 50 selects
                    // Green.
                    for (j = 1; j <= 4; j++)
                    {
                        if (nTS.refPhases[j] != 0)
                        {
                            CorePhase corePhase = cIP.GetCPhaseObject(nTS.refPhases[j]);
                            if (corePhase != null)
                            {
                                if (ymax < corePhase.mPhaseYellowTime + corePhase.mPhaseAllRedtime)
                                {
                                    ymax = (short)(corePhase.mPhaseYellowTime + corePhase.mPhaseAllRedtime);
                                }
                                // fdw takes yellow plus all-red plus flash-don't-walk from a
                                // reference phase whose yellow plus all-red exceeds the current
                                // fdw.
                                if (fdw < corePhase.mPhaseYellowTime + corePhase.mPhaseAllRedtime)
                                {
                                    fdw = (short)(corePhase.mPhaseYellowTime + corePhase.mPhaseAllRedtime + corePhase.mFlashDontWalkTime);
                                }
                            }
                        }
                    }
                    if (nTS.clearance == ymax)
                    {
                        nTS.refTo = eRefPos.Green;
                    }
                    else if (nTS.clearance == fdw)
                    {
                        nTS.refTo = eRefPos.FDW;
                    }
                    else
                    {
                        nTS.refTo = eRefPos.Lost;
                    }
                }
            }
            else
            {
                nTS.refTo = eRefPos.Lost;
            }
            // Applies the parsed values in one call and counts the row as read.
            cIP.SetTimePlan(nTS);
            this.recsDone++;
        }

        /// <summary>
        /// Before a section, a non-empty current plan id is added as a comment in the data store.
        /// </summary>
        public override void VScanAddHeaders()
        {
            if (this.planIDCur != string.Empty)
            {
                SimDatalistUnitUnit.DataAcc.AddComment(this.planIDCur);
            }
        }

        /// <summary>
        /// A row with a non-empty planID field adds that id as a comment in the data store.
        /// </summary>
        public override void VScanAddRecord()
        {
            string x = this.GetFieldFA(SIM_FieldEnum.planID);
            if (x != string.Empty)
            {
                SimDatalistUnitUnit.DataAcc.AddComment(x);
            }
        }
    }
}
