/*
 * Serializes a TCNetwork to one JSON text and rebuilds one from such text. Both directions walk
 * the same hierarchy: network, nodes, approaches, lane groups, the per-scenario data of each,
 * shared signal time plans with their per-scenario phases, the network scenarios, and detector
 * templates. Export turns each object's FieldMap into a JObject through MapPersist and nests
 * children under fixed keys such as "Nodes", "Approaches", "LaneGroups", "Scenarios", "TimePlan"
 * and "Phases". Import reads the same keys, creates objects by reflection from their ObjectType,
 * and merges per-scenario data into scenario entries the owning objects already hold. Both methods
 * read and write the network field, so it must be set before either is called.
 */
using System;
using SynchroStudioCore.Common.MappedFields;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V11.Core;
using SynchroStudioCore.Models.V11.Scenario;
using Newtonsoft.Json.Linq;

namespace SynchroStudioCore.Models.V11
{
    using TCNetwork = Core.TCNetwork;
    using TCNode = Core.TCNode;
    using TCSignal = Core.TCSignal;
    using TCApproach = Core.TCApproach;
    using TCLaneGroup = Core.TCLaneGroup;
    using TCTimePlan = Core.TCTimePlan;
    using TCPhase = Core.TCPhase;
    using TCDetectTemplate = Core.TCDetectTemplate;
    public class TJSONConverter
    {
        /// <summary>
        /// The network that both export and import operate on; it is set by the one-argument
        /// constructor or by code in the same assembly.
        /// </summary>
        internal TCNetwork network;

        public TJSONConverter()
        {
        }

        public TJSONConverter(TCNetwork aNetwork)
        {
            network = aNetwork;
        }

        /// <summary>
        /// Builds the whole tree in memory and returns it as one JSON string. When
        /// aCurrentScenarioOnly is true, each "Scenarios" array holds only entries whose scenarioID
        /// equals network.CurrentScenarioID; otherwise it holds one entry per network scenario, in
        /// the order of network.scenarios.dict.Values.
        /// </summary>
        public string ExportToJSON(bool aCurrentScenarioOnly)
        {
            var jsonText = string.Empty;
            var i = 0;
            var j = 0;

            // Each FieldMap read here is followed by ReleaseFieldMap on the same object, so every
            // map is released as soon as it has been copied into JSON.
            var rootObj = MapPersist.MapToJSON(network.FieldMap);
            network.ReleaseFieldMap();

            var nodeArray = new JArray();
            rootObj.Add("Nodes", nodeArray);
            // Node ids run from 1 to MAX_NODE_ID inclusive, so slot 0 is never read and
            // network.nodes needs at least MAX_NODE_ID + 1 slots; empty slots are skipped, which
            // keeps the "Nodes" array in ascending id order.
            for (i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
            {
                if (network.nodes[i] != null)
                {
                    var nodeObj = MapPersist.MapToJSON(network.nodes[i].FieldMap);
                    network.nodes[i].ReleaseFieldMap();
                    nodeArray.Add(nodeObj);

                    var approachArray = new JArray();
                    nodeObj.Add("Approaches", approachArray);

                    // Approach slots 1 through 9 are visited, and slot 0 is skipped in the same
                    // way as node slot 0.
                    for (j = 1; j <= 9; j++)
                    {
                        if (network.nodes[i].mApproachs[j] != null)
                        {
                            var approachObj = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].FieldMap);
                            network.nodes[i].mApproachs[j].ReleaseFieldMap();
                            approachArray.Add(approachObj);

                            var lngrpArray = new JArray();
                            approachObj.Add("LaneGroups", lngrpArray);
                            // Lane groups are indexed by the byte value of their direction,
                            // visited from LN_U_TURN up to value 6 inclusive; the loop counter is
                            // the enum itself, incremented as a number.
                            for (var cDir = DirectionEnum.LN_U_TURN; (byte)cDir <= 6; cDir++)
                            {
                                if (network.nodes[i].mApproachs[j].lngrps[(byte)cDir] != null)
                                {
                                    var lngrpObj = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].lngrps[(byte)cDir].FieldMap);
                                    network.nodes[i].mApproachs[j].lngrps[(byte)cDir].ReleaseFieldMap();
                                    lngrpArray.Add(lngrpObj);

                                    var lngrpScenArray = new JArray();
                                    lngrpObj.Add("Scenarios", lngrpScenArray);
                                    // FTF and FTC are written once per lane group, as properties
                                    // of the lane group object, taken from the first scenario that
                                    // passes the filter. Import falls back to these values for any
                                    // lane group scenario entry that lacks its own FTF or FTC.
                                    var bRevealedCounts = false;
                                    foreach (var selS in network.scenarios.dict.Values)
                                    {
                                        var scenario = selS;
                                        if (!aCurrentScenarioOnly || scenario.scenarioID == network.CurrentScenarioID)
                                        {
                                            if (!bRevealedCounts)
                                            {
                                                lngrpObj.Add("FTF", JToken.FromObject(network.nodes[i].mApproachs[j].lngrps[(byte)cDir].scenarios.Lookup(scenario.scenarioID).FTF));
                                                lngrpObj.Add("FTC", JToken.FromObject(network.nodes[i].mApproachs[j].lngrps[(byte)cDir].scenarios.Lookup(scenario.scenarioID).FTC));
                                                bRevealedCounts = true;
                                            }
                                            var lngrpScenObj = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].lngrps[(byte)cDir].scenarios.Lookup(scenario.scenarioID).FieldMap);
                                            network.nodes[i].mApproachs[j].lngrps[(byte)cDir].scenarios.Lookup(scenario.scenarioID).ReleaseFieldMap();
                                            lngrpScenArray.Add(lngrpScenObj);
                                        }
                                    }
                                }
                            }

                            // Approach scenario data is written after all lane groups, under the
                            // approach's own "Scenarios" key, with the same filter.
                            var appScenArray = new JArray();
                            approachObj.Add("Scenarios", appScenArray);
                            foreach (var selS in network.scenarios.dict.Values)
                            {
                                var scenario = selS;
                                if (!aCurrentScenarioOnly || scenario.scenarioID == network.CurrentScenarioID)
                                {
                                    var appScenObj = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].scenarios.Lookup(scenario.scenarioID).FieldMap);
                                    network.nodes[i].mApproachs[j].scenarios.Lookup(scenario.scenarioID).ReleaseFieldMap();
                                    appScenArray.Add(appScenObj);
                                }
                            }
                        }
                    }

                    // Node-level scenarios go under the node's "Scenarios" key after all of its
                    // approaches.
                    var nodeScenArray = new JArray();                    
                    nodeObj.Add("Scenarios", nodeScenArray);
                    foreach (var selS in network.scenarios.dict.Values)
                    {
                        var scenario = selS;
                        if (!aCurrentScenarioOnly || scenario.scenarioID == network.CurrentScenarioID)
                        {
                            var nodeScenObj = MapPersist.MapToJSON(network.nodes[i].scenarios.Lookup(scenario.scenarioID).FieldMap);
                            network.nodes[i].scenarios.Lookup(scenario.scenarioID).ReleaseFieldMap();
                            nodeScenArray.Add(nodeScenObj);
                        }
                    }

                    if (network.nodes[i] is TCSignal)
                    {
                        var sig = (TCSignal)network.nodes[i];
                        // Several signals can share one time plan, and all of them are listed in
                        // FNodeIDs. The plan is written only under the signal whose id is the last
                        // entry, so it appears once in the output. Example: FNodeIDs [4, 7] with
                        // FNodeCount 2 writes the plan only under node 7, and node 4 gets no
                        // "TimePlan" key. This check needs FNodeCount to be at least 1.
                        if (sig.mSignalTimePlan.FNodeIDs[sig.mSignalTimePlan.FNodeCount - 1] == sig.mNodeId)
                        {
                            var tpObj = MapPersist.MapToJSON(sig.mSignalTimePlan.FieldMap);
                            sig.mSignalTimePlan.ReleaseFieldMap();
                            nodeObj.Add("TimePlan", tpObj);

                            var tpScenArray = new JArray();                            
                            tpObj.Add("Scenarios", tpScenArray);
                            foreach (var selS in network.scenarios.dict.Values)
                            {
                                var scenario = selS;
                                if (!aCurrentScenarioOnly || scenario.scenarioID == network.CurrentScenarioID)
                                {
                                    var tpScenObj = MapPersist.MapToJSON(sig.mSignalTimePlan.scenarios.Lookup(scenario.scenarioID).FieldMap);
                                    sig.mSignalTimePlan.scenarios.Lookup(scenario.scenarioID).ReleaseFieldMap();
                                    tpScenArray.Add(tpScenObj);

                                    var phaseArray = new JArray();
                                    tpScenObj.Add("Phases", phaseArray);

                                    // The phase loop reuses j for phase slots 1 through 32; the
                                    // approach loop has already finished by this point, so the
                                    // shared counter does not clash.
                                    for (j = 1; j <= 32; j++)
                                    {
                                        if (sig.mSignalTimePlan.scenarios.Lookup(scenario.scenarioID).mTimePlanPhases[j] != null)
                                        {
                                            var phaseObj = MapPersist.MapToJSON(sig.mSignalTimePlan.scenarios.Lookup(scenario.scenarioID).mTimePlanPhases[j].FieldMap);
                                            sig.mSignalTimePlan.scenarios.Lookup(scenario.scenarioID).mTimePlanPhases[j].ReleaseFieldMap();
                                            phaseArray.Add(phaseObj);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Network scenarios are written after all nodes, under the root "Scenarios" key, which
            // import reads first.
            var scenariosArray = new JArray();            
            rootObj.Add("Scenarios", scenariosArray);
            foreach (var selS in network.scenarios.dict.Values)
            {
                var scenario = selS;
                if (!aCurrentScenarioOnly || scenario.scenarioID == network.CurrentScenarioID)
                {
                    var scenObj = MapPersist.MapToJSON(scenario.FieldMap);
                    scenario.ReleaseFieldMap();
                    scenariosArray.Add(scenObj);
                }
            }

            var templatesArray = new JArray();
            rootObj.Add("DetectorTemplates", templatesArray);
            // Detector template slots 0 through 99 are scanned. Unlike nodes and approaches, slot
            // 0 is included.
            for (i = 0; i < 100; i++)
            {
                if (network.detectTemplates[i] != null)
                {
                    var templateObj = MapPersist.MapToJSON(network.detectTemplates[i].FieldMap);
                    network.detectTemplates[i].ReleaseFieldMap();
                    templatesArray.Add(templateObj);
                }
            }
            // Formatting.None writes the JSON on a single line with no indentation.
            jsonText = rootObj.ToString(Newtonsoft.Json.Formatting.None);
            rootObj = null;

            return jsonText;
        }

        /// <summary>
        /// Expects text shaped like ExportToJSON output and merges it into network. Root fields are
        /// mapped, the network's scenarios are replaced when the text lists any, and nodes and
        /// templates are placed into their slots by id. Per-scenario data is copied only into
        /// scenarios that both the network and the owning object already have. "Scenarios" and
        /// "Nodes" must be present at the root, while "DetectorTemplates" may be missing.
        /// </summary>
        public void ImportFromJSON(string aJSON)
        {
            var i = 0;

            // The getObjectType function is needed in order to determine if
            // an object is a TCNode or TCSignal since the JSON for them is
            // identical with the exception of the ObjectType property.
            var getObjectType =
                new ImportFromJSON_GetObjectType((aObject) =>
                {
                    // The ObjectType string property is converted to an eObjType value. The result
                    // selects the class to construct for every node, approach, lane group, time
                    // plan, phase and template below.
                    return TConversions.StringToEnumeration<eObjType>((string)aObject.GetValue("ObjectType"));
                });

            // some old instances store IntDelay as an average not a total. this is
            //   too hard to handle in an import, so just mapping this old field to the
            //   new totals field
            aJSON = aJSON.Replace("giAverageDelay", "giIntDelay");

            var rootObj = JObject.Parse(aJSON);
            MapPersist.JSONToMap(network.FieldMap, rootObj);
            network.ReleaseFieldMap();

            var scenariosArray = (JArray)rootObj.GetValue("Scenarios");
            // Existing network scenarios are cleared only when the text lists at least one; an
            // empty array keeps the current scenarios. Imported scenarios are then added to the
            // dictionary keyed by scenarioID.
            if (scenariosArray.Count > 0)
                network.scenarios.empty();

            foreach (var jScen in scenariosArray)
            {
                var scenario = new TNetworkScenario(network, network);
                MapPersist.JSONToMap(scenario.FieldMap, (JObject)jScen);
                scenario.ReleaseFieldMap();
                scenario.dataTime = scenario.dataTimeDisp;
                network.scenarios.dict.Add(scenario.scenarioID, scenario);
            }

            var nodeArray = (JArray)rootObj.GetValue("Nodes");
            foreach (var jNode in nodeArray)
            {
                // The eObjType value minus 2 indexes TCNetwork.classrefs; for example, an
                // ObjectType whose value is 5 selects classrefs[3]. The constructor found for the
                // network's runtime type twice is invoked with the network for both arguments. The
                // node is stored at the mNodeId just read from its JSON, so a repeated id
                // overwrites the earlier node.
                var node = (TCNode)(TCNetwork.classrefs[(byte)getObjectType((JObject)jNode) - 2].GetConstructor(new[] { network.GetType(), network.GetType() }).Invoke(new object[] { network, network }));
                MapPersist.JSONToMap(node.FieldMap, (JObject)jNode);
                node.ReleaseFieldMap();
                network.nodes[node.mNodeId] = node;

                var approachArray = (JArray)((JObject)jNode).GetValue("Approaches");
                foreach (var jApp in approachArray)
                {
                    // Approaches are built the same way, with the node as the first constructor
                    // argument, and stored at mApproachId in that node's approach slots.
                    var app = (TCApproach)(TCNetwork.classrefs[(byte)getObjectType((JObject)jApp) - 2].GetConstructor(new[] { node.GetType(), network.GetType() }).Invoke(new object[] { node, network }));
                    MapPersist.JSONToMap(app.FieldMap, (JObject)jApp);
                    app.ReleaseFieldMap();                   
                    network.nodes[node.mNodeId].mApproachs[app.mApproachId] = app;

                    var lngrpArray = (JArray)((JObject)jApp).GetValue("LaneGroups");
                    foreach (var jLngrp in lngrpArray)
                    {
                        var lngrp = (TCLaneGroup)(TCNetwork.classrefs[(byte)getObjectType((JObject)jLngrp)-2].GetConstructor(new[] { app.GetType(), network.GetType() }).Invoke(new object[] { app, network }));
                        MapPersist.JSONToMap(lngrp.FieldMap, (JObject)jLngrp);
                        lngrp.ReleaseFieldMap();                        
                        // The slot comes from mLaneGroupDirection as loaded from the JSON, which
                        // matches the direction index used by export.
                        network.nodes[node.mNodeId].mApproachs[app.mApproachId].lngrps[(byte)lngrp.mLaneGroupDirection] = lngrp;

                        var lngrpScenArray = (JArray)((JObject)jLngrp).GetValue("Scenarios");
                        foreach (var jLngrpScen in lngrpScenArray)
                        {
                            // Each scenario entry is loaded into a temporary TLaneGroupScenario,
                            // copied into the matching existing entry and then disposed, so the
                            // lane group's own scenario objects are never replaced.
                            var jLngrpScenObj = (JObject)jLngrpScen;
                            var lngrpScen = new TLaneGroupScenario(lngrp, network);
                            MapPersist.JSONToMap(lngrpScen.FieldMap, jLngrpScenObj);
                            lngrpScen.ReleaseFieldMap();

                            // Export writes FTC and FTF at the lane group level, so a scenario
                            // entry without them takes the lane group's mDataAndFlag. When both
                            // places have a value, the one inside the scenario entry wins.
                            if (((JObject)jLngrp).ContainsKey("FTC") && !((JObject)jLngrpScen).ContainsKey("FTC"))
                                lngrpScen.FTC.mDataAndFlag = jLngrp["FTC"]["mDataAndFlag"].Value<int>();

                            if (((JObject)jLngrp).ContainsKey("FTF") && !((JObject)jLngrpScen).ContainsKey("FTF"))
                                lngrpScen.FTF.mDataAndFlag = jLngrp["FTF"]["mDataAndFlag"].Value<int>();

                            // An entry is copied only if its scenarioID exists both in the network
                            // and in this lane group's scenarios. Otherwise it is dropped, so
                            // scenarios the network does not have are ignored.
                            if (network.scenarios.dict.ContainsKey(lngrpScen.scenarioID) && lngrp.scenarios.dict.ContainsKey(lngrpScen.scenarioID))
                                lngrp.scenarios.dict[lngrpScen.scenarioID].Assign(lngrpScen);

                            lngrpScen.Dispose();
                            lngrpScen = null;
                        }
                    }

                    var appScenArray = (JArray)((JObject)jApp).GetValue("Scenarios");
                    foreach (var jAppScen in appScenArray)
                    {
                        // Approach scenario entries follow the same pattern as lane group entries:
                        // load into a temporary object, copy into the existing entry, then
                        // dispose.
                        var appScen = new TApproachScenario(app, network);
                        MapPersist.JSONToMap(appScen.FieldMap, (JObject)jAppScen);
                        appScen.ReleaseFieldMap();                        
                        if (network.scenarios.dict.ContainsKey(appScen.scenarioID) && app.scenarios.dict.ContainsKey(appScen.scenarioID))
                            app.scenarios.dict[appScen.scenarioID].Assign(appScen);

                        appScen.Dispose();
                        appScen = null;
                    }
                }

                var nodeScenArray = (JArray)((JObject)jNode).GetValue("Scenarios");
                foreach (var jApp in nodeScenArray)
                {
                    // Node scenario entries use the same pattern as approach and lane group
                    // entries. The loop variable holds a node scenario entry despite its name.
                    var nodeScen = new TNodeScenario(node, network);
                    MapPersist.JSONToMap(nodeScen.FieldMap, (JObject)jApp);
                    nodeScen.ReleaseFieldMap();                    
                    if (network.scenarios.dict.ContainsKey(nodeScen.scenarioID) && node.scenarios.dict.ContainsKey(nodeScen.scenarioID))
                        node.scenarios.dict[nodeScen.scenarioID].Assign(nodeScen);

                    nodeScen.Dispose();
                    nodeScen = null;
                }

                // Only a node that carries a "TimePlan" key creates a time plan, which matches
                // export writing each shared plan once.
                if (((JObject)jNode).GetValue("TimePlan") != null)
                {
                    var tp = (TCTimePlan)(TCNetwork.classrefs[(byte)getObjectType((JObject)((JObject)jNode).GetValue("TimePlan"))-2].GetConstructor(new[] { network.GetType(), network.GetType() }).Invoke(new object[] { network, network }));
                    MapPersist.JSONToMap(tp.FieldMap, (JObject)((JObject)jNode).GetValue("TimePlan"));
                    tp.ReleaseFieldMap();

                    // The single plan object is attached to every signal listed in FNodeIDs, so
                    // signals that share a plan share one instance. Each listed node must be a
                    // TCSignal or the cast throws.
                    for (i = 0; i <= tp.FNodeCount - 1; i++)                    
                        ((TCSignal)network.NetNode(tp.FNodeIDs[i])).mSignalTimePlan = tp;
                    

                    var tpScenArray = (JArray)((JObject)((JObject)jNode).GetValue("TimePlan")).GetValue("Scenarios");
                    foreach (var jTm in tpScenArray)
                    {
                        var tSpObj = new TTimePlanScenario(tp, network);
                        MapPersist.JSONToMap(tSpObj.FieldMap, (JObject)jTm);
                        tSpObj.ReleaseFieldMap();                        
                        if (network.scenarios.dict.ContainsKey(tSpObj.scenarioID)  && tp.scenarios.dict.ContainsKey(tSpObj.scenarioID))
                            tp.scenarios.dict[tSpObj.scenarioID].Assign(tSpObj);

                        // After the copy, tSpObj is switched to the plan's own scenario entry for
                        // that id. The phases below are therefore built on, and stored in, the
                        // kept scenario rather than the disposed temporary.
                        var scen = tSpObj.scenarioID;
                        tSpObj.Dispose();
                        tSpObj = tp.scenarios.dict[scen];

                        var tpPhasesArray = (JArray)((JObject)jTm).GetValue("Phases");
                        foreach (var jPhase in tpPhasesArray)
                        {
                            // Each phase is constructed with the plan scenario as its owner,
                            // registered through SetPhase, and also written into mTimePlanPhases
                            // at its mPhaseId.
                            var phaseObj = (TCPhase)(TCNetwork.classrefs[(byte)getObjectType((JObject)jPhase)-2].GetConstructor(new[] { tSpObj.GetType(), network.GetType() }).Invoke(new object[] { tSpObj, network }));
                            MapPersist.JSONToMap(phaseObj.FieldMap, (JObject)jPhase);
                            phaseObj.ReleaseFieldMap();                            
                            tSpObj.SetPhase(phaseObj.mPhaseId, phaseObj);
                            tSpObj.mTimePlanPhases[phaseObj.mPhaseId] = phaseObj;
                        }
                    }
                }
            }

            var detTemplateArray = (JArray)rootObj.GetValue("DetectorTemplates");
            // A missing "DetectorTemplates" key is tolerated: GetValue returns null and this block
            // is skipped.
            if (detTemplateArray != null)
            {
                foreach (JObject jTemplate in detTemplateArray)
                {
                    // Templates use a three-parameter constructor, given the network twice and 0,
                    // and are passed to SetTemplate after their fields are mapped.
                    var template = (TCDetectTemplate)TCNetwork.classrefs[(byte)getObjectType(jTemplate) - 2].GetConstructor(new[] { network.GetType(), network.GetType(), typeof(int) }).Invoke(new object[] { network, network, 0 });
                    MapPersist.JSONToMap(template.FieldMap, jTemplate);
                    template.ReleaseFieldMap();
                    network.SetTemplate(template);
                }
            }

            rootObj = null;
        }

        /// <summary>
        /// Signature of the ObjectType reader that ImportFromJSON uses for every reflective
        /// construction.
        /// </summary>
        private delegate eObjType ImportFromJSON_GetObjectType(JObject aObject);
    }
}
