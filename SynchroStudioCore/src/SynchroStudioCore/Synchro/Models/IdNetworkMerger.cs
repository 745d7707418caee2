/*
 * Merges node data from a source network into a destination network by matching node ids.
 * MergeNetworks can first renumber the source's lowest-id intersection to TemplatedNodeId. It then
 * walks every source id and either reports a warning or calls MergeInt on the matching pair,
 * marking each merged id in a table. With the timing option, a last pass copies signal time plans
 * onto destination signals marked in that table. GetMergeValidationMessages repeats the matching
 * without changing anything and only returns warnings. Both methods work on the two networks given
 * to the constructor.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Interfaces;
using System;
using System.Collections.Generic;
using System.Security.Policy;

namespace SynchroStudioCore.Synchro.Models
{
    public class IdNetworkMerger : ISynNetworkMerger
    {
        private TSNetwork _sourceNet;

        private TSNetwork _destNet;

        /// <summary>
        /// New id given to the source's lowest-id intersection when the template option is set; it
        /// must be set before MergeNetworks runs.
        /// </summary>
        public int TemplatedNodeId { get; set; }

        /// <summary>
        /// Passed to MergeInt. In validation, zero selects the per-direction adjacency check and
        /// any other value selects the current-approach check.
        /// </summary>
        public int TemplatedApproachId { get; set; }

        public IdNetworkMerger(TSNetwork sourceNet, TSNetwork destNet) 
            : base()
        {
            this._sourceNet = sourceNet;
            this._destNet = destNet;
        }

        public NetworkMergeResult MergeNetworks(Common.SupportClasses.SetOf<Common.SupportClasses.sMergeOptionsEnum> mergeOptions)
        {
            NetworkMergeResult retVal = new NetworkMergeResult();
            retVal.Success = false;

            TMergeRenumInfo oldUpdates = new TMergeRenumInfo();
            TMergeRenumInfo newUpdates = new TMergeRenumInfo();

            // Records the final id and replace flag under the new id and/or the old id, skipping
            // any id that is zero or negative; the final id is stored as a short.
            void AddReplaceItem(int oldNde, int newNde, int finalNde, bool bReplace)
            {
                if (newNde > 0)
                {
                    newUpdates.newNde[newNde] = (short)finalNde;
                    newUpdates.bReplace[newNde] = bReplace;
                }
                if (oldNde > 0)
                {
                    oldUpdates.newNde[oldNde] = (short)finalNde;
                    oldUpdates.bReplace[oldNde] = bReplace;
                }
            }

            // Runs before the matching pass, so that pass sees the network after ChangeNetNodeId.
            // Only the lowest-id intersection is handled, because of the break.
            if (mergeOptions.Contains(Common.SupportClasses.sMergeOptionsEnum.moTemplate))
            {
                for (int i = 1; i <= this._sourceNet.mMaxNodeId; i += 1)
                {
                    if (this._sourceNet.NetNode(i) != null)
                    {
                        if (this._sourceNet.NetNode(i) is TCIntersection)
                        {
                            this._sourceNet.ChangeNetNodeId(this.TemplatedNodeId, this._sourceNet.NetNode(i).mNodeId, true);
                            break;
                        }
                    }
                }
            }

            // Ids run from 1 through mMaxNodeId inclusive, and empty source slots are skipped.
            for (int i = 1; i <= this._sourceNet.mMaxNodeId; i += 1)
            {
                if (this._sourceNet.NetNode(i) != null)
                {
                    // A destination slot with no node warns only for intersections; other source
                    // node kinds are dropped without a message.
                    if (this._destNet.NetNode(i) == null)
                    {
                        if (this._sourceNet.NetNode(i) is TCIntersection)
                        {
                            ((SynchroStudioCore.Models.V12.Interfaces.ICoreProject)_sourceNet.project).ProjectModel.ErrorLog.AddError("Merge", "Scenario \"" + this._destNet.networkScenario.ScenarioName + "\", Node #" + Common.SupportClasses.GrapHelpUnitUnit.dStr(i) + " Not present in current file, data not merged.");
                            // Same warning as the error-log entry, returned to the caller in
                            // MergeMessages.
                            retVal.MergeMessages.Add(new NetworkMergeMessageModel()
                            {
                                IntersectionId = i,
                                ScenarioId = this._destNet.NetworkID,
                                Message = NetworkMergeMessageType.IntersectionNotPresentInTargetScenario,
                                MessageType = Common.SupportClasses.ValidationMessageType.Warning
                            });
                        }
                        
                    }
                    else if (this._sourceNet.NetNode(i) is TCIntersection && !(this._destNet.NetNode(i) is TCIntersection))
                    {
                        ((SynchroStudioCore.Models.V12.Interfaces.ICoreProject)_sourceNet.project).ProjectModel.ErrorLog.AddError("Merge", "Scenario \"" + this._destNet.networkScenario.ScenarioName + "\", Intersection #" + Common.SupportClasses.GrapHelpUnitUnit.dStr(i) + " Not present in current file, data not merged.");
                        retVal.MergeMessages.Add(new NetworkMergeMessageModel()
                        {
                            IntersectionId = i,
                            ScenarioId = this._destNet.NetworkID,
                            Message = NetworkMergeMessageType.IntersectionNotPresentInTargetScenario,
                            MessageType = Common.SupportClasses.ValidationMessageType.Warning
                        });
                    }
                    else
                    {
                        // Old id 0 means only the new-id table is written, so bReplace[i] marks id
                        // i as merged for the timing pass below.
                        AddReplaceItem(0, i, i, true);
                        this._destNet.MergeInt(this._destNet.NetNode(i), this._sourceNet.NetNode(i), mergeOptions, false, retVal.MergeMessages, TemplatedApproachId, true);
                    }
                }
            }

            // A time plan can cover several signals, and FNodeIDs lists them in order.
            if (mergeOptions.Contains(Common.SupportClasses.sMergeOptionsEnum.moTiming))
            {
                for (int i = 1; i <= this._sourceNet.mMaxNodeId; i += 1)
                {
                    if (this._sourceNet.NetNode(i) is TCSignal)
                    {
                        TCTimePlan tp = this._sourceNet.NetNode(i).GetTimePlan();
                        // Each shared plan is handled once, from the signal listed first. For a
                        // plan with FNodeIDs [5, 7], it is handled at i = 5 and skipped at i = 7.
                        if (tp.FNodeIDs[0] == i)
                        {
                            // Ends up true when the destination group differs: the destination
                            // node is not a signal, the node counts differ, or some member is not
                            // a signal or holds a different id at the same position.
                            bool bMatch = false;
                            if (!(this._destNet.NetNode(i) is TCSignal))
                            {
                                bMatch = true;
                            }
                            else if (tp.FNodeCount != this._destNet.NetNode(i).GetTimePlan().FNodeCount)
                            {
                                bMatch = true;
                            }
                            else
                            {
                                for (int j = 0; j <= tp.FNodeCount - 1; j += 1)
                                {
                                    if (!(this._destNet.NetNode(tp.FNodeIDs[j]) is TCSignal) || tp.FNodeIDs[j] != this._destNet.NetNode(tp.FNodeIDs[j]).GetTimePlan().FNodeIDs[j])
                                    {
                                        bMatch = true;
                                        break;
                                    }
                                }
                            }
                            // A copy of the source plan bound to the destination network; it is
                            // either installed on a node or freed in the finally block.
                            TCTimePlan newtp = tp.Duplicate(this._destNet);
                            bool bAssigned = false;
                            try
                            {
                                for (int j = 0; j <= newtp.FNodeCount - 1; j += 1)
                                {
                                    int nde = newtp.FNodeIDs[j];
                                    // Only signals merged in the matching pass are touched, and
                                    // others keep their plan. SaveForUndo runs before any change.
                                    if (newUpdates.bReplace[nde] && (this._destNet.NetNode(nde) is TCSignal))
                                    {
                                        this._destNet.NetNode(nde).SaveForUndo();
                                        // When the groups differ, the first node takes the copy
                                        // itself. Later members then point to the first node's
                                        // plan, which is the copy only if the first node was also
                                        // updated.
                                        if (j == 0)
                                        {
                                            if (bMatch)
                                            {
                                                ((TSSignal)this._destNet.NetNode(nde)).mSignalTimePlan = newtp;
                                                bAssigned = true;
                                            }
                                        }
                                        else
                                        {
                                            ((TSSignal)this._destNet.NetNode(nde)).mSignalTimePlan = ((TSSignal)this._destNet.NetNode(newtp.FNodeIDs[0])).GetTimePlan();
                                        }
                                        // When the groups match, each node keeps its own plan
                                        // object and only its contents are overwritten from the
                                        // copy.
                                        if (!bMatch)
                                        {
                                            ((TSSignal)this._destNet.NetNode(nde)).mSignalTimePlan.Assign(this._destNet, newtp);
                                        }
                                        this._destNet.NetNode(nde).AddToNodeCurrentChanges(new Common.SupportClasses.SetOf<Common.SupportClasses.ChangeEnumsSetEnum> { Common.SupportClasses.ChangeEnumsSetEnum.dirSetPhases });
                                        ((TSTimePlan)((TSSignal)this._destNet.NetNode(nde)).mSignalTimePlan).SetCYcle();
                                    }
                                }
                            }
                            finally
                            {
                                // Once the copy is installed on a node, that node owns it, so it
                                // is freed only when no node took it.
                                if (!bAssigned)
                                {
                                    Common.SupportClasses.DelphiFunctions.FreeAndNil(ref newtp);
                                }
                            }
                        }
                    }
                }
            }

            retVal.Success = true;
            return retVal;
        }

        /// <summary>
        /// Uses the same id matching as MergeNetworks but does no template renumbering, error
        /// logging or merging, so it reports on the networks as they are now.
        /// </summary>
        public List<NetworkMergeMessageModel> GetMergeValidationMessages(Common.SupportClasses.SetOf<Common.SupportClasses.sMergeOptionsEnum> mergeOptions)
        {
            List<NetworkMergeMessageModel> retVal = new List<NetworkMergeMessageModel>();

            for (int i = 1; i <= this._sourceNet.mMaxNodeId; i += 1)
            {
                TCNode srcNode = this._sourceNet.NetNode(i);
                if (srcNode != null)
                {
                    TCNode destNode = this._destNet.NetNode(i);
                    if (this._destNet.NetNode(i) == null)
                    {
                        if (srcNode is TCIntersection)
                        {
                            retVal.Add(new NetworkMergeMessageModel()
                            {
                                IntersectionId = i,
                                ScenarioId = this._destNet.NetworkID,
                                Message = NetworkMergeMessageType.IntersectionNotPresentInTargetScenario,
                                MessageType = Common.SupportClasses.ValidationMessageType.Warning
                            });
                        }                        
                    }
                    else if (this._sourceNet.NetNode(i) is TCIntersection && !(this._destNet.NetNode(i) is TCIntersection))
                    {
                        retVal.Add(new NetworkMergeMessageModel()
                        {
                            IntersectionId = i,
                            ScenarioId = this._destNet.NetworkID,
                            Message = NetworkMergeMessageType.IntersectionNotPresentInTargetScenario,
                            MessageType = Common.SupportClasses.ValidationMessageType.Warning
                        });
                    }
                    else
                    {
                        // A warning is raised only when exactly one side is TCUnsig. The message
                        // follows the source kind, and other source kinds give no message.
                        if (mergeOptions.Contains(Common.SupportClasses.sMergeOptionsEnum.moTiming))
                        {
                            if ((destNode is TCUnsig) != (srcNode is TCUnsig))
                            {
                                if (srcNode is TCUnsig)
                                {
                                    retVal.Add(new NetworkMergeMessageModel()
                                    {
                                        IntersectionId = i,
                                        ScenarioId = this._destNet.NetworkID,
                                        Message = NetworkMergeMessageType.ControlTypeChnage_SignalizedToUnsignalized,
                                        MessageType = Common.SupportClasses.ValidationMessageType.Warning
                                    });
                                }
                                else if (srcNode is TCSignal)
                                {
                                    retVal.Add(new NetworkMergeMessageModel()
                                    {
                                        IntersectionId = i,
                                        ScenarioId = this._destNet.NetworkID,
                                        Message = NetworkMergeMessageType.ControlTypeChnage_UnsignalizedToSignalized,
                                        MessageType = Common.SupportClasses.ValidationMessageType.Warning
                                    });
                                }
                            }
                        }
                        // Compares directions 1 to 9 and adds one GeometriesDiffer warning per
                        // direction where only one side has an adjacent node. For example, a
                        // destination neighbor at direction 2 with none in the source gives one
                        // warning. With the template option set, this check is skipped.
                        if (this.TemplatedApproachId == 0)
                        {
                            if (!mergeOptions.Contains(Common.SupportClasses.sMergeOptionsEnum.moTemplate))
                            {
                                for (int d = 1; d <= 9; d += 1)
                                {
                                    if ((destNode.GetAdjacentNodeId(d) > 0) ^ (srcNode.GetAdjacentNodeId(d) > 0))
                                    {
                                        if (srcNode is TCIntersection)
                                        {
                                            retVal.Add(new NetworkMergeMessageModel()
                                            {
                                                IntersectionId = i,
                                                ScenarioId = this._destNet.NetworkID,
                                                Message = NetworkMergeMessageType.GeometriesDiffer,
                                                MessageType = Common.SupportClasses.ValidationMessageType.Warning
                                            });
                                        }
                                    }
                                }
                            }
                        }
                        else if(srcNode.mApproachs[CommonInterfacesInit.MainView.GetCurrentD()] == null)
                        {
                            // Reached when TemplatedApproachId is non-zero and the source has no
                            // approach at the direction from GetCurrentD; only intersections warn.
                            if (srcNode is TCIntersection)
                            {
                                retVal.Add(new NetworkMergeMessageModel()
                                {
                                    IntersectionId = i,
                                    ScenarioId = this._destNet.NetworkID,
                                    Message = NetworkMergeMessageType.GeometriesDiffer,
                                    MessageType = Common.SupportClasses.ValidationMessageType.Warning
                                });
                            }

                        }
                    }
                }
            }

            return retVal;
        }
    }
}
