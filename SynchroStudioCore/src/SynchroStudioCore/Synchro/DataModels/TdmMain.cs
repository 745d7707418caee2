/*
 * Owns the SQLite connection for a project's TIA data: an in-memory database named after the
 * project session, opened and given its schema during construction. Other code runs commands on
 * the public connection, reads the last inserted row ID, and empties tables through this class;
 * Dispose closes the connection.
 */
using log4net;
using Microsoft.Data.Sqlite;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using System;
using System.Data.Common;

namespace SynchroStudioCore.Synchro.DataModels
{
    public class TdmMain : IDisposable
    {
        public readonly SqliteConnection conSqlite;
        private const string QryGetLastIdStrings = "SELECT last_insert_rowid()";
        private SynchroProjectModel _synchroProjectModel;

        public TdmMain(SynchroProjectModel synchroProjectModel)
        {
            _synchroProjectModel = synchroProjectModel;
            // Mode=Memory with Cache=Shared makes every connection in the process that uses this
            // same name share one in-memory database, which SQLite keeps only while at least one
            // such connection stays open.
            conSqlite = new SqliteConnection($"Data Source={"TIADatabase" + synchroProjectModel.ProjectSessionId};Mode=Memory;Cache=Shared");
            DataModuleCreate();
        }

        private void DataModuleCreate()
        {
            // The connection must be open before the schema script runs; the whole script then
            // runs inside one transaction.
            conSqlite.Open();

            var str = Properties.Resources.DBSchema;
            try
            {
                using (SqliteTransaction transaction = conSqlite.BeginTransaction())
                {
                    using (SqliteCommand updateCmd = new SqliteCommand(str, this.conSqlite, transaction))
                    {
                        updateCmd.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            catch (Exception e)
            {
                // Schema errors are printed to the console and construction continues, and the
                // main view leaves its wait state either way.
                Console.WriteLine(e.Message);
            }

            CommonInterfacesInit.MainView?.ExitWaitState();
        }

        /// <summary>
        /// last_insert_rowid is per connection, so this returns the row ID of the latest insert
        /// made on this connection; any exception yields -1.
        /// </summary>
        public int GetLastID()
        {
            try
            {
                return Convert.ToInt32(new SqliteCommand(QryGetLastIdStrings, this.conSqlite).ExecuteScalar());
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Quotes the name as an identifier and doubles embedded double quotes, so my"tab becomes
        /// "my""tab"; failures go to the project's exception handler at critical level.
        /// </summary>
        public void TruncateSqliteTable(string aTableName)
        {
            try
            {
                new SqliteCommand($"DELETE FROM \"{aTableName?.Replace("\"", "\"\"")}\"", conSqlite).ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, "TdmMain.TruncateSqliteTable",
                    TExceptionLevel.elCritical, "Main");
            }
        }

        #region Destructor, Dispose
        public void Dispose()
        {
            conSqlite.Close();
        }
        #endregion
    }
}
