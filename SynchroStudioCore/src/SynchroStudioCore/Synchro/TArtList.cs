using System;
using System.Collections.Generic;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro
{
    // One intersection of an arterial: the approach the arterial enters by (backward) and leaves by (forward).
    public class TArtNode
    {
        /// <summary>
        /// These are approach ids. A value of 0 or less ends the walk in that direction.
        /// </summary>
        public int mNodeArterialForwardAppId;
        public int mNodeArterialBackwardAppId;
        public int nde;
    }

    // The intersections along an arterial, in order (the program's version of
    // SynArtListUnit.TArtList, SynchroStudio src/IXDANO/Synwind11/Unit/SynArtListUnit.cs, on CoreNetwork).
    public class TArtList : List<TArtNode>
    {
        /// <summary>
        /// This must be set before any lookup. The parameterless constructor leaves it null, so
        /// GetArterialNode and BuildArterialList would throw.
        /// </summary>
        public CoreNetwork net;

        public TArtList() { }

        public TArtList(CoreNetwork a_net)
        {
            net = a_net;
        }

        public CoreNode GetArterialNode(int j)
        {
            return net.NetNode(this[j].nde);
        }

        public int GetNodeArterialBackwardAppId(int j)
        {
            return this[j].mNodeArterialBackwardAppId;
        }

        public int GetNodeArterialForwardAppId(int j)
        {
            return this[j].mNodeArterialForwardAppId;
        }

        // Follows the arterial from node nde, approach d, in both directions (by the arterial's street name,
        // or else by the through approach) while the nodes stay in the zone; at most 100 nodes each way.
        public void BuildArterialList(int nde, int d, string arterial_name, string zone)
        {
            // After building, the list runs from the forward end, back through the start node, to
            // the backward end.
            Clear();
            var mNode = net.NetNode(nde);
            var first = new TArtNode { nde = nde, mNodeArterialForwardAppId = d, mNodeArterialBackwardAppId = ThruAppId(mNode, d, arterial_name) };
            Insert(0, first);

            var node = first;
            // The walk takes at most 100 nodes each way. The cap also ends it if the arterial
            // loops back on itself.
            for (var i = 1; node.mNodeArterialForwardAppId > 0 && i <= 100; i++)
            {
                // mNode is still the node this step starts from, so the neighbour and the approach
                // it is entered by are looked up there.
                var adjacentnode = mNode.GetAdjacentNodeId(node.mNodeArterialForwardAppId);
                d = mNode.GetReverseApproachId(node.mNodeArterialForwardAppId);
                // The walk stops at an approach id outside 1 to 9 or at a node outside the zone,
                // and that node is not added.
                if (d < 1 || d > 9 || !net.NodeInZone(adjacentnode, zone)) break;
                mNode = net.NetNode(adjacentnode);
                node = new TArtNode { nde = adjacentnode, mNodeArterialBackwardAppId = d, mNodeArterialForwardAppId = ThruAppId(mNode, d, arterial_name) };
                // Each node goes in at the front, so the forward end finishes at index 0.
                Insert(0, node);
            }

            node = first;
            // The forward walk moved mNode, so restart from the start node.
            mNode = net.NetNode(nde);
            for (var i = 1; node.mNodeArterialBackwardAppId > 0 && i <= 100; i++)
            {
                var adjacentnode = mNode.GetAdjacentNodeId(node.mNodeArterialBackwardAppId);
                d = mNode.GetReverseApproachId(node.mNodeArterialBackwardAppId);
                if (d < 1 || d > 9 || !net.NodeInZone(adjacentnode, zone)) break;
                mNode = net.NetNode(adjacentnode);
                node = new TArtNode { nde = adjacentnode, mNodeArterialForwardAppId = d, mNodeArterialBackwardAppId = ThruAppId(mNode, d, arterial_name) };
                // Each node is appended, so the backward end finishes last.
                Add(node);
            }
        }

        private static int ThruAppId(CoreNode node, int d, string arterial_name)
        {
            // An empty name uses the classic through approach. A null name is not equal to
            // String.Empty, so it takes the named lookup.
            return arterial_name != String.Empty ? node.GetArterialThruNodeAppId(d, arterial_name) : node.FindClassicThruApproachId(d);
        }
    }
}
