using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using Xunit;

namespace SynchroStudioTests.Utdf
{
    public class UtdfFilesTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "utdf-" + Guid.NewGuid().ToString("N"));

        public UtdfFilesTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // Two signals, 1 (west) and 2 (east), 1000 ft apart on an east-west street, each with external nodes to the
        // north and south, and 3 west of 1, 4 east of 2. Phases 2 and 6 (east-west) and 4 and 8 (north-south).
        private sealed class TwoSignals
        {
            public readonly SynNetwork Net = new SynNetwork(null, false);

            public TwoSignals()
            {
                int[,] nodes = { { 1, 0, 0 }, { 2, 1000, 0 }, { 3, -1000, 0 }, { 4, 2000, 0 }, { 5, 0, 1000 }, { 6, 0, -1000 }, { 7, 1000, 1000 }, { 8, 1000, -1000 } };
                for (int k = 0; k < nodes.GetLength(0); k++)
                {
                    int id = nodes[k, 0];
                    CoreNode n = Net.BuildNode(id <= 2 ? eObjType.OT_SIGNAL : eObjType.OT_NODE, id);
                    n.mCNodePoint = new PointInfo { x = nodes[k, 1], y = nodes[k, 2] };
                }
                Link(1, 3);
                Link(1, 2);
                Link(1, 5);
                Link(1, 6);
                Link(2, 4);
                Link(2, 7);
                Link(2, 8);
                foreach (int s in new[] { 1, 2 })
                {
                    var sig = (SynSignal)Net.NetNode(s);
                    var plan = (SynTimePlan)sig.mSignalTimePlan;
                    AddPhase(sig, plan, 2, 1, 1, sig.FindApproachIdFromNode(s == 1 ? 3 : 1));
                    AddPhase(sig, plan, 6, 2, 1, sig.FindApproachIdFromNode(s == 1 ? 2 : 4));
                    AddPhase(sig, plan, 4, 1, 2, sig.FindApproachIdFromNode(s == 1 ? 6 : 8));
                    AddPhase(sig, plan, 8, 2, 2, sig.FindApproachIdFromNode(s == 1 ? 5 : 7));
                    plan.UpdRingBarrs();
                    plan.SetCYcle();
                }
            }

            private void Link(int a, int b)
            {
                Net.NetNode(a).AddApproachFromNode(b, 0, true);
                Net.NetNode(b).AddApproachFromNode(a, 0, true);
            }

            private void AddPhase(SynSignal sig, SynTimePlan plan, int id, int ring, int barrier, int app)
            {
                var ph = (SynPhase)Net.Factory.CreatePhase(plan.timePlanScenario, Net, id);
                ph.fmaxSplit = 300;
                ph.mPhaseYellowTime = 35;
                ph.mPhaseAllRedtime = 10;
                ph.mPhaseMinGreen = 40;
                plan.timePlanScenario.SetPhase(id, ph);
                plan.timePlanScenario.mTimePlanRings[id] = ring;
                plan.timePlanScenario.mTimePlanBarriers[id] = barrier;
                sig.GetLG(app, DirectionEnum.LN_THRU).SetPhases(new[] { id }, new int[0]);
            }

            public CoreLaneGroup LG(int node, int from, DirectionEnum d)
            {
                CoreNode n = Net.NetNode(node);
                return n.GetLG(n.FindApproachIdFromNode(from), d);
            }

            public CorePhase Phase(int node, int id) => ((CoreSignal)Net.NetNode(node)).mSignalTimePlan.timePlanScenario.mTimePlanPhases[id];
        }

        private string PathOf(string name) => Path.Combine(dir, name);

        [Fact]
        public void NetworkWrittenToUtdfFilesIsReadBackIntoAFreshNetwork()
        {
            var a = new TwoSignals();
            a.LG(1, 3, DirectionEnum.LN_THRU).SetData(2, eLGItem.IT_LANE_GROUP_LANES);
            a.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 640;
            a.LG(2, 7, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 210;
            a.Phase(1, 2).fmaxSplit = 420;
            a.Phase(2, 4).mPhaseYellowTime = 40;
            a.Phase(2, 4).mPhaseMinGreen = 70;

            var lanes = new TLaneFile(a.Net);
            lanes.SetRecordNames(0, "%any%");
            lanes.WriteData(PathOf("LANES.CSV"), 0, new SetOf<eGroupBy>());
            var phasing = new TPhasingFile(a.Net);
            phasing.SetRecordNames(0, "%any%");
            phasing.WriteData(PathOf("PHASING.CSV"), 0, new SetOf<eGroupBy>());
            var timing = new TTimingFile(a.Net, null);
            TTextFilter filt = default;
            TextDataUnitUnit.clearFilter(ref filt);
            filt.planID = "PM";
            timing.SetFilter(filt);
            timing.WriteData(PathOf("TIMING.CSV"), 0, new SetOf<eGroupBy>());
            Assert.Equal(2, timing.recsDone);

            var b = new TwoSignals();
            var laneIn = new TLaneFile(b.Net);
            laneIn.SetRecordNames(0, "%any%");
            laneIn.ReadData(PathOf("LANES.CSV"), 0);
            laneIn.DoTempDat();
            var phasingIn = new TPhasingFile(b.Net);
            phasingIn.SetRecordNames(0, "%any%");
            phasingIn.ReadData(PathOf("PHASING.CSV"), 0);
            var timingIn = new TTimingFile(b.Net, null);
            timingIn.SetFilter(filt);
            timingIn.ReadData(PathOf("TIMING.CSV"), 0);

            Assert.Equal(2, b.LG(1, 3, DirectionEnum.LN_THRU).mLaneGroupLanesNumber);
            Assert.Equal(640, b.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(210, b.LG(2, 7, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(40, b.Phase(2, 4).mPhaseYellowTime);
            Assert.Equal(70, b.Phase(2, 4).mPhaseMinGreen);
            Assert.Equal(420, b.Phase(1, 2).fmaxSplit);
            Assert.Equal(2, timingIn.recsDone);
        }

        // A lanes file holding only a timing table: the lane reader finds no table of its own and reads nothing.
        [Fact]
        public void FileWithoutTheTableReadsNoRecords()
        {
            File.WriteAllLines(PathOf("LANES.CSV"), new[]
            {
                "Timing Plans",
                "PLANID,INTID,S1,S2,S3,S4,S5,S6,S7,S8,CL,OFF,LD,REF,CLR",
                "PM,1,,30,,30,,30,,30,60,0,,2,",
            });
            var b = new TwoSignals();
            b.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 55;

            var laneIn = new TLaneFile(b.Net);
            laneIn.SetRecordNames(0, "%any%");
            laneIn.ReadData(PathOf("LANES.CSV"), 0);
            laneIn.DoTempDat();

            Assert.Equal(0, laneIn.recsDone);
            Assert.Equal(55, b.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
        }
    }
}
