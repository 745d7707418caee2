/*
 * Keeps one TIA's developments in the TIADev table. It inserts a development built elsewhere,
 * loads the TIA's rows into a DataTable that a grid shows through its default view, and writes
 * back the two columns the grid edits. All commands run on the project's main SQLite connection.
 * Loading filters on the TIA module's current TIAID, so that id must be set first. Errors are
 * reported as critical and not rethrown; SaveDev also hands back the message.
 */
using System;
using System.Data;
using Microsoft.Data.Sqlite;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro.DataModels.TIA.Structs;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    /// <summary>
    /// The developments (TIADev table) of the TIA data module (TdmTIA.DatabaseTIADev): SynTIAXmlModel saves the
    /// developments it reads, TdmTIA disposes of it.
    /// </summary>
    public class TdmTIADevelopment : IDisposable
    {
        /// <summary>
        /// Gives access to the main connection, the TIA module's TIAID and the error reporter.
        /// </summary>
        private readonly SynchroProjectModel _synchroProjectModel;
        /// <summary>
        /// Its SQL ends with SELECT last_insert_rowid(), so one ExecuteScalar both inserts the row
        /// and returns the new DevID.
        /// </summary>
        public SqliteCommand qryInsertDev;
        // The TIA window's development list and grid (TfrmTIA: FormCreate's checks, the developments grid with its
        // Include column).
        public SqliteCommand qryGetDevIDList;
        public SqliteCommand qryLoadTblDev;
        public SqliteCommand qryUpdateTblDev;
        /// <summary>
        /// LoadTblDev fills this table. It is readonly, so the view below stays on the same table
        /// across reloads.
        /// </summary>
        private readonly DataTable tblDev = new DataTable();
        /// <summary>
        /// The grid binds to this view; because the table object is reused, a reload shows without
        /// rebinding.
        /// </summary>
        public DataView TblDev => tblDev.DefaultView;

        public TdmTIADevelopment(SynchroProjectModel synchroProjectModel)
        {
            _synchroProjectModel = synchroProjectModel;
            // [Desc] is bracketed because DESC is an SQL keyword; @PassBy fills the TIAData_PassBy
            // column.
            qryInsertDev = new SqliteCommand("INSERT INTO TIADev (TIA_ID, Name, [Desc], Owner, Designer, Engineer, Builder, Analyst, ODate, ADate, P1_X, P1_Y, P2_X, P2_Y, Include, RouteTime, TGFileName, TIAData_PassBy) " +
                "VALUES (@TIA_ID, @Name, @Desc, @Owner, @Designer, @Engineer, @Builder, @Analyst, @ODate, @ADate, @P1_X, @P1_Y, @P2_X, @P2_Y, @Include, @RouteTime, @TGFileName, @PassBy); SELECT last_insert_rowid();",
                synchroProjectModel.DatabaseMain.conSqlite);
            // Returns the TIA's development ids in ascending DevID order.
            qryGetDevIDList = new SqliteCommand("SELECT DevID FROM TIADev WHERE TIA_ID = @pID ORDER BY DevID", synchroProjectModel.DatabaseMain.conSqlite);
            qryLoadTblDev = new SqliteCommand("SELECT * FROM TIADev WHERE TIA_ID = @TIA_ID ORDER BY DevID", synchroProjectModel.DatabaseMain.conSqlite);
            // Only Name and Include are written back; other columns changed in the grid are not
            // saved by this command.
            qryUpdateTblDev = new SqliteCommand("UPDATE TIADev SET Name = @Name, Include = @Include WHERE DevID = @DevID", synchroProjectModel.DatabaseMain.conSqlite);
        }

        /// <summary>Reads the TIA's developments into the grid's table.</summary>
        public void LoadTblDev()
        {
            try
            {
                qryLoadTblDev.Parameters.Clear();
                // The TIA module's TIAID selects the rows, so its ScenarioID must already be set.
                qryLoadTblDev.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                // Clearing the old rows first stops a reload from appending duplicates; the
                // columns stay, and Load matches the reader's columns to them.
                tblDev.Clear();
                using (SqliteDataReader reader = qryLoadTblDev.ExecuteReader())
                {
                    // The using block closes the reader once Load is done, freeing the connection
                    // for the next command.
                    tblDev.Load(reader);
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIADevelopment) + "." + nameof(LoadTblDev), TExceptionLevel.elCritical, "Main");
            }
        }

        /// <summary>Saves a development row edited in the grid (its name and whether it is included).</summary>
        public void UpdateTblDev(DataRow aRow)
        {
            try
            {
                qryUpdateTblDev.Parameters.Clear();
                qryUpdateTblDev.Parameters.AddWithValue("@Name", aRow["Name"] ?? DBNull.Value);
                // Include is stored as 0 or 1. A cell that Convert.ToBoolean cannot read, such as
                // DBNull, throws; the catch then reports it and nothing is saved.
                qryUpdateTblDev.Parameters.AddWithValue("@Include", Convert.ToBoolean(aRow["Include"]) ? 1 : 0);
                // DevID is the key; a DevID that matches no row updates nothing and raises no
                // error.
                qryUpdateTblDev.Parameters.AddWithValue("@DevID", aRow["DevID"]);
                qryUpdateTblDev.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIADevelopment) + "." + nameof(UpdateTblDev), TExceptionLevel.elCritical, "Main");
            }
        }

        /// <summary>Saves a development and returns its new DevID (0, with the reason in aResult, when it fails).</summary>
        public int SaveDev(TDevelopment aDev, ref string aResult)
        {
            try
            {
                qryInsertDev.Parameters.Clear();
                qryInsertDev.Parameters.AddWithValue("@TIA_ID", aDev.TIA_ID);
                // Null strings are bound as DBNull so the columns get NULL instead of the bind
                // failing.
                qryInsertDev.Parameters.AddWithValue("@Name", (object)aDev.Name ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Desc", (object)aDev.Desc ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Owner", (object)aDev.Owner ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Designer", (object)aDev.Designer ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Engineer", (object)aDev.Engineer ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Builder", (object)aDev.Builder ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Analyst", (object)aDev.Analyst ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@ODate", aDev.ODate);
                qryInsertDev.Parameters.AddWithValue("@ADate", aDev.ADate);
                // Each of the two points is split into its own x and y columns.
                qryInsertDev.Parameters.AddWithValue("@P1_X", aDev.P1.x);
                qryInsertDev.Parameters.AddWithValue("@P1_Y", aDev.P1.y);
                qryInsertDev.Parameters.AddWithValue("@P2_X", aDev.P2.x);
                qryInsertDev.Parameters.AddWithValue("@P2_Y", aDev.P2.y);
                qryInsertDev.Parameters.AddWithValue("@Include", aDev.Include);
                qryInsertDev.Parameters.AddWithValue("@RouteTime", aDev.RouteTime);
                qryInsertDev.Parameters.AddWithValue("@TGFileName", (object)aDev.TGFileName ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@PassBy", aDev.PassBy);
                // The result is cleared only after every parameter is bound, so a failure in
                // binding still reaches the catch with its message.
                aResult = string.Empty;
                // The trailing SELECT yields the new rowid, and Convert.ToInt32 narrows it from
                // SQLite's 64-bit integer.
                return Convert.ToInt32(qryInsertDev.ExecuteScalar());
            }
            catch (Exception ex)
            {
                aResult = ex.Message;
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIADevelopment) + ".SaveDev", TExceptionLevel.elCritical, "Main");
                // A return of 0 marks failure, and aResult then holds the exception's message.
                return 0;
            }
        }

        /// <summary>
        /// Releases the four commands and the table.
        /// </summary>
        public void Dispose()
        {
            qryInsertDev?.Dispose();
            qryInsertDev = null;
            qryGetDevIDList?.Dispose();
            qryLoadTblDev?.Dispose();
            qryUpdateTblDev?.Dispose();
            tblDev.Dispose();
        }
    }
}
