/*
 * Builds and queries an ordered list of nodes along an arterial in a network. BuildArterialList
 * starts from one node and approach. It walks forward by stepping to each adjacent node and
 * prepending it, then walks backward from the start node and appends. The list therefore runs from
 * the farthest forward node, through the start node, to the farthest backward node. Each entry
 * records a node id with its forward and backward approach ids. The accessors cast entries back to
 * TArtNode and resolve them through the network given to the constructor.
 */
using System;
using System.Collections.Generic;

namespace SynArtListUnit
{
    using SynchroStudio.Models.V12.Core;

    public class TArtNode
    {
        public int mNodeArterialForwardAppId;
        public int mNodeArterialBackwardAppId;
        public int delT;
        public int nde;
    }

    /// <summary>
    /// Entries are stored as Object, so every item must be a TArtNode or the accessors throw
    /// InvalidCastException.
    /// </summary>
    public class TArtList:List<Object>
    {
        /// <summary>
        /// Must be set through the second constructor before GetApp, GetArterialNode or
        /// BuildArterialList is called; the parameterless constructor leaves it null.
        /// </summary>
        public  TCNetwork net;

        public TArtList() { }

        public TArtList(TCNetwork a_net)
        {
            this.Clear();
            net = a_net;
        }

        public TCApproach GetApp(int j)
        {
            TArtNode Node = new TArtNode();
            Node = (TArtNode)this[j];
            return (net.NetNode(Node.nde).GetApproach(Node.mNodeArterialForwardAppId));
        }

        public TCNode GetArterialNode(int j)
        {
            TArtNode Node = new TArtNode();
            Node = (TArtNode)this[j];
            return (net.NetNode(Node.nde));
        }

        public int GetNodeArterialBackwardAppId(int j)
        {
             return node(j).mNodeArterialBackwardAppId;
       }

        public int GetNodeArterialForwardAppId(int j)
        {
            return node(j).mNodeArterialForwardAppId;
        }

        public TArtNode node( int x)
        {
            var node = new TArtNode();
            node = (TArtNode)this[x];
            return node;
        }

        public void BuildArterialList(int nde, int d, string arterial_name, string zone)
        {
            TArtNode Node = new TArtNode();
            TArtNode SecondNode = new TArtNode();
            int i = 0;
            TCNode mNode;
            int adjacentnode = 0;
            
            this.Clear();

            Node = new TArtNode();
            Node.mNodeArterialForwardAppId = d;
            Node.nde = nde;
            mNode = net.NetNode(nde);

            // With a non-empty name, the through approach is matched by arterial name; otherwise
            // FindClassicThruApproachId is used.
            if (arterial_name != String.Empty)
                Node.mNodeArterialBackwardAppId = mNode.GetArterialThruNodeAppId(d, arterial_name);
            else
                Node.mNodeArterialBackwardAppId = mNode.FindClassicThruApproachId(d);

            this.Insert(0, Node);

            // Keeps the start node so the backward walk can resume from it after the forward walk
            // has replaced Node.
            SecondNode = Node;

             

            i = 0;
            while (Node.mNodeArterialForwardAppId > 0)
            {
                i = i + 1;
                // Caps each walk at 100 steps, so an arterial that loops back on itself cannot run
                // forever.
                if (i > 100) break;
                adjacentnode = mNode.GetAdjacentNodeId(Node.mNodeArterialForwardAppId);
                d = mNode.GetReverseApproachId(Node.mNodeArterialForwardAppId);

                // Stops when the reverse approach id falls outside 1..9 or the next node lies
                // outside the zone; for example, d = 0 ends the walk.
                if (d < 1 || d > 9 || !this.net.NodeInZone(adjacentnode, zone)) break;
                mNode = net.NetNode(adjacentnode);
                Node = new TArtNode();
                Node.nde = adjacentnode;
                Node.mNodeArterialBackwardAppId = d;

                if (arterial_name != String.Empty)
                    Node.mNodeArterialForwardAppId = mNode.GetArterialThruNodeAppId(d, arterial_name);
                else
                Node.mNodeArterialForwardAppId = mNode.FindClassicThruApproachId(d);

                // Prepending puts each newly reached forward node at index 0, ahead of the start
                // node.
                this.Insert(0, Node);
            }

            Node = SecondNode;
            mNode = net.NetNode(nde);

            i = 0;
            while (Node.mNodeArterialBackwardAppId > 0 )
            {
                i = i + 1;

                if (i > 100) break;

                adjacentnode = mNode.GetAdjacentNodeId(Node.mNodeArterialBackwardAppId);
                d = mNode.GetReverseApproachId(Node.mNodeArterialBackwardAppId);

                if (d < 1 || d > 9 || !this.net.NodeInZone(adjacentnode, zone)) break;
                mNode = net.NetNode(adjacentnode);
                Node = new TArtNode();

                Node.nde = adjacentnode;
                Node.mNodeArterialForwardAppId = d;

                if (arterial_name != String.Empty)
                    Node.mNodeArterialBackwardAppId = mNode.GetArterialThruNodeAppId(d, arterial_name);
                else
                Node.mNodeArterialBackwardAppId = mNode.FindClassicThruApproachId(d);

                // Appending puts backward nodes after the start node, with the farthest one last.
                this.Add(Node);
            }
        }
    }
}
