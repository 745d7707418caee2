/*
 * Lists the analysis nodes of the current TIA: nodes on route paths of included developments that
 * are neither origins nor driveways of that TIA. The constructor runs the query once and pairs
 * each node ID with its intersection name from the given network.
 */
using System;
using System.CodeDom.Compiler;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Synchro;


namespace SynchroStudio.Synchro.DataModels.TIA
{
    public class ImpactedNodes
    {
        public int NodeID { get; set; }
        public string Name { get; set; }
    }

    public class ImpactedReportDataProvider
    {

        /// <summary>
        /// DISTINCT gives each node ID once, even when several paths pass through it, and the rows
        /// come back in ascending node ID order.
        /// </summary>
        public SqliteCommand qryPathNode =
        new SqliteCommand(@"
                       --Select all analysis Nodes in TIAPaths
                       --for nodes that are not origin and are not driveway
                       SELECT DISTINCT
   p.NodeID
FROM
   TIARoutePaths p
   INNER JOIN TIADev d
   ON d.DevID = p.DevID
WHERE
   p.TIA_ID = @pID
   AND d.Include = 1
   AND NOT EXISTS (
      SELECT
         NodeID
      FROM
         TIAOrigin o
      WHERE
         o.NodeID = p.NodeID
         AND o.TIA_ID = @pID
   ) 
AND NOT EXISTS (
      SELECT
         NodeID
      FROM
         TIADriveway v
      WHERE
         v.NodeID = p.NodeID
         AND v.TIA_ID = @pID
   ) 
ORDER BY
   p.NodeID;",
        SynchroDesktopSession.ProjectModel.DatabaseMain.conSqlite);

        public List<ImpactedNodes> Nodes { get; } = new List<ImpactedNodes>();

        public ImpactedReportDataProvider(SynNetwork net)
        {
            // The parameter is added once per provider, on this instance's own command, and fixes
            // the TIA that all three conditions in the query filter on.
            qryPathNode.Parameters.AddWithValue("@pID", SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
            SqliteDataReader qry = qryPathNode.ExecuteReader();
            while (qry.Read())
            {
                int nodeID = Convert.ToInt32(qry["NodeID"]);
                // The name is resolved through the network passed in, so that network must contain
                // every node ID the query returns.
                string node = SynchroStudioCore.Models.V12.Core.CoreNode.GetIntersectionName(net.NetNode(nodeID));
                Nodes.Add(new ImpactedNodes { NodeID = nodeID, Name = node });
            }
            qry.Close();
        }
    }
}
