using System;
using System.IO;
using SynCombinedFileUnit;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using Xunit;

namespace SynchroStudioTests.Utdf
{
    public class CombinedFileTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "combined-" + Guid.NewGuid().ToString("N") + ".csv");

        public void Dispose()
        {
            File.Delete(file);
        }

        // The combined UTDF file holds every section ([Network], [Nodes], [Links], [Lanes], [Timeplans], [Phases]);
        // the network reads it back (SynNetwork.LoadCSVFile, as SynProject opens a .csv file).
        [Fact]
        public void NetworkWrittenToACombinedFileIsReadBack()
        {
            var a = new TwoSignalsNetwork();
            CoreNode n1 = a.Net.NetNode(1);
            CoreApproach west = n1.GetApproach(n1.FindApproachIdFromNode(3));
            west.mApproachName = "Main Street";
            west.approachScenario.mApproachSpeed = 45;
            a.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 640;
            a.Phase(2, 4).mPhaseMinGreen = 70;
            a.Net.networkScenario.yellowTime = 40;

            Assert.True(new TCombinedFile(a.Net).writeFile(file));
            string text = File.ReadAllText(file);
            Assert.Contains("[Links]", text);
            Assert.Contains("[Timeplans]", text);

            var b = new TwoSignalsNetwork();
            var result = b.Net.LoadCSVFile(file, false);

            Assert.True(result.Success);
            Assert.Equal(8, result.Value);
            CoreNode m1 = b.Net.NetNode(1);
            CoreApproach westIn = m1.GetApproach(m1.FindApproachIdFromNode(3));
            Assert.Equal("Main Street", westIn.mApproachName);
            Assert.Equal(45, westIn.approachScenario.mApproachSpeed);
            Assert.Equal(640, b.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(70, b.Phase(2, 4).mPhaseMinGreen);
            Assert.Equal(40, b.Net.networkScenario.yellowTime);
        }

        [Fact]
        public void AMissingFileIsNotRead()
        {
            var result = new TwoSignalsNetwork().Net.LoadCSVFile(file, true);

            Assert.False(result.Success);
        }
    }
}
