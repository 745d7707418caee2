/*
 * Runs single-record reads and writes for traffic-impact (TIA) data against SQLite through command
 * objects kept as fields on this data module, and releases those objects when the module is
 * disposed. Each query method clears the parameters on its shared command and binds fresh values,
 * most of them using the current TIA ID from the project model. It then executes the command and
 * either reads the first row, counts all rows, or runs a non-query. Any exception is passed to
 * CommonExceptions.PrepareAndRaiseException at critical level, and if that call returns, the
 * method returns its default result. Dispose releases every command, data set and table field
 * once, guarded by _disposedValue.
 */
using SynchroStudioCore.Common.SupportClasses;
using Microsoft.Data.Sqlite;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
  public partial class TdmTIA : TDataModule, INotifyPropertyChanged, IDisposable
  {
    /// <summary>Obtuve el último ID de ruta</summary>
    /// <returns></returns>
    public int GetLastRouteId()
    {
      // Stays 0 when the query returns no row, when ROUTEID is NULL, or when an error is handled,
      // so callers cannot tell "no routes" from a failure by this value alone.
      int lastRouteId = 0;
      try
      {
        // No parameters are bound before this call, so the command runs with whatever it was built
        // with.
        SqliteDataReader sqliteDataReader = this.qryGetLastRouteId.ExecuteReader();
        // Read() must succeed before the column can be inspected, and the IsDBNull check keeps
        // Convert.ToInt32 from throwing InvalidCastException on a NULL ROUTEID.
        if (sqliteDataReader.Read() && !sqliteDataReader.IsDBNull(sqliteDataReader.GetOrdinal("ROUTEID")))
          lastRouteId = Convert.ToInt32(sqliteDataReader["ROUTEID"]);
        // Only the first row is used, and the reader is closed straight after it.
        sqliteDataReader.Close();
      }
      catch (Exception ex)
      {
        // The handler gets the exception message, a location label ("TdmTIA.GetLastRouteId"),
        // critical level and the "Main" tag. Every method in this file follows this reporting
        // pattern with its own label.
        CommonExceptions.PrepareAndRaiseException(this._synchroProjectModel, ex.Message, nameof (TdmTIA) + ".GetLastRouteId", TExceptionLevel.elCritical, "Main");
      }
      return lastRouteId;
    }

    /// <summary>Obtenga un ID de registro por aDevId y aInputRecId</summary>
    /// <param name="aDevId"></param>
    /// <param name="aInputRecId"></param>
    public int GetRecId(int aDevId, int aInputRecId)
    {
      // Default returned when no row matches or when the read fails.
      int recId = 0;
      try
      {
        // The command object is reused on every call, so clearing is required. Without it,
        // AddWithValue would append a second set of @TIA_ID/@DevID/@InputRecID parameters next to
        // the previous call's set.
        this.qryGetLastRecIDTIAFromPassByDist.Parameters.Clear();
        // The TIA scope is looked up from the project model on each call rather than passed in, so
        // results follow whichever TIA is current at call time.
        this.qryGetLastRecIDTIAFromPassByDist.Parameters.AddWithValue("@TIA_ID", (object) this._synchroProjectModel.DatabaseTIA.GetCurrentTIAID());
        this.qryGetLastRecIDTIAFromPassByDist.Parameters.AddWithValue("@DevID", (object) aDevId);
        this.qryGetLastRecIDTIAFromPassByDist.Parameters.AddWithValue("@InputRecID", (object) aInputRecId);
        // Only the first returned row is read, so if several rows match, the RecID of whichever
        // comes first is returned.
        DbDataReader dbDataReader = (DbDataReader) this.qryGetLastRecIDTIAFromPassByDist.ExecuteReader();
        // RecID is not checked for NULL. A NULL value makes Convert.ToInt32 throw, which lands in
        // the catch block and leaves recId at 0.
        if (dbDataReader.Read())
          recId = Convert.ToInt32(dbDataReader["RecID"]);
        dbDataReader.Close();
      }
      catch (Exception ex)
      {
        CommonExceptions.PrepareAndRaiseException(this._synchroProjectModel, ex.Message, nameof (TdmTIA) + ".GetRecId", TExceptionLevel.elCritical, "Main");
      }
      return recId;
    }

    /// <summary>Eliminar paso por distribución por TIA ID y DevID</summary>
    /// <param name="aDevId"></param>
    public void DeleteTIAPassByDist(int aDevId)
    {
      try
      {
        // Cleared for the same reason as in GetRecId: the command field is shared across calls.
        this.qryDeleteTIAPassByDist.Parameters.Clear();
        // Deletes only rows for the current TIA and the given device. The affected-row count from
        // ExecuteNonQuery is discarded, so deleting nothing is not distinguished from success.
        this.qryDeleteTIAPassByDist.Parameters.AddWithValue("@TIA_ID", (object) this._synchroProjectModel.DatabaseTIA.GetCurrentTIAID());
        this.qryDeleteTIAPassByDist.Parameters.AddWithValue("@DevID", (object) aDevId);
        ((DbCommand) this.qryDeleteTIAPassByDist).ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        CommonExceptions.PrepareAndRaiseException(this._synchroProjectModel, ex.Message, nameof (TdmTIA) + ".DeleteTIAPassByDist", TExceptionLevel.elCritical, "Main");
      }
    }

    /// <summary>Obtener recuento de accesos por DevId</summary>
    /// <param name="aDevId"></param>
    /// <returns></returns>
    public int GetCountDriveways(int aDevId)
    {
      // Counted on the client side: each row the query returns adds one. For example, three
      // matching rows give 3, and no rows give 0.
      int countDriveways = 0;
      try
      {
        // Clears the parameters from the previous call; note that this method binds the device as
        // @DevId, spelled differently from @DevID in the other queries.
        this.qryGetCountDriveways.Parameters.Clear();
        this.qryGetCountDriveways.Parameters.AddWithValue("@TIA_ID", (object) this._synchroProjectModel.DatabaseTIA.GetCurrentTIAID());
        this.qryGetCountDriveways.Parameters.AddWithValue("@DevId", (object) aDevId);
        SqliteDataReader sqliteDataReader = this.qryGetCountDriveways.ExecuteReader();
        // Every row is stepped through even though only the count is kept, so the cost grows with
        // the number of rows returned.
        while (sqliteDataReader.Read())
          ++countDriveways;
        sqliteDataReader.Close();
      }
      catch (Exception ex)
      {
        CommonExceptions.PrepareAndRaiseException(this._synchroProjectModel, ex.Message, nameof (TdmTIA) + ".GetCountDriveways", TExceptionLevel.elCritical, "Main");
      }
      return countDriveways;
    }

    /// <summary>Obtener información de acceso</summary>
    /// <param name="aDevId"></param>
    /// <param name="aDrivewayId"></param>
    /// <param name="iDrivewayID"></param>
    /// <param name="iNodeId"></param>
    /// <param name="strDName"></param>
    /// <param name="strAppr"></param>
    public void GetDrivewayInfo(int aDevId, int aDrivewayId, ref int iDrivewayID, ref int iNodeId, ref string strDName, ref string strAppr)
    {
      // The ref outputs are written only when a row is found. With no match, the caller's values
      // are left as they were, so callers should preset them (for example iNodeId = 0) to detect
      // "not found".
      try
      {
        // Cleared because this shared command is rebound with current TIA, device and input
        // driveway on each call.
        this.qryGetDrivewayInfo.Parameters.Clear();
        this.qryGetDrivewayInfo.Parameters.AddWithValue("@TIA_ID", (object) this._synchroProjectModel.DatabaseTIA.GetCurrentTIAID());
        this.qryGetDrivewayInfo.Parameters.AddWithValue("@DevID", (object) aDevId);
        this.qryGetDrivewayInfo.Parameters.AddWithValue("@InputDrivewayID", (object) aDrivewayId);
        SqliteDataReader sqliteDataReader = this.qryGetDrivewayInfo.ExecuteReader();
        // Only the first matching row is used.
        if (sqliteDataReader.Read())
        {
          // Assignments run in order, so if a later Convert.ToInt32 throws (say, a NULL NodeID),
          // iDrivewayID has already been updated while the other outputs keep their old values.
          iDrivewayID = Convert.ToInt32(sqliteDataReader["DrivewayID"]);
          iNodeId = Convert.ToInt32(sqliteDataReader["NodeID"]);
          // Convert.ToString turns a DBNull description or approach into an empty string rather
          // than throwing.
          strDName = Convert.ToString(sqliteDataReader["DrivewayDesc"]);
          strAppr = Convert.ToString(sqliteDataReader["Approach"]);
        }
        sqliteDataReader.Close();
      }
      catch (Exception ex)
      {
        CommonExceptions.PrepareAndRaiseException(this._synchroProjectModel, ex.Message, nameof (TdmTIA) + ".GetDrivewayInfo", TExceptionLevel.elCritical, "Main");
      }
    }

    /// <summary>
    /// Unlike the query methods above, the TIA ID comes from the caller instead of GetCurrentTIAID,
    /// so the caller decides which TIA the row belongs to. The six movement values (U-turn, L2,
    /// left, through, right, R2) are bound unchanged under their matching @...Initial names.
    /// </summary>
    public void InsertIntoTIAVolume(int TIA_ID, int DevID, int RouteID, int NodeID, int ApprID, int UTurnInitial, int L2Initial, int LeftInitial, int ThruInitial, int RightInitial, int R2Initial)
    {
      try
      {
        // The shared insert command is cleared so that each call binds exactly eleven parameters.
        this.qryInsertIntoTIAVolume.Parameters.Clear();
        this.qryInsertIntoTIAVolume.Parameters.AddWithValue("@TIA_ID", (object) TIA_ID);
        this.qryInsertIntoTIAVolume.Parameters.AddWithValue("@DevID", (object) DevID);
        this.qryInsertIntoTIAVolume.Parameters.AddWithValue("@RouteID", (object) RouteID);
        this.qryInsertIntoTIAVolume.Parameters.AddWithValue("@NodeID", (object) NodeID);
        this.qryInsertIntoTIAVolume.Parameters.AddWithValue("@ApprID", (object) ApprID);
        this.qryInsertIntoTIAVolume.Parameters.AddWithValue("@UTurnInitial", (object) UTurnInitial);
        this.qryInsertIntoTIAVolume.Parameters.AddWithValue("@L2Initial", (object) L2Initial);
        this.qryInsertIntoTIAVolume.Parameters.AddWithValue("@LeftInitial", (object) LeftInitial);
        this.qryInsertIntoTIAVolume.Parameters.AddWithValue("@ThruInitial", (object) ThruInitial);
        this.qryInsertIntoTIAVolume.Parameters.AddWithValue("@RightInitial", (object) RightInitial);
        this.qryInsertIntoTIAVolume.Parameters.AddWithValue("@R2Initial", (object) R2Initial);
        ((DbCommand) this.qryInsertIntoTIAVolume).ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        // An insert failure, such as a constraint violation, is reported here, and the method
        // returns normally if the handler does.
        CommonExceptions.PrepareAndRaiseException(this._synchroProjectModel, ex.Message, nameof (TdmTIA) + ".InsertIntoTIAVolume", TExceptionLevel.elCritical, "Main");
      }
    }

    /// <summary>Insertar en TIAPassByVolumes</summary>
    /// <param name="TIA_ID"></param>
    /// <param name="DevID"></param>
    /// <param name="NodeID"></param>
    /// <param name="ApprID"></param>
    /// <param name="UTurnTIA"></param>
    /// <param name="L2TIA"></param>
    /// <param name="LeftTIA"></param>
    /// <param name="ThruTIA"></param>
    /// <param name="RightTIA"></param>
    /// <param name="R2TIA"></param>
    public void InsertIntoTIAPassByVolumes(int TIA_ID, int DevID, int NodeID, int ApprID, int UTurnTIA, int L2TIA, int LeftTIA, int ThruTIA, int RightTIA, int R2TIA)
    {
      // Same pattern as InsertIntoTIAVolume but without a route ID. The TIA ID is again supplied
      // by the caller, and the six movement values are bound under the @...TIA names.
      try
      {
        // The shared command is cleared so that each call binds exactly ten parameters.
        this.qryInsertIntoTIAPassByVolume.Parameters.Clear();
        this.qryInsertIntoTIAPassByVolume.Parameters.AddWithValue("@TIA_ID", (object) TIA_ID);
        this.qryInsertIntoTIAPassByVolume.Parameters.AddWithValue("@DevID", (object) DevID);
        this.qryInsertIntoTIAPassByVolume.Parameters.AddWithValue("@NodeID", (object) NodeID);
        this.qryInsertIntoTIAPassByVolume.Parameters.AddWithValue("@ApprID", (object) ApprID);
        this.qryInsertIntoTIAPassByVolume.Parameters.AddWithValue("@UTurnTIA", (object) UTurnTIA);
        this.qryInsertIntoTIAPassByVolume.Parameters.AddWithValue("@L2TIA", (object) L2TIA);
        this.qryInsertIntoTIAPassByVolume.Parameters.AddWithValue("@LeftTIA", (object) LeftTIA);
        this.qryInsertIntoTIAPassByVolume.Parameters.AddWithValue("@ThruTIA", (object) ThruTIA);
        this.qryInsertIntoTIAPassByVolume.Parameters.AddWithValue("@RightTIA", (object) RightTIA);
        this.qryInsertIntoTIAPassByVolume.Parameters.AddWithValue("@R2TIA", (object) R2TIA);
        ((DbCommand) this.qryInsertIntoTIAPassByVolume).ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        // Errors are reported under this label, which matches the command field name
        // (qryInsertIntoTIAPassByVolume) rather than the method name.
        CommonExceptions.PrepareAndRaiseException(this._synchroProjectModel, ex.Message, nameof (TdmTIA) + ".InsertIntoTIAPassByVolume", TExceptionLevel.elCritical, "Main");
      }
    }

    /// <summary>
    /// Standard dispose pattern: managed fields are released only when disposing is true, which is
    /// the case when called from Dispose(). A false argument only marks the instance as disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      // Makes repeated Dispose calls do nothing, so no field is disposed twice.
      if (this._disposedValue)
        return;
      if (disposing)
      {
        // The TIA device database object is released first, before the scenario reference and the
        // commands.
        if (this.DatabaseTIADev != null)
          this.DatabaseTIADev.Dispose();
        // Dropped by clearing the reference rather than by calling Dispose.
        this.FTIAScenarios = null;
        // Each field is null-checked because a command or table may never have been created.
        // Calling Dispose on a null field would throw and leave the remaining fields unreleased.
        if (this.cdsTripDistInbound != null)
          this.cdsTripDistInbound.Dispose();
        if (this.cdsTripDistOutbound != null)
          this.cdsTripDistOutbound.Dispose();
        if (this.qryCalcDist != null)
          this.qryCalcDist.Dispose();
        if (this.qryCalcSumVolume != null)
          this.qryCalcSumVolume.Dispose();
        if (this.qryClearAllTIA != null)
          this.qryClearAllTIA.Dispose();
        if (this.qryClearRoute != null)
          this.qryClearRoute.Dispose();
        if (this.qryClearSelectionTIAFutureScenario != null)
          this.qryClearSelectionTIAFutureScenario.Dispose();
        if (this.qryClearTIAByID != null)
          this.qryClearTIAByID.Dispose();
        if (this.qryClearTIAVols != null)
          this.qryClearTIAVols.Dispose();
        if (this.qryCreatePossibleMovementsTable != null)
          this.qryCreatePossibleMovementsTable.Dispose();
        if (this.qryDeleteDriveway != null)
          this.qryDeleteDriveway.Dispose();
        if (this.qryDeleteDrivewayTIAInfo != null)
          this.qryDeleteDrivewayTIAInfo.Dispose();
        if (this.qryDeleteFromTIAPassByVolumes != null)
          this.qryDeleteFromTIAPassByVolumes.Dispose();
        if (this.qryDeleteOrigin != null)
          this.qryDeleteOrigin.Dispose();
        if (this.qryDeleteOriginTIAInfo != null)
          this.qryDeleteOriginTIAInfo.Dispose();
        if (this.qryDeleteRoute != null)
          this.qryDeleteRoute.Dispose();
        if (this.qryDeleteRowTblDriveway != null)
          this.qryDeleteRowTblDriveway.Dispose();
        if (this.qryDeleteRowTblOrigin != null)
          this.qryDeleteRowTblOrigin.Dispose();
        if (this.qryDeleteTIAPassByAssn != null)
          this.qryDeleteTIAPassByAssn.Dispose();
        // Releases the command used by DeleteTIAPassByDist; calling that method after disposal
        // would use a disposed command.
        if (this.qryDeleteTIAPassByDist != null)
          this.qryDeleteTIAPassByDist.Dispose();
        if (this.qryDeleteTIATripAssn != null)
          this.qryDeleteTIATripAssn.Dispose();
        if (this.qryDeleteTripDist != null)
          this.qryDeleteTripDist.Dispose();
        if (this.qryDelFutScen != null)
          this.qryDelFutScen.Dispose();
        if (this.qryDelFutureScenarioByRecID != null)
          this.qryDelFutureScenarioByRecID.Dispose();
        if (this.qryDelRouting != null)
          this.qryDelRouting.Dispose();
        if (this.qryDrivewayList != null)
          this.qryDrivewayList.Dispose();
        if (this.qryDropTemps != null)
          this.qryDropTemps.Dispose();
        if (this.qryFindRoute != null)
          this.qryFindRoute.Dispose();
        if (this.qryGetAllRoutesAndAssn != null)
          this.qryGetAllRoutesAndAssn.Dispose();
        // Releases the command behind GetCountDriveways.
        if (this.qryGetCountDriveways != null)
          this.qryGetCountDriveways.Dispose();
        if (this.qryGetCountFromPassByDistPerDev != null)
          this.qryGetCountFromPassByDistPerDev.Dispose();
        if (this.qryGetCurDriveways != null)
          this.qryGetCurDriveways.Dispose();
        if (this.qryGetCurOrigins != null)
          this.qryGetCurOrigins.Dispose();
        if (this.qryGetDrivewayData != null)
          this.qryGetDrivewayData.Dispose();
        if (this.qryGetDrivewayDesc != null)
          this.qryGetDrivewayDesc.Dispose();
        if (this.qryGetDrivewayID != null)
          this.qryGetDrivewayID.Dispose();
        // Releases the command behind GetDrivewayInfo.
        if (this.qryGetDrivewayInfo != null)
          this.qryGetDrivewayInfo.Dispose();
        if (this.qryGetDrivewayNodeID != null)
          this.qryGetDrivewayNodeID.Dispose();
        if (this.qryGetDrivewaysCount != null)
          this.qryGetDrivewaysCount.Dispose();
        if (this.qryGetDrivewayTIADrivewayInfo != null)
          this.qryGetDrivewayTIADrivewayInfo.Dispose();
        if (this.qryGetFutScen != null)
          this.qryGetFutScen.Dispose();
        if (this.qryGetFutureInfo != null)
          this.qryGetFutureInfo.Dispose();
        if (this.qryGetFutureScenario != null)
          this.qryGetFutureScenario.Dispose();
        if (this.qryGetInboundCounter != null)
          this.qryGetInboundCounter.Dispose();
        // Releases the command behind GetRecId.
        if (this.qryGetLastRecIDTIAFromPassByDist != null)
          this.qryGetLastRecIDTIAFromPassByDist.Dispose();
        // Releases the command behind GetLastRouteId.
        if (this.qryGetLastRouteId != null)
          this.qryGetLastRouteId.Dispose();
        if (this.qryGetManualTG != null)
          this.qryGetManualTG.Dispose();
        if (this.qryGetNextDrivewayID != null)
          this.qryGetNextDrivewayID.Dispose();
        if (this.qryGetNextOriginID != null)
          this.qryGetNextOriginID.Dispose();
        if (this.qryGetNodeIDFromTIATotalVolume != null)
          this.qryGetNodeIDFromTIATotalVolume.Dispose();
        if (this.qryGetNumberOfFutureScenarios != null)
          this.qryGetNumberOfFutureScenarios.Dispose();
        if (this.qryGetOriginDesc != null)
          this.qryGetOriginDesc.Dispose();
        if (this.qryGetOriginID != null)
          this.qryGetOriginID.Dispose();
        if (this.qryGetOriginNodeID != null)
          this.qryGetOriginNodeID.Dispose();
        if (this.qryGetOriginsCount != null)
          this.qryGetOriginsCount.Dispose();
        if (this.qryGetOutboundCounter != null)
          this.qryGetOutboundCounter.Dispose();
        if (this.qryGetPassbyCounter != null)
          this.qryGetPassbyCounter.Dispose();
        if (this.qryGetRoute != null)
          this.qryGetRoute.Dispose();
        if (this.qryGetRouteByID != null)
          this.qryGetRouteByID.Dispose();
        if (this.qryGetRoutesByDev != null)
          this.qryGetRoutesByDev.Dispose();
        if (this.qryGetSumOfPercInOut != null)
          this.qryGetSumOfPercInOut.Dispose();
        if (this.qryGetTG != null)
          this.qryGetTG.Dispose();
        if (this.qryGetTGFileName != null)
          this.qryGetTGFileName.Dispose();
        if (this.qryGetTIADev != null)
          this.qryGetTIADev.Dispose();
        if (this.qryGetTIADriveway != null)
          this.qryGetTIADriveway.Dispose();
        if (this.qryGetTIAFutureScenario != null)
          this.qryGetTIAFutureScenario.Dispose();
        if (this.qryGetTIAFutureScenarioInfo != null)
          this.qryGetTIAFutureScenarioInfo.Dispose();
        if (this.qryGetTIAID != null)
          this.qryGetTIAID.Dispose();
        if (this.qryGetTIAOrigin != null)
          this.qryGetTIAOrigin.Dispose();
        if (this.qryGetTIAPassByAssn != null)
          this.qryGetTIAPassByAssn.Dispose();
        if (this.qryGetTIAPassByDist != null)
          this.qryGetTIAPassByDist.Dispose();
        if (this.qryGetTIAPassByVolumes != null)
          this.qryGetTIAPassByVolumes.Dispose();
        if (this.qryGetTIARoutePaths != null)
          this.qryGetTIARoutePaths.Dispose();
        if (this.qryGetTIARouting != null)
          this.qryGetTIARouting.Dispose();
        if (this.qryGetTIATripAssn != null)
          this.qryGetTIATripAssn.Dispose();
        if (this.qryGetTIATripDist != null)
          this.qryGetTIATripDist.Dispose();
        if (this.qryGetTIATripGen != null)
          this.qryGetTIATripGen.Dispose();
        if (this.qryGetTIAVols != null)
          this.qryGetTIAVols.Dispose();
        if (this.qryGetTIAVolume != null)
          this.qryGetTIAVolume.Dispose();
        if (this.qryGetTotalEnterVolume != null)
          this.qryGetTotalEnterVolume.Dispose();
        if (this.qryGetTotalExitVolume != null)
          this.qryGetTotalExitVolume.Dispose();
        if (this.qryGetTotalPassByVolume != null)
          this.qryGetTotalPassByVolume.Dispose();
        if (this.qryGetVolumeFromTIARouting != null)
          this.qryGetVolumeFromTIARouting.Dispose();
        if (this.qryInboundRouteCount != null)
          this.qryInboundRouteCount.Dispose();
        if (this.qryInboundRouteVolume != null)
          this.qryInboundRouteVolume.Dispose();
        if (this.qryInsertDriveway != null)
          this.qryInsertDriveway.Dispose();
        if (this.qryInsertIntoTIAPassByAssn != null)
          this.qryInsertIntoTIAPassByAssn.Dispose();
        // Releases the command behind InsertIntoTIAPassByVolumes.
        if (this.qryInsertIntoTIAPassByVolume != null)
          this.qryInsertIntoTIAPassByVolume.Dispose();
        if (this.qryInsertIntoTIATripAssnInbound != null)
          this.qryInsertIntoTIATripAssnInbound.Dispose();
        if (this.qryInsertIntoTIATripAssnOutbound != null)
          this.qryInsertIntoTIATripAssnOutbound.Dispose();
        // Releases the command behind InsertIntoTIAVolume.
        if (this.qryInsertIntoTIAVolume != null)
          this.qryInsertIntoTIAVolume.Dispose();
        if (this.qryInsertOrigin != null)
          this.qryInsertOrigin.Dispose();
        if (this.qryInsertPassByDist != null)
          this.qryInsertPassByDist.Dispose();
        if (this.qryInsertPossibleMovements != null)
          this.qryInsertPossibleMovements.Dispose();
        if (this.qryInsertTIAVols != null)
          this.qryInsertTIAVols.Dispose();
        if (this.qryInsertXMLRoutes != null)
          this.qryInsertXMLRoutes.Dispose();
        if (this.qryInsFutScen != null)
          this.qryInsFutScen.Dispose();
        if (this.qryInsManualTG != null)
          this.qryInsManualTG.Dispose();
        if (this.qryInsPBPct != null)
          this.qryInsPBPct.Dispose();
        if (this.qryInsRoutes != null)
          this.qryInsRoutes.Dispose();
        if (this.qryInsTIAInitialVolumes != null)
          this.qryInsTIAInitialVolumes.Dispose();
        if (this.qryInsTIAPBVolumesNoRoute != null)
          this.qryInsTIAPBVolumesNoRoute.Dispose();
        if (this.qryInsTIARoute != null)
          this.qryInsTIARoute.Dispose();
        if (this.qryInsTripAssign != null)
          this.qryInsTripAssign.Dispose();
        if (this.qryIsRouteManual != null)
          this.qryIsRouteManual.Dispose();
        if (this.qryLinkOD != null)
          this.qryLinkOD.Dispose();
        if (this.qryLoadTblDriveway != null)
          this.qryLoadTblDriveway.Dispose();
        if (this.qryLoadTblOrigin != null)
          this.qryLoadTblOrigin.Dispose();
        if (this.qryLoadTblPBAssn != null)
          this.qryLoadTblPBAssn.Dispose();
        if (this.qryLoadTblPBDist != null)
          this.qryLoadTblPBDist.Dispose();
        if (this.qryLoadTblRouting != null)
          this.qryLoadTblRouting.Dispose();
        if (this.qryOriginList != null)
          this.qryOriginList.Dispose();
        if (this.qryOutboundRouteCount != null)
          this.qryOutboundRouteCount.Dispose();
        if (this.qryOutboundRouteVolume != null)
          this.qryOutboundRouteVolume.Dispose();
        if (this.qryPathList != null)
          this.qryPathList.Dispose();
        if (this.qryPBTripAssnXML != null)
          this.qryPBTripAssnXML.Dispose();
        if (this.qryPBTripDistXML != null)
          this.qryPBTripDistXML.Dispose();
        if (this.qryRecreateDevTable != null)
          this.qryRecreateDevTable.Dispose();
        if (this.qrySetTIAVols != null)
          this.qrySetTIAVols.Dispose();
        if (this.qrySetTIAVolumeL2 != null)
          this.qrySetTIAVolumeL2.Dispose();
        if (this.qrySetTIAVolumeLeft != null)
          this.qrySetTIAVolumeLeft.Dispose();
        if (this.qrySetTIAVolumeR2 != null)
          this.qrySetTIAVolumeR2.Dispose();
        if (this.qrySetTIAVolumeRight != null)
          this.qrySetTIAVolumeRight.Dispose();
        if (this.qrySetTIAVolumeThru != null)
          this.qrySetTIAVolumeThru.Dispose();
        if (this.qrySetTIAVolumeUTurn != null)
          this.qrySetTIAVolumeUTurn.Dispose();
        if (this.qrySetVolumeTIARouting != null)
          this.qrySetVolumeTIARouting.Dispose();
        if (this.qryTIAInsert != null)
          this.qryTIAInsert.Dispose();
        if (this.qryTripAssnInbound != null)
          this.qryTripAssnInbound.Dispose();
        if (this.qryTripAssnOutbound != null)
          this.qryTripAssnOutbound.Dispose();
        if (this.qryTripAssnXML != null)
          this.qryTripAssnXML.Dispose();
        if (this.qryTripDistInbound != null)
          this.qryTripDistInbound.Dispose();
        if (this.qryTripDistOutbound != null)
          this.qryTripDistOutbound.Dispose();
        if (this.qryTripDistXML != null)
          this.qryTripDistXML.Dispose();
        if (this.qryUpdateDefineTIARouting != null)
          this.qryUpdateDefineTIARouting.Dispose();
        if (this.qryUpdateDevRouteMethod != null)
          this.qryUpdateDevRouteMethod.Dispose();
        if (this.qryUpdateManualTG != null)
          this.qryUpdateManualTG.Dispose();
        if (this.qryUpdatePassByTIADev != null)
          this.qryUpdatePassByTIADev.Dispose();
        if (this.qryUpdateRouteTime != null)
          this.qryUpdateRouteTime.Dispose();
        if (this.qryUpdateTblDriveway != null)
          this.qryUpdateTblDriveway.Dispose();
        if (this.qryUpdateTblOrigin != null)
          this.qryUpdateTblOrigin.Dispose();
        if (this.qryUpdateTblPBAssn != null)
          this.qryUpdateTblPBAssn.Dispose();
        if (this.qryUpdateTblPBDist != null)
          this.qryUpdateTblPBDist.Dispose();
        if (this.qryUpdateTblRouting != null)
          this.qryUpdateTblRouting.Dispose();
        if (this.qryUpdateTIARoute != null)
          this.qryUpdateTIARoute.Dispose();
        if (this.qryUpdateTripDistTripPerc != null)
          this.qryUpdateTripDistTripPerc.Dispose();
        if (this.qryUpdRate != null)
          this.qryUpdRate.Dispose();
        if (this.qryUpdSelection != null)
          this.qryUpdSelection.Dispose();
        if (this.qryUpdYear != null)
          this.qryUpdYear.Dispose();
        if (this.qryVw_CheckVolume != null)
          this.qryVw_CheckVolume.Dispose();
        // The table objects are released last, after all commands, using the same null check.
        if (this.tblDriveway != null)
          this.tblDriveway.Dispose();
        if (this.tblOrigin != null)
          this.tblOrigin.Dispose();
        if (this.tblPBAssn != null)
          this.tblPBAssn.Dispose();
        if (this.tblPBDist != null)
          this.tblPBDist.Dispose();
        if (this.tblRouting != null)
          this.tblRouting.Dispose();
        if (this.tblTripAssnInbound != null)
          this.tblTripAssnInbound.Dispose();
        if (this.tblTripAssnOutbound != null)
          this.tblTripAssnOutbound.Dispose();
        if (this.tblTripDistInbound != null)
          this.tblTripDistInbound.Dispose();
        if (this.tblTripDistOutbound != null)
          this.tblTripDistOutbound.Dispose();
      }
      // Set whether or not disposing was true, so a second call from any path returns at the
      // guard.
      this._disposedValue = true;
    }

    /// <summary>
    /// Public entry point, which always asks for managed cleanup.
    /// </summary>
    public void Dispose()
    {
      // Does the actual release work through the virtual overload, so a derived class can add its
      // own cleanup there.
      this.Dispose(true);
      // Tells the garbage collector that no finalization is needed for this instance once cleanup
      // has run.
      GC.SuppressFinalize((object) this);
    }

    /// <summary>
    /// Private delegate type that takes a direction string and returns an integer approach ID.
    /// </summary>
    private delegate int InsTripDist_GetApprId(string GetApprId_strDir);
  }
}
