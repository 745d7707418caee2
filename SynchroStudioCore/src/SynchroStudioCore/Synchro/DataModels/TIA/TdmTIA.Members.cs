/*
 * Holds the id of the TIA the module works on, raising PropertyChanged when it changes, and clears
 * every TIA table and resets that id to 0. It also creates the scenario list and the two inbound
 * and outbound trip distribution tables, and turns the deletion of an origin or driveway row into
 * a delete of the database row with the same RecID. Each failure goes to PrepareAndRaiseException
 * at critical level, tagged with the method's name.
 */
using System;
using System.ComponentModel;
using System.Data;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    // Members of the TIA data module that its three partial files use.
    public partial class TdmTIA
    {
        /// <summary>The TIA (analysis) that the module works on.</summary>
        public long TIAID
        {
            get => iTIAID;
            set
            {
                // Setting the same id again raises no PropertyChanged.
                if (iTIAID == value) return;
                iTIAID = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TIAID)));
            }
        }

        public long GetCurrentTIAID() => TIAID;

        /// <summary>Empties every TIA table of the session (a file is being loaded with its own TIA).</summary>
        public void DoClearTIATables()
        {
            try
            {
                qryClearAllTIA.ExecuteNonQuery();
                // This runs only after the clear succeeds, so on failure TIAID keeps its old id.
                TIAID = 0;
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + nameof(DoClearTIATables), TExceptionLevel.elCritical, "Main");
            }
        }

        private void DataModuleCreate(object sender)
        {
            FTIAScenarios = new TStringList();
            cdsTripDistInbound = new DataTable();
            cdsTripDistOutbound = new DataTable();
        }

        private void TblOrigin_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            // Deletes the database row whose RecID matches the row being deleted.
            DeleteRowByRecID(qryDeleteRowTblOrigin, e.Row, nameof(TblOrigin_RowDeleting));
        }

        private void TblDriveway_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            DeleteRowByRecID(qryDeleteRowTblDriveway, e.Row, nameof(TblDriveway_RowDeleting));
        }

        private void DeleteRowByRecID(Microsoft.Data.Sqlite.SqliteCommand aQuery, DataRow aRow, string aMethod)
        {
            try
            {
                // The command object is reused on every call, so clearing its parameters first
                // keeps a second @RecID from being added.
                aQuery.Parameters.Clear();
                aQuery.Parameters.AddWithValue("@RecID", aRow["RecID"]);
                aQuery.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + aMethod, TExceptionLevel.elCritical, "Main");
            }
        }
    }
}
