using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.Optimization
{
    public class ErrorCheckTests
    {
        // Coding errors: a 1500 ft left-turn bay on the 1000 ft eastbound link of signal 2, and no reference
        // phase at signal 3.
        [Fact]
        public void ErrorCheckReportsTheCodingErrors()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            int eb = a.Sig(2).FindApproachIdFromNode(1);
            // One left-turn lane and a 1500 ft left bay on the link from signal 1, which is 1000
            // ft long.
            a.Sig(2).GetLG(eb, DirectionEnum.LN_LEFT_TURN).mLaneGroupLanesNumber = 1;
            a.Sig(2).GetApproach(eb).mStorageLength[(int)SIM_LeftRightTypeEnum.SIM_LEFT] = 1500;
            // Zero in both ring slots leaves signal 3 without a reference phase.
            a.Plan(3).timePlanScenario.mRingsRefPhaseIds[1] = 0;
            a.Plan(3).timePlanScenario.mRingsRefPhaseIds[2] = 0;
            var check = new SynchroValidationProcessor();
            bool completed = false;
            // Subscribed before the check runs; the assert below needs the event to have fired.
            check.SynchroErrorCheckCompleted += () => completed = true;

            // over all zones, as the main window's ErrorCheckClick calls it
            check.CheckSynchroForErrors(a.Net, SynchroValidationProcessor.chkAll, 0, "%any%");

            Assert.True(completed);
            // The error log must hold exactly these two entries in this order; any other error
            // fails the test.
            Assert.Equal(new[] { "[207] Node 2: Approach " + eb + ", LN_LEFT_TURN: Storage length exceeds link length.", "[250] Node 3: Reference phase not assigned." },
                check.GetErrors(CommonConstants.SIM_ERROR_LOG));
        }

        // Scope: a zone, or one intersection.
        [Fact]
        public void ErrorCheckKeepsToItsScope()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            a.Plan(2).timePlanScenario.mRingsRefPhaseIds[1] = 0;
            a.Plan(2).timePlanScenario.mRingsRefPhaseIds[2] = 0;
            // Signal 2, the one missing its reference phase, is put in zone B.
            a.Sig(2).mNodeZone = "B";
            var check = new SynchroValidationProcessor();

            // Neither scope covers signal 2 in zone B, so its missing reference phase must not be
            // logged.
            check.CheckSynchroForErrors(a.Net, SynchroValidationProcessor.chkAll, 1, string.Empty);
            check.CheckSynchroForErrors(a.Net, SynchroValidationProcessor.chkAll, 0, "A");

            Assert.Empty(check.GetErrors(CommonConstants.SIM_ERROR_LOG));
        }

        // A metric link of 100 m (1000 dm) is not shorter than 15 m.
        [Fact]
        public void CorsimCheckKeepsMetricLinkLengthsInDecimeters()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            // The same coordinates, now read as metric.
            a.Net.mIsMetric = true;
            var check = new SynchroValidationProcessor();

            // Only node 2, under the CORSIM/NETSIM check type with no options.
            check.CheckSynchroNodeForErrors(eChkType.chNetsim, new SetOf<sChkOptionsEnum>(), a.Net, 2, 0, "%any%", default);

            Assert.DoesNotContain(check.GetErrors(CommonConstants.SIM_ERROR_LOG), e => e.StartsWith("[202]"));
        }

        // Eastbound through at signal 2 permitted also in phase 7, which the plan does not have, and no detector
        // phase: the check goes on and warns that the movement has no max recall.
        [Fact]
        public void ErrorCheckGoesOnPastAPermittedPhaseNotInThePlan()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            int eb = a.Sig(2).FindApproachIdFromNode(1);
            a.Thru(2, 1).SetPhases(new[] { 2 }, new[] { 7 });
            // Clearing the first detector phase leaves the movement without one.
            a.Thru(2, 1).laneGroupScenario.mExtendPhaseIdsBlock[0] = 0;
            var check = new SynchroValidationProcessor();

            check.CheckSynchroNodeForErrors(eChkType.chSynchro, SynchroValidationProcessor.chkAll, a.Net, 2, 0, "%any%", default);

            Assert.Contains("[112] Node 2: Approach " + eb + ", LN_THRU: Detector Phase is blank, but movement does not have max recall.",
                check.GetErrors(CommonConstants.SIM_WARNING_LOG));
        }
    }
}
