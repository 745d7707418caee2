/*
 * Records a project's state before an editing transaction and rolls the project back to it, while
 * recording the inverse changes in a second helper so the undo can be redone. The constructor that
 * takes a project makes a snapshot project with no networks. ChangingNode and ChangingNetwork copy
 * each network and node into that snapshot the first time they are touched, and list the nodes and
 * networks created in the transaction. EndUndoTrans closes recording and decides whether anything
 * changed. PerformUndoTrans feeds the redo helper, copies the snapshot back, deletes what was
 * created, and restores time plans, node ids and the active network.
 */
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SynchroStudioCore.Synchro.UndoManager
{
    public class UndoRedoHelper : IDisposable
    {
        /// <summary>
        /// Live project whose edits are recorded and into which PerformUndoTrans restores the
        /// snapshot.
        /// </summary>
        public TSProject curProject;
        /// <summary>
        /// Set only by the project constructor and cleared by EndUndoTrans; while false,
        /// ChangingNode and ChangingNetwork ignore calls and EndUndoTrans does nothing.
        /// </summary>
        public bool mUndoTransBegun;
        /// <summary>
        /// Computed by EndUndoTrans: true when the transaction left any recorded or flagged change.
        /// </summary>
        public bool mUndoTransChanged;
        public bool ActiveNetworkChanged;
        /// <summary>
        /// Set by ChangingNodeId when no ChangingNode call has happened yet; PerformUndoTrans then
        /// restores ids as its last restoring step.
        /// </summary>
        public bool nodeIdsChangedBeforeMainChanges;
        /// <summary>
        /// Set by ChangingNodeId after a ChangingNode call; PerformUndoTrans then restores ids
        /// before touching nodes.
        /// </summary>
        public bool nodeIdsChangedAfterMainChanges;
        /// <summary>
        /// Becomes true on the first ChangingNode call of an open transaction and decides which of
        /// the two id flags ChangingNodeId sets.
        /// </summary>
        public bool nodeChanged;
        /// <summary>
        /// Active network when the snapshot was taken; PerformUndoTrans makes it active again if it
        /// differs.
        /// </summary>
        public Guid oldActiveNetworkId = Guid.Empty; 
        /// <summary>
        /// Snapshot project holding originals only for touched networks and nodes; a non-null node
        /// slot in one of its networks means that node's original is saved.
        /// </summary>
        public TSProject oldProject;
        /// <summary>
        /// Network manager for the snapshot, holding the terrain data as it was when the snapshot
        /// was taken.
        /// </summary>
        public INetManager oldNM;
        /// <summary>
        /// Saved copies of signal time plans, keyed by network id; one entry covers every node
        /// listed in its first FNodeCount ids.
        /// </summary>
        public List<(Guid, TCTimePlan)> oldTimePlans = new List<(Guid, TCTimePlan)>();
        /// <summary>
        /// Nodes created in this transaction, which undo deletes instead of restoring.
        /// </summary>
        public List<(Guid, int)> addedNodes = new List<(Guid, int)>();
        /// <summary>
        /// Deduplicated list of deleted nodes; only its count is read, in EndUndoTrans.
        /// </summary>
        public List<(Guid, int)> removedNodes = new List<(Guid, int)>();
        /// <summary>
        /// Nodes added and then deleted within this transaction; later ChangingNode calls for them
        /// are ignored.
        /// </summary>
        public List<(Guid, int)> transactionTimeNodes = new List<(Guid, int)>();
        public List<Guid> addedNetworks;
        /// <summary>
        /// Deduplicated list of deleted networks; only its count is read, in EndUndoTrans.
        /// </summary>
        public List<Guid> removedNetworks;
        /// <summary>
        /// Id changes as (network, old id, new id), in call order; RestoreNodeIds walks them newest
        /// first.
        /// </summary>
        public List<(Guid, int, int)> changeIdNodes = new List<(Guid, int, int)>();
        private bool disposedValue;
        /// <summary>
        /// Discards messages unless the logging flag asks for a real logger.
        /// </summary>
        private log4net.ILog log = NullLogger.Instance;

        /// <summary>
        /// Leaves the snapshot, curProject and the network lists unset, and the transaction not
        /// begun, so only logging is configured.
        /// </summary>
        public UndoRedoHelper(bool logging = false)
        {
            if (logging) log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        }

        /// <summary>
        /// Takes the snapshot at the start of a transaction and opens recording.
        /// </summary>
        public UndoRedoHelper(TCProject aProject, bool logging = false) : this(logging)
        {
            curProject = (TSProject)aProject;

            // Project-level data is copied, then the networks are dropped so the snapshot only
            // gains networks as they are touched.
            oldProject = new TSProject(aProject.ProjectModel, true, false);
            oldProject.CopyFrom(curProject);
            oldProject.NetworkScenarios.Clear();

            oldActiveNetworkId = curProject.ActiveNetwork.NetworkID;

            // The snapshot gets its own network manager so terrain data can be copied back in
            // PerformUndoTrans.
            oldNM = curProject.ProjectModel.NetManagerFactory.CreateNetworkManager(oldProject);
            oldNM.CopyNetTerrainData(curProject.ProjectModel.NetManager);

            addedNetworks = new List<Guid>();
            removedNetworks = new List<Guid>();

            // Opens recording; EndUndoTrans closes it.
            mUndoTransBegun = true;
        }

        /// <summary>
        /// Used when a node is re-added: if the snapshot holds its original (it was deleted or
        /// changed earlier in this transaction), that copy is dropped and true is returned, so the
        /// node is not also listed as added.
        /// </summary>
        private bool RemoveRemovedNode(Guid networkId, int nodeId)
        {
            var oldNet = oldProject.GetNetworkById(networkId);

            if (oldNet.nodes[nodeId] != null)
            {
                oldNet.nodes[nodeId] = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used when a network is re-added: drops any snapshot copy of it and reports whether one
        /// existed, so a network deleted and re-added here is not listed as added.
        /// </summary>
        private bool RemoveRemovedNetwork(Guid networkId)
        {
            return oldProject.NetworkScenarios.RemoveAll(s => s.NetworkID == networkId) > 0;
        }

        /// <summary>
        /// Saves a node's original only on its first touch, so later edits in the same transaction
        /// never overwrite it.
        /// </summary>
        private void AddChangingNode(Guid networkId, int nodeId)
        {
            var oldNet = oldProject.GetNetworkById(networkId);
            var curNet = curProject.GetNetworkById(networkId);

            if (oldNet.nodes[nodeId] != null)
                return;
            oldNet.nodes[nodeId] = curNet.nodes[nodeId].Duplicate(oldNet);
            var aTimePlan = curNet.nodes[nodeId].GetTimePlan();
            // A time plan is saved once for all nodes sharing it. Example: a plan listing nodes 4
            // and 7 is saved when node 4 is touched; touching node 7 finds 7 among the saved
            // plan's ids and adds nothing.
            if (aTimePlan != null)
            {
                if (!oldTimePlans.Where(tp => tp.Item1 == networkId).Any(tp =>
                    tp.Item2.FNodeIDs.Take(tp.Item2.FNodeCount).Any(fNodeId => fNodeId == nodeId)))
                {
                    oldTimePlans.Add((curNet.NetworkID, aTimePlan.Duplicate(oldNet)));
                }
            }
        }

        /// <summary>
        /// Used when a node created in this transaction is deleted: discards its saved copy and
        /// detaches the node id from any saved time plan that lists it.
        /// </summary>
        private void RemoveChangingNode(Guid networkId, int nodeId)
        {
            var oldNet = oldProject.GetNetworkById(networkId);
            var curNet = curProject.GetNetworkById(networkId);

            if (oldNet.nodes[nodeId] == null)
                return;
            var oldNode = oldNet.nodes[nodeId];
            oldNet.nodes[nodeId] = null;
            // The Any check guarantees FirstOrDefault below finds an entry, so Item2 is a real
            // plan.
            if (oldNode.GetTimePlan() != null && oldTimePlans.Where(tp => tp.Item1 == networkId).Any(tp =>
                tp.Item2.FNodeIDs.Take(tp.Item2.FNodeCount).Any(fNodeId => fNodeId == nodeId)))
            {
                oldTimePlans.Where(tp => tp.Item1 == networkId).FirstOrDefault(tp =>
                    tp.Item2.FNodeIDs.Take(tp.Item2.FNodeCount).Any(fNodeId => fNodeId == nodeId))
                    .Item2.RemoveRef(nodeId);
            }
        }

        /// <summary>
        /// Copies a network into the snapshot on first touch only; later calls keep the earliest
        /// copy.
        /// </summary>
        private void AddChangingNetwork(Guid networkId)
        {
            if (oldProject.NetworkScenarios.Exists(s => s.NetworkID == networkId))
                return;
            var newNet = new TSNetwork(oldProject, false);
            newNet.CopyFrom(curProject.GetNetworkById(networkId));
            oldProject.NetworkScenarios.Add(newNet);
        }

        private void AddRemovedNode(Guid networkId, int nodeId)
        {
            if (!removedNodes.Contains((networkId, nodeId)))
                removedNodes.Add((networkId, nodeId));
        }

        private void AddRemovedNetwork(Guid networkId)
        {
            if (!removedNetworks.Contains(networkId))
                removedNetworks.Add(networkId);
        }

        /// <summary>
        /// Stamps each saved node and network with the current change sets, then closes recording
        /// and sets mUndoTransChanged.
        /// </summary>
        public void EndUndoTrans()
        {
            if (!mUndoTransBegun)
                return;

            oldProject.NetworkScenarios.ForEach(oldNet =>
            {
                oldNet.nodes.ToList().ForEach(node =>
                {
                    if (node != null)
                    {
                        var curNet = curProject.NetworkScenarios.Find(n => n.NetworkID == oldNet.NetworkID);
                        if (curNet != null)
                        {
                            // A saved node whose live counterpart is gone gets dirLoad as its
                            // change set; saved nodes of networks that no longer exist are left
                            // unchanged.
                            node.nodeScenario.mNodeCurChanges = curNet.nodes[node.mNodeId] != null
                                ? curNet.nodes[node.mNodeId].nodeScenario.mNodeCurChanges
                                : new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLoad };
                        }
                    }
                });
            });
            foreach(var oldNet in oldProject.NetworkScenarios)
            {
                var curNet = curProject.NetworkScenarios.FirstOrDefault(n => n.NetworkID == oldNet.NetworkID);
                // Networks deleted during the transaction get NET_CHANGED_NEW_OR_OLD.
                if (curNet != null)
                    oldNet.networkScenario.mNetworkCurChanges = curNet.networkScenario.mNetworkCurChanges;
                else
                    oldNet.networkScenario.mNetworkCurChanges =
                        new SetOf<NetworkChangeEnumsSetEnum>()
                        {
                            NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD
                        };
            }

            mUndoTransBegun = false;
            mUndoTransChanged = false;
            if (curProject.UnsavedChanges)
                mUndoTransChanged = true;
            if (oldProject.NetworkScenarios.Exists(n =>
                n.networkScenario.mNetworkCurChanges != default(SetOf<NetworkChangeEnumsSetEnum>)))
                mUndoTransChanged = true;
            if (ActiveNetworkChanged)
                mUndoTransChanged = true;
            if (addedNodes.Count > 0)
                mUndoTransChanged = true;
            if (removedNodes.Count > 0)
                mUndoTransChanged = true;
            if (addedNetworks.Count > 0)
                mUndoTransChanged = true;
            if (removedNetworks.Count > 0)
                mUndoTransChanged = true;
            if (nodeIdsChangedBeforeMainChanges || nodeIdsChangedAfterMainChanges)
                mUndoTransChanged = true;
            // The per-node scan runs only when no cheaper check has already marked a change.
            if (!mUndoTransChanged && oldProject.NetworkScenarios.Exists(s =>
                s.nodes.Any(n => n != null && n.nodeScenario.mNodeCurChanges != default(SetOf<ChangeEnumsSetEnum>))))
                mUndoTransChanged = true;
        }

        /// <summary>
        /// Id changes must all come before or all after the transaction's node changes. Example:
        /// ChangingNodeId, ChangingNode, ChangingNodeId sets both flags and throws on the second id
        /// change, which is then not recorded.
        /// </summary>
        public void ChangingNodeId(Guid networkId, int oldId, int newId)
        {
            if (nodeChanged)
                nodeIdsChangedAfterMainChanges = true;
            else
                nodeIdsChangedBeforeMainChanges = true;

            if (nodeIdsChangedAfterMainChanges && nodeIdsChangedBeforeMainChanges)
                throw new InvalidOperationException(
                    "All Node ID changes must be performed only before or only after other node changes");


            changeIdNodes.Add((networkId, oldId, newId));
        }

        /// <summary>
        /// Records a node edit of the given kind, snapshotting its network and original state as
        /// needed.
        /// </summary>
        public void ChangingNode(Guid networkId, int nodeId, EUndoType undoType)
        {
            if (!mUndoTransBegun)
                return;

            nodeChanged = true;

            // Need to treat nodes that are in the previous loop as if they are undo added nodes
            // This will prevent duplicating the original because it already exists in the 
            // backup project.
            if (addedNodes.Contains((networkId, nodeId)) || transactionTimeNodes.Contains((networkId, nodeId)))
            {
                // Deleting a node created here moves it from addedNodes to transactionTimeNodes
                // and drops its snapshot; any other edit of such a node needs no record.
                if (undoType == EUndoType.utDeleting)
                {
                    addedNodes.Remove((networkId, nodeId));
                    transactionTimeNodes.Add((networkId, nodeId));
                    RemoveChangingNode(networkId, nodeId);
                }
                return;
            }
            switch (undoType)
            {
                case EUndoType.utChanging:
                    AddChangingNetwork(networkId);
                    log.Debug($"Changing node. ({networkId})({nodeId})");
                    AddChangingNode(networkId, nodeId);
                    break;
                case EUndoType.utAdding:
                    AddChangingNetwork(networkId);
                    log.Debug($"Adding node. ({networkId})({nodeId})");
                    // A node whose original was already saved is simply brought back by undo, so
                    // it is not listed as added.
                    if (!RemoveRemovedNode(networkId, nodeId))
                    {
                        addedNodes.Add((networkId, nodeId));
                    }
                    break;
                case EUndoType.utDeleting:
                    AddChangingNetwork(networkId);
                    log.Debug($"Deleting node. ({networkId})({nodeId})");
                    // The original is saved before the node is listed as removed so undo can
                    // recreate it.
                    AddChangingNode(networkId, nodeId);
                    AddRemovedNode(networkId, nodeId);
                    break;
            }
        }

        /// <summary>
        /// Records a network edit of the given kind; deleting also snapshots every live node in
        /// that network.
        /// </summary>
        public void ChangingNetwork(Guid networkId, EUndoType undoType)
        {
            if (!mUndoTransBegun)
                return;
            // A network created and then deleted in this transaction only needs to be forgotten.
            if (undoType == EUndoType.utDeleting && addedNetworks.Contains(networkId))
            {
                addedNetworks.Remove(networkId);
                return;
            }
            switch (undoType)
            {
                case EUndoType.utChanging:
                    AddChangingNetwork(networkId);
                    break;
                case EUndoType.utAdding:
                    if (!RemoveRemovedNetwork(networkId))
                        addedNetworks.Add(networkId);
                    break;
                case EUndoType.utDeleting:
                    AddChangingNetwork(networkId);
                    var aNet = curProject.GetNetworkById(networkId);
                    if (aNet != null)
                        aNet.nodes.Where(n => n != null).ToList().ForEach(n =>
                        {
                            AddChangingNode(networkId, n.mNodeId);
                            AddRemovedNode(networkId, n.mNodeId);
                        });

                    AddRemovedNetwork(networkId);
                    break;
            }
        }

        public void ActiveScenarioChanged()
        {
            ActiveNetworkChanged = true;
        }

        /// <summary>
        /// Order matters: redo records are taken from the live project before it is overwritten,
        /// and the ids are restored on the side opposite to where they were changed.
        /// </summary>
        public void PerformUndoTrans(UndoRedoHelper mRedoRedoHelpers)
        {
            curProject.BeginTrans(false);

            // Networks added in this transaction are about to be removed, so redo records them as
            // deletions, snapshotting them and their nodes.
            addedNetworks.Where(netId => curProject.NetworkScenarios.Exists(n => n.NetworkID == netId)).ToList()
                .ForEach(netId =>
                {
                    mRedoRedoHelpers.ChangingNetwork(netId, EUndoType.utDeleting);
                    log.Debug($"Added network ({netId}) to redo record.");
                });

            // Ids changed after the node edits are undone first, so node slots match the saved
            // nodes' ids. The redo helper has no node change yet, so it records these as
            // before-changes.
            if (nodeIdsChangedAfterMainChanges)
            {
                RestoreNodeIds(mRedoRedoHelpers);
            }

            addedNodes.Where(nodeStore =>
            {
                var curNet = curProject.GetNetworkById(nodeStore.Item1);
                return curNet != null && curNet.nodes[nodeStore.Item2] != null;
            }).ToList().ForEach(nodeStore =>
            {
                mRedoRedoHelpers.ChangingNode(nodeStore.Item1, nodeStore.Item2, EUndoType.utDeleting);
                log.Debug($"Added node ({nodeStore.Item2}) to redo record. ({EUndoType.utDeleting})");
            });
            // A snapshot network that no longer exists will be recreated, so redo records it as
            // added; undoing that redo deletes it again.
            oldProject.NetworkScenarios.ForEach(oldNet =>
            {
                mRedoRedoHelpers.ChangingNetwork(oldNet.NetworkID,
                    curProject.NetworkScenarios.Exists(n => n.NetworkID == oldNet.NetworkID)
                        ? EUndoType.utChanging
                        : EUndoType.utAdding);
            });

            // Each saved node is recorded in redo as added if its live slot is empty, otherwise as
            // changed. Nodes of networks that no longer exist are covered by the network record
            // above.
            foreach ((Guid NetworkID, int mNodeId, EUndoType undoType) in oldProject.NetworkScenarios.SelectMany(oldNet => oldNet.nodes,
                         (oldNet, node) => new { oldNet, node })
                         .Where(a => a.node != null)
                         .Select(a => new { a.oldNet, a.node, newNet = curProject.GetNetworkById(a.oldNet.NetworkID) })
                         .Where(a => a.newNet != null)
                         .Select(a => (a.oldNet.NetworkID, a.node.mNodeId,
                             a.newNet.nodes[a.node.mNodeId] == null ? EUndoType.utAdding : EUndoType.utChanging)))
            {
                mRedoRedoHelpers.ChangingNode(NetworkID, mNodeId, undoType);
                log.Debug($"Added node ({mNodeId}) to redo record. ({undoType})");
            }

            // Restores project-level data and terrain before the per-network copies.
            curProject.CopyFrom(oldProject);
            curProject.ProjectModel.NetManager.CopyNetTerrainData(oldNM);

            foreach (TCNetwork oldNet in oldProject.NetworkScenarios)
            {
                if (curProject.NetworkScenarios.Exists(n => n.NetworkID == oldNet.NetworkID))
                {
                    curProject.GetNetworkById(oldNet.NetworkID).CopyFrom(oldNet);
                    continue;
                }

                var ns = new TSNetwork(curProject, false);
                ns.CopyFrom(oldNet);
                curProject.AddNetwork(ns);
                log.Debug($"Undo restored ({oldNet.NetworkID}).");
            }

            // At least one network is kept: if an added network would be the last one, it is
            // cleared instead of removed.
            foreach (Guid networkId in addedNetworks)
            {
                if (curProject.NetworkScenarios.Count == 1)
                {
                    log.Debug($"Error: Undo Transaction attempted to delete last network ({networkId}).");
                    curProject.NetworkScenarios.First().clear();
                    log.Debug($"Network ({networkId}) has been cleared.");
                    continue;
                }

                // Single throws unless exactly one network has this id.
                TCNetwork aNetwork = curProject.NetworkScenarios.Single(foo => foo.NetworkID == networkId);

                curProject.NetworkScenarios.Remove(aNetwork);
                aNetwork.Dispose();
                log.Debug($"Undo removed ({networkId}).");
            }

            foreach ((Guid netId, int nodeId) in addedNodes)
            {
                var aNetwork = curProject.GetNetworkById(netId);
                if (aNetwork != null)
                {
                    // Frees the node created in this transaction and flags the network so the
                    // deletion is picked up.
                    DelphiFunctions.FreeAndNil(ref aNetwork.nodes[nodeId]);
                    aNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>()
                        { NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE });
                }
                else
                {
                    string debugMessage = $"[ '{netId}', '{nodeId}']";
                    log.Debug($"Error: Undo attempted to delete node on a network that doesn't exist. ({debugMessage})");
                }
            }
            foreach(var aNet in oldProject.NetworkScenarios)
            {
                foreach(var aNode in aNet.nodes)
                {
                    if (aNode != null)
                    {
                        var curNet = curProject.GetNetworkById(aNet.NetworkID);
                        if (curNet != null)
                        {
                            DelphiFunctions.FreeAndNil(ref curNet.nodes[aNode.mNodeId]);
                            // The saved node is duplicated into the live network so the snapshot
                            // keeps its own copy, which is disposed with this helper.
                            curNet.nodes[aNode.mNodeId] = aNode.Duplicate(curNet);
                        }
                        else
                        {
                            string debugMessage = $"[ '{aNet.NetworkID}', '{aNode.mNodeId}']";
                            log.Debug($"Error: Undo attempted to restore a node to a network doesn't exist. ({debugMessage})");
                        }
                    }
                }
            }

            foreach ((Guid, TCTimePlan) timePlanInfo in oldTimePlans)
            {
                var net = curProject.GetNetworkById(timePlanInfo.Item1);
                if (net != null)
                {
                    // One duplicate is shared by all nodes the plan lists. Example: a saved plan
                    // for nodes 4 and 7 is duplicated once; both nodes are detached from their
                    // current plans and then given that duplicate.
                    var curTimePlan = timePlanInfo.Item2.Duplicate(net);
                    for (var i = 0; i <= (curTimePlan.FNodeCount - 1); i++)
                    {
                        var nodeId = timePlanInfo.Item2.FNodeIDs[i];
                        if (net.nodes[nodeId].GetTimePlan() != null)
                            net.nodes[nodeId].GetTimePlan().RemoveRef(nodeId);
                        ((TCSignal)net.nodes[nodeId]).mSignalTimePlan = curTimePlan;
                    }
                }
                else
                {
                    string debugMessage = $"[ '{timePlanInfo.Item1}', '{timePlanInfo.Item2.FNodeIDs}']";
                    log.Debug($"Error: Undo attempted to restore a timeplan to a network doesn't exist. ({debugMessage})");
                }
            }

            // Change back all the node ids that were changed.
            if (nodeIdsChangedBeforeMainChanges)
            {
                RestoreNodeIds(mRedoRedoHelpers);
            }

            // For any thing undone, it needs to be redone.
            mRedoRedoHelpers.EndUndoTrans();

            // Make sure the right network is active.
            var aNewNet = curProject.GetNetworkById(oldActiveNetworkId);
            if (aNewNet != curProject.ActiveNetwork)
            {
                log.Debug($"Changing active net from ({curProject.ActiveNetwork.NetworkID}) to ({oldActiveNetworkId})");
                if (curProject.CopyToActive(oldActiveNetworkId))
                {
                    // The flags mark the active-scenario switch without marking the project dirty.
                    aNewNet.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>()
                        {NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO, NetworkChangeEnumsSetEnum.NET_DONT_SET_DIRTY});
                }
                else
                {
                    log.Debug($"Unable to restore network active network to ({oldActiveNetworkId}), network doesn't exist.");
                }
            }

            // efInUndo tells the project's end of transaction that this change came from an undo.
            curProject.EndTrans(new SetOf<EFlagsEnum>()
                { EFlagsEnum.efInUndo });
        }

        /// <summary>
        /// Reverses the list in place so the newest id change is handled first. Example: records
        /// (net, 3, 5) then (net, 5, 8) are processed as (5, 8) then (3, 5). Each call passes the
        /// stored pair to ChangeNetNodeId and records the swapped pair, such as (net, 8, 5), in the
        /// redo helper.
        /// </summary>
        private void RestoreNodeIds(UndoRedoHelper mRedoRedoHelpers)
        {
            changeIdNodes.Reverse();
            changeIdNodes.ForEach(changeIdRecord =>
            {
                curProject.GetNetworkById(changeIdRecord.Item1).ChangeNetNodeId(changeIdRecord.Item2, changeIdRecord.Item3, false);
                mRedoRedoHelpers.ChangingNodeId(changeIdRecord.Item1, changeIdRecord.Item3, changeIdRecord.Item2);
            });
        }

        /// <summary>
        /// Has the same effect as ActiveScenarioChanged; the flag only feeds mUndoTransChanged.
        /// </summary>
        public void ChangingActiveNetwork()
        {
            ActiveNetworkChanged = true;
        }

        /// <summary>
        /// Disposes the snapshot project and its network manager and drops the recorded lists;
        /// later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    oldProject.Dispose();
                    oldNM?.Dispose();
                    oldNM = null;
                    oldTimePlans = null;
                    addedNodes = null;
                    removedNodes = null;
                    addedNetworks = null;
                    removedNetworks = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Standard dispose pattern: runs the managed cleanup once and skips finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
