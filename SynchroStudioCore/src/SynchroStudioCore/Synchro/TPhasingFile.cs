/*
 * Writes and reads the [Phases] section for signals. SetRecordNames fixes the record names, and
 * each name's index picks the phase item in RecordItems and the unit in RecordIsTime. VAddFields
 * turns on the ID column, the record name column and one data column per phase present, and
 * VAddRecord then writes one row per record and plan. VProcessReadRecord finds the record by index
 * or by name, adds any phase the file gives that the plan lacks, sets each phase value and keeps
 * the maximum green when clearances change. A plan shared by several signals is handled once,
 * under its first node, and locked plans are left unchanged on reading.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro
{
    /// <summary>
    ///   Phasing File Class: the phase settings of the signals, one record per setting (RECORDNAME)
    ///   and intersection, one column per phase (D1..D32). Times are written in seconds with one decimal.
    ///   Reading marks the intersections whose cycle must be set again (TempDat[i].bCalcCycle).
    /// </summary>
    public class TPhasingFile : TSmartTextFile, IDisposable
    {
        // the phase item of each record; times in tenths of a second, the others as they are
        private static readonly ePhItem[] RecordItems =
        {
            ePhItem.itMinGreen, ePhItem.itMinGreen, ePhItem.itmaxGreen, ePhItem.itMaxExt10, ePhItem.itTimeBeforeReduce,
            ePhItem.itTimeToReduce, ePhItem.itMinExt10, ePhItem.ityellowTime, ePhItem.itAllRedTime, ePhItem.itRecall,
            ePhItem.itWalkTime, ePhItem.itDontWalkTime, ePhItem.itNumPeds, ePhItem.itMinSplit, ePhItem.itDualEntry,
            ePhItem.itInhibitMax, ePhItem.itPedPhase
        };

        /// <summary>
        /// Indexed like RecordItems: true where the item is held in tenths of a second, so it is
        /// written with SetFieldInt10FA and read with GetFieldDecFA; recall, pedestrian calls and
        /// the flags are plain integers.
        /// </summary>
        private static readonly bool[] RecordIsTime =
        {
            false, true, true, true, true, true, true, true, true, false, true, true, false, true, false, false, false
        };

        public TPhasingFile(CoreNetwork a_net) : base(a_net)
        {
            tableType = TTableType.ttPhasing;
        }

        public override string sectionName()
        {
            return "[Phases]";
        }

        public override string vGetDescription()
        {
            return "Phasing Data";
        }

        public override bool VInScope(int i)
        {
            // Only signals have phases; other nodes get no rows.
            return net.nodes[i] is CoreSignal;
        }

        public void SetRecordNames(int curI, string curZone)
        {
            TTextFilter aFilter = default;
            TextDataUnitUnit.clearFilter(ref aFilter);
            aFilter.curI = curI;
            aFilter.curZone = curZone;
            // Names sit at indexes 1 to 16 to line up with RecordItems and RecordIsTime, whose
            // index 0 is not used as a record; moving a name here changes which phase item its row
            // carries.
            aFilter.numRecNames = 16;
            aFilter.recNames = new string[100];
            aFilter.recNames[1] = "MinGreen";
            aFilter.recNames[2] = "MaxGreen";
            aFilter.recNames[3] = "VehExt";
            aFilter.recNames[4] = "TimeBeforeReduce";
            aFilter.recNames[5] = "TimeToReduce";
            aFilter.recNames[6] = "MinGap";
            aFilter.recNames[7] = "Yellow";
            aFilter.recNames[8] = "AllRed";
            aFilter.recNames[9] = "Recall";
            aFilter.recNames[10] = "Walk";
            aFilter.recNames[11] = "DontWalk";
            aFilter.recNames[12] = "PedCalls";
            aFilter.recNames[13] = "MinSplit";
            aFilter.recNames[14] = "DualEntry";
            aFilter.recNames[15] = "InhibitMax";
            aFilter.recNames[16] = "PedPhase";
            SetFilter(aFilter);
        }

        // the time plan written or read for intersection i: a signal's own plan, once for a shared plan
        private SynTimePlan PlanOf(int i)
        {
            if (!(net.nodes[i] is CoreSignal node))
            {
                return null;
            }
            var timePlan = node.GetTimePlan() as SynTimePlan;
            // A shared plan is listed under its first node only; rows for its other signals get
            // null here and are dropped.
            if (timePlan == null || timePlan.FNodeIDs[0] != i)
            {
                return null;
            }
            return timePlan;
        }

        public override void VAddFields(int i)
        {
            // An i of 0 means every selected intersection: the loop reuses i to call this method
            // once per selected node.
            if (i == 0)
            {
                for (i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                {
                    if (mNodeIsSelected[i])
                    {
                        VAddFields(i);
                    }
                }
                return;
            }

            // With the empty grouping set by VGetSectionStyle, both the ID and record name columns
            // are turned on.
            if (!groupBy.Contains(eGroupBy.grpByInt))
            {
                mFieldUseLevel[(int)SIM_FieldEnum.faIntID] = 1;
            }
            if (!groupBy.Contains(eGroupBy.grpByRec))
            {
                mFieldUseLevel[(int)SIM_FieldEnum.faRecordName] = 1;
            }

            SynTimePlan timePlan = PlanOf(i);
            if (timePlan == null)
            {
                return;
            }
            // Columns D1 to D32 accumulate over the intersections added, so the table gets the
            // union of the phase numbers used.
            for (int j = 1; j <= 32; j++)
            {
                if (timePlan.timePlanScenario.mTimePlanPhases[j] != null)
                {
                    mFieldUseLevel[(int)TextDataUnitUnit.FAData(j)] = 1;
                }
            }
        }

        private static int PhaseItem(CorePhase phase, ePhItem item)
        {
            switch (item)
            {
                case ePhItem.itMinGreen: return phase.mPhaseMinGreen;
                // Maximum green is not stored: it is the maximum split less PhaseYelPlusRedTime,
                // so 300 minus 50 gives 250 tenths, written as 25.0.
                case ePhItem.itmaxGreen: return phase.fmaxSplit - phase.PhaseYelPlusRedTime();
                case ePhItem.itMaxExt10: return phase.mVehicleExtension10;
                case ePhItem.itTimeBeforeReduce: return phase.mTimeBeforeReduce;
                case ePhItem.itTimeToReduce: return phase.mTimeToReduce;
                case ePhItem.itMinExt10: return phase.mMinimumGap10;
                case ePhItem.ityellowTime: return phase.mPhaseYellowTime;
                case ePhItem.itAllRedTime: return phase.mPhaseAllRedtime;
                case ePhItem.itRecall: return (int)phase.mPhaseRecall;
                case ePhItem.itWalkTime: return phase.mWalkTime;
                case ePhItem.itDontWalkTime: return phase.mFlashDontWalkTime;
                case ePhItem.itNumPeds: return phase.nNumPeds;
                case ePhItem.itMinSplit: return phase.fminSplit;
                case ePhItem.itDualEntry: return phase.mPhaseDualEntry ? 1 : 0;
                case ePhItem.itInhibitMax: return phase.mPhaseInhibitMax ? 1 : 0;
                case ePhItem.itPedPhase: return phase.mIsPedestrianPhase ? 1 : 0;
                // Items outside the record list give 0.
                default: return 0;
            }
        }

        public override void VAddRecord(int i, int r)
        {
            SynTimePlan timePlan = PlanOf(i);
            // Index 0 and anything past 16 write nothing, as does a node without its own plan.
            if (timePlan == null || r < 1 || r >= RecordItems.Length)
            {
                return;
            }

            SetFieldIntFA(SIM_FieldEnum.faIntID, i);
            SetFieldFA(SIM_FieldEnum.faRecordName, recNames[r]);
            for (int j = 1; j <= 32; j++)
            {
                CorePhase phase = timePlan.timePlanScenario.mTimePlanPhases[j];
                if (phase != null)
                {
                    // Columns of phases the plan lacks are not set on this row.
                    int value = PhaseItem(phase, RecordItems[r]);
                    if (RecordIsTime[r])
                    {
                        SetFieldInt10FA(TextDataUnitUnit.FAData(j), value);
                    }
                    else
                    {
                        SetFieldIntFA(TextDataUnitUnit.FAData(j), value);
                    }
                }
            }

            WriteLine();
            // Only written rows are counted.
            recsDone++;
        }

        public override void VGetSectionStyle()
        {
            // No grouping: every row carries its own intersection ID and record name.
            groupBy = new SetOf<eGroupBy>();
        }

        public override void VProcessReadRecord(int i, string pln)
        {
            int curRec = mSmartTextFileCurRecord;
            // A current record of 0 means the row is found by its name, matched without case; with
            // duplicate names the last match wins.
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
            if (curRec < 1 || curRec >= RecordItems.Length)
            {
                return;
            }

            SynTimePlan timePlan = PlanOf(i);
            // Locked plans keep their phase settings, and rows for the other signals of a shared
            // plan fall out here.
            if (timePlan == null || timePlan.timePlanScenario.mTimePlanIsLocked)
            {
                return;
            }

            // The first row read for an intersection seeds its TempDat with the plan's present
            // offset; a TempDat already made, such as by an Offset row of the [Timeplans] section,
            // is kept.
            if (TempDat[i] == null)
            {
                TempDat[i] = new TTempDat();
                TempDat[i].offset = timePlan.GetTimePlanOffset();
            }

            for (int j = 1; j <= 32; j++)
            {
                SIM_FieldEnum fa = TextDataUnitUnit.FAData(j);
                if (timePlan.timePlanScenario.mTimePlanPhases[j] == null && GetFieldFA(fa) != string.Empty)
                {
                    // a signal made from a file's node has no phases yet
                    SynSignal.AddNemaPhase(timePlan, net, j);
                    // Rings and barriers are rebuilt after each added phase, before its value is
                    // set.
                    timePlan.UpdRingBarrs();
                }
                if (!(timePlan.timePlanScenario.mTimePlanPhases[j] is SynPhase phase))
                {
                    continue;
                }
                // A blank field leaves that phase unchanged.
                if (GetFieldFA(fa) == string.Empty)
                {
                    continue;
                }
                // Time rows are read with one decimal into tenths, so 3.5 becomes 35.
                int value = RecordIsTime[curRec] ? GetFieldDecFA(fa, 1) : GetFieldIntFA(fa);
                // The green is taken before the change. With a split of 300 and a clearance of 50
                // it is 250, and after Yellow goes from 40 to 45 it is set back to 250 rather than
                // dropping to 245.
                int maxGreen = phase.fmaxSplit - phase.PhaseYelPlusRedTime();
                phase.SetPhaseData(value, RecordItems[curRec]);
                if (RecordItems[curRec] == ePhItem.ityellowTime || RecordItems[curRec] == ePhItem.itAllRedTime)
                {
                    // the file gives maximum greens (read before the clearance times): the split takes the clearance
                    phase.SetPhaseData(maxGreen, ePhItem.itmaxGreen);
                }
            }

            // Set for every row that reaches here, even when all its fields were blank.
            TempDat[i].bCalcCycle = true;
            recsDone++;
        }
    }
}
