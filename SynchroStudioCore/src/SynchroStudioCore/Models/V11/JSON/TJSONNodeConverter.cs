/*
 * Serializes a node by nesting the JSON of each of its approaches and, for a signal, its time
 * plan; the header step writes nothing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Models.V11.Core;

namespace SynchroStudioCore.Models.V11.JSON {
    public class TJSONNodeConverter : TJSONBaseClass {
        public TJSONNodeConverter() : base() { }

        /// <summary>
        /// Empty and without a base call, so no header fields are written for a node.
        /// </summary>
        protected override void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject) {
        }

        protected override void ExportChildren(TBaseClass aObject,ref JObject aJSONObject) {
            var lNode = (TCNode)aObject;
            int i = 0;
            JArray lArray = new JArray();

            lArray = new JArray();
            for(i = NodeUnitUnit.gMinApproachId;i <= NodeUnitUnit.gMaxApproachId;i++) {
                // Empty approach slots are skipped, so array positions need not match approach
                // ids.
                if(lNode.mApproachs[i] != null) {
                    lArray.Add(new TJSONApproachConverter().ToJSON(lNode.mApproachs[i]));
                }
            }
            aJSONObject.Add(nameof(lNode.mApproachs),lArray);

            // A time plan lists several node ids; only the node matching the last entry writes it,
            // so the plan appears once.
            if(lNode is TCSignal && ((TCSignal)lNode).mSignalTimePlan.FNodeIDs[((TCSignal)lNode).mSignalTimePlan.FNodeCount-1] == lNode.mNodeId) {
                aJSONObject.Add(nameof(((TCSignal)lNode).mSignalTimePlan),new TJSONTimePlanConverter().ToJSON(((TCSignal)lNode).mSignalTimePlan));
            }
        }

        protected override void Import(JsonTextReader aJSONTextReader,ref TBaseClass aNetwork) {
            base.Import(aJSONTextReader,ref aNetwork);
            var lNetwork = (TCNetwork)aNetwork;
        }
    }
}
