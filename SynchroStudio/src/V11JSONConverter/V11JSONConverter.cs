/*
 * Converts a TCNetwork to and from one JSON document. ExportToJSON walks nodes, approaches, lane
 * groups, signal time plans, scenarios and detector templates. It turns each object's FieldMap
 * into a JObject through MapPersist and nests them as Nodes, Approaches and LaneGroups, with
 * per-scenario data in Scenarios arrays at each level. ImportFromJSON reads the same layout back,
 * creating each object from its ObjectType and copying scenario values into scenario objects the
 * network already holds, matched by scenarioID. Both methods act on the network field, so it must
 * be set first.
 */
using MappedFields;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using CommonConversions;
using GrapHelpUnit;
using log4net;
using System.Linq;
using SynchroStudio.Models.V11.Core;
using SynchroStudio.Models.V11.Scenario;
using static GrapHelpUnit.GrapHelpUnitUnit;

namespace V11JSONConverter
	{
	public class TJSONConverter
		{
		
		/// <summary>
		/// The network that ExportToJSON reads from and ImportFromJSON writes into; only the second
		/// constructor sets it.
		/// </summary>
		internal TCNetwork network;

		/// <summary>
		/// Leaves network null, so it has to be assigned before either conversion method is used.
		/// </summary>
		public TJSONConverter()
			{
			}

		public TJSONConverter(TCNetwork aNetwork)
			{
			this.network = aNetwork;
			}

		/// <summary>
		/// Returns the network as JSON. When aCurrentScenarioOnly is true, every Scenarios array
		/// holds only the entry whose scenarioID equals network.CurrentScenarioID; otherwise it
		/// holds one entry per network scenario, in the dictionary's enumeration order.
		/// </summary>
		public string ExportToJSON(bool aCurrentScenarioOnly)
			{

			string vResult = string.Empty;

			int i = 0;
			int j = 0;
			DirectionEnum k;
			JArray vArr;

			// Each FieldMap is turned into JSON first and released right after, a pattern repeated
			// for every object below.
			JObject vNetwork = MapPersist.MapToJSON(network.FieldMap);
			network.ReleaseFieldMap();

			vArr = new JArray();
			vNetwork.Add("Nodes", vArr);

			// Node slots run from 1 to MAX_NODE_ID inclusive and empty slots are skipped, so node
			// order in the output follows slot index.
			i = 1;
			while (i <= MAX_NODE_ID)
				{
				if (network.nodes[i] != null)
					{

					JObject vNode = MapPersist.MapToJSON(network.nodes[i].FieldMap);
					network.nodes[i].ReleaseFieldMap();
					vArr.Add(vNode);

					JArray vApproachs = new JArray();
					vNode.Add("Approaches", vApproachs);

					j = 1;
					while (j <= 9)
						{

						if (network.nodes[i].mApproachs[j] != null)
							{
							JObject vApproach = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].FieldMap);
							network.nodes[i].mApproachs[j].ReleaseFieldMap();

							vApproachs.Add(vApproach);

							JArray vLaneGroups = new JArray();
							vApproach.Add("LaneGroups", vLaneGroups);

							// Lane group slots are indexed by direction, from LN_U_TURN up to the
							// value 6 as a byte.
							for (k = DirectionEnum.LN_U_TURN; (byte)k <= 6; k++)
								{
								if (network.nodes[i].mApproachs[j].lngrps[(byte)k] != null)
									{
									JObject vLaneGroup = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].lngrps[(byte)k].FieldMap);
									network.nodes[i].mApproachs[j].lngrps[(byte)k].ReleaseFieldMap();

									vLaneGroups.Add(vLaneGroup);

									JArray vLaneGroupScenarios = new JArray();
									vLaneGroup.Add("Scenarios", vLaneGroupScenarios);
									// FTF and FTC are also written once directly on the lane
									// group, taken from the first scenario that passes the filter;
									// ImportFromJSON falls back to these values when a scenario
									// entry lacks them.
									bool vAdded = false;
									foreach (TNetworkScenario vScenario in network.scenarios.dict.Values)
										{

										if (aCurrentScenarioOnly)
											if (vScenario.scenarioID != network.CurrentScenarioID) continue;

										if (!vAdded)
											{
											vLaneGroup.Add("FTF", JToken.FromObject(network.nodes[i].mApproachs[j].lngrps[(byte)k].scenarios.Lookup(vScenario.scenarioID).FTF));
											vLaneGroup.Add("FTC", JToken.FromObject(network.nodes[i].mApproachs[j].lngrps[(byte)k].scenarios.Lookup(vScenario.scenarioID).FTC));
											vAdded = true;
											}

										JObject vScenJson = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].lngrps[(byte)k].scenarios.Lookup(vScenario.scenarioID).FieldMap);
										network.nodes[i].mApproachs[j].lngrps[(byte)k].scenarios.Lookup(vScenario.scenarioID).ReleaseFieldMap();

										vLaneGroupScenarios.Add(vScenJson);
										}

									}
								}

							//Approach Scenarios
							JArray vApproachScenarios = new JArray();
							vApproach.Add("Scenarios", vApproachScenarios);
							foreach (TNetworkScenario vScenario in network.scenarios.dict.Values)
								{

								if (aCurrentScenarioOnly)
									if (vScenario.scenarioID != network.CurrentScenarioID) continue;

								JObject vScenJson = MapPersist.MapToJSON(network.nodes[i].mApproachs[j].scenarios.Lookup(vScenario.scenarioID).FieldMap);
								network.nodes[i].mApproachs[j].scenarios.Lookup(vScenario.scenarioID).ReleaseFieldMap();

								vApproachScenarios.Add(vScenJson);
								}



							}

						j++;
						}

					//Node Shared Parameters
					JArray vScenarios = new JArray();
					vNode.Add("Scenarios", vScenarios);
					foreach (TNetworkScenario vScenario in network.scenarios.dict.Values)
						{

						if (aCurrentScenarioOnly)
							if (vScenario.scenarioID != network.CurrentScenarioID) continue;

						JObject vScenJson = MapPersist.MapToJSON(network.nodes[i].scenarios.Lookup(vScenario.scenarioID).FieldMap);
						network.nodes[i].scenarios.Lookup(vScenario.scenarioID).ReleaseFieldMap();

						vScenarios.Add(vScenJson);
						}

					if (network.nodes[i] is TCSignal)
						{
						TCSignal vSignal = (TCSignal)network.nodes[i];
						// A time plan can be shared by several signal nodes listed in FNodeIDs,
						// and it is written only under the node last in that list; a plan shared
						// by nodes 4 and 7 in that order appears once, inside node 7.
						if (vSignal.mSignalTimePlan.FNodeIDs[vSignal.mSignalTimePlan.FNodeCount - 1] == vSignal.mNodeId)
							{
							JObject vTimePlan = MapPersist.MapToJSON(vSignal.mSignalTimePlan.FieldMap);
							vSignal.mSignalTimePlan.ReleaseFieldMap();

							vNode.Add("TimePlan", vTimePlan);

							JArray vTPScenarios = new JArray();
							vTimePlan.Add("Scenarios", vTPScenarios);

							foreach (TNetworkScenario vScenario in network.scenarios.dict.Values)
								{

								if (aCurrentScenarioOnly)
									if (vScenario.scenarioID != network.CurrentScenarioID) continue;

								JObject vScenJson = MapPersist.MapToJSON(vSignal.mSignalTimePlan.scenarios.Lookup(vScenario.scenarioID).FieldMap);
								vSignal.mSignalTimePlan.scenarios.Lookup(vScenario.scenarioID).ReleaseFieldMap();

								vTPScenarios.Add(vScenJson);

								JArray vPhases = new JArray();
								vScenJson.Add("Phases", vPhases);

								// j is reused here after the approach loop has finished; phases 1
								// to 32 of each time-plan scenario go into that scenario's Phases
								// array, with null slots skipped.
								j = 1;
								while (j <= 32)
									{

									if (vSignal.mSignalTimePlan.scenarios.Lookup(vScenario.scenarioID).mTimePlanPhases[j] != null)
										{
										JObject vPhase = MapPersist.MapToJSON(vSignal.mSignalTimePlan.scenarios.Lookup(vScenario.scenarioID).mTimePlanPhases[j].FieldMap);
										vSignal.mSignalTimePlan.scenarios.Lookup(vScenario.scenarioID).mTimePlanPhases[j].ReleaseFieldMap();

										vPhases.Add(vPhase);
										}

									j++;
									}
								}
							}
						}

					}

				i++;

				}

			// Network Scenarios
			JArray vNetworkScenarios = new JArray();
			vNetwork.Add("Scenarios", vNetworkScenarios);
			foreach (TNetworkScenario vScenario in network.scenarios.dict.Values)
				{

				if (aCurrentScenarioOnly)
					if (vScenario.scenarioID != network.CurrentScenarioID) continue;
				JObject vScenJson = MapPersist.MapToJSON(vScenario.FieldMap);
				vScenario.ReleaseFieldMap();

				vNetworkScenarios.Add(vScenJson);
				}

			//Detector Templates
			JArray vTemplates = new JArray();
			vNetwork.Add("DetectorTemplates", vTemplates);
			i = 0;
			// Template slots run from 0 to 99, unlike node slots, which start at 1.
			while (i < 100)
				{
				if (network.detectTemplates[i] != null)
					{
					JObject vTemplate = MapPersist.MapToJSON(network.detectTemplates[i].FieldMap);
					network.detectTemplates[i].ReleaseFieldMap();
					vTemplates.Add(vTemplate);
					}
				i++;
				}

			vResult = vNetwork.ToString(Formatting.None);
			vNetwork = null;

			return vResult;

			}

		/// <summary>
		/// Loads network fields, scenarios, nodes with their approaches, lane groups and time
		/// plans, and detector templates from JSON in the ExportToJSON layout, writing into the
		/// existing network object.
		/// </summary>
		public void ImportFromJSON(string aJSON)
			{

			int i = 0;
			JObject vNetwork;
			JObject vTimePlan;
			TCNode vNode;
			TCApproach vApproach;
			TCLaneGroup vLaneGroup;
			TCTimePlan vTimePlan2;
			TCPhase vPhase;
			TNetworkScenario vScenario;

			TNodeScenario vNodeScenario;
			TApproachScenario vApproachScenario;
			TLaneGroupScenario vLaneGroupScenario;
			TTimePlanScenario vTPScenario;
			ImportFromJSON_GetObjectType ImportFromJSON_GetObjectType = null;
			// Reads the ObjectType string of a JSON object and converts it to eObjType; each
			// created object's class is classrefs at that value minus 2, so a value of 5 would
			// pick classrefs[3].
			ImportFromJSON_GetObjectType = vObject =>
			{
				return TConversions.StringToEnumeration<eObjType>((string)vObject.GetValue("ObjectType"));
			};

			vNetwork = JObject.Parse(aJSON);
			MapPersist.JSONToMap(network.FieldMap, vNetwork);
			network.ReleaseFieldMap();

			//Scenarios
			JArray vScenarios = (JArray)vNetwork.GetValue("Scenarios");
			// Existing network scenarios are cleared only when the document has at least one; an
			// empty array keeps the current ones.
			if (vScenarios.Count > 0)
				{
				network.scenarios.empty();
				}

			foreach (JToken vToken in vScenarios)
				{
				vScenario = new TNetworkScenario(network, network);
				MapPersist.JSONToMap(vScenario.FieldMap, (JObject)vToken);
				vScenario.ReleaseFieldMap();
				vScenario.dataTime = vScenario.dataTimeDisp;

				// Scenarios are loaded before any node because every later Assign is gated on the
				// scenarioID being present in network.scenarios.
				network.scenarios.dict.Add(vScenario.scenarioID, vScenario);
				}

			//Nodes
			JArray vNodes = (JArray)vNetwork.GetValue("Nodes");

			foreach (JToken vToken in vNodes)
				{

				vNode = (TCNode)Activator.CreateInstance(TCNetwork.classrefs[(int)ImportFromJSON_GetObjectType((JObject)vToken) - 2], network, network);
				MapPersist.JSONToMap(vNode.FieldMap, (JObject)vToken);
				vNode.ReleaseFieldMap();

				// mNodeId comes from the mapped JSON, so the node can be placed in its slot only
				// after JSONToMap; a node already in that slot is replaced.
				network.nodes[vNode.mNodeId] = vNode;

				//Approaches
				foreach (JToken vToken2 in (JArray)((JObject)vToken).GetValue("Approaches"))
					{
					// Approaches are constructed with the node as parent and, like the node, are
					// placed by the id read from their own JSON.
					vApproach = (TCApproach)Activator.CreateInstance(TCNetwork.classrefs[(int)ImportFromJSON_GetObjectType((JObject)vToken2) - 2], vNode, network);
					MapPersist.JSONToMap(vApproach.FieldMap, (JObject)vToken2);
					vApproach.ReleaseFieldMap();

					network.nodes[vNode.mNodeId].mApproachs[vApproach.mApproachId] = vApproach;

					//LaneGroups
					foreach (JToken vToken3 in (JArray)((JObject)vToken2).GetValue("LaneGroups"))
						{
						vLaneGroup = (TCLaneGroup)Activator.CreateInstance(TCNetwork.classrefs[(int)ImportFromJSON_GetObjectType((JObject)vToken3) - 2], vApproach, network);
						MapPersist.JSONToMap(vLaneGroup.FieldMap, (JObject)vToken3);
						vLaneGroup.ReleaseFieldMap();

						// The slot is mLaneGroupDirection cast to a byte, matching the indexing
						// used by ExportToJSON.
						network.nodes[vNode.mNodeId].mApproachs[vApproach.mApproachId].lngrps[(byte)vLaneGroup.mLaneGroupDirection] = vLaneGroup;

						//LaneGroupScenarios
						foreach (JToken vToken4 in (JArray)((JObject)vToken3).GetValue("Scenarios"))
							{
							JObject json = (JObject)vToken4;
							// Each scenario entry is read into a temporary object whose values
							// Assign copies into the lane group's own scenario; the temporary is
							// then disposed.
							vLaneGroupScenario = new TLaneGroupScenario(vLaneGroup, network);
							MapPersist.JSONToMap(vLaneGroupScenario.FieldMap, json);
							vLaneGroupScenario.ReleaseFieldMap();

							//old synchro files didnt save FTF and FTC in the scenario data so copy them
							if (((JObject)vToken3).ContainsKey("FTC") && !json.ContainsKey("FTC"))
								vLaneGroupScenario.FTC.mDataAndFlag = ((JObject)vToken3)["FTC"]["mDataAndFlag"].Value<int>();
							if (((JObject)vToken3).ContainsKey("FTF") && !json.ContainsKey("FTF"))
								vLaneGroupScenario.FTF.mDataAndFlag = ((JObject)vToken3)["FTF"]["mDataAndFlag"].Value<int>();

							// The copy happens only if the scenarioID exists both in the network
							// and in the lane group's scenarios; entries for any other scenario
							// are dropped without error.
							if (network.scenarios.dict.ContainsKey(vLaneGroupScenario.scenarioID))
								if (vLaneGroup.scenarios.dict.ContainsKey(vLaneGroupScenario.scenarioID))
									vLaneGroup.scenarios.dict[vLaneGroupScenario.scenarioID].Assign(vLaneGroupScenario);

							vLaneGroupScenario.Dispose();
							}

						}

					//ApproachScenarios
					foreach (JToken vToken3 in (JArray)((JObject)vToken2).GetValue("Scenarios"))
						{
						vApproachScenario = new TApproachScenario(vApproach, network);
						MapPersist.JSONToMap(vApproachScenario.FieldMap, (JObject)vToken3);
						vApproachScenario.ReleaseFieldMap();

						if (network.scenarios.dict.ContainsKey(vApproachScenario.scenarioID))
							if (vApproach.scenarios.dict.ContainsKey(vApproachScenario.scenarioID))
								vApproach.scenarios.dict[vApproachScenario.scenarioID].Assign(vApproachScenario);

						vApproachScenario.Dispose();
						}
					}


				//Node Scenarios
				foreach (JToken vToken3 in (JArray)((JObject)vToken).GetValue("Scenarios"))
					{
					vNodeScenario = new TNodeScenario(vNode, network);
					MapPersist.JSONToMap(vNodeScenario.FieldMap, (JObject)vToken3);
					vNodeScenario.ReleaseFieldMap();

					if (network.scenarios.dict.ContainsKey(vNodeScenario.scenarioID))
						if (vNode.scenarios.dict.ContainsKey(vNodeScenario.scenarioID))
							vNode.scenarios.dict[vNodeScenario.scenarioID].Assign(vNodeScenario);

					vNodeScenario.Dispose();
					}


				//TimePlans
				vTimePlan = (JObject)((JObject)vToken).GetValue("TimePlan");
				if (vTimePlan != null)
					{
					// The plan is created with network as its parent, and the loop below hands the
					// same plan object to every node in FNodeIDs.
					vTimePlan2 = (TCTimePlan)Activator.CreateInstance(TCNetwork.classrefs[(int)ImportFromJSON_GetObjectType(vTimePlan) - 2], network, network);
					MapPersist.JSONToMap(vTimePlan2.FieldMap, vTimePlan);
					vTimePlan2.ReleaseFieldMap();

					// Each listed node is cast to TCSignal to receive the plan; recentTP ends up
					// as the first listed node id, assigned on each pass.
					for (i = 0; i <= vTimePlan2.FNodeCount - 1; i++)
						{
						((TCSignal)network.NetNode(vTimePlan2.FNodeIDs[i])).mSignalTimePlan = vTimePlan2;
						TimePlanUnitUnit.recentTP = vTimePlan2.FNodeIDs[0];
						}

					foreach (JToken vToken3 in (JArray)vTimePlan.GetValue("Scenarios"))
						{
						vTPScenario = new TTimePlanScenario(vTimePlan2, network);
						MapPersist.JSONToMap(vTPScenario.FieldMap, (JObject)vToken3);
						vTPScenario.ReleaseFieldMap();

						if (network.scenarios.dict.ContainsKey(vTPScenario.scenarioID))
							if (vTimePlan2.scenarios.dict.ContainsKey(vTPScenario.scenarioID))
								vTimePlan2.scenarios.dict[vTPScenario.scenarioID].Assign(vTPScenario);
						// The id is kept before Dispose so the phases below attach to the time
						// plan's own scenario, not the disposed temporary; if the plan has no
						// scenario with that id, its phases are skipped.
						Guid Id = vTPScenario.scenarioID;
						vTPScenario.Dispose();
						if (!vTimePlan2.scenarios.dict.ContainsKey(Id)) continue;
						vTPScenario = vTimePlan2.scenarios.dict[Id];
						//Phase
						foreach (JToken vToken4 in (JArray)((JObject)vToken3).GetValue("Phases"))
							{
							// Phases take the plan's scenario as parent and are registered both
							// through SetPhase and directly in mTimePlanPhases at mPhaseId.
							vPhase = (TCPhase)Activator.CreateInstance(TCNetwork.classrefs[(int)ImportFromJSON_GetObjectType((JObject)vToken4) - 2], vTPScenario, network);
							MapPersist.JSONToMap(vPhase.FieldMap, (JObject)vToken4);
							vPhase.ReleaseFieldMap();

							vTPScenario.SetPhase(vPhase.mPhaseId, vPhase);
							vTPScenario.mTimePlanPhases[vPhase.mPhaseId] = vPhase;
							}

						}

					}




				}


			//Detector Templates
			JArray vTemplates = (JArray)vNetwork.GetValue("DetectorTemplates");

			// DetectorTemplates is optional here; a document without it leaves templates
			// untouched.
			if (vTemplates != null)
				{
				foreach (JObject vToken in vTemplates)
					{
					// Templates use a three-argument constructor with 0 last and are stored
					// through SetTemplate rather than by index.
					TCDetectTemplate template = (TCDetectTemplate)Activator.CreateInstance(TCNetwork.classrefs[(int)ImportFromJSON_GetObjectType(vToken) - 2], network, network, 0);
					MapPersist.JSONToMap(template.FieldMap, vToken);
					template.ReleaseFieldMap();

					network.SetTemplate(template);
					}
				}

			vNetwork = null;
			}


		private delegate eObjType ImportFromJSON_GetObjectType(JObject aObject);

		}
	}
