using SynchroStudio.SimTraffic.Helpers;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Graphics
{
    // The network manager's answer to a signalized node that makes its controller (TSignalized.UpdateNode): the node
    // runs a controller interface (TActuatedCI) when the network's CI settings (SimCIActuateConfigHelper, the
    // "VirtualControllerCIMapping" section) are active and map it.
    public partial class TNetworkManager
    {
        /// <summary>
        /// Records are 1-based: the array gets MAX_CI_RECORDS + 1 slots and slot 0 is never
        /// searched, so 0 can mean "no record".
        /// </summary>
        public const int MAX_CI_RECORDS = 256;

        /// <summary>
        /// The id (1..256) of the CI settings record that maps the node, 0 when the node has none or the controller
        /// interface is off; ci_type and ci_map get the record's interface type and map.
        /// </summary>
        public int NodeCIRecordId(int node_id, ref int ci_type, ref int ci_map)
        {
            CoreNetwork net = GetNet();
            if (net == null || net.project == null)
            {
                return 0;
            }
            // A fresh configuration is loaded on every call, so changes to the CI settings show up
            // on the next controller made.
            var config = new TCICOnfig { mCIConfigRecords = new TCIConfigRecord[MAX_CI_RECORDS + 1] };
            SimCIActuateConfigHelper.LoadCIConfig(net, ref config);
            if (!config.mIsCIActive)
            {
                return 0;
            }
            // The first record with the node's id wins; when 0 is returned, ci_type and ci_map
            // keep the caller's values.
            for (int i = 1; i <= MAX_CI_RECORDS; i++)
            {
                if (config.mCIConfigRecords[i].mCINodeId == node_id)
                {
                    ci_type = config.mCIConfigRecords[i].mCIType;
                    ci_map = config.mCIConfigRecords[i].mCIMap;
                    return i;
                }
            }
            return 0;
        }
    }
}
