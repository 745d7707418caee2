using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Synchro.Factories;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudioCore.Synchro
{
    // The network Synchro works on: its objects are made by SynchroNetworkFactory (SynSignal, SynApproach,
    // SynLaneGroup, SynTimePlan, SynPhase, SynUnsig), and it holds the Synchro-wide analysis settings.
    public class SynNetwork : CoreNetwork
    {
        public const int DEFAULT_ICU_REFERENCE_CYCLE = 120;
        public const int DEFAULT_QUEUE_LENGTH_PERCENTILE = 50;

        // The ICU reference cycle length (s).
        public int refCycle = DEFAULT_ICU_REFERENCE_CYCLE;

        public SynNetwork(IBaseClass project, bool logging) : base(project, logging, new SynchroNetworkFactory())
        {
        }

        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            FieldMap.Add(new TIntegerField(nameof(refCycle), this));
        }

        // The percentile of the queue lengths the HCM reports give; the scenario keeps it as a difference.
        public int GetQueueLengthPercentile()
        {
            return DEFAULT_QUEUE_LENGTH_PERCENTILE + networkScenario.mQueueLengthPercentileDiff;
        }

        // Recalculates the intersections: with bRecalc the actuated greens, HCM delays and critical lane
        // groups of the signals; with bFlows the flows and the ICU of all intersections.
        public void RecalculateNetwork(bool bRecalc = true, bool bFlows = true)
        {
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                CoreNode node = nodes[i];
                if (bRecalc && node is SynSignal sig)
                {
                    sig.GetSTimePlan()?.CalcActuated();
                    sig.CalcHCMDelay();
                    sig.HCMfindCritVCs();
                }
                if (bFlows && node is CoreIntersection intersection)
                {
                    SynNodeSModel.PerformICUCalc(intersection);
                }
            }
        }
    }
}
