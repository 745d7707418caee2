/*
 * Builds small networks in memory and checks GraphicsConstants against them. The lane test uses a
 * bare network with no project and checks GetLaneUse arrow sets lane by lane. The HCM test uses a
 * session-backed project and compares FillHCM7thData with a direct two-way-stop analysis of the
 * same node.
 */
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Structs;
using SynchroStudioTests.HCM;
using Xunit;

namespace SynchroStudioTests.Maps
{
    // The map's volume diagrams: the arrows of each lane of an approach (TVolDiagram's lane view; a four-leg signal whose
    // eastbound right turn has no lane of its own) and the level of service of an unsignalized node (NetworkVolDiagram).
    public class VolDiagramTests
    {
        [Fact]
        public void LaneArrowsCarryTheSharedMovements()
        {
            // The lane test needs no project or session, unlike the HCM test below.
            var net = new SynNetwork(null, false);
            var sig = (SynSignal)net.BuildNode(eObjType.OT_SIGNAL, 1);
            sig.mCNodePoint = new PointInfo { x = 0, y = 0 };
            // Offsets from the signal at the origin, in order: west, east, north, south. Node i+2
            // gets row i, so node 2 is the west leg.
            int[,] xy = { { -1000, 0 }, { 1000, 0 }, { 0, 1000 }, { 0, -1000 } };
            for (int i = 0; i < 4; i++)
            {
                // Each outer node is linked both ways. The signal gets an approach from the outer
                // node, and the outer node gets one back from signal 1.
                net.BuildNode(eObjType.OT_NODE, i + 2).mCNodePoint = new PointInfo { x = xy[i, 0], y = xy[i, 1] };
                sig.AddApproachFromNode(i + 2, 0, true);
                net.NetNode(i + 2).AddApproachFromNode(1, 0, true);
            }
            // Traffic entering from node 2, the west leg, travels east.
            int eb = sig.FindApproachIdFromNode(2);
            CoreApproach app = sig.GetApproach(eb);
            sig.GetLG(eb, DirectionEnum.LN_LEFT_TURN).mLaneGroupLanesNumber = 1;
            sig.GetLG(eb, DirectionEnum.LN_THRU).mLaneGroupLanesNumber = 2;
            // With no right-turn lane, the right turn has to share the through lanes.
            sig.GetLG(eb, DirectionEnum.LN_RIGHT_TURN).mLaneGroupLanesNumber = 0;

            SetOf<DirectionEnum> left = GraphicsConstants.GetLaneUse(app, DirectionEnum.LN_LEFT_TURN, 0);
            // The third argument is the lane's index within its lane group. Through lane 0 is the
            // inner lane and lane 1 the outer.
            SetOf<DirectionEnum> inner = GraphicsConstants.GetLaneUse(app, DirectionEnum.LN_THRU, 0);
            SetOf<DirectionEnum> outer = GraphicsConstants.GetLaneUse(app, DirectionEnum.LN_THRU, 1);

            Assert.True(left.Contains(DirectionEnum.LN_LEFT_TURN));
            Assert.False(left.Contains(DirectionEnum.LN_THRU));
            Assert.True(inner.Contains(DirectionEnum.LN_THRU));
            Assert.False(inner.Contains(DirectionEnum.LN_RIGHT_TURN));
            Assert.True(outer.Contains(DirectionEnum.LN_THRU));
            // The outer through lane also carries the right turn, which has no lane of its own.
            Assert.True(outer.Contains(DirectionEnum.LN_RIGHT_TURN));
            // Index 2 is past the two through lanes, so no through arrow is drawn there.
            Assert.False(GraphicsConstants.GetLaneUse(app, DirectionEnum.LN_THRU, 2).Contains(DirectionEnum.LN_THRU));
        }

        // The node information's HCM 7th data of a two-way stop (the four-leg node of the HCM tests, EB/WB free): the
        // node is taken as a two-way stop and its analysis is the TWSC support's on the same node.
        [Fact]
        public void HcmDataOfATwoWayStopNodeIsItsTwoWayStopAnalysis()
        {
            var session = new SynchroProjectModel(System.Guid.NewGuid());
            session.InitSession();
            var net = new SynNetwork(new CoreProject(session), false);
            net.networkScenario.mAnalysisPeriodMins = 15;
            CoreUnsig node = FourLegNode.Build(net);
            FourLegNode.Volumes(node, FourLegNode.EB, 50, 500, 100);
            FourLegNode.Volumes(node, FourLegNode.WB, 40, 400, 60);
            FourLegNode.Volumes(node, FourLegNode.NB, 30, 20, 100);
            FourLegNode.Volumes(node, FourLegNode.SB, 25, 15, 50);
            // With EB and WB free-flowing, the minor NB/SB legs are the stop-controlled ones.
            node.GetApproach(FourLegNode.EB).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            node.GetApproach(FourLegNode.WB).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;

            // Starting from NON_COMPLIANT shows that the TWSC value at the assertion was written
            // by FillHCM7thData.
            HcmTypeCode type = HcmTypeCode.NON_COMPLIANT;
            HCM7th_AWSC_TWSC_DataPtrs data = GraphicsConstants.FillHCM7thData(node, ref type);

            var ptr = new HCM7th_InStructPtrTWSC();
            // The reference result: the TWSC support run directly on the same node.
            HCM7th_TWSCSupport.CallTwoWayStopDLL(node, ref ptr, HCM7th_TWSCSupport.InitializeIntersectionData(node, ref ptr));
            Assert.Equal(HcmTypeCode.TWSC, type);
            Assert.Null(data.PointerAWSC);
            // A positive delay keeps the equality below from passing on two empty results.
            Assert.True(data.PointerTWSC.Value.IntersectionInformation.controlDelay_intersection > 0);
            Assert.Equal(ptr.Value.IntersectionInformation.controlDelay_intersection, data.PointerTWSC.Value.IntersectionInformation.controlDelay_intersection);
        }
    }
}
