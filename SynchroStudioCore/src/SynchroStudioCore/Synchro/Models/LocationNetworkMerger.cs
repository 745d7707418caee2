/*
 * Merges one traffic network into another by matching nodes on position, writing every change into
 * the destination network. MergeNetworks runs a fixed sequence: a bounding-box distance check,
 * proximity mapping of nodes, linking of matched nodes that lack a destination connection, copying
 * of unmatched source geometry as new lines, a second proximity mapping over the enlarged
 * destination, intersection and time-plan merging, removal of leftover bends, and renumbering of
 * second-pass destination nodes to their source ids. The helpers share state only through
 * dictionaries and sets that MergeNetworks creates and passes along, so each step relies on
 * collections filled by earlier steps. GetMergeValidationMessages repeats the distance check and
 * the mapping without moving destination nodes, and only reports problems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Interfaces;

namespace SynchroStudioCore.Synchro.Models
{
    //Implementation of network merger, that merges based on geometry
    public class LocationNetworkMerger : ISynNetworkMerger
    {
        /// <summary>
        /// Nodes are read from _sourceNet and changes are written into _destNet; merge errors are
        /// logged through the source network's project ErrorLog.
        /// </summary>
        protected TSNetwork _sourceNet;
        protected TSNetwork _destNet;

        //Proximity variable (30ft)
        private int _threshold;

        /// <summary>
        /// The matching threshold depends only on the destination network's unit flag, and it is
        /// applied unchanged to the raw source coordinates as well.
        /// </summary>
        public LocationNetworkMerger(TSNetwork sourceNet, TSNetwork destNet)
        {
            _sourceNet = sourceNet;
            _destNet = destNet;

            // Imperial: 30 / 1 = 30 coordinate units. Metric: 30 divided by a tenth of
            // METER_TO_FEET, truncated by the int cast. Two nodes become candidates only when both
            // their x and y differences are within this value.
            _threshold = (int) (30d / (destNet.mIsMetric ? GrapHelpUnitUnit.METER_TO_FEET / 10d : 1d));
        }

        /// <summary>
        /// Success stays false unless every stage runs. The only early exit is the distance check,
        /// which leaves an Error message in MergeMessages. The "same" maps are filled by the first
        /// proximity pass; the "new" maps are filled by the second pass inside MergeIntersections.
        /// </summary>
        public virtual NetworkMergeResult MergeNetworks(SetOf<sMergeOptionsEnum> mergeOptions)
        {
            var result = new NetworkMergeResult() { Success = false };

            //Same geometry in source to dest map
            var sameGeometrySourceDest = new Dictionary<int, int>();
            //Same geometry in dest to source map
            var sameGeometryDestSource = new Dictionary<int, int>();
            //Same geometry merged nodes result (key is source node)
            var newGeometrySourceDest = new Dictionary<int, int>();
            //Same geometry merged nodes result (key is destination node)
            var newGeometryDestSource = new Dictionary<int, int>();

            //Intersections (not bends), present in Destination network, but not in source
            var newInDestGeometry = new HashSet<int>();
            //Intersections (not bends), present in Source network, but not in destination
            var newInSourceGeometry = new HashSet<int>();

            //external nodes, present in Destination network, but not in source     
            var externalsInDest = new HashSet<int>();

            // Must come before any mapping; when the combined bounding box is too wide, neither
            // network is touched.
            if (!CheckDistancesBetweenNetworks())
            {
                LogDistanceExceedsLimitError(result.MergeMessages);
                return result;
            }

            //First we try to map both networks, by proximity of nodes
            MapByLocation(sameGeometrySourceDest, sameGeometryDestSource);

            //Then for new geometry in source we connect the nodes which do not present in destination, but 
            //which geometry is 'included' in other search
            ConnectSameGeometryNewApproaches(sameGeometrySourceDest, sameGeometryDestSource);
            // Runs after ConnectSameGeometryNewApproaches, so the destination is classified after
            // that method's deletions and added lines.
            IdentifyNewNodesInDest(sameGeometryDestSource, externalsInDest, newInDestGeometry);
            // Every existing source node without a first-pass partner becomes new geometry for
            // MergeGeometry to copy.
            IdentifyNewNodesInSource(sameGeometrySourceDest, newInSourceGeometry);

            //Fill the missing nodes of geometry, which appears in two networks
            //Since some of the nodes could be newly created in source network
            MergeGeometry(sameGeometrySourceDest, newInSourceGeometry);

            //After we merged all the geometry, we could fill is the intersection data
            MergeIntersections(sameGeometrySourceDest, newGeometrySourceDest, newGeometryDestSource, mergeOptions, true, result.MergeMessages);
            // Must follow MergeIntersections, which fills newGeometrySourceDest, and precede the
            // renumbering loop below, so plans are attached using destination ids from before
            // renumbering.
            MergeTimePlans(sameGeometrySourceDest,  newGeometrySourceDest, mergeOptions);

            // Cleanup pass. IdentifyNewNodesInDest put every node existing at that point either in
            // newInDestGeometry or left it in sameGeometryDestSource. An id absent from both, and
            // from newGeometryDestSource, therefore held no node then and was produced by the
            // geometry or intersection merge.
            for (int ixNode = 1; ixNode <= _destNet.mMaxNodeId; ixNode++)
            {
                TCNode node = _destNet.NetNode(ixNode);
                if (node == null)
                    continue;

                //We delete merged nodes, which were added to destination, but were present in source
                //So there is no need for them anymore
                if (node.IsBend() && (externalsInDest.Contains(ixNode) ||
                                      (newGeometryDestSource.ContainsKey(ixNode) && !_sourceNet.NetNode(newGeometryDestSource[ixNode]).IsIntersectionOrBend())) &&
                    !sameGeometryDestSource.ContainsKey(ixNode))
                {
                    // Removed when the node is now a bend and either was an external node before
                    // the geometry merge, or was paired in the second pass with a source node that
                    // is neither intersection nor bend. First-pass matches are never removed here.
                    _destNet.DeleteNode(node.mNodeId, true);
                    // Skips the second rule for a node that was just deleted.
                    continue;
                }

                //We also delete newly created bends, if they are not used by new geometry
                if (!newGeometryDestSource.ContainsKey(ixNode) &&
                    !sameGeometryDestSource.ContainsKey(ixNode) &&
                    !newInDestGeometry.Contains(ixNode))
                {
                    // For nodes produced during the merge, a bend is deleted. Any other node
                    // passing IsIntersectionOrBend is reported in the ErrorLog and as an Info
                    // message, as a new intersection where links crossed. Produced nodes that fail
                    // both tests are kept without a message.
                    if (node.IsBend() && !externalsInDest.Contains(ixNode))
                        _destNet.DeleteNode(node.mNodeId, true);
                    else
                    if (node.IsIntersectionOrBend())
                    {
                        _sourceNet.project.ProjectModel.ErrorLog.AddError("Merge",
                            $"Scenario \"{_destNet.networkScenario.ScenarioName}\", Crossed links detected during merge. New intersection created at ({node.mCNodePoint.x},{node.mCNodePoint.y}).");
                        // Carries the node id and the destination network id, so the caller can
                        // locate the new intersection.
                        result.MergeMessages.Add(new NetworkMergeMessageModel
                            {
                                IntersectionId = node.mNodeId,
                                ScenarioId = _destNet.NetworkID,
                                MessageType = ValidationMessageType.Info,
                                Message = NetworkMergeMessageType.CrossedLinksDetected
                            }
                        );
                    }
                }
            }

            // An empty transaction committed with efRecalc asks the destination to recalculate
            // after the deletions and before node ids are renumbered.
            _destNet.BeginTrans();
            _destNet.EndTrans(new SetOf<EFlagsEnum>
            {
                EFlagsEnum.efRecalc
            });

            //Fix the indexes of the network
            var physicalReindex = new HashSet<int>();
            // Renumbering pass: each second-pass destination node takes the id of its source node.
            // Example: source 5 merged into destination 12, and destination 5 merged from source
            // 8. Afterwards source 5 maps to 5, source 8 maps to 12, destination 12 maps back to
            // 8, and the destination-to-source entry for 5 is removed.
            for (int ixNode = 1; ixNode <= _sourceNet.mMaxNodeId; ixNode++)
            {
                TCNode sourceNode = _sourceNet.NetNode(ixNode);

                if (sourceNode == null || !newGeometrySourceDest.ContainsKey(ixNode))
                    continue;

                int nodeId = newGeometrySourceDest[ixNode];
                // Skips a node already at its source id. It also skips any pair where either id
                // was already handed to a source node earlier in this loop, so that node keeps its
                // new id.
                if (ixNode == nodeId || physicalReindex.Contains(ixNode) || physicalReindex.Contains(nodeId))
                    continue;

                // The map updates below treat this as an exchange: the node that held ixNode now
                // holds nodeId.
                _destNet.ChangeNetNodeId(ixNode, nodeId, true);
                physicalReindex.Add(ixNode);

                // update merged nodes index maps
                if (newGeometryDestSource.ContainsKey(ixNode))
                {
                    // The second-pass node that held ixNode now has id nodeId, so its forward and
                    // reverse entries are moved to nodeId.
                    newGeometrySourceDest[newGeometryDestSource[ixNode]] = nodeId;
                    newGeometryDestSource[nodeId] = newGeometryDestSource[ixNode];
                }
                // The source node now maps to the same id, and the reverse entry keyed by ixNode
                // is stale, so it is removed.
                newGeometrySourceDest[ixNode] = ixNode;
                newGeometryDestSource.Remove(ixNode);
            }

            // Recalculates again so the destination reflects the renumbered ids.
            _destNet.BeginTrans();
            _destNet.EndTrans(new SetOf<EFlagsEnum>
            {
                EFlagsEnum.efRecalc
            });
            result.Success = true;
            return result;
        }

        /// <summary>
        /// Writes three ErrorLog entries, with the limit worded in the destination's unit system.
        /// It also appends one Error message with IntersectionId 0 for the caller.
        /// </summary>
        protected void LogDistanceExceedsLimitError(List<NetworkMergeMessageModel> mergeMessages)
        {
            if (_destNet.mIsMetric)
            {
                _sourceNet.project.ProjectModel.ErrorLog.AddError("Merge",
                    $"Scenario \"{_destNet.networkScenario.ScenarioName}\", Distance from merged to exsiting coordinates exceeds 50 km");
            }
            else
            {
                _sourceNet.project.ProjectModel.ErrorLog.AddError("Merge",
                    $"Scenario \"{_destNet.networkScenario.ScenarioName}\", Distance from merged to exsiting coordinates exceeds 200,000 ft");
            }

            _sourceNet.project.ProjectModel.ErrorLog.AddError("Merge", "Operation aborted.");
            _sourceNet.project.ProjectModel.ErrorLog.AddError("Merge", "To change Synchro coordinates, use translate map command.");

            mergeMessages.Add(new NetworkMergeMessageModel
            {
                IntersectionId = 0,
                ScenarioId = _destNet.NetworkID,
                MessageType = ValidationMessageType.Error,
                Message = NetworkMergeMessageType.NetworksDistanceExceedsLimit
            });
        }

        //Function, that determines if we could perform merge operation for networks
        //This function is in conflict with Synchro rule, because normally, source and destination networks could have different coordinates
        //But we stick to it for simplecity
        protected bool CheckDistancesBetweenNetworks()
        {
            //Max and min spatial params for both networks
            RectInfo mergedRect = default(RectInfo);
            // The rectangle starts inverted at sentinel extremes, so the first node sets every
            // side. t keeps the largest y and b the smallest. If neither network has a node, the
            // sentinels stay, and the width of 268,435,454 exceeds either limit, so the check
            // fails.
            mergedRect.L = 134217727;
            mergedRect.r = -134217727;
            mergedRect.t = -134217727;
            mergedRect.b = 134217727;

            //Max and min spatial params for Destination network
            for (int ixNode = 1; ixNode <= _destNet.mMaxNodeId; ixNode++)
            {
                // Both loops widen the same rectangle, giving the extent of the two networks
                // together.
                if (_destNet.NetNode(ixNode) != null)
                {
                    if (mergedRect.L > _destNet.NetNode(ixNode).mCNodePoint.x)
                        mergedRect.L = _destNet.NetNode(ixNode).mCNodePoint.x;
                    if (mergedRect.r < _destNet.NetNode(ixNode).mCNodePoint.x)
                        mergedRect.r = _destNet.NetNode(ixNode).mCNodePoint.x;
                    if (mergedRect.t < _destNet.NetNode(ixNode).mCNodePoint.y)
                        mergedRect.t = _destNet.NetNode(ixNode).mCNodePoint.y;
                    if (mergedRect.b > _destNet.NetNode(ixNode).mCNodePoint.y)
                        mergedRect.b = _destNet.NetNode(ixNode).mCNodePoint.y;
                }
            }

            //Max and min spatial params for Source network
            for (int ixNode = 1; ixNode <= _sourceNet.mMaxNodeId; ixNode++)
            {
                if (_sourceNet.NetNode(ixNode) != null)
                {
                    if (mergedRect.L > _sourceNet.NetNode(ixNode).mCNodePoint.x)
                        mergedRect.L = _sourceNet.NetNode(ixNode).mCNodePoint.x;
                    if (mergedRect.r < _sourceNet.NetNode(ixNode).mCNodePoint.x)
                        mergedRect.r = _sourceNet.NetNode(ixNode).mCNodePoint.x;
                    if (mergedRect.t < _sourceNet.NetNode(ixNode).mCNodePoint.y)
                        mergedRect.t = _sourceNet.NetNode(ixNode).mCNodePoint.y;
                    if (mergedRect.b > _sourceNet.NetNode(ixNode).mCNodePoint.y)
                        mergedRect.b = _sourceNet.NetNode(ixNode).mCNodePoint.y;
                }
            }

            //If networks are too far away apart, we return false
            int distanceConst = 2000000;
            // The limit depends only on the destination's unit flag: 2,000,000 coordinate units
            // for imperial and 50,000,000 for metric.
            if (_destNet.mIsMetric)
                distanceConst = 50000000;

            // Width and height are tested separately. Example, imperial: destination x from 0 to
            // 500,000 and a source node at x 2,600,000 give a width of 2,600,000, which is more
            // than 2,000,000, so the merge is refused even when the y range is small.
            if (Math.Abs(mergedRect.L - mergedRect.r) > distanceConst || Math.Abs(mergedRect.t - mergedRect.b) > distanceConst)
                return false;

            return true;
        }

        //Map nodes, which have close proximity
        protected void MapByLocation(Dictionary<int, int> mapSourceDest, Dictionary<int, int> mapDestSource, bool moveDestNodes = true)
        {
            // Pairing has two phases. First, a greedy nearest-first matching of all nodes. Second,
            // a match through approaches for external source nodes the first phase left unmatched.
            List<TCNode> sourceNodes = _sourceNet.nodes.OfType<TCNode>().ToList();
            List<TCNode> destNodes = _destNet.nodes.OfType<TCNode>().ToList();
            var crossMap = new List<(double Distance, TCNode NodeSource, TCNode NodeDest)>();

            //Crossmap of source and destination nodes
            foreach (var n1 in sourceNodes)
            {
                foreach (var n2 in destNodes)
                {
                    // The square window is a cheap filter, and the exact distance is computed only
                    // for pairs inside it. A pair in a window corner is kept even though its
                    // straight distance exceeds _threshold: with threshold 30, offsets (30, 30)
                    // pass at a distance of about 42.4.
                    if (Math.Abs(n2.mCNodePoint.x - n1.mCNodePoint.x) <= _threshold &&
                        Math.Abs(n2.mCNodePoint.y - n1.mCNodePoint.y) <= _threshold)
                    {
                        crossMap.Add((linecalc6Unit.TwoPointDistance(n1.mCNodePoint, n2.mCNodePoint), n1, n2));
                    }
                }
            }

            // Pairs are taken shortest first, and a pair is skipped once either node is used,
            // which keeps both maps one-to-one. OrderBy is stable, so equal distances keep the
            // source-then-destination scan order. Entries already in maps passed in also block
            // their nodes.
            foreach (var item in crossMap.OrderBy(x => x.Distance))
            {
                if (!mapSourceDest.ContainsKey(item.NodeSource.mNodeId) && !mapDestSource.ContainsKey(item.NodeDest.mNodeId))
                {
                    mapSourceDest.Add(item.NodeSource.mNodeId, item.NodeDest.mNodeId);
                    mapDestSource.Add(item.NodeDest.mNodeId, item.NodeSource.mNodeId);
                }
            }

            //If some nodes in source are not merged yet, 
            //and they are not intersections/bends 
            //we trying to find first output, which already has a dest node
            //Then we trying to find a reverse output in destination network (from corresponding destination intersection)
            //If both searches are success, source node is merged to this node in destination network
            foreach (var sourceNode in sourceNodes)
            {
                // The second phase considers only unmatched external nodes, that is, nodes that
                // are neither intersection nor bend.
                if (mapSourceDest.ContainsKey(sourceNode.mNodeId) || sourceNode.IsIntersectionOrBend())
                    continue;

                // Takes the reverse of the node's first non-null approach. Its destination node
                // must already have a partner, which gives the corresponding node in the
                // destination network.
                TCApproach approach = sourceNode.mApproachs.Where((x) => x != null).First().ReverseApp();
                if (!mapSourceDest.ContainsKey(approach.mAppDestinNodeId))
                    continue;

                var destNodeId = mapSourceDest[approach.mAppDestinNodeId];
                // Looks up the destination approach in the same slot on that partner; its source
                // node is the candidate counterpart, and an empty slot ends the search.
                TCApproach newApproach = _destNet.nodes[destNodeId]?.mApproachs[approach.mApproachId];
                if (newApproach == null)
                    continue;

                // The != false test skips both a missing node (null) and an intersection or bend,
                // so only an existing external destination node qualifies.
                if (_destNet.nodes[newApproach.mAppSourceNodeId]?.IsIntersectionOrBend() != false)
                    continue;

                TCNode newSourceNode = _destNet.nodes[newApproach.mAppSourceNodeId];
                // Skipped when that destination node already has a partner, keeping the maps
                // one-to-one.
                if (mapDestSource.ContainsKey(newSourceNode.mNodeId))
                    continue;

                mapSourceDest.Add(sourceNode.mNodeId, newSourceNode.mNodeId);
                mapDestSource.Add(newSourceNode.mNodeId, sourceNode.mNodeId);

                if (!moveDestNodes)
                    continue;

                // The matched destination external is moved onto the source position and flagged
                // with a dirLane change. GetMergeValidationMessages passes false, so its mapping
                // leaves the destination untouched.
                newSourceNode.mCNodePoint = sourceNode.mCNodePoint;
                newSourceNode.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>()
                    {
                        ChangeEnumsSetEnum.dirLane
                    });
            }
        }

        //Try to connect nodes, which present in source, and exactly the same (by geometry), but which were not connected in other direction
        private void ConnectSameGeometryNewApproaches(Dictionary<int, int> sameSourceDest, Dictionary<int, int> sameDestSource)
        {
            // For each first-pass pair, every matched neighbour of the source node is checked for
            // a link in the destination. Missing links are queued as point pairs and added only
            // after the scan, so every check sees the destination links as they were before this
            // method added any.
            var missingApproaches = new List<(PointInfo p1, PointInfo p2)>();
            foreach (var sameRel in sameDestSource)
            {
                TCNode destNode = _destNet.NetNode(sameRel.Key);
                TCNode sourceNode = _sourceNet.NetNode(sameRel.Value);

                // Approach slots run from 1 to 9, the same range every per-approach loop in this
                // class uses.
                for (int ixApp = 1; ixApp <= 9; ixApp++)
                {
                    TCNode adjacentSourceNode = _sourceNet.NetNode(sourceNode.GetAdjacentNodeId(ixApp));
                    // Only neighbours that also have a first-pass partner can be linked.
                    if (adjacentSourceNode == null || !sameSourceDest.ContainsKey(adjacentSourceNode.mNodeId))
                        continue;

                    TCNode adjacentDestNode = null;
                    // adjacentDestNode is set only when some approach of destNode starts at the
                    // neighbour's partner, meaning the two partners are already linked in that
                    // direction.
                    if (destNode.mApproachs.Where((x) => x!= null).Any((x) => x.mAppSourceNodeId == sameSourceDest[adjacentSourceNode.mNodeId]))
                    {
                        adjacentDestNode = _destNet.NetNode(sameSourceDest[adjacentSourceNode.mNodeId]);
                    }

                    //It's a new adjacent node in dest net, mapped from the adjacent source node
                    TCNode adjacentNewDestNode = _destNet.NetNode(sameSourceDest[adjacentSourceNode.mNodeId]);

                    //We find its adjacent node in dest net on the reverse approach from our dest node
                    TCNode intersectedDestNode =
                        _destNet.NetNode(adjacentNewDestNode.GetAdjacentNodeId(adjacentNewDestNode.GetReverseApproachId(ixApp)));

                    // True whenever the check above found no such link.
                    var adjacentIsOtherNode = adjacentDestNode == null ||
                                              sameSourceDest[adjacentSourceNode.mNodeId] != adjacentDestNode.mNodeId;
                    // The second check starts at the neighbour's partner and follows the approach
                    // reverse to slot ixApp; if that does not reach destNode, no link exists that
                    // way either.
                    var intersectedIsOtherNode = intersectedDestNode == null ||
                                                 destNode.mNodeId != intersectedDestNode.mNodeId;

                    //If there is no connection there, we connect adjacent and our dest node
                    if (adjacentIsOtherNode && intersectedIsOtherNode)
                    {
                        // Queues a line from the neighbour's partner to destNode.
                        missingApproaches.Add((_destNet.NetNode(sameSourceDest[adjacentSourceNode.mNodeId]).mCNodePoint, destNode.mCNodePoint));

                        if (adjacentDestNode != null
                            && !adjacentDestNode.IsIntersectionOrBend()
                            && !sameDestSource.ContainsKey(adjacentDestNode.mNodeId))
                        {
                            _destNet.DeleteNode(adjacentDestNode.mNodeId, true);
                        }

                        // The node reached by the reverse approach is deleted only when it is an
                        // external node without a first-pass partner. Matched nodes, intersections
                        // and bends stay.
                        if (intersectedDestNode != null
                            && !intersectedDestNode.IsIntersectionOrBend()
                            && !sameDestSource.ContainsKey(intersectedDestNode.mNodeId))
                        {
                            _destNet.DeleteNode(intersectedDestNode.mNodeId, true);
                        }
                    }
                }
            }

            foreach (var missingApproach in missingApproaches)
            {
                var lineInfo = new LineInfo()
                {
                    p1 = missingApproach.p1,
                    p2 = missingApproach.p2
                };

                // CalcLineInfo completes the LineInfo by reference from p1 and p2 before AddLine
                // inserts it into the destination.
                linecalc6Unit.CalcLineInfo(ref lineInfo);
                _destNet.AddLine(lineInfo, false);
            }
        }

        /// <summary>
        /// Makes one pass over the destination. Nodes that are neither intersection nor bend go
        /// into externalsInDest, and nodes without a first-pass partner go into newInDestGeometry,
        /// so a node can land in both sets.
        /// </summary>
        private void IdentifyNewNodesInDest(Dictionary<int, int> sameDestSource, HashSet<int> externalsInDest,
            HashSet<int> newInDestGeometry)
        {
            //Identfiy nodes, which appear in Destination network but present not in source
            for (int ixNode = 1; ixNode <= _destNet.mMaxNodeId; ixNode++)
            {
                TCNode node = _destNet.NetNode(ixNode);
                if (node == null)
                    continue;

                if (!node.IsIntersectionOrBend())
                    externalsInDest.Add(ixNode);

                if (!sameDestSource.ContainsKey(ixNode))
                    newInDestGeometry.Add(ixNode);
            }
        }

        /// <summary>
        /// Collects every existing source node that has no first-pass partner; MergeGeometry copies
        /// the links of exactly these nodes.
        /// </summary>
        private void IdentifyNewNodesInSource(Dictionary<int, int> sameSourceDest,
            HashSet<int> newInSourceGeometry)
        {
            //Identfiy nodes, which appear in Source network but present not in destination
            for (int ixNode = 1; ixNode <= _sourceNet.mMaxNodeId; ixNode++)
            {
                if (_sourceNet.NetNode(ixNode) == null)
                    continue;

                if (!sameSourceDest.ContainsKey(ixNode))
                    newInSourceGeometry.Add(ixNode);
            }
        }

        /// <summary>
        /// For every unmatched source node, adds one destination line per neighbour, from the
        /// node's position to the neighbour's. An endpoint that has a first-pass partner and is an
        /// intersection or bend uses its partner's destination position, so the line ends on the
        /// existing node; other endpoints keep their source coordinates. The destination is
        /// recalculated once, after all lines are added.
        /// </summary>
        private void MergeGeometry(Dictionary<int, int> sameSourceDest,
            HashSet<int> newInSourceGeometry)
        {
            foreach (int nodeId in newInSourceGeometry)
            {
                TCNode node = _sourceNet.NetNode(nodeId);
                for (int ixApp = 1; ixApp <= 9; ixApp++)
                {
                    TCNode adjacentNode = _sourceNet.NetNode(node.GetAdjacentNodeId(ixApp));
                    if (adjacentNode == null)
                        continue;

                    LineInfo lineInfo = new LineInfo();

                    if (sameSourceDest.ContainsKey(node.mNodeId) && node.IsIntersectionOrBend())
                    {
                        lineInfo.p1 = _destNet.NetNode(sameSourceDest[node.mNodeId]).mCNodePoint;
                    }
                    else
                    {
                        lineInfo.p1 = node.mCNodePoint;
                    }

                    // Example: unmatched source node 9 next to source intersection 4, which is
                    // matched to destination node 20, gives a line from node 9's source point to
                    // node 20's point.
                    if (sameSourceDest.ContainsKey(adjacentNode.mNodeId) && adjacentNode.IsIntersectionOrBend())
                    {
                        lineInfo.p2 = _destNet.NetNode(sameSourceDest[adjacentNode.mNodeId]).mCNodePoint;
                    }
                    else
                    {
                        lineInfo.p2 = adjacentNode.mCNodePoint;
                    }

                    linecalc6Unit.CalcLineInfo(ref lineInfo);
                    _destNet.AddLine(lineInfo, false);
                }
            }

            _destNet.BeginTrans();
            _destNet.EndTrans(new SetOf<EFlagsEnum>
            {
                EFlagsEnum.efRecalc
            });
        }

        //Merge nodes, which geometries are the same
        protected void MergeIntersections(Dictionary<int, int> sameSourceDest, Dictionary<int, int> newGeometrySourceDest, Dictionary<int, int> newGeometryDestSource, SetOf<sMergeOptionsEnum> mergeOptions, bool fixApproachDirections, List<NetworkMergeMessageModel> mergeMessages)
        {
            //We add lane, volume and timing options to merge options because
            //the weird legacy logic
            var localmergeOptions = mergeOptions + new SetOf<sMergeOptionsEnum>
            {
                // Second-pass nodes are merged with lanes, volumes and timing always added to the
                // caller's options. First-pass nodes use the caller's options unchanged.
                sMergeOptionsEnum.moLane,
                sMergeOptionsEnum.moVolume,
                sMergeOptionsEnum.moTiming
            };

            // A fresh proximity pass runs on the destination as it now stands, after the geometry
            // merge added lines. It can match source nodes the first pass left alone, and it moves
            // matched external destination nodes onto their source positions.
            var mapByLocationSourceToDest = new Dictionary<int, int>();
            var mapByLocationDestToSource = new Dictionary<int, int>();
            MapByLocation(mapByLocationSourceToDest, mapByLocationDestToSource);

            List<(TCNode NodeSource, TCNode NodeDest)> sameGeometry = new List<(TCNode NodeSource, TCNode NodeDest)>();
            List<(TCNode NodeSource, TCNode NodeDest)> newGeometry = new List<(TCNode NodeSource, TCNode NodeDest)>();
            // Each source node lands in at most one list. A first-pass partner wins, and only
            // otherwise is the fresh mapping consulted.
            for (int ixNode = 1; ixNode <= _sourceNet.mMaxNodeId; ixNode++)
            {
                TCNode n1 = _sourceNet.NetNode(ixNode);
                if (n1 == null)
                    continue;

                if (sameSourceDest.ContainsKey(ixNode))
                {
                    TCNode n2 = _destNet.NetNode(sameSourceDest[ixNode]);
                    if (fixApproachDirections)
                    {
                        // Approach curves and forced directions are copied before MergeInt runs,
                        // using the fresh destination-to-source map to pair approaches.
                        FixApproachDirections(n1, n2, mapByLocationDestToSource);
                    }

                    sameGeometry.Add((n1, n2));
                    continue;
                }

                if (mapByLocationSourceToDest.ContainsKey(ixNode))
                {
                    TCNode n2 = _destNet.NetNode(mapByLocationSourceToDest[ixNode]);
                    if (fixApproachDirections)
                    {
                        FixApproachDirections(n1, n2, mapByLocationDestToSource);
                    }
                    newGeometry.Add((n1,n2));
                }
            }
            // Recalculates after the approach edits and before intersection data is merged.
            _destNet.BeginTrans();
            _destNet.EndTrans(new SetOf<EFlagsEnum>
            {
                EFlagsEnum.efRecalc
            });

            foreach (var nodes in sameGeometry)
            {
                TCNode n1 = nodes.NodeSource;
                TCNode n2 = nodes.NodeDest;

                // n2 is the destination node receiving data from source node n1. The last argument
                // is true for first-pass pairs and false for second-pass pairs.
                _destNet.MergeInt(n2, n1, mergeOptions, false, mergeMessages, 0, true);
            }

            foreach (var newN in newGeometry)
            {
                TCNode n1 = newN.NodeSource;
                TCNode n2 = newN.NodeDest;

                _destNet.MergeInt(n2, n1, localmergeOptions, false, mergeMessages, 0, false);
                // Records second-pass pairs for the time-plan merge and for the cleanup and
                // renumbering in MergeNetworks. Each source id is visited once and the fresh map
                // is one-to-one, so these Add calls do not collide when the caller passes empty
                // maps.
                newGeometrySourceDest.Add(n1.mNodeId, n2.mNodeId);
                newGeometryDestSource.Add(n2.mNodeId, n1.mNodeId);
            }
        }

        /// <summary>
        /// Copies each source time plan into the destination once and attaches it to the
        /// destination counterparts of its member nodes. Second-pass nodes always take the copy.
        /// First-pass nodes take it only when moTiming is selected and the destination node is a
        /// TCSignal, and they leave their previous plan first. A copy that no node takes is
        /// disposed.
        /// </summary>
        protected void MergeTimePlans(Dictionary<int, int> sameSourceDest, Dictionary<int, int> newGeometrySourceDest, SetOf<sMergeOptionsEnum> mergeOptions)
        {
            for (int ixNode = 1; ixNode <= _sourceNet.mMaxNodeId; ixNode++)
            {
                TCNode node = _sourceNet.NetNode(ixNode);
                if (node == null || !(node is TCSignal))
                    continue;

                // A plan shared by several signals is handled only when its first member is
                // visited. Example: a plan over source nodes 3 and 7 is copied at node 3 and
                // skipped at node 7.
                TCTimePlan timePlan = _sourceNet.NetNode(ixNode).GetTimePlan();
                //Avoid merging timeplans twice
                if (timePlan.FNodeIDs[0] != ixNode)
                    continue;

                // The copy is bound to the destination, and its member references are adjusted
                // below as members are attached.
                TCTimePlan tp = timePlan.Duplicate(_destNet);
                bool timePlanAdded = false;
                for (int timePlanNodeIndex = 0; timePlanNodeIndex <= timePlan.FNodeCount - 1; timePlanNodeIndex++)
                {
                    int nodeId = timePlan.FNodeIDs[timePlanNodeIndex];

                    if (newGeometrySourceDest.ContainsKey(nodeId))
                    {
                        int newNodeId = newGeometrySourceDest[nodeId];
                        ((TCSignal) _destNet.NetNode(newNodeId)).mSignalTimePlan = tp;
                        timePlanAdded = true;
                        // When the destination id differs, the member reference in the copy is
                        // exchanged for it. Example: source member 3 merged into destination 10
                        // makes the copy reference 10 instead of 3.
                        if (nodeId != newNodeId)
                        {
                            tp.AddRef(newNodeId);
                            tp.RemoveRef(nodeId);
                        }
                    }
                    else if (sameSourceDest.ContainsKey(nodeId))
                    {
                        int destNodeId = sameSourceDest[nodeId];
                        if (mergeOptions.Contains(sMergeOptionsEnum.moTiming) &&
                            _destNet.NetNode(destNodeId) is TCSignal)
                        {
                            // Drops the destination signal from its existing plan before the copy
                            // replaces it.
                            _destNet.NetNode(destNodeId).GetTimePlan().RemoveRef(destNodeId);
                            ((TCSignal) _destNet.NetNode(destNodeId)).mSignalTimePlan = tp;
                            timePlanAdded = true;
                            if (nodeId != destNodeId)
                            {
                                tp.AddRef(destNodeId);
                                tp.RemoveRef(nodeId);
                            }               
                        }
                    }
                }

                //If timeplan was not found in destination, because this intersection is not merged (may be unsignalized or some error while merging ex.geometry added)
                //We delete it
                if (!timePlanAdded)
                {
                    // No member took the copy, so it is released instead of staying in the
                    // destination.
                    tp.Dispose();
                }
            }
        }

        /// <summary>
        /// For every destination approach whose upstream node has a source partner in
        /// mapDestSource, finds the source approach starting at that partner. It tries the same
        /// slot first, then scans slots 1 to 9. A curved source approach passes its two Bezier
        /// points to the destination approach, and a nonzero forced approach id is copied as
        /// itForceDir. A straight source approach or a zero forced id leaves the destination
        /// approach as it was.
        /// </summary>
        private void FixApproachDirections(TCNode sourceNode, TCNode destNode, Dictionary<int, int> mapDestSource)
        {
            for (int ixApp = 1; ixApp <= 9; ixApp++)
            {
                TCApproach destApp = destNode.GetApproach(ixApp);
                if (destApp == null || !mapDestSource.ContainsKey(destApp.mAppSourceNodeId))
                    continue;

                TCApproach sourceApp = null;
                TCApproach candidateSourceApp = sourceNode.GetApproach(ixApp);
                if (candidateSourceApp != null && candidateSourceApp.mAppSourceNodeId == mapDestSource[destApp.mAppSourceNodeId])
                {
                    sourceApp = candidateSourceApp;
                }
                else
                {
                    for (int ixApp2 = 1; ixApp2 <= 9; ixApp2++)
                    {
                        candidateSourceApp = sourceNode.GetApproach(ixApp2);
                        if (candidateSourceApp != null &&
                            candidateSourceApp.mAppSourceNodeId == mapDestSource[destApp.mAppSourceNodeId])
                        {
                            sourceApp = candidateSourceApp;
                            break;
                        }
                    }
                }

                if (sourceApp != null)
                {
                    if (sourceApp.mApproachIsCurved)
                    {
                        //Copy bezier coordinates
                        destApp.SetCurvePoint(sourceApp.mBezierPoint1, false);
                        destApp.SetCurvePoint(sourceApp.mBezierPoint2, true);
                    }
                    if (sourceApp.mForcedApproachId != 0)
                    {
                        //Copy forced approach
                        destApp.SetData(sourceApp.mForcedApproachId, eAprItem.itForceDir);
                    }
                }
            }
        }

        //Validation of mapped nodes, we don't try to change any data here
        protected virtual void ValidateMergeForMappedNodes(Dictionary<int, int> sameGeometrySourceDest, Dictionary<int, int> sameGeometryDestSource, IList<NetworkMergeMessageModel> validationMessages, SetOf<sMergeOptionsEnum> mergeOptions)
        {
            // Only reports, reading the destination-to-source map and identifying each message by
            // destination id. The continue statements limit each pair to at most one warning.
            foreach (var rel in sameGeometryDestSource)
            {
                TCNode n1 = _sourceNet.NetNode(rel.Value);
                if (n1 == null)
                    continue;

                TCNode n2 = _destNet.NetNode(rel.Key);
                // Warns only when the source node is a TCIntersection and its partner no longer
                // exists; other missing partners are skipped without a message.
                if (_destNet.NetNode(rel.Key) == null)
                {
                    if (n1 is TCIntersection)
                        validationMessages.Add(new NetworkMergeMessageModel
                        {
                            IntersectionId = rel.Key,
                            ScenarioId = _destNet.NetworkID,
                            Message = NetworkMergeMessageType.IntersectionNotPresentInTargetScenario,
                            MessageType = ValidationMessageType.Warning
                        });
                    continue;
                }

                // Gives the same warning when the partner exists but is not a TCIntersection.
                if ((n1 is TCIntersection) && !(n2 is TCIntersection))
                {
                    validationMessages.Add(new NetworkMergeMessageModel
                    {
                        IntersectionId = rel.Key,
                        ScenarioId = _destNet.NetworkID,
                        Message = NetworkMergeMessageType.IntersectionNotPresentInTargetScenario,
                        MessageType = ValidationMessageType.Warning
                    });
                    continue;
                }

                // Control types are compared only when timing is merged. A TCUnsig source over a
                // non-TCUnsig destination reports ControlTypeChnage_SignalizedToUnsignalized. A
                // TCSignal source over a TCUnsig destination reports the reverse. Other source
                // node types give no message.
                if (mergeOptions.Contains(sMergeOptionsEnum.moTiming) && ((n2 is TCUnsig) != (n1 is TCUnsig)))
                {
                    if (n1 is TCUnsig)
                    {
                        validationMessages.Add(new NetworkMergeMessageModel
                        {
                            IntersectionId = rel.Key,
                            ScenarioId = _destNet.NetworkID,
                            Message = NetworkMergeMessageType.ControlTypeChnage_SignalizedToUnsignalized,
                            MessageType = ValidationMessageType.Warning
                        });
                        continue;
                    }

                    if (n1 is TCSignal)
                    {
                        validationMessages.Add(new NetworkMergeMessageModel
                        {
                            IntersectionId = rel.Key,
                            ScenarioId = _destNet.NetworkID,
                            Message = NetworkMergeMessageType.ControlTypeChnage_UnsignalizedToSignalized,
                            MessageType = ValidationMessageType.Warning
                        });
                        continue;
                    }
                }
            }
        }

        //Public function to get a validation messages
        //This function trying to find validation problems for merging new network to existing network
        public List<NetworkMergeMessageModel> GetMergeValidationMessages(SetOf<sMergeOptionsEnum> mergeOptions)
        {
            // Acts as a dry run of the mapping stage. On a failed distance check, only one Error
            // message is returned and nothing is written to the ErrorLog.
            List<NetworkMergeMessageModel> validationMessages = new List<NetworkMergeMessageModel>();

            if (!CheckDistancesBetweenNetworks())
            {
                validationMessages.Add(new NetworkMergeMessageModel
                {
                    IntersectionId = 0,
                    ScenarioId = _destNet.NetworkID,
                    Message = NetworkMergeMessageType.NetworksDistanceExceedsLimit,
                    MessageType = ValidationMessageType.Error
                });
                return validationMessages;
            }

            //First we try to map both networks, by proximity of nodes
            var mapByLocationSourceToDest = new Dictionary<int, int>();
            var mapByLocationDestToSource = new Dictionary<int, int>();
            // Passing false keeps destination nodes in place. The messages reflect only this first
            // proximity mapping, not the links or second-pass matches MergeNetworks would add.
            MapByLocation(mapByLocationSourceToDest, mapByLocationDestToSource, false);

            ValidateMergeForMappedNodes(mapByLocationSourceToDest, mapByLocationDestToSource, validationMessages, mergeOptions);

            return validationMessages;
        }

    }
}
