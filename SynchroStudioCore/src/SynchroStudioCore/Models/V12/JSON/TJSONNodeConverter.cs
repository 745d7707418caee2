/*
 * Serialises a node to JSON. It adds no header fields and writes an mApproachs array of the node's
 * non-null approaches. For a signal it also writes the time plan, but only when this node is the
 * last one listed in the plan, so a plan covering several nodes appears once.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.JSON
{
    public class TJSONNodeConverter : TJSONBaseClass
    {
        public TJSONNodeConverter() : base()
        {

        }

        protected override void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject)
        {
        }

        protected override void ExportChildren(TBaseClass aObject, ref JObject aJSONObject)
        {
            TCNode lNode = default;
            int i = 0;
            JArray lApproachArray = new JArray();
            lNode = (TCNode)aObject;

            lApproachArray = new JArray();
            for (i = NodeUnitUnit.gMinApproachId; i <= NodeUnitUnit.gMaxApproachId; i++)
            {
                if (lNode.mApproachs[i] is not null)
                    lApproachArray.Add(new TJSONApproachConverter().ToJSON(lNode.mApproachs[i]));
            }
            aJSONObject.Add("mApproachs", lApproachArray);

            // The plan is written only when this node matches the plan's last listed node id
            // (index FNodeCount − 1).
            if (lNode is TCSignal lSignal && lSignal.mSignalTimePlan.FNodeIDs[lSignal.mSignalTimePlan.FNodeCount - 1] == lNode.mNodeId)
                aJSONObject.Add("mSignalTimePlan", new TJSONTimePlanConverter().ToJSON(lSignal.mSignalTimePlan));

        }

        protected override void Import(JsonTextReader aJSONTextReader, ref TBaseClass aNetwork)
        {
            // Import is handled entirely by the base class. The only extra step is casting the
            // target to TCNetwork.
            base.Import(aJSONTextReader, ref aNetwork);
            TCNetwork lNetwork;
            lNetwork = (TCNetwork)aNetwork;

        }

    }
}
