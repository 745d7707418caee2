/*
 * Round-trips a node's virtual controller settings through a file next to a project path. The
 * heads are rebuilt the same way before reading, so saved channels, rings and overlaps land on the
 * matching heads. Each test instance gets its own temp folder, created in the constructor and
 * deleted in Dispose.
 */
using System;
using System.IO;
using SynchroStudio.SimTraffic.Models.VirtualController;
using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    public class VirtualControllerDataTests : IDisposable
    {
        /// <summary>
        /// A new Guid per instance keeps parallel or repeated runs from sharing files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "vc-" + Guid.NewGuid().ToString("N"));

        public VirtualControllerDataTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Both readers and writers build the same two heads for node 7, in the same order. Index 2
        /// in the asserts is the second head, the protected-permitted left.
        /// </summary>
        private static VirtualControllerData NodeHeads()
        {
            var data = new VirtualControllerData();
            data.AddSignalsHead(7, SIM_SignalsBoxType.PROTECTED_BOX_TYPE, 1, DirectionEnum.LN_THRU);
            data.AddSignalsHead(7, SIM_SignalsBoxType.PROT_PERM_LEFT_BOX_TYPE, 1, DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_U_TURN);
            return data;
        }

        // A node's virtual controller keeps its settings beside the project; when the simulation starts, the node makes
        // its heads again and reads the saved channels, rings and overlaps onto them (TSignalized.UpdateNode).
        [Fact]
        public void SavedSettingsComeBackOntoTheNodesHeads()
        {
            string project = Path.Combine(dir, "net.syn");
            VirtualControllerData saved = NodeHeads();
            saved.mSignalsHeads[2].mSignalHeadChannels[1] = 5;
            saved.mSignalsHeads[2].mToDraw = false;
            saved.mVirtualControllerChannels[5].mChannelType = 1;
            saved.mVirtualControllerChannels[5].mChannelSource = 3;
            saved.mVirtualControllerRing1[1] = 2;
            saved.mVirtualControllerOverlaps[1].mOverlapIncludedPhases[1] = 4;
            // Node 7 is written under the same project path that both reads use.
            Assert.True(saved.WriteVirtualControllerData(project, 7));

            VirtualControllerData read = NodeHeads();
            Assert.True(read.ReadVirtualControllerData(project, 7));
            Assert.Equal(5, read.mSignalsHeads[2].mSignalHeadChannels[1]);
            Assert.False(read.mSignalsHeads[2].mToDraw);
            Assert.Equal(3, read.mVirtualControllerChannels[5].mChannelSource);
            Assert.Equal(2, read.mVirtualControllerRing1[1]);
            Assert.Equal(4, read.mVirtualControllerOverlaps[1].mOverlapIncludedPhases[1]);

            // a node without saved settings, and a head that is no longer the same head, keep what they have
            Assert.False(read.ReadVirtualControllerData(project, 8));
            var changed = new VirtualControllerData();
            changed.AddSignalsHead(7, SIM_SignalsBoxType.PROTECTED_BOX_TYPE, 1, DirectionEnum.LN_THRU);
            changed.AddSignalsHead(7, SIM_SignalsBoxType.THRU_BOX_TYPE, 2, DirectionEnum.LN_THRU);
            // The read still succeeds, but the second head now has a different box type and
            // number. It keeps channel 0 and mToDraw true, so saved values attach only to a head
            // that matches.
            Assert.True(changed.ReadVirtualControllerData(project, 7));
            Assert.Equal(0, changed.mSignalsHeads[2].mSignalHeadChannels[1]);
            Assert.True(changed.mSignalsHeads[2].mToDraw);
        }
    }
}
