/*
 * Merges a source network into a destination network by pairing intersections that share a
 * location. MergeNetworks first checks that the two networks are close enough, then maps
 * intersections by location, merges intersection data and then timing plans using those maps.
 * Finally it warns about every source intersection or bend that found no partner.
 * ValidateMergeForMappedNodes reports the same unmatched nodes as warnings during validation, but
 * without writing to the project error log.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System.Collections.Generic;
using SynchroStudioCore.Synchro.Interfaces;

namespace SynchroStudioCore.Synchro.Models
{
    public class SameLocationNetworkMerger : LocationNetworkMerger, ISynNetworkMerger
    {
        public SameLocationNetworkMerger(TSNetwork sourceNet, TSNetwork destNet)
            : base(sourceNet, destNet)
        {

        }

        /// <summary>
        /// Returns Success false only when the distance check fails. Unmatched nodes add warnings
        /// but still end with Success true.
        /// </summary>
        public override NetworkMergeResult MergeNetworks(SetOf<sMergeOptionsEnum> mergeOptions)
        {
            NetworkMergeResult result = new NetworkMergeResult
                                        {
                                            Success = false
                                        };

            // These four maps are filled and read by the base-class steps below. The same-geometry
            // pair is what later decides which source nodes count as merged.
            Dictionary<int, int> sourceToDestIntersectionDict = new Dictionary<int, int>();
            Dictionary<int, int> destToSourceIntersectionDict = new Dictionary<int, int>();
            Dictionary<int, int> sameGeometrySourceDest = new Dictionary<int, int>();
            Dictionary<int, int> sameGeometryDestSource = new Dictionary<int, int>();

            // Networks that are too far apart are never mapped or merged. The result then carries
            // only the distance error.
            if (!CheckDistancesBetweenNetworks())
            {
                LogDistanceExceedsLimitError(result.MergeMessages);
                return result;
            }

            //Use the intersection's geometry to decide which intersections are the same.
            MapByLocation(sameGeometrySourceDest, sourceToDestIntersectionDict);

            //intersections
            MergeIntersections(sameGeometrySourceDest, sameGeometryDestSource, destToSourceIntersectionDict, mergeOptions, false, result.MergeMessages);

            //timeplans
            MergeTimePlans(sameGeometrySourceDest, sameGeometryDestSource, mergeOptions);

            //once we have finished the new merges, add messaging for left overs
            for (int i = 1; i <= _sourceNet.mMaxNodeId; i++)
            {
                // Node ids run from 1 to mMaxNodeId inclusive. Unused ids give null and are
                // skipped.
                TCNode sourceNet = _sourceNet.NetNode(i);
                // Only intersections and bends with no same-geometry partner get a warning. Other
                // node kinds are ignored.
                if (sourceNet != null && !sameGeometrySourceDest.ContainsKey(i) && sourceNet.IsIntersectionOrBend())
                {
                    // ConvertFromUtf32(34) is a double-quote character, so the scenario name
                    // appears in quotes in the log text.
                    string msg = "Scenario " + char.ConvertFromUtf32(34) + _destNet.networkScenario.ScenarioName + char.ConvertFromUtf32(34) + ", Node #" + GrapHelpUnitUnit.dStr(i) + " Not present or moved in current scenario, data not merged.";
                    // The warning goes to the project error log as well as into the returned
                    // result.
                    _sourceNet.project.ProjectModel.ErrorLog.AddError("Merge", msg);
                    result.MergeMessages.Add(new NetworkMergeMessageModel
                                             {
                                                 IntersectionId = i,
                                                 ScenarioId = _destNet.NetworkID,
                                                 MessageType = ValidationMessageType.Warning,
                                                 Message = NetworkMergeMessageType.IntersectionNotPresentInTargetScenario
                                             });
                }

            }

            result.Success = true;
            return result;
        }

        /// <summary>
        /// The base validation runs first, so its messages come before the unmatched-node warnings
        /// appended here.
        /// </summary>
        protected override void ValidateMergeForMappedNodes(Dictionary<int, int> sameGeometrySourceDest, Dictionary<int, int> sameGeometryDestSource, IList<NetworkMergeMessageModel> validationMessages, SetOf<sMergeOptionsEnum> mergeOptions)
        {
            base.ValidateMergeForMappedNodes(sameGeometrySourceDest, sameGeometryDestSource, validationMessages, mergeOptions);

            //add messaging for left overs
            for (int i = 1; i <= _sourceNet.mMaxNodeId; i++)
            {
                TCNode sourceNet = _sourceNet.NetNode(i);
                if (sourceNet != null && !sameGeometrySourceDest.ContainsKey(i) && sourceNet.IsIntersectionOrBend())
                {
                    // Mirrors the warning in MergeNetworks but only records it in the list; the
                    // project error log is left untouched.
                    validationMessages.Add(new NetworkMergeMessageModel
                                           {
                                               IntersectionId = i,
                                               ScenarioId = _destNet.NetworkID,
                                               Message = NetworkMergeMessageType.IntersectionNotPresentInTargetScenario,
                                               MessageType = ValidationMessageType.Warning
                                           });
                }
            }
        }
    }
}
