/*
 * Stores trip generation import data for one development in the project's main SQLite database and
 * builds the rows that the summary grids read. The constructor prepares each SqliteCommand once on
 * DatabaseMain.conSqlite, and each public helper clears that command's parameters, binds its
 * arguments together with the current DatabaseTIA.TIAID, and executes it. Every insert helper
 * except InsLUGrid hands back the new row's ID through a ref argument read from
 * DatabaseMain.GetLastID, and callers chain those IDs: an alternative ID feeds the time frame,
 * phase and land use inserts, and time frame and phase IDs feed the pass-by, internal capture,
 * unadjusted and total volume inserts. Most statements filter or stamp rows by DevID and TIA_ID,
 * and DelTGImports removes a development's imported rows; Dispose releases the commands but not
 * the shared connection.
 */
using SynchroStudioCore.Common.SupportClasses;
using Microsoft.Data.Sqlite;
using System;
using System.Data;
using SynchroStudioCore.Common;
using SynchroStudioCore.Models;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    /// <summary>
    /// Holds one reusable SqliteCommand per statement, so instances are stateful: a command's
    /// parameter collection keeps whatever the last call bound until the next helper clears it.
    /// Calls on one instance must therefore not overlap, because two helpers using the same command
    /// at once would mix parameters. The fields are public, so callers can also bind and execute
    /// the grid commands directly with their own parameter values.
    /// </summary>
    public class TdmTG : TDataModule, IDisposable
    {
        #region Main Data Objects
        /// <summary>
        /// Source of both the main SQLite connection used by every command and the current TIAID
        /// read on each call, so changing the active TIA on the model changes which rows later
        /// calls read and write without rebuilding this object.
        /// </summary>
        private SynchroProjectModel _synchroProjectModel;
        #endregion
        #region Main Sqlite Commands
        public SqliteCommand qry1;
        public SqliteCommand qryAltICGrid;
        public SqliteCommand qryAltPBGrid;
        public SqliteCommand qryAltTotGrid;
        public SqliteCommand qryClearLUGrid;
        public SqliteCommand qryClearTotalGrid;
        public DataTable qryGeneral;
        public SqliteCommand qryGetLUvolume;
        public SqliteCommand qryPhsICGrid;
        public SqliteCommand qryPhsPBGrid;
        public SqliteCommand qryPhsTotGrid;
        public SqliteCommand qryPhsUnadjGrid;
        public SqliteCommand qryUpToICGrid;
        public SqliteCommand qryUpToPBGrid;
        public SqliteCommand qryUpToTotGrid;
        public SqliteCommand qryUpToUnadjGrid;
        public SqliteCommand qryDelTGImports;
        public SqliteCommand qryInsAlt;
        public SqliteCommand qryGetAltID;
        public SqliteCommand qryInsPB;
        public SqliteCommand qryGetPhase;
        public SqliteCommand qryInsPhase;
        public SqliteCommand qryGetPhaseID;
        public SqliteCommand qryInsLandUse;
        public SqliteCommand qryInsAltTimeFrame;
        public SqliteCommand qryGetAltTF;
        public SqliteCommand qryInsPhsTimeFrame;
        public SqliteCommand qryInsUpToTimeFrame;
        public SqliteCommand qryGetPhsTF;
        public SqliteCommand qryGetUPToTF;
        public SqliteCommand qryInsUpToLU;
        public SqliteCommand qryInsLUVolume;
        public SqliteCommand qryInsLUGrid;
        public SqliteCommand qryInsUnadjusted;
        public SqliteCommand qryInsInternalCapture;
        public SqliteCommand qryInsTotalVolume;
        public SqliteCommand qryAltUnadjGrid;
        public SqliteCommand qryGetPhaseByAlternativeIDandPhaseID;
        public SqliteCommand qryLoadTblTotalGrid;
        public SqliteCommand qryLoadTBLLUGrid;

        #endregion
        #region Constructor

        /// <summary>
        /// Builds all commands against the connection the model exposes at construction time. A
        /// null model, or a model whose DatabaseMain is null, throws a NullReferenceException here,
        /// before any command exists. A different connection object assigned to DatabaseMain later
        /// is not picked up, because each command keeps the connection it was given.
        /// </summary>
        public TdmTG(SynchroProjectModel synchroProjectModel)
        {
            // Must be assigned before the command constructors below, since every one of them
            // reads the connection through this field.
            _synchroProjectModel = synchroProjectModel;



            #region Sqlite Overhead

            qry1 = new SqliteCommand("INSERT INTO [LUGrid] (" +
                                     "  [LandUseID]," +
                                     "  [ITECode]," +
                                     "  [LandUse]," +
                                     "  [Size]," +
                                     "  [Units]," +
                                     "  [Entering]," +
                                     "  [Exiting]," +
                                     "  [Total]," +
                                     "  [DevID]," +
                                     "  [TIA_ID]" +
                                     ") " +
                                     "SELECT DISTINCT " +
                                     "  l.[LandUseID]," +
                                     "  l.[ITECode], ", _synchroProjectModel.DatabaseMain.conSqlite);

            // Copies the alternative-level internal capture volume into TotalGrid under the fixed
            // line name 'Internal Capture Trips'. Rows are matched by alternative name,
            // alternative time frame name, DevID and TIA_ID, while the inserted DevID and TIA_ID
            // come from the separate @pDevID_Ins and @pTIA_ID_Ins parameters, so both pairs must
            // be bound. The join on TFAlt ties the capture row's TimeFrameID to an alternative
            // time frame. DISTINCT collapses joined rows whose Entering, Exiting and Total are all
            // equal, so two identical volumes produce one grid line.
            qryAltICGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                             "  [LineName]," +
                                             "  [Entering]," +
                                             "  [Exiting]," +
                                             "  [Total]," +
                                             "  [DevID]," +
                                             "  [TIA_ID]" +
                                             ")" +
                                             "SELECT DISTINCT " +
                                             "  'Internal Capture Trips'," +
                                             "  i.[Entering]," +
                                             "  i.[Exiting]," +
                                             "  i.[Total]," +
                                             "  @pDevID_Ins," +
                                             "  @pTIA_ID_Ins " +
                                             "FROM TIAData_Alternative a " +
                                             "INNER JOIN TIAData_InternalCapture i " +
                                             " ON a.[AlternativeID] = i.[AlternativeID] " +
                                             "INNER JOIN [TFAlt] t " +
                                             " ON a.[AlternativeID] = t.[AlternativeID] " +
                                             " AND i.[TimeFrameID] = t.[TimeFrameID]" +
                                             "WHERE " +
                                             "  a.[AlternativeName] = @pAltName " +
                                             "  AND t.[TimeFrameName] = @pTFName " +
                                             "  AND a.[DevID] = @pDevID " +
                                             "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Same shape as the internal capture copy, but reads TIAData_PassBy and labels the
            // grid line 'Pass-By Trips'. Both the match parameters (@pAltName, @pTFName, @pDevID,
            // @pTIA_ID) and the stamp parameters (@pDevID_Ins, @pTIA_ID_Ins) must be bound before
            // execution.
            qryAltPBGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                             "  [LineName]," +
                                             "  [Entering]," +
                                             "  [Exiting]," +
                                             "  [Total]," +
                                             "  [DevID]," +
                                             "  [TIA_ID]" +
                                             ")" +
                                             "SELECT DISTINCT " +
                                             "  'Pass-By Trips'," +
                                             "  p.[Entering]," +
                                             "  p.[Exiting]," +
                                             "  p.[Total]," +
                                             "  @pDevID_Ins," +
                                             "  @pTIA_ID_Ins " +
                                             "FROM TIAData_Alternative a " +
                                             "INNER JOIN TIAData_PassBy p " +
                                             " ON a.[AlternativeID] = p.[AlternativeID] " +
                                             "INNER JOIN [TFAlt] t " +
                                             " ON a.[AlternativeID] = t.[AlternativeID] " +
                                             " AND p.[TimeFrameID] = t.[TimeFrameID]" +
                                             "WHERE " +
                                             "  a.[AlternativeName] = @pAltName " +
                                             "  AND t.[TimeFrameName] = @pTFName " +
                                             "  AND a.[DevID] = @pDevID " +
                                             "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Alternative-level copy from TotalVolume, the table InsAddTot writes, labelled
            // 'Volume Added To Adjacent Streets'. The join requires a TFAlt row with the same
            // AlternativeID and TimeFrameID, so a total volume stored under a phase time frame ID
            // that has no TFAlt entry produces no grid line here.
            qryAltTotGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                              "  [LineName]," +
                                              "  [Entering]," +
                                              "  [Exiting]," +
                                              "  [Total]," +
                                              "  [DevID]," +
                                              "  [TIA_ID]" +
                                              ")" +
                                              "SELECT DISTINCT " +
                                              "  'Volume Added To Adjacent Streets'," +
                                              "  v.[Entering]," +
                                              "  v.[Exiting]," +
                                              "  v.[Total]," +
                                              "  @pDevID_Ins," +
                                              "  @pTIA_ID_Ins " +
                                              "FROM TIAData_Alternative a " +
                                              "INNER JOIN [TotalVolume] v " +
                                              " ON a.[AlternativeID] = v.[AlternativeID] " +
                                              "INNER JOIN [TFAlt] t " +
                                              " ON a.[AlternativeID] = t.[AlternativeID] " +
                                              " AND v.[TimeFrameID] = t.[TimeFrameID]" +
                                              "WHERE " +
                                              "  a.[AlternativeName] = @pAltName " +
                                              "  AND t.[TimeFrameName] = @pTFName " +
                                              "  AND a.[DevID] = @pDevID " +
                                              "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Removes the land use grid rows of one development within one TIA, leaving other
            // developments' LUGrid rows in place.
            qryClearLUGrid = new SqliteCommand("DELETE FROM LUGrid WHERE TIA_ID = @pTID AND DevID = @pDID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Filters by TIA_ID alone, so it clears TotalGrid rows of every development in that
            // TIA, unlike the land use grid delete, which also takes a DevID.
            qryClearTotalGrid = new SqliteCommand("DELETE FROM TotalGrid WHERE TIA_ID = @pTID ", _synchroProjectModel.DatabaseMain.conSqlite);

            // Looks up the stored land use volume by time frame name and TripGenDBID, the value
            // InsLUVolume writes from its dbID argument. The TripGenDBID bound here must match
            // that value, and the time frame name must match the text stored by InsLUVolume
            // exactly.
            qryGetLUvolume = new SqliteCommand("SELECT " +
                                               " Entering," +
                                               " Exiting," +
                                               " Total " +
                                               "FROM " +
                                               " LUVolume " +
                                               "WHERE" +
                                               " TimeFrameName = @pTFN " +
                                               " AND TripGenDBID = @pID" +
                                               " AND DevID = @pDID" +
                                               " AND TIA_ID = @pTID ", _synchroProjectModel.DatabaseMain.conSqlite);

            // Phase-level internal capture copy: the join on TFPhs requires AlternativeID,
            // TimeFrameID and PhaseID to agree, and @pPhsID restricts the result to one phase. A
            // capture row whose TimeFrameID has no TFPhs entry for that phase is skipped, so
            // InsPhsTF has to have written the phase time frame first.
            qryPhsICGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                             "  [LineName]," +
                                             "  [Entering]," +
                                             "  [Exiting]," +
                                             "  [Total]," +
                                             "  [DevID]," +
                                             "  [TIA_ID]" +
                                             ")" +
                                             "SELECT DISTINCT " +
                                             "  'Internal Capture Trips'," +
                                             "  i.[Entering]," +
                                             "  i.[Exiting]," +
                                             "  i.[Total]," +
                                             "  @pDevID_Ins," +
                                             "  @pTIA_ID_Ins " +
                                             "FROM TIAData_Alternative a " +
                                             "INNER JOIN TIAData_InternalCapture i " +
                                             " ON a.[AlternativeID] = i.[AlternativeID] " +
                                             "INNER JOIN [TFPhs] p " +
                                             " ON a.[AlternativeID] = p.[AlternativeID] " +
                                             " AND i.[TimeFrameID] = p.[TimeFrameID]" +
                                             " AND i.[PhaseID] = p.[PhaseID]" +
                                             "WHERE " +
                                             "  a.[AlternativeName] = @pAltName " +
                                             "  AND p.[TimeFrameName] = @pTFName " +
                                             "  AND i.[PhaseID] = @pPhsID " +
                                             "  AND a.[DevID] = @pDevID " +
                                             "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Phase-level pass-by copy; TFPhs is aliased h because p already names the pass-by
            // table. Matching requires the TFPhs row for the same alternative, phase and
            // TimeFrameID, and the time frame name is taken from TFPhs, not TFAlt.
            qryPhsPBGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                             "  [LineName]," +
                                             "  [Entering]," +
                                             "  [Exiting]," +
                                             "  [Total]," +
                                             "  [DevID]," +
                                             "  [TIA_ID]" +
                                             ")" +
                                             "SELECT DISTINCT " +
                                             "  'Pass-By Trips'," +
                                             "  p.[Entering]," +
                                             "  p.[Exiting]," +
                                             "  p.[Total]," +
                                             "  @pDevID_Ins," +
                                             "  @pTIA_ID_Ins " +
                                             "FROM TIAData_Alternative a " +
                                             "INNER JOIN TIAData_PassBy p " +
                                             " ON a.[AlternativeID] = p.[AlternativeID] " +
                                             "INNER JOIN [TFPhs] h " +
                                             " ON a.[AlternativeID] = h.[AlternativeID] " +
                                             " AND p.[TimeFrameID] = h.[TimeFrameID]" +
                                             " AND p.[PhaseID] = h.[PhaseID]" +
                                             "WHERE " +
                                             "  a.[AlternativeName] = @pAltName " +
                                             "  AND h.[TimeFrameName] = @pTFName " +
                                             "  AND p.[PhaseID] = @pPhsID " +
                                             "  AND a.[DevID] = @pDevID " +
                                             "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Phase-level copy of TotalVolume rows into the 'Volume Added To Adjacent Streets'
            // line, filtered to one phase through both the TFPhs join and the @pPhsID condition.
            qryPhsTotGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                              "  [LineName]," +
                                              "  [Entering]," +
                                              "  [Exiting]," +
                                              "  [Total]," +
                                              "  [DevID]," +
                                              "  [TIA_ID]" +
                                              ")" +
                                              "SELECT DISTINCT " +
                                              "  'Volume Added To Adjacent Streets'," +
                                              "  v.[Entering]," +
                                              "  v.[Exiting]," +
                                              "  v.[Total]," +
                                              "  @pDevID_Ins," +
                                              "  @pTIA_ID_Ins " +
                                              "FROM TIAData_Alternative a " +
                                              "INNER JOIN [TotalVolume] v " +
                                              " ON a.[AlternativeID] = v.[AlternativeID] " +
                                              "INNER JOIN [TFPhs] p " +
                                              " ON a.[AlternativeID] = p.[AlternativeID] " +
                                              " AND v.[TimeFrameID] = p.[TimeFrameID]" +
                                              " AND v.[PhaseID] = p.[PhaseID]" +
                                              "WHERE " +
                                              "  a.[AlternativeName] = @pAltName " +
                                              "  AND p.[TimeFrameName] = @pTFName " +
                                              "  AND v.[PhaseID] = @pPhsID " +
                                              "  AND a.[DevID] = @pDevID " +
                                              "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Phase-level copy of Unadjusted rows into an 'Unadjusted Volume' line. Like the other
            // phase copies, it takes the time frame name from TFPhs and needs a phase time frame
            // row whose TimeFrameID equals the one stored with the volume.
            qryPhsUnadjGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                                "  [LineName]," +
                                                "  [Entering]," +
                                                "  [Exiting]," +
                                                "  [Total]," +
                                                "  [DevID]," +
                                                "  [TIA_ID]" +
                                                ")" +
                                                "SELECT DISTINCT " +
                                                "  'Unadjusted Volume'," +
                                                "  u.[Entering]," +
                                                "  u.[Exiting]," +
                                                "  u.[Total]," +
                                                "  @pDevID_Ins," +
                                                "  @pTIA_ID_Ins " +
                                                "FROM TIAData_Alternative a " +
                                                "INNER JOIN [Unadjusted] u " +
                                                " ON a.[AlternativeID] = u.[AlternativeID] " +
                                                "INNER JOIN [TFPhs] p " +
                                                " ON a.[AlternativeID] = p.[AlternativeID] " +
                                                " AND u.[TimeFrameID] = p.[TimeFrameID]" +
                                                " AND u.[PhaseID] = p.[PhaseID]" +
                                                "WHERE " +
                                                "  a.[AlternativeName] = @pAltName " +
                                                "  AND p.[TimeFrameName] = @pTFName " +
                                                "  AND u.[PhaseID] = @pPhsID " +
                                                "  AND a.[DevID] = @pDevID " +
                                                "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Up-to variant of the internal capture copy. It joins TFUp and compares the capture
            // row's PhaseID column with TFUp.UpToID, so for this path the PhaseID stored with the
            // volume has to hold the up-to ID written by InsUpTF, and @pPhsID receives that same
            // value.
            qryUpToICGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                              "  [LineName]," +
                                              "  [Entering]," +
                                              "  [Exiting]," +
                                              "  [Total]," +
                                              "  [DevID]," +
                                              "  [TIA_ID]" +
                                              ")" +
                                              "SELECT DISTINCT " +
                                              "  'Internal Capture Trips'," +
                                              "  i.[Entering]," +
                                              "  i.[Exiting]," +
                                              "  i.[Total]," +
                                              "  @pDevID_Ins," +
                                              "  @pTIA_ID_Ins " +
                                              "FROM TIAData_Alternative a " +
                                              "INNER JOIN TIAData_InternalCapture i " +
                                              " ON a.[AlternativeID] = i.[AlternativeID] " +
                                              "INNER JOIN [TFUp] p " +
                                              " ON a.[AlternativeID] = p.[AlternativeID] " +
                                              " AND i.[TimeFrameID] = p.[TimeFrameID]" +
                                              " AND i.[PhaseID] = p.[UpToID]" +
                                              "WHERE " +
                                              "  a.[AlternativeName] = @pAltName " +
                                              "  AND p.[TimeFrameName] = @pTFName " +
                                              "  AND i.[PhaseID] = @pPhsID " +
                                              "  AND a.[DevID] = @pDevID " +
                                              "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Up-to pass-by copy; the pass-by PhaseID must equal TFUp.UpToID and @pPhsID for a row
            // to be copied. As with the other grid inserts, the inserted DevID and TIA_ID come
            // from the separate _Ins parameters.
            qryUpToPBGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                              "  [LineName]," +
                                              "  [Entering]," +
                                              "  [Exiting]," +
                                              "  [Total]," +
                                              "  [DevID]," +
                                              "  [TIA_ID]" +
                                              ")" +
                                              "SELECT DISTINCT " +
                                              "  'Pass-By Trips'," +
                                              "  p.[Entering]," +
                                              "  p.[Exiting]," +
                                              "  p.[Total]," +
                                              "  @pDevID_Ins," +
                                              "  @pTIA_ID_Ins " +
                                              "FROM TIAData_Alternative a " +
                                              "INNER JOIN TIAData_PassBy p " +
                                              " ON a.[AlternativeID] = p.[AlternativeID] " +
                                              "INNER JOIN [TFUp] h " +
                                              " ON a.[AlternativeID] = h.[AlternativeID] " +
                                              " AND p.[TimeFrameID] = h.[TimeFrameID]" +
                                              " AND p.[PhaseID] = h.[UpToID]" +
                                              "WHERE " +
                                              "  a.[AlternativeName] = @pAltName " +
                                              "  AND h.[TimeFrameName] = @pTFName " +
                                              "  AND p.[PhaseID] = @pPhsID " +
                                              "  AND a.[DevID] = @pDevID " +
                                              "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Up-to copy of TotalVolume rows, matched on TimeFrameID and on the volume's PhaseID
            // equalling TFUp.UpToID.
            qryUpToTotGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                               "  [LineName]," +
                                               "  [Entering]," +
                                               "  [Exiting]," +
                                               "  [Total]," +
                                               "  [DevID]," +
                                               "  [TIA_ID]" +
                                               ")" +
                                               "SELECT DISTINCT " +
                                               "  'Volume Added To Adjacent Streets'," +
                                               "  v.[Entering]," +
                                               "  v.[Exiting]," +
                                               "  v.[Total]," +
                                               "  @pDevID_Ins," +
                                               "  @pTIA_ID_Ins " +
                                               "FROM TIAData_Alternative a " +
                                               "INNER JOIN [TotalVolume] v " +
                                               " ON a.[AlternativeID] = v.[AlternativeID] " +
                                               "INNER JOIN [TFUp] p " +
                                               " ON a.[AlternativeID] = p.[AlternativeID] " +
                                               " AND v.[TimeFrameID] = p.[TimeFrameID]" +
                                               " AND v.[PhaseID] = p.[UpToID]" +
                                               "WHERE " +
                                               "  a.[AlternativeName] = @pAltName " +
                                               "  AND p.[TimeFrameName] = @pTFName " +
                                               "  AND v.[PhaseID] = @pPhsID " +
                                               "  AND a.[DevID] = @pDevID " +
                                               "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Up-to copy of Unadjusted rows into the 'Unadjusted Volume' line, with the same
            // UpToID matching rule as the other up-to grid inserts.
            qryUpToUnadjGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                                 "  [LineName]," +
                                                 "  [Entering]," +
                                                 "  [Exiting]," +
                                                 "  [Total]," +
                                                 "  [DevID]," +
                                                 "  [TIA_ID]" +
                                                 ")" +
                                                 "SELECT DISTINCT " +
                                                 "  'Unadjusted Volume'," +
                                                 "  u.[Entering]," +
                                                 "  u.[Exiting]," +
                                                 "  u.[Total]," +
                                                 "  @pDevID_Ins," +
                                                 "  @pTIA_ID_Ins " +
                                                 "FROM TIAData_Alternative a " +
                                                 "INNER JOIN [Unadjusted] u " +
                                                 " ON a.[AlternativeID] = u.[AlternativeID] " +
                                                 "INNER JOIN [TFUp] p " +
                                                 " ON a.[AlternativeID] = p.[AlternativeID] " +
                                                 " AND u.[TimeFrameID] = p.[TimeFrameID]" +
                                                 " AND u.[PhaseID] = p.[UpToID]" +
                                                 "WHERE " +
                                                 "  a.[AlternativeName] = @pAltName " +
                                                 "  AND p.[TimeFrameName] = @pTFName " +
                                                 "  AND u.[PhaseID] = @pPhsID " +
                                                 "  AND a.[DevID] = @pDevID " +
                                                 "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Thirteen DELETE statements in one command text, each scoped by @TIA_ID and @DEVID,
            // which Microsoft.Data.Sqlite runs one after another on a single ExecuteNonQuery.
            // Tables keyed by AlternativeID or PhaseID are cleared before TIAData_Phase and then
            // TIAData_Alternative, the last two. TotalGrid is not in this list, so its rows for
            // the development stay until qryClearTotalGrid runs.
            qryDelTGImports = new SqliteCommand("DELETE " +
                                                " FROM UpToLU " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                "AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM Unadjusted " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM TotalVolume " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM TFUp " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM TFPhs " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM TFAlt " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM TIAData_PassBy " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM TIAData_InternalCapture " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM LUGrid " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM TIAData_LandUse " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM LUVolume " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM TIAData_Phase " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;" +

                                                "DELETE " +
                                                " FROM TIAData_Alternative " +
                                                "WHERE " +
                                                " TIA_ID = @TIA_ID " +
                                                " AND DevID = @DEVID;", _synchroProjectModel.DatabaseMain.conSqlite);

            // AlternativeID is not supplied, so the table assigns it and InsAlt reads it back
            // through GetLastID. TGFileName records which import source the alternative came from,
            // and CompDate is bound from a string argument.
            qryInsAlt = new SqliteCommand("INSERT INTO TIAData_Alternative (" +
                                          " AlternativeName," +
                                          " CompDate," +
                                          " DevID," +
                                          " TIA_ID," +
                                          " TGFileName" +
                                          " )" +
                                          " VALUES (" +
                                          " @AltName," +
                                          " @CompDate," +
                                          " @DevID," +
                                          " @TIA_ID," +
                                          " @TGFile" +
                                          " )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Returns the alternative's ID under the alias AltID; GetAltID reads it by column
            // position, so the alias itself is not relied on.
            qryGetAltID = new SqliteCommand("SELECT " +
                                            " AlternativeID AS AltID" +
                                            " FROM TIAData_Alternative" +
                                            " WHERE AlternativeName = @pAltName " +
                                            " AND DevID = @pDevID" +
                                            " AND TIA_ID = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Stores one pass-by volume row keyed to an alternative, a phase and a time frame ID.
            // The leading spaces in the text are ignored by SQLite.
            qryInsPB = new SqliteCommand("     " +
                                         " INSERT INTO TIAData_PassBy" +
                                         "      (" +
                                         "       AlternativeID," +
                                         "       PhaseID," +
                                         "       TimeFrameID," +
                                         "       Entering," +
                                         "       Exiting," +
                                         "       Total," +
                                         "       DevID," +
                                         "       TIA_ID" +
                                         "      )" +
                                         "      VALUES" +
                                         "      (" +
                                         "       @AlternativeID," +
                                         "       @PhaseID," +
                                         "       @TimeFrameID," +
                                         "       @Enter," +
                                         "       @Exit," +
                                         "       @Total," +
                                         "       @DevID," +
                                         "       @TIA_ID" +
                                         "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Lists every phase of the development with no ORDER BY, and the helpers that use it
            // keep only the first row returned, so which phase they pick when several exist is not
            // fixed by this query.
            qryGetPhase = new SqliteCommand("SELECT PhaseID FROM TIAData_Phase WHERE TIA_ID = @TIA_ID AND DevID = @DevID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Adds a phase under an alternative. PhaseID is left to the table and read back by
            // InsPhs via GetLastID.
            qryInsPhase = new SqliteCommand("     " +
                                            " INSERT INTO TIAData_Phase" +
                                            "      (" +
                                            "       AlternativeID," +
                                            "       PhaseName," +
                                            "       CompDate," +
                                            "       DevID," +
                                            "       TIA_ID" +
                                            "      )" +
                                            "      VALUES" +
                                            "      (" +
                                            "       @AltID," +
                                            "       @PhaseName," +
                                            "       @CompDate," +
                                            "       @DevID," +
                                            "       @TIA_ID" +
                                            "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Finds a phase by alternative ID and phase name. Because names are matched exactly, a
            // phase inserted under a slightly different name is not found and GetPhsID reports -1.
            qryGetPhaseID = new SqliteCommand("SELECT " +
                                              " PhaseID AS PID" +
                                              " FROM TIAData_Phase" +
                                              " WHERE AlternativeID = @pAltID " +
                                              " AND PhaseName = @pPhsName " +
                                              " AND DevID = @pDevID" +
                                              " AND TIA_ID = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Inserts a land use with Entering, Exiting and Total fixed at 0, so the volumes for
            // the land use live elsewhere (LUVolume and LUGrid) rather than in this row. @TGID
            // fills TripGenDBID, which links the land use to its LUVolume rows.
            qryInsLandUse = new SqliteCommand("     " +
                                              " INSERT INTO TIAData_LandUse" +
                                              "      (" +
                                              "       AlternativeID," +
                                              "       PhaseID," +
                                              "       ITECode," +
                                              "       LandUseName," +
                                              "       Size," +
                                              "       Units," +
                                              "       Entering," +
                                              "       Exiting," +
                                              "       Total," +
                                              "       TripGenDBID," +
                                              "       DevID," +
                                              "       TIA_ID" +
                                              "      )" +
                                              "      VALUES" +
                                              "      (" +
                                              "       @AlternativeID," +
                                              "       @PhaseID," +
                                              "       @Code," +
                                              "       @LandUseName," +
                                              "       @Size," +
                                              "       @Unit," +
                                              "       0," +
                                              "       0," +
                                              "       0," +
                                              "       @TGID," +
                                              "       @DevID," +
                                              "       @TIA_ID" +
                                              "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Creates an alternative-level time frame; its TimeFrameID is assigned by the table
            // and returned by InsAltTF. That ID is what the alternative-level grid inserts compare
            // against the volume tables' TimeFrameID.
            qryInsAltTimeFrame = new SqliteCommand("     " +
                                                   " INSERT INTO TFAlt" +
                                                   "      (" +
                                                   "       AlternativeID," +
                                                   "       TimeFrameName," +
                                                   "       DevID," +
                                                   "       TIA_ID" +
                                                   "      )" +
                                                   "      VALUES" +
                                                   "      (" +
                                                   "       @AlternativeID," +
                                                   "       @TimeFrameName," +
                                                   "       @DevID," +
                                                   "       @TIA_ID" +
                                                   "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Finds an alternative time frame's ID by alternative, name, DevID and TIA_ID;
            // GetAltTF takes the first row.
            qryGetAltTF = new SqliteCommand("SELECT " +
                                            "  TimeFrameID AS TID" +
                                            " FROM " +
                                            "  TFAlt" +
                                            " WHERE" +
                                            "  AlternativeID = @AltID" +
                                            "  AND TimeFrameName = @TFName" +
                                            "  AND DevID = @DevID" +
                                            "  AND TIA_ID = @TIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Unlike the alternative time frame insert, the TimeFrameId value is supplied by the
            // caller, so a phase time frame can carry the same ID as an existing time frame and
            // volume rows stored under that ID join to both TFAlt and TFPhs.
            qryInsPhsTimeFrame = new SqliteCommand("     " +
                                                   " INSERT INTO TFPhs" +
                                                   "      (" +
                                                   "       TimeFrameId," +
                                                   "       AlternativeID," +
                                                   "       PhaseID," +
                                                   "       TimeFrameName," +
                                                   "       DevID," +
                                                   "       TIA_ID" +
                                                   "      )" +
                                                   "      VALUES" +
                                                   "      (" +
                                                   "       @TimeFrameId," +
                                                   "       @AltID," +
                                                   "       @PhsID," +
                                                   "       @TimeFrameName," +
                                                   "       @DevID," +
                                                   "       @TIA_ID" +
                                                   "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Up-to time frame insert with a caller-supplied TimeFrameID and an UpToID, which the
            // up-to grid inserts compare with the volume rows' PhaseID.
            qryInsUpToTimeFrame = new SqliteCommand("     " +
                                                    " INSERT INTO TFUp" +
                                                    "      (" +
                                                    "       TimeFrameID," +
                                                    "       AlternativeID," +
                                                    "       UpToID," +
                                                    "       TimeFrameName," +
                                                    "       DevID," +
                                                    "       TIA_ID" +
                                                    "      )" +
                                                    "      VALUES" +
                                                    "      (" +
                                                    "       @TimeFrameID," +
                                                    "       @AltID," +
                                                    "       @UpToID," +
                                                    "       @TimeFrameName," +
                                                    "       @DevID," +
                                                    "       @TIA_ID" +
                                                    "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Returns the TimeFrameID stored for a phase time frame, that is, the value InsPhsTF
            // was given as tempTFID.
            qryGetPhsTF = new SqliteCommand("SELECT " +
                                            " TimeFrameID AS TID" +
                                            " FROM " +
                                            " TFPhs" +
                                            " WHERE" +
                                            " AlternativeID = @AltID" +
                                            " AND PhaseID = @PhsID" +
                                            " AND TimeFrameName = @TFName" +
                                            " AND DevID = @DevID" +
                                            " AND TIA_ID = @TIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Has no UpToID condition, so when an alternative has several up-to time frames with
            // the same name, GetUpToTF returns the first row SQLite yields.
            qryGetUPToTF = new SqliteCommand("SELECT " +
                                             " TimeFrameID AS TID" +
                                             " FROM " +
                                             " TFUp" +
                                             " WHERE" +
                                             " AlternativeID = @AltID" +
                                             " AND TimeFrameName = @TFName" +
                                             " AND DevID = @DevID" +
                                             " AND TIA_ID = @TIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Up-to land use row; like the phase land use insert, its Entering, Exiting and Total
            // start at 0 and the row is tied to its up-to level through UpToID.
            qryInsUpToLU = new SqliteCommand("     " +
                                             " INSERT INTO UpToLU" +
                                             "      (" +
                                             "       UpToID," +
                                             "       AlternativeID," +
                                             "       ITECode," +
                                             "       LandUseName," +
                                             "       Size," +
                                             "       Units," +
                                             "       Entering," +
                                             "       Exiting," +
                                             "       Total," +
                                             "       DevID," +
                                             "       TIA_ID" +
                                             "      )" +
                                             "      VALUES" +
                                             "      (" +
                                             "       @UpToID," +
                                             "       @AlternativeID," +
                                             "       @Code," +
                                             "       @LandUseName," +
                                             "       @Size," +
                                             "       @Unit," +
                                             "       0," +
                                             "       0," +
                                             "       0," +
                                             "       @DevID," +
                                             "       @TIA_ID" +
                                             "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Stores land use volumes per alternative and time frame name, not time frame ID, with
            // TripGenDBID taken from @TGID; qryGetLUvolume reads them back by the same name and
            // TripGenDBID.
            qryInsLUVolume = new SqliteCommand("     " +
                                               " INSERT INTO LUVolume" +
                                               "      (" +
                                               "       AlternativeID," +
                                               "       TimeFrameName," +
                                               "       Entering," +
                                               "       Exiting," +
                                               "       Total," +
                                               "       TripGenDBID," +
                                               "       DevID," +
                                               "       TIA_ID" +
                                               "      )" +
                                               "      VALUES" +
                                               "      (" +
                                               "       @AlternativeID," +
                                               "       @TimeFrameName," +
                                               "       @Enter," +
                                               "       @Exit," +
                                               "       @Total," +
                                               "       @TGID," +
                                               "       @DevID," +
                                               "       @TIA_ID" +
                                               "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Writes one fully supplied land use grid line, with all values, including LandUseID,
            // coming from the caller rather than from a join.
            qryInsLUGrid = new SqliteCommand("     " +
                                             " INSERT INTO LUGrid" +
                                             "      (" +
                                             "       LandUseID," +
                                             "       ITECode," +
                                             "       LandUse," +
                                             "       Size," +
                                             "       Units," +
                                             "       Entering," +
                                             "       Exiting," +
                                             "       Total," +
                                             "       DevID," +
                                             "       TIA_ID" +
                                             "      )" +
                                             "      VALUES" +
                                             "      (" +
                                             "       @LandUseID," +
                                             "       @ITECode," +
                                             "       @LandUse," +
                                             "       @Size," +
                                             "       @Units," +
                                             "       @Entering," +
                                             "       @Exiting," +
                                             "       @Total," +
                                             "       @DevID," +
                                             "       @TIA_ID" +
                                             "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Unadjusted volume row keyed by alternative, phase and time frame ID, read later by
            // the alternative, phase and up-to unadjusted grid inserts.
            qryInsUnadjusted = new SqliteCommand("     " +
                                                 " INSERT INTO Unadjusted" +
                                                 "      (" +
                                                 "       AlternativeID," +
                                                 "       PhaseID," +
                                                 "       TimeFrameID," +
                                                 "       Entering," +
                                                 "       Exiting," +
                                                 "       Total," +
                                                 "       DevID," +
                                                 "       TIA_ID" +
                                                 "      )" +
                                                 "      VALUES" +
                                                 "      (" +
                                                 "       @AlternativeID," +
                                                 "       @PhaseID," +
                                                 "       @TimeFrameID," +
                                                 "       @Enter," +
                                                 "       @Exit," +
                                                 "       @Total," +
                                                 "       @DevID," +
                                                 "       @TIA_ID" +
                                                 "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Internal capture volume row with the same key columns as the pass-by and unadjusted
            // rows.
            qryInsInternalCapture = new SqliteCommand("     " +
                                                      " INSERT INTO TIAData_InternalCapture " +
                                                      "      ( " +
                                                      "       AlternativeID," +
                                                      "       PhaseID," +
                                                      "       TimeFrameID," +
                                                      "       Entering," +
                                                      "       Exiting," +
                                                      "       Total," +
                                                      "       DevID," +
                                                      "       TIA_ID" +
                                                      "      )" +
                                                      "      VALUES" +
                                                      "      (" +
                                                      "       @AlternativeID," +
                                                      "       @PhaseID," +
                                                      "       @TimeFrameID," +
                                                      "       @Enter," +
                                                      "       @Exit," +
                                                      "       @Total," +
                                                      "       @DevID," +
                                                      "       @TIA_ID" +
                                                      "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Total volume row written by InsAddTot and copied into the grid as 'Volume Added To
            // Adjacent Streets'.
            qryInsTotalVolume = new SqliteCommand(
                "     " +
                " INSERT INTO TotalVolume " +
                "      ( " +
                "       AlternativeID," +
                "       PhaseID," +
                "       TimeFrameID," +
                "       Entering," +
                "       Exiting," +
                "       Total," +
                "       DevID," +
                "       TIA_ID" +
                "      )" +
                "      VALUES" +
                "      (" +
                "       @AlternativeID," +
                "       @PhaseID," +
                "       @TimeFrameID," +
                "       @Enter," +
                "       @Exit," +
                "       @Total," +
                "       @DevID," +
                "       @TIA_ID" +
                "      )", _synchroProjectModel.DatabaseMain.conSqlite);

            // Alternative-level copy of Unadjusted rows into TotalGrid as 'Unadjusted Volume',
            // matched through TFAlt on AlternativeID and TimeFrameID.
            qryAltUnadjGrid = new SqliteCommand("INSERT INTO [TotalGrid] (" +
                                                "  [LineName]," +
                                                "  [Entering]," +
                                                "  [Exiting]," +
                                                "  [Total]," +
                                                "  [DevID]," +
                                                "  [TIA_ID]" +
                                                ")" +
                                                "SELECT DISTINCT " +
                                                "  'Unadjusted Volume'," +
                                                "  u.[Entering]," +
                                                "  u.[Exiting]," +
                                                "  u.[Total]," +
                                                "  @pDevID_Ins," +
                                                "  @pTIA_ID_Ins " +
                                                "FROM TIAData_Alternative a " +
                                                "INNER JOIN [Unadjusted] u " +
                                                " ON a.[AlternativeID] = u.[AlternativeID] " +
                                                "INNER JOIN [TFAlt] t " +
                                                " ON a.[AlternativeID] = t.[AlternativeID] " +
                                                " AND u.[TimeFrameID] = t.[TimeFrameID]" +
                                                "WHERE " +
                                                "  a.[AlternativeName] = @pAltName " +
                                                "  AND t.[TimeFrameName] = @pTFName " +
                                                "  AND a.[DevID] = @pDevID " +
                                                "  AND a.[TIA_ID] = @pTIA_ID", _synchroProjectModel.DatabaseMain.conSqlite);

            // Returns all TFPhs columns for one alternative and phase. Its parameter names
            // (@TiaProcessID, @CurDevID) differ from the other commands, so callers must bind
            // these exact names.
            qryGetPhaseByAlternativeIDandPhaseID = new SqliteCommand(
                "SELECT * " +
                "FROM [TFPhs] " +
                "WHERE [TIA_ID] = @TiaProcessID " +
                "AND [DevID] = @CurDevID " +
                "AND [AlternativeID] = @AltID " +
                "AND [PhaseID] = @PhsID ", _synchroProjectModel.DatabaseMain.conSqlite);

            // Reads every TotalGrid row with no DevID or TIA_ID filter, so results include other
            // developments and TIAs unless the grid was cleared first.
            qryLoadTblTotalGrid = new SqliteCommand(
                "SELECT * " +
                "FROM TotalGrid ", _synchroProjectModel.DatabaseMain.conSqlite);

            // Reads every LUGrid row, again without filtering by development or TIA.
            qryLoadTBLLUGrid = new SqliteCommand(
                "SELECT * " +
                "FROM LUGrid ", _synchroProjectModel.DatabaseMain.conSqlite);

            #endregion
        }

        #endregion
        #region Function GetAltID

        /// <summary>
        /// Looks up an alternative's ID by name for the given development in the current TIA. On a
        /// match, the ID goes to AID and is also returned; for example, a stored ID 7 sets AID to 7
        /// and returns 7. With no match, AID is left unchanged and the result is -1. If several
        /// alternatives share the name, the first row read wins. Database errors are not caught
        /// here and reach the caller after the reader is closed.
        /// </summary>
        public long GetAltID(string AltName, long DevID, ref long AID)
        {
            // RC ends as -1 unless a row is read, so -1 is the not-found result.
            long RC = 0;

            RC = -1;

            // Starts as null so the finally block can tell whether ExecuteReader ever produced a
            // reader.
            SqliteDataReader qryRead = null;

            try
            {
                // The command object is shared across calls, so parameters bound by the previous
                // call must be removed before new ones are added.
                qryGetAltID.Parameters.Clear();
                qryGetAltID.Parameters.AddWithValue("@pAltName", AltName);
                qryGetAltID.Parameters.AddWithValue("@pDevID", DevID);
                // TIAID is read from the model on each call, so the lookup follows whichever TIA
                // is current at that moment.
                qryGetAltID.Parameters.AddWithValue("@pTIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryRead = qryGetAltID.ExecuteReader();

                // Guards the read so an empty result leaves RC at -1 instead of failing on a
                // column read.
                if (qryRead.HasRows == true)
                {
                    qryRead.Read();
                    // Convert.ToInt64 accepts the integer value SQLite returns and gives the long
                    // the ref argument needs.
                    AID = Convert.ToInt64(qryRead[0]);
                    RC = AID;
                }

            }
            finally
            {
                // Runs on success and on exceptions alike, so the reader on the shared connection
                // is released before the command is used again.
                if (qryRead != null)
                {
                    if (!qryRead.IsClosed)
                    {
                        qryRead.Close();
                    }
                }
            }

            return RC;
        }
        #endregion
        #region Function GetAltTF

        /// <summary>
        /// Returns the alternative time frame ID for a name and also writes it to TFID. It expects
        /// a matching row to exist: with no match, Read returns false and reading column 0 throws,
        /// and that exception propagates to the caller after the finally block closes the reader,
        /// so -1 is never returned through the normal path.
        /// </summary>
        public long GetAltTF(long AltID, long DevID, string TFName, ref long TFID)
        {
            long RC = 0;

            RC = -1;

            SqliteDataReader qryRead = null;

            try
            {
                // Cleared because the same command object carries parameters from the last lookup.
                qryGetAltTF.Parameters.Clear();
                qryGetAltTF.Parameters.AddWithValue("@AltID", AltID);
                qryGetAltTF.Parameters.AddWithValue("@TFName", TFName);
                qryGetAltTF.Parameters.AddWithValue("@DevID", DevID);
                qryGetAltTF.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryRead = qryGetAltTF.ExecuteReader();

                // The result of Read is not tested; the row is assumed to be there.
                qryRead.Read();
                TFID = Convert.ToInt64(qryRead[0]);
                RC = TFID;

            }
            finally
            {
                if (qryRead != null)
                {
                    if (!qryRead.IsClosed)
                    {
                        qryRead.Close();
                    }
                }
            }

            return RC;
        }
        #endregion
        #region Function GetPhsID

        /// <summary>
        /// Same pattern as GetAltID for phases: the phase ID goes to PID and is returned, or -1 is
        /// returned and PID is left untouched when no phase of that name exists under the
        /// alternative. For example, a phase stored as 12 sets PID to 12 and returns 12.
        /// </summary>
        public long GetPhsID(long AltID, long DevID, string PhsName, ref long PID)
        {
            long RC = 0;

            RC = -1;

            SqliteDataReader qryRead = null;

            try
            {
                qryGetPhaseID.Parameters.Clear();
                qryGetPhaseID.Parameters.AddWithValue("@pAltID", AltID);
                qryGetPhaseID.Parameters.AddWithValue("@pPhsName", PhsName);
                qryGetPhaseID.Parameters.AddWithValue("@pDevID", DevID);
                qryGetPhaseID.Parameters.AddWithValue("@pTIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryRead = qryGetPhaseID.ExecuteReader();

                // An empty result skips the read and keeps RC at -1.
                if (qryRead.HasRows == true)
                {
                    qryRead.Read();
                    PID = Convert.ToInt64(qryRead[0]);
                    RC = PID;
                }

            }
            finally
            {
                if (qryRead != null)
                {
                    if (!qryRead.IsClosed)
                    {
                        qryRead.Close();
                    }
                }
            }

            return RC;
        }
        #endregion
        #region Function GetPhsTF

        /// <summary>
        /// Returns the TimeFrameID recorded for a phase time frame (the tempTFID value InsPhsTF
        /// stored) and writes it to TFID. As in GetAltTF, a matching row is expected; without one
        /// the column read throws and the exception reaches the caller.
        /// </summary>
        public long GetPhsTF(long AltID, long PhsID, long DevID, string TFName, ref long TFID)
        {
            long RC = 0;

            RC = -1;

            SqliteDataReader qryRead = null;

            try
            {
                // The phase ID is part of the match, so the same time frame name under two phases
                // resolves to each phase's own row.
                qryGetPhsTF.Parameters.Clear();
                qryGetPhsTF.Parameters.AddWithValue("@AltID", AltID);
                qryGetPhsTF.Parameters.AddWithValue("@PhsID", PhsID);
                qryGetPhsTF.Parameters.AddWithValue("@TFName", TFName);
                qryGetPhsTF.Parameters.AddWithValue("@DevID", DevID);
                qryGetPhsTF.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryRead = qryGetPhsTF.ExecuteReader();

                qryRead.Read();
                TFID = Convert.ToInt64(qryRead[0]);
                RC = TFID;

            }
            finally
            {
                if (qryRead != null)
                {
                    if (!qryRead.IsClosed)
                    {
                        qryRead.Close();
                    }
                }
            }

            return RC;
        }
        #endregion
        #region Function GetUpToTF

        /// <summary>
        /// Returns the TimeFrameID of an up-to time frame selected by alternative and name only,
        /// writing it to TFID as well. A missing row makes the column read throw, and the exception
        /// is passed on after the reader is closed.
        /// </summary>
        public long GetUpToTF(long AltID, long DevID, string TFName, ref long TFID)
        {
            long RC = 0;

            RC = -1;

            SqliteDataReader qryRead = null;

            try
            {
                qryGetUPToTF.Parameters.Clear();
                qryGetUPToTF.Parameters.AddWithValue("@AltID", AltID);
                qryGetUPToTF.Parameters.AddWithValue("@TFName", TFName);
                qryGetUPToTF.Parameters.AddWithValue("@DevID", DevID);
                qryGetUPToTF.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryRead = qryGetUPToTF.ExecuteReader();

                qryRead.Read();
                TFID = Convert.ToInt64(qryRead[0]);
                RC = TFID;

            }
            finally
            {
                if (qryRead != null)
                {
                    if (!qryRead.IsClosed)
                    {
                        qryRead.Close();
                    }
                }
            }

            return RC;
        }
        #endregion
        #region Function InsAddTot

        /// <summary>
        /// Writes one TotalVolume row and returns 0, or -1 when an exception is routed to
        /// PrepareAndRaiseException. A PhsID of 0 means no phase was given: the method then takes
        /// the first phase listed for the development, and if none exists the row is stored with
        /// PhaseID 0. For example, with phases 12 and 13 and PhsID 0, the row gets whichever of
        /// them the phase query returns first. AddID receives the new row's ID.
        /// </summary>
        public int InsAddTot(long AltID, long PhsID, long TFID, long DevID, int Enter, int Exit, int Total, ref long AddID)
        {
            var rc = 0;

            rc = -1;

            try
            {
                // Zero is the marker for a missing phase; any other value is used as given.
                if (PhsID == 0)
                {
                    qryGetPhase.Parameters.Clear();
                    qryGetPhase.Parameters.AddWithValue("@DevID", DevID);
                    qryGetPhase.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);

                    SqliteDataReader qryRead = qryGetPhase.ExecuteReader();
                    if (qryRead.HasRows)
                    {
                        qryRead.Read();
                        PhsID = Convert.ToInt64(qryRead["PhaseID"]);
                    }
                    // The reader is closed before the insert so the phase lookup no longer holds
                    // the connection's statement when the next command runs.
                    qryRead.Close();
                }

                qryInsTotalVolume.Parameters.Clear();
                qryInsTotalVolume.Parameters.AddWithValue("@AlternativeID", AltID);
                qryInsTotalVolume.Parameters.AddWithValue("@PhaseID", PhsID);
                qryInsTotalVolume.Parameters.AddWithValue("@TimeFrameID", TFID);
                qryInsTotalVolume.Parameters.AddWithValue("@Enter", Enter);
                qryInsTotalVolume.Parameters.AddWithValue("@Exit", Exit);
                qryInsTotalVolume.Parameters.AddWithValue("@Total", Total);
                qryInsTotalVolume.Parameters.AddWithValue("@DevID", DevID);
                qryInsTotalVolume.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsTotalVolume.ExecuteNonQuery();
                // GetLastID must follow the insert directly on the same connection; another insert
                // in between would make it report that row's ID instead.
                AddID = _synchroProjectModel.DatabaseMain.GetLastID();

                // Reached only after the insert and the ID read both succeed; any exception leaves
                // rc at -1.
                rc = 0;
            }
            catch (Exception ex)
            {
                // Failures are passed to the model with the method name as the source and a
                // critical level; if that call returns, the method still returns -1.
                _synchroProjectModel.PrepareAndRaiseException(ex.Message,
                    "TdmTG.InsAddTot",
                    TExceptionLevel.elCritical,
                    "Main");
            }
            return rc;
        }
        #endregion
        #region Function InsAlt

        /// <summary>
        /// Creates an alternative row and returns its ID, both in AltID and as the result, rather
        /// than 0 on success; -1 means the insert failed and AltID may keep its old value. The
        /// return value is the ID cast to int, so callers needing the full range should use AltID,
        /// which holds the long.
        /// </summary>
        public int InsAlt(string AltName, string CompDt, string TGFile, long DevID, ref long AltID)
        {
            int RC = 0;

            RC = -1;

            try
            {
                qryInsAlt.Parameters.Clear();

                qryInsAlt.Parameters.AddWithValue("@DevID", DevID);
                qryInsAlt.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsAlt.Parameters.AddWithValue("@AltName", AltName);
                qryInsAlt.Parameters.AddWithValue("@CompDate", CompDt);
                qryInsAlt.Parameters.AddWithValue("@TGFile", TGFile);
                qryInsAlt.ExecuteNonQuery();

                // This ID becomes the AltID argument for the time frame, phase, land use and
                // volume inserts that follow.
                AltID = _synchroProjectModel.DatabaseMain.GetLastID();
                RC = (int)AltID;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.InsAlt",
                    TExceptionLevel.elCritical,
                    "Main");

            }

            return RC;
        }
        #endregion
        #region Function InsAltTF

        /// <summary>
        /// Creates an alternative-level time frame and returns 0, with TFID set to its
        /// table-assigned ID; -1 signals a failure that was routed through
        /// PrepareAndRaiseException. The ID obtained here is the time frame key that
        /// alternative-level volume rows and grid inserts match on.
        /// </summary>
        public int InsAltTF(long AltID, long DevID, string TFName, ref long TFID)
        {
            var RC = 0;

            RC = -1;

            try
            {
                qryInsAltTimeFrame.Parameters.Clear();

                qryInsAltTimeFrame.Parameters.AddWithValue("@AlternativeID", AltID);
                qryInsAltTimeFrame.Parameters.AddWithValue("@TimeFrameName", TFName);
                qryInsAltTimeFrame.Parameters.AddWithValue("@DevID", DevID);
                qryInsAltTimeFrame.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsAltTimeFrame.ExecuteNonQuery();

                // Read immediately after the insert so it refers to this TFAlt row.
                TFID = _synchroProjectModel.DatabaseMain.GetLastID();

                RC = 0;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.InsAltTF",
                    TExceptionLevel.elCritical,
                    "Main");
            }
            return RC;
        }
        #endregion
        #region Function InsIC

        /// <summary>
        /// Writes one internal capture row and returns 0, or -1 on a routed exception. A PhsID of 0
        /// is replaced by the first phase the development has, and stays 0 if it has none. ICID
        /// receives the new row's ID.
        /// </summary>
        public int InsIC(long AltID, long PhsID, long TFID, long DevID, int Enter, int Exit, int Total, ref long ICID)
        {
            int RC = 0;

            RC = -1;

            try
            {
                if (PhsID == 0)
                {
                    qryGetPhase.Parameters.Clear();
                    qryGetPhase.Parameters.AddWithValue("@DevID", DevID);
                    qryGetPhase.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                    SqliteDataReader qryRead = qryGetPhase.ExecuteReader();
                    // Read returns false on an empty result, so the phase stays 0 and the insert
                    // still runs.
                    if (qryRead.Read())
                    {
                        PhsID = Convert.ToInt64(qryRead["PhaseID"]);
                    }
                    qryRead.Close();
                }
                qryInsInternalCapture.Parameters.Clear();

                qryInsInternalCapture.Parameters.AddWithValue("@AlternativeID", AltID);
                qryInsInternalCapture.Parameters.AddWithValue("@PhaseID", PhsID);
                qryInsInternalCapture.Parameters.AddWithValue("@TimeFrameID", TFID);
                qryInsInternalCapture.Parameters.AddWithValue("@Enter", Enter);
                qryInsInternalCapture.Parameters.AddWithValue("@Exit", Exit);
                qryInsInternalCapture.Parameters.AddWithValue("@Total", Total);
                qryInsInternalCapture.Parameters.AddWithValue("@DevID", DevID);
                qryInsInternalCapture.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsInternalCapture.ExecuteNonQuery();
                // Taken straight after the insert so it identifies this internal capture row.
                ICID = _synchroProjectModel.DatabaseMain.GetLastID();

                RC = 0;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(ex.Message,
                    "TdmTG.InsIC",
                    TExceptionLevel.elCritical,
                    "Main");
            }
            return RC;
        }
        #endregion
        #region Function InsLU

        /// <summary>
        /// Adds a phase land use with zero volumes and returns 0, putting the new land use ID in
        /// LUID; -1 means the insert failed. LID is stored as TripGenDBID, the value that links
        /// this land use to its LUVolume rows written by InsLUVolume with the same number.
        /// </summary>
        public int InsLU(long AltID, long PhsID, long TFID, long DevID, string LUName, string Units, int ITE, int LID, double Size, ref long LUID)
        {
            int RC = 0;

            RC = -1;

            try
            {

                qryInsLandUse.Parameters.Clear();

                // AltID and PhsID are stored as given; there is no replacement of a zero phase
                // here, unlike the volume inserts.
                qryInsLandUse.Parameters.AddWithValue("@AlternativeID", AltID);
                qryInsLandUse.Parameters.AddWithValue("@PhaseID", PhsID);
                qryInsLandUse.Parameters.AddWithValue("@Code", ITE);
                qryInsLandUse.Parameters.AddWithValue("@LandUseName", LUName);
                qryInsLandUse.Parameters.AddWithValue("@Size", Size);
                qryInsLandUse.Parameters.AddWithValue("@Unit", Units);
                qryInsLandUse.Parameters.AddWithValue("@TGID", LID);
                qryInsLandUse.Parameters.AddWithValue("@DevID", DevID);
                qryInsLandUse.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsLandUse.ExecuteNonQuery();

                // This ID can be passed to InsLUGrid as the LandUseID of a grid line.
                LUID = _synchroProjectModel.DatabaseMain.GetLastID();
                RC = 0;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.InsLU",
                    TExceptionLevel.elCritical,
                    "Main");

            }
            return RC;
        }
        #endregion
        #region Function InsLUGrid

        /// <summary>
        /// Writes one land use grid line from the supplied values and returns 0, or -1 on a routed
        /// exception. No ID is read back, so nothing can be chained from the grid row. LUID is
        /// stored as LandUseID, typically the ID InsLU handed out.
        /// </summary>
        public int InsLUGrid(long LUID, long DevID, int ITE, int Enter, int Exit, int Total, string LandUse, string Units, double Size)
        {
            int RC = 0;

            RC = -1;

            try
            {

                // Cleared because the command is reused for each grid line.
                qryInsLUGrid.Parameters.Clear();
                qryInsLUGrid.Parameters.AddWithValue("@LandUseID", LUID);
                qryInsLUGrid.Parameters.AddWithValue("@ITECode", ITE);
                qryInsLUGrid.Parameters.AddWithValue("@LandUse", LandUse);
                qryInsLUGrid.Parameters.AddWithValue("@Size", Size);
                qryInsLUGrid.Parameters.AddWithValue("@Units", Units);
                qryInsLUGrid.Parameters.AddWithValue("@Entering", Enter);
                qryInsLUGrid.Parameters.AddWithValue("@Exiting", Exit);
                qryInsLUGrid.Parameters.AddWithValue("@Total", Total);
                qryInsLUGrid.Parameters.AddWithValue("@DevID", DevID);
                qryInsLUGrid.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsLUGrid.ExecuteNonQuery();

                RC = 0;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.InsLUGrid",
                    TExceptionLevel.elCritical,
                    "Main");

            }
            return RC;
        }
        #endregion
        #region Function InsLUVolume

        /// <summary>
        /// Stores a land use's entering, exiting and total volume for one time frame name and
        /// returns 0, with LUVID set to the new row's ID; -1 marks a routed failure. dbID becomes
        /// TripGenDBID, matching the LID given to InsLU, and qryGetLUvolume reads the volume back
        /// by the same time frame name and ID.
        /// </summary>
        public int InsLUVolume(long AltID, long DevID, string TFName, int Enter, int Exit, int Total, int dbID, ref long LUVID)
        {
            int RC = 0;

            RC = -1;

            try
            {
                qryInsLUVolume.Parameters.Clear();

                qryInsLUVolume.Parameters.AddWithValue("@AlternativeID", AltID);
                qryInsLUVolume.Parameters.AddWithValue("@TimeFrameName", TFName);
                qryInsLUVolume.Parameters.AddWithValue("@Enter", Enter);
                qryInsLUVolume.Parameters.AddWithValue("@Exit", Exit);
                qryInsLUVolume.Parameters.AddWithValue("@Total", Total);
                qryInsLUVolume.Parameters.AddWithValue("@TGID", dbID);
                qryInsLUVolume.Parameters.AddWithValue("@DevID", DevID);
                qryInsLUVolume.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsLUVolume.ExecuteNonQuery();

                LUVID = _synchroProjectModel.DatabaseMain.GetLastID();
                RC = 0;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.InsLUVolume",
                    TExceptionLevel.elCritical,
                    "Main");
            }
            return RC;
        }
        #endregion
        #region Function InsPB

        /// <summary>
        /// Writes one pass-by row and returns 0, or -1 after a routed exception, with aPBID set to
        /// the new row's ID. An aPhsID of 0 is replaced by the first phase listed for the
        /// development, and remains 0 when the development has no phase.
        /// </summary>
        public int InsPB(long aAltID, long aPhsID, long aTFID,
            long aDevID,
            int aEnter, int aExit, int aTotal,
            ref long aPBID)
        {
            int RC = 0;

            RC = -1;

            try
            {
                // Zero means no phase was supplied; any other value is inserted unchanged.
                if (aPhsID == 0)
                {
                    qryGetPhase.Parameters.Clear();
                    qryGetPhase.Parameters.AddWithValue("@DevID", aDevID);
                    qryGetPhase.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                    SqliteDataReader qryRead = qryGetPhase.ExecuteReader();
                    if (qryRead.Read())
                    {
                        aPhsID = Convert.ToInt32(qryRead["PhaseID"]);
                    }
                    // Closed before the insert command runs on the same connection.
                    qryRead.Close();
                }

                qryInsPB.Parameters.Clear();

                qryInsPB.Parameters.AddWithValue("@AlternativeID", aAltID);
                qryInsPB.Parameters.AddWithValue("@PhaseID", aPhsID);
                qryInsPB.Parameters.AddWithValue("@TimeFrameID", aTFID);
                qryInsPB.Parameters.AddWithValue("@Enter", aEnter);
                qryInsPB.Parameters.AddWithValue("@Exit", aExit);
                qryInsPB.Parameters.AddWithValue("@Total", aTotal);
                qryInsPB.Parameters.AddWithValue("@DevID", aDevID);
                qryInsPB.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsPB.ExecuteNonQuery();
                // Read right after the insert so it identifies the pass-by row.
                aPBID = _synchroProjectModel.DatabaseMain.GetLastID();

                RC = 0;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.InsPB",
                    TExceptionLevel.elCritical,
                    "Main");
            }
            return RC;
        }
        #endregion
        #region Function InsPhs

        /// <summary>
        /// Adds a phase under an alternative and returns 0, placing the new phase ID in PhsID; -1
        /// means the insert failed. The completion date arrives as a DateTime and is bound as such,
        /// whereas InsAlt takes its date as a string. The returned ID is what phase time frame,
        /// land use and volume inserts use as PhsID, and what GetPhsID later finds by name.
        /// </summary>
        public int InsPhs(long AltID, long DevID, string PhaseName, DateTime CompDt, ref long PhsID)
        {
            var RC = 0;

            RC = -1;

            try
            {
                qryInsPhase.Parameters.Clear();

                qryInsPhase.Parameters.AddWithValue("@AltID", AltID);
                qryInsPhase.Parameters.AddWithValue("@PhaseName", PhaseName);
                qryInsPhase.Parameters.AddWithValue("@CompDate", CompDt);
                qryInsPhase.Parameters.AddWithValue("@DevID", DevID);
                qryInsPhase.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsPhase.ExecuteNonQuery();

                // Read directly after the insert so it refers to this phase row.
                PhsID = _synchroProjectModel.DatabaseMain.GetLastID();

                RC = 0;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.InsPhs",
                    TExceptionLevel.elCritical,
                    "Main");
            }
            return RC;
        }
        #endregion
        #region Function InsPhsTF

        /// <summary>
        /// Adds a phase time frame whose TimeFrameId is the caller's tempTFID, so volumes stored
        /// under that ID join to this phase in the phase-level grid inserts. TGID receives the ID
        /// GetLastID reports for the new row, and the method returns that value cast to int; -1
        /// means the insert failed. GetPhsTF later returns tempTFID, the stored TimeFrameId, for
        /// the same alternative, phase and name.
        /// </summary>
        public int InsPhsTF(long AltID, long PhsID, long DevID, string TFName, long tempTFID, ref long TGID)
        {
            int RC = 0;

            RC = -1;

            try
            {
                qryInsPhsTimeFrame.Parameters.Clear();

                // The explicit time frame ID is what links this phase entry to the volume rows,
                // not the ID read back afterwards.
                qryInsPhsTimeFrame.Parameters.AddWithValue("@TimeFrameId", tempTFID);
                qryInsPhsTimeFrame.Parameters.AddWithValue("@AltID", AltID);
                qryInsPhsTimeFrame.Parameters.AddWithValue("@PhsID", PhsID);
                qryInsPhsTimeFrame.Parameters.AddWithValue("@TimeFrameName", TFName);
                qryInsPhsTimeFrame.Parameters.AddWithValue("@DevID", DevID);
                qryInsPhsTimeFrame.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsPhsTimeFrame.ExecuteNonQuery();

                TGID = _synchroProjectModel.DatabaseMain.GetLastID();
                RC = (int)TGID;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.InsPhsTF",
                    TExceptionLevel.elCritical,
                    "Main");
            }
            return RC;
        }
        #endregion
        #region Function InsUnadj

        /// <summary>
        /// Writes one unadjusted volume row and returns 0, or -1 on a routed exception, with
        /// UnadjID set to the new row's ID. A PhsID of 0 is replaced by the first phase found for
        /// the development and stays 0 when there is none.
        /// </summary>
        public int InsUnadj(long AltID, long PhsID, long TFID, long DevID, int Enter, int Exit, int Total, ref long UnadjID)
        {
            int RC = 0;

            RC = -1;

            try
            {
                if (PhsID == 0)
                {
                    qryGetPhase.Parameters.Clear();
                    qryGetPhase.Parameters.AddWithValue("@DevID", DevID);
                    qryGetPhase.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                    SqliteDataReader qryRead = qryGetPhase.ExecuteReader();
                    // An empty phase list leaves PhsID at 0 and the insert proceeds with that
                    // value.
                    if (qryRead.Read())
                    {
                        PhsID = Convert.ToInt64(qryRead["PhaseID"]);
                    }
                    qryRead.Close();
                }
                qryInsUnadjusted.Parameters.Clear();

                qryInsUnadjusted.Parameters.AddWithValue("@AlternativeID", AltID);
                qryInsUnadjusted.Parameters.AddWithValue("@PhaseID", PhsID);
                qryInsUnadjusted.Parameters.AddWithValue("@TimeFrameID", TFID);
                qryInsUnadjusted.Parameters.AddWithValue("@Enter", Enter);
                qryInsUnadjusted.Parameters.AddWithValue("@Exit", Exit);
                qryInsUnadjusted.Parameters.AddWithValue("@Total", Total);
                qryInsUnadjusted.Parameters.AddWithValue("@DevID", DevID);
                qryInsUnadjusted.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsUnadjusted.ExecuteNonQuery();

                // Read straight after the insert so it identifies the unadjusted row.
                UnadjID = _synchroProjectModel.DatabaseMain.GetLastID();

                RC = 0;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.InsUnadj",
                    TExceptionLevel.elCritical,
                    "Main");
            }
            return RC;
        }
        #endregion
        #region Function InsUpLU

        /// <summary>
        /// Adds an up-to land use with zero volumes and returns 0, putting its new ID in UID; -1
        /// means the insert failed. UpID is stored as UpToID and is expected to be the ID InsUpTF
        /// reported, tying the land use to that up-to level.
        /// </summary>
        public int InsUpLU(long AltID, long UpID, long DevID, string LUName, string Units, int ITE, double Size, ref long UID)
        {
            int RC = 0;

            RC = -1;

            try
            {
                qryInsUpToLU.Parameters.Clear();

                qryInsUpToLU.Parameters.AddWithValue("@AlternativeID", AltID);
                qryInsUpToLU.Parameters.AddWithValue("@UpToID", UpID);
                qryInsUpToLU.Parameters.AddWithValue("@Code", ITE);
                qryInsUpToLU.Parameters.AddWithValue("@LandUseName", LUName);
                qryInsUpToLU.Parameters.AddWithValue("@Size", Size);
                qryInsUpToLU.Parameters.AddWithValue("@Unit", Units);
                qryInsUpToLU.Parameters.AddWithValue("@DevID", DevID);
                qryInsUpToLU.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsUpToLU.ExecuteNonQuery();

                // Taken immediately after the insert so it refers to this land use row.
                UID = _synchroProjectModel.DatabaseMain.GetLastID();

                RC = 0;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.InsUpLU",
                    TExceptionLevel.elCritical,
                    "Main");
            }
            return RC;
        }
        #endregion
        #region Function InsUpTF

        /// <summary>
        /// Adds an up-to time frame carrying the caller's tempTFID as its TimeFrameID and UpToID as
        /// its level, returning 0 with UpID set from GetLastID, or -1 after a routed failure. The
        /// up-to grid inserts match volume rows whose PhaseID equals this UpToID and whose
        /// TimeFrameID equals tempTFID.
        /// </summary>
        public int InsUpTF(long AltID, long UpToID, long DevID, string TFName, long tempTFID, ref long UpID)
        {
            int RC = 0;

            RC = -1;

            try
            {
                qryInsUpToTimeFrame.Parameters.Clear();

                qryInsUpToTimeFrame.Parameters.AddWithValue("@TimeFrameID", tempTFID);
                qryInsUpToTimeFrame.Parameters.AddWithValue("@AltID", AltID);
                qryInsUpToTimeFrame.Parameters.AddWithValue("@AltID", AltID);
                qryInsUpToTimeFrame.Parameters.AddWithValue("@UpToID", UpToID);
                qryInsUpToTimeFrame.Parameters.AddWithValue("@TimeFrameName", TFName);
                qryInsUpToTimeFrame.Parameters.AddWithValue("@DevID", DevID);
                qryInsUpToTimeFrame.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryInsUpToTimeFrame.ExecuteNonQuery();

                // The ID reported for the new TFUp row, which callers can pass on as the UpID of
                // InsUpLU.
                UpID = _synchroProjectModel.DatabaseMain.GetLastID();

                RC = 0;
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.InsUpTF",
                    TExceptionLevel.elCritical,
                    "Main");
            }
            return RC;
        }
        #endregion
        #region Procedure DelTGImports

        /// <summary>
        /// Deletes every imported row of one development in the current TIA from the thirteen
        /// import tables in a single command. It opens no transaction of its own, so if a statement
        /// fails part way, the DELETEs already run stay applied. Errors go to
        /// PrepareAndRaiseException, and the method returns nothing either way.
        /// </summary>
        public void DelTGImports(long aDevID)
        {
            try
            {
                qryDelTGImports.Parameters.Clear();

                // @DEVID and @TIA_ID are each referenced by all thirteen statements, so binding
                // them once covers the whole batch.
                qryDelTGImports.Parameters.AddWithValue("@DEVID", aDevID);
                qryDelTGImports.Parameters.AddWithValue("@TIA_ID", _synchroProjectModel.DatabaseTIA.TIAID);
                qryDelTGImports.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                _synchroProjectModel.PrepareAndRaiseException(
                    ex.Message,
                    "TdmTG.DelTGImports",
                    TExceptionLevel.elCritical,
                    "Main");
            }

        }
        #endregion

        #region Dispose

        /// <summary>
        /// Set after the first disposal so further Dispose calls do nothing.
        /// </summary>
        private bool _disposedValue;

        /// <summary>
        /// Releases the commands only when called from Dispose(); a call with disposing false just
        /// marks the object disposed. The connection the commands use belongs to DatabaseMain and
        /// is left open here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // The null-conditional calls skip any field that is null, since the public
                    // fields can be reassigned by callers.
                    qry1?.Dispose();
                    qryAltICGrid?.Dispose();
                    qryAltPBGrid?.Dispose();
                    qryAltTotGrid?.Dispose();
                    qryClearLUGrid?.Dispose();
                    qryClearTotalGrid?.Dispose();
                    qryGeneral?.Dispose();
                    qryGetLUvolume?.Dispose();
                    qryPhsICGrid?.Dispose();
                    qryPhsPBGrid?.Dispose();
                    qryPhsTotGrid?.Dispose();
                    qryPhsUnadjGrid?.Dispose();
                    qryUpToICGrid?.Dispose();
                    qryUpToPBGrid?.Dispose();
                    qryUpToTotGrid?.Dispose();
                    qryUpToUnadjGrid?.Dispose();
                    qryDelTGImports?.Dispose();
                    qryInsAlt?.Dispose();
                    qryGetAltID?.Dispose();
                    qryInsPB?.Dispose();
                    qryGetPhase?.Dispose();
                    qryInsPhase?.Dispose();
                    qryGetPhaseID?.Dispose();
                    qryInsLandUse?.Dispose();
                    qryInsAltTimeFrame?.Dispose();
                    qryGetAltTF?.Dispose();
                    qryInsPhsTimeFrame?.Dispose();
                    qryInsUpToTimeFrame?.Dispose();
                    qryGetPhsTF?.Dispose();
                    qryGetUPToTF?.Dispose();
                    qryInsUpToLU?.Dispose();
                    qryInsLUVolume?.Dispose();
                    qryInsLUGrid?.Dispose();
                    qryInsUnadjusted?.Dispose();
                    qryInsInternalCapture?.Dispose();
                    qryInsTotalVolume?.Dispose();
                    qryAltUnadjGrid?.Dispose();
                    qryGetPhaseByAlternativeIDandPhaseID?.Dispose();
                    qryLoadTblTotalGrid?.Dispose();
                    qryLoadTBLLUGrid?.Dispose();
                }
                // Set whether or not disposing was true, so a second call never disposes the
                // commands again.
                _disposedValue = true;
            }
        }

        /// <summary>
        /// Standard public disposal entry: disposes the commands and tells the garbage collector no
        /// finalizer work remains for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
