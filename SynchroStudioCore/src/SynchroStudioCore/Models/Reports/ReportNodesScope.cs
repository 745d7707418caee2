/*
 * Selects the intersections a report covers. The constructor keeps only the network nodes that are
 * CoreIntersection instances. Depending on the scope type, it then keeps all of them, only those
 * whose zone name is in scopeZones, or only those whose id is in scopeNodeIds.
 */
using System.Collections.Generic;
using System.Linq;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.Reports
{
    public class ReportNodesScope
    {
        public IReadOnlyList<CoreIntersection> ScopeNodes { get; }

        public ReportNodesScope(CoreNetwork        network, ReportScopeType reportScopeType,
                                ISet<int> scopeNodeIds, ISet<string> scopeZones)
        {
            var scopeNodes = new List<CoreIntersection>();
            // A scope type not handled below leaves ScopeNodes empty. Selected nodes keep the
            // order they have in network.nodes.
            switch (reportScopeType)
            {
                case ReportScopeType.EntireNetwork:
                    scopeNodes.AddRange(network.nodes.OfType<CoreIntersection>());
                    break;

                case ReportScopeType.Zones:
                    scopeNodes.AddRange(network.nodes.OfType<CoreIntersection>().Where(x => scopeZones.Contains(x.NodeZoneName())));
                    break;

                case ReportScopeType.ManualSelection:
                    scopeNodes.AddRange(network.nodes.OfType<CoreIntersection>().Where(x => scopeNodeIds.Contains(x.mNodeId)));
                    break;
            }

            ScopeNodes = scopeNodes;
        }
    }
}
