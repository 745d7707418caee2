/*
 * Finds the TIA row of a scenario and then inserts rows read from a TIA's XML into the project's
 * SQLite database, each tagged with that TIA's id. The ScenarioID setter fixes TIAID, so it has to
 * be set before any insert method runs. Each public insert passes its name/value pairs to
 * InsertRow, which rebinds the reused command, runs it and reads the new row id back from the main
 * connection through LastInsertId.
 */
using System;
using Microsoft.Data.Sqlite;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    // The TIA data module's inserts for a TIA read from XML (SynTIAXmlModel.ImportTIAXML) and its scenario
    // switch: used by SynTIAXmlModel, on the module's own commands (qryInsManualTG, qryInsertOrigin, ...).
    // Each insert returns the new row's id, or -1 when it fails.
    public partial class TdmTIA
    {
        /// <summary>The scenario (network) whose TIA the module works on; sets TIAID, adding a TIA row when the scenario has none.</summary>
        public string ScenarioID
        {
            get => FScenarioID;
            set
            {
                // The field is stored before the lookup, so it holds the new value even if the
                // query below throws.
                FScenarioID = value;
                // The lookup command is reused, so its old parameters are cleared before @sID is
                // bound again.
                qryGetTIAID.Parameters.Clear();
                qryGetTIAID.Parameters.AddWithValue("@sID", value);
                object id = qryGetTIAID.ExecuteScalar();
                // No row (null) and a NULL result both mean the scenario has no TIA yet; one is
                // inserted and its rowid is read back. For example, if that insert becomes rowid
                // 7, TIAID ends as 7.
                if (id == null || id == DBNull.Value)
                {
                    qryTIAInsert.Parameters.Clear();
                    qryTIAInsert.Parameters.AddWithValue("@sID", value);
                    qryTIAInsert.ExecuteNonQuery();
                    // This must run right after the insert on the same connection, since
                    // last_insert_rowid reports the latest insert made through that connection.
                    id = LastInsertId();
                }
                // Both paths end here, so when the setter returns without error TIAID matches the
                // scenario's TIA row.
                TIAID = Convert.ToInt64(id);
            }
        }

        public int InsManualTG(long DevID, int InputEnter, int InputExit, int InputTotal, int PBEnter, int PBExit, int PBVol,
            int TotalEnter, int TotalExit, int Total)
        {
            // TIAID comes from the current scenario, not from the caller; each tuple maps onto one
            // named parameter of the command.
            return InsertRow(qryInsManualTG, nameof(InsManualTG), ("@DevID", DevID), ("@TIAID", TIAID), ("@InputEnter", InputEnter),
                ("@InputExit", InputExit), ("@InputTotal", InputTotal), ("@PBEnter", PBEnter), ("@PBExit", PBExit), ("@PBVol", PBVol),
                ("@TotalEnter", TotalEnter), ("@TotalExit", TotalExit), ("@Total", Total));
        }

        public int DoAddOrigin(long OriginID, long DevID, long NodeID, string OriginName, int OriginVol)
        {
            return InsertRow(qryInsertOrigin, nameof(DoAddOrigin), ("@TIAID", TIAID), ("@OriginId", OriginID), ("@DevId", DevID),
                ("@NodeId", NodeID), ("@OriginName", OriginName), ("@OriginVol", OriginVol));
        }

        public int DoAddDriveway(long DrivewayID, long DevID, long NodeID, string DrivewayName, string Appr)
        {
            return InsertRow(qryInsertDriveway, nameof(DoAddDriveway), ("@TIAID", TIAID), ("@DrivewayID", DrivewayID), ("@DevID", DevID),
                ("@NodeId", NodeID), ("@DrivewayName", DrivewayName), ("@Appr", Appr));
        }

        public long InsXMLRoutes(long OriginID, long DrivewayID, long DevID, long VolNodeID, long PBNodeID, string Route, int Vol,
            bool Hide, bool Define, bool Inbound)
        {
            // Hide, Define and Inbound are bound as bools, which the SQLite provider stores as
            // integers.
            return InsertRow(qryInsertXMLRoutes, nameof(InsXMLRoutes), ("@OriginID", OriginID), ("@DrivewayID", DrivewayID), ("@DevID", DevID),
                ("@TIA_ID", TIAID), ("@Route", Route), ("@Hide", Hide), ("@Define", Define), ("@Inbound", Inbound),
                ("@VolNodeID", VolNodeID), ("@Vol", Vol), ("@PBNodeID", PBNodeID));
        }

        public int TripDistXML(long RouteID, long OriginID, long DrivewayID, long DevID, string Route, double TripPerc)
        {
            return InsertRow(qryTripDistXML, nameof(TripDistXML), ("@RouteID", RouteID), ("@OriginID", OriginID), ("@DrivewayID", DrivewayID),
                ("@DevID", DevID), ("@TIAID", TIAID), ("@Route", Route), ("@TripPerc", TripPerc));
        }

        public int PBDistXML(long DrivewayID, long DevID, long NodeID, long ApprID, string DriveDesc, string Direction, double InOut, bool Omit)
        {
            return InsertRow(qryPBTripDistXML, nameof(PBDistXML), ("@DrivewayID", DrivewayID), ("@DevID", DevID), ("@TIAID", TIAID),
                ("@NodeID", NodeID), ("@ApprID", ApprID), ("@DriveDesc", DriveDesc), ("@Direction", Direction), ("@InOut", InOut), ("@Omit", Omit));
        }

        public int TripAssnXML(long RouteID, long OriginID, long DrivewayID, long DevID, string Route, int Vol)
        {
            return InsertRow(qryTripAssnXML, nameof(TripAssnXML), ("@RouteID", RouteID), ("@OriginID", OriginID), ("@DrivewayID", DrivewayID),
                ("@DevID", DevID), ("@TIAID", TIAID), ("@Route", Route), ("@Vol", Vol));
        }

        public int PBAssnXML(long DrivewayID, long DevID, long NodeID, long ApprID, string DriveDesc, string Direction, int Volume)
        {
            return InsertRow(qryPBTripAssnXML, nameof(PBAssnXML), ("@DrivewayID", DrivewayID), ("@DevID", DevID), ("@TIAID", TIAID),
                ("@NodeID", NodeID), ("@ApprID", ApprID), ("@DriveDesc", DriveDesc), ("@Direction", Direction), ("@Volume", Volume));
        }

        public long InsFutureScenario(double Growth, int Year, int Selected)
        {
            return InsertRow(qryInsFutScen, nameof(InsFutureScenario), ("@TIA_ID", TIAID), ("@Year", Year), ("@Growth", Growth), ("@Selected", Selected));
        }

        /// <summary>
        /// Holds the body shared by every insert above. It clears the reused command's parameters,
        /// binds each pair in order, runs the insert and returns the connection's last rowid as an
        /// int. On any exception it reports a critical error under "TdmTIA.&lt;method&gt;" and
        /// returns -1, so callers must test for -1 before using the id.
        /// </summary>
        private int InsertRow(SqliteCommand aQuery, string aMethod, params (string Name, object Value)[] aParams)
        {
            try
            {
                aQuery.Parameters.Clear();
                foreach (var (name, value) in aParams)
                {
                    // AddWithValue cannot bind a C# null, so a null value such as a missing name
                    // string is bound as DBNull and the column gets NULL.
                    aQuery.Parameters.AddWithValue(name, value ?? DBNull.Value);
                }
                aQuery.ExecuteNonQuery();
                // The id is read on the same connection right after the insert; any other insert
                // in between would change it.
                return Convert.ToInt32(LastInsertId());
            }
            catch (Exception ex)
            {
                // aMethod names the public caller, so the report reads, for example,
                // "TdmTIA.DoAddOrigin".
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + aMethod, TExceptionLevel.elCritical, "Main");
                return -1;
            }
        }

        /// <summary>
        /// Asks SQLite for the rowid of the last successful insert on the main connection, using a
        /// command made and disposed on each call.
        /// </summary>
        private object LastInsertId()
        {
            using (var query = new SqliteCommand("SELECT last_insert_rowid();", _synchroProjectModel.DatabaseMain.conSqlite))
            {
                return query.ExecuteScalar();
            }
        }
    }
}
