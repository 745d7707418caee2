/*
 * Converts a TCProject's object tree to a compact JSON string and rebuilds that tree from such a
 * string. Export walks the project, then its networks, nodes, approaches and lane groups, and then
 * the time plans on signal nodes and the detector templates. Each object's FieldMap is turned into
 * a JObject through MapPersist, and ReleaseFieldMap is called on it right after. Each object's
 * scenario is nested under a "Scenario" key. Import reads the same layout back, creating objects
 * by reflection through NetworkUnitUnit.classrefs before it fills their field maps. Both
 * directions dereference this.project, so it must be set before either is called.
 */
using System;
using Newtonsoft.Json.Linq;

using SynchroStudio.Models.V12.Core;
using MappedFields;
using CommonConversions;

using V12JSONConverter;

namespace V12JSONConverter
{
	public class TJSONConverter
	{

		internal TCProject project;

        /// <summary>
        /// Import uses this to read an object's "ObjectType" string as an eObjType value, which
        /// selects the node class to construct.
        /// </summary>
        private delegate eObjType ImportFromJSON_GetObjectType(JObject aObject);

        /// <summary>
        /// This leaves project null, so it must be assigned through the internal field before any
        /// export or import.
        /// </summary>
        public TJSONConverter()
        {
        }

        public TJSONConverter(TCProject aNetwork)
        {
            this.project = aNetwork;
        }

      /// <summary>
      /// When aCurrentScenarioOnly is true, only the network whose NetworkID matches the active
      /// network's is written; otherwise every network scenario is written.
      /// </summary>
      public string ExportToJSON(bool aCurrentScenarioOnly)
        {
            string result = String.Empty;
            int tmpIndex = 0;
            int tmpLaneGrpIndex = 0;
            GrapHelpUnit.DirectionEnum tmpDirEnum;

            JObject root;
            JArray networks, nodes, approach, laneGroups, detectorTemplates, phases;
            JObject network, node, approaches, laneGrp, laneGrpScenario, timePlan, tpScenario, detectorTemplate, phase;

            // The project's own fields become the root object, and the "Networks" array is added
            // alongside them.
            root = MapPersist.MapToJSON(this.project.FieldMap);
            this.project.ReleaseFieldMap();
            networks = new JArray();
            root.Add("Networks", networks);

            foreach (TCNetwork tmpNetwork in this.project.NetworkScenarios)
            {
                if ((aCurrentScenarioOnly) && (this.project.ActiveNetwork.NetworkID != tmpNetwork.NetworkID))
                {
                    continue;
                } // else the network passed above

                network = MapPersist.MapToJSON(tmpNetwork.FieldMap);
                tmpNetwork.ReleaseFieldMap();
                // Scenario data sits under the owner's "Scenario" key, which is the same key
                // ImportFromJSON reads back.
                JObject tmpNetworkScenario = MapPersist.MapToJSON(tmpNetwork.networkScenario.FieldMap);
                tmpNetwork.networkScenario.ReleaseFieldMap();
                network.Add("Scenario", tmpNetworkScenario);

                networks.Add(network);

                nodes = new JArray();
                network.Add("Nodes", nodes);

                // Node slots are scanned from 1 through MAX_NODE_ID inclusive, and null slots are
                // skipped, so only existing nodes are written.
                tmpIndex = 1;
                while (tmpIndex<= GrapHelpUnit.GrapHelpUnitUnit.MAX_NODE_ID)
                {
                    if (tmpNetwork.nodes[tmpIndex] != null)
                    {
                        node = MapPersist.MapToJSON(tmpNetwork.nodes[tmpIndex].FieldMap);
                        tmpNetwork.nodes[tmpIndex].ReleaseFieldMap();
                        JObject tmpNodeScenario = MapPersist.MapToJSON(tmpNetwork.nodes[tmpIndex].nodeScenario.FieldMap);
                        tmpNetwork.nodes[tmpIndex].nodeScenario.ReleaseFieldMap();
                        node.Add("Scenario", tmpNodeScenario);

                        nodes.Add(node);

                        approach = new JArray();
                        node.Add("Approaches", approach);

                        // Here tmpLaneGrpIndex counts approach slots 1 through 9; later the same
                        // variable counts phase slots.
                        tmpLaneGrpIndex = 1;
                        while (tmpLaneGrpIndex <= 9)
                        {
                            if(tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex] != null)
                            {
                                approaches = MapPersist.MapToJSON(tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex].FieldMap);
                                tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex].ReleaseFieldMap();
                                approach.Add(approaches);
                                JObject tmpApproachScenario = MapPersist.MapToJSON(tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex].approachScenario.FieldMap);
                                tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex].approachScenario.ReleaseFieldMap();
                                approaches.Add("Scenario", tmpApproachScenario);

                                laneGroups = new JArray();
                                approaches.Add("LaneGroups", laneGroups);
                                // The loop steps through the direction enum by its byte value,
                                // from LN_U_TURN up to 6 inclusive, and that byte value also
                                // indexes lngrps.
                                for (tmpDirEnum = GrapHelpUnit.DirectionEnum.LN_U_TURN; (byte)tmpDirEnum <= 6;
                                    tmpDirEnum = (GrapHelpUnit.DirectionEnum)(((byte)tmpDirEnum) + 1))
                                {
                                    if (tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex].lngrps[(byte)tmpDirEnum] != null)
                                    {
                                        laneGrp = MapPersist.MapToJSON(
                                           tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex].lngrps[(byte)tmpDirEnum].FieldMap);
                                        tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex].lngrps[(byte)tmpDirEnum].ReleaseFieldMap();
                                        laneGroups.Add(laneGrp);
                                        // FTF and FTC from the lane group scenario are written as
                                        // extra keys on the lane group object itself;
                                        // ImportFromJSON does not read these two keys.
                                        laneGrp.Add("FTF", JToken.FromObject(tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex].lngrps[(byte)tmpDirEnum].laneGroupScenario.FTF));
                                        laneGrp.Add("FTC", JToken.FromObject(tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex].lngrps[(byte)tmpDirEnum].laneGroupScenario.FTC));
                                        laneGrpScenario = MapPersist.MapToJSON(
                                            tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex].lngrps[(byte)tmpDirEnum].laneGroupScenario.FieldMap);
                                        tmpNetwork.nodes[tmpIndex].mApproachs[tmpLaneGrpIndex].lngrps[(byte)tmpDirEnum].laneGroupScenario.ReleaseFieldMap();
                                        laneGrp.Add("Scenario", laneGrpScenario);
                                    }
                                } // end for each directional lane group
                            } // end for each lane group
                            tmpLaneGrpIndex++;
                        } // end for laneGroup

                        if (tmpNetwork.nodes[tmpIndex] is TCSignal)
                        { // into signal node for signal time plan storage.
                            TCSignal tmpSignalNode = (TCSignal)(tmpNetwork.nodes[tmpIndex]);
                            // A time plan can list several nodes in FNodeIDs, and it is written
                            // only under the node listed last, so it appears once. For example,
                            // with FNodeIDs {4, 7} and FNodeCount 2, the plan is written only
                            // under node 7's "TimePlan" key.
                            if (tmpSignalNode.mSignalTimePlan.FNodeIDs[tmpSignalNode.mSignalTimePlan.FNodeCount-1] == tmpSignalNode.mNodeId)
                            { // if it's the last then save it else no because it is already saved
                                timePlan = MapPersist.MapToJSON(tmpSignalNode.mSignalTimePlan.FieldMap);
                                tmpSignalNode.mSignalTimePlan.ReleaseFieldMap();
                                node.Add("TimePlan", timePlan);
                                tpScenario = MapPersist.MapToJSON(tmpSignalNode.mSignalTimePlan.timePlanScenario.FieldMap);
                                tmpSignalNode.mSignalTimePlan.timePlanScenario.ReleaseFieldMap();
                                timePlan.Add("Scenario", tpScenario);
                                
                                phases = new JArray();
                                // Phases are nested inside the time plan's scenario object, not
                                // the time plan itself, and import looks for them in the same
                                // place.
                                tpScenario.Add("Phases", phases);
                                tmpLaneGrpIndex = 1;
                                // Phase slots 1 through 32 are scanned, and empty slots are
                                // skipped.
                                while (tmpLaneGrpIndex <= 32)
                                {
                                    if(tmpSignalNode.mSignalTimePlan.timePlanScenario.mTimePlanPhases[tmpLaneGrpIndex] != null)
                                    {
                                        phase = MapPersist.MapToJSON(tmpSignalNode.mSignalTimePlan.timePlanScenario.mTimePlanPhases[tmpLaneGrpIndex].FieldMap);
                                        tmpSignalNode.mSignalTimePlan.timePlanScenario.mTimePlanPhases[tmpLaneGrpIndex].ReleaseFieldMap();
                                        phases.Add(phase);
                                    }
                                    tmpLaneGrpIndex++;
                                } // end for phases
                            }
                            // else do nothing with the current time plan
                        }
                    }
                    tmpIndex++;
                }

                detectorTemplates = new JArray();
                network.Add("DetectorTemplates", detectorTemplates);
                // Detector template slots are indexed from 0 through 99, unlike nodes and phases,
                // whose slots start at 1.
                tmpIndex = 0;
                while(tmpIndex < 100)
                {
                    if (tmpNetwork.detectTemplates[tmpIndex] != null)
                    {
                        detectorTemplate = MapPersist.MapToJSON(tmpNetwork.detectTemplates[tmpIndex].FieldMap);
                        tmpNetwork.detectTemplates[tmpIndex].ReleaseFieldMap();
                        detectorTemplates.Add(detectorTemplate);
                    }
                    tmpIndex++;
                }
            }

            // Formatting.None yields a single line with no indentation.
            result = root.ToString(Newtonsoft.Json.Formatting.None);
            root = null;

            return result;
        }

        /// <summary>
        /// The input is expected to follow ExportToJSON's layout. The project's own fields are
        /// filled first, and each network then rebuilds its nodes, approaches, lane groups, time
        /// plans and detector templates in that order.
        /// </summary>
        public void ImportFromJSON(string aJSON)
        {
            int tmpIndex = 0;
            TCNetwork tmpNetwork;
            TCNode tmpNode;
            TCApproach tmpApproach;
            TCLaneGroup tmpLaneGrp;
            TCTimePlan tmpTimePlan;
            TCPhase tmpPhase;
            TNetworkScenario tmpNetScenario;

            ImportFromJSON_GetObjectType tmpJSONGetObjectType = null;
            // The "ObjectType" string is converted to the enum through
            // TConversions.StringToEnumeration.
            tmpJSONGetObjectType = delegate (JObject aObject) { string tmpObjectTypeStr = string.Empty; 
                return (eObjType)(TConversions.StringToEnumeration<eObjType>((string)aObject.GetValue("ObjectType"))); };
            // This flag marks whether the first network has been handled yet, which controls
            // whether the active network is reused or a new one is created.
            bool skip1st = false;
            JObject root = JObject.Parse(aJSON);
            MapPersist.JSONToMap(this.project.FieldMap, root);
            this.project.ReleaseFieldMap();

            foreach (JObject network in (JArray)root.GetValue("Networks"))
            {
                // The first network overwrites the project's existing active network, and each
                // later one is added through AddNewNetwork. For example, three entries in
                // "Networks" fill the active network and create two new ones.
                if (!skip1st)
                {
                    tmpNetwork = this.project.ActiveNetwork;
                    skip1st = true;
                }
                else
                {
                    tmpNetwork = this.project.AddNewNetwork();
                }

                MapPersist.JSONToMap(tmpNetwork.FieldMap, network);
                tmpNetwork.ReleaseFieldMap();
                JObject tmpNetworkScenario = (JObject)network.GetValue("Scenario");
                // A new scenario object is built, filled and then assigned, replacing the
                // network's previous scenario.
                tmpNetScenario = new TNetworkScenario(tmpNetwork, tmpNetwork);
                MapPersist.JSONToMap(tmpNetScenario.FieldMap, tmpNetworkScenario);
                tmpNetScenario.ReleaseFieldMap();
                tmpNetwork.networkScenario = tmpNetScenario;
                
                foreach (JToken nodeIter in (JArray)network.GetValue("Nodes"))
                {
                    JObject jNode = (JObject)nodeIter;
                    // The node class is picked from classrefs at the ObjectType enum value minus
                    // 2; for example, a value of 2 selects classrefs[0]. The class must have a
                    // constructor taking two parameters of the network's runtime type.
                    tmpNode = (TCNode) NetworkUnitUnit.classrefs[((int)(tmpJSONGetObjectType(jNode) - 2))].
                                        GetConstructor(new [] {tmpNetwork.GetType(), tmpNetwork.GetType()}).Invoke(new object[] { tmpNetwork, tmpNetwork });

                    MapPersist.JSONToMap(tmpNode.FieldMap, (JObject)nodeIter);
                    tmpNode.ReleaseFieldMap();
                    // The node is stored only after its field map is filled, because mNodeId comes
                    // from the JSON.
                    tmpNetwork.nodes[tmpNode.mNodeId] = tmpNode;
                    JObject jNodeScenario = (JObject)((JObject)nodeIter).GetValue("Scenario");
                    MapPersist.JSONToMap(tmpNode.nodeScenario.FieldMap, jNodeScenario);
                    tmpNetScenario.ReleaseFieldMap();

                    foreach (JToken approachIter in (JArray)((JObject)nodeIter).GetValue("Approaches"))
                    {
                        // Approaches use classrefs[3] with a (node, network) constructor, and each
                        // is placed in its node's slot given by mApproachId from the JSON.
                        tmpApproach = (TCApproach)NetworkUnitUnit.classrefs[3].
                                        GetConstructor(new[] { tmpNode.GetType(), tmpNetwork.GetType() }).Invoke(new object[] { tmpNode, tmpNetwork });

                        MapPersist.JSONToMap(tmpApproach.FieldMap, (JObject)approachIter);
                        tmpApproach.ReleaseFieldMap();
                        tmpNetwork.nodes[tmpNode.mNodeId].mApproachs[tmpApproach.mApproachId] = tmpApproach;

                        foreach (JToken laneGroupIter in (JArray)((JObject)approachIter).GetValue("LaneGroups"))
                        {
                            // Lane groups use classrefs[4], and each one's lngrps slot is the byte
                            // value of the mLaneGroupDirection read from the JSON, which matches
                            // the indexing used on export.
                            tmpLaneGrp = (TCLaneGroup)NetworkUnitUnit.classrefs[4].
                                        GetConstructor(new[] { tmpApproach.GetType(), tmpNetwork.GetType() }).Invoke(new object[] { tmpApproach, tmpNetwork });
                            MapPersist.JSONToMap(tmpLaneGrp.FieldMap, (JObject)laneGroupIter);
                            tmpLaneGrp.ReleaseFieldMap();
                            tmpNetwork.nodes[tmpNode.mNodeId].mApproachs[tmpApproach.mApproachId].lngrps[(byte)tmpLaneGrp.mLaneGroupDirection] = tmpLaneGrp;

                            JObject tmpLaneGrpScenario = (JObject)((JObject)laneGroupIter).GetValue("Scenario");
                            MapPersist.JSONToMap(tmpLaneGrp.laneGroupScenario.FieldMap, tmpLaneGrpScenario);
                            tmpLaneGrp.laneGroupScenario.ReleaseFieldMap();
                        }
                        // The approach scenario is filled only after all of the approach's lane
                        // groups have been created.
                        JObject tmpApproachScenario = (JObject)((JObject)approachIter).GetValue("Scenario");
                        MapPersist.JSONToMap(tmpApproach.approachScenario.FieldMap, tmpApproachScenario);
                        tmpApproach.approachScenario.ReleaseFieldMap();
                    }

                    // Only nodes that carried a "TimePlan" key create a plan, which on export is
                    // the last node listed in each plan's FNodeIDs.
                    if(((JObject)nodeIter).GetValue("TimePlan") != null)
                    {
                        JObject timePlan = (JObject)((JObject)nodeIter).GetValue("TimePlan");
                        tmpTimePlan = (TCTimePlan) NetworkUnitUnit.classrefs[9].
                                        GetConstructor(new[] { tmpNetwork.GetType(), tmpNetwork.GetType() }).Invoke(new object[] { tmpNetwork, tmpNetwork });
                        MapPersist.JSONToMap(tmpTimePlan.FieldMap, timePlan);
                        tmpTimePlan.ReleaseFieldMap();

                        tmpIndex = 0;
                        // The same plan object is attached to every node listed in FNodeIDs, which
                        // restores the sharing that export wrote once. NetNode must return a
                        // TCSignal for each ID, and recentTP is set to the first listed ID.
                        while (tmpIndex <= tmpTimePlan.FNodeCount-1)
                        {
                            ((TCSignal)(tmpNetwork.NetNode(tmpTimePlan.FNodeIDs[tmpIndex]) )).mSignalTimePlan = tmpTimePlan;
                            TimePlanUnitUnit.recentTP = tmpTimePlan.FNodeIDs[0];
                                                
                            tmpIndex++;
                        }


                        JObject tmpTimePlanScenario = (JObject)timePlan.GetValue("Scenario");
                        MapPersist.JSONToMap(tmpTimePlan.timePlanScenario.FieldMap, tmpTimePlanScenario);
                        tmpTimePlan.timePlanScenario.ReleaseFieldMap();

                        // Phases are read from the time plan scenario object, matching where
                        // ExportToJSON nests them.
                        foreach (JToken phaseIter in (JArray)tmpTimePlanScenario.GetValue("Phases"))
                        {
                            tmpPhase = (TCPhase)NetworkUnitUnit.classrefs[8].
                                        GetConstructor(new [] { tmpTimePlan.timePlanScenario.GetType(), tmpNetwork.GetType() }).Invoke(new object[] { tmpTimePlan.timePlanScenario, tmpNetwork });
                            MapPersist.JSONToMap(tmpPhase.FieldMap, (JObject)phaseIter);
                            tmpPhase.ReleaseFieldMap();
                            // Each phase is registered through SetPhase and is also written
                            // directly into mTimePlanPhases at its mPhaseId.
                            tmpTimePlan.timePlanScenario.SetPhase(tmpPhase.mPhaseId, tmpPhase);
                                                        
                            tmpTimePlan.timePlanScenario.mTimePlanPhases[tmpPhase.mPhaseId] = tmpPhase;
                        }
                    }
                }

                JArray detectorTemplates = (JArray)network.GetValue("DetectorTemplates");
                // A missing "DetectorTemplates" key is tolerated, and the network then keeps no
                // imported templates.
                if(detectorTemplates != null)
                {
                    foreach (JObject detectorTemplateIter in detectorTemplates)
                    {
                        // Templates use classrefs[10] with a (network, network, int) constructor
                        // called with 0. SetTemplate then receives the template after its fields
                        // are filled from the JSON.
                        TCDetectTemplate tmpDetectTemplate = (TCDetectTemplate)NetworkUnitUnit.classrefs[10].
                                                                GetConstructor(new [] { tmpNetwork.GetType(), tmpNetwork.GetType(),typeof (int) }).Invoke(new object[] { tmpNetwork, tmpNetwork, 0 } );
                        MapPersist.JSONToMap(tmpDetectTemplate.FieldMap, detectorTemplateIter);
                        tmpDetectTemplate.ReleaseFieldMap();
                        tmpNetwork.SetTemplate(tmpDetectTemplate);
                    }
                }
            }
        }
    }
}
