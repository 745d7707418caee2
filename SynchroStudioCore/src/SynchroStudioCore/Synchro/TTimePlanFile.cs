/*
 * Writes and reads the plan-wide settings of signal timing plans, one row per setting and plan,
 * with the value in a single data column. SetRecordNames lays the names at the indexes of the REC_
 * constants, which both VAddRecord and VProcessReadRecord switch on, so the three must stay in
 * step. A plan shared by several signals appears only under its first node. On reading, settings
 * go straight into the plan's scenario, except the offset, which waits in TempDat.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro
{
    /// <summary>
    /// Time Plan File Class: the [Timeplans] section of a combined UTDF file, one record per plan setting
    /// (RECORDNAME) and signal, the value in the DATA column. "Offset" is figured from the phases: read into
    /// TempDat[i].offset and set once the phases of the [Phases] section are laid out.
    /// </summary>
    public class TTimePlanFile : TSmartTextFile, IDisposable
    {
        /// <summary>
        /// Record indexes: each matches the slot of its name in SetRecordNames and a case in both
        /// switches; index 0 means no record.
        /// </summary>
        private const int REC_CONTROL_TYPE = 1;
        private const int REC_CYCLE_LENGTH = 2;
        private const int REC_LOCK_TIMINGS = 3;
        private const int REC_REFERENCED_TO = 4;
        private const int REC_REFERENCE_PHASE = 5;
        private const int REC_OFFSET = 6;
        private const int REC_MASTER = 7;
        private const int REC_YIELD = 8;

        public TTimePlanFile(CoreNetwork a_net) : base(a_net)
        {
            tableType = TTableType.ttTimingPlan;
        }

        public override string sectionName()
        {
            return "[Timeplans]";
        }

        public override string vGetDescription()
        {
            return "Timing Plan Settings";
        }

        public override bool VInScope(int i)
        {
            // Unlike the phasing table, only the first signal of each plan is in scope, so a
            // shared plan gets one set of rows.
            return PlanOf(i) != null;
        }

        public void SetRecordNames(int curI, string curZone)
        {
            TTextFilter aFilter = default;
            TextDataUnitUnit.clearFilter(ref aFilter);
            aFilter.curI = curI;
            aFilter.curZone = curZone;
            aFilter.numRecNames = 8;
            aFilter.recNames = new string[100];
            aFilter.recNames[REC_CONTROL_TYPE] = "Control Type";
            aFilter.recNames[REC_CYCLE_LENGTH] = "Cycle Length";
            aFilter.recNames[REC_LOCK_TIMINGS] = "Lock Timings";
            aFilter.recNames[REC_REFERENCED_TO] = "Referenced To";
            aFilter.recNames[REC_REFERENCE_PHASE] = "Reference Phase";
            aFilter.recNames[REC_OFFSET] = "Offset";
            aFilter.recNames[REC_MASTER] = "Master";
            aFilter.recNames[REC_YIELD] = "Yield";
            SetFilter(aFilter);
        }

        // the time plan of signal i, once for a plan shared by several signals
        private CoreTimePlan PlanOf(int i)
        {
            if (!(net.nodes[i] is CoreSignal node))
            {
                return null;
            }
            var timePlan = node.GetTimePlan() as CoreTimePlan;
            if (timePlan == null || timePlan.FNodeIDs[0] != i)
            {
                return null;
            }
            return timePlan;
        }

        public override void VAddFields(int i)
        {
            if (!groupBy.Contains(eGroupBy.grpByInt))
            {
                mFieldUseLevel[(int)SIM_FieldEnum.faIntID] = 1;
            }
            if (!groupBy.Contains(eGroupBy.grpByRec))
            {
                mFieldUseLevel[(int)SIM_FieldEnum.faRecordName] = 1;
            }
            // One value column, faData0, whatever the record.
            mFieldUseLevel[(int)SIM_FieldEnum.faData0] = 1;
        }

        public override void VGetSectionStyle()
        {
            // With no grouping, every row carries its own ID and record name.
            groupBy = new SetOf<eGroupBy>();
        }

        public override void VAddRecord(int i, int r)
        {
            CoreTimePlan timePlan = PlanOf(i);
            if (timePlan == null)
            {
                return;
            }
            TTimePlanScenario sc = timePlan.timePlanScenario;
            SetFieldIntFA(SIM_FieldEnum.faIntID, i);
            SetFieldFA(SIM_FieldEnum.faRecordName, recNames[r]);
            // Cycle length and offset are tenths written with one decimal, so 900 is written as
            // 90.0; control type, referencing, yield and the flags are written as integers, flags
            // as 1 or 0.
            switch (r)
            {
                case REC_CONTROL_TYPE: SetFieldIntFA(SIM_FieldEnum.faData0, (int)sc.mTimePlanControlType); break;
                case REC_CYCLE_LENGTH: SetFieldInt10FA(SIM_FieldEnum.faData0, sc.mTimePlanCycle); break;
                case REC_LOCK_TIMINGS: SetFieldIntFA(SIM_FieldEnum.faData0, sc.mTimePlanIsLocked ? 1 : 0); break;
                case REC_REFERENCED_TO: SetFieldIntFA(SIM_FieldEnum.faData0, (int)sc.RefPos); break;
                case REC_REFERENCE_PHASE: SetFieldIntFA(SIM_FieldEnum.faData0, timePlan.GetOffsetRefPhase()); break;
                case REC_OFFSET: SetFieldInt10FA(SIM_FieldEnum.faData0, timePlan.GetTimePlanOffset()); break;
                case REC_MASTER: SetFieldIntFA(SIM_FieldEnum.faData0, timePlan.mFirstNodeIsMaster ? 1 : 0); break;
                case REC_YIELD: SetFieldIntFA(SIM_FieldEnum.faData0, (int)sc.YieldPoint); break;
                // An unknown record writes no line and is not counted.
                default: return;
            }
            WriteLine();
            recsDone++;
        }

        public override void VProcessReadRecord(int i, string pln)
        {
            int curRec = mSmartTextFileCurRecord;
            // Same lookup as the phasing reader: by index, else by name without case, with the
            // last match winning.
            if (curRec == 0)
            {
                string recName = GetFieldFA(SIM_FieldEnum.faRecordName);
                for (int j = 1; j <= mRecordNamesNumber; j++)
                {
                    if (string.Equals(recNames[j], recName, StringComparison.OrdinalIgnoreCase))
                    {
                        curRec = j;
                    }
                }
            }
            // The ID comes from the file, so it is range-checked before net.nodes is indexed.
            CoreTimePlan timePlan = i > 0 && i <= GrapHelpUnitUnit.MAX_NODE_ID ? PlanOf(i) : null;
            // Rows without a known record, a plan or a value change nothing.
            if (curRec == 0 || timePlan == null || GetFieldFA(SIM_FieldEnum.faData0) == string.Empty)
            {
                return;
            }
            TTimePlanScenario sc = timePlan.timePlanScenario;
            // A locked plan takes only the Lock Timings row, so rows that come before an unlocking
            // row in the file are dropped.
            if (sc.mTimePlanIsLocked && curRec != REC_LOCK_TIMINGS)
            {
                return;
            }
            // Cycle and offset are read with one decimal into tenths, so 90.0 gives 900; the
            // others are integers cast to the enum or flag.
            int value = curRec == REC_CYCLE_LENGTH || curRec == REC_OFFSET ? GetFieldDecFA(SIM_FieldEnum.faData0, 1) : GetFieldIntFA(SIM_FieldEnum.faData0);
            switch (curRec)
            {
                case REC_CONTROL_TYPE: sc.mTimePlanControlType = (ControlTypeEnum)value; break;
                case REC_CYCLE_LENGTH: sc.mTimePlanCycle = (short)value; break;
                case REC_LOCK_TIMINGS: sc.mTimePlanIsLocked = value != 0; break;
                case REC_REFERENCED_TO: sc.RefPos = (eRefPos)value; break;
                // The reference phase goes to the slot at index 1 of mRingsRefPhaseIds.
                case REC_REFERENCE_PHASE: sc.mRingsRefPhaseIds[1] = value; break;
                // The offset is not put on the plan here. TempDat is made if needed, and the
                // phasing reader keeps any TempDat it finds, so this value survives whichever
                // section is read first.
                case REC_OFFSET: (TempDat[i] ??= new TTempDat()).offset = value; break;
                case REC_MASTER: timePlan.mFirstNodeIsMaster = value != 0; break;
                case REC_YIELD: sc.YieldPoint = (eYieldPoint)value; break;
                default: return;
            }
            // Counted only when a value was set.
            recsDone++;
        }
    }
}
