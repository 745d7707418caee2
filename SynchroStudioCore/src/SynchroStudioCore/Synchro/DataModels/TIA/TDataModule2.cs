/*
 * Bundles the three parameterized SQLite queries used by the TIA lookups, all bound to the
 * project's main database connection. Callers create one module per lookup, clear and bind
 * parameters, execute, then dispose it.
 */
using Microsoft.Data.Sqlite;
using System;
using System.Data;
using SynchroStudioCore.Models;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    public class TDataModule2 : IDisposable
    {
        private bool _disposedValue = false;

        public SqliteCommand qryGetFutureYears;
        public decimal qryGetGrowthRateGrowthRate = 0.0M;
        public SqliteCommand qryGetGrowthRate;
        public SqliteCommand qryGetTIAVolume;
        public DataColumn qryGetFutureYearsYear;

        public TDataModule2(SynchroProjectModel synchroProjectModel)
        {
            // Both scenario queries filter on Selected = 1, so they read only the chosen future
            // scenario for a TIA.
            qryGetFutureYears =
                new SqliteCommand("SELECT Year FROM TIAFutureScenario WHERE TIA_ID = @TIA_ID AND Selected = 1; ", synchroProjectModel.DatabaseMain.conSqlite);
            qryGetGrowthRate = new SqliteCommand("SELECT  GrowthRate FROM TIAFutureScenario WHERE TIA_ID = @TIA_ID AND Selected = 1; ", synchroProjectModel.DatabaseMain.conSqlite);
            qryGetTIAVolume = new SqliteCommand("SELECT * FROM vw_TIAVolume WHERE NodeID = @NodeID AND ApprID = @ApprID AND TIA_ID = @TIA_ID", synchroProjectModel.DatabaseMain.conSqlite);
        }

        /// <summary>
        /// Disposes the commands at most once; the flag makes repeated Dispose calls harmless. The
        /// connection the commands use is left open, since nothing here closes it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    qryGetFutureYears.Dispose();
                    qryGetGrowthRate.Dispose();
                    qryGetTIAVolume.Dispose();
                }

                _disposedValue = true;
            }
        }

        #region Destructor, Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
