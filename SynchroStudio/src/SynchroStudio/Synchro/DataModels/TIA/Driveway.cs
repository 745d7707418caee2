/*
 * Reads the driveways of developments marked Include = 1 from the main SQLite database into a
 * DataTable and hands them out as Driveway objects. The query runs once, in the provider's
 * constructor. GetDriveways then projects the loaded rows each time it is enumerated.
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
    public class Driveway
    {
        public int DevID { get; set; }
        public int DrivewayID { get; set; }
        public string Name { get; set; }
        public string DrivewayDesc { get; set; }
        public int NodeID { get; set; }
        public string Approach { get; set; }

    }

    public  class DrivewayReportDataProvider
    {

        /// <summary>
        /// The command is bound to DatabaseMain.conSqlite when the provider is created, so that
        /// connection must exist by then.
        /// </summary>
        public  SqliteCommand qryDriveway =
            new SqliteCommand(@"
SELECT
    v.[DevID] ,
    v.[Name] ,
    d.[DrivewayID] ,
    d.[NodeID] ,
    d.[DrivewayDesc] ,
    d.[Approach] 
FROM
    TIADev v
INNER JOIN TIADriveway d
ON
    (
        v.[DevID] = d.[DevID]
    )
WHERE
    v.[Include] = 1", SynchroDesktopSession.ProjectModel.DatabaseMain.conSqlite);
        public  DataTable Driveways { get; } = new DataTable();


        public  IEnumerable<Driveway> GetDriveways()
        {
            // The columns were added without a type and so hold strings, which is why the numeric
            // fields are parsed here. A database NULL in DevID, DrivewayID or NodeID makes
            // Convert.ToInt32 throw during enumeration, while NULL text fields become empty
            // strings.
            return Driveways.AsEnumerable().Select(row => new Driveway
            {
                DevID = Convert.ToInt32(row["DevID"]),
                DrivewayID = Convert.ToInt32(row["DrivewayID"]),
                Name = row["Name"].ToString(),
                DrivewayDesc = row["DrivewayDesc"].ToString(),
                NodeID = Convert.ToInt32(row["NodeID"]),
                Approach = row["Approach"].ToString()
            });
        }

        public DrivewayReportDataProvider()
        {

            Driveways.Columns.Add("DevID");
            Driveways.Columns.Add("Name");
            Driveways.Columns.Add("DrivewayID");
            Driveways.Columns.Add("NodeID");
            Driveways.Columns.Add("DrivewayDesc");
            Driveways.Columns.Add("Approach");
            // The key is DevID (column 0) plus DrivewayID (column 2), so each loaded row is
            // identified by its development and driveway pair.
            this.Driveways.PrimaryKey = new System.Data.DataColumn[] { this.Driveways.Columns[0], this.Driveways.Columns[2] };
            SqliteDataReader qryDriveways = qryDriveway.ExecuteReader();
            Driveways.Load(qryDriveways);
            qryDriveways.Close();


        }


    }


}
