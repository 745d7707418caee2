/*
 * Runs the application's working database inside an SQLite in-memory connection. On creation, the
 * connection is opened and the schema script from the resources is executed in one transaction.
 * Closing the connection on destroy discards every table and row. The class also reads the row id
 * of the last insert on this connection and empties named tables, sending failures to the shared
 * exception handler. Other code reaches the module through the static dmMain property, which stays
 * null until it is assigned.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Data.Sqlite;
using CommonExceptionsUnit;
using SynchroStudio.Properties;


namespace SynMainDM
{
    public partial class TdmMain : Window
    {
        /// <summary>
        /// An in-memory database lives only as long as this connection, so it must stay open
        /// between DataModuleCreate and DataModuleDestroy.
        /// </summary>
        public SqliteConnection conSqlite = new SqliteConnection("Data Source=:memory:");
        public string qryGetLastIDStrings = "SELECT last_insert_rowid()";


        public TdmMain()
        {
            InitializeComponent();
        }
        public void DataModuleCreate(object Sender, EventArgs e)
        {
            conSqlite.Open();  
            var DBSchema = SynchroStudio.Properties.Resources.DBSchema;
            var transaction = conSqlite.BeginTransaction();
            // The whole schema resource is executed as a single command batch inside the
            // transaction.
            var command = new SqliteCommand(DBSchema, conSqlite, transaction);
            command.ExecuteNonQuery();
            transaction.Commit();
            // Clears any application-wide cursor override so the normal cursor returns once the
            // schema is in place.
            Mouse.OverrideCursor = null;
        }
        public void DataModuleDestroy(object Sender, RoutedEventArgs e)
        {
            conSqlite.Close();
        }
        public int GetLastID()
        {
            // last_insert_rowid is tracked per connection and is 0 if nothing has been inserted on
            // it. Any error, including a row id above int.MaxValue that makes Convert.ToInt32
            // overflow, returns -1 instead.
            var aLastID = 0;
            try
            {
                var aCommand = new SqliteCommand(qryGetLastIDStrings, conSqlite);
                aLastID = Convert.ToInt32(aCommand.ExecuteScalar());
            }
            catch (Exception)
            {
                aLastID = -1;
            }
            return aLastID;
        }

        public void TruncateSqliteTable(string aTableName)
        {
            try
            {
                // Embedded quotes are doubled and the name is wrapped in double quotes so it is
                // read as an identifier: my"tab becomes "my""tab". A null name becomes "".
                var aQuotedTableName = "\"" + (aTableName ?? string.Empty).Replace("\"", "\"\"") + "\"";
                // DELETE without a WHERE clause removes every row but keeps the table and its
                // schema.
                var anSqliteCommand = new SqliteCommand("DELETE FROM " + aQuotedTableName, conSqlite);
                anSqliteCommand.ExecuteNonQuery();
            }
            catch (Exception anException)
            {
                CommonExceptionsUnitUnit.PrepareAndRaiseException(anException.Message, "TdmMain.TruncateSqliteTable", TExceptionLevel.elCritical, "Main");
            }
        }
    }

    public class SynMainDMUnit
    {
        public static TdmMain dmMain { get; set; }
    }
}
