/*
 * Exposes the data module's tables to the TIA window as DataViews, reloads a table from its load
 * command, and writes an edited row back through its update command. Each load clears the table
 * and refills it from a reader, so views bound to the table show the new rows. Each update finds
 * the @names in the command text and binds each one to the row's column of the same name. The trip
 * distribution and assignment views are filled by the per-development loads, which also go through
 * LoadTable.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    // The TIA window's grids over the data module's tables (origins, driveways, routes, pass-by distribution and
    // assignment): the views the grids show, their loading, and the saving of an edited row. Used by the TIA window,
    // on the module's own tables and commands (qryLoadTbl*, qryUpdateTbl*).
    public partial class TdmTIA
    {
        /// <summary>
        /// Each property returns the table's DefaultView, so a grid bound to it follows later
        /// reloads of that table.
        /// </summary>
        public DataView TblOrigin => tblOrigin.DefaultView;
        public DataView TblDriveway => tblDriveway.DefaultView;
        public DataView TblRouting => tblRouting.DefaultView;
        public DataView TblPBDist => tblPBDist.DefaultView;
        public DataView TblPBAssn => tblPBAssn.DefaultView;
        public DataView TblTripDistInbound => tblTripDistInbound.DefaultView;
        public DataView TblTripDistOutbound => tblTripDistOutbound.DefaultView;
        public DataView TblTripAssnInbound => tblTripAssnInbound.DefaultView;
        public DataView TblTripAssnOutbound => tblTripAssnOutbound.DefaultView;

        public void LoadTblOrigin() => LoadTable(tblOrigin, qryLoadTblOrigin, nameof(LoadTblOrigin));
        public void LoadTblDriveway() => LoadTable(tblDriveway, qryLoadTblDriveway, nameof(LoadTblDriveway));
        public void LoadTblRouting() => LoadTable(tblRouting, qryLoadTblRouting, nameof(LoadTblRouting));
        public void LoadTblPBDist() => LoadTable(tblPBDist, qryLoadTblPBDist, nameof(LoadTblPBDist));
        public void LoadTblPBAssn() => LoadTable(tblPBAssn, qryLoadTblPBAssn, nameof(LoadTblPBAssn));

        public void UpdateTblOrigin(DataRow aRow) => UpdateFromRow(qryUpdateTblOrigin, aRow, nameof(UpdateTblOrigin));
        public void UpdateTblDriveway(DataRow aRow) => UpdateFromRow(qryUpdateTblDriveway, aRow, nameof(UpdateTblDriveway));
        public void UpdateTblRouting(DataRow aRow) => UpdateFromRow(qryUpdateTblRouting, aRow, nameof(UpdateTblRouting));
        public void UpdateTblPBDist(DataRow aRow) => UpdateFromRow(qryUpdateTblPBDist, aRow, nameof(UpdateTblPBDist));

        private void LoadTable(DataTable aTable, SqliteCommand aQuery, string aMethod)
        {
            try
            {
                // DataTable.Load adds to the rows already present, so without Clear a reload would
                // pile the new rows on top of the old ones.
                aTable.Clear();
                // The using block disposes the reader even when Load throws.
                using (SqliteDataReader reader = aQuery.ExecuteReader())
                {
                    aTable.Load(reader);
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + aMethod, TExceptionLevel.elCritical, "Main");
            }
        }

        // Each parameter @Name of the update takes the row's column Name.
        private void UpdateFromRow(SqliteCommand aQuery, DataRow aRow, string aMethod)
        {
            try
            {
                aQuery.Parameters.Clear();
                // For example, "UPDATE T SET Name=@Name WHERE RecID=@RecID" yields Name and RecID.
                // Distinct binds a name that appears twice only once. Every name must be a column
                // of the row, or the indexer throws and the error is raised below.
                foreach (string name in Regex.Matches(aQuery.CommandText, @"@(\w+)").Select(m => m.Groups[1].Value).Distinct())
                {
                    aQuery.Parameters.AddWithValue("@" + name, aRow[name] ?? DBNull.Value);
                }
                aQuery.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + aMethod, TExceptionLevel.elCritical, "Main");
            }
        }
    }
}
