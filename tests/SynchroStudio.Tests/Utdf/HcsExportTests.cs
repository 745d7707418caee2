using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.HCS;
using SynchroStudioCore.Synchro.Structs;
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

        // A two-way stop (east-west free, north-south stopped) goes to a .HCU file ending with the volumes of the 12 movements.
        [Fact]
        public void UnsignalizedIntersectionIsWrittenToAnHcuFile()
        {
            var n = new TwoSignalsNetwork(false);
            CoreNode unsig = n.Net.NetNode(2);
            foreach (int from in new[] { 1, 4, 7, 8 })
            {
                unsig.GetApproach(unsig.FindApproachIdFromNode(from)).approachScenario.mApproachUnsigType =
                    from >= 7 ? SIM_UnsigAproachType.UNSIGNAL_STOP : SIM_UnsigAproachType.UNSIGNAL_FREE;
            }
            n.LG(2, 7, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 90;
            n.LG(2, 1, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 400;
            var hcs = new THCS(n.Net) { FileName = Path.Combine(dir, "Synchro ####") };

            hcs.DoHCS(null, 2, n.Net.NetNode(2), new TIntegerValuesList { 2 });

            byte[] b = File.ReadAllBytes(Path.Combine(dir, "Synchro 2.HCU"));
            int volumes = b.Length - 48;
            Assert.Equal(400, IntAt(b, volumes + 4 * EBT));
            Assert.Equal(90, IntAt(b, volumes + 4 * SBT));
            Assert.False(File.Exists(Path.Combine(dir, "Synchro 1.HCS")));
        }

        // All four approaches stopped: an all-way stop, the .HCU record followed by one TAllWay (left, through
        // and right volumes, PHF, flow rate, % heavy vehicles; 36 bytes) per approach.
        [Fact]
        public void AllWayStopAddsTheApproachRecords()
        {
            var n = new TwoSignalsNetwork(false);
            CoreNode unsig = n.Net.NetNode(2);
            foreach (int from in new[] { 1, 4, 7, 8 })
            {
                unsig.GetApproach(unsig.FindApproachIdFromNode(from)).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_STOP;
            }
            n.LG(2, 7, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 90;
            n.LG(2, 1, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 400;
            var hcs = new THCS(n.Net) { FileName = Path.Combine(dir, "Synchro ####") };

            hcs.DoHCS(null, 2, unsig, null);

            byte[] b = File.ReadAllBytes(Path.Combine(dir, "Synchro 2.HCU"));
            int approaches = b.Length - 4 * 36;
            Assert.Equal(400, IntAt(b, approaches + 4));          // eastbound through
            Assert.Equal(90, IntAt(b, approaches + 3 * 36 + 4));  // southbound through
            Assert.Equal(400, IntAt(b, approaches - 48 + 4 * EBT));
        }

        // HCS takes the four legs north, south, east and west: an intersection with a diagonal leg is not written.
        [Fact]
        public void IntersectionWithADiagonalLegIsNotWritten()
        {
            var n = new TwoSignalsNetwork();
            n.Net.BuildNode(eObjType.OT_NODE, 9).mCNodePoint = new PointInfo { x = 1700, y = 700 };
            n.Net.NetNode(2).AddApproachFromNode(9, 0, true);
            n.Net.NetNode(9).AddApproachFromNode(2, 0, true);
            var hcs = new THCS(n.Net) { FileName = Path.Combine(dir, "Synchro ####") };

            hcs.DoHCS(null, 0, null, new TIntegerValuesList { 1, 2 });

            Assert.True(File.Exists(Path.Combine(dir, "Synchro 1.HCS")));
            Assert.False(File.Exists(Path.Combine(dir, "Synchro 2.HCS")));
        }

        // An HCS+ signal record read from native memory gives back its lane-group configurations.
        [Fact]
        public void SignalRecordReadFromNativeMemoryGivesItsLaneGroupConfigurations()
        {
            int size = Marshal.SizeOf<HCSSignals>();
            IntPtr native = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(new byte[size], 0, native, size);
                Marshal.Copy(new[] { (byte)'L', (byte)'T', (byte)'R' }, 0, native + (int)Marshal.OffsetOf<HCSSignals>("LGConfigLO"), 3);
                HCSSignals record = Marshal.PtrToStructure<HCSSignals>(native);
                var configs = new StringBuilder();
                foreach (char c in record.LGConfigLO)
                {
                    configs.Append(c);
                }
                Assert.Equal("LTR", configs.ToString().TrimEnd('\0'));
            }
            finally
            {
                Marshal.FreeHGlobal(native);
            }
        }

        // StrMove, which fills the files' fixed-width names, copies the first count characters whatever the destination held.
        [Fact]
        public void StrMoveCopiesTheFirstCharactersOverAnyDestination()
        {
            string dest = "Old";
            DelphiFunctions.StrMove(ref dest, "Main Street", 4);
            Assert.Equal("Main", dest);
        }
    }
}
