/*
 * Checks a session's TIA driveway rows against the network on background threads, logging a
 * warning for each driveway whose node is missing or has no link at its approach. Each check opens
 * its own SQLite connection from the main database's connection string. The threads share one
 * cancellation token and a locked list; FreeTIAThreads cancels, then joins every thread still
 * running.
 */
using System.Collections.Generic;
using System.Threading;
using Microsoft.Data.Sqlite;
using SynchroStudioCore.Models;

namespace SynchroStudioCore.Synchro.Models
{
    /// <summary>
    /// The background checks of a session's TIA data (one thread a check). SynchroProjectModel creates it
    /// with the session and frees its threads on Dispose.
    /// </summary>
    public class SynTIAIntegrityThreadModel
    {
        private readonly SynchroProjectModel _synchroProjectModel;
        private readonly List<Thread> _tiaThreads = new List<Thread>();
        /// <summary>
        /// One source for the object's whole life: once FreeTIAThreads cancels it, any check
        /// started later stops after reading its first row.
        /// </summary>
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public SynTIAIntegrityThreadModel(SynchroProjectModel synchroProjectModel)
        {
            _synchroProjectModel = synchroProjectModel;
        }

        /// <summary>
        /// Checks on a thread of its own that the TIA driveways of the network's scenario still meet the network: a
        /// driveway at a node that is gone, or at an approach without a link, is logged as a warning.
        /// </summary>
        public void TIAIntegrityCheck(SynNetwork network)
        {
            // A TIA id of 0, a null network or a missing connection means nothing is checked and
            // no thread starts.
            var tiaId = _synchroProjectModel.DatabaseTIA?.TIAID ?? 0;
            var connection = _synchroProjectModel.DatabaseMain?.conSqlite;
            if (network == null || tiaId == 0 || connection == null)
            {
                return;
            }
            var token = _cancellation.Token;
            // Only the string crosses to the thread; the main connection is never used off its own
            // thread.
            var connectionString = connection.ConnectionString;
            var thread = new Thread(() =>
            {
                using var ownConnection = new SqliteConnection(connectionString);
                CheckDriveways(network, ownConnection, tiaId, token);
            }) { IsBackground = true };
            lock (_tiaThreads)
            {
                // Finished threads are pruned on each start, so the list holds only live checks.
                _tiaThreads.RemoveAll(t => !t.IsAlive);
                _tiaThreads.Add(thread);
            }
            thread.Start();
        }

        private static void CheckDriveways(SynNetwork network, SqliteConnection connection, long tiaId, CancellationToken token)
        {
            var log = log4net.LogManager.GetLogger(typeof(SynTIAIntegrityThreadModel));
            try
            {
                connection.Open();
                using var query = new SqliteCommand("SELECT DrivewayID, NodeID, Approach FROM TIADriveway WHERE TIA_ID = @TIA_ID", connection);
                query.Parameters.AddWithValue("@TIA_ID", tiaId);
                using var reader = query.ExecuteReader();
                // Cancellation is tested after each row is read, so a running check stops within
                // one row.
                while (reader.Read() && !token.IsCancellationRequested)
                {
                    int nodeId = reader.GetInt32(1);
                    int approach = reader.GetInt32(2);
                    var node = network.NetNode(nodeId);
                    if (node == null)
                    {
                        log.Warn($"TIA driveway {reader.GetInt32(0)}: node {nodeId} is not in the network.");
                    }
                    else if (approach >= 1 && approach <= 9 && node.GetAdjacentNodeId(approach) <= 0)
                    {
                        log.Warn($"TIA driveway {reader.GetInt32(0)}: node {nodeId} has no link at approach {approach}.");
                    }
                }
            }
            catch (SqliteException ex)
            {
                log.Error("TIA integrity check failed", ex);
            }
        }

        public void FreeTIAThreads()
        {
            _cancellation.Cancel();
            lock (_tiaThreads)
            {
                foreach (var thread in _tiaThreads)
                {
                    // Blocks until each running check sees the cancellation or finishes its rows.
                    if (thread.IsAlive) thread.Join();
                }
                _tiaThreads.Clear();
            }
        }
    }
}
