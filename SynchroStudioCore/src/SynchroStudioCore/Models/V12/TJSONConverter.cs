/*
 * Serializes a TCProject into one compact JSON string and rebuilds a project from such a string.
 * Export walks the object tree (project, networks, nodes, approaches, lane groups, signal time
 * plans with phases, and detector templates), writing each object's FieldMap through MapPersist
 * and calling ReleaseFieldMap straight after. Each scenario object is nested under the "Scenario"
 * key of its owner. Import reads the same shape: the first network is loaded into the project's
 * active network, and each further entry gets a new network. Each child object is created by
 * reflection from the network's Factory.ClassRefs and stored in its owner's array at the id read
 * from its own map.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SynchroStudioCore.Common.MappedFields;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12
{
    public class TJSONConverter
    {
        /// <summary>
        /// Must be set before either method is called. The parameterless constructor leaves it
        /// null, and both methods dereference it.
        /// </summary>
        internal TCProject project;
        
        
        
        public TJSONConverter(){}
        
        
        public TJSONConverter(TCProject aNetwork)
        {
            project = aNetwork;
        }

        /// <summary>
        /// When aCurrentScenarioOnly is true, only the network whose NetworkID matches the active
        /// network's is written, so "Networks" holds one entry. Otherwise every network scenario is
        /// written, in list order.
        /// </summary>
        public string ExportToJSON(Boolean aCurrentScenarioOnly)
        {
            string output = string.Empty;
            Int32 i = 0;
            Int32 j = 0;
            // The project's own mapped fields form the root object, and the "Networks" array hangs
            // below it.
            JObject vJSONProject = MapPersist.MapToJSON(project.FieldMap);
            project.ReleaseFieldMap();

            JArray networks = new JArray();
            vJSONProject.Add("Networks",networks);

            foreach(TCNetwork network in project.NetworkScenarios)
            {
                if (aCurrentScenarioOnly && project.ActiveNetwork.NetworkID != network.NetworkID) continue;

                JObject vJSONNetwork = MapPersist.MapToJSON(network.FieldMap);
                network.ReleaseFieldMap();
                

                JObject networkscenario = MapPersist.MapToJSON(network.networkScenario.FieldMap);
                network.networkScenario.ReleaseFieldMap();
                vJSONNetwork.Add("Scenario",networkscenario);

                // The network object is added to the array before its nodes are filled in. JObject
                // and JArray hold children by reference, so everything added later still appears
                // in the output.
                networks.Add(vJSONNetwork);

                JArray vJSONNodes = new JArray();
                vJSONNetwork.Add("Nodes",vJSONNodes);
                
                //Export each node
                for(i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                {
                    // Node slots run from 1 to MAX_NODE_ID. Slot 0 is never written, and null
                    // slots are skipped.
                    if (network.nodes[i]!= null)
                    {
                        JObject vJSONNode = MapPersist.MapToJSON(network.nodes[i].FieldMap);
                        network.nodes[i].ReleaseFieldMap();
                        
                        JObject nodescenario = MapPersist.MapToJSON(network.nodes[i].nodeScenario.FieldMap);
                        network.nodes[i].nodeScenario.ReleaseFieldMap();
                        vJSONNode.Add("Scenario",nodescenario);

                        vJSONNodes.Add(vJSONNode);

                        JArray vJSONApproachs = new JArray();
                        vJSONNode.Add("Approaches",vJSONApproachs);

                        //export each approacahes
                        for(j = 1; j <= 9; j++)
                        {
                            // Approach slots 1 to 9 are checked, and empty ones are skipped.
                            if (network.nodes[i].mApproachs[j] != null)
                            {
                                JObject vJSONApproach = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].FieldMap);
                                network.nodes[i].mApproachs[j].ReleaseFieldMap();
                                
                                vJSONApproachs.Add(vJSONApproach);

                                JObject approachscenario = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].approachScenario.FieldMap);
                                network.nodes[i].mApproachs[j].approachScenario.ReleaseFieldMap();
                                vJSONApproach.Add("Scenario",approachscenario);

                                JArray vJSONLaneGroups = new JArray();
                                vJSONApproach.Add("LaneGroups",vJSONLaneGroups);

                                // Lane-group slots from LN_U_TURN up to byte value 6 are written,
                                // skipping null ones.
                                for (DirectionEnum k=DirectionEnum.LN_U_TURN; (Byte)k <= 6; k++)
                                {
                                    if (network.nodes[i].mApproachs[j].lngrps[(Byte)k] != null)
                                    {
                                        JObject vJSONLaneGroup = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].lngrps[(Byte)k].FieldMap);
                                        network.nodes[i].mApproachs[j].lngrps[(Byte)k].ReleaseFieldMap();
                               
                                        vJSONLaneGroups.Add(vJSONLaneGroup);

                                        // FTF and FTC are serialized with JToken.FromObject rather
                                        // than through a field map. They sit beside the lane
                                        // group's mapped fields.
                                        vJSONLaneGroup.Add("FTF",JToken.FromObject(network.nodes[i].mApproachs[j].lngrps[(Byte)k].laneGroupScenario.FTF));
                                        vJSONLaneGroup.Add("FTC",JToken.FromObject(network.nodes[i].mApproachs[j].lngrps[(Byte)k].laneGroupScenario.FTC));

                                        JObject lanegroupscenario = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].lngrps[(Byte)k].laneGroupScenario.FieldMap);
                                        network.nodes[i].mApproachs[j].lngrps[(Byte)k].laneGroupScenario.ReleaseFieldMap();
                                        vJSONLaneGroup.Add("Scenario",lanegroupscenario);

                                    }
                                }


                            }
                        }
                        if (network.nodes[i] is TCSignal)
                        {
                          var signalnode = (TCSignal)network.nodes[i];

                                // A time plan shared by several signals is written under only one
                                // of them: the signal whose id is the last entry of FNodeIDs. For
                                // example, with FNodeIDs [4, 9] and FNodeCount 2, node 9 carries
                                // the plan and node 4 does not.
                                if (signalnode.mSignalTimePlan.FNodeIDs[signalnode.mSignalTimePlan.FNodeCount-1] == signalnode.mNodeId){
                                    JObject vJSONTimePlan = MapPersist.MapToJSON(signalnode.mSignalTimePlan.FieldMap);
                                    signalnode.mSignalTimePlan.ReleaseFieldMap();
                                    vJSONNode.Add("TimePlan",vJSONTimePlan);

                                    JObject timeplanscenario = MapPersist.MapToJSON(signalnode.mSignalTimePlan.timePlanScenario.FieldMap);
                                    signalnode.mSignalTimePlan.timePlanScenario.ReleaseFieldMap();
                                    vJSONTimePlan.Add("Scenario",timeplanscenario);

                                    JArray vJSONPhases = new JArray();
                                    // Phases are nested inside the time plan's scenario object,
                                    // not inside the plan itself. The importer reads them from the
                                    // same place.
                                    timeplanscenario.Add("Phases",vJSONPhases);

                                    // Phase slots 1 to 32 are written, skipping null ones.
                                    for (j = 1; j <= 32; j++)
                                    {
                                        if (signalnode.mSignalTimePlan.timePlanScenario.mTimePlanPhases[j] != null)
                                        {
                                            JObject vJSONTimePlanPhase = MapPersist.MapToJSON(signalnode.mSignalTimePlan.timePlanScenario.mTimePlanPhases[j].FieldMap);
                                            signalnode.mSignalTimePlan.timePlanScenario.mTimePlanPhases[j].ReleaseFieldMap();

                                            vJSONPhases.Add(vJSONTimePlanPhase);
                                        }
                                    }
                                }


                        }
                    }
                }
                //Export the detect templates
                JArray vJSONDetectorTemplates = new JArray();
                vJSONNetwork.Add("DetectorTemplates",vJSONDetectorTemplates);
                // Detector template slots 0 to 99 are written. Unlike nodes, slot 0 is included.
                for (i = 0; i < 100; i++)
                {
                    if (network.detectTemplates[i] != null)
                    {
                        JObject vJSONDetectorTemplate = MapPersist.MapToJSON(network.detectTemplates[i].FieldMap);
                        network.detectTemplates[i].ReleaseFieldMap();
                        vJSONDetectorTemplates.Add(vJSONDetectorTemplate);
                    }
                }
            }
            
            // Formatting.None produces compact output with no indentation or line breaks.
            output = vJSONProject.ToString(Newtonsoft.Json.Formatting.None);
            vJSONProject = null;
            return output;
        }

        /// <summary>
        /// Returns the eObjType named by a JSON object's "ObjectType" property.
        /// </summary>
        private delegate eObjType ImportFromJSON_GetObjectType(JObject aObject);


 
        /// <summary>
        /// Loads a JSON string of the shape ExportToJSON produces into project. The project's own
        /// field map is loaded first. Then, for each network: its map, a new network scenario, its
        /// nodes with their approaches, lane groups and optional time plan, and finally any
        /// detector templates. "Networks", "Nodes", "Approaches", "LaneGroups" and, inside a time
        /// plan's scenario, "Phases" are walked with foreach, so a missing one throws. "TimePlan"
        /// and "DetectorTemplates" may be absent.
        /// </summary>
        public void ImportFromJSON(string aJSON)
        {
            Int32 i = 0;
            TCNetwork vNetwork;
            TCNode vNode;
            TCApproach vApproach;
            TCLaneGroup vLaneGroup;
            TCTimePlan vTimePlan;
            TCPhase vTimePlanPhase;
            TNetworkScenario vNetworkSenario;

            ImportFromJSON_GetObjectType vGetObjectType = null;
            Boolean vFirstNetworkDone = false;


            // "ObjectType" must hold the name of an eObjType member as a string.
            // TConversions.StringToEnumeration converts it to the enum.
            vGetObjectType = (JObject aObject) => {
                string oType = (string) aObject.GetValue("ObjectType");
                return TConversions.StringToEnumeration<eObjType>(oType);
            };
            
            JObject vJSONProject = JObject.Parse(aJSON);
            MapPersist.JSONToMap(project.FieldMap,vJSONProject);
            project.ReleaseFieldMap();
            
            foreach (JObject vJSONNetwork in (JArray) vJSONProject.GetValue("Networks"))
            {
                // The first JSON network overwrites the existing active network instead of adding
                // one. Each later entry gets a network from AddNewNetwork, so three entries fill
                // the active network and add two more.
                if (!vFirstNetworkDone)
                {
                    vNetwork = project.ActiveNetwork;
                    vFirstNetworkDone = true;
                }else 
                {
                    vNetwork = project.AddNewNetwork();
                }
                
                MapPersist.JSONToMap(vNetwork.FieldMap,vJSONNetwork);
                vNetwork.ReleaseFieldMap();

                JObject vJSONNetworkScenario = (JObject) vJSONNetwork.GetValue("Scenario");
                
                // A new scenario is built for the network, loaded from "Scenario", and then
                // replaces the network's current networkScenario.
                vNetworkSenario = new TNetworkScenario(vNetwork,vNetwork);
                MapPersist.JSONToMap(vNetworkSenario.FieldMap,vJSONNetworkScenario);
                vNetworkSenario.ReleaseFieldMap();
                vNetwork.networkScenario = vNetworkSenario;
                
                foreach (JToken vJSONNodeItem in (JArray) vJSONNetwork.GetValue("Nodes"))
                {
                    JObject vJSONNode = (JObject) vJSONNodeItem;
                    
                    // The node's class is chosen by its ObjectType. ClassRefs is indexed by the
                    // enum value minus 2, so an enum value of 5 selects ClassRefs[3]. That class
                    // needs a public constructor taking two parameters of the network's runtime
                    // type. If there is none, GetConstructor returns null and the Invoke call
                    // throws NullReferenceException.
                    vNode = (TCNode) (TBaseClass)vNetwork.Factory.ClassRefs[(byte) vGetObjectType(vJSONNode) - 2].GetConstructor(new Type[]{vNetwork.GetType(),
                        vNetwork.GetType()}).Invoke(new object[]{vNetwork, vNetwork});
                    
                    MapPersist.JSONToMap(vNode.FieldMap,(JObject) vJSONNodeItem);
                    vNode.ReleaseFieldMap();
                    // mNodeId is known only after the map load above, so the node can be stored in
                    // nodes only at this point. A later node with the same id replaces it.
                    vNetwork.nodes[vNode.mNodeId] = vNode;

                    JObject vJSONNodeScenario = (JObject) ((JObject) vJSONNodeItem).GetValue("Scenario");
                    MapPersist.JSONToMap(vNode.nodeScenario.FieldMap,vJSONNodeScenario);
                    vNetworkSenario.ReleaseFieldMap();
                    
                    foreach  (JToken vJSONApproachItem in (JArray) ((JObject) vJSONNodeItem).GetValue("Approaches"))
                    {
                        JObject vJSONApproach = (JObject) vJSONApproachItem;
                        
                        // Approaches are built with (node, network) and stored at
                        // mApproachs[mApproachId] once their own map has supplied that id.
                        vApproach = (TCApproach) ((TBaseClass)vNetwork.Factory.ClassRefs[
                            (byte)eObjType.OT_APP - 2].GetConstructor(new Type[]{vNode.GetType(),vNetwork.GetType()}).Invoke(new object[]{vNode, vNetwork}));
                        
                        MapPersist.JSONToMap(vApproach.FieldMap, vJSONApproach);
                        vApproach.ReleaseFieldMap();
                        vNetwork.nodes[vNode.mNodeId].mApproachs[vApproach.mApproachId] = vApproach;
                        
                        foreach (JToken vJSONLaneGroupItem in (JArray) ((JObject) vJSONApproachItem).GetValue("LaneGroups"))
                        {
                            JObject vJSONLaneGroup = (JObject) vJSONLaneGroupItem;
                            vLaneGroup = (TCLaneGroup) (TBaseClass)vNetwork.Factory.
                                ClassRefs[(byte)eObjType.OT_LG - 2].GetConstructor(new Type[]{vApproach.GetType(),vNetwork.GetType()}).
                                Invoke(new object[]{vApproach, vNetwork});
                            
                            MapPersist.JSONToMap(vLaneGroup.FieldMap,(JObject) vJSONLaneGroupItem);
                            vLaneGroup.ReleaseFieldMap();
                            // The slot is the lane group's mLaneGroupDirection as read from JSON,
                            // not its position in the "LaneGroups" array.
                            vNetwork.nodes[vNode.mNodeId].mApproachs[vApproach.mApproachId].lngrps[(Byte)vLaneGroup.mLaneGroupDirection] = vLaneGroup;

                            JObject vJSONLaneGroupScenario = (JObject) ((JObject) vJSONLaneGroupItem).GetValue("Scenario");
                            MapPersist.JSONToMap(vLaneGroup.laneGroupScenario.FieldMap,vJSONLaneGroupScenario);
                            vLaneGroup.laneGroupScenario.ReleaseFieldMap();
                        }
                        
                        JObject vJSONApproachScenario = (JObject) ((JObject) vJSONApproachItem).GetValue("Scenario");
                        MapPersist.JSONToMap(vApproach.approachScenario.FieldMap,vJSONApproachScenario);
                        vApproach.approachScenario.ReleaseFieldMap();
                    }

                    // Only nodes that carried the shared plan at export have "TimePlan". Other
                    // nodes skip this block.
                    if (((JObject) vJSONNodeItem).GetValue("TimePlan") != null)
                    {
                        JObject vJSONTimePLan = (JObject) ((JObject) vJSONNodeItem).GetValue("TimePlan");
                        vTimePlan = (TCTimePlan) (TBaseClass)vNetwork.Factory.
                            ClassRefs[(byte)eObjType.OT_TIME_PLAN - 2].GetConstructor(new Type[]{vNetwork.GetType(),vNetwork.GetType()}).
                            Invoke(new object[]{vNetwork, vNetwork});
                    
                        MapPersist.JSONToMap(vTimePlan.FieldMap,vJSONTimePLan);
                        vTimePlan.ReleaseFieldMap();

                        // Every signal listed in FNodeIDs receives this same plan instance.
                        // NetNode must yield a TCSignal for each listed id, so those signals must
                        // already be in the network when this node is read.
                        for (i = 0; i <= vTimePlan.FNodeCount - 1; i++)
                        {
                            ((TCSignal) vNetwork.NetNode(vTimePlan.FNodeIDs[i])).mSignalTimePlan = vTimePlan;
                        }
                    
                        JObject vJSONTimePLanScenario = (JObject) vJSONTimePLan.GetValue("Scenario");
                        MapPersist.JSONToMap(vTimePlan.timePlanScenario.FieldMap,vJSONTimePLanScenario);
                        vTimePlan.timePlanScenario.ReleaseFieldMap();
                    
                        foreach (JToken vJSONTTimePlanPhaseItem in (JArray) vJSONTimePLanScenario.GetValue("Phases"))
                        {
                            vTimePlanPhase = (TCPhase) (TBaseClass)vNetwork.Factory.
                                ClassRefs[(byte)eObjType.OT_PHASE - 2].GetConstructor(new Type[]{vTimePlan.timePlanScenario.GetType(),vNetwork.GetType()}).
                                Invoke(new object[]{vTimePlan.timePlanScenario, vNetwork});
                            
                            MapPersist.JSONToMap(vTimePlanPhase.FieldMap,(JObject) vJSONTTimePlanPhaseItem);
                            vTimePlanPhase.ReleaseFieldMap();

                            // Each phase is passed to SetPhase and also placed at
                            // mTimePlanPhases[mPhaseId], the array the exporter reads.
                            vTimePlan.timePlanScenario.SetPhase(vTimePlanPhase.mPhaseId, vTimePlanPhase);
                            vTimePlan.timePlanScenario.mTimePlanPhases[vTimePlanPhase.mPhaseId] = vTimePlanPhase;
                        }
                    }
                }

                //Import any detector templates
                JArray vJSONDetectorTemplates = (JArray) vJSONNetwork.GetValue("DetectorTemplates");
                // When "DetectorTemplates" is absent, this network gets no imported templates.
                if (vJSONDetectorTemplates != null)
                {
                    foreach(JObject vJSONDetectorItem in vJSONDetectorTemplates)
                    {
                        // Templates are created through a three-parameter constructor whose last
                        // argument is the int 0. They are then registered with SetTemplate rather
                        // than written into detectTemplates directly.
                        TCDetectTemplate vDetectorTemplate = (TCDetectTemplate) 
                            vNetwork.Factory.ClassRefs[(byte)eObjType.OT_DETECT_TEMPLATE - 2].GetConstructor(new Type[]{vNetwork.GetType(),
                                vNetwork.GetType(), 0.GetType()}).
                            Invoke(new object[]{vNetwork, vNetwork, 0});

                        MapPersist.JSONToMap(vDetectorTemplate.FieldMap, vJSONDetectorItem);
                        vDetectorTemplate.ReleaseFieldMap();
                        vNetwork.SetTemplate(vDetectorTemplate);
                    }
                }
            }
        }
    }
}
