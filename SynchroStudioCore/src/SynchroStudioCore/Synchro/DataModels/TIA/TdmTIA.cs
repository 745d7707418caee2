/*
 * Holds the state of TdmTIA, a TDataModule that can raise property-change notifications and
 * supports disposal. Almost all members are public SQLite command objects, DataTables and
 * DataColumns, alongside a few scalar settings, a PossibleMovements array and a scenario string
 * list. No field has an initializer, so every reference-typed field is null, every long is 0 and
 * the bool is false until some code assigns them. Most fields are public or internal, so any
 * holder of the instance can read, replace or run them, and every user of the instance shares
 * their state. The DatabaseTIADev property can be read from anywhere but set only from inside
 * TdmTIA.
 */
using log4net;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using SynchroStudioCore.Synchro.DataModels.TIA.Structs;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    public partial class TdmTIA : TDataModule, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Private, so only code inside TdmTIA can reach this project model; it stays null until
        /// assigned.
        /// </summary>
        private SynchroProjectModel _synchroProjectModel;
        /// <summary>
        /// Public DataTable with no initializer, so it is null until a table is created or
        /// assigned; readers must not assume it has rows or columns.
        /// </summary>
        public DataTable cdsTripDistInbound;

        public DataTable cdsTripDistOutbound;

        /// <summary>
        /// Internal, so any code in the same assembly can read or replace this TStringList; it is
        /// null until assigned.
        /// </summary>
        internal TStringList FTIAScenarios;

        /// <summary>
        /// Defaults to 0 until set. A 64-bit long covers the full range of a SQLite INTEGER, so a
        /// value read from such a column fits without narrowing.
        /// </summary>
        internal long iTIAID;

        /// <summary>
        /// A public field rather than a property, so assigning it raises no PropertyChanged
        /// notification even though the class implements INotifyPropertyChanged.
        /// </summary>
        public long MovementPenalty;
        /// <summary>
        /// Null until allocated; once allocated its length is fixed, so holding a different number
        /// of entries means allocating a new array and reassigning this field.
        /// </summary>
        public PossibleMovements[] PossMove;
        /// <summary>
        /// Each SqliteCommand carries its own CommandText, Parameters and Connection. A Connection
        /// must be assigned and open before ExecuteReader, ExecuteNonQuery or ExecuteScalar is
        /// called, or the call throws InvalidOperationException.
        /// </summary>
        public SqliteCommand qryCalcDist;

        /// <summary>
        /// If run with ExecuteScalar, the result comes back as object: null when the statement
        /// yields no row, DBNull.Value when the first column is SQL NULL, and a boxed long for a
        /// SQLite INTEGER, so it must be unboxed as long before any narrowing cast.
        /// </summary>
        public SqliteCommand qryCalcSumVolume;

        public SqliteCommand qryClearAllTIA;

        public SqliteCommand qryClearRoute;

        public SqliteCommand qryClearSelectionTIAFutureScenario;

        public SqliteCommand qryClearTIAByID;

        public SqliteCommand qryClearTIAVols;

        public SqliteCommand qryCreatePossibleMovementsTable;

        public SqliteCommand qryDeleteDriveway;

        public SqliteCommand qryDeleteDrivewayTIAInfo;

        public SqliteCommand qryDeleteFromTIAPassByVolumes;

        public SqliteCommand qryDeleteOrigin;

        public SqliteCommand qryDeleteOriginTIAInfo;

        public SqliteCommand qryDeleteRoute;

        public SqliteCommand qryDeleteRowTblDriveway;

        public SqliteCommand qryDeleteRowTblOrigin;

        public SqliteCommand qryDeleteTIAPassByAssn;

        public SqliteCommand qryDeleteTIAPassByDist;

        public SqliteCommand qryDeleteTIATripAssn;

        public SqliteCommand qryDeleteTripDist;

        public SqliteCommand qryDelFutScen;

        public SqliteCommand qryDelFutureScenarioByRecID;

        public SqliteCommand qryDelRouting;
        public SqliteCommand qryDrivewayList;
        /// <summary>
        /// A DataColumn can belong to at most one DataTable at a time; adding one that already sits
        /// in another table's Columns collection throws ArgumentException.
        /// </summary>
        public DataColumn qryDrivewayListDevID;
        public DataColumn qryDrivewayListDrivewayID;
        public DataColumn qryDrivewayListNodeID;
        public DataColumn qryDrivewayListTIA_ID;

        public SqliteCommand qryDropTemps;

        public SqliteCommand qryFindRoute;

        /// <summary>
        /// A command and the DataColumn fields declared after it share a name prefix, but these
        /// declarations alone do not bind a column to any table or query result.
        /// </summary>
        public SqliteCommand qryGetAllRoutesAndAssn;
        public DataColumn qryGetAllRoutesAndAssnDevID;
        public DataColumn qryGetAllRoutesAndAssnVolume;

        public SqliteCommand qryGetCountDriveways;
        public DataColumn qryGetCountDrivewaysDevID;
        public DataColumn qryGetCountDrivewaysDrivewayID;
        public DataColumn qryGetCountDrivewaysNodeID;
        public DataColumn qryGetCountDrivewaysTIA_ID;

        public SqliteCommand qryGetCountFromPassByDistPerDev;

        public SqliteCommand qryGetCurDriveways;
        public DataColumn qryGetCurDrivewaysDrivewayID;
        public DataColumn qryGetCurDrivewaysNodeID;

        public SqliteCommand qryGetCurOrigins;
        public DataColumn qryGetCurOriginsNodeID;
        public DataColumn qryGetCurOriginsOriginID;

        public SqliteCommand qryGetDrivewayData;

        public SqliteCommand qryGetDrivewayDesc;

        public SqliteCommand qryGetDrivewayID;
        public DataColumn qryGetDrivewayIDDrivewayID;

        public SqliteCommand qryGetDrivewayInfo;
        public DataColumn qryGetDrivewayInfoDrivewayID;
        public DataColumn qryGetDrivewayInfoNodeID;

        public SqliteCommand qryGetDrivewayNodeID;
        public DataColumn qryGetDrivewayNodeIDNodeID;

        /// <summary>
        /// For a count read through ExecuteScalar, an empty result still arrives as a boxed long,
        /// so a direct cast to int throws InvalidCastException; unbox to long first.
        /// </summary>
        public SqliteCommand qryGetDrivewaysCount;

        public SqliteCommand qryGetDrivewayTIADrivewayInfo;
        public DataColumn qryGetDrivewayTIADrivewayInfoDrivewayID;
        public DataColumn qryGetDrivewayTIADrivewayInfoPBNodeID;

        public SqliteCommand qryGetFutScen;
        public DataColumn qryGetFutScenYr;

        public SqliteCommand qryGetFutureInfo;
        public DataColumn qryGetFutureInfoYear;

        public SqliteCommand qryGetFutureScenario;

        public SqliteCommand qryGetInboundCounter;

        public SqliteCommand qryGetLastRecIDTIAFromPassByDist;

        /// <summary>
        /// The single ROUTEID column on the next line is named in upper case, unlike the mixed-case
        /// column fields elsewhere in this class; DataColumnCollection lookups by name are
        /// case-insensitive unless two columns differ only by case.
        /// </summary>
        public SqliteCommand qryGetLastRouteId;
        public DataColumn qryGetLastRouteIdROUTEID;

        public SqliteCommand qryGetManualTG;

        public SqliteCommand qryGetNextDrivewayID;

        public SqliteCommand qryGetNextOriginID;

        public SqliteCommand qryGetNodeIDFromTIATotalVolume;

        public SqliteCommand qryGetNumberOfFutureScenarios;

        public SqliteCommand qryGetOriginDesc;

        public SqliteCommand qryGetOriginID;
        public DataColumn qryGetOriginIDOriginID;

        public SqliteCommand qryGetOriginNodeID;
        public DataColumn qryGetOriginNodeIDNodeID;

        public SqliteCommand qryGetOriginsCount;

        public SqliteCommand qryGetOutboundCounter;

        public SqliteCommand qryGetPassbyCounter;

        public SqliteCommand qryGetRoute;

        public SqliteCommand qryGetRouteByID;
        public DataColumn qryGetRouteByIDDevID;
        public DataColumn qryGetRouteByIDDrivewayID;
        public DataColumn qryGetRouteByIDOriginID;
        public DataColumn qryGetRouteByIDPBNodeID;
        public DataColumn qryGetRouteByIDTIA_ID;
        public DataColumn qryGetRouteByIDVol;
        public DataColumn qryGetRouteByIDVolNodeID;
        /// <summary>
        /// qryGetRouteNodeID and qryGetRouteRtOrder share the qryGetRoute prefix, not
        /// qryGetRouteByID, even though they follow that command's columns.
        /// </summary>
        public DataColumn qryGetRouteNodeID;
        public DataColumn qryGetRouteRtOrder;

        public SqliteCommand qryGetRoutesByDev;
        public DataColumn qryGetRoutesByDevDevID;
        public DataColumn qryGetRoutesByDevDrivewayID;
        public DataColumn qryGetRoutesByDevOriginID;
        public DataColumn qryGetRoutesByDevPBNodeID;
        public DataColumn qryGetRoutesByDevTIA_ID;
        public DataColumn qryGetRoutesByDevVol;
        public DataColumn qryGetRoutesByDevVolNodeID;

        public SqliteCommand qryGetSumOfPercInOut;

        public SqliteCommand qryGetTG;

        public SqliteCommand qryGetTGFileName;

        public SqliteCommand qryGetTIADev;
        public DataColumn qryGetTIADevP1_X;
        public DataColumn qryGetTIADevP1_Y;
        public DataColumn qryGetTIADevP2_X;
        public DataColumn qryGetTIADevP2_Y;
        public DataColumn qryGetTIADevTIA_ID;

        public SqliteCommand qryGetTIADriveway;
        public DataColumn qryGetTIADrivewayDevID;
        public DataColumn qryGetTIADrivewayDrivewayID;
        public DataColumn qryGetTIADrivewayNodeID;
        public DataColumn qryGetTIADrivewayTIA_ID;

        public SqliteCommand qryGetTIAFutureScenario;
        /// <summary>
        /// The columns on the next lines carry the qryGetTIAFutureScenario prefix, not the name of
        /// the command declared here.
        /// </summary>
        public SqliteCommand qryGetTIAFutureScenarioInfo;
        public DataColumn qryGetTIAFutureScenarioTIA_ID;

        public DataColumn qryGetTIAFutureScenarioYear;

        public SqliteCommand qryGetTIAID;

        public SqliteCommand qryGetTIAOrigin;
        public DataColumn qryGetTIAOriginDevID;
        public DataColumn qryGetTIAOriginNodeID;
        public DataColumn qryGetTIAOriginOriginID;
        public DataColumn qryGetTIAOriginOriginVol;
        public DataColumn qryGetTIAOriginTIA_ID;

        public SqliteCommand qryGetTIAPassByAssn;
        public DataColumn qryGetTIAPassByAssnApprID;
        public DataColumn qryGetTIAPassByAssnDevID;
        public DataColumn qryGetTIAPassByAssnDrivewayID;
        public DataColumn qryGetTIAPassByAssnNodeID;
        public DataColumn qryGetTIAPassByAssnTIA_ID;
        public DataColumn qryGetTIAPassByAssnVolume;

        public SqliteCommand qryGetTIAPassByDist;
        public DataColumn qryGetTIAPassByDistApprID;
        public DataColumn qryGetTIAPassByDistDevID;
        public DataColumn qryGetTIAPassByDistDrivewayID;
        public DataColumn qryGetTIAPassByDistNodeID;
        public DataColumn qryGetTIAPassByDistTIA_ID;

        public SqliteCommand qryGetTIAPassByVolumes;
        public DataColumn qryGetTIAPassByVolumesApprID;
        public DataColumn qryGetTIAPassByVolumesDevID;
        public DataColumn qryGetTIAPassByVolumesL2TIA;
        public DataColumn qryGetTIAPassByVolumesLeftTIA;
        public DataColumn qryGetTIAPassByVolumesNodeID;
        public DataColumn qryGetTIAPassByVolumesR2TIA;
        public DataColumn qryGetTIAPassByVolumesRightTIA;
        public DataColumn qryGetTIAPassByVolumesThruTIA;
        public DataColumn qryGetTIAPassByVolumesTIA_ID;
        public DataColumn qryGetTIAPassByVolumesUTurnTIA;

        public SqliteCommand qryGetTIARoutePaths;
        public DataColumn qryGetTIARoutePathsDevID;
        public DataColumn qryGetTIARoutePathsNodeID;
        public DataColumn qryGetTIARoutePathsRouteID;
        public DataColumn qryGetTIARoutePathsRtOrder;
        public DataColumn qryGetTIARoutePathsTIA_ID;

        public SqliteCommand qryGetTIARouting;
        public DataColumn qryGetTIARoutingDevID;
        public DataColumn qryGetTIARoutingDrivewayID;
        public DataColumn qryGetTIARoutingOriginID;
        public DataColumn qryGetTIARoutingPBNodeID;
        public DataColumn qryGetTIARoutingTIA_ID;
        public DataColumn qryGetTIARoutingVol;
        public DataColumn qryGetTIARoutingVolNodeID;

        public SqliteCommand qryGetTIATripAssn;
        public DataColumn qryGetTIATripAssnDevID;
        public DataColumn qryGetTIATripAssnDrivewayID;
        public DataColumn qryGetTIATripAssnOriginID;
        public DataColumn qryGetTIATripAssnRouteID;
        public DataColumn qryGetTIATripAssnTIA_ID;
        public DataColumn qryGetTIATripAssnVolume;

        public SqliteCommand qryGetTIATripDist;
        public DataColumn qryGetTIATripDistDevID;
        public DataColumn qryGetTIATripDistDrivewayID;
        public DataColumn qryGetTIATripDistOriginID;
        public DataColumn qryGetTIATripDistRouteID;
        public DataColumn qryGetTIATripDistTIA_ID;

        public SqliteCommand qryGetTIATripGen;
        public DataColumn qryGetTIATripGenDevID;
        public DataColumn qryGetTIATripGenInputEnterVol;
        public DataColumn qryGetTIATripGenInputExitVol;
        public DataColumn qryGetTIATripGenInputTotalVol;
        public DataColumn qryGetTIATripGenPassByEnter;
        public DataColumn qryGetTIATripGenPassByExit;
        public DataColumn qryGetTIATripGenPassByVol;
        public DataColumn qryGetTIATripGenTIA_ID;
        public DataColumn qryGetTIATripGenTotalEnterVol;
        public DataColumn qryGetTIATripGenTotalExitVol;
        public DataColumn qryGetTIATripGenTotalVol;

        public SqliteCommand qryGetTIAVols;
        public DataColumn qryGetTIAVolsApprID;
        public DataColumn qryGetTIAVolsDevID;
        public DataColumn qryGetTIAVolsL2TIA;
        public DataColumn qryGetTIAVolsLeftTIA;
        public DataColumn qryGetTIAVolsNodeID;
        public DataColumn qryGetTIAVolsR2TIA;
        public DataColumn qryGetTIAVolsRightTIA;
        public DataColumn qryGetTIAVolsThruTIA;
        public DataColumn qryGetTIAVolsTIA_ID;
        public DataColumn qryGetTIAVolsUTurnTIA;

        public SqliteCommand qryGetTIAVolume;
        public DataColumn qryGetTIAVolumeApprID;
        public DataColumn qryGetTIAVolumeDevID;
        public DataColumn qryGetTIAVolumeL2Initial;
        public DataColumn qryGetTIAVolumeLeftInitial;
        public DataColumn qryGetTIAVolumeNodeID;
        public DataColumn qryGetTIAVolumeR2Initial;
        public DataColumn qryGetTIAVolumeRightInitial;
        public DataColumn qryGetTIAVolumeRouteID;
        public DataColumn qryGetTIAVolumeThruInitial;
        public DataColumn qryGetTIAVolumeTIA_ID;
        public DataColumn qryGetTIAVolumeUTurnInitial;

        public SqliteCommand qryGetTotalEnterVolume;
        public DataColumn qryGetTotalEnterVolumeTotalEnterVol;

        public SqliteCommand qryGetTotalExitVolume;

        public SqliteCommand qryGetTotalPassByVolume;

        public SqliteCommand qryGetVolumeFromTIARouting;
        public DataColumn qryGetVolumeFromTIARoutingVol;

        public SqliteCommand qryInboundRouteCount;

        public SqliteCommand qryInboundRouteVolume;

        /// <summary>
        /// A command's Parameters collection persists between executions, so when this command is
        /// reused each parameter must be overwritten or the collection cleared, or values from the
        /// previous call are sent again.
        /// </summary>
        public SqliteCommand qryInsertDriveway;

        public SqliteCommand qryInsertIntoTIAPassByAssn;

        public SqliteCommand qryInsertIntoTIAPassByVolume;

        public SqliteCommand qryInsertIntoTIATripAssnInbound;
        public DataColumn qryInsertIntoTIATripAssnInboundROUTEID;

        public SqliteCommand qryInsertIntoTIATripAssnOutbound;

        public SqliteCommand qryInsertIntoTIAVolume;

        public SqliteCommand qryInsertOrigin;

        public SqliteCommand qryInsertPassByDist;

        /// <summary>
        /// SQLite runs each statement in its own implicit transaction unless one is open, so
        /// running an insert like this once per row without an explicit SqliteTransaction commits
        /// every row separately.
        /// </summary>
        public SqliteCommand qryInsertPossibleMovements;

        public SqliteCommand qryInsertTIAVols;

        public SqliteCommand qryInsertXMLRoutes;

        public SqliteCommand qryInsFutScen;

        public SqliteCommand qryInsManualTG;

        public SqliteCommand qryInsPBPct;

        public SqliteCommand qryInsRoutes;

        public SqliteCommand qryInsTIAInitialVolumes;

        public SqliteCommand qryInsTIAPBVolumesNoRoute;

        public SqliteCommand qryInsTIARoute;

        public SqliteCommand qryInsTripAssign;

        public SqliteCommand qryIsRouteManual;

        public SqliteCommand qryLinkOD;

        public SqliteCommand qryLoadTblDriveway;

        public SqliteCommand qryLoadTblOrigin;

        public SqliteCommand qryLoadTblPBAssn;

        public SqliteCommand qryLoadTblPBDist;

        public SqliteCommand qryLoadTblRouting;

        public SqliteCommand qryOriginList;
        public DataColumn qryOriginListDevID;
        public DataColumn qryOriginListNodeID;
        public DataColumn qryOriginListOriginID;
        public DataColumn qryOriginListOriginVol;
        public DataColumn qryOriginListTIA_ID;

        public SqliteCommand qryOutboundRouteCount;

        public SqliteCommand qryOutboundRouteVolume;

        public SqliteCommand qryPathList;
        public DataColumn qryPathListDevID;
        public DataColumn qryPathListNodeID;
        public DataColumn qryPathListRouteID;
        public DataColumn qryPathListRtOrder;
        public DataColumn qryPathListTIA_ID;

        public SqliteCommand qryPBTripAssnXML;

        public SqliteCommand qryPBTripDistXML;

        /// <summary>
        /// Schema-changing statements such as CREATE or DROP invalidate prepared statements on the
        /// same connection, and SQLite re-prepares them on the next run.
        /// </summary>
        public SqliteCommand qryRecreateDevTable;

        public SqliteCommand qrySetTIAVols;

        public SqliteCommand qrySetTIAVolumeL2;

        public SqliteCommand qrySetTIAVolumeLeft;

        public SqliteCommand qrySetTIAVolumeR2;

        public SqliteCommand qrySetTIAVolumeRight;

        public SqliteCommand qrySetTIAVolumeThru;

        public SqliteCommand qrySetTIAVolumeUTurn;

        public SqliteCommand qrySetVolumeTIARouting;

        public SqliteCommand qryTIAInsert;

        public SqliteCommand qryTripAssnInbound;

        public SqliteCommand qryTripAssnOutbound;

        public SqliteCommand qryTripAssnXML;

        public SqliteCommand qryTripDistInbound;
        public DataColumn qryTripDistInboundDevID;
        public DataColumn qryTripDistInboundDrivewayID;
        public DataColumn qryTripDistInboundOriginID;
        public DataColumn qryTripDistInboundRouteID;
        public DataColumn qryTripDistInboundTIA_ID;

        public SqliteCommand qryTripDistOutbound;
        public DataColumn qryTripDistOutboundDevID;
        public DataColumn qryTripDistOutboundDrivewayID;
        public DataColumn qryTripDistOutboundOriginID;
        public DataColumn qryTripDistOutboundRouteID;
        public DataColumn qryTripDistOutboundTIA_ID;

        public SqliteCommand qryTripDistXML;

        public SqliteCommand qryUpdateDefineTIARouting;

        public SqliteCommand qryUpdateDevRouteMethod;

        public SqliteCommand qryUpdateManualTG;

        public SqliteCommand qryUpdatePassByTIADev;

        public SqliteCommand qryUpdateRouteTime;

        public SqliteCommand qryUpdateTblDriveway;

        public SqliteCommand qryUpdateTblOrigin;

        public SqliteCommand qryUpdateTblPBAssn;

        public SqliteCommand qryUpdateTblPBDist;

        public SqliteCommand qryUpdateTblRouting;

        public SqliteCommand qryUpdateTIARoute;

        public SqliteCommand qryUpdateTripDistTripPerc;

        public SqliteCommand qryUpdRate;

        public SqliteCommand qryUpdSelection;

        public SqliteCommand qryUpdYear;

        public SqliteCommand qryVw_CheckVolume;

        /// <summary>
        /// The DataColumn fields on the next lines each need to be added to this table's Columns
        /// collection before rows can hold values for them; a column that has not been added cannot
        /// index a DataRow of this table.
        /// </summary>
        public DataTable tblDriveway;
        public DataColumn tblDrivewayApproach;
        public DataColumn tblDrivewayDevID;
        public DataColumn tblDrivewayDrivewayDesc;
        public DataColumn tblDrivewayDrivewayID;
        public DataColumn tblDrivewayNodeID;
        public DataColumn tblDrivewayRecID;
        public DataColumn tblDrivewayTIA_ID;

        /// <summary>
        /// Like tblDriveway, this table has a RecID column field alongside DevID, NodeID and
        /// TIA_ID; setting a PrimaryKey on RecID would make Rows.Find usable and reject duplicate
        /// values with ConstraintException.
        /// </summary>
        public DataTable tblOrigin;
        public DataColumn tblOriginDevID;
        public DataColumn tblOriginNodeID;
        public DataColumn tblOriginOriginDesc;
        public DataColumn tblOriginOriginID;
        public DataColumn tblOriginOriginVol;
        public DataColumn tblOriginRecID;
        public DataColumn tblOriginTIA_ID;

        /// <summary>
        /// Columns of this table can be reached through its Columns collection by name or index; an
        /// unknown name returns null from the indexer rather than throwing.
        /// </summary>
        public DataTable tblPBAssn;

        public DataTable tblPBDist;

        public DataTable tblRouting;

        /// <summary>
        /// This table and tblTripAssnOutbound are declared separately, so rows added to one never
        /// appear in the other.
        /// </summary>
        public DataTable tblTripAssnInbound;

        public DataTable tblTripAssnOutbound;

        /// <summary>
        /// DataTable is not thread-safe for writes, so concurrent changes to this or any other
        /// table field here need outside locking.
        /// </summary>
        public DataTable tblTripDistInbound;

        public DataTable tblTripDistOutbound;

        /// <summary>
        /// Defaults to false; nothing in these declarations changes it.
        /// </summary>
        private bool _disposedValue;
        /// <summary>
        /// The setter is private, so only code inside TdmTIA can assign this property; it starts as
        /// null and raises no PropertyChanged event when set unless the setting code raises one
        /// itself.
        /// </summary>
        public TdmTIADevelopment DatabaseTIADev { get; private set; }
        /// <summary>
        /// A field-like event that is null while no handler is attached, so raising it needs a null
        /// check or the ?. operator. Attached handlers run synchronously on the raising thread, in
        /// the order they were attached.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
