/*
 * Loads the driveways of every included development from the shared SQLite connection into a
 * DataTable once, during construction, and exposes them as typed Driveway objects. The constructor
 * fills Driveways, and GetDriveways builds its objects from that filled table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.Sqlite;
using SynMainDM;

namespace SynTIAReportFrm
{
    public class Driveway
    {
        public int DevID {get; set;}
        public int DrivewayID {get; set;}
        public string Name {get; set;}
        public string DrivewayDesc {get; set;}
        public int NodeID { get; set; }
        public string Approach { get; set; }
    }
    public class DrivewayReportDataProvider
    {
        /// <summary>
        /// The Select is deferred, so the conversion runs on each enumeration. Columns hold text,
        /// so Convert.ToInt32 turns "17" into 17 and throws on non-numeric text or a null value.
        /// </summary>
        public IEnumerable<Driveway> GetDriveways()
        {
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
        public DataTable       Driveways { get; } = new DataTable();
        public SqliteCommand qryDriveway = new SqliteCommand
            (@"SELECT    v.[DevID] ,
            v.[Name] ,
            d.[DrivewayID] ,
            d.[NodeID] ,
            d.[DrivewayDesc] ,
            d.[Approach]
  FROM      TIADev v
  INNER JOIN TIADriveway d
  ON        ( v.[DevID] = d.[DevID] )
  WHERE     v.[Include] = 1"
  ,SynMainDMUnit.dmMain.conSqlite);
        /// <summary>
        /// Columns added by name alone are string-typed, so every loaded value arrives as text. The
        /// DevID/DrivewayID key makes Load merge rows that share that pair instead of adding both.
        /// </summary>
        public DrivewayReportDataProvider()
        {
            // Define columns in DataTable to receive query results
            Driveways.Columns.Add("DevID");
            Driveways.Columns.Add("Name");
            Driveways.Columns.Add("DrivewayID");
            Driveways.Columns.Add("NodeID");
            Driveways.Columns.Add("DrivewayDesc");
            Driveways.Columns.Add("Approach");

            // Define unique key in DataTable to act as primary key
            Driveways.PrimaryKey = new DataColumn[]
            {Driveways.Columns[0], Driveways.Columns[2]}; // DevID, DrivewayID

            // Read SQLite results into Driveways DataTable
           SqliteDataReader rDriveway = qryDriveway.ExecuteReader();
            // Load maps reader columns to table columns by name, so the query's column order need
            // not follow the Add order.
            Driveways.Load(rDriveway);
            rDriveway.Close();
        }

    }
}
