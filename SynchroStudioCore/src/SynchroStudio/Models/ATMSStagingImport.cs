/*
 * Turns one node's ATMS staging data into a phase table for display and writes the same values
 * into that node's time plan. PhaseTable and ApplyToSynchro both walk EnabledPhases, which come
 * from the nonzero Enable_P flags. Both use the shared Split, Recall and IsCoordPhase rules, so a
 * shown row and a written phase agree. ApplyToSynchro runs Validate first and changes nothing if
 * it returns any message. Otherwise it writes each phase, then the cycle and offset when the plan
 * is coordinated, and finally calls CalcPhaseStarts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Models
{
    // The way back of ATMSStagingModel.PopulateFromSynchro, which the ATMS import view needs: an ATMS.now timing plan
    // (staging data, seconds) shown as one row per enabled phase, and written into the intersection's timing (tenths of
    // seconds). The enabled phases must be the plan's phases; a coordinated plan (cycle and split set) also gives the
    // cycle, the offset, the splits of its split table and the coordinated phases.
    public static class ATMSStagingImport
    {
        /// <summary>
        /// The order here must match the positional values passed to table.Rows.Add in PhaseTable,
        /// so adding or moving a field means changing both places.
        /// </summary>
        public static readonly string[] PhaseFields =
        {
            "PhaseNumber", "MinimumInitial", "MaxSplit", "YellowTime", "AllRedTime", "VehicleExtension", "MinimumGap",
            "TimeBeforeReduce", "TimeToReduce", "RecallMode", "WalkTime", "FlashDontWalk", "DualEntry", "ReferencePhase"
        };

        /// <summary>The enabled phases of the staging data, one row each, in the order of PhaseFields.</summary>
        public static DataTable PhaseTable(ATMSStagingModel aStaging)
        {
            var table = new DataTable("Phases");
            foreach (string field in PhaseFields)
            {
                // DualEntry and ReferencePhase are bool, RecallMode holds the recall enum's name
                // as a string, and every other column is a double in seconds, not tenths.
                Type type = field == "DualEntry" || field == "ReferencePhase" ? typeof(bool)
                    : field == "RecallMode" ? typeof(string) : typeof(double);
                table.Columns.Add(field, type);
            }
            foreach (int p in EnabledPhases(aStaging))
            {
                // Phase numbers are 1-based while the staging arrays are 0-based, so phase 3 reads
                // index 2.
                int i = p - 1;
                // The ReferencePhase column is filled by IsCoordPhase, so it can only be true for
                // a coordinated plan.
                table.Rows.Add(p, aStaging.Phase_Times_And_Options_Min_Grn[i], Split(aStaging, p),
                    aStaging.Phase_Times_And_Options_Yel_Clr[i], aStaging.Phase_Times_And_Options_Red_Clr[i],
                    aStaging.Phase_Times_And_Options_Gap_Ext[i], aStaging.Phase_Times_And_Options_Gap_Reduce_Min_Gap[i],
                    aStaging.Phase_Times_And_Options_Gap_Reduce_Time_B4[i], aStaging.Phase_Times_And_Options_Gap_Reduce_Time_To[i],
                    Recall(aStaging, i).ToString(), aStaging.Phase_Times_And_Options_Walk[i], aStaging.Phase_Times_And_Options_Ped_Clr[i],
                    aStaging.Phase_Times_And_Options_Dual_Entry[i] != 0, IsCoordPhase(aStaging, p));
            }
            return table;
        }

        /// <summary>
        /// The messages that stop the import into node aNodeId (empty when it can be done): the node must be a signal
        /// whose plan has exactly the enabled phases.
        /// </summary>
        public static List<string> Validate(ATMSStagingModel aStaging, CoreNetwork aNet, int aNodeId)
        {
            var errors = new List<string>();
            CoreNode node = aNet.NetNode(aNodeId);
            // A missing node gives a single message and stops, so the later checks never
            // dereference null.
            if (node == null)
            {
                errors.Add(ATMSIntegrationModel.ErrorNodeIDNotPresent);
                return errors;
            }
            // The code treats interaction type 1 as signalized. Any other type returns early,
            // before the node's time plan is read.
            if (node.GetIntType(node) != 1)
            {
                errors.Add(ATMSIntegrationModel.ErrorMsgNotSignalized);
                return errors;
            }
            var planPhases = PlanPhases(node.GetTimePlan());
            var enabled = EnabledPhases(aStaging);
            // The set differences are taken both ways. For example, enabled {1,2,4,6} against plan
            // {1,2,4,5} gives controllerOnly [6] and synchroOnly [5], which produces three
            // messages: the general mismatch, then one listing 6 and one listing 5.
            var controllerOnly = enabled.Except(planPhases).ToList();
            var synchroOnly = planPhases.Except(enabled).ToList();
            if (controllerOnly.Count > 0 || synchroOnly.Count > 0)
            {
                errors.Add(ATMSIntegrationModel.ErrorMsgPhasesDontMatch);
                if (controllerOnly.Count > 0)
                    errors.Add(ATMSIntegrationModel.ErrorControllerPhasesMismatch + string.Join(", ", controllerOnly));
                if (synchroOnly.Count > 0)
                    errors.Add(ATMSIntegrationModel.ErrorSynchroPhasesMismatch + string.Join(", ", synchroOnly));
            }
            return errors;
        }

        /// <summary>Writes the staging data into the node's timing; returns the validation's first message, else empty.</summary>
        public static string ApplyToSynchro(ATMSStagingModel aStaging, CoreNetwork aNet, int aNodeId)
        {
            List<string> errors = Validate(aStaging, aNet, aNodeId);
            if (errors.Count > 0)
            {
                // Only the first message is returned, so a phase mismatch reports the general
                // message without the phase lists.
                return errors[0];
            }
            CoreTimePlan plan = aNet.NetNode(aNodeId).GetTimePlan();
            foreach (int p in EnabledPhases(aStaging))
            {
                int i = p - 1;
                // Validate has already matched the enabled phases with the plan's non-null phase
                // slots, so phase p exists in the plan here.
                CorePhase phase = plan.GetCPhaseObject(p);
                phase.mPhaseMinGreen = Tenths(aStaging.Phase_Times_And_Options_Min_Grn[i]);
                phase.fmaxSplit = Tenths(Split(aStaging, p));
                phase.mPhaseYellowTime = Tenths(aStaging.Phase_Times_And_Options_Yel_Clr[i]);
                phase.mPhaseAllRedtime = Tenths(aStaging.Phase_Times_And_Options_Red_Clr[i]);
                phase.mVehicleExtension10 = Tenths(aStaging.Phase_Times_And_Options_Gap_Ext[i]);
                phase.mMinimumGap10 = Tenths(aStaging.Phase_Times_And_Options_Gap_Reduce_Min_Gap[i]);
                phase.mTimeBeforeReduce = Tenths(aStaging.Phase_Times_And_Options_Gap_Reduce_Time_B4[i]);
                phase.mTimeToReduce = Tenths(aStaging.Phase_Times_And_Options_Gap_Reduce_Time_To[i]);
                phase.mPhaseDualEntry = aStaging.Phase_Times_And_Options_Dual_Entry[i] != 0;
                phase.mPhaseRecall = Recall(aStaging, i);
                // Walk and flash-don't-walk are written only for pedestrian phases; other phases
                // keep their values even though the table shows the staging ones.
                if (phase.mIsPedestrianPhase)
                {
                    phase.mWalkTime = Tenths(aStaging.Phase_Times_And_Options_Walk[i]);
                    phase.mFlashDontWalkTime = Tenths(aStaging.Phase_Times_And_Options_Ped_Clr[i]);
                }
            }
            // A free plan keeps its existing cycle and offset.
            if (aStaging.IsCoordinated())
            {
                plan.timePlanScenario.mTimePlanCycle = Tenths(aStaging.Patterns_Cycle);
                plan.SetNodeData(Tenths(aStaging.Patterns_Offset), SIM_DataTypeEnum.itOffset);
            }
            // This runs after every phase and the cycle are set, so the phase starts are computed
            // from the new values.
            plan.CalcPhaseStarts();
            return string.Empty;
        }

        private static List<int> EnabledPhases(ATMSStagingModel aStaging)
        {
            var phases = new List<int>();
            // Index i maps to phase i + 1, so the list is in ascending phase order.
            for (int i = 0; i < aStaging.Phase_Times_And_Options_Enable_P.Length; i++)
            {
                if (aStaging.Phase_Times_And_Options_Enable_P[i] != 0)
                    phases.Add(i + 1);
            }
            return phases;
        }

        private static List<int> PlanPhases(CoreTimePlan aPlan)
        {
            var phases = new List<int>();
            // Slot 0 is skipped because the scan takes phase numbers from 1, and a non-null slot
            // counts as a phase of the plan.
            for (int p = 1; p < aPlan.timePlanScenario.mTimePlanPhases.Length; p++)
            {
                if (aPlan.timePlanScenario.mTimePlanPhases[p] != null)
                    phases.Add(p);
            }
            return phases;
        }

        // A coordinated plan takes the split of its split table, a free one the phase's max split.
        private static double Split(ATMSStagingModel aStaging, int aPhase)
        {
            // Patterns_Split picks the row of the split table, and the column is the 0-based
            // phase.
            return aStaging.IsCoordinated() ? aStaging.Splits_Expanded_Time[aStaging.Patterns_Split, aPhase - 1]
                : aStaging.Phase_Times_And_Options_Max_Split[aPhase - 1];
        }

        private static bool IsCoordPhase(ATMSStagingModel aStaging, int aPhase)
        {
            // A free plan never has coordinated phases.
            return aStaging.IsCoordinated() && aStaging.Splits_Expanded_Coord_Phase[aStaging.Patterns_Split, aPhase - 1] != 0;
        }

        private static SIM_RecallTypeEnum Recall(ATMSStagingModel aStaging, int i)
        {
            // The checks run in order of precedence: a phase with both max and min recall set gets
            // MAX_RECALL, and ped recall beats min recall.
            if (aStaging.Phase_Times_And_Options_Max_Recall[i] != 0)
                return SIM_RecallTypeEnum.MAX_RECALL;
            if (aStaging.Phase_Times_And_Options_Ped_Recall[i] != 0)
                return SIM_RecallTypeEnum.PED_RECALL;
            if (aStaging.Phase_Times_And_Options_Min_Recall[i] != 0)
                return SIM_RecallTypeEnum.MIN_RECALL;
            return SIM_RecallTypeEnum.NO_RECALL;
        }

        private static short Tenths(double aSeconds)
        {
            // Halves round away from zero: 2.25 s gives 22.5, which becomes 23 tenths rather than
            // the 22 that banker's rounding would give.
            return (short)Math.Round(aSeconds * 10, MidpointRounding.AwayFromZero);
        }
    }
}
