/*
 * Tests for the last step of the ATMS import, where a staging plan goes into one signal of a
 * three-node ArterialNetwork. Plan builds the staging data for the listed phases. The tests then
 * check the phase table and the values written into the signal, converted from seconds to tenths.
 * They also check the validation errors that stop an import and leave the signal unchanged, and
 * that the staging JSON keeps its decimal times whole.
 */
using Newtonsoft.Json.Linq;
using SynchroStudio.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioTests.Optimization;
using Xunit;

namespace SynchroStudioTests.Atms
{
    // The ATMS import view's last step (TviewModelATMSImport over ATMSStagingImport): a controller's timing plan
    // (staging data, seconds) written into a signal's timing (tenths), after the phases were checked.
    public class AtmsImportTests
    {
        /// <summary>
        /// Builds a 90 s cycle with offset 12 in which each listed phase is enabled with the same
        /// clearance and extension times. Per-phase arrays are indexed by phase minus one, and
        /// splits go into row 1 of Splits_Expanded_Time.
        /// </summary>
        private static ATMSStagingModel Plan(params int[] phases)
        {
            var staging = new ATMSStagingModel { Patterns_Number = 1, Patterns_Split = 1, Patterns_Cycle = 90, Patterns_Offset = 12 };
            foreach (int p in phases)
            {
                staging.Phase_Times_And_Options_Enable_P[p - 1] = 1;
                staging.Phase_Times_And_Options_Min_Grn[p - 1] = 7;
                staging.Phase_Times_And_Options_Yel_Clr[p - 1] = 4.0;
                staging.Phase_Times_And_Options_Red_Clr[p - 1] = 1.5;
                staging.Phase_Times_And_Options_Gap_Ext[p - 1] = 3.5;
                // Phases 2 and 6 (p % 4 == 2) get 55 s and phases 4 and 8 get 35 s, so Plan(2, 4,
                // 6, 8) gives 55 + 35 = 90 s per ring, matching Patterns_Cycle.
                staging.Splits_Expanded_Time[1, p - 1] = p % 4 == 2 ? 55 : 35;
            }
            // Column 1 is phase 2, so phase 2 is the coordinated phase of the split row.
            staging.Splits_Expanded_Coord_Phase[1, 1] = 1;
            // Index 3 is phase 4, which gets max recall; the first test checks this through
            // GetRecall(4).
            staging.Phase_Times_And_Options_Max_Recall[3] = 1;
            return staging;
        }

        [Fact]
        public void ImportWritesTheControllersTimingIntoTheSignal()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            ATMSStagingModel staging = Plan(2, 4, 6, 8);

            // One row for each enabled phase, so four phases give four rows.
            Assert.Equal(4, ATMSStagingImport.PhaseTable(staging).Rows.Count);
            // An empty string from ApplyToSynchro means the import raised no error.
            Assert.Equal(string.Empty, ATMSStagingImport.ApplyToSynchro(staging, a.Net, 2));

            var plan = a.Plan(2);
            // Staging seconds become tenths in the signal: 90 s gives 900, 55 s gives 550, 7 s
            // gives 70, 4.0 s gives 40, 1.5 s gives 15 and 3.5 s gives 35.
            Assert.Equal(900, plan.timePlanScenario.mTimePlanCycle);
            Assert.Equal(550, plan.GetPhaseObject(2).fmaxSplit);
            Assert.Equal(350, plan.GetPhaseObject(4).fmaxSplit);
            Assert.Equal(70, plan.GetPhaseObject(6).mPhaseMinGreen);
            Assert.Equal(40, plan.GetPhaseObject(8).mPhaseYellowTime);
            Assert.Equal(15, plan.GetPhaseObject(8).mPhaseAllRedtime);
            Assert.Equal(35, plan.GetPhaseObject(2).mVehicleExtension10);
            Assert.Equal(SIM_RecallTypeEnum.MAX_RECALL, plan.GetRecall(4));
        }

        // The staging data's JSON keeps times of more than two decimals and very small ones whole.
        [Fact]
        public void StagingJSONKeepsAllTheDecimalsOfItsTimes()
        {
            ATMSStagingModel staging = Plan(2, 4, 6, 8);
            // Index 1 is phase 2. The value 0.125 has three decimals and 0.001 is very small, so
            // rounding to two decimals would show in either one.
            staging.Phase_Times_And_Options_Gap_Reduce_Min_Gap[1] = 0.125;
            staging.Phase_Times_And_Options_Gap_Ext[1] = 0.001;

            JObject json = JObject.Parse(staging.ToJSON());
            Assert.Equal(0.125, (double)json["Phase_Times_And_Options_Gap_Reduce_Min_Gap"][1]);
            Assert.Equal(0.001, (double)json["Phase_Times_And_Options_Gap_Ext"][1]);
            // Phase 4 keeps the 3.5 s that Plan set, so editing phase 2 left the other entries as
            // they were.
            Assert.Equal(3.5, (double)json["Phase_Times_And_Options_Gap_Ext"][3]);
        }

        [Fact]
        public void PhasesThatDoNotMatchStopTheImport()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            // The split is read before the failed import so the test can show later that the
            // import wrote nothing.
            short split = a.Plan(2).GetPhaseObject(2).fmaxSplit;

            // The controller has phase 1 but no phase 8, and the test expects the signal at node 2
            // to have phase 8 but no phase 1. So each side reports one phase the other lacks,
            // after the general mismatch message that comes first.
            var errors = ATMSStagingImport.Validate(Plan(1, 2, 4, 6), a.Net, 2);

            Assert.Equal(ATMSIntegrationModel.ErrorMsgPhasesDontMatch, errors[0]);
            Assert.Contains(ATMSIntegrationModel.ErrorControllerPhasesMismatch + "1", errors);
            Assert.Contains(ATMSIntegrationModel.ErrorSynchroPhasesMismatch + "8", errors);
            Assert.Equal(ATMSIntegrationModel.ErrorMsgPhasesDontMatch, ATMSStagingImport.ApplyToSynchro(Plan(1, 2, 4, 6), a.Net, 2));
            Assert.Equal(split, a.Plan(2).GetPhaseObject(2).fmaxSplit);
        }

        [Fact]
        public void OnlySignalsTakeATimingPlan()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });

            // The test expects node 11 to exist without a signal, and node 99 not to exist in the
            // network at all. Each case gets its own first error.
            Assert.Equal(ATMSIntegrationModel.ErrorMsgNotSignalized, ATMSStagingImport.Validate(Plan(2, 4, 6, 8), a.Net, 11)[0]);
            Assert.Equal(ATMSIntegrationModel.ErrorNodeIDNotPresent, ATMSStagingImport.Validate(Plan(2, 4, 6, 8), a.Net, 99)[0]);
        }
    }
}
