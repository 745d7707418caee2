using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioTests.Optimization;
using Xunit;

namespace SynchroStudioTests.Tools
{
    // The Network Settings dialog's "Set All" buttons (SynNetSettingsFrm): a network default given to the
    // intersections of the zone or, with "%any%", of the whole network.
    public class NetworkSettingsSetAllTests
    {
        // Minimum split for the through phases (soEven) of zone A: signals 1 and 3, not the left-turn phase, not zone B's signal.
        [Fact]
        public void SetAllPhasesGivesTheThroughPhasesOfTheZoneTheirMinimumSplit()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            a.AddLeftPhase(1, 1, 1, 100, 11, 100);
            for (int k = 1; k <= 3; k++)
            {
                a.Sig(k).mNodeZone = k == 2 ? "B" : "A";
            }

            a.Net.SetAllPhases(200, ePhItem.itMinSplit, "A", new SetOf<sSetAllOptsEnum> { sSetAllOptsEnum.soEven });

            Assert.All(new[] { 2, 4, 6, 8 }, p => Assert.Equal(200, a.Plan(1).GetPhaseObject(p).fminSplit));
            Assert.All(new[] { 2, 4, 6, 8 }, p => Assert.Equal(200, a.Plan(3).GetPhaseObject(p).fminSplit));
            Assert.NotEqual(200, a.Plan(1).GetPhaseObject(1).fminSplit);
            Assert.NotEqual(200, a.Plan(2).GetPhaseObject(2).fminSplit);
        }

        // Turning speeds go to the left (soLeft) or right (soRight) lane groups only; lane and approach items of the
        // whole network ("%any%") reach every intersection.
        [Fact]
        public void SetAllLaneGroupsKeepsToTheTurnAndAnyZoneReachesEveryIntersection()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            int eb = a.Sig(2).FindApproachIdFromNode(1);

            a.Net.SetAllLnGrps(15, eLGItem.itTurnSpeed, "%any%", new SetOf<sSetAllOptsEnum> { sSetAllOptsEnum.soLeft });
            a.Net.SetAllLnGrps(1800, eLGItem.itIdealFlow, "%any%");
            a.Net.SetAllApps(16, eAprItem.itCWWidth, "%any%");

            Assert.Equal(15, a.Sig(2).GetLG(eb, DirectionEnum.LN_LEFT_TURN).laneGroupScenario.mTurnSpeed);
            Assert.NotEqual(15, a.Sig(2).GetLG(eb, DirectionEnum.LN_RIGHT_TURN).laneGroupScenario.mTurnSpeed);
            Assert.All(new[] { 1, 2, 3 }, k => Assert.Equal(1800, a.Thru(k, 30 + k).laneGroupScenario.mIdealSatFlow));
            Assert.All(new[] { 1, 2, 3 }, k => Assert.Equal(16, a.Sig(k).GetApproach(a.Sig(k).FindApproachIdFromNode(20 + k)).CWWidth));
        }
    }
}
