using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro
{
    // An approach as Synchro computes it: its delay and the approach-wide inputs and results of the ICU and
    // unsignalized (UNS*) methods.
    public partial class SynApproach : CoreApproach
    {
        // ICU (filled by SynNodeSModel.PerformICUCalc).
        public double ICUPedFreq;
        public bool ICUPedButton;
        public bool ICUProtAllowed;
        public bool ICUPermAllowedB;
        public double ICUSplitRefTime;
        public double ICUSplitAdjRef;

        // Unsignalized (filled by SynNodeSModel.RecalcUnsigFactors).
        public double UNS_Vc;
        public double UNS_VolCrossing;
        public double UNS_VolTotal;
        public double UNS_Capacity;
        public double UNS_cSH;
        public double UNS_Queue;
        public double UNS_Dist;
        public int UNS_totLanes;
        public double UNS_hAdj;
        public double UNS_hDFinal;
        public double UNSPedRate;
        public double UNSPedWidth;
        public double UNSPedBlockage;
        public bool UNSFlaredRight;
        public double UNSLaneVolumeLeft;
        public double UNSLaneVolumeRight;
        public double[] mUnsigLaneVolume = new double[8];
        public double[] mUnsigLaneDelay = new double[8];
        public double mUnsigApproachDelay;
        public double HCM_Delay;

        public SynApproach(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public SynApproach(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }

        // The movement the approach's laneless turns are measured against: its prime direction.
        public DirectionEnum GetConjMovement()
        {
            return FindPrimeDirection();
        }

        // The approach whose traffic opposes this approach's left turns: the one entering from the leg this
        // approach's through traffic leaves by.
        public int OncomingFlowAppId()
        {
            // Gives 0 when the approach has no node.
            return Node?.FindClassicThruApproachId(mApproachId) ?? 0;
        }

        // The approach's control delay (s/veh): the volume-weighted delay of its lane groups at a signal, the
        // unsignalized approach delay otherwise.
        public double AppDelay()
        {
            // Away from a signal, this returns the stored unsignalized delay without recalculating
            // it.
            if (!(Node is CoreSignal))
            {
                return mUnsigApproachDelay;
            }
            double sum = 0;
            double vol = 0;
            var di = new DelayInfo();
            foreach (CoreLaneGroup lg in lngrps)
            {
                // Only SynLaneGroups that have lanes count. The same DelayInfo is passed to each
                // of them.
                if (lg is SynLaneGroup slg && slg.mLaneGroupLanesNumber > 0)
                {
                    slg.CalcLGDelays(ref di);
                    sum += slg.HCM_Delay * slg.HCM_Volume;
                    vol += slg.HCM_Volume;
                }
            }
            // With no volume the delay is 0, which avoids a division by zero. It is also stored in
            // HCM_Delay. For example, 20 s at 300 veh and 40 s at 100 veh give (6000 + 4000) / 400
            // = 25.
            HCM_Delay = vol > 0 ? sum / vol : 0;
            return HCM_Delay;
        }

        // Splits each movement's volume by where it came from: the mid-block share (PercMidBlock, kept in
        // fromVol[5]) and the rest among the upstream node's approaches in proportion to what each sends
        // down this link times the movement's weight for it (wtFact, percent; all zero counts as equal). The
        // approach totals by origin go to SinkFromVol. bAdj uses the volumes with growth.
        public void CalcODVolFlows(bool bAdj)
        {
            // An empty set means the volumes are taken without growth.
            var adj = bAdj ? new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH } : new SetOf<sVolAdjustsEnum>();
            var inflow = new double[10];
            CoreNode up = Net?.NetNode(mAppSourceNodeId);
            // linkLeg is the upstream node's leg toward this approach's node. When there is none,
            // inflow stays all zero and the whole volume counts as mid-block.
            int linkLeg = up?.FindApproachIdFromNode(mAppDestinNodeId) ?? 0;
            if (up != null && linkLeg > 0)
            {
                for (int i = 1; i <= 9; i++)
                {
                    CoreApproach src = up.GetApproach(i);
                    if (src == null)
                    {
                        continue;
                    }
                    foreach (CoreLaneGroup lg in src.lngrps)
                    {
                        if (lg != null && lg.mDestinationApproachId == linkLeg)
                        {
                            // inflow[i] is what upstream approach i sends down this link, totalled
                            // over its lane groups.
                            inflow[i] += lg.GetVolSpec(adj);
                        }
                    }
                }
            }
            // SinkFromVol is cleared once here and then summed over every lane group below.
            System.Array.Clear(approachScenario.SinkFromVol, 0, approachScenario.SinkFromVol.Length);
            foreach (CoreLaneGroup lg in lngrps)
            {
                if (lg == null)
                {
                    continue;
                }
                int[] from = lg.laneGroupScenario.fromVol;
                int[] wt = lg.laneGroupScenario.wtFact;
                System.Array.Clear(from, 0, from.Length);
                double vol = lg.GetVolSpec(adj);
                bool anyWeight = false;
                for (int i = 1; i <= 9; i++)
                {
                    // A single non-zero weight switches to the given weights, so any zero weight
                    // then excludes that origin. When all weights are zero, each origin counts at
                    // 100.
                    anyWeight |= wt[i] != 0;
                }
                double total = 0;
                for (int i = 1; i <= 9; i++)
                {
                    total += inflow[i] * (anyWeight ? wt[i] : 100);
                }
                // When total is 0, no share can be apportioned, so the whole volume goes to the
                // mid-block slot.
                double midblock = total > 0 ? vol * approachScenario.PercMidBlock / 100.0 : vol;
                from[5] = (int)Math.Round(midblock);
                for (int i = 1; i <= 9; i++)
                {
                    if (i != 5 && total > 0)
                    {
                        // For example, vol 200 with PercMidBlock 10 gives a mid-block of 20.
                        // Inflows of 300 from 2 and 100 from 8, with no weights, give total 40000,
                        // from[2] = 180 × 30000 / 40000 = 135 and from[8] = 45. Each share is
                        // rounded on its own, so the shares can miss vol by a vehicle or so.
                        from[i] = (int)Math.Round((vol - midblock) * inflow[i] * (anyWeight ? wt[i] : 100) / total);
                    }
                }
                for (int i = 1; i <= 9; i++)
                {
                    approachScenario.SinkFromVol[i] += from[i];
                }
            }
        }
    }
}
