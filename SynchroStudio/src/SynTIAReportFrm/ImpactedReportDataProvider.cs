/*
 * Lists the route-path nodes of the current TIA that belong to included developments but are
 * neither its origins nor its driveways, each paired with an intersection name looked up in the
 * network passed in. The query runs once in the constructor, so Nodes reflects the data as it
 * stood at construction.
 */
using System;
using System.Collections.Generic;
using System.Transactions;
using Microsoft.Data.Sqlite;
using SynchroStudio.Models.V12.Core;
using SynMainDM;
using SynNetworkSUnit;
using SynTIADM;

namespace SynTIAReportFrm
{
    public class ImpactedNodes
    {
        public int NodeID { get; set; }
        public string Name { get; set; }
    }
    public class ImpactedReportDataProvider
    {
        public SqliteCommand qryPathNode = new SqliteCommand("SELECT DISTINCT p.NodeID FROM TIARoutePaths p INNER JOIN TIADev d ON d.DevID = p.DevID WHERE p.TIA_ID = @pID AND d.Include = 1 AND NOT EXISTS (   SELECT NodeID FROM TIAOrigin o   WHERE o.NodeID = p.NodeID   AND o.TIA_ID = @pID ) AND NOT EXISTS (   SELECT NodeID FROM TIADriveway v   WHERE v.NodeID = p.NodeID   AND v.TIA_ID = @pID ) ORDER BY p.NodeID",SynMainDMUnit.dmMain.conSqlite);
        
        public List<ImpactedNodes> Nodes { get; } = new List<ImpactedNodes>();

        public ImpactedReportDataProvider(TSNetwork net)
        {
            // The TIA ID is bound once per instance and serves all three places @pID appears in
            // the query.
            qryPathNode.Parameters.AddWithValue("@pID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
            SqliteDataReader pn = qryPathNode.ExecuteReader();
            // DISTINCT and ORDER BY make Nodes hold each node once, in ascending NodeID order.
            while (pn.Read())
            {
                int nodeID = Convert.ToInt32(pn["NodeID"]);
                string nodename = TCNode.GetIntersectionName(net.NetNode(nodeID));
                Nodes.Add(new ImpactedNodes()
                {
                    NodeID = nodeID,
                    Name = nodename
                });
            }
            pn.Close();
        }
    }
}
