/*
 * Defines three visitors over network objects and an abstract base with a single Visit method.
 * TDeleteScenarioNetworkVisitor removes one scenario id from the scenario collections of the
 * networks, nodes, time plans and lane groups it visits. TExportJSONNetworkVisitor builds a nested
 * JObject tree with a stack: each Visit creates an object, appends it to the "children" array of
 * the object on top of the stack and pushes it, and each PostVisit pops. The caller must therefore
 * pair every Visit with a PostVisit in depth-first order. TTemplateNetworkVisitor overrides each
 * of its Visit methods with an empty body.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Models.V11.Core;

namespace SynchroStudioCore.Models.V11.Visitors
{
    public class TDeleteScenarioNetworkVisitor : TNetworkVisitor
    {
        /// <summary>
        /// The scenario whose per-object data this visitor removes; the one-argument constructor
        /// sets it.
        /// </summary>
        public System.Guid scenarioID = System.Guid.Empty;

        public TDeleteScenarioNetworkVisitor()
        {
        }

        public TDeleteScenarioNetworkVisitor(System.Guid aScenarioId)
        {
            var one = new TNetworkVisitor();
            scenarioID = aScenarioId;
        }

        public override void Visit(TCApproach netObj)
        {
            return;
        }

        public override void Visit(TCNode netObj)
        {
            // Removes this node's entry for scenarioID from its scenario collection.
            netObj.scenarios.Remove(scenarioID);
        }

        public override void Visit(TCNetwork netObj)
        {
            netObj.scenarios.Remove(scenarioID);
        }

        public override void Visit(TCPhase netObj)
        {
            return;
        }

        public override void Visit(TCTimePlan netObj)
        {
            netObj.scenarios.Remove(scenarioID);
        }

        public override void Visit(TCLaneGroup netObj)
        {
            netObj.scenarios.Remove(scenarioID);
        }
    }

    public class TExportJSONNetworkVisitor : TNetworkVisitor
    {
        /// <summary>
        /// Holds the object most recently created during visiting. After the final PostVisit it
        /// holds the last object popped, which is the root when calls are correctly paired.
        /// </summary>
        public JObject jsonObject = new JObject();
        internal bool FOwnsJSONObject;
        /// <summary>
        /// The ancestors that are still open; the top entry is the parent of the next visited
        /// object.
        /// </summary>
        public Stack<JObject> jsonObjectStack;

        public TExportJSONNetworkVisitor()
        {
            var one = new TNetworkVisitor();
            jsonObject = new JObject();
            FOwnsJSONObject = true;
            jsonObjectStack = new Stack<JObject>();
        }

        /// <summary>
        /// Serializes jsonObject with Newtonsoft's default indented formatting. Call it after the
        /// root's PostVisit so that the whole tree is returned.
        /// </summary>
        public string GetJSON()
        {
            return jsonObject.ToString();
        }

        private JObject GetJSONObjectFromNetObject(TBaseClass netObject)
        {
            return new JObject();
        }

        /// <summary>
        /// Attaches the new object under a parent only when the stack is non-empty, so the first
        /// visited object becomes the root. Example: Visit(network), Visit(node), PostVisit(node),
        /// PostVisit(network) leaves jsonObject as the network object, whose "children" array holds
        /// the node object.
        /// </summary>
        private void processObjectAndPush(TBaseClass netObject)
        {
            jsonObject = GetJSONObjectFromNetObject(netObject);
            if (jsonObjectStack.Count > 0)
            {
                JObject parent = jsonObjectStack.Peek();
                // The "children" array is created when the parent gets its first child and is
                // reused for later siblings, which keeps them in visit order.
                JArray children = parent["children"] as JArray;
                if (children == null)
                {
                    children = new JArray();
                    parent["children"] = children;
                }
                children.Add(jsonObject);
            }
            jsonObjectStack.Push(jsonObject);
        }

        public override void Visit(TCApproach netObj)
        {
            processObjectAndPush(netObj);
        }

        public override void Visit(TCNode netObj)
        {
            processObjectAndPush(netObj);
        }

        public override void Visit(TCNetwork netObj)
        {
            processObjectAndPush(netObj);
        }

        public override void Visit(TCPhase netObj)
        {
            processObjectAndPush(netObj);
        }

        public override void Visit(TBaseClass netObj)
        {
            processObjectAndPush(netObj);
        }

        public override void Visit(TCTimePlan netObj)
        {
            processObjectAndPush(netObj);
        }

        public override void Visit(TCLaneGroup netObj)
        {
            processObjectAndPush(netObj);
        }

        /// <summary>
        /// The PostVisit overloads are not overrides, so the static type of the argument picks
        /// which one runs. All six shown perform the same pop.
        /// </summary>
        public void PostVisit(TCApproach netObj)
        {
            jsonObject = jsonObjectStack.Pop();
        }

        public void PostVisit(TCNode netObj)
        {
            jsonObject = jsonObjectStack.Pop();
        }

        public void PostVisit(TCNetwork netObj)
        {
            jsonObject = jsonObjectStack.Pop();
        }

        public void PostVisit(TCPhase netObj)
        {
            jsonObject = jsonObjectStack.Pop();
        }

        public void PostVisit(TCTimePlan netObj)
        {
            jsonObject = jsonObjectStack.Pop();
        }

        public void PostVisit(TCLaneGroup netObj)
        {
            jsonObject = jsonObjectStack.Pop();
        }
    }

    public abstract class TNetworkVisitorBase
    {
        public abstract void Visit(TBaseClass netObj);
    }

    public class TTemplateNetworkVisitor : TNetworkVisitor
    {
        public override void Visit(TCApproach netObj)
        {
            return;
        }

        public override void Visit(TCNode netObj)
        {
            return;
        }

        public override void Visit(TCNetwork netObj)
        {
            return;
        }

        public override void Visit(TCPhase netObj)
        {
            return;
        }

        public override void Visit(TCTimePlan netObj)
        {
            return;
        }

        public override void Visit(TCLaneGroup netObj)
        {
            return;
        }
    }
}
