using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudio.Synchro.Models
{
    /// <summary>
    /// The signalized HCM analyses of one signal as the main window, the developer panel, the vehicle windows and the
    /// report writers run them (mw-props, issue 3: declared nowhere; written from its callers): each runs the edition's
    /// support on the node, which writes its results onto the node, and answers the support's message ("" when done).
    /// With bRecalcNode the node's cycle and delays are worked out again first, so the analysis reads current timings.
    /// </summary>
    public static partial class HCMSignalizedComputation
    {
        public static string PerformHCM2010Computation(ref SynSignal node, bool bRecalcNode)
        {
            return new SignalHCM2010Support().PerformComputation(Prepare(node, bRecalcNode)?.HCM2010SignalNodeData, ref node);
        }

        public static string PerformHCM6thComputation(ref SynSignal node, bool bRecalcNode)
        {
            return new SignalHCM6thSupport(Prepare(node, bRecalcNode)).PerformComputation(ref node);
        }

        public static string PerformHCM7thComputation(ref SynSignal node, bool bRecalcNode)
        {
            return new SignalHCM7thSupport(Prepare(node, bRecalcNode)).PerformComputation(ref node);
        }

        private static SynchroProjectModel Prepare(SynSignal node, bool bRecalcNode)
        {
            var net = (TCNetwork)node.mNodeNet;
            if (bRecalcNode)
            {
                (net as SynNetwork)?.CalcNatCycs(node.mNodeId);
                net.CalcNetMOEs(node.mNodeId);
            }
            return ((TCProject)net.project)?.ProjectModel;
        }
    }
}
