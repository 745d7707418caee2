/*
 * Builds the trip distribution report for TIA routes. The constructor first rebuilds three working
 * tables in the main SQLite database: inbound routes, outbound routes and a merged table that
 * pairs them. It then loads the merged rows, joined to the development names, into ViewTrips.
 * GetViewTrips turns each row into a ViewTripModel.
 */
using System;
using System.CodeDom.Compiler;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.Sqlite;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Synchro;
using System.Linq;
namespace SynchroStudio.Synchro.DataModels.TIA
{
    public class ViewTripReportDataProvider
    {
        public IEnumerable<ViewTripModel> GetViewTrips()
        {
            // InDisp and OutDisp arrive as text produced by printf('%.2f', ...), which always uses
            // a dot as the decimal mark, so they are parsed with the invariant culture. VolIn and
            // VolOut arrive as text and are parsed with Convert.ToInt32.
            return ViewTrips.AsEnumerable().Select(row => new ViewTripModel
            {
                DevID = Convert.ToInt32(row["DevID"]),
                DrivewayID = Convert.ToInt32(row["DrivewayID"]),
                OriginID = Convert.ToInt32(row["OriginID"]),
                Route = row["Route"].ToString(),
                InDisp = Convert.ToDouble(row["InDisp"], System.Globalization.CultureInfo.InvariantCulture),
                VolIn = Convert.ToInt32(row["VolIn"]),
                OutDisp = Convert.ToDouble(row["OutDisp"], System.Globalization.CultureInfo.InvariantCulture),
                VolOut = Convert.ToInt32(row["VolOut"]),
                Name = row["Name"].ToString(),
                RouteID = Convert.ToInt32(row["RouteID"]),
            });



        }


        /// <summary>
        /// Runs as one multi-statement script. Each table is dropped and recreated on every
        /// construction, so the report always reflects the current routing, distribution and
        /// assignment data. Inbound and outbound rows differ only in the Inbound flag. In SQLite,
        /// CAST AS DECIMAL(18, 2) only gives the value numeric affinity and does not round it; the
        /// two-decimal form comes from printf in qryViewTrips.
        /// </summary>
        public SqliteCommand qryPrepareViewTrips = new SqliteCommand(@"
        DROP
   TABLE IF EXISTS tblInbound_report;

CREATE TABLE
   tblInbound_report AS SELECT
      *
   FROM
      ( SELECT
         r.DevID,
         r.RouteID,
         r.OriginID,
         r.DrivewayID,
         r.Route,
         CAST(t.TripPerc AS DECIMAL(18, 2)) AS [TripPerc] ,
         a.[Volume] 
      FROM
         [TIARouting] r 
      INNER JOIN
         [TIATripDist] t 
         ON ( r.[RouteID] = t.[RouteID]
            AND r.[OriginID] = t.[OriginID]
            AND r.[DrivewayID] = t.[DrivewayID]
      ) 
      INNER JOIN
         [TIATripAssn] a 
         ON ( r.[RouteID] = a.[RouteID]
            AND r.[OriginID] = a.[OriginID]
            AND r.[DrivewayID] = a.[DrivewayID]
      ) 
      WHERE
         r.[Inbound] = 1
      );

      DROP
   TABLE IF EXISTS tblOutbound_report;

CREATE TABLE
   tblOutbound_report AS   
      SELECT
         *
      FROM
         ( SELECT
            r.[DevID] ,
            r.[RouteID] ,
            r.[OriginID] ,
            r.[DrivewayID] ,
            r.[Route] ,
            CAST(t.[TripPerc] AS DECIMAL(18, 2)) AS [TripPerc] ,
            a.[Volume] 
         FROM
            [TIARouting] r 
         INNER JOIN
            [TIATripDist] t 
            ON ( r.[RouteID] = t.[RouteID]
               AND r.[OriginID] = t.[OriginID]
               AND r.[DrivewayID] = t.[DrivewayID]
         ) 
         INNER JOIN
            [TIATripAssn] a 
            ON ( r.[RouteID] = a.[RouteID]
               AND r.[OriginID] = a.[OriginID]
               AND r.[DrivewayID] = a.[DrivewayID]
         ) 
         WHERE
            r.[Inbound] = 0
         );

   DROP
   TABLE IF EXISTS tblMerge_report;

CREATE TABLE
   tblMerge_report AS
SELECT
   *
FROM
   ( SELECT
      IFNULL(o.DevID, i.DevID) AS DevID,
      IFNULL(o.RouteID, i.RouteID) AS RouteID,
      IFNULL(o.OriginID, i.OriginID) AS OriginID,
      IFNULL(o.DrivewayID, i.DrivewayID) AS DrivewayID,
      IFNULL(o.Route, i.Route) AS Route,
      IFNULL(CAST(i.TripPerc AS VARCHAR(30)), '0') AS ToDist,
      IFNULL(CAST(i.Volume AS VARCHAR(30)), '0') AS ToTrips,
      IFNULL(CAST(o.TripPerc AS VARCHAR(30)), '0') AS FromDist,
      IFNULL(CAST(o.Volume AS VARCHAR(30)), '0') AS FromTrips
   FROM
      tblOutbound_report o 
   LEFT OUTER JOIN
      tblInbound_report i 
      ON o.DevID = i.DevID
      AND o.DrivewayID = i.DrivewayID
      AND o.OriginID = i.OriginID 
   UNION 
   SELECT
      IFNULL(o.DevID, i.DevID) AS DevID,
      IFNULL(o.RouteID, i.RouteID) AS RouteID,
      IFNULL(o.OriginID, i.OriginID) AS OriginID,
      IFNULL(o.DrivewayID, i.DrivewayID) AS DrivewayID,
      IFNULL(o.Route, i.Route) AS Route,
      IFNULL(CAST(i.TripPerc AS VARCHAR(30)), '0') AS ToDist,
      IFNULL(CAST(i.Volume AS VARCHAR(30)), '0') AS ToTrips,
      IFNULL(CAST(o.TripPerc AS VARCHAR(30)), '0') AS FromDist,
      IFNULL(CAST(o.Volume AS VARCHAR(30)), '0') AS FromTrips
   FROM
      tblInbound_report i 
   LEFT OUTER JOIN
      tblOutbound_report o 
      ON o.DevID = i.DevID
      AND o.DrivewayID = i.DrivewayID
      AND o.OriginID = i.OriginID 
   )
   tblMerge_report 
ORDER BY
   DrivewayID,
   OriginID;
   ", SynchroDesktopSession.ProjectModel.DatabaseMain.conSqlite);


        /// <summary>
        /// Reads the merged table produced by qryPrepareViewTrips, so it can only run after that
        /// script. The inner join drops any merged row whose DevID has no TIADev entry.
        /// Distributions are formatted to two decimals, so '25' becomes '25.00'.
        /// </summary>
        public SqliteCommand qryViewTrips =
            new SqliteCommand(@"      SELECT
    m.[DevID] ,
    d.[Name] ,
    m.[RouteID] ,
    m.[OriginID] ,
    m.[DrivewayID] ,
    m.[Route] ,
    printf('%.2f', m.ToDist) AS [InDisp] ,
    m.ToTrips AS [VolIn] ,
    printf('%.2f', m.FromDist) AS [OutDisp] ,
    m.FromTrips AS [VolOut]
FROM
   tblMerge_report m
INNER JOIN [TIADev] d
ON
    m.[DevID] = d.[DevID];", SynchroDesktopSession.ProjectModel.DatabaseMain.conSqlite);


        /// <summary>
        /// No columns are declared, so Load takes its columns from the reader's aliases, which
        /// match the names that GetViewTrips reads.
        /// </summary>
        public DataTable ViewTrips { get; } = new DataTable();

        public ViewTripReportDataProvider()
        {
            // The prepare script must finish before the reader opens, because the view selects
            // from tblMerge_report.
            qryPrepareViewTrips.ExecuteNonQuery();
            SqliteDataReader qrytblViewTrips = qryViewTrips.ExecuteReader();
            ViewTrips.Load(qrytblViewTrips);
            qrytblViewTrips.Close();
        }


    }
}
