/*
 * Exports and imports signal timing plans as text table rows on top of TSmartTextFile. For export,
 * VAddFields first marks the columns in use (0 meaning every selected node), then VAddRecord fills
 * one row per signal plan from its scenario: cycle, offset, reference phases, clearance, splits,
 * leading phases and optional run columns. VProcessReadRecord reverses this, parsing the same
 * columns into a TimePlanInput that SetTimePlan applies. Writer and reader share one phase code:
 * digits for phases 1 to 9 and letters from A for 10 to 32. The scan methods only collect plan IDs
 * as comments in the shared DataAcc list.
 */
using System;
using AdditionalClasses;
using CommonEnumerations;
using GrapHelpUnit;
using SimDatalistUnit;
using SimOptDM;
using SynchroStudio.Helper;
using SynchroStudio.Models.V12.Core;
using TextDataUnit;

namespace SimDatacoreUnit
{
    public class TTimingFile : TSmartTextFile
    {
        public TTimingFile() : base()
        {

        }

        /// <summary>
        /// Stores the network whose nodes every override indexes by ID, and tags the table as a
        /// timing table.
        /// </summary>
        public TTimingFile(TCNetwork a_net) : base(a_net)
        {
            net = a_net;
            tableType = TextDataUnit.TTableType.ttTiming;
        }

        public override string vGetDescription()
        {
            return "Timing Plans";
        }

        /// <summary>
        /// A node is in scope only when its slot is filled and it is a TCSignal; an empty slot
        /// returns false before the type test.
        /// </summary>
        public override bool VInScope(int i)
        {
            bool Result = false;
            if (net.nodes[i] == null)
            {
                return false;
            }
            if (net.nodes[i] is TCSignal)
            {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Marks the columns VAddRecord will fill by setting mFieldUseLevel entries to 1. With i
        /// equal to 0 it recurses once for each selected node ID from 1 to MAX_NODE_ID, reusing i
        /// as the loop variable; any other i handles that node alone.
        /// </summary>
        public override void VAddFields(int i)
        {
            if (i == 0)
            {
                for (i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                {
                    if (this.mNodeIsSelected[i])
                    {
                        this.VAddFields(i);
                    }
                }
                return;
            }
            // Slots 5 and 3 are marked unless the grouping covers intersection or plan
            // respectively; with the empty set VGetSectionStyle assigns here, both are marked.
            if (!groupBy.Contains(eGroupBy.grpByInt))
            {
                this.mFieldUseLevel[5] = 1;
            }

            if (!groupBy.Contains(eGroupBy.grpByPlan))
            {
                this.mFieldUseLevel[3] = 1;
            }

            TCNode node = net.nodes[i];
            if (node == null)
            {
                return;
            }
            if (!(node is TCSignal))
            {
                return;
            }
            TCTimePlan timePlan;
            timePlan = node.GetTimePlan();
            // Only the node listed first in the plan's FNodeIDs adds columns, the same test
            // VAddRecord and VProcessReadRecord use, so a plan listed for several node IDs is
            // handled once.
            if (timePlan.FNodeIDs[0] != i)
            {
                return;
            }
            // One split column per existing phase; phase IDs run 1 to 32, so the phase arrays are
            // indexed from 1.
            for (int j = 1; j <= 32; j++)
            {
                if (timePlan.timePlanScenario.mTimePlanPhases[j] != null)
                {
                    this.mFieldUseLevel[(int)TextDataUnitUnit.FAPhase(j)] = 1;
                }
            }
        }

        /// <summary>
        /// Writes one row for node i when it is a signal whose plan lists i first; r is not used.
        /// Plan ID and intersection ID come first, then cycle, offset, reference and clearance,
        /// splits, leads and the optional columns; WriteLine commits the row and recsDone counts
        /// it.
        /// </summary>
        public override void VAddRecord(int i, int r)
        {
            int x = 0;
            string sx = string.Empty;
            TCTimePlan timePlan;
            TCNode node;

            int j = 0;
            int k = 0;
            bool[] Nodes = new bool[33];
            string s = string.Empty;
            node = net.nodes[i];
            if (node == null)
            {
                return;
            }
            if (node is TCSignal)
            {
                timePlan = node.GetTimePlan();
                if (timePlan.FNodeIDs[0] != i)
                {
                    return;
                }
                this.SetFieldFA(SIM_FieldEnum.faPlanID, this.filter.planID);
                this.SetFieldIntFA(SIM_FieldEnum.faIntID, i);
                
                // Actuated plans write a cycle of 0 and no offset, reference or clearance; on
                // import that 0 comes back through the same CL column.
                if (timePlan.TimePlanControlTypeIsActuated() == true)
                {
                    this.SetFieldIntFA(SIM_FieldEnum.faCL, 0);
                }
                else
                {
                    this.SetFieldFA(SIM_FieldEnum.faCL, GrapHelpUnitUnit.formatDec10(timePlan.timePlanScenario.mTimePlanCycle));
                    this.SetFieldFA(SIM_FieldEnum.faOff, GrapHelpUnitUnit.formatDec10(timePlan.GetTimePlanOffset()));
                    sx = string.Empty;
                    // Builds the reference string from up to four ring reference phases, skipping
                    // empty ring slots and phases that no longer exist. Convert.ToInt32("0") is 0,
                    // so phase 2 gives "2"; phase 10 gives "A" and 12 gives "C", so rings with
                    // phases 2 and 6 give "26".
                    for (j = 1; j <= 4; j++)
                    {
                        k = timePlan.timePlanScenario.mRingsRefPhaseIds[j];
                        if (k != 0 && timePlan.timePlanScenario.mTimePlanPhases[k] != null)
                        {
                            if (k <= 9)
                            {
                                sx += Convert.ToString(Convert.ToInt32("0") + k);
                            }
                            else
                            {
                                sx += Convert.ToString((char)('A' + k - 10));
                            }
                        }
                    }
                    // With no reference phase the field is "0"; the reader turns that into ring
                    // phase 0 and, with no sign, refGreen.
                    if (sx == string.Empty)
                    {
                        sx = "0";
                    }
                    else
                    {
                        // A trailing sign encodes the reference point: "-" for yellow, 170 and
                        // red, "+" for first green, nothing for other positions. Yellow and 170
                        // also write a clearance when an offset reference phase exists, which the
                        // reader uses to tell them apart from red.
                        switch (timePlan.timePlanScenario.RefPos)
                        {
                            case eRefPos.refYellow:
                            case eRefPos.ref170:
                                sx += "-";
                                k = timePlan.GetOffsetRefPhase();
                                if (k > 0)
                                {
                                    // Clearance is the offset reference phase's yellow plus red
                                    // time; the 170 style adds flashing don't walk only for a
                                    // pedestrian phase without minimum recall. Example: yellow
                                    // plus red 45 and don't walk 70 gives 45, or 115 under those
                                    // 170 conditions.
                                    x = timePlan.timePlanScenario.mTimePlanPhases[k].PhaseYelPlusRedTime();
                                    if (timePlan.timePlanScenario.RefPos == eRefPos.ref170 && timePlan.timePlanScenario.mTimePlanPhases[k].mPhaseRecall != SIM_RecallTypeEnum.MIN_RECALL && timePlan.timePlanScenario.mTimePlanPhases[k].mIsPedestrianPhase)
                                    {
                                        x += timePlan.timePlanScenario.mTimePlanPhases[k].mFlashDontWalkTime;
                                    }
                                    this.SetFieldFA(SIM_FieldEnum.faClr, GrapHelpUnitUnit.formatDec10(x));
                                }
                                break;
                            case eRefPos.refRed:
                                sx += "-";
                                break;
                            case eRefPos.refFirstGreen:
                                sx += "+";
                                break;
                        }
                    }
                    this.SetFieldFA(SIM_FieldEnum.faREF, sx);
                }

                // Nodes is used here as a per-phase flag array, indexes 1 to 32, marking leading
                // phases: those with a swapped-position partner that are not lagging.
                for (j = 1; j <= 32; j++)
                {
                    Nodes[j] = false;
                }
                for (j = 1; j <= 32; j++)
                {
                    if (timePlan.timePlanScenario.mTimePlanPhases[j] != null)
                    {
                        // The maxSplit of every existing phase is written, leading or not.
                        this.SetFieldFA(TextDataUnitUnit.FAPhase(j), GrapHelpUnitUnit.formatDec10(timePlan.timePlanScenario.mTimePlanPhases[j].fmaxSplit));
                        if (timePlan.SwappedPositionPhaseId(j) > 0 && !timePlan.GetLagging(j))
                        {
                            Nodes[j] = true;
                        }
                    }
                }

                // Leading phases are listed in phase order, dStr for 1 to 9 and letters from A for
                // 10 to 32, so phase 11 contributes "B".
                s = string.Empty;
                for (j = 1; j <= 9; j++)
                {
                    if (Nodes[j])
                    {
                        s += GrapHelpUnitUnit.dStr(j);
                    }
                }
                for (j = 10; j <= 32; j++)
                {
                    if (Nodes[j])
                    {
                        s += Convert.ToString((char)('A' + j - 10));
                    }
                }
                this.SetFieldFA(SIM_FieldEnum.faLd, s);

                // The run, note and weight columns are optional: each is written only when its use
                // level is positive.
                if (this.mFieldUseLevel[181] > 0)
                {
                    this.SetFieldFA(SIM_FieldEnum.faRunDate, SimOptDMUnit.dmSimOpt.ToString());
                }
                if (this.mFieldUseLevel[182] > 0)
                {
                    this.SetFieldFA(SIM_FieldEnum.faRunTime, SimOptDMUnit.dmSimOpt.ToString());
                }
                if (this.mFieldUseLevel[180] > 0)
                {
                    if (SimOptDMUnit.dmSimOpt.InOpt)
                    {
                        this.SetFieldFA(SIM_FieldEnum.faNote, "From Opt");
                    }
                    else
                    {
                        this.SetFieldFA(SIM_FieldEnum.faNote, "From Synchro");
                    }
                }
                if (this.mFieldUseLevel[183] > 0)
                {
                    sx = string.Empty;
                    // PhaseChoice 2 writes the global weight and 3 writes each existing phase's
                    // delay weight joined by "; ", both divided by 10, so a stored 15 becomes
                    // "1.5"; any other choice writes an empty field.
                    switch (SimOptDMUnit.dmSimOpt.PhaseChoice)
                    {
                        case 2:
                            sx = Convert.ToString((double)SimOptDMUnit.dmSimOpt.Weight / 10);
                            break;
                        case 3:
                            for (j = 1; j <= 32; j++)
                            {
                                TCPhase tp;
                                tp = timePlan.timePlanScenario.mTimePlanPhases[j];
                                if (tp != null)
                                {
                                    if (sx != string.Empty)
                                    {
                                        sx += "; ";
                                    }
                                    sx += Convert.ToString((double)tp.mPhaseWeightDelay / 10);
                                }
                            }
                            break;
                    }
                    this.SetFieldFA(SIM_FieldEnum.faWeight, sx);
                }

                this.WriteLine();
                this.recsDone++;
            }
        }

        /// <summary>
        /// Resets groupBy to an empty set on each call, dropping any grouping left from earlier
        /// use.
        /// </summary>
        public override void VGetSectionStyle()
        {
            this.groupBy = new SetOf<eGroupBy>();
        }

        /// <summary>
        /// Parses one row for node i into a TimePlanInput and applies it with SetTimePlan, skipping
        /// missing or non-signal nodes, locked plans and nodes not listed first in their plan; pln
        /// is not used. The arrays are sized 33 and 5 so phases and rings index from 1.
        /// </summary>
        public override void VProcessReadRecord(int i, string pln)
        {
            TCTimePlan timePlan;
            TCNode node;
            int j = 0;
            TimePlanInput t = new TimePlanInput();
            t.splits = new int[33];
            t.leads = new bool[33];
            t.refPhases = new int[5];
            int k = 0;
            string s = string.Empty;
            CommonEnumerations.SIM_ReferenceSign reference_for_effective_green;
            short yellowMaxFor;
            short flashFor;
            node = net.nodes[i];
            if (node == null)
            {
                return;
            }
            if (!(node is TCSignal))
            {
                return;
            }
            timePlan = node.GetTimePlan();
            if (timePlan.timePlanScenario.mTimePlanIsLocked)
            {// Do not import timings for locked timing plans.
                return;
            }
            if (timePlan.FNodeIDs[0] != i)
            {
                return;
            }
            // Cycle, splits, offset and clearance all go through GetLong with the same arguments.
            t.cycle = GrapHelpUnitUnit.GetLong(GetFieldFA(SIM_FieldEnum.faCL), 1, 0, 3600, false);
            for (k = 1; k <= 32; k++)
            {
                t.splits[k] = GrapHelpUnitUnit.GetLong(GetFieldFA(TextDataUnitUnit.FAPhase(k)), 1, 0, 3600, false);
                t.leads[k] = false;
            }
            // A phase leads when its code character appears anywhere in the lead field, so order
            // does not matter; phases absent from the field keep the false set above.
            s = GetFieldFA(SIM_FieldEnum.faLd);
            for (k = 1; k <= 9; k++)
            {
                t.leads[k] = (s.IndexOf(GrapHelpUnitUnit.dStr(k)) + 1) > 0;
            }
            for (k = 10; k <= 32; k++)
            {
                t.leads[k] = (s.IndexOf(Convert.ToChar('A' + (k - 10))) + 1) > 0;
            }
            t.offset = GrapHelpUnitUnit.GetLong(GetFieldFA(SIM_FieldEnum.faOff), 1, 0, 3600, false);
            s = GetFieldFA(SIM_FieldEnum.faREF);
            for (k = 1; k <= 4; k++)
            {
                t.refPhases[k] = 0;
            }
            // The reference field is scanned left to right: each digit 0 to 9 and each letter A to
            // W fills the next ring slot, so "26-" gives ring phases 2 and 6 and "AB+" gives 10
            // and 11; 'W' is 87, and 87 - 65 + 10 gives 32. Other characters, such as the sign,
            // are skipped.
            k = 1;
            j = 1;
            for (j = 1; j <= s.Length; j++)
            {
                if (j > s.Length)
                {
                    break;
                }
                if (s[j - 1].CompareTo('0') >= 0)
                {
                    if (s[j - 1].CompareTo('9') <= 0)
                    {
                        t.refPhases[k] = Convert.ToInt32(s[j - 1]) - 48;
                        k++;
                        continue;
                    }
                }
                if (s[j - 1].CompareTo('A') >= 0)
                {
                    if (s[j - 1].CompareTo('W') <= 0)
                    {
                        t.refPhases[k] = Convert.ToInt32(s[j - 1]) - 65 + 10;
                        k++;
                        continue;
                    }
                }
            }
            // The sign may sit anywhere in the string and '+' takes precedence if both appear; no
            // sign leads to refGreen below.
            if (s.IndexOf('+') + 1 > 0)
            {
                reference_for_effective_green = SIM_ReferenceSign.SIM_PLUS_REF_SIGN;
            }
            else if (s.IndexOf('-') + 1 > 0)
            {
                reference_for_effective_green = SIM_ReferenceSign.SIM_MINUS_REF_SIGN;
            }
            else
            {
                reference_for_effective_green = SIM_ReferenceSign.SIM_NO_REF_SIGN;
            }
            t.clearance = GrapHelpUnitUnit.GetLong(GetFieldFA(SIM_FieldEnum.faClr), 1, 0, 3600, false);
            if (reference_for_effective_green == SIM_ReferenceSign.SIM_PLUS_REF_SIGN)
            {
                t.refTo = eRefPos.refFirstGreen;
            }
            else if (reference_for_effective_green == SIM_ReferenceSign.SIM_MINUS_REF_SIGN)
            {
                // A minus sign with zero clearance means a red reference, matching the writer,
                // which writes no clearance for refRed.
                if (t.clearance == 0)
                {
                    t.refTo = eRefPos.refRed;
                }
                else
                {
                    // Otherwise the clearance is matched against the largest yellow plus all-red
                    // and the largest sum with flashing don't walk over the ring reference phases.
                    // Example: one phase with yellow 30, all-red 15 and don't walk 70 gives 45 and
                    // 115, so clearance 45 selects refYellow, 115 selects ref170, anything else
                    // refGreen; with don't walk 0 both sums match and refYellow wins.
                    yellowMaxFor = 0;
                    flashFor = 0;
                    for (k = 1; k <= 4; k++)
                    {
                        if (t.refPhases[k] != 0)
                        {
                            TCPhase p;
                            p = timePlan.GetCPhaseObject(t.refPhases[k]);
                            if (p != null)
                            {
                                if (yellowMaxFor < p.mPhaseYellowTime + p.mPhaseAllRedtime)
                                {
                                    yellowMaxFor = (short)(p.mPhaseYellowTime + p.mPhaseAllRedtime);
                                }
                                if (flashFor < p.mPhaseYellowTime + p.mPhaseAllRedtime + p.mFlashDontWalkTime)
                                {
                                    flashFor = (short)(p.mPhaseYellowTime + p.mPhaseAllRedtime + p.mFlashDontWalkTime);
                                }
                            }
                        }
                    }
                    if (t.clearance == yellowMaxFor)
                    {
                        t.refTo = eRefPos.refYellow;
                    }
                    else if (t.clearance == flashFor)
                    {
                        t.refTo = eRefPos.ref170;
                    }
                    else
                    {
                        t.refTo = eRefPos.refGreen;
                    }
                }
            }
            else
            {
                t.refTo = eRefPos.refGreen;
            }
            // recsDone counts only rows that reached SetTimePlan.
            timePlan.SetTimePlan(t);
            this.recsDone++;
        }

        /// <summary>
        /// Adds the current plan ID to the shared DataAcc comment list when it is not empty.
        /// </summary>
        public override void VScanAddHeaders()
        {
            if (planIDCur != string.Empty)
            {
                SimDatalistUnitUnit.DataAcc.AddComment(planIDCur);
            }
        }

        /// <summary>
        /// Collects each row's plan ID the same way, so a scan lists the plans a file holds.
        /// </summary>
        public override void VScanAddRecord()
        {
            string s;
            s = GetFieldFA(SIM_FieldEnum.faPlanID);
            if (s != string.Empty)
            {
                SimDatalistUnitUnit.DataAcc.AddComment(s);
            }
        }

    }
}
