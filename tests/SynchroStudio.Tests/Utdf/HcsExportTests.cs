using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.HCS;
using Xunit;

namespace SynchroStudioTests.Utdf
{
    public class HcsExportTests : IDisposable
    {
        // HCS movements: eastbound, westbound, northbound, southbound; left, through, right
        private const int EBT = 1, SBT = 10;
        private const int NAMES = 3 * 31;   // HCSSignalsExtra before the lanes of a .HCS file

        private readonly string dir = Path.Combine(Path.GetTempPath(), "hcs-" + Guid.NewGuid().ToString("N"));

        public HcsExportTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static int IntAt(byte[] b, int offset) => BitConverter.ToInt32(b, offset);

        // The two selected intersections, each to its own file: lanes then volumes of the 12 movements.
        [Fact]
        public void SelectedSignalsAreWrittenWithTheirLanesAndVolumes()
        {
            var n = new TwoSignalsNetwork();
            n.LG(1, 3, DirectionEnum.LN_THRU).mLaneGroupLanesNumber = 2;
            n.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 640;
            n.LG(2, 7, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 210;
            var hcs = new THCS(n.Net) { FileName = Path.Combine(dir, "arterial ####") };
            var selected = new TIntegerValuesList { 1, 2 };

            hcs.DoHCS(null, 1, n.Net.NetNode(1), selected);

            byte[] one = File.ReadAllBytes(Path.Combine(dir, "arterial 1.HCS"));
            byte[] two = File.ReadAllBytes(Path.Combine(dir, "arterial 2.HCS"));
            Assert.Equal(2, IntAt(one, NAMES + 4 * EBT));
            Assert.Equal(640, IntAt(one, NAMES + 48 + 4 * EBT));
            Assert.Equal(1, IntAt(two, NAMES + 4 * SBT));
            Assert.Equal(210, IntAt(two, NAMES + 48 + 4 * SBT));
        }

        // An unsignalized intersection goes to a .HCU file ending with the volumes of the 12 movements.
        [Fact]
        public void UnsignalizedIntersectionIsWrittenToAnHcuFile()
        {
            var n = new TwoSignalsNetwork(false);
            n.LG(2, 7, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 90;
            n.LG(2, 1, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 400;
            var hcs = new THCS(n.Net) { HCSPath = dir };

            hcs.DoHCS(null, 2, n.Net.NetNode(2), new TIntegerValuesList { 2 });

            byte[] b = File.ReadAllBytes(Path.Combine(dir, "Synchro 2.HCU"));
            int volumes = b.Length - 48;
            Assert.Equal(400, IntAt(b, volumes + 4 * EBT));
            Assert.Equal(90, IntAt(b, volumes + 4 * SBT));
            Assert.False(File.Exists(Path.Combine(dir, "Synchro 1.HCS")));
        }
    }
}
