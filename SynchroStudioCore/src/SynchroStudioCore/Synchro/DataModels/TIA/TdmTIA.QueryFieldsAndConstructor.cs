/*
 * Sets up the TIA data module: it builds in-memory DataTables for origins, driveways, routing,
 * pass-by and trip distribution and assignment rows, and prepares SqliteCommand objects on the
 * project's main SQLite connection. The commands clear a whole TIA or one development, add and
 * remove origins, driveways and routes, derive trip percentages and assigned volumes, sum volumes
 * for each approach, and manage future scenarios. Several are multi-statement scripts that build
 * scratch tables, so they need a set call order: TempPossibleMovements must exist and hold data
 * before the initial-volume and pass-by scripts read it. No parameter is bound here, so each @name
 * must get a value before its command runs, or Microsoft.Data.Sqlite throws.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using Microsoft.Data.Sqlite;
using Synchro.TripGenerationData;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    public partial class TdmTIA : TDataModule, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Starts as an empty string rather than null, and the constructor does not set it.
        /// </summary>
        internal string FScenarioID = string.Empty;
        /// <summary>
        /// Each field is made by a parameterless DataColumn constructor, so it has no name or data
        /// type and belongs to no table; the constructor attaches none of them. Each name joins a
        /// query field prepared in the constructor to a column that query returns, for example
        /// qryDrivewayList with Approach or qryGetRouteByID with Define.
        /// </summary>
        public DataColumn
            qryDrivewayListApproach                              = new(),
            qryDrivewayListDrivewayDesc                          = new(),
            qryDrivewayListRecID                                 = new(),
            qryGetAllRoutesAndAssnRouteID                        = new(),
            qryGetCountDrivewaysApproach                         = new(),
            qryGetCountDrivewaysDrivewayDesc                     = new(),
            qryGetCountDrivewaysRecID                            = new(),
            qryGetDrivewayDescDrivewayDesc                       = new(),
            qryGetDrivewayInfoApproach                           = new(),
            qryGetDrivewayInfoDrivewayDesc                       = new(),
            qryGetFutureInfoSelected                             = new(),
            qryGetFutureScenarioRecID                            = new(),
            qryGetLastRecIDTIAFromPassByDistOmit                 = new(),
            qryGetLastRecIDTIAFromPassByDistRecID                = new(),
            qryGetOriginDescOriginDesc                           = new(),
            qryGetRouteByIDDefine                                = new(),
            qryGetRouteByIDHide                                  = new(),
            qryGetRouteByIDInbound                               = new(),
            qryGetRouteByIDRoute                                 = new(),
            qryGetRouteByIDRouteID                               = new(),
            qryGetRoutesByDevDefine                              = new(),
            qryGetRoutesByDevHide                                = new(),
            qryGetRoutesByDevInbound                             = new(),
            qryGetRoutesByDevRoute                               = new(),
            qryGetRoutesByDevRouteID                             = new(),
            qryGetTGFilenameTGFileName                           = new(),
            qryGetTIADevADate                                    = new(),
            qryGetTIADevAnalyst                                  = new(),
            qryGetTIADevBuilder                                  = new(),
            qryGetTIADevDesc                                     = new(),
            qryGetTIADevDesigner                                 = new(),
            qryGetTIADevDevID                                    = new(),
            qryGetTIADevEngineer                                 = new(),
            qryGetTIADevInclude                                  = new(),
            qryGetTIADevName                                     = new(),
            qryGetTIADevODate                                    = new(),
            qryGetTIADevOwner                                    = new(),
            qryGetTIADevRouteTime                                = new(),
            qryGetTIADevTGFileName                               = new(),
            qryGetTIADevTIAData_PassBy                           = new(),
            qryGetTIADrivewayApproach                            = new(),
            qryGetTIADrivewayDrivewayDesc                        = new(),
            qryGetTIADrivewayRecID                               = new(),
            qryGetTIAFutureScenarioRecID                         = new(),
            qryGetTIAFutureScenarioSelected                      = new(),
            qryGetTIAOriginOriginDesc                            = new(),
            qryGetTIAOriginRecID                                 = new(),
            qryGetTIAPassByAssnDirection                         = new(),
            qryGetTIAPassByAssnDrivewayDesc                      = new(),
            qryGetTIAPassByAssnRecID                             = new(),
            qryGetTIAPassByDistDirection                         = new(),
            qryGetTIAPassByDistDrivewayDesc                      = new(),
            qryGetTIAPassByDistOmit                              = new(),
            qryGetTIAPassByDistRecID                             = new(),
            qryGetTIAPassByVolumesRecID                          = new(),
            qryGetTIARoutePathsRecID                             = new(),
            qryGetTIARoutingDefine                               = new(),
            qryGetTIARoutingHide                                 = new(),
            qryGetTIARoutingInbound                              = new(),
            qryGetTIARoutingRoute                                = new(),
            qryGetTIARoutingRouteID                              = new(),
            qryGetTIATripAssnRecID                               = new(),
            qryGetTIATripAssnRoute                               = new(),
            qryGetTIATripDistRecID                               = new(),
            qryGetTIATripDistRoute                               = new(),
            qryGetTIATripGenRecID                                = new(),
            qryGetTIAVolsRecID                                   = new(),
            qryGetTIAVolumeRecID                                 = new(),
            qryIsRouteManualDefine                               = new(),
            qryOriginListOriginDesc                              = new(),
            qryOriginListRecID                                   = new(),
            qryPathListRecID                                     = new(),
            qryTripDistInboundRecID                              = new(),
            qryTripDistInboundRoute                              = new(),
            qryTripDistOutboundRecID                             = new(),
            qryTripDistOutboundRoute                             = new()
        ;
        /// <summary>
        /// All start at zero. They follow the same query-plus-column naming as the DataColumn
        /// fields but are decimal, while the matching in-memory columns declared below (PercInOut,
        /// TripPerc) are float, so copying between them needs an explicit cast in C#.
        /// </summary>
        public decimal
            qryGetFutScenRt = 0.0M,
            qryGetFutureInfoGrowthRate = 0.0M,
            qryGetLastRecIDTIAFromPassByDistPercInOut = 0.0M,
            qryGetSumOfPercInOutPercTotal = 0.0M,
            qryGetTIAFutureScenarioGrowthRate = 0.0M,
            qryGetTIAPassByDistPercInOut = 0.0M,
            qryGetTIATripDistTripPerc = 0.0M,
            qryTripDistInboundTripPerc = 0.0M,
            qryTripDistOutboundTripPerc = 0.0M
        ;
        /// <summary>
        /// Builds everything in a fixed order: store the model, set up the base module, create the
        /// development module, build the DataTables, then prepare the commands. Every command is
        /// bound to synchroProjectModel.DatabaseMain.conSqlite, so DatabaseMain must be non-null
        /// here or a NullReferenceException is thrown. No command is executed, so the connection
        /// does not have to be open yet.
        /// </summary>
        public TdmTIA(SynchroProjectModel synchroProjectModel)
        {
            _synchroProjectModel = synchroProjectModel;

            DataModuleCreate(null);
            // The development module receives the same project model instance that this module
            // keeps in _synchroProjectModel.
            DatabaseTIADev = new TdmTIADevelopment(synchroProjectModel);

            // Unlike the routing and distribution tables further down, the origin table keeps a
            // field for each column, so code can reach a column through its field instead of by
            // name lookup.
            tblOrigin = new DataTable();
            // Subscribed before any row exists, so the handler runs for every row deleted from
            // this table, and it runs before the deletion is applied.
            tblOrigin.RowDeleting += TblOrigin_RowDeleting;
            tblOriginRecID = new DataColumn("RecID", typeof(int));
            tblOrigin.Columns.Add(tblOriginRecID);
            tblOriginTIA_ID = new DataColumn("TIA_ID", typeof(int));
            tblOrigin.Columns.Add(tblOriginTIA_ID);
            tblOriginOriginID = new DataColumn("OriginID", typeof(int));
            tblOrigin.Columns.Add(tblOriginOriginID);
            tblOriginDevID = new DataColumn("DevID", typeof(int));
            tblOrigin.Columns.Add(tblOriginDevID);
            tblOriginNodeID = new DataColumn("NodeID", typeof(int));
            tblOrigin.Columns.Add(tblOriginNodeID);
            tblOriginOriginDesc = new DataColumn("OriginDesc", typeof(string));
            tblOrigin.Columns.Add(tblOriginOriginDesc);
            tblOriginOriginVol = new DataColumn("OriginVol", typeof(int));
            tblOrigin.Columns.Add(tblOriginOriginVol);
            // A primary key makes RecID unique and non-null, so adding a second row with the same
            // RecID throws ConstraintException, and Rows.Find(recId) can locate a row. Columns[0]
            // is RecID only because it was added first, so changing the order of the Add calls
            // would change the key.
            tblOrigin.PrimaryKey = new DataColumn[] { tblOrigin.Columns[0] };

            tblDriveway = new DataTable();
            // Same delete hook as the origin table; the driveway table then gets the same
            // RecID-first layout, with Approach text in place of OriginVol.
            tblDriveway.RowDeleting += TblDriveway_RowDeleting;
            tblDrivewayRecID = new DataColumn("RecID", typeof(int));
            tblDriveway.Columns.Add(tblDrivewayRecID);
            tblDrivewayTIA_ID = new DataColumn("TIA_ID", typeof(int));
            tblDriveway.Columns.Add(tblDrivewayTIA_ID);
            tblDrivewayDrivewayID = new DataColumn("DrivewayID", typeof(int));
            tblDriveway.Columns.Add(tblDrivewayDrivewayID);
            tblDrivewayDevID = new DataColumn("DevID", typeof(int));
            tblDriveway.Columns.Add(tblDrivewayDevID);
            tblDrivewayNodeID = new DataColumn("NodeID", typeof(int));
            tblDriveway.Columns.Add(tblDrivewayNodeID);
            tblDrivewayDrivewayDesc = new DataColumn("DrivewayDesc", typeof(string));
            tblDriveway.Columns.Add(tblDrivewayDrivewayDesc);
            tblDrivewayApproach = new DataColumn("Approach", typeof(string));
            tblDriveway.Columns.Add(tblDrivewayApproach);
            // RecID again comes first and becomes the key. That is the value
            // qryDeleteRowTblDriveway and qryUpdateTblDriveway use to find the stored row.
            tblDriveway.PrimaryKey = new DataColumn[] { tblDriveway.Columns[0] };

            // Keyed on RouteID instead of a RecID, and added first so Columns[0] picks it. Hide,
            // Define and Inbound are bool columns, matching the 0/1 flags that the commands below
            // filter on (Hide = 0, Inbound = 1 or 0, Define = 1).
            tblRouting = new DataTable();
            tblRouting.Columns.Add("RouteID", typeof(int));
            tblRouting.Columns.Add("OriginID", typeof(int));
            tblRouting.Columns.Add("DrivewayID", typeof(int));
            tblRouting.Columns.Add("DevID", typeof(int));
            tblRouting.Columns.Add("TIA_ID", typeof(int));
            tblRouting.Columns.Add("Route", typeof(string));
            tblRouting.Columns.Add("Hide", typeof(bool));
            tblRouting.Columns.Add("Define", typeof(bool));
            tblRouting.Columns.Add("Inbound", typeof(bool));
            tblRouting.Columns.Add("VolNodeID", typeof(int));
            tblRouting.Columns.Add("Vol", typeof(int));
            tblRouting.Columns.Add("PBNodeID", typeof(int));
            tblRouting.PrimaryKey = new DataColumn[] { tblRouting.Columns[0] };

            // PercInOut is System.Single. Omit marks rows that qryGetSumOfPercInOut leaves out,
            // because it adds PercInOut only where Omit = 0.
            tblPBDist = new DataTable();
            tblPBDist.Columns.Add("RecID", typeof(int));
            tblPBDist.Columns.Add("TIA_ID", typeof(int));
            tblPBDist.Columns.Add("DrivewayID", typeof(int));
            tblPBDist.Columns.Add("DevID", typeof(int));
            tblPBDist.Columns.Add("NodeID", typeof(int));
            tblPBDist.Columns.Add("ApprID", typeof(int));
            tblPBDist.Columns.Add("DrivewayDesc", typeof(string));
            tblPBDist.Columns.Add("Direction", typeof(string));
            tblPBDist.Columns.Add("PercInOut", typeof(float));
            tblPBDist.Columns.Add("Omit", typeof(bool));
            tblPBDist.PrimaryKey = new DataColumn[] { tblPBDist.Columns[0] };

            // The inbound and outbound tables share one layout. Their column order matches the
            // SELECT list of qryTripDistInbound and qryTripDistOutbound (RecID, TIA_ID, DevID,
            // RouteID, OriginID, DrivewayID, Route, TripPerc), so rows read from those queries
            // line up by position as well as by name.
            tblTripDistInbound = new DataTable();
            tblTripDistInbound.Columns.Add("RecID", typeof(int));
            tblTripDistInbound.Columns.Add("TIA_ID", typeof(int));
            tblTripDistInbound.Columns.Add("DevID", typeof(int));
            tblTripDistInbound.Columns.Add("RouteID", typeof(int));
            tblTripDistInbound.Columns.Add("OriginID", typeof(int));
            tblTripDistInbound.Columns.Add("DrivewayID", typeof(int));
            tblTripDistInbound.Columns.Add("Route", typeof(string));
            tblTripDistInbound.Columns.Add("TripPerc", typeof(float));
            tblTripDistInbound.PrimaryKey = new DataColumn[] { tblTripDistInbound.Columns[0] };

            // Identical to the inbound table, so a row from either can be handled by the same code
            // that reads columns by name.
            tblTripDistOutbound = new DataTable();
            tblTripDistOutbound.Columns.Add("RecID", typeof(int));
            tblTripDistOutbound.Columns.Add("TIA_ID", typeof(int));
            tblTripDistOutbound.Columns.Add("DevID", typeof(int));
            tblTripDistOutbound.Columns.Add("RouteID", typeof(int));
            tblTripDistOutbound.Columns.Add("OriginID", typeof(int));
            tblTripDistOutbound.Columns.Add("DrivewayID", typeof(int));
            tblTripDistOutbound.Columns.Add("Route", typeof(string));
            tblTripDistOutbound.Columns.Add("TripPerc", typeof(float));
            tblTripDistOutbound.PrimaryKey = new DataColumn[] { tblTripDistOutbound.Columns[0] };

            // Same layout as tblPBDist, except that an integer Volume replaces PercInOut and Omit,
            // matching the TIAPassByAssn columns written by qryInsertIntoTIAPassByAssn and
            // qryUpdateTblPBAssn.
            tblPBAssn = new DataTable();
            tblPBAssn.Columns.Add("RecID", typeof(int));
            tblPBAssn.Columns.Add("TIA_ID", typeof(int));
            tblPBAssn.Columns.Add("DrivewayID", typeof(int));
            tblPBAssn.Columns.Add("DevID", typeof(int));
            tblPBAssn.Columns.Add("NodeID", typeof(int));
            tblPBAssn.Columns.Add("ApprID", typeof(int));
            tblPBAssn.Columns.Add("DrivewayDesc", typeof(string));
            tblPBAssn.Columns.Add("Direction", typeof(string));
            tblPBAssn.Columns.Add("Volume", typeof(int));
            tblPBAssn.PrimaryKey = new DataColumn[] { tblPBAssn.Columns[0] };

            // Column order matches the SELECT list of qryTripAssnInbound and qryTripAssnOutbound,
            // with an integer Volume in place of TripPerc.
            tblTripAssnInbound = new DataTable();
            tblTripAssnInbound.Columns.Add("RecID", typeof(int));
            tblTripAssnInbound.Columns.Add("TIA_ID", typeof(int));
            tblTripAssnInbound.Columns.Add("DevID", typeof(int));
            tblTripAssnInbound.Columns.Add("RouteID", typeof(int));
            tblTripAssnInbound.Columns.Add("OriginID", typeof(int));
            tblTripAssnInbound.Columns.Add("DrivewayID", typeof(int));
            tblTripAssnInbound.Columns.Add("Route", typeof(string));
            tblTripAssnInbound.Columns.Add("Volume", typeof(int));
            tblTripAssnInbound.PrimaryKey = new DataColumn[] { tblTripAssnInbound.Columns[0] };

            tblTripAssnOutbound = new DataTable();
            tblTripAssnOutbound.Columns.Add("RecID", typeof(int));
            tblTripAssnOutbound.Columns.Add("TIA_ID", typeof(int));
            tblTripAssnOutbound.Columns.Add("DevID", typeof(int));
            tblTripAssnOutbound.Columns.Add("RouteID", typeof(int));
            tblTripAssnOutbound.Columns.Add("OriginID", typeof(int));
            tblTripAssnOutbound.Columns.Add("DrivewayID", typeof(int));
            tblTripAssnOutbound.Columns.Add("Route", typeof(string));
            tblTripAssnOutbound.Columns.Add("Volume", typeof(int));
            tblTripAssnOutbound.PrimaryKey = new DataColumn[] { tblTripAssnOutbound.Columns[0] };

            // Derives trip percentages from TIARouting: one INSERT for visible inbound routes and
            // one for visible outbound routes. Each row gets 100*(1-flag) +
            // Vol*100*flag/denominator. With @IncludeVolumeInbound = 1, Vol 30 and
            // @denominatorInbound 120, that is 0 + 3000/120 = 25.0. With the flag at 0, every row
            // gets 100. SQLite returns NULL for division by zero, so a zero denominator stores
            // NULL even when the flag is 0. Rows are appended, not replaced; qryDeleteTripDist
            // clears the same TIA and development first when a rerun must not duplicate them.
            qryCalcDist = new SqliteCommand("INSERT INTO TIATripDist(   TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route, TripPerc )          SELECT    TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route,   (CAST(100 * ((-1*@IncludeVolumeInbound )+1) AS FLOAT) + (CAST(vol*100*@IncludeVolumeInbound AS FLOAT) / CAST(@denominatorInbound AS FLOAT)))    FROM    TIARouting    WHERE   TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 1 AND Hide = 0;" +
                "INSERT INTO TIATripDist(   TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route, TripPerc)SELECT  TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route,   (CAST(100 * ((-1*@IncludeVolumeOutbound)+1) AS FLOAT) + (CAST(vol*100*@IncludeVolumeOutbound AS FLOAT) / CAST(@denominatorOutbound AS FLOAT)))    FROM    TIARouting    WHERE   TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 0 AND Hide = 0;"
                , synchroProjectModel.DatabaseMain.conSqlite);

            // Recomputes TIATotalVolume for one TIA. Pass-by volumes of developments with Include
            // = 1 and TIAData_PassBy = 1 are gathered, together with TIAVols of every included
            // development, into a scratch table. The TIA's old totals are deleted, and each
            // movement column is summed by NodeID and ApprID. For example, a pass-by ThruTIA of
            // -10 and a TIAVols ThruTIA of 40 at the same node and approach total 30.
            // combinedVolumes is TEMPORARY and has no IF NOT EXISTS, so it must not remain from an
            // earlier failed run on this connection; the closing DROP removes it.
            qryCalcSumVolume = new SqliteCommand("CREATE TEMPORARY TABLE combinedVolumes AS SELECT  P.TIA_ID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA FROM    TIAPassByVolumes P INNER JOIN TIADev D ON      p.DevID = D.DevID WHERE   D.Include = 1 AND D.TIAData_PassBy = 1 AND d.TIA_ID = @TIA_ID; INSERT  INTO combinedVolumes SELECT  V.TIA_ID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA FROM    TIAVols V INNER JOIN TIADev D ON      V.DevID = D.DevID WHERE   D.Include = 1 AND d.TIA_ID = @TIA_ID; /* 3. Delete any volumes for current TIA ID, */ DELETE  FROM TIATotalVolume WHERE   TIA_ID = @TIA_ID; /* 4. Sum the above results into the TIA */ INSERT  INTO TIATotalVolume (TIA_ID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA) SELECT  TIA_ID, NodeID, ApprID, SUM(UTurnTIA), SUM(L2TIA), SUM(LeftTIA), SUM(ThruTIA), SUM(RightTIA), SUM(R2TIA) FROM    combinedVolumes GROUP BY TIA_ID, NodeID, ApprID; DROP TABLE combinedVolumes;", synchroProjectModel.DatabaseMain.conSqlite);

            // Empties every TIA table without any filter, whatever the TIA or scenario. Child
            // tables go first and TIADev comes just before TIA, because TIADev declares a foreign
            // key to TIA.RecID in qryRecreateDevTable below.
            qryClearAllTIA = new SqliteCommand("      DELETE    FROM TIATotalVolume;      DELETE    FROM TIAVols;      DELETE    FROM TIAVolume;      DELETE    FROM UpToLU;      DELETE    FROM Unadjusted;      DELETE    FROM TotalVolume;      DELETE    FROM TotalGrid;      DELETE    FROM TimeFrame;      DELETE    FROM TIATripDist;      DELETE    FROM TIATripAssn;      DELETE    FROM TIARoutePaths;      DELETE    FROM TIARouting;      DELETE    FROM TIAPassByDist;      DELETE    FROM TIAPassByAssn;      DELETE    FROM TIADriveway;      DELETE    FROM TIAOrigin;      DELETE    FROM TFUp;      DELETE    FROM TFPhs;      DELETE    FROM TFAlt;      DELETE    FROM TIAData_PassBy;      DELETE    FROM LUGrid;      DELETE    FROM TIAData_InternalCapture;      DELETE    FROM TIAData_LandUse;      DELETE    FROM LUVolume;      DELETE    FROM TIAFutureScenario;      DELETE    FROM TIATripGen;      DELETE    FROM TIAData_Phase;      DELETE    FROM TIAData_Alternative;      DELETE    FROM TIAPassByVolumes;      DELETE    FROM TIADev;      DELETE    FROM TIA;"
                , synchroProjectModel.DatabaseMain.conSqlite);

            // Removes every path node of one route, scoped by development and TIA as well as
            // RouteID. qryInsRoutes writes path nodes back one row at a time with their RtOrder.
            qryClearRoute = new SqliteCommand("DELETE FROM TIARoutePaths WHERE RouteID = @RID AND DevID = @pDevID AND TIA_ID = @pTIAID", synchroProjectModel.DatabaseMain.conSqlite);

            // Clears Selected on every future scenario of a TIA. qryUpdSelection sets the flag on
            // one scenario by year and rate, and qryGetFutScen returns the rows still marked.
            qryClearSelectionTIAFutureScenario = new SqliteCommand("UPDATE TIAFutureScenario SET Selected = 0 WHERE TIA_ID = @TIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // Same tables and order as qryClearAllTIA, but each DELETE has a CASE filter. @TIA_ID
            // = -1 deletes all rows. Any value above -1 deletes only rows with that TIA_ID, or
            // RecID in the TIA table itself. Any value below -1 reaches ELSE 0 and deletes
            // nothing. For example, 4 removes only TIA 4's data, while -1 acts like
            // qryClearAllTIA.
            qryClearTIAByID = new SqliteCommand("      DELETE    FROM TIATotalVolume       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAVols       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAVolume       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM UpToLU       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM Unadjusted       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TotalVolume       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TotalGrid       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TimeFrame       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIATripDist       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIATripAssn       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIARoutePaths       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIARouting       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAPassByDist       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAPassByAssn       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIADriveway       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAOrigin       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TFUp       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TFPhs       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TFAlt       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAData_PassBy       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM LUGrid       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAData_InternalCapture       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAData_LandUse       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM LUVolume       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAFutureScenario       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIATripGen       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAData_Phase       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAData_Alternative       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIAPassByVolumes       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIADev       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;       DELETE    FROM TIA       WHERE     1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )                               AND ( RecID = @TIA_ID ) THEN 1                          ELSE 0                     END;"
                , synchroProjectModel.DatabaseMain.conSqlite);

            // Removes the turning volumes of every development in one TIA. Rows go back one at a
            // time through qryInsertTIAVols or qrySetTIAVols, which write the same columns.
            qryClearTIAVols = new SqliteCommand("DELETE FROM TIAVols WHERE TIA_ID = @pTID", synchroProjectModel.DatabaseMain.conSqlite);

            // TempPossibleMovements is an ordinary table, not TEMPORARY, and IF NOT EXISTS means a
            // repeat call leaves an existing table and its rows in place.
            // qryInsertPossibleMovements fills it. qryInsTIAInitialVolumes and
            // qryInsTIAPBVolumesNoRoute read it. qryInsTIAPBVolumesNoRoute and qryDropTemps drop
            // it, so after either of those it has to be created and filled again.
            qryCreatePossibleMovementsTable = new SqliteCommand("CREATE TABLE IF NOT EXISTS TempPossibleMovements (FromNode INTEGER, NodeID INTEGER, ToNode INTEGER, Appr INTEGER, Move VarChar(20), DELAY REAl, PHFVol INTEGER);", synchroProjectModel.DatabaseMain.conSqlite);

            // Deletes by node, not by DrivewayID, and has no DevID filter, so every driveway of
            // the TIA at that node goes, whatever its development. Routing, distribution and
            // assignment rows stay; qryDeleteDrivewayTIAInfo removes those as well.
            qryDeleteDriveway = new SqliteCommand("DELETE FROM [TIADriveway] WHERE [NodeID] = @pID AND [TIA_ID] = @pPID", synchroProjectModel.DatabaseMain.conSqlite);

            // Removes one driveway and everything attached to its routes. The route IDs are copied
            // into tempRoute first because the TIARouting rows are deleted later in the script,
            // and the DELETEs on TIAVolume, TIATripAssn, TIATripDist and TIARoutePaths still need
            // those IDs. tempRoute is an ordinary table with no IF NOT EXISTS, so if a run stops
            // before the final DROP, the next CREATE fails until the table is dropped.
            qryDeleteDrivewayTIAInfo = new SqliteCommand("CREATE TABLE tempRoute AS SELECT [RouteID] FROM [TIARouting] WHERE [DrivewayID] = @DrivewayID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIAVolume]     WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripAssn]   WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripDist]   WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARoutePaths] WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARouting]    WHERE  [DrivewayID] = @DrivewayID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIADriveway]   WHERE  [DrivewayID] = @DrivewayID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DROP TABLE tempRoute;", synchroProjectModel.DatabaseMain.conSqlite);

            // qryInsTIAPBVolumesNoRoute only appends to TIAPassByVolumes, so without this DELETE a
            // rerun for the same TIA adds a second set of rows.
            qryDeleteFromTIAPassByVolumes = new SqliteCommand("DELETE FROM TIAPassByVolumes WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Deletes by node like qryDeleteDriveway: every origin of the TIA at that node is
            // removed whatever its development, and dependent routing rows stay;
            // qryDeleteOriginTIAInfo removes those too.
            qryDeleteOrigin = new SqliteCommand("DELETE FROM [TIAOrigin] WHERE [NodeID] = @pID AND [TIA_ID] = @pPID", synchroProjectModel.DatabaseMain.conSqlite);

            // Mirrors qryDeleteDrivewayTIAInfo for one origin. Route IDs with that OriginID are
            // captured in tempRoute before TIARouting is cleared, then volumes, assignments,
            // distributions and paths for those routes are deleted, followed by the routing and
            // origin rows. Both scripts use the table name tempRoute, so neither can run while a
            // tempRoute left by the other still exists.
            qryDeleteOriginTIAInfo = new SqliteCommand("CREATE TABLE tempRoute AS SELECT [RouteID] FROM [TIARouting] WHERE [OriginID] = @OriginID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIAVolume]     WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripAssn]   WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripDist]   WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARoutePaths] WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARouting]    WHERE  [OriginID] = @OriginID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIAOrigin]     WHERE  [OriginID] = @OriginID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DROP TABLE tempRoute;", synchroProjectModel.DatabaseMain.conSqlite);

            // Deletes the routes joining one origin to one driveway in one direction (@lnInbound 1
            // or 0), together with their volumes, assignments, distributions and paths. Every
            // DELETE repeats the TIARouting subquery, and TIARouting is deleted last, because once
            // those rows are gone the subquery matches nothing and the dependent rows could no
            // longer be found.
            qryDeleteRoute = new SqliteCommand("DELETE FROM [TIAVolume] WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID AND       [RouteID] IN (    SELECT [RouteID] FROM [TIARouting] WHERE [OriginID] = @OriginID AND [DrivewayID] = @DrivewayID AND [Inbound] = @lnInbound AND [TIA_ID] = @TIA_ID AND [DevID] = @DevID     ); DELETE  FROM TIATripAssn WHERE DevID = @DevID AND TIA_ID = @TIA_ID AND       RouteID IN (    SELECT RouteID FROM [TIARouting] WHERE OriginID = @OriginID AND DrivewayID = @DrivewayID AND Inbound = @lnInbound AND TIA_ID = @TIA_ID AND DevID = @DevID     ); DELETE  FROM TIATripDist WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID AND       [RouteID] IN (    SELECT [RouteID] FROM [TIARouting] WHERE [OriginID] = @OriginID AND [DrivewayID] = @DrivewayID AND [Inbound] = @lnInbound AND [TIA_ID] = @TIA_ID AND [DevID] = @DevID     ); DELETE  FROM TIARoutePaths WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID AND       [RouteID] IN (    SELECT [RouteID] FROM [TIARouting] WHERE [OriginID] = @OriginID AND [DrivewayID] = @DrivewayID AND [Inbound] = @lnInbound AND [TIA_ID] = @TIA_ID AND [DevID] = @DevID     ); DELETE  FROM TIARouting WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID AND       [RouteID] IN (    SELECT [RouteID] FROM [TIARouting] WHERE [OriginID] = @OriginID AND [DrivewayID] = @DrivewayID AND [Inbound] = @lnInbound AND [TIA_ID] = @TIA_ID AND [DevID] = @DevID     );"
                , synchroProjectModel.DatabaseMain.conSqlite);

            // Deletes a single driveway by RecID, the same column that serves as tblDriveway's
            // primary key.
            qryDeleteRowTblDriveway = new SqliteCommand("DELETE FROM TIADriveway WHERE RecID = @RecID", synchroProjectModel.DatabaseMain.conSqlite);

            // The origin counterpart of qryDeleteRowTblDriveway, keyed on the RecID that is
            // tblOrigin's primary key.
            qryDeleteRowTblOrigin = new SqliteCommand("DELETE FROM TIAOrigin WHERE RecID = @RecID", synchroProjectModel.DatabaseMain.conSqlite);

            // Removes pass-by assignments of one development in one TIA; qryInsTripAssign deletes
            // the same rows before it rebuilds trip assignments.
            qryDeleteTIAPassByAssn = new SqliteCommand("DELETE FROM TIAPassByAssn WHERE TIA_ID = @TIA_ID AND DevID = @DevID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Removes every pass-by percentage of one development. Rows go back either with zero
            // percentages through qryInsertPassByDist or with a given percentage through
            // qryInsPBPct.
            qryDeleteTIAPassByDist = new SqliteCommand("DELETE FROM TIAPassByDist WHERE TIA_ID = @TIA_ID AND DevID = @DevID", synchroProjectModel.DatabaseMain.conSqlite);

            // Same scope as the first DELETE in qryInsTripAssign, without the re-insert that
            // follows it there.
            qryDeleteTIATripAssn = new SqliteCommand("DELETE FROM TIATripAssn WHERE TIA_ID = @TIA_ID AND DevID = @DevID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Clears exactly the rows qryCalcDist appends, with the same @TIA_Id and @DevID
            // parameter names, so one pair of values fits both commands.
            qryDeleteTripDist = new SqliteCommand("DELETE FROM TIATripDist WHERE TIA_ID = @TIA_Id AND DevID = @DevID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Finds the scenario by TIA, year and growth rate rather than by RecID, so a stored
            // rate that is not exactly equal to @pRate matches nothing;
            // qryDelFutureScenarioByRecID deletes by key instead.
            qryDelFutScen = new SqliteCommand("DELETE FROM TIAFutureScenario WHERE TIA_ID = @pTIA_ID AND Year = @pYear AND GrowthRate = @pRate", synchroProjectModel.DatabaseMain.conSqlite);

            qryDelFutureScenarioByRecID = new SqliteCommand("DELETE FROM TIAFutureScenario WHERE RecID = @RecID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Clears all routing for one development in one TIA. Dependent volumes, assignments,
            // distributions and paths are deleted before TIARouting itself, the same child-first
            // order as the other route deletes. Origins and driveways are kept.
            qryDelRouting = new SqliteCommand("DELETE FROM [TIAVolume]     WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripAssn]   WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripDist]   WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARoutePaths] WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARouting]    WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID;"
                , synchroProjectModel.DatabaseMain.conSqlite);

            // Here @pID is the TIA and @pDID the development, while in qryGetCurDriveways @pID is
            // the development, so the same name takes different values in the two commands.
            qryDrivewayList = new SqliteCommand("SELECT * FROM [TIADriveway] WHERE [TIA_ID] = @pID AND [DEVID] = @pDID ", synchroProjectModel.DatabaseMain.conSqlite);

            // Drops the two temporary tables left by qryInsTIAInitialVolumes and the movement
            // table from qryCreatePossibleMovementsTable. There is no IF EXISTS, so each of the
            // three must exist when this runs, or the command throws at the first one missing.
            qryDropTemps = new SqliteCommand("DROP TABLE TempTIARouting;DROP TABLE TempTIAVolume;DROP TABLE TempPossibleMovements;", synchroProjectModel.DatabaseMain.conSqlite);

            // Returns the RouteID itself: one row means the route exists for that development and
            // TIA, and no row means it does not.
            qryFindRoute = new SqliteCommand("SELECT RouteID FROM TIARouting WHERE RouteID = @pID AND DevID = @pDevID AND TIA_ID = @pTIA_ID ", synchroProjectModel.DatabaseMain.conSqlite);

            // Filters on TIA through the routing side and joins on RouteID alone. It returns each
            // route of the TIA with its assigned volume, and the inner join leaves out routes that
            // have no TIATripAssn row.
            qryGetAllRoutesAndAssn = new SqliteCommand("SELECT r.[DevID], r.[RouteID], a.[Volume] FROM [TIARouting] r INNER JOIN [TIATripAssn] a ON a.[RouteID] = r.[RouteID] WHERE  r.[TIA_ID] = @pTID", synchroProjectModel.DatabaseMain.conSqlite);

            // Selects whole rows rather than COUNT(*), so the number of driveways is the number of
            // rows the reader returns.
            qryGetCountDriveways = new SqliteCommand("SELECT * FROM TIADriveway WHERE DevID = @DevId AND TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Returns pass-by rows without RecID, so the rows it yields cannot be written back
            // through qryUpdateTblPBDist, which is keyed on RecID.
            qryGetCountFromPassByDistPerDev = new SqliteCommand("SELECT DrivewayID, NodeID, ApprID, DrivewayDesc, Direction, PercInOut, Omit FROM TIAPassByDist WHERE DevID = @DevID AND TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Gives NodeID and DrivewayID pairs for one development; @pID is the development here.
            qryGetCurDriveways = new SqliteCommand("SELECT NodeID, DrivewayID FROM [TIADriveway] WHERE DevID = @pID AND TIA_ID = @pTIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // Origin counterpart of qryGetCurDriveways, with the same parameter meaning.
            qryGetCurOrigins = new SqliteCommand("SELECT NodeID, OriginID FROM [TIAOrigin] WHERE DevID = @pID AND TIA_ID = @pTIA_ID ", synchroProjectModel.DatabaseMain.conSqlite);

            // Returns only driveways of developments with both Include = 1 and TIAData_PassBy = 1,
            // the same filter qryCalcSumVolume uses for pass-by volumes. SELECT * over the join
            // returns TIADriveway's columns followed by all of TIADev's, so TIA_ID and DevID each
            // appear twice.
            qryGetDrivewayData = new SqliteCommand("SELECT * FROM TIADriveway dw INNER JOIN TIADev dv ON dw.TIA_ID = dv.TIA_ID AND dw.DevID = dv.DevID WHERE dw.TIA_ID = @TIA_ID AND dv.Include = 1 AND dv.TIAData_PassBy = 1", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetDrivewayDesc = new SqliteCommand("SELECT DrivewayDesc FROM TIADriveway WHERE TIA_ID = @TIA_ID AND DevID = @DevId AND DrivewayID = @DrivewayID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Maps a node to its DrivewayID within one development and TIA; qryGetDrivewayNodeID
            // maps the other way.
            qryGetDrivewayID = new SqliteCommand("SELECT [DrivewayID] FROM [TIADriveway] WHERE [NodeID] = @pID AND [DevID] = @pDevID AND [TIA_ID] = @pTIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // Works as a cursor: it returns the driveway with the smallest DrivewayID above
            // @InputDrivewayID. With IDs 1, 2 and 5, an input of 2 returns driveway 5 and an input
            // of 5 returns no row.
            qryGetDrivewayInfo = new SqliteCommand("SELECT DrivewayID, NodeID, DrivewayDesc, Approach FROM TIADriveway WHERE DrivewayID > @InputDrivewayID AND DevID = @DevID AND TIA_ID = @TIA_ID ORDER BY DrivewayID LIMIT 1;", synchroProjectModel.DatabaseMain.conSqlite);

            // DISTINCT turns repeated matches at one node into a single row; a driveway ID that
            // appears at two nodes gives two rows.
            qryGetDrivewayNodeID = new SqliteCommand("SELECT DISTINCT NodeID FROM TIADriveway WHERE DrivewayID = @ID AND DevID = @pDevID AND TIA_ID = @pTIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetDrivewaysCount = new SqliteCommand("SELECT * FROM TIADriveway WHERE TIA_ID = @TIA_Id AND DevId = @DevId", synchroProjectModel.DatabaseMain.conSqlite);

            // Pairs a driveway with the pass-by node stored on its routes. DISTINCT leaves one row
            // per PBNodeID, so routes with two different PBNodeID values give two rows. Only DevID
            // and DrivewayID are filtered.
            qryGetDrivewayTIADrivewayInfo = new SqliteCommand("SELECT DISTINCT D.DrivewayID, R.PBNodeID FROM TIADriveway D INNER JOIN TIARouting R ON D.TIA_ID = R.TIA_ID AND D.DevID = R.DevID AND D.DrivewayID = R.DrivewayID WHERE D.DevID = @DevID AND D.DrivewayID = @DrivewayID;", synchroProjectModel.DatabaseMain.conSqlite);

            // GrowthRate and Year come back as Rt and Yr, so readers must use those names. Every
            // scenario marked Selected is returned, so more than one row appears if more than one
            // is marked.
            qryGetFutScen = new SqliteCommand("SELECT GrowthRate AS Rt, Year AS Yr FROM TIAFutureScenario WHERE Selected = 1 AND TIA_ID = @pTIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Sorted by year and then by rate, so scenarios with the same year are listed in order
            // of rising growth rate.
            qryGetFutureInfo = new SqliteCommand("SELECT Selected, GrowthRate, Year FROM TIAFutureScenario WHERE TIA_ID = @TIA_ID ORDER BY Year, GrowthRate", synchroProjectModel.DatabaseMain.conSqlite);

            // Looks a scenario up by exact year and rate; no row means that pair does not exist
            // for the TIA.
            qryGetFutureScenario = new SqliteCommand("SELECT RecID FROM TIAFutureScenario WHERE Year = @Year AND GrowthRate = @Rate AND TIA_ID = @TIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // Keeps distribution rows on visible inbound routes, the same Inbound and Hide filter
            // qryCalcDist uses, so it returns the rows qryCalcDist wrote for inbound routes.
            qryGetInboundCounter = new SqliteCommand("SELECT  * FROM TIATripDist d INNER JOIN TIARouting r ON      d.RouteID = r.RouteID WHERE   d.DevID = @DevID         AND d.TIA_ID = @TIA_ID        AND r.Inbound = 1        AND r.Hide = 0;", synchroProjectModel.DatabaseMain.conSqlite);

            // Cursor over pass-by rows in RecID order, returning RecID, Omit and PercInOut. With
            // RecIDs 3, 7 and 9, an input of 3 returns row 7 and an input of 9 returns nothing.
            qryGetLastRecIDTIAFromPassByDist = new SqliteCommand("SELECT RecID, Omit, PercInOut FROM TIAPassByDist WHERE DevID = @DevID AND [TIA_ID] = @TIA_ID AND RecID > @InputRecID ORDER BY [RecID] LIMIT 1;", synchroProjectModel.DatabaseMain.conSqlite);

            // Has no filter and sorts newest RecID first, so the first row read holds the RouteID
            // of the most recently inserted assignment across every TIA and development; an empty
            // table returns no row.
            qryGetLastRouteId = new SqliteCommand("SELECT RouteID AS 'ROUTEID' FROM TIATripAssn Order By RecID desc;", synchroProjectModel.DatabaseMain.conSqlite);

            // Returns the full trip generation row of one development, the columns qryInsManualTG
            // writes.
            qryGetManualTG = new SqliteCommand("SELECT * FROM TIATripGen WHERE [DevID] = @pID AND [TIA_ID] = @pTIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // MAX + 1 gives the next DrivewayID: with IDs 1, 2 and 4 it returns 5. When the
            // development has no driveways, MAX is NULL and NULL + 1 is NULL, so the first
            // driveway's ID comes back as DBNull rather than 1.
            qryGetNextDrivewayID = new SqliteCommand("SELECT (MAX(DrivewayID) + 1) AS ID FROM [TIADriveway] WHERE [DevID] = @pDevID AND [TIA_ID] = @pTIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // Same MAX + 1 rule for origins, including the NULL result when none exist yet.
            qryGetNextOriginID = new SqliteCommand("SELECT (MAX(OriginID) + 1) AS ID FROM [TIAOrigin] WHERE [DevID] = @pDevID AND [TIA_ID] = @pTIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // Lists each node with a total-volume row for the TIA once; TIATotalVolume is filled
            // by qryCalcSumVolume.
            qryGetNodeIDFromTIATotalVolume = new SqliteCommand("SELECT DISTINCT NodeID FROM TIATotalVolume WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Selects whole rows, so any row returned means a scenario with that year and rate
            // already exists for the TIA.
            qryGetNumberOfFutureScenarios = new SqliteCommand("SELECT * FROM TIAFutureScenario WHERE TIA_ID = @TIA_ID AND Year = @Year AND GrowthRate= @Rate;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetOriginDesc = new SqliteCommand("SELECT OriginDesc FROM TIAOrigin WHERE TIA_ID = @TIA_ID AND DevID = @DevId AND OriginID = @OriginID", synchroProjectModel.DatabaseMain.conSqlite);

            // Maps a node to its OriginID; qryGetOriginNodeID maps the other way.
            qryGetOriginID = new SqliteCommand("SELECT [OriginID] FROM [TIAOrigin] WHERE [NodeID] = @pID AND [DevID] = @pDevID AND [TIA_ID] = @pTIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetOriginNodeID = new SqliteCommand("SELECT DISTINCT NodeID FROM TIAOrigin WHERE OriginID = @ID AND DevID = @pDevID AND TIA_ID = @pTIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // Row count, not COUNT(*), gives the number of origins, as in qryGetDrivewaysCount.
            qryGetOriginsCount = new SqliteCommand("SELECT * FROM TIAOrigin WHERE TIA_ID = @TIA_Id AND DevId = @DevId", synchroProjectModel.DatabaseMain.conSqlite);

            // Outbound mirror of qryGetInboundCounter, matching the rows written by qryCalcDist's
            // second INSERT.
            qryGetOutboundCounter = new SqliteCommand("SELECT  * FROM TIATripDist d INNER JOIN TIARouting r ON      d.RouteID = r.RouteID WHERE   d.DevID = @DevID         AND d.TIA_ID = @TIA_ID        AND r.Inbound = 0        AND r.Hide = 0;", synchroProjectModel.DatabaseMain.conSqlite);

            // Returns every pass-by row of one development; the number of rows is the count.
            qryGetPassbyCounter = new SqliteCommand("SELECT  * FROM TIAPassByDist WHERE DevID = @DevID AND TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Returns a route's nodes in RtOrder, the order qryInsRoutes stored them in.
            qryGetRoute = new SqliteCommand("SELECT NodeID, RtOrder FROM TIARoutePaths WHERE RouteID = @ID   AND DevID = @pDevID   AND TIA_ID = @pTIAID ORDER BY RtOrder ", synchroProjectModel.DatabaseMain.conSqlite);

            // Matches RouteID alone. The TIARouting inserts below never supply RouteID, so its
            // value comes from the database and not from the caller.
            qryGetRouteByID = new SqliteCommand("SELECT * FROM TIARouting WHERE RouteID = @pID", synchroProjectModel.DatabaseMain.conSqlite);

            // Here @pID is the development and @pTID the TIA.
            qryGetRoutesByDev = new SqliteCommand("SELECT * FROM TIARouting WHERE DevID = @pID AND TIA_ID = @pTID", synchroProjectModel.DatabaseMain.conSqlite);

            // Adds PercInOut over rows not omitted; rows of 40 and 60 plus an omitted 25 give 100.
            // The alias is the literal text PercTotal::FLOAT, because SQLite does not read :: as a
            // cast, so the column must be read under that full name or by ordinal. SUM over no
            // rows gives NULL, not 0. The only filter besides Omit is DevID.
            qryGetSumOfPercInOut = new SqliteCommand("SELECT SUM(PercInOut) as \"PercTotal::FLOAT\" FROM TIAPassByDist WHERE Omit = 0 AND DevID = @DevID", synchroProjectModel.DatabaseMain.conSqlite);

            // Returns a row only when trip generation exists for that development and TIA, which
            // tells whether qryInsManualTG or qryUpdateManualTG applies.
            qryGetTG = new SqliteCommand("SELECT TIA_ID FROM TIATripGen WHERE DevID = @DevID AND TIA_ID = @TIAID", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTGFileName = new SqliteCommand("SELECT TGFilename FROM TIADev WHERE TIA_ID = @TIA_ID AND DevID = @DevID", synchroProjectModel.DatabaseMain.conSqlite);

            // This query and the qryGetTIA queries after it each return every row of one table for
            // a single TIA, giving a full snapshot of that TIA table by table.
            qryGetTIADev = new SqliteCommand("SELECT * FROM TIADev WHERE TIA_ID = @TIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIADriveway = new SqliteCommand("SELECT * FROM TIADriveway WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIAFutureScenario = new SqliteCommand("SELECT * FROM TIAFutureScenario WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Unlike qryGetTIAFutureScenario, returns only rows marked Selected = 1.
            qryGetTIAFutureScenarioInfo = new SqliteCommand("SELECT TIA_ID, Year, GrowthRate, Selected FROM TIAFutureScenario WHERE TIA_ID = @TIA_ID AND Selected = 1", synchroProjectModel.DatabaseMain.conSqlite);

            // Finds the TIA for a scenario; qryTIAInsert creates a TIA row with only ScenarioID
            // set.
            qryGetTIAID = new SqliteCommand("SELECT RecID FROM TIA WHERE ScenarioID = @sID", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIAOrigin = new SqliteCommand("SELECT * FROM TIAOrigin WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIAPassByAssn = new SqliteCommand("SELECT * FROM TIAPassByAssn WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIAPassByDist = new SqliteCommand("SELECT * FROM TIAPassByDist WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIAPassByVolumes = new SqliteCommand("SELECT * FROM TIAPassByVolumes WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIARoutePaths = new SqliteCommand("SELECT * FROM TIARoutePaths WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIARouting = new SqliteCommand("SELECT * FROM TIARouting WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIATripAssn = new SqliteCommand("SELECT * FROM TIATripAssn WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIATripDist = new SqliteCommand("SELECT * FROM TIATripDist WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIATripGen = new SqliteCommand("SELECT * FROM TIATripGen WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIAVols = new SqliteCommand("SELECT * FROM TIAVols WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            qryGetTIAVolume = new SqliteCommand("SELECT * FROM TIAVolume WHERE TIA_ID = @TIA_ID;", synchroProjectModel.DatabaseMain.conSqlite);

            // Reads the entering total that qryInsManualTG and qryUpdateManualTG store in
            // TotalEnterVol.
            qryGetTotalEnterVolume = new SqliteCommand("SELECT TotalEnterVol FROM   TIATripGen WHERE  DevID = @DevID AND TIA_ID = @TIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // Reads the exiting total stored in TotalExitVol by the same two commands.
            qryGetTotalExitVolume = new SqliteCommand("SELECT TotalExitVol FROM   TIATripGen WHERE  DevID = @DevID AND TIA_ID = @TIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // Reads PassByEnter, the pass-by entering volume stored by the same two commands.
            qryGetTotalPassByVolume = new SqliteCommand("SELECT PassByEnter FROM   TIATripGen WHERE  DevID = @DevID AND TIA_ID = @TIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // Reads one route's Vol, which qrySetVolumeTIARouting and qryUpdateTIARoute write.
            qryGetVolumeFromTIARouting = new SqliteCommand("SELECT Vol FROM TIARouting WHERE TIA_ID = @TIA_ID AND DevID = @DevID AND RouteID = @RouteID ", synchroProjectModel.DatabaseMain.conSqlite);

            // Same filter as qryCalcDist's inbound INSERT, so the number of rows it yields equals
            // the number of rows that INSERT appends.
            qryInboundRouteCount = new SqliteCommand("SELECT * FROM TIARouting WHERE TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 1 AND Hide = 0", synchroProjectModel.DatabaseMain.conSqlite);

            // Sums Vol over visible inbound routes and gives NULL when there are none. For Vol
            // values of 30 and 90 it returns 120; given to qryCalcDist as @denominatorInbound,
            // that yields 25.0 and 75.0.
            qryInboundRouteVolume = new SqliteCommand("SELECT SUM(Vol) AS 'Volume' FROM TIARouting WHERE TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 1 AND Hide = 0", synchroProjectModel.DatabaseMain.conSqlite);

            // RecID is not supplied. @DrivewayName fills DrivewayDesc and @Appr fills Approach.
            qryInsertDriveway = new SqliteCommand("INSERT INTO [TIADriveway](  [TIA_ID],[DrivewayID],[DevID],  [NodeID],[DrivewayDesc],[Approach])VALUES(  @TIAID,@DrivewayID,@DevID,  @NodeId,@DrivewayName,@Appr)", synchroProjectModel.DatabaseMain.conSqlite);

            qryInsertIntoTIAPassByAssn = new SqliteCommand("INSERT INTO TIAPassByAssn ( TIA_ID, DrivewayID, DevID, NodeID, ApprID, DrivewayDesc, Direction, Volume )VALUES (@TIAID, @DrivewayID, @DevID, @NodeID, @ApprID, @DrivewayDesc, @Direction, @Volume)", synchroProjectModel.DatabaseMain.conSqlite);

            // Appends one approach row; the movement columns are the same six that
            // qryInsTIAPBVolumesNoRoute fills.
            qryInsertIntoTIAPassByVolume = new SqliteCommand("INSERT INTO TIAPassByVolumes ( TIA_ID, DevID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA)VALUES (@TIA_ID, @DevID, @NodeID, @ApprID, @UTurnTIA, @L2TIA, @LeftTIA, @ThruTIA, @RightTIA, @R2TIA);", synchroProjectModel.DatabaseMain.conSqlite);

            // Inserts at most one assignment: of the visible inbound distribution rows with
            // RouteID above @RouteID, the one with the lowest RecID. Its volume is
            // ROUND(TripPerc/100 * @EnterValue). TripPerc 25 with 130 entering gives 32.5, which
            // SQLite rounds to 33. Calling it again with the RouteID just inserted moves to the
            // next route; no row is inserted once none remain.
            qryInsertIntoTIATripAssnInbound = new SqliteCommand("INSERT INTO TIATripAssn(  TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route, Volume)SELECT @TIA_ID, d.RouteId, d.OriginID, d.DrivewayID, d.DevId, d.Route, ROUND(( d.TripPerc / CAST(100 AS FLOAT)) * CAST(@EnterValue AS FLOAT), 0) FROM TIATripDist d INNER JOIN TIARouting r ON d.RouteID = r.RouteID WHERE r.Inbound = 1 AND r.Hide = 0 AND d.DevID = @DevId AND d.TIA_ID = @TIA_ID AND d.RouteID > @RouteID ORDER BY d.[RecID] LIMIT 1; ", synchroProjectModel.DatabaseMain.conSqlite);

            // Outbound mirror of qryInsertIntoTIAAssnInbound, scaled by @ExitValue instead of
            // @EnterValue.
            qryInsertIntoTIATripAssnOutbound = new SqliteCommand("INSERT INTO TIATripAssn(  TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route, Volume)SELECT @TIA_ID, d.RouteId, d.OriginID, d.DrivewayID, d.DevId, d.Route, ROUND(( d.TripPerc / CAST(100 AS FLOAT)) * CAST(@ExitValue AS FLOAT), 0) FROM TIATripDist d INNER JOIN TIARouting r ON d.RouteID = r.RouteID WHERE r.Inbound = 0 AND r.Hide = 0 AND d.DevID = @DevId AND d.TIA_ID = @TIA_ID AND d.RouteID > @RouteID ORDER BY d.[RecID] LIMIT 1;", synchroProjectModel.DatabaseMain.conSqlite);

            // Appends one initial-volume row for a route at one approach; the bulk version is
            // qryInsTIAInitialVolumes.
            qryInsertIntoTIAVolume = new SqliteCommand("INSERT INTO TIAVolume(TIA_ID, DevID, [RouteID], [NodeID], [ApprID], [UTurnInitial], [L2Initial], [LeftInitial], [ThruInitial], [RightInitial], [R2Initial])VALUES (@TIA_ID, @DevID, @RouteID, @NodeID, @ApprID, @UTurnInitial, @L2Initial, @LeftInitial, @ThruInitial, @RightInitial, @R2Initial);", synchroProjectModel.DatabaseMain.conSqlite);

            // @OriginName fills OriginDesc; RecID is not supplied.
            qryInsertOrigin = new SqliteCommand("INSERT INTO [TIAOrigin] (  [TIA_ID], [OriginID], [DevID],   [NodeID], [OriginDesc], [OriginVol] )VALUES (   @TIAID, @OriginId, @DevId,   @NodeId,@OriginName, @OriginVol)", synchroProjectModel.DatabaseMain.conSqlite);

            // New rows start at PercInOut 0 and Omit 0, so they count in qryGetSumOfPercInOut but
            // add nothing to it until a percentage is written, for example through
            // qryUpdateTblPBDist.
            qryInsertPassByDist = new SqliteCommand("INSERT INTO TIAPassByDist(TIA_ID, DrivewayID, DevID, NodeID, ApprID, DrivewayDesc, Direction, PercInOut, Omit)VALUES(@TIA_ID, @DrivewayID, @DevID, @NodeID, @ApprID, @strDName, @strDir, 0, 0);", synchroProjectModel.DatabaseMain.conSqlite);

            // Move must hold one of the exact texts the volume scripts compare against (LN_U_TURN,
            // LN_LEFT_TURN_2, LN_LEFT_TURN, LN_THRU, LN_RIGHT_TURN, LN_RIGHT_TURN_2); any other
            // value puts 0 in every movement column.
            qryInsertPossibleMovements = new SqliteCommand("INSERT INTO TempPossibleMovements (FromNode, NodeID, ToNode, Appr, MOVE, DELAY, PHFVol)VALUES(@FromNode, @NodeID, @ToNode, @Appr, @Move, @Delay, @PHFVol);", synchroProjectModel.DatabaseMain.conSqlite);

            // Writes the same columns as qrySetTIAVols under short parameter names: @pTID is
            // TIA_ID, @pDID DevID, @pNID NodeID and @pAID ApprID.
            qryInsertTIAVols = new SqliteCommand("INSERT INTO TIAVols ( TIA_ID, DevID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA ) VALUES ( @pTID, @pDID, @pNID, @pAID, @pU, @pL2, @pL, @pTH, @pR, @pR2 );", synchroProjectModel.DatabaseMain.conSqlite);

            // RouteID is not supplied, while qryTripDistXML and qryTripAssnXML insert a
            // caller-given @RouteID, so those values have to match the IDs TIARouting holds for
            // their rows to join in the route queries.
            qryInsertXMLRoutes = new SqliteCommand("INSERT  INTO [TIARouting](  [OriginID],[DrivewayID],[DevID],[TIA_ID],  [Route],[Hide],[Define],[Inbound],  [VolNodeID],[Vol],[PBNodeID])VALUES(  @OriginID,@DrivewayID,@DevID,@TIA_ID,  @Route,@Hide,@Define,@Inbound,  @VolNodeID,@Vol,@PBNodeID)", synchroProjectModel.DatabaseMain.conSqlite);

            qryInsFutScen = new SqliteCommand("INSERT INTO TIAFutureScenario(TIA_ID,Year,GrowthRate,Selected)VALUES( @TIA_ID, @Year, @Growth, @Selected)", synchroProjectModel.DatabaseMain.conSqlite);

            // Writes input, pass-by and total volumes as separate columns, so the totals are
            // stored as given rather than derived in SQL.
            qryInsManualTG = new SqliteCommand("  INSERT INTO TIATripGen  (   DevID,   TIA_ID,   InputEnterVol,   InputExitVol,   InputTotalVol,   PassByEnter,   PassByExit,   PassByVol,   TotalEnterVol,   TotalExitVol,   TotalVol  )  VALUES  (   @DevID,   @TIAID,   @InputEnter,   @InputExit,   @InputTotal,   @PBEnter,   @PBExit,   @PBVol,   @TotalEnter,   @TotalExit,   @Total  )", synchroProjectModel.DatabaseMain.conSqlite);

            // Like qryInsertPassByDist, but it takes the percentage from @pPct instead of 0; Omit
            // still starts at 0.
            qryInsPBPct = new SqliteCommand("INSERT INTO TIAPassByDist(  TIA_ID,DrivewayID,DevID,  NodeID,ApprID,DrivewayDesc,  Direction,PercInOut,Omit)VALUES(  @pTIA_ID, @pDrivewayID, @pDevID,  @pNodeID,@pApprID,@pDesc,  @pDir,@pPct,0);", synchroProjectModel.DatabaseMain.conSqlite);

            // Each call stores one node of a route's path; RtOrder sets its position when
            // qryGetRoute and qryPathList read the path back.
            qryInsRoutes = new SqliteCommand("INSERT INTO [TIARoutePaths](   [DevID], [TIA_ID], [RouteID], [NodeID], [RtOrder])VALUES(   @DevID, @TIA_ID, @RouteID, @NodeID, @RtOrder);", synchroProjectModel.DatabaseMain.conSqlite);

            // Rebuilds TIAVolume for a whole TIA. Inbound routes are copied to TempTIARouting, and
            // each route is joined to every movement at its VolNodeID. The movement's PHFVol goes
            // into the one column its Move names (LN_THRU to ThruInitial, and so on), with 0 in
            // the rest, so a node with four movements gives each route four rows. The TIA's old
            // rows are deleted just before the insert. Both temp tables are left in place without
            // IF NOT EXISTS, so a second run on the same connection fails until qryDropTemps
            // removes them.
            qryInsTIAInitialVolumes = new SqliteCommand("-- Pre conditon@ TempPossibleMovements  has already been created and populated with necessary data. \nCreate TEMPORARY TABLE TempTIARouting AS      SELECT    *      FROM      ( SELECT    RouteID, OriginID, r.DrivewayID, r.DevID, r.TIA_ID, Route, Hide, Define, Inbound, VolNodeID                  FROM      TIARouting r                  WHERE     r.TIA_ID = @TIA_ID                            AND Inbound = 1);CREATE TEMPORARY TABLE TempTIAVolume AS      SELECT    *      FROM      ( SELECT    r.TIA_ID, r.DevID, r.RouteID, p.NodeID, p.Appr,                            CASE WHEN p.Move = 'LN_U_TURN' THEN p.PHFVol                                 ELSE 0                            END AS UTurnInitial,                            CASE WHEN p.Move = 'LN_LEFT_TURN_2' THEN p.PHFVol                                 ELSE 0                            END AS L2Initial,                            CASE WHEN p.Move = 'LN_LEFT_TURN' THEN p.PHFVol                                 ELSE 0                            END AS LeftInitial,                            CASE WHEN p.Move = 'LN_THRU' THEN p.PHFVol                                 ELSE 0                            END AS ThruInitial,                            CASE WHEN p.Move = 'LN_RIGHT_TURN' THEN p.PHFVol                                 ELSE 0                            END AS RightInitial,                            CASE WHEN p.Move = 'LN_RIGHT_TURN_2' THEN p.PHFVol                                 ELSE 0                            END AS R2Initial                  FROM      TempPossibleMovements p                  JOIN      TempTIARouting r                  ON        p.NodeID = r.VolNodeID                  WHERE     r.TIA_ID = @TIA_ID);DELETE FROM TIAVolume WHERE TIA_ID = @TIA_ID;INSERT INTO TIAVolume(TIA_ID, DevID, RouteID, NodeID, ApprID, UTurnInitial, L2Initial, LeftInitial, ThruInitial, RightInitial, R2Initial)SELECT TIA_ID, DevID, RouteID, NodeID, Appr, UTurnInitial, L2Initial, LeftInitial, ThruInitial, RightInitial, R2Initial FROM TempTIAVolume;", synchroProjectModel.DatabaseMain.conSqlite);

            // Derives pass-by volumes for pass-by node @PassByNodeId and connector node
            // @ConnectorNodeId. Assignments at the pass-by node become IN movements at the
            // connector node toward the pass-by node on their approach. The LN_THRU movement from
            // the same FromNode at that node gets the volume negated (THRU). The movement at that
            // node from the IN movement's ToNode to the THRU movement's ToNode gets it again
            // (OUT). A volume of 12 gives +12, -12 and +12. Each row then goes into its Move's
            // column and is appended to TIAPassByVolumes; every scratch table,
            // TempPossibleMovements included, is dropped.
            qryInsTIAPBVolumesNoRoute = new SqliteCommand("CREATE TEMPORARY TABLE TempTIAPassByAssn AS SELECT * FROM (  SELECT RecID, TIA_ID, DrivewayID, DevID, NodeID, ApprID, DrivewayDesc, Direction, Volume        FROM TIAPassByAssn        WHERE TIA_ID = @TIA_ID); CREATE TEMPORARY TABLE TempConnectorNodePerPassByNode AS SELECT * FROM ( SELECT  DISTINCT TIA_ID, DevID, @PassByNodeId AS PassByNodeID, @ConnectorNodeId AS ConnectorNodeID       FROM TempTIAPassByAssn);CREATE TEMPORARY TABLE TempDrivewayPBNodeID AS SELECT * FROM (  SELECT DISTINCT PA.TIA_ID, PA.DevID, NodeID, ApprID, @PassByNodeId AS PassByNodeID        FROM TempTIAPassByAssn PA        WHERE NodeID = @PassByNodeId);CREATE TEMPORARY TABLE TempPassByNodeIDPerDriveWayID AS SELECT * FROM (  SELECT TIA_ID, DevID, NodeID AS DriveWayID, PassByNodeID        FROM TempDrivewayPBNodeID        GROUP BY TIA_ID, DevID, NodeID, PassByNodeID);CREATE TEMPORARY TABLE TempInBoundPassByMovement AS SELECT * FROM (  SELECT a.TIA_ID, a.DevID, pm.FromNode, pm.NodeID, pm.ToNode, pm.Appr, pm.MOVE,                 CAST('IN' AS VARCHAR(4)) AS TableType, A.Volume        FROM      TempTIAPassByAssn A        JOIN      TempPassByNodeIDPerDriveWayID P        ON        a.TIA_ID = p.TIA_ID                  AND a.DevID = p.DevID                  AND a.NodeID = p.DriveWayID        JOIN      TempConnectorNodePerPassByNode c        ON        p.TIA_ID = c.TIA_ID                  AND p.DevID = c.DevID                  AND p.PassByNodeID = c.PassByNodeID        JOIN      TempPossibleMovements PM        ON        a.ApprID = PM.Appr                  AND c.PassByNodeID = PM.ToNode                  AND c.ConnectorNodeID = PM.NodeID);CREATE TEMPORARY TABLE TempThruPassByMovement AS SELECT * FROM (  SELECT i.TIA_ID, i.DevID, pm.FromNode, pm.NodeID, pm.ToNode, pm.Appr, pm.MOVE,                 CAST('THRU' AS VARCHAR(4)) AS TableType, ( I.Volume * -1 ) AS Volume        FROM      TempInBoundPassByMovement I        JOIN      TempPossibleMovements PM        ON        I.FromNode = PM.FromNode                  AND I.NodeID = PM.NodeID                  AND PM.MOVE = 'LN_THRU');CREATE TEMPORARY TABLE TempOutBoundPassByMovement AS SELECT * FROM (  SELECT I.TIA_ID, I.DevID, pm.FromNode, pm.NodeID, pm.ToNode, pm.Appr, pm.MOVE,                 CAST('OUT' AS VARCHAR(4)) AS TableType , I.Volume        FROM      TempInBoundPassByMovement I        JOIN      TempThruPassByMovement Thru        ON        I.TIA_ID = Thru.TIA_ID                  AND I.DevID = Thru.DevID                  AND I.FromNode = Thru.FromNode                  AND I.NodeID = Thru.NodeID        JOIN      TempPossibleMovements pm        ON        I.ToNode = PM.FromNode                  AND I.NodeID = PM.NodeID                  AND Thru.ToNode = PM.ToNode);CREATE TEMPORARY TABLE TempPassByMovements AS SELECT    *      FROM      ( SELECT I.TIA_ID AS TIA_ID, I.DevID AS DevID, I.FromNode AS FromNode, I.NodeID, I.ToNode AS ToNode, I.TableType, I.Volume            FROM      TempInBoundPassByMovement I); INSERT INTO TempPassByMovements SELECT OUT.TIA_ID AS TIA_ID, OUT.DevID AS DevID, OUT.FromNode, OUT.NodeID, OUT.ToNode, OUT.TableType, OUT.Volume FROM    TempOutBoundPassByMovement OUT;   INSERT INTO TempPassByMovements SELECT THRU.TIA_ID AS TIA_ID, THRU.DevID AS DevID, THRU.FromNode, THRU.NodeID, THRU.ToNode, THRU.TableType, THRU.Volume FROM    TempThruPassByMovement THRU; CREATE TEMPORARY TABLE TempPassByVolumes AS SELECT * FROM (SELECT    P.TIA_ID, P.DevID, P.NodeID, PM.Appr,                CASE WHEN ( PM.MOVE = 'LN_U_TURN' ) THEN P.Volume                     ELSE 0                END AS UTurnTIA ,                CASE WHEN ( PM.MOVE = 'LN_LEFT_TURN_2' )                     THEN P.Volume                     ELSE 0                END AS L2TIA ,                CASE WHEN ( PM.MOVE = 'LN_LEFT_TURN' )                     THEN P.Volume                     ELSE 0                END AS LeftTIA ,                CASE WHEN ( PM.MOVE = 'LN_THRU' ) THEN P.Volume                     ELSE 0                END AS ThruTIA ,                CASE WHEN ( PM.MOVE = 'LN_RIGHT_TURN' )                     THEN P.Volume                     ELSE 0                END AS RightTIA ,                CASE WHEN ( PM.MOVE = 'LN_RIGHT_TURN_2' )                     THEN P.Volume                     ELSE 0                END AS R2TIA            FROM      TempPassByMovements P            JOIN      TempPossibleMovements PM            ON        P.FromNode = PM.FromNode                AND P.NodeID = PM.NodeID                AND P.ToNode = PM.ToNode);INSERT INTO  TIAPassByVolumes (TIA_ID, DevID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA) SELECT TIA_ID, DevID, NodeID, Appr, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA FROM TempPassByVolumes;DROP TABLE TempPassByVolumes; DROP TABLE TempPassByMovements; DROP TABLE TempOutBoundPassByMovement; DROP TABLE TempThruPassByMovement; DROP TABLE TempInBoundPassByMovement; DROP TABLE TempPassByNodeIDPerDriveWayID; DROP TABLE TempDrivewayPBNodeID; DROP TABLE TempConnectorNodePerPassByNode; DROP TABLE TempTIAPassByAssn; DROP TABLE TempPossibleMovements;", synchroProjectModel.DatabaseMain.conSqlite);

            // Same columns as qryInsertXMLRoutes, in a different order, and RouteID is again left
            // to the database.
            qryInsTIARoute = new SqliteCommand("INSERT INTO [TIARouting] (  [DevID], [TIA_ID], [OriginID], [DrivewayID], [Route], [Hide],   [Define], [Inbound], [VolNodeID], [Vol], [PBNodeID]) VALUES (  @DevID, @TIA_ID, @OriginID, @DrivewayID, @Route,  @Hide, @Define, @Inbound, @VolNodeID, @Vol, @PBNodeID );", synchroProjectModel.DatabaseMain.conSqlite);

            // Rebuilds one development's trip assignments in a single call. Existing trip and
            // pass-by assignments are deleted, then each visible distribution row gets
            // ROUND(TripPerc/100 * total), using @TotalEnterVolume for inbound routes and
            // @TotalExitVolume for outbound ones. TripPerc 40 of 250 entering gives 100, and 12.5
            // of 100 gives 12.5, rounded to 13. Pass-by assignments are deleted here but not
            // rebuilt.
            qryInsTripAssign = new SqliteCommand("DELETE FROM TIATripAssn WHERE TIA_ID = @TIA_ID AND DevID = @DevID; DELETE FROM TIAPassByAssn WHERE TIA_ID = @TIA_ID AND DevID = @DevID;  INSERT INTO TIATripAssn ( TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route, Volume ) SELECT d.TIA_ID, d.RouteID, d.OriginID, d.DrivewayID, d.DevId, d.Route,   ROUND((d.TripPerc / CAST(100 AS FLOAT) ) * CAST(@TotalEnterVolume AS FLOAT), 0) FROM TIATripDist d INNER JOIN TIARouting r ON      d.RouteID = r.[RouteID] WHERE   r.Inbound = 1 AND r.Hide = 0 AND d.DevID = @DevID AND d.TIA_ID = @TIA_ID ORDER BY d.RecID;  INSERT INTO TIATripAssn ( TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route, Volume ) SELECT d.TIA_ID, d.RouteID, d.OriginID, d.DrivewayID, d.DevId, d.Route,   ROUND((d.TripPerc / CAST(100 AS FLOAT) ) * CAST(@TotalExitVolume AS FLOAT), 0) FROM TIATripDist d INNER JOIN TIARouting r ON      d.RouteID = r.[RouteID] WHERE   r.Inbound = 0 AND r.Hide = 0 AND d.DevID = @DevID AND d.TIA_ID = @TIA_ID ORDER BY d.RecID;"
                , synchroProjectModel.DatabaseMain.conSqlite);

            // Returns the route's Define flag; qryUpdateDefineTIARouting is what sets it back to
            // 0.
            qryIsRouteManual = new SqliteCommand("SELECT Define FROM TIARouting WHERE RouteID = @pID AND DevID = @pDevID AND TIA_ID = @pTIA_ID", synchroProjectModel.DatabaseMain.conSqlite);

            // Upsert on NodeID, ApprID and Direction: the UPDATE changes a matching row, and the
            // INSERT adds one only when NOT EXISTS finds none, so a call never adds a second row
            // for the same key.
            qryLinkOD = new SqliteCommand("UPDATE TIALinkOD SET FromVol = @FromVol WHERE NodeID = @NodeID AND ApprID = @ApprID AND Direction = @Direction;  INSERT INTO TIALinkOD( NodeID, ApprID, Direction, FromVol) SELECT @NodeID, @ApprID, @Direction, @FromVol WHERE NOT EXISTS(SELECT 1 FROM TIALinkOD WHERE NodeID = @NodeID AND ApprID = @ApprID AND Direction = @Direction);", synchroProjectModel.DatabaseMain.conSqlite);

            // The qryLoadTbl queries read whole tables with no TIA or development filter, unlike
            // the per-TIA qryGetTIA queries.
            qryLoadTblDriveway = new SqliteCommand("SELECT * FROM TIADriveway ", synchroProjectModel.DatabaseMain.conSqlite);

            qryLoadTblOrigin = new SqliteCommand("SELECT * FROM TIAOrigin ", synchroProjectModel.DatabaseMain.conSqlite);

            qryLoadTblPBAssn = new SqliteCommand("SELECT * FROM TIAPassByAssn", synchroProjectModel.DatabaseMain.conSqlite);

            qryLoadTblPBDist = new SqliteCommand("SELECT * FROM TIAPassByDist", synchroProjectModel.DatabaseMain.conSqlite);

            qryLoadTblRouting = new SqliteCommand("SELECT * FROM TIARouting", synchroProjectModel.DatabaseMain.conSqlite);

            // Here @pID is the TIA and @pDID the development, as in qryDrivewayList and the
            // reverse of qryGetCurOrigins.
            qryOriginList = new SqliteCommand("SELECT * FROM [TIAOrigin] WHERE [TIA_ID] = @pID AND [DEVID] = @pDID ", synchroProjectModel.DatabaseMain.conSqlite);

            // Outbound mirror of qryInboundRouteCount, with the same filter as qryCalcDist's
            // second INSERT.
            qryOutboundRouteCount = new SqliteCommand("SELECT * FROM TIARouting WHERE TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 0 AND Hide = 0", synchroProjectModel.DatabaseMain.conSqlite);

            // Sum of visible outbound Vol, NULL when there are none; it pairs with
            // @denominatorOutbound the same way the inbound sum pairs with @denominatorInbound.
            qryOutboundRouteVolume = new SqliteCommand("SELECT SUM(Vol) AS 'Volume' FROM TIARouting WHERE TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 0 AND Hide = 0", synchroProjectModel.DatabaseMain.conSqlite);

            // Filters by RouteID alone, unlike qryGetRoute, which also needs DevID and TIA_ID, and
            // returns whole rows in RtOrder.
            qryPathList = new SqliteCommand("SELECT * FROM TIARoutePaths WHERE RouteID = @pID ORDER BY RtOrder", synchroProjectModel.DatabaseMain.conSqlite);

            // Import version of qryInsertIntoTIAPassByAssn, with @DriveDesc for DrivewayDesc and
            // @TIAID for TIA_ID.
            qryPBTripAssnXML = new SqliteCommand("INSERT INTO TIAPassByAssn (DrivewayID, DevID, TIA_ID, NodeID, ApprID, DrivewayDesc, Direction, Volume)VALUES( @DrivewayID, @DevID, @TIAID, @NodeID, @ApprID, @DriveDesc, @Direction, @Volume);", synchroProjectModel.DatabaseMain.conSqlite);

            // Unlike qryInsertPassByDist, takes PercInOut (@InOut) and Omit from the caller.
            qryPBTripDistXML = new SqliteCommand("INSERT INTO TIAPassByDist(      DrivewayID, DevID, TIA_ID, NodeID, ApprID, DrivewayDesc, Direction, PercInOut, Omit)VALUES(       @DrivewayID, @DevID, @TIAID, @NodeID, @ApprID, @DriveDesc, @Direction, @InOut, @Omit);", synchroProjectModel.DatabaseMain.conSqlite);

            // Drops TIADev with all its rows and recreates it. New rows default to Include 1,
            // RouteTime 0 and TIAData_PassBy 0, so a new development counts in the Include = 1
            // filters of qryCalcSumVolume and qryGetDrivewayData but not in their pass-by filters
            // until qryUpdatePassByTIADev sets the flag. Text columns compare without regard to
            // case because of COLLATE NOCASE.
            qryRecreateDevTable = new SqliteCommand(
                @"DROP TABLE IF EXISTS [TIADev];
    CREATE TABLE [TIADev] (
	    [DevID]	integer PRIMARY KEY AUTOINCREMENT NOT NULL,
	    [TIA_ID]	integer NOT NULL,
	    [Name]	nvarchar(50) COLLATE NOCASE,
	    [Desc]	nvarchar(500) COLLATE NOCASE,
	    [Owner]	nvarchar(50) COLLATE NOCASE,
	    [Designer]	nvarchar(50) COLLATE NOCASE,
	    [Engineer]	nvarchar(50) COLLATE NOCASE,
	    [Builder]	nvarchar(50) COLLATE NOCASE,
	    [Analyst]	nvarchar(50) COLLATE NOCASE,
	    [ODate]	datetime,
	    [ADate]	datetime,
	    [P1_X]	integer NOT NULL DEFAULT 0,
	    [P1_Y]	integer NOT NULL DEFAULT 0,
	    [P2_X]	integer NOT NULL DEFAULT 0,
	    [P2_Y]	integer NOT NULL DEFAULT 0,
	    [Include]	bit NOT NULL DEFAULT 1,
	    [RouteTime]	bit NOT NULL DEFAULT 0,
	    [TGFileName]	nvarchar(255) COLLATE NOCASE,
	    [TIAData_PassBy]	bit NOT NULL DEFAULT 0
    ,
        FOREIGN KEY ([TIA_ID])
            REFERENCES [TIA]([RecID])
    );
    ",
                synchroProjectModel.DatabaseMain.conSqlite);

            // Same insert as qryInsertTIAVols, with parameters named after the columns.
            qrySetTIAVols = new SqliteCommand("INSERT INTO TIAVols (TIA_ID, DevID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA) VALUES (@TIA_ID, @DevID, @NodeID, @ApprID, @UTurnTIA, @L2TIA, @LeftTIA, @ThruTIA, @RightTIA, @R2TIA)", synchroProjectModel.DatabaseMain.conSqlite);

            // Compare-and-set on L2Initial: only rows at that node and approach whose value still
            // equals @InitVol receive @Vol. There is no TIA, development or route filter, so if
            // two routes both hold 15 at node 3, approach 2, both change to @Vol.
            qrySetTIAVolumeL2 = new SqliteCommand("UPDATE TIAVolume SET L2Initial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND L2Initial = @InitVol", synchroProjectModel.DatabaseMain.conSqlite);

            // Same compare-and-set as qrySetTIAVolumeL2, applied to LeftInitial.
            qrySetTIAVolumeLeft = new SqliteCommand("UPDATE TIAVolume SET LeftInitial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND LeftInitial = @InitVol", synchroProjectModel.DatabaseMain.conSqlite);

            // Same compare-and-set, applied to R2Initial.
            qrySetTIAVolumeR2 = new SqliteCommand("UPDATE TIAVolume SET R2Initial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND R2Initial = @InitVol", synchroProjectModel.DatabaseMain.conSqlite);

            // Same compare-and-set, applied to RightInitial.
            qrySetTIAVolumeRight = new SqliteCommand("UPDATE TIAVolume SET RightInitial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND RightInitial = @InitVol", synchroProjectModel.DatabaseMain.conSqlite);

            // Same compare-and-set, applied to ThruInitial.
            qrySetTIAVolumeThru = new SqliteCommand("UPDATE TIAVolume SET ThruInitial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND ThruInitial = @InitVol", synchroProjectModel.DatabaseMain.conSqlite);

            // Same compare-and-set, applied to UTurnInitial.
            qrySetTIAVolumeUTurn = new SqliteCommand("UPDATE TIAVolume SET UTurnInitial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND UTurnInitial = @InitVol", synchroProjectModel.DatabaseMain.conSqlite);

            // Keyed on RouteID alone, which identifies a single route because it is also
            // tblRouting's primary key.
            qrySetVolumeTIARouting = new SqliteCommand("UPDATE TIARouting SET Vol = @Vol WHERE RouteID = @RouteID", synchroProjectModel.DatabaseMain.conSqlite);

            // Stores only ScenarioID; qryGetTIAID reads the new RecID back by that value.
            qryTIAInsert = new SqliteCommand("INSERT INTO TIA (  ScenarioID ) VALUES (  @sID )", synchroProjectModel.DatabaseMain.conSqlite);

            // Joins on RouteID and splits by Inbound only, so hidden routes are included, unlike
            // the Hide = 0 filters used when assignments are created; DevID is the only other
            // filter.
            qryTripAssnInbound = new SqliteCommand("SELECT    ta.RecID, ta.TIA_ID, ta.DevID, ta.RouteID, ta.OriginID , ta.DrivewayID, ta.Route, ta.Volume FROM      TIATripAssn ta JOIN      TIARouting r ON        ta.RouteID = r.RouteID WHERE     r.Inbound = 1 AND ta.DevID = @DevID", synchroProjectModel.DatabaseMain.conSqlite);

            // Outbound mirror of qryTripAssnInbound, with the same column order as
            // tblTripAssnOutbound.
            qryTripAssnOutbound = new SqliteCommand("SELECT    ta.RecID, ta.TIA_ID, ta.DevID, ta.RouteID, ta.OriginID , ta.DrivewayID, ta.Route, ta.Volume FROM      TIATripAssn ta JOIN      TIARouting r ON        ta.RouteID = r.RouteID WHERE     r.Inbound = 0 AND ta.DevID = @DevID", synchroProjectModel.DatabaseMain.conSqlite);

            qryTripAssnXML = new SqliteCommand("INSERT INTO TIATripAssn(RouteID, OriginID, DrivewayID, DevID, TIA_ID, Route, Volume)VALUES(@RouteID, @OriginID, @DrivewayID, @DevID, @TIAID, @Route, @Vol);", synchroProjectModel.DatabaseMain.conSqlite);

            // Splits by Inbound only and filters by DevID alone, so rows on hidden routes are
            // returned too.
            qryTripDistInbound = new SqliteCommand("SELECT td.RecID, td.TIA_ID, td.DevID, td.RouteID, td.OriginID, td.DrivewayID, td.Route, td.TripPerc FROM TIATripDist td JOIN TIARouting r ON td.RouteID = r.RouteID WHERE r.Inbound = 1 AND td.DevID = @DevID", synchroProjectModel.DatabaseMain.conSqlite);

            // Outbound mirror of qryTripDistInbound, with the same column order as
            // tblTripDistOutbound.
            qryTripDistOutbound = new SqliteCommand("SELECT td.RecID, td.TIA_ID, td.DevID, td.RouteID, td.OriginID, td.DrivewayID, td.Route, td.TripPerc FROM TIATripDist td JOIN TIARouting r ON td.RouteID = r.RouteID WHERE r.Inbound = 0 AND td.DevID = @DevID", synchroProjectModel.DatabaseMain.conSqlite);

            // Takes TripPerc as given instead of deriving it the way qryCalcDist does.
            qryTripDistXML = new SqliteCommand("INSERT INTO TIATripDist(RouteID,OriginID,DrivewayID,DevID,TIA_ID,Route,TripPerc)VALUES(@RouteID,@OriginID,@DrivewayID,@DevID,@TIAID,@Route,@TripPerc);", synchroProjectModel.DatabaseMain.conSqlite);

            // The Define = 1 condition means a route already at 0 is left untouched, and the
            // affected-row count shows whether anything changed.
            qryUpdateDefineTIARouting = new SqliteCommand("UPDATE TIARouting SET Define = 0 WHERE Define = 1 AND RouteID = @RouteID", synchroProjectModel.DatabaseMain.conSqlite);

            // Matches DevID only, while qryUpdateRouteTime also matches TIA_ID.
            qryUpdateDevRouteMethod = new SqliteCommand("UPDATE TIADev SET RouteTime = @pRT WHERE DevID = @pID ", synchroProjectModel.DatabaseMain.conSqlite);

            // Rewrites every volume column of an existing trip generation row. A development
            // without one is unchanged, and qryInsManualTG creates the row.
            qryUpdateManualTG = new SqliteCommand("UPDATE TIATripGen SET   InputEnterVol = @InputEnter,InputExitVol = @InputExit,InputTotalVol = @InputTotal,PassByEnter = @PBEnter,PassByExit = @PBExit,PassByVol = @PBVol,TotalEnterVol = @TotalEnter,TotalExitVol = @TotalExit,TotalVol = @Total WHERE DevID = @DevID AND TIA_ID = @TIAID", synchroProjectModel.DatabaseMain.conSqlite);

            // Setting this flag to 1 brings the development into the pass-by filters of
            // qryCalcSumVolume and qryGetDrivewayData.
            qryUpdatePassByTIADev = new SqliteCommand("UPDATE TIADev SET TIAData_PassBy = @PassBy WHERE  TIA_ID = @TIA_ID AND DevID = @DevID", synchroProjectModel.DatabaseMain.conSqlite);

            qryUpdateRouteTime = new SqliteCommand("UPDATE TIADev SET RouteTime = @RouteTime WHERE TIA_ID = @TIA_ID AND DevID = @DevID", synchroProjectModel.DatabaseMain.conSqlite);

            // Writes every non-key column of a tblDriveway row back by RecID, so the in-memory
            // values replace all stored ones, not only those that changed.
            qryUpdateTblDriveway = new SqliteCommand("UPDATE TIADriveway SET TIA_ID = @TIA_ID, \t DrivewayID = @DrivewayID, \t DevID = @DevID, \t NodeID = @NodeID, \t DrivewayDesc = @DrivewayDesc, \t Approach = @Approach WHERE RecID = @RecID", synchroProjectModel.DatabaseMain.conSqlite);

            // Same full write-back for tblOrigin rows, keyed on RecID.
            qryUpdateTblOrigin = new SqliteCommand("UPDATE TIAOrigin SET TIA_ID = @TIA_ID, \t OriginID = @OriginID, \t DevID = @DevID, \t NodeID = @NodeID, \t OriginDesc = @OriginDesc, \t OriginVol = @OriginVol WHERE RecID = @RecID", synchroProjectModel.DatabaseMain.conSqlite);

            // Same full write-back for tblPBAssn rows.
            qryUpdateTblPBAssn = new SqliteCommand("UPDATE TIAPassByAssn SET TIA_ID = @TIA_ID, \t DrivewayID = @DrivewayID, \t DevID = @DevID, \t NodeID = @NodeID, \t ApprID = @ApprID, \t DrivewayDesc = @DrivewayDesc, \t Direction = @Direction, \t Volume = @Volume WHERE RecID = @RecID", synchroProjectModel.DatabaseMain.conSqlite);

            // Same full write-back for tblPBDist rows, including PercInOut and Omit.
            qryUpdateTblPBDist = new SqliteCommand("UPDATE TIAPassByDist SET TIA_ID = @TIA_ID, \t DrivewayID = @DrivewayID, \t DevID = @DevID, \t NodeID = @NodeID, \t ApprID = @ApprID, \t DrivewayDesc = @DrivewayDesc, \t Direction = @Direction, \t PercInOut = @PercInOut, \t Omit = @Omit WHERE RecID = @RecID", synchroProjectModel.DatabaseMain.conSqlite);

            // Full write-back for tblRouting rows, keyed on RouteID instead of RecID.
            qryUpdateTblRouting = new SqliteCommand("UPDATE TIARouting SET OriginID = @OriginID, \t DrivewayID = @DrivewayID, \t DevID = @DevID, \t TIA_ID = @TIA_ID, \t Route = @Route, \t Hide = @Hide, \t Define = @Define, \t Inbound = @Inbound, \t VolNodeID = @VolNodeID, \t Vol = @Vol, \t PBNodeID = @PBNodeID WHERE RouteID = @RouteID", synchroProjectModel.DatabaseMain.conSqlite);

            // Changes only the volume node, pass-by node and volume of a route, leaving its path
            // and flags as they are.
            qryUpdateTIARoute = new SqliteCommand("UPDATE [TIARouting] SET [VolNodeID] = @pVNode,     [PBNodeID] = @pPNode,     [Vol] = @pVol WHERE [RouteID] = @pID ", synchroProjectModel.DatabaseMain.conSqlite);

            // Changes a single distribution row's TripPerc, keyed on RecId.
            qryUpdateTripDistTripPerc = new SqliteCommand("UPDATE TIATripDist SET TripPerc = @TripPerc WHERE RecId = @RecId;", synchroProjectModel.DatabaseMain.conSqlite);

            // Renames a rate by matching the old rate and year. Nothing here stops the new pair
            // from matching an existing scenario; qryGetNumberOfFutureScenarios reports whether
            // that pair already exists.
            qryUpdRate = new SqliteCommand("UPDATE TIAFutureScenario SET GrowthRate = @NewRate WHERE TIA_ID = @TIA_ID AND GrowthRate = @OldRate AND Year = @Year", synchroProjectModel.DatabaseMain.conSqlite);

            // Sets Selected on the scenarios of the TIA that match the year and exact rate;
            // qryClearSelectionTIAFutureScenario clears all of them.
            qryUpdSelection = new SqliteCommand("UPDATE TIAFutureScenario SET Selected = @pSel WHERE TIA_ID = @pTIA_ID AND Year = @pYear AND GrowthRate = @pRate", synchroProjectModel.DatabaseMain.conSqlite);

            // Renames a year by matching the old year and rate, with the same possible clash as
            // qryUpdRate.
            qryUpdYear = new SqliteCommand("UPDATE TIAFutureScenario SET Year = @NewYear WHERE TIA_ID = @TIA_ID AND Year = @OldYear AND GrowthRate = @Rate", synchroProjectModel.DatabaseMain.conSqlite);

            // Reads the view vw_CheckVolume for one TIA.
            qryVw_CheckVolume = new SqliteCommand("Select * from vw_CheckVolume where TIA_ID = @TIA_ID", synchroProjectModel.DatabaseMain.conSqlite);
        }
    }
}
