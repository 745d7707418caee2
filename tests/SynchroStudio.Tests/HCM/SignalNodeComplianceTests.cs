/*
 * Builds signalized nodes with four or five legs and checks HCM7th_SignalSupportNodeCompliance on
 * them. A four-leg node passes with an empty message, and the lookups after it read the approach
 * and left-turn slots that the check stored in the node data. A five-leg node gets a refusal
 * message instead.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // The HCM signalized node-compliance check that the signal supports run before the engine.
    public class SignalNodeComplianceTests
    {
        private static SynSignal Signal(SynNetwork net, int legs)
        {
            // Node 1 is the signal, placed at the origin so every leg's direction comes from its
            // end point alone.
            var sig = (SynSignal)net.BuildNode(eObjType.OT_SIGNAL, 1);
            sig.mCNodePoint = new PointInfo { x = 0, y = 0 };
            // Leg end points: two on the x axis, two on the y axis and a fifth on the diagonal;
            // legs must not exceed the five rows here.
            int[,] xy = { { -1000, 0 }, { 1000, 0 }, { 0, 1000 }, { 0, -1000 }, { 1000, 1000 } };
            for (int i = 0; i < legs; i++)
            {
                net.BuildNode(eObjType.OT_NODE, i + 2).mCNodePoint = new PointInfo { x = xy[i, 0], y = xy[i, 1] };
                // Each leg is linked from both ends, so the signal and the leg node each hold an
                // approach toward the other.
                sig.AddApproachFromNode(i + 2, 0, true);
                net.NetNode(i + 2).AddApproachFromNode(1, 0, true);
            }
            return sig;
        }

        [Fact]
        public void FourLegSignal_TakesTheFourPhaseSlots()
        {
            var net = new SynNetwork(null, false);
            SynSignal sig = Signal(net, 4);
            var data = new HCM7th_SignalNodeData();

            Assert.Equal(string.Empty, HCM7th_SignalSupportNodeCompliance.CheckNodeCompliant(data, ref sig));

            // the eastbound approach (west leg) holds the phase-2 slot; slot indexes wrap round the four slots
            int eb = sig.FindApproachIdFromNode(2);
            Assert.Same(sig.GetApproach(eb), data.HCM7th_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2]);
            Assert.Equal(eb, HCM7th_SignalSupportNodeCompliance.GetApproachIndex(data, 5, sig));
            Assert.Same(sig.GetLG(eb, DirectionEnum.LN_LEFT_TURN), data.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2]);
            Assert.True(HCM7th_SignalSupportNodeCompliance.AreCurrentNodeApproachesCounterClockwise(data, sig));
            // The right neighbour of the eastbound left-turn group is expected to be the through
            // group of the same approach.
            Assert.Same(sig.GetLG(eb, DirectionEnum.LN_THRU),
                HCM7th_SignalSupportNodeCompliance.GetRightNeighbor(sig.GetApproach(eb), DirectionEnum.LN_LEFT_TURN));
        }

        [Fact]
        public void FiveLegSignal_IsNotCompliant()
        {
            var net = new SynNetwork(null, false);
            SynSignal sig = Signal(net, 5);

            string message = HCM7th_SignalSupportNodeCompliance.CheckNodeCompliant(new HCM7th_SignalNodeData(), ref sig);

            // The fifth leg exceeds the four phase slots, so the check refuses the node.
            Assert.Contains("at most four approaches", message);
        }
    }
}
