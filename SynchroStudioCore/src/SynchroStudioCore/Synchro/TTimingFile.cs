/*
 * Moves signal timing plans between the network and the "Timing Plans" table, one record per
 * signal that is the first node of its time plan. VInScope and VAddFields pick the signals and the
 * columns. VAddRecord writes a record with cycle, offset, reference, clearance, lead flags and
 * splits, then calls WriteLine. VProcessReadRecord parses the same fields into a TimePlanInput and
 * applies it with SetTimePlan. In both the reference and lead fields, phases 1–9 appear as digits
 * and phases 10 and up as letters from 'A'.
 */
using System;
using System.Linq;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro
{
    public class TTimingFile : TSmartTextFile, IDisposable
    {
        /// <summary>
        /// May be null; the scan methods use ?. so that no comment is added when it is.
        /// </summary>
        private readonly IDataAccView _dataView;

        public TTimingFile(TCNetwork a_net, IDataAccView dataView) : base(a_net)
        {
            net = a_net;
            tableType = TTableType.ttTiming;
            _dataView = dataView;
        }

        public override string vGetDescription()
        {
            return "Timing Plans";
        }

        /// <summary>
        /// Empty node slots and nodes that are not TCSignal are out of scope.
        /// </summary>
        public override bool VInScope(int i)
        {
            bool a = false;

            if (net.nodes[i] == null)
                return false;
            if (net.nodes[i] is TCSignal)
                a = true;

            return a;
        }

        public override void VAddFields(int i)
        {
            // An index of 0 means every selected node. The method calls itself for each id
            // 1..MAX_NODE_ID whose mNodeIsSelected flag is set, reusing i as the loop variable.
            if (i == 0)
            {
                for (i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                {
                    if (mNodeIsSelected[i])
                        VAddFields(i);
                }
            }
            else
            {
                // The IntID and PlanID columns are switched on unless the section groups by them.
                // VGetSectionStyle leaves groupBy empty, so after it both columns are used.
                if (!groupBy.Contains(eGroupBy.grpByInt))
                    mFieldUseLevel[(int)SIM_FieldEnum.faIntID] = 1;
                if (!groupBy.Contains(eGroupBy.grpByPlan))
                    mFieldUseLevel[(int)SIM_FieldEnum.faPlanID] = 1;

                var node = net.nodes[i];

                if (node == null)
                    return;

                if (!(node is TCSignal))
                    return;

                var timePlan = node.GetTimePlan();
                // Several nodes can share a time plan. Only its first node ID is handled, so a
                // shared plan yields one set of columns and one record.
                if (timePlan.FNodeIDs[0] != i)
                    return;

                // A phase column is enabled only for phase slots 1..32 that hold a phase.
                for (int j = 1; j <= 32; j++)
                {
                    if (timePlan.timePlanScenario.mTimePlanPhases[j] != null)
                        mFieldUseLevel[(int)TextDataUnitUnit.FAPhase(j)] = 1;
                }
            }
        }

        public override void VAddRecord(int i, int r)
        {
            int tmpRef;
            string tmpRefStr = string.Empty, tmpLdStr = string.Empty;
            TCTimePlan timePlan;
            TCNode node;
            int j = 0;
            int refPhase = 0;
            // Holds lead flags for phases 1..32; slot 0 is unused.
            bool[] leadItems = new bool[32 + 1];
            string fld1 = string.Empty;


            node = net.nodes[i];
            if (node == null)
                return;

            if (!(node is TCSignal))
                return;

            timePlan = node.GetTimePlan();
            if (timePlan.FNodeIDs[0] != i)
                return;

            SetFieldFA(SIM_FieldEnum.faPlanID, filter.planID);
            SetFieldIntFA(SIM_FieldEnum.faIntID, i);

            // An actuated plan writes cycle 0 and leaves the offset, reference and clearance
            // fields unset.
            if (timePlan.TimePlanControlTypeIsActuated())
                SetFieldIntFA(SIM_FieldEnum.faCL, 0);
            else
            {
                SetFieldFA(SIM_FieldEnum.faCL, GrapHelpUnitUnit.formatDec10(timePlan.timePlanScenario.mTimePlanCycle));
                SetFieldFA(SIM_FieldEnum.faOff, GrapHelpUnitUnit.formatDec10(timePlan.GetTimePlanOffset()));

                // Each ring 1..4 with a nonzero, existing reference phase adds one character.
                // Phases up to 9 become the digit (48 is '0') and phases 10 and up become 'A'
                // onward; reference phases 2 and 12 give "2C".
                for (int k = 1; k <= 4; k++)
                {
                    refPhase = timePlan.timePlanScenario.mRingsRefPhaseIds[k];
                    if (refPhase != 0 && timePlan.timePlanScenario.mTimePlanPhases[refPhase] != null)
                    {
                        if (refPhase <= 9)
                            tmpRefStr += Convert.ToChar(48 + refPhase);
                        else
                            tmpRefStr += Convert.ToChar(65 + refPhase - 10);
                    }
                }

                // With no reference phase the field is "0". The reader stores that as phase 0 in
                // the first slot.
                if (tmpRefStr == string.Empty)
                    tmpRefStr = "0";
                else
                {
                    // The sign suffix is '-' for yellow, 170 and red references and '+' for first
                    // green. Any other RefPos adds no sign, which the reader maps back to
                    // refGreen.
                    switch (timePlan.timePlanScenario.RefPos)
                    {
                        case eRefPos.refYellow:
                        case eRefPos.ref170:

                            tmpRefStr += "-";
                            refPhase = timePlan.GetOffsetRefPhase();
                            // If the offset reference phase is not positive, no clearance field is
                            // written even though the '-' is already appended.
                            if (refPhase > 0)
                            {
                                // The clearance is the phase's yellow plus red time. The 170
                                // reference adds flash don't walk only for a pedestrian phase
                                // whose recall is not MIN_RECALL.
                                tmpRef = timePlan.timePlanScenario.mTimePlanPhases[refPhase].PhaseYelPlusRedTime();
                                if ((timePlan.timePlanScenario.RefPos == eRefPos.ref170) && (timePlan.timePlanScenario.mTimePlanPhases[refPhase].mPhaseRecall != SIM_RecallTypeEnum.MIN_RECALL) && timePlan.timePlanScenario.mTimePlanPhases[refPhase].mIsPedestrianPhase)
                                    tmpRef += timePlan.timePlanScenario.mTimePlanPhases[refPhase].mFlashDontWalkTime;
                                SetFieldFA(SIM_FieldEnum.faClr, GrapHelpUnitUnit.formatDec10(tmpRef));
                            }

                            break;

                        case eRefPos.refRed:
                            tmpRefStr += "-";
                            break;

                        case eRefPos.refFirstGreen:
                            tmpRefStr += "+";
                            break;
                    }
                }

                SetFieldFA(SIM_FieldEnum.faREF, tmpRefStr);
            }

            j = 1;
            while (j <= 32)
            {
                leadItems[j] = false;
                j++;
            }

            j = 1;
            while (j <= 32)
            {
                if (timePlan.timePlanScenario.mTimePlanPhases[j] != null)
                {
                    SetFieldFA(TextDataUnitUnit.FAPhase(j), GrapHelpUnitUnit.formatDec10(timePlan.timePlanScenario.mTimePlanPhases[j].fmaxSplit));
                    // A phase is marked leading when it has a swapped-position partner and is not
                    // lagging.
                    if (timePlan.SwappedPositionPhaseId(j) > 0 && !timePlan.GetLagging(j))
                        leadItems[j] = true;
                }
                j++;
            }

            // Builds the lead string, using dStr for phases 1–9 and letters for 10–32 (10 gives
            // 'A', 11 gives 'B'). VProcessReadRecord decodes it by searching for those same
            // characters.
            fld1 = string.Empty;
            j = 1;
            while (j <= 9)
            {
                if (leadItems[j])
                    fld1 += GrapHelpUnitUnit.dStr(j);

                j++;
            }

            j = 10;
            while (j <= 32)
            {
                if (leadItems[j])
                    fld1 += Convert.ToChar(65 + (j - 10));

                j++;
            }

            SetFieldFA(SIM_FieldEnum.faLd, fld1);

            // These optional fields are written only when their column is in use.
            if (mFieldUseLevel[(int)SIM_FieldEnum.faRunDate] > 0)
                SetFieldFA(SIM_FieldEnum.faRunDate, net.project.ProjectModel.DatabaseSynOpt.RunDate);
            if (mFieldUseLevel[(int)SIM_FieldEnum.faRunTime] > 0)
                SetFieldFA(SIM_FieldEnum.faRunTime, net.project.ProjectModel.DatabaseSynOpt.RunTime);

            if (mFieldUseLevel[(int)SIM_FieldEnum.faNote] > 0)
            {
                if (net.project.ProjectModel.DatabaseSynOpt.InOpt)
                    SetFieldFA(SIM_FieldEnum.faNote, "From Opt");
                else
                    SetFieldFA(SIM_FieldEnum.faNote, "From Synchro");
            }

            // PhaseChoice 2 writes the project weight divided by 10, so 25 becomes "2.5".
            // PhaseChoice 3 writes each existing phase's weight delay divided by 10, joined by ";
            // ". Any other choice writes an empty string.
            if (mFieldUseLevel[(int)SIM_FieldEnum.faWeight] > 0)
            {
                tmpRefStr = string.Empty;
                switch (net.project.ProjectModel.DatabaseSynOpt.PhaseChoice)
                {
                    case 2:
                        tmpRefStr = Convert.ToString(net.project.ProjectModel.DatabaseSynOpt.Weight / 10.0);
                        break;
                    case 3:
                        j = 1;
                        while (j <= 32)
                        {
                            var phase = timePlan.timePlanScenario.mTimePlanPhases[j];
                            if (phase != null)
                            {
                                if (tmpRefStr != string.Empty)
                                    tmpRefStr += "; ";
                                tmpRefStr += Convert.ToString(phase.mPhaseWeightDelay / 10.0);
                            }
                            j++;
                        }
                        break;
                }

                SetFieldFA(SIM_FieldEnum.faWeight, tmpRefStr);
            }

            // Emits the record; recsDone counts records written.
            WriteLine();
            recsDone++;
        }

        public override void VGetSectionStyle()
        {
            // This table uses no grouping, so VAddFields always enables the IntID and PlanID
            // columns.
            groupBy = new SetOf<eGroupBy>();
        }

        public override void VProcessReadRecord(int i, string pln)
        {
            TCTimePlan timePlan;
            TCNode node;
            int k = 0;
            TimePlanInput timePlanParams = new TimePlanInput();
            int refPosns = 0;
            string tmpStr = string.Empty;
            SIM_ReferenceSign refSign = SIM_ReferenceSign.SIM_NO_REF_SIGN;
            short maxClr, resClr;

            node = net.nodes[i];
            if (node == null)
                return;

            if (!(node is TCSignal))
                return;

            timePlan = node.GetTimePlan();
            // Locked plans and non-first nodes are skipped without counting a record.
            if (timePlan.timePlanScenario.mTimePlanIsLocked)
                return;

            if (timePlan.FNodeIDs[0] != i)
                return;

            bool v;
            // The validity flag v is discarded here and for every later numeric field, so each
            // parsed value is used as returned.
            timePlanParams.cycle = GrapHelpUnitUnit.GetLong(GetFieldFA(SIM_FieldEnum.faCL), 1, 0, 3600, out v);
            timePlanParams.splits = new int[32 + 1];
            timePlanParams.leads = new bool[32 + 1];
            timePlanParams.refPhases = new int[4 + 1];

            k = 1;
            while (k <= 32)
            {
                // All 32 split columns are read whether or not the phase exists. Every lead flag
                // is first cleared.
                timePlanParams.splits[k] = GrapHelpUnitUnit.GetLong(GetFieldFA(TextDataUnitUnit.FAPhase(k)), 1, 0, 3600, out v);
                timePlanParams.leads[k] = false;
                k++;
            }

            tmpStr = GetFieldFA(SIM_FieldEnum.faLd);
            k = 1;
            while (k <= 9)
            {
                // A phase leads when its dStr text appears anywhere in the lead field. IndexOf + 1
                // > 0 simply tests that it was found.
                timePlanParams.leads[k] = tmpStr.IndexOf(GrapHelpUnitUnit.dStr(k)) + 1 > 0;
                k++;
            }

            k = 10;
            while (k <= 32)
            {
                timePlanParams.leads[k] = tmpStr.IndexOf(Convert.ToChar(65 + k - 10)) + 1 > 0;
                k++;
            }

            timePlanParams.offset = GrapHelpUnitUnit.GetLong(GetFieldFA(SIM_FieldEnum.faOff), 1, 0, 3600, out v);

            tmpStr = GetFieldFA(SIM_FieldEnum.faREF);

            k = 1;
            while (k <= 4)
            {
                timePlanParams.refPhases[k] = 0;
                k++;
            }

            // Walks the reference text left to right and fills up to four ring slots. Digits map
            // to 0..9 and 'A'..'W' to 10..32; other characters such as '+' or '-' are skipped.
            // "2C-" gives slots 2 and 12 with a minus sign.
            k = 1;
            refPosns = 1;

            while (k <= tmpStr.Length && refPosns <= 4)
            {
                if (k > tmpStr.Length)
                    break;
                else if (tmpStr[k - 1].CompareTo('0') >= 0 && tmpStr[k - 1].CompareTo('9') <= 0)
                {
                    timePlanParams.refPhases[refPosns] = tmpStr[k - 1] - '0';
                    refPosns++;
                }
                else if (tmpStr[k - 1].CompareTo('A') >= 0 && tmpStr[k - 1].CompareTo('W') <= 0)
                {
                    timePlanParams.refPhases[refPosns] = tmpStr[k - 1] - 'A' + 10;
                    refPosns++;
                }

                k++;
            }

            // If both signs are present, '+' wins.
            if (tmpStr.IndexOf('+') + 1 > 0)
                refSign = SIM_ReferenceSign.SIM_PLUS_REF_SIGN;
            else if (tmpStr.IndexOf('-') + 1 > 0)
                refSign = SIM_ReferenceSign.SIM_MINUS_REF_SIGN;
            else
                refSign = SIM_ReferenceSign.SIM_NO_REF_SIGN;

            timePlanParams.clearance = GrapHelpUnitUnit.GetLong(GetFieldFA(SIM_FieldEnum.faClr), 1, 0, 3600, out v);

            // A '+' maps to first green. A '-' with clearance 0 maps to red, and with any other
            // clearance it is matched against the reference phases. No sign maps to refGreen.
            if (refSign == SIM_ReferenceSign.SIM_PLUS_REF_SIGN)
                timePlanParams.refTo = eRefPos.refFirstGreen;
            else if (refSign == SIM_ReferenceSign.SIM_MINUS_REF_SIGN)
            {
                if (timePlanParams.clearance == 0)
                    timePlanParams.refTo = eRefPos.refRed;
                else
                {
                    // maxClr is the largest yellow plus all-red over the reference phases, and
                    // resClr also adds flash don't walk. With yellow 4, all-red 1 and flash don't
                    // walk 10, clearance 5 gives refYellow, 15 gives ref170 and 7 gives refGreen.
                    // When flash don't walk is 0 both match and yellow is chosen, because it is
                    // tested first.
                    maxClr = 0;
                    resClr = 0;
                    k = 1;

                    while (k <= 4)
                    {
                        if (timePlanParams.refPhases[k] != 0)
                        {
                            // Slots whose phase object is not a TCPhase add nothing to either
                            // maximum.
                            var phase = timePlan.GetCPhaseObject(timePlanParams.refPhases[k]);
                            if (phase is TCPhase refPhase)
                            {
                                if (maxClr < refPhase.mPhaseYellowTime + refPhase.mPhaseAllRedtime)
                                    maxClr = (short)(refPhase.mPhaseYellowTime + refPhase.mPhaseAllRedtime);
                                if (resClr < refPhase.mPhaseYellowTime + refPhase.mPhaseAllRedtime + refPhase.mFlashDontWalkTime)
                                    resClr = (short)(refPhase.mPhaseYellowTime + refPhase.mPhaseAllRedtime + refPhase.mFlashDontWalkTime);

                            }
                        }

                        k++;
                    }

                    if (timePlanParams.clearance == maxClr)
                        timePlanParams.refTo = eRefPos.refYellow;
                    else if (timePlanParams.clearance == resClr)
                        timePlanParams.refTo = eRefPos.ref170;
                    else
                        timePlanParams.refTo = eRefPos.refGreen;
                }
            }
            else
                timePlanParams.refTo = eRefPos.refGreen;

            // All parsed values are applied together; the record counts only once this is reached.
            timePlan.SetTimePlan(timePlanParams);
            recsDone++;
        }

        public override void VScanAddHeaders()
        {
            // The current plan ID, when set, becomes a comment in the data view.
            if (planIDCur != string.Empty)
                _dataView?.AddComment(planIDCur);
        }

        public override void VScanAddRecord()
        {
            // Each scanned record's non-empty PlanID is added as a comment.
            var tmpStr = GetFieldFA(SIM_FieldEnum.faPlanID);
            if (tmpStr != string.Empty)
                _dataView?.AddComment(tmpStr);
        }
    }
}
