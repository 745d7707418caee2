using System.IO;
using System.Runtime.CompilerServices;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Graphics
{
    // The network manager's graphical nodes (used as `gNetManager.mNodes[id]`, `Scheduler.mNodes[i]`,
    // `gNetManager.averageRuns(run)`, `WriteStats/ReadStats(stream)`): SynchroStudioCore's TNetworkManager cannot hold SynchroStudio's TNode,
    // so the nodes are kept here per manager (TNode[] indexed by node id 1..mMaxNodeId) and reached as extension
    // members. MakeNodes builds them from the active network's nodes: a signal is a TSignalized, a roundabout a
    // TCircle, another unsignalized intersection a TUnsig, a bend a TBend, an external node a TNode; then each node
    // makes the links that end at it, then takes the network's data (UpdateNode; the node that runs a shared time
    // plan's controller first).
    public static class NetManagerNodes
    {
        /// <summary>
        /// The weak table drops a manager's nodes when the manager is collected, and never keeps
        /// the manager alive.
        /// </summary>
        private static readonly ConditionalWeakTable<TNetworkManager, TNode[]> sNodes = new ConditionalWeakTable<TNetworkManager, TNode[]>();

        extension(TNetworkManager manager)
        {
            public TNode[] mNodes
            {
                get
                {
                    // The first read makes an empty array sized to the current mMaxNodeId (length
                    // 1 with no network), so callers never get null. It is not resized later;
                    // MakeNodes replaces it.
                    if (!sNodes.TryGetValue(manager, out TNode[] nodes))
                    {
                        int max = manager.GetNet()?.mMaxNodeId ?? 0;
                        nodes = new TNode[max + 1];
                        sNodes.Add(manager, nodes);
                    }
                    return nodes;
                }
                set
                {
                    // Remove before Add, since Add throws on an existing key. Setting null leaves
                    // no entry, so the next read makes an empty array.
                    sNodes.Remove(manager);
                    if (value != null)
                    {
                        sNodes.Add(manager, value);
                    }
                }
            }

            // Makes the graphical nodes (and their links) of the active network again.
            public void MakeNodes()
            {
                // Old nodes are disposed and their entry removed before the new array is made.
                manager.FreeNodes();
                CoreNetwork net = manager.GetNet();
                if (net == null)
                {
                    return;
                }
                TNode[] nodes = new TNode[net.mMaxNodeId + 1];
                // Stored before the loops, so code they run that reads manager.mNodes gets this
                // array.
                manager.mNodes = nodes;
                for (int i = 1; i <= net.mMaxNodeId; i++)
                {
                    CoreNode node = net.NetNode(i);
                    if (node != null)
                    {
                        nodes[i] = CreateNodeFor(node, i);
                    }
                }
                // Links are made in a second pass, once every node of the array exists.
                for (int i = 1; i <= net.mMaxNodeId; i++)
                {
                    nodes[i]?.MakeNodeLinks();
                }
                // a node whose signals share another node's time plan takes that node's controller: update it first
                for (int pass = 0; pass <= 1; pass++)
                {
                    for (int i = 1; i <= net.mMaxNodeId; i++)
                    {
                        if (nodes[i] != null && IsControllerNode(nodes[i]) == (pass == 0))
                        {
                            nodes[i].UpdateNode();
                        }
                    }
                }
            }

            // Frees the graphical nodes.
            public void FreeNodes()
            {
                if (!sNodes.TryGetValue(manager, out TNode[] nodes))
                {
                    return;
                }
                // Each slot is disposed and nulled before the table entry is dropped.
                for (int i = 0; i < nodes.Length; i++)
                {
                    nodes[i]?.Dispose();
                    nodes[i] = null;
                }
                sNodes.Remove(manager);
            }

            // Statistics of all runs: each node averages its links' (and controller's) statistics over the runs.
            public void averageRuns(int run)
            {
                foreach (TNode node in manager.mNodes)
                {
                    node?.averageRuns(run);
                }
            }

            public void WriteStats(FileStream bf)
            {
                // Write and read walk the same node-id order, so a stats file reads back in the
                // order it was written.
                foreach (TNode node in manager.mNodes)
                {
                    node?.WriteStats(bf);
                }
            }

            public void ReadStats(FileStream bf, int run)
            {
                foreach (TNode node in manager.mNodes)
                {
                    node?.ReadStats(bf, run);
                }
            }
        }

        private static TNode CreateNodeFor(CoreNode node, int i)
        {
            // Tested first: a CoreSignal always becomes a TSignalized, even when it is a
            // roundabout.
            if (node is CoreSignal)
            {
                return TSignalized.CreateNode(i);
            }
            if (node.IsIntersection())
            {
                // A roundabout is recognised either by the control type or by the scenario's
                // unsignalized node type.
                if (node.GetControlType() == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE
                    || node.nodeScenario?.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                {
                    return TCircle.CreateNode(i);
                }
                return TUnsig.CreateNode(i);
            }
            if (node.IsBend())
            {
                return TBend.CreateNode(i);
            }
            return TNode.CreateNode(i);
        }

        private static bool IsControllerNode(TNode node)
        {
            CoreTimePlan plan = node.mCoreNode.GetTimePlan();
            // The controller node is the signalized node listed first in its time plan's node ids.
            return node is TSignalized && plan != null && plan.FNodeIDs[0] == node.mNodeId;
        }
    }
}
