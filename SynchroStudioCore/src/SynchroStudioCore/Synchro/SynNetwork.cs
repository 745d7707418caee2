using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Synchro.Factories;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudioCore.Synchro
{
    // The network Synchro works on: its objects are made by SynchroNetworkFactory (SynSignal, SynApproach,
    // SynLaneGroup, SynTimePlan, SynPhase, SynUnsig); it recalculates its intersections and changes their control.
    public partial class SynNetwork : CoreNetwork
    {
        // The ICU reference cycle length (s) when the network sets none.
        public const int DEFAULT_ICU_REFERENCE_CYCLE = 120;

        public SynNetwork(IBaseClass project, bool logging) : base(project, logging, new SynchroNetworkFactory())
        {
        }

        // Recalculates the intersections: with bRecalc the actuated greens, HCM delays and critical lane
        // groups of the signals; with bFlows the flows and the ICU of all intersections.
        public void RecalculateNetwork(bool bRecalc = true, bool bFlows = true)
        {
            // Node ids run from 1 to mMaxNodeId. Empty slots fail both type tests and are skipped.
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                CoreNode node = nodes[i];
                if (bRecalc && node is SynSignal sig)
                {
                    // Each signal's actuated greens are computed before its delays and critical
                    // v/c.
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
        private static bool IsSignalControl(ControlTypeEnum ctype)
        {
            return ctype == ControlTypeEnum.PRETIMED_CONTROLLER_TYPE || ctype == ControlTypeEnum.ACTUATED_CONTROLLER_TYPE
                || ctype == ControlTypeEnum.SEMI_CONTROLLER_TYPE || ctype == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE;
        }

        // Turns a node (an intersection, or a plain node that a file names an intersection) into a signal or an
        // unsignalized (or roundabout) intersection of the given control type, keeping its legs, lanes and volumes.
        // A new signal gets the network's phase template.
        public CoreNode ChangeNodeControlType(int nodeId, ControlTypeEnum ctype, bool bRecordUndo)
        {
            CoreNode old = NetNode(nodeId);
            if (old == null)
            {
                // Returns null when no node has this id.
                return old;
            }
            if (bRecordUndo)
            {
                // Undo is saved before the node object can be replaced.
                SaveForUndo(nodeId);
            }
            CoreNode node = old;
            if (IsSignalControl(ctype))
            {
                if (!(old is CoreSignal))
                {
                    CoreSignal sig = Factory.CreateSignal(this, this, nodeId);
                    sig.Convert(this, old);
                    setNode(nodeId, sig);
                    (sig as SynSignal)?.SetTemplatePhases();
                    node = sig;
                }
                ((CoreSignal)node).mSignalTimePlan.timePlanScenario.mTimePlanControlType = ctype;
            }
            else if (ctype == ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE || ctype == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
            {
                if (!(old is CoreUnsig))
                {
                    (old as CoreSignal)?.mSignalTimePlan.RemoveRef(nodeId);
                    CoreUnsig uns = Factory.CreateUnsig(this, this, nodeId);
                    uns.Convert(this, old);
                    setNode(nodeId, uns);
                    node = uns;
                }
                var unsig = (CoreUnsig)node;
                if (ctype == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                {
                    unsig.UNS_IntType = eUnsigType.uCircle;
                }
                else if (unsig.UNS_IntType == eUnsigType.uCircle)
                {
                    // no longer a roundabout: the stop control is worked out from the legs again
                    unsig.UNS_IntType = eUnsigType.u2WayNS;
                    unsig.RecalcStage1(0);
                }
            }
            // Timing and lane groups are flagged changed, for a converted node as well as an
            // unchanged one.
            node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming, ChangeEnumsSetEnum.dirSetLGs });
            return node;
        }
    }
}
