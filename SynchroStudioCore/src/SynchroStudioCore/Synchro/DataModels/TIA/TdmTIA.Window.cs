using System;
using Microsoft.Data.Sqlite;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    // What the TIA window (TfrmTIA) asks of the data module: the selected future scenario, the trip
    // distribution/assignment grids of a development, the nodes of an origin or driveway, and the removal of the
    // origins and driveways of a node that left the network. On the module's own commands (qryUpdSelection,
    // qryGetFutScen, qryTripDist*/qryTripAssn*, qryGetOriginNodeID/qryGetDrivewayNodeID,
    // qryDeleteOrigin/qryDeleteDriveway).
    public partial class TdmTIA
    {
        /// <summary>Marks the future scenario (year, growth rate) of the TIA as selected (1) or not (0).</summary>
        public void UpdFutureScenario(int aSelected, int aYear, double aRate)
        {
            // The parameter names must match the placeholders in qryUpdSelection exactly,
            // including the @.
            Execute(qryUpdSelection, nameof(UpdFutureScenario), ("@pSel", aSelected), ("@pTIA_ID", TIAID), ("@pYear", aYear), ("@pRate", aRate));
        }

        /// <summary>The growth rate and year of the selected future scenario; both left as they are when none is selected.</summary>
        public void GetFutureScenario(ref double aRate, ref int aYear)
        {
            try
            {
                qryGetFutScen.Parameters.Clear();
                qryGetFutScen.Parameters.AddWithValue("@pTIA_ID", TIAID);
                using (SqliteDataReader reader = qryGetFutScen.ExecuteReader())
                {
                    // No selected scenario: the caller's values pass through unchanged.
                    if (!reader.Read()) return;
                    // A null Rt or Yr makes Convert throw, and that is reported below.
                    aRate = Convert.ToDouble(reader["Rt"]);
                    aYear = Convert.ToInt32(reader["Yr"]);
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + nameof(GetFutureScenario), TExceptionLevel.elCritical, "Main");
            }
        }

        public void GetTripDistInbound(long aDevID) => LoadForDev(tblTripDistInbound, qryTripDistInbound, aDevID, nameof(GetTripDistInbound));
        public void GetTripDistOutbound(long aDevID) => LoadForDev(tblTripDistOutbound, qryTripDistOutbound, aDevID, nameof(GetTripDistOutbound));
        public void GetTripAssnInbound(long aDevID) => LoadForDev(tblTripAssnInbound, qryTripAssnInbound, aDevID, nameof(GetTripAssnInbound));
        public void GetTripAssnOutbound(long aDevID) => LoadForDev(tblTripAssnOutbound, qryTripAssnOutbound, aDevID, nameof(GetTripAssnOutbound));

        /// <summary>The node of the development's origin (0 when there is none).</summary>
        public long GetOriginNodeID(long aOriginID, long aDevID) => NodeOf(qryGetOriginNodeID, aOriginID, aDevID, nameof(GetOriginNodeID));

        /// <summary>The node of the development's driveway (0 when there is none).</summary>
        public long GetDrivewayNodeID(long aDrivewayID, long aDevID) => NodeOf(qryGetDrivewayNodeID, aDrivewayID, aDevID, nameof(GetDrivewayNodeID));

        /// <summary>Removes the TIA's origins at the node.</summary>
        public void DeleteOrigin(long aNodeID)
        {
            // @pID carries the node id and @pPID carries the TIA's id.
            Execute(qryDeleteOrigin, nameof(DeleteOrigin), ("@pID", aNodeID), ("@pPID", TIAID));
        }

        /// <summary>Removes the TIA's driveways at the node.</summary>
        public void DeleteDriveway(long aNodeID)
        {
            Execute(qryDeleteDriveway, nameof(DeleteDriveway), ("@pID", aNodeID), ("@pPID", TIAID));
        }

        private void LoadForDev(System.Data.DataTable aTable, SqliteCommand aQuery, long aDevID, string aMethod)
        {
            // These commands take @DevID, unlike the @pDevID used by NodeOf. LoadTable leaves the
            // bindings as they are.
            aQuery.Parameters.Clear();
            aQuery.Parameters.AddWithValue("@DevID", aDevID);
            LoadTable(aTable, aQuery, aMethod);
        }

        private long NodeOf(SqliteCommand aQuery, long aID, long aDevID, string aMethod)
        {
            try
            {
                aQuery.Parameters.Clear();
                aQuery.Parameters.AddWithValue("@ID", aID);
                aQuery.Parameters.AddWithValue("@pDevID", aDevID);
                aQuery.Parameters.AddWithValue("@pTIA_ID", TIAID);
                object node = aQuery.ExecuteScalar();
                // No row gives null and a null column gives DBNull. Both map to 0, meaning no
                // node.
                return node == null || node is DBNull ? 0 : Convert.ToInt64(node);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + aMethod, TExceptionLevel.elCritical, "Main");
                // Callers get 0 here, the same as when there is no node.
                return 0;
            }
        }

        /// <summary>
        /// Each name is passed to the command as written, so it must carry the @ prefix.
        /// </summary>
        private void Execute(SqliteCommand aQuery, string aMethod, params (string Name, object Value)[] aParams)
        {
            try
            {
                aQuery.Parameters.Clear();
                foreach (var (name, value) in aParams)
                {
                    aQuery.Parameters.AddWithValue(name, value);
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
