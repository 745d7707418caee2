using System.ComponentModel;
using System.Data;
using AdditionalClasses;
using Microsoft.Data.Sqlite;
using SynMainDM;

namespace SynTIADM {
	public partial class TdmTIA : TDataModule, System.ComponentModel.INotifyPropertyChanged {

        #region Commands

        public SqliteCommand qryRecreateDevTable = new SqliteCommand(@"DROP TABLE IF EXISTS [TIADev];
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
            ", SynMainDMUnit.dmMain.conSqlite);
    public SqliteCommand qryTIAInsert = new SqliteCommand("INSERT INTO TIA (  ScenarioID ) VALUES (  @sID )", SynMainDMUnit.dmMain.conSqlite);
    public SqliteCommand qryGetTIAID = new SqliteCommand("SELECT RecID FROM TIA WHERE ScenarioID = @sID", SynMainDMUnit.dmMain.conSqlite);
    public SqliteCommand qryClearTIAByID = new SqliteCommand(@"      DELETE FROM TIATotalVolume       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAVols       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAVolume       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM UpToLU       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM Unadjusted       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TotalVolume       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TotalGrid       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TimeFrame       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIATripDist       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIATripAssn       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIARoutePaths       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIARouting       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAPassByDist       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAPassByAssn       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIADriveway       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAOrigin       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TFUp       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TFPhs       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TFAlt       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAData_PassBy       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM LUGrid       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAData_InternalCapture       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAData_LandUse       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM LUVolume       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAFutureScenario       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIATripGen       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAData_Phase       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAData_Alternative       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIAPassByVolumes       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIADev       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( TIA_ID = @TIA_ID ) THEN 1                          ELSE 0                     END;  
     DELETE FROM TIA       WHERE 1 = CASE WHEN @TIA_ID = -1 THEN 1                          WHEN ( @TIA_ID > -1 )
                            AND ( RecID = @TIA_ID ) THEN 1                          ELSE 0                     END;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDrivewayList = new SqliteCommand("SELECT * FROM [TIADriveway] WHERE [TIA_ID] = @pID AND [DEVID] = @pDID ", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryOriginList = new SqliteCommand("SELECT * FROM [TIAOrigin] WHERE [TIA_ID] = @pID AND [DEVID] = @pDID ", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetCurDriveways = new SqliteCommand("SELECT NodeID, DrivewayID FROM [TIADriveway] WHERE DevID = @pID AND TIA_ID = @pTIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDeleteDriveway = new SqliteCommand("DELETE FROM [TIADriveway] WHERE [NodeID] = @pID AND [TIA_ID] = @pPID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDeleteOrigin = new SqliteCommand("DELETE FROM [TIAOrigin] WHERE [NodeID] = @pID AND [TIA_ID] = @pPID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetDrivewayID = new SqliteCommand("SELECT [DrivewayID] FROM [TIADriveway] WHERE [NodeID] = @pID AND [DevID] = @pDevID AND [TIA_ID] = @pTIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetNextDrivewayID = new SqliteCommand("SELECT (MAX(DrivewayID) + 1) AS ID FROM [TIADriveway] WHERE [DevID] = @pDevID AND [TIA_ID] = @pTIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetNextOriginID = new SqliteCommand("SELECT (MAX(OriginID) + 1) AS ID FROM [TIAOrigin] WHERE [DevID] = @pDevID AND [TIA_ID] = @pTIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetCurOrigins = new SqliteCommand("SELECT NodeID, OriginID FROM [TIAOrigin] WHERE DevID = @pID AND TIA_ID = @pTIA_ID ", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetOriginID = new SqliteCommand("SELECT [OriginID] FROM [TIAOrigin] WHERE [NodeID] = @pID AND [DevID] = @pDevID AND [TIA_ID] = @pTIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetDrivewayNodeID = new SqliteCommand("SELECT DISTINCT NodeID FROM TIADriveway WHERE DrivewayID = @ID AND DevID = @pDevID AND TIA_ID = @pTIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetOriginNodeID = new SqliteCommand("SELECT DISTINCT NodeID FROM TIAOrigin WHERE OriginID = @ID AND DevID = @pDevID AND TIA_ID = @pTIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsertOrigin = new SqliteCommand(@"INSERT INTO [TIAOrigin] (  [TIA_ID], [OriginID], [DevID],   [NodeID], [OriginDesc], [OriginVol] )
VALUES (   @TIAID, @OriginId, @DevId,   @NodeId,
@OriginName, @OriginVol)", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsertDriveway = new SqliteCommand(@"INSERT INTO [TIADriveway](
  [TIA_ID],[DrivewayID],[DevID],
  [NodeID],[DrivewayDesc],[Approach])
VALUES(
  @TIAID,@DrivewayID,@DevID,
  @NodeId,@DrivewayName,@Appr)", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryDrivewayListRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryDrivewayListDrivewayDesc = new System.Data.DataColumn();
        public System.Data.DataColumn qryDrivewayListApproach = new System.Data.DataColumn();
        public System.Data.DataColumn qryOriginListRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryOriginListOriginDesc = new System.Data.DataColumn();
        public SqliteCommand qryDeleteOriginTIAInfo = new SqliteCommand("CREATE TABLE tempRoute AS SELECT [RouteID] FROM [TIARouting] WHERE [OriginID] = @OriginID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIAVolume]     WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripAssn]   WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripDist]   WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARoutePaths] WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARouting]    WHERE  [OriginID] = @OriginID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIAOrigin]     WHERE  [OriginID] = @OriginID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DROP TABLE tempRoute;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDeleteDrivewayTIAInfo = new SqliteCommand("CREATE TABLE tempRoute AS SELECT [RouteID] FROM [TIARouting] WHERE [DrivewayID] = @DrivewayID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIAVolume]     WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripAssn]   WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripDist]   WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARoutePaths] WHERE  [RouteID] IN (SELECT RouteID FROM tempRoute) AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARouting]    WHERE  [DrivewayID] = @DrivewayID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIADriveway]   WHERE  [DrivewayID] = @DrivewayID AND [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DROP TABLE tempRoute;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryClearRoute = new SqliteCommand("DELETE FROM TIARoutePaths WHERE RouteID = @RID AND DevID = @pDevID AND TIA_ID = @pTIAID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdateDevRouteMethod = new SqliteCommand("UPDATE TIADev SET RouteTime = @pRT WHERE DevID = @pID ", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetRoute = new SqliteCommand("SELECT NodeID, RtOrder FROM TIARoutePaths WHERE RouteID = @ID   AND DevID = @pDevID   AND TIA_ID = @pTIAID ORDER BY RtOrder ", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryIsRouteManual = new SqliteCommand("SELECT Define FROM TIARouting WHERE RouteID = @pID AND DevID = @pDevID AND TIA_ID = @pTIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetAllRoutesAndAssn = new SqliteCommand("SELECT r.[DevID], r.[RouteID], a.[Volume] FROM [TIARouting] r INNER JOIN [TIATripAssn] a ON a.[RouteID] = r.[RouteID] WHERE  r.[TIA_ID] = @pTID", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetAllRoutesAndAssnRouteID = new System.Data.DataColumn();
        public System.Data.DataColumn qryIsRouteManualDefine = new System.Data.DataColumn();
        public SqliteCommand qryFindRoute = new SqliteCommand("SELECT RouteID FROM TIARouting WHERE RouteID = @pID AND DevID = @pDevID AND TIA_ID = @pTIA_ID ", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetRoutesByDev = new SqliteCommand("SELECT * FROM TIARouting WHERE DevID = @pID AND TIA_ID = @pTID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdateTIARoute = new SqliteCommand("UPDATE [TIARouting] SET [VolNodeID] = @pVNode,     [PBNodeID] = @pPNode,     [Vol] = @pVol WHERE [RouteID] = @pID ", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetRouteByID = new SqliteCommand("SELECT * FROM TIARouting WHERE RouteID = @pID", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetRouteByIDRouteID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetRouteByIDRoute = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetRouteByIDHide = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetRouteByIDDefine = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetRouteByIDInbound = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetRoutesByDevRouteID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetRoutesByDevRoute = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetRoutesByDevHide = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetRoutesByDevDefine = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetRoutesByDevInbound = new System.Data.DataColumn();
        public SqliteCommand qryInsertXMLRoutes = new SqliteCommand("INSERT  INTO [TIARouting](  [OriginID],[DrivewayID],[DevID],[TIA_ID],  [Route],[Hide],[Define],[Inbound],  [VolNodeID],[Vol],[PBNodeID])VALUES(  @OriginID,@DrivewayID,@DevID,@TIA_ID,  @Route,@Hide,@Define,@Inbound,  @VolNodeID,@Vol,@PBNodeID)", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDelRouting = new SqliteCommand("DELETE FROM [TIAVolume]     WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripAssn]   WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIATripDist]   WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARoutePaths] WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID; DELETE FROM [TIARouting]    WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDeleteRoute = new SqliteCommand("DELETE FROM [TIAVolume] WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID AND       [RouteID] IN (    SELECT [RouteID] FROM [TIARouting] WHERE [OriginID] = @OriginID AND [DrivewayID] = @DrivewayID AND [Inbound] = @lnInbound AND [TIA_ID] = @TIA_ID AND [DevID] = @DevID     ); DELETE  FROM TIATripAssn WHERE DevID = @DevID AND TIA_ID = @TIA_ID AND       RouteID IN (    SELECT RouteID FROM [TIARouting] WHERE OriginID = @OriginID AND DrivewayID = @DrivewayID AND Inbound = @lnInbound AND TIA_ID = @TIA_ID AND DevID = @DevID     ); DELETE  FROM TIATripDist WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID AND       [RouteID] IN (    SELECT [RouteID] FROM [TIARouting] WHERE [OriginID] = @OriginID AND [DrivewayID] = @DrivewayID AND [Inbound] = @lnInbound AND [TIA_ID] = @TIA_ID AND [DevID] = @DevID     ); DELETE  FROM TIARoutePaths WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID AND       [RouteID] IN (    SELECT [RouteID] FROM [TIARouting] WHERE [OriginID] = @OriginID AND [DrivewayID] = @DrivewayID AND [Inbound] = @lnInbound AND [TIA_ID] = @TIA_ID AND [DevID] = @DevID     ); DELETE  FROM TIARouting WHERE [DevID] = @DevID AND [TIA_ID] = @TIA_ID AND       [RouteID] IN (    SELECT [RouteID] FROM [TIARouting] WHERE [OriginID] = @OriginID AND [DrivewayID] = @DrivewayID AND [Inbound] = @lnInbound AND [TIA_ID] = @TIA_ID AND [DevID] = @DevID     );", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsTIARoute = new SqliteCommand("INSERT INTO [TIARouting] (  [DevID], [TIA_ID], [OriginID], [DrivewayID], [Route], [Hide],   [Define], [Inbound], [VolNodeID], [Vol], [PBNodeID]) VALUES (  @DevID, @TIA_ID, @OriginID, @DrivewayID, @Route,  @Hide, @Define, @Inbound, @VolNodeID, @Vol, @PBNodeID );", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsRoutes = new SqliteCommand(@"INSERT INTO [TIARoutePaths](   [DevID], [TIA_ID], [RouteID], [NodeID], [RtOrder])
VALUES(   @DevID, @TIA_ID, @RouteID, @NodeID, @RtOrder);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetOriginDesc = new SqliteCommand("SELECT OriginDesc FROM TIAOrigin WHERE TIA_ID = @TIA_ID AND DevID = @DevId AND OriginID = @OriginID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetDrivewayDesc = new SqliteCommand("SELECT DrivewayDesc FROM TIADriveway WHERE TIA_ID = @TIA_ID AND DevID = @DevId AND DrivewayID = @DrivewayID;", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetOriginDescOriginDesc = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetDrivewayDescDrivewayDesc = new System.Data.DataColumn();
        public SqliteCommand qryInsPBPct = new SqliteCommand("INSERT INTO TIAPassByDist(  TIA_ID,DrivewayID,DevID,  NodeID,ApprID,DrivewayDesc,  Direction,PercInOut,Omit)VALUES(  @pTIA_ID, @pDrivewayID, @pDevID,  @pNodeID,@pApprID,@pDesc,  @pDir,@pPct,0);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryPathList = new SqliteCommand("SELECT * FROM TIARoutePaths WHERE RouteID = @pID ORDER BY RtOrder", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryPathListRecID = new System.Data.DataColumn();
        public SqliteCommand qryGetOriginsCount = new SqliteCommand("SELECT * FROM TIAOrigin WHERE TIA_ID = @TIA_Id AND DevId = @DevId", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetDrivewaysCount = new SqliteCommand("SELECT * FROM TIADriveway WHERE TIA_ID = @TIA_Id AND DevId = @DevId", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryCalcDist = new SqliteCommand("INSERT INTO TIATripDist(   TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route, TripPerc )          SELECT    TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route,   (CAST(100 * ((-1*@IncludeVolumeInbound )+1) AS FLOAT) + (CAST(vol*100*@IncludeVolumeInbound AS FLOAT) / CAST(@denominatorInbound AS FLOAT)))    FROM    TIARouting    WHERE   TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 1 AND Hide = 0;INSERT INTO TIATripDist(   TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route, TripPerc)SELECT  TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route,   (CAST(100 * ((-1*@IncludeVolumeOutbound)+1) AS FLOAT) + (CAST(vol*100*@IncludeVolumeOutbound AS FLOAT) / CAST(@denominatorOutbound AS FLOAT)))    FROM    TIARouting    WHERE   TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 0 AND Hide = 0;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDeleteTripDist = new SqliteCommand("DELETE FROM TIATripDist WHERE TIA_ID = @TIA_Id AND DevID = @DevID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInboundRouteCount = new SqliteCommand("SELECT * FROM TIARouting WHERE TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 1 AND Hide = 0", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryOutboundRouteCount = new SqliteCommand("SELECT * FROM TIARouting WHERE TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 0 AND Hide = 0", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInboundRouteVolume = new SqliteCommand("SELECT SUM(Vol) AS 'Volume' FROM TIARouting WHERE TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 1 AND Hide = 0", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryOutboundRouteVolume = new SqliteCommand("SELECT SUM(Vol) AS 'Volume' FROM TIARouting WHERE TIA_ID = @TIA_Id AND DevID = @DevID AND Inbound = 0 AND Hide = 0", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryTripAssnInbound = new SqliteCommand("SELECT    ta.RecID, ta.TIA_ID, ta.DevID, ta.RouteID, ta.OriginID , ta.DrivewayID, ta.Route, ta.Volume FROM      TIATripAssn ta JOIN      TIARouting r ON        ta.RouteID = r.RouteID WHERE     r.Inbound = 1 AND ta.DevID = @DevID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryTripAssnOutbound = new SqliteCommand("SELECT    ta.RecID, ta.TIA_ID, ta.DevID, ta.RouteID, ta.OriginID , ta.DrivewayID, ta.Route, ta.Volume FROM      TIATripAssn ta JOIN      TIARouting r ON        ta.RouteID = r.RouteID WHERE     r.Inbound = 0 AND ta.DevID = @DevID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryTripAssnXML = new SqliteCommand("INSERT INTO TIATripAssn(RouteID, OriginID, DrivewayID, DevID, TIA_ID, Route, Volume)VALUES(@RouteID, @OriginID, @DrivewayID, @DevID, @TIAID, @Route, @Vol);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryPBTripAssnXML = new SqliteCommand("INSERT INTO TIAPassByAssn (DrivewayID, DevID, TIA_ID, NodeID, ApprID, DrivewayDesc, Direction, Volume)VALUES( @DrivewayID, @DevID, @TIAID, @NodeID, @ApprID, @DriveDesc, @Direction, @Volume);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsTripAssign = new SqliteCommand(@"DELETE FROM TIATripAssn WHERE TIA_ID = @TIA_ID AND DevID = @DevID;
DELETE FROM TIAPassByAssn WHERE TIA_ID = @TIA_ID AND DevID = @DevID; 
INSERT INTO TIATripAssn
(
TIA_ID, RouteID, OriginID, DrivewayID, DevID,
Route, Volume
)
SELECT d.TIA_ID, d.RouteID, d.OriginID, d.DrivewayID, d.DevId, d.Route, 
  ROUND((d.TripPerc / CAST(100 AS FLOAT) ) * CAST(@TotalEnterVolume AS FLOAT), 0)
FROM TIATripDist d INNER JOIN TIARouting r ON 
     d.RouteID = r.[RouteID]
WHERE  r.Inbound = 1 AND r.Hide = 0 AND d.DevID = @DevID AND d.TIA_ID = @TIA_ID
ORDER BY d.RecID; 

INSERT INTO TIATripAssn
(
TIA_ID, RouteID, OriginID, DrivewayID,
DevID, Route, Volume
)
SELECT d.TIA_ID, d.RouteID, d.OriginID, d.DrivewayID,
  d.DevId, d.Route, 
  ROUND((d.TripPerc / CAST(100 AS FLOAT) ) * CAST(@TotalExitVolume AS FLOAT), 0)
FROM   TIATripDist d INNER JOIN TIARouting r ON 
       d.RouteID = r.[RouteID]
WHERE  r.Inbound = 0 AND r.Hide = 0 AND d.DevID = @DevID AND d.TIA_ID = @TIA_ID
ORDER BY d.RecID;
", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTotalEnterVolume = new SqliteCommand(@"SELECT TotalEnterVol FROM   TIATripGen WHERE  DevID = @DevID AND TIA_ID = @TIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTotalExitVolume = new SqliteCommand(@"SELECT TotalExitVol FROM   TIATripGen WHERE  DevID = @DevID AND TIA_ID = @TIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTotalPassByVolume = new SqliteCommand(@"SELECT PassByEnter FROM   TIATripGen WHERE  DevID = @DevID AND TIA_ID = @TIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDeleteTIATripAssn = new SqliteCommand("DELETE FROM TIATripAssn WHERE TIA_ID = @TIA_ID AND DevID = @DevID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDeleteTIAPassByAssn = new SqliteCommand("DELETE FROM TIAPassByAssn WHERE TIA_ID = @TIA_ID AND DevID = @DevID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetInboundCounter = new SqliteCommand(@"SELECT  * FROM TIATripDist d INNER JOIN TIARouting r ON      d.RouteID = r.RouteID WHERE   d.DevID = @DevID         AND d.TIA_ID = @TIA_ID        AND r.Inbound = 1        AND r.Hide = 0;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsertIntoTIATripAssnInbound = new SqliteCommand(@"INSERT INTO TIATripAssn(  TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route, Volume)SELECT @TIA_ID, d.RouteId, d.OriginID, d.DrivewayID, d.DevId, d.Route, ROUND(( d.TripPerc / CAST(100 AS FLOAT)) * CAST(@EnterValue AS FLOAT), 0) FROM TIATripDist d INNER JOIN TIARouting r ON d.RouteID = r.RouteID WHERE r.Inbound = 1 AND r.Hide = 0 AND d.DevID = @DevId AND d.TIA_ID = @TIA_ID AND d.RouteID > @RouteID ORDER BY d.[RecID] LIMIT 1; ", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsertTIAVols = new SqliteCommand("INSERT INTO TIAVols ( TIA_ID, DevID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA ) VALUES ( @pTID, @pDID, @pNID, @pAID, @pU, @pL2, @pL, @pTH, @pR, @pR2 );", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryClearTIAVols = new SqliteCommand("DELETE FROM TIAVols WHERE TIA_ID = @pTID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDelFutScen = new SqliteCommand("DELETE FROM TIAFutureScenario WHERE TIA_ID = @pTIA_ID AND Year = @pYear AND GrowthRate = @pRate", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetFutScen = new SqliteCommand(@"SELECT GrowthRate AS Rt, Year AS Yr FROM TIAFutureScenario WHERE Selected = 1 AND TIA_ID = @pTIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdSelection = new SqliteCommand("UPDATE TIAFutureScenario SET Selected = @pSel WHERE TIA_ID = @pTIA_ID AND Year = @pYear AND GrowthRate = @pRate", SynMainDMUnit.dmMain.conSqlite);
        public decimal qryGetFutScenRt = new decimal(0, 0, 0, false, 1);
        public SqliteCommand qryGetLastRouteId = new SqliteCommand(@"SELECT RouteID AS 'ROUTEID' FROM TIATripAssn Order By RecID desc;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetOutboundCounter = new SqliteCommand(@"SELECT  * FROM TIATripDist d INNER JOIN TIARouting r ON      d.RouteID = r.RouteID WHERE   d.DevID = @DevID         AND d.TIA_ID = @TIA_ID        AND r.Inbound = 0        AND r.Hide = 0;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsertIntoTIATripAssnOutbound = new SqliteCommand(@"INSERT INTO TIATripAssn(  TIA_ID, RouteID, OriginID, DrivewayID, DevID, Route, Volume)SELECT @TIA_ID, d.RouteId, d.OriginID, d.DrivewayID, d.DevId, d.Route, ROUND(( d.TripPerc / CAST(100 AS FLOAT)) * CAST(@ExitValue AS FLOAT), 0) FROM TIATripDist d INNER JOIN TIARouting r ON d.RouteID = r.RouteID WHERE r.Inbound = 0 AND r.Hide = 0 AND d.DevID = @DevId AND d.TIA_ID = @TIA_ID AND d.RouteID > @RouteID ORDER BY d.[RecID] LIMIT 1;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetPassbyCounter = new SqliteCommand(@"SELECT  * FROM TIAPassByDist WHERE DevID = @DevID AND TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsertIntoTIAPassByAssn = new SqliteCommand("INSERT INTO TIAPassByAssn ( TIA_ID, DrivewayID, DevID, NodeID, ApprID, DrivewayDesc, Direction, Volume )VALUES (@TIAID, @DrivewayID, @DevID, @NodeID, @ApprID, @DrivewayDesc, @Direction, @Volume)", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetLastRecIDTIAFromPassByDist = new SqliteCommand(@"SELECT RecID, Omit, PercInOut FROM TIAPassByDist WHERE DevID = @DevID AND [TIA_ID] = @TIA_ID AND RecID > @InputRecID ORDER BY [RecID] LIMIT 1;", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetLastRecIDTIAFromPassByDistRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetLastRecIDTIAFromPassByDistOmit = new System.Data.DataColumn();
        public decimal qryGetLastRecIDTIAFromPassByDistPercInOut = new decimal(0, 0, 0, false, 1);
        public SqliteCommand qryTripDistInbound = new SqliteCommand("SELECT td.RecID, td.TIA_ID, td.DevID, td.RouteID, td.OriginID, td.DrivewayID, td.Route, td.TripPerc FROM TIATripDist td JOIN TIARouting r ON td.RouteID = r.RouteID WHERE r.Inbound = 1 AND td.DevID = @DevID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryTripDistOutbound = new SqliteCommand("SELECT td.RecID, td.TIA_ID, td.DevID, td.RouteID, td.OriginID, td.DrivewayID, td.Route, td.TripPerc FROM TIATripDist td JOIN TIARouting r ON td.RouteID = r.RouteID WHERE r.Inbound = 0 AND td.DevID = @DevID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryTripDistXML = new SqliteCommand("INSERT INTO TIATripDist(RouteID,OriginID,DrivewayID,DevID,TIA_ID,Route,TripPerc)VALUES(@RouteID,@OriginID,@DrivewayID,@DevID,@TIAID,@Route,@TripPerc);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDeleteTIAPassByDist = new SqliteCommand("DELETE FROM TIAPassByDist WHERE TIA_ID = @TIA_ID AND DevID = @DevID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetCountDriveways = new SqliteCommand("SELECT * FROM TIADriveway WHERE DevID = @DevId AND TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetDrivewayInfo = new SqliteCommand(@"SELECT DrivewayID, NodeID, DrivewayDesc, Approach FROM TIADriveway WHERE DrivewayID > @InputDrivewayID AND DevID = @DevID AND TIA_ID = @TIA_ID ORDER BY DrivewayID LIMIT 1;", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetDrivewayInfoDrivewayDesc = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetDrivewayInfoApproach = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetCountDrivewaysRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetCountDrivewaysDrivewayDesc = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetCountDrivewaysApproach = new System.Data.DataColumn();
        public System.Data.DataColumn qryTripDistInboundRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryTripDistInboundRoute = new System.Data.DataColumn();
        public decimal qryTripDistInboundTripPerc = new decimal(0, 0, 0, false, 1);
        public System.Data.DataColumn qryTripDistOutboundRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryTripDistOutboundRoute = new System.Data.DataColumn();
        public decimal qryTripDistOutboundTripPerc = new decimal(0, 0, 0, false, 1);
        public SqliteCommand qryInsertPassByDist = new SqliteCommand("INSERT INTO TIAPassByDist(TIA_ID, DrivewayID, DevID, NodeID, ApprID, DrivewayDesc, Direction, PercInOut, Omit)VALUES(@TIA_ID, @DrivewayID, @DevID, @NodeID, @ApprID, @strDName, @strDir, 0, 0);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryPBTripDistXML = new SqliteCommand("INSERT INTO TIAPassByDist(      DrivewayID, DevID, TIA_ID, NodeID, ApprID, DrivewayDesc, Direction, PercInOut, Omit)VALUES(       @DrivewayID, @DevID, @TIAID, @NodeID, @ApprID, @DriveDesc, @Direction, @InOut, @Omit);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryLinkOD = new SqliteCommand("UPDATE TIALinkOD SET FromVol = @FromVol WHERE NodeID = @NodeID AND ApprID = @ApprID AND Direction = @Direction;  INSERT INTO TIALinkOD( NodeID, ApprID, Direction, FromVol) SELECT @NodeID, @ApprID, @Direction, @FromVol WHERE NOT EXISTS(SELECT 1 FROM TIALinkOD WHERE NodeID = @NodeID AND ApprID = @ApprID AND Direction = @Direction);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdateTripDistTripPerc = new SqliteCommand("UPDATE TIATripDist SET TripPerc = @TripPerc WHERE RecId = @RecId;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsFutScen = new SqliteCommand("INSERT INTO TIAFutureScenario(TIA_ID,Year,GrowthRate,Selected)VALUES( @TIA_ID, @Year, @Growth, @Selected)", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetNumberOfFutureScenarios = new SqliteCommand(@"SELECT * FROM TIAFutureScenario WHERE TIA_ID = @TIA_ID AND Year = @Year AND GrowthRate= @Rate;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdRate = new SqliteCommand("UPDATE TIAFutureScenario SET GrowthRate = @NewRate WHERE TIA_ID = @TIA_ID AND GrowthRate = @OldRate AND Year = @Year", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdYear = new SqliteCommand("UPDATE TIAFutureScenario SET Year = @NewYear WHERE TIA_ID = @TIA_ID AND Year = @OldYear AND GrowthRate = @Rate", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDelFutureScenarioByRecID = new SqliteCommand("DELETE FROM TIAFutureScenario WHERE RecID = @RecID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetNodeIDFromTIATotalVolume = new SqliteCommand(@"SELECT DISTINCT NodeID FROM TIATotalVolume WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsertIntoTIAVolume = new SqliteCommand(@"INSERT INTO TIAVolume(TIA_ID, DevID, [RouteID], [NodeID], [ApprID], [UTurnInitial], [L2Initial], [LeftInitial], [ThruInitial], [RightInitial], [R2Initial])VALUES (@TIA_ID, @DevID, @RouteID, @NodeID, @ApprID, @UTurnInitial, @L2Initial, @LeftInitial, @ThruInitial, @RightInitial, @R2Initial);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsertIntoTIAPassByVolume = new SqliteCommand(@"INSERT INTO TIAPassByVolumes ( TIA_ID, DevID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA)VALUES (@TIA_ID, @DevID, @NodeID, @ApprID, @UTurnTIA, @L2TIA, @LeftTIA, @ThruTIA, @RightTIA, @R2TIA);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetFutureInfo = new SqliteCommand(@"SELECT Selected, GrowthRate, Year FROM TIAFutureScenario WHERE TIA_ID = @TIA_ID ORDER BY Year, GrowthRate", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetFutureInfoSelected = new System.Data.DataColumn();
        public decimal qryGetFutureInfoGrowthRate = new decimal(0, 0, 0, false, 1);
        public SqliteCommand qryInsManualTG = new SqliteCommand(@"  INSERT INTO TIATripGen  (   DevID,   TIA_ID,   InputEnterVol,   InputExitVol,   InputTotalVol,   PassByEnter,   PassByExit,   PassByVol,   TotalEnterVol,   TotalExitVol,   TotalVol  )  VALUES  (   @DevID,   @TIAID,   @InputEnter,   @InputExit,   @InputTotal,   @PBEnter,   @PBExit,   @PBVol,   @TotalEnter,   @TotalExit,   @Total  )", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTG = new SqliteCommand(@"SELECT TIA_ID FROM TIATripGen WHERE DevID = @DevID AND TIA_ID = @TIAID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdateManualTG = new SqliteCommand(@"UPDATE TIATripGen SET   InputEnterVol = @InputEnter,InputExitVol = @InputExit,InputTotalVol = @InputTotal,PassByEnter = @PBEnter,PassByExit = @PBExit,PassByVol = @PBVol,TotalEnterVol = @TotalEnter,TotalExitVol = @TotalExit,TotalVol = @Total WHERE DevID = @DevID AND TIA_ID = @TIAID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsTIAInitialVolumes = new SqliteCommand(@"-- Pre conditon@ TempPossibleMovements  has already been created and populated with necessary data. 
Create TEMPORARY TABLE TempTIARouting AS      SELECT    *      FROM      ( SELECT    RouteID, OriginID, r.DrivewayID, r.DevID, r.TIA_ID, Route, Hide, Define, Inbound, VolNodeID                  FROM      TIARouting r                  WHERE     r.TIA_ID = @TIA_ID                            AND Inbound = 1);CREATE TEMPORARY TABLE TempTIAVolume AS      SELECT    *      FROM      ( SELECT    r.TIA_ID, r.DevID, r.RouteID, p.NodeID, p.Appr,                            CASE WHEN p.Move = 'LN_U_TURN' THEN p.PHFVol                                 ELSE 0                            END AS UTurnInitial,                            CASE WHEN p.Move = 'LN_LEFT_TURN_2' THEN p.PHFVol                                 ELSE 0                            END AS L2Initial,                            CASE WHEN p.Move = 'LN_LEFT_TURN' THEN p.PHFVol                                 ELSE 0                            END AS LeftInitial,                            CASE WHEN p.Move = 'LN_THRU' THEN p.PHFVol                                 ELSE 0                            END AS ThruInitial,                            CASE WHEN p.Move = 'LN_RIGHT_TURN' THEN p.PHFVol                                 ELSE 0                            END AS RightInitial,                            CASE WHEN p.Move = 'LN_RIGHT_TURN_2' THEN p.PHFVol                                 ELSE 0                            END AS R2Initial                  FROM      TempPossibleMovements p                  JOIN      TempTIARouting r                  ON        p.NodeID = r.VolNodeID                  WHERE     r.TIA_ID = @TIA_ID);DELETE FROM TIAVolume WHERE TIA_ID = @TIA_ID;INSERT INTO TIAVolume(TIA_ID, DevID, RouteID, NodeID, ApprID, UTurnInitial, L2Initial, LeftInitial, ThruInitial, RightInitial, R2Initial)SELECT TIA_ID, DevID, RouteID, NodeID, Appr, UTurnInitial, L2Initial, LeftInitial, ThruInitial, RightInitial, R2Initial FROM TempTIAVolume;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetCountFromPassByDistPerDev = new SqliteCommand(@"SELECT DrivewayID, NodeID, ApprID, DrivewayDesc, Direction, PercInOut, Omit FROM TIAPassByDist WHERE DevID = @DevID AND TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDeleteFromTIAPassByVolumes = new SqliteCommand(@"DELETE FROM TIAPassByVolumes WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetDrivewayData = new SqliteCommand(@"SELECT * FROM TIADriveway dw INNER JOIN TIADev dv ON dw.TIA_ID = dv.TIA_ID AND dw.DevID = dv.DevID WHERE dw.TIA_ID = @TIA_ID AND dv.Include = 1 AND dv.TIAData_PassBy = 1", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryClearSelectionTIAFutureScenario = new SqliteCommand(@"UPDATE TIAFutureScenario SET Selected = 0 WHERE TIA_ID = @TIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIAFutureScenarioInfo = new SqliteCommand(@"SELECT TIA_ID, Year, GrowthRate, Selected FROM TIAFutureScenario WHERE TIA_ID = @TIA_ID AND Selected = 1", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdatePassByTIADev = new SqliteCommand(@"UPDATE TIADev SET TIAData_PassBy = @PassBy WHERE  TIA_ID = @TIA_ID AND DevID = @DevID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetDrivewayTIADrivewayInfo = new SqliteCommand("SELECT DISTINCT D.DrivewayID, R.PBNodeID FROM TIADriveway D INNER JOIN TIARouting R ON D.TIA_ID = R.TIA_ID AND D.DevID = R.DevID AND D.DrivewayID = R.DrivewayID WHERE D.DevID = @DevID AND D.DrivewayID = @DrivewayID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetSumOfPercInOut = new SqliteCommand("SELECT SUM(PercInOut) as \"PercTotal::FLOAT\" FROM TIAPassByDist WHERE Omit = 0 AND DevID = @DevID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdateDefineTIARouting = new SqliteCommand("UPDATE TIARouting SET Define = 0 WHERE Define = 1 AND RouteID = @RouteID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdateRouteTime = new SqliteCommand("UPDATE TIADev SET RouteTime = @RouteTime WHERE TIA_ID = @TIA_ID AND DevID = @DevID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qrySetVolumeTIARouting = new SqliteCommand("UPDATE TIARouting SET Vol = @Vol WHERE RouteID = @RouteID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qrySetTIAVolumeUTurn = new SqliteCommand("UPDATE TIAVolume SET UTurnInitial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND UTurnInitial = @InitVol", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qrySetTIAVolumeL2 = new SqliteCommand("UPDATE TIAVolume SET L2Initial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND L2Initial = @InitVol", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qrySetTIAVolumeLeft = new SqliteCommand("UPDATE TIAVolume SET LeftInitial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND LeftInitial = @InitVol", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qrySetTIAVolumeThru = new SqliteCommand("UPDATE TIAVolume SET ThruInitial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND ThruInitial = @InitVol", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qrySetTIAVolumeR2 = new SqliteCommand("UPDATE TIAVolume SET R2Initial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND R2Initial = @InitVol", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qrySetTIAVolumeRight = new SqliteCommand("UPDATE TIAVolume SET RightInitial = @Vol WHERE NodeID = @NodeID AND ApprID = @ApprID AND RightInitial = @InitVol", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetVolumeFromTIARouting = new SqliteCommand("SELECT Vol FROM TIARouting WHERE TIA_ID = @TIA_ID AND DevID = @DevID AND RouteID = @RouteID ", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTGFileName = new SqliteCommand("SELECT TGFilename FROM TIADev WHERE TIA_ID = @TIA_ID AND DevID = @DevID", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetTGFilenameTGFileName = new System.Data.DataColumn();
        public SqliteCommand qryGetFutureScenario = new SqliteCommand(@"SELECT RecID FROM TIAFutureScenario WHERE Year = @Year AND GrowthRate = @Rate AND TIA_ID = @TIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetFutureScenarioRecID = new System.Data.DataColumn();
        public SqliteCommand qryCalcSumVolume = new SqliteCommand("CREATE TEMPORARY TABLE combinedVolumes AS SELECT  P.TIA_ID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA FROM    TIAPassByVolumes P INNER JOIN TIADev D ON      p.DevID = D.DevID WHERE   D.Include = 1 AND D.TIAData_PassBy = 1 AND d.TIA_ID = @TIA_ID; INSERT  INTO combinedVolumes SELECT  V.TIA_ID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA FROM    TIAVols V INNER JOIN TIADev D ON      V.DevID = D.DevID WHERE   D.Include = 1 AND d.TIA_ID = @TIA_ID; /* 3. Delete any volumes for current TIA ID, */ DELETE  FROM TIATotalVolume WHERE   TIA_ID = @TIA_ID; /* 4. Sum the above results into the TIA */ INSERT  INTO TIATotalVolume (TIA_ID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA) SELECT  TIA_ID, NodeID, ApprID, SUM(UTurnTIA), SUM(L2TIA), SUM(LeftTIA), SUM(ThruTIA), SUM(RightTIA), SUM(R2TIA) FROM    combinedVolumes GROUP BY TIA_ID, NodeID, ApprID; DROP TABLE combinedVolumes;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryCreatePossibleMovementsTable = new SqliteCommand("CREATE TABLE IF NOT EXISTS TempPossibleMovements (FromNode INTEGER, NodeID INTEGER, ToNode INTEGER, Appr INTEGER, Move VarChar(20), DELAY REAl, PHFVol INTEGER);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsertPossibleMovements = new SqliteCommand("INSERT INTO TempPossibleMovements (FromNode, NodeID, ToNode, Appr, MOVE, DELAY, PHFVol)VALUES(@FromNode, @NodeID, @ToNode, @Appr, @Move, @Delay, @PHFVol);", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryInsTIAPBVolumesNoRoute = new SqliteCommand(@"CREATE TEMPORARY TABLE TempTIAPassByAssn AS SELECT * FROM (  SELECT RecID, TIA_ID, DrivewayID, DevID, NodeID, ApprID, DrivewayDesc, Direction, Volume        FROM TIAPassByAssn        WHERE TIA_ID = @TIA_ID); CREATE TEMPORARY TABLE TempConnectorNodePerPassByNode AS SELECT * FROM ( SELECT  DISTINCT TIA_ID, DevID, @PassByNodeId AS PassByNodeID, @ConnectorNodeId AS ConnectorNodeID       FROM TempTIAPassByAssn);CREATE TEMPORARY TABLE TempDrivewayPBNodeID AS SELECT * FROM (  SELECT DISTINCT PA.TIA_ID, PA.DevID, NodeID, ApprID, @PassByNodeId AS PassByNodeID        FROM TempTIAPassByAssn PA        WHERE NodeID = @PassByNodeId);CREATE TEMPORARY TABLE TempPassByNodeIDPerDriveWayID AS SELECT * FROM (  SELECT TIA_ID, DevID, NodeID AS DriveWayID, PassByNodeID        FROM TempDrivewayPBNodeID        GROUP BY TIA_ID, DevID, NodeID, PassByNodeID);CREATE TEMPORARY TABLE TempInBoundPassByMovement AS SELECT * FROM (  SELECT a.TIA_ID, a.DevID, pm.FromNode, pm.NodeID, pm.ToNode, pm.Appr, pm.MOVE,                 CAST('IN' AS VARCHAR(4)) AS TableType, A.Volume        FROM      TempTIAPassByAssn A        JOIN      TempPassByNodeIDPerDriveWayID P        ON        a.TIA_ID = p.TIA_ID                  AND a.DevID = p.DevID                  AND a.NodeID = p.DriveWayID        JOIN      TempConnectorNodePerPassByNode c        ON        p.TIA_ID = c.TIA_ID                  AND p.DevID = c.DevID                  AND p.PassByNodeID = c.PassByNodeID        JOIN      TempPossibleMovements PM        ON        a.ApprID = PM.Appr                  AND c.PassByNodeID = PM.ToNode                  AND c.ConnectorNodeID = PM.NodeID);CREATE TEMPORARY TABLE TempThruPassByMovement AS SELECT * FROM (  SELECT i.TIA_ID, i.DevID, pm.FromNode, pm.NodeID, pm.ToNode, pm.Appr, pm.MOVE,                 CAST('THRU' AS VARCHAR(4)) AS TableType, ( I.Volume * -1 ) AS Volume        FROM      TempInBoundPassByMovement I        JOIN      TempPossibleMovements PM        ON        I.FromNode = PM.FromNode                  AND I.NodeID = PM.NodeID                  AND PM.MOVE = 'LN_THRU');CREATE TEMPORARY TABLE TempOutBoundPassByMovement AS SELECT * FROM (  SELECT I.TIA_ID, I.DevID, pm.FromNode, pm.NodeID, pm.ToNode, pm.Appr, pm.MOVE,                 CAST('OUT' AS VARCHAR(4)) AS TableType , I.Volume        FROM      TempInBoundPassByMovement I        JOIN      TempThruPassByMovement Thru        ON        I.TIA_ID = Thru.TIA_ID                  AND I.DevID = Thru.DevID                  AND I.FromNode = Thru.FromNode                  AND I.NodeID = Thru.NodeID        JOIN      TempPossibleMovements pm        ON        I.ToNode = PM.FromNode                  AND I.NodeID = PM.NodeID                  AND Thru.ToNode = PM.ToNode);CREATE TEMPORARY TABLE TempPassByMovements AS SELECT    *      FROM      ( SELECT I.TIA_ID AS TIA_ID, I.DevID AS DevID, I.FromNode AS FromNode, I.NodeID, I.ToNode AS ToNode, I.TableType, I.Volume            FROM      TempInBoundPassByMovement I); INSERT INTO TempPassByMovements SELECT OUT.TIA_ID AS TIA_ID, OUT.DevID AS DevID, OUT.FromNode, OUT.NodeID, OUT.ToNode, OUT.TableType, OUT.Volume FROM    TempOutBoundPassByMovement OUT;   INSERT INTO TempPassByMovements SELECT THRU.TIA_ID AS TIA_ID, THRU.DevID AS DevID, THRU.FromNode, THRU.NodeID, THRU.ToNode, THRU.TableType, THRU.Volume FROM    TempThruPassByMovement THRU; CREATE TEMPORARY TABLE TempPassByVolumes AS SELECT * FROM (SELECT    P.TIA_ID, P.DevID, P.NodeID, PM.Appr,                CASE WHEN ( PM.MOVE = 'LN_U_TURN' ) THEN P.Volume                     ELSE 0                END AS UTurnTIA ,                CASE WHEN ( PM.MOVE = 'LN_LEFT_TURN_2' )                     THEN P.Volume                     ELSE 0                END AS L2TIA ,                CASE WHEN ( PM.MOVE = 'LN_LEFT_TURN' )                     THEN P.Volume                     ELSE 0                END AS LeftTIA ,                CASE WHEN ( PM.MOVE = 'LN_THRU' ) THEN P.Volume                     ELSE 0                END AS ThruTIA ,                CASE WHEN ( PM.MOVE = 'LN_RIGHT_TURN' )                     THEN P.Volume                     ELSE 0                END AS RightTIA ,                CASE WHEN ( PM.MOVE = 'LN_RIGHT_TURN_2' )                     THEN P.Volume                     ELSE 0                END AS R2TIA            FROM      TempPassByMovements P            JOIN      TempPossibleMovements PM            ON        P.FromNode = PM.FromNode                AND P.NodeID = PM.NodeID                AND P.ToNode = PM.ToNode);INSERT INTO  TIAPassByVolumes (TIA_ID, DevID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA) SELECT TIA_ID, DevID, NodeID, Appr, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA FROM TempPassByVolumes;DROP TABLE TempPassByVolumes; DROP TABLE TempPassByMovements; DROP TABLE TempOutBoundPassByMovement; DROP TABLE TempThruPassByMovement; DROP TABLE TempInBoundPassByMovement; DROP TABLE TempPassByNodeIDPerDriveWayID; DROP TABLE TempDrivewayPBNodeID; DROP TABLE TempConnectorNodePerPassByNode; DROP TABLE TempTIAPassByAssn; DROP TABLE TempPossibleMovements;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIAPassByVolumes = new SqliteCommand(@"SELECT * FROM TIAPassByVolumes WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetTIAPassByVolumesRecID = new System.Data.DataColumn();
        public SqliteCommand qryGetTIAVolume = new SqliteCommand(@"SELECT * FROM TIAVolume WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetTIAVolumeRecID = new System.Data.DataColumn();
        public SqliteCommand qrySetTIAVols = new SqliteCommand(@"INSERT INTO TIAVols (TIA_ID, DevID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA) VALUES (@TIA_ID, @DevID, @NodeID, @ApprID, @UTurnTIA, @L2TIA, @LeftTIA, @ThruTIA, @RightTIA, @R2TIA)", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIADev = new SqliteCommand("SELECT * FROM TIADev WHERE TIA_ID = @TIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetTIADevDevID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevName = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevDesc = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevOwner = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevDesigner = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevEngineer = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevBuilder = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevAnalyst = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevODate = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevADate = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevInclude = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevRouteTime = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevTGFileName = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADevTIAData_PassBy = new System.Data.DataColumn();
        public SqliteCommand qryGetTIATripGen = new SqliteCommand(@"SELECT * FROM TIATripGen WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIAOrigin = new SqliteCommand(@"SELECT * FROM TIAOrigin WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIADriveway = new SqliteCommand(@"SELECT * FROM TIADriveway WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIARouting = new SqliteCommand(@"SELECT * FROM TIARouting WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIARoutePaths = new SqliteCommand(@"SELECT * FROM TIARoutePaths WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIATripDist = new SqliteCommand(@"SELECT * FROM TIATripDist WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIAPassByDist = new SqliteCommand(@"SELECT * FROM TIAPassByDist WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIATripAssn = new SqliteCommand(@"SELECT * FROM TIATripAssn WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIAPassByAssn = new SqliteCommand(@"SELECT * FROM TIAPassByAssn WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIAFutureScenario = new SqliteCommand(@"SELECT * FROM TIAFutureScenario WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryGetTIAVols = new SqliteCommand(@"SELECT * FROM TIAVols WHERE TIA_ID = @TIA_ID;", SynMainDMUnit.dmMain.conSqlite);
        public System.Data.DataColumn qryGetTIATripGenRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIAOriginRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIAOriginOriginDesc = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADrivewayRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADrivewayDrivewayDesc = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIADrivewayApproach = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIARoutingRouteID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIARoutingRoute = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIARoutingHide = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIARoutingDefine = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIARoutingInbound = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIARoutePathsRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIATripDistRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIATripDistRoute = new System.Data.DataColumn();
        public decimal qryGetTIATripDistTripPerc = new decimal(0, 0, 0, false, 1);
        public System.Data.DataColumn qryGetTIAPassByDistRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIAPassByDistDrivewayDesc = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIAPassByDistDirection = new System.Data.DataColumn();
        public decimal qryGetTIAPassByDistPercInOut = new decimal(0, 0, 0, false, 1);
        public System.Data.DataColumn qryGetTIAPassByDistOmit = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIATripAssnRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIATripAssnRoute = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIAPassByAssnRecID = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIAPassByAssnDrivewayDesc = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIAPassByAssnDirection = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIAFutureScenarioRecID = new System.Data.DataColumn();
        public decimal qryGetTIAFutureScenarioGrowthRate = new decimal(0, 0, 0, false, 1);
        public System.Data.DataColumn qryGetTIAFutureScenarioSelected = new System.Data.DataColumn();
        public System.Data.DataColumn qryGetTIAVolsRecID = new System.Data.DataColumn();
        public SqliteCommand qryGetManualTG = new SqliteCommand("SELECT * FROM TIATripGen WHERE [DevID] = @pID AND [TIA_ID] = @pTIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDropTemps = new SqliteCommand("DROP TABLE TempTIARouting;DROP TABLE TempTIAVolume;DROP TABLE TempPossibleMovements;", SynMainDMUnit.dmMain.conSqlite);
        public decimal qryGetSumOfPercInOutPercTotal = new decimal(0, 0, 0, false, 1);
        public SqliteCommand qryClearAllTIA = new SqliteCommand(@"      DELETE    FROM TIATotalVolume;      DELETE    FROM TIAVols;      DELETE    FROM TIAVolume;      DELETE    FROM UpToLU;      DELETE    FROM Unadjusted;      DELETE    FROM TotalVolume;      DELETE    FROM TotalGrid;      DELETE    FROM TimeFrame;      DELETE    FROM TIATripDist;      DELETE    FROM TIATripAssn;      DELETE    FROM TIARoutePaths;      DELETE    FROM TIARouting;      DELETE    FROM TIAPassByDist;      DELETE    FROM TIAPassByAssn;      DELETE    FROM TIADriveway;      DELETE    FROM TIAOrigin;      DELETE    FROM TFUp;      DELETE    FROM TFPhs;      DELETE    FROM TFAlt;      DELETE    FROM TIAData_PassBy;      DELETE    FROM LUGrid;      DELETE    FROM TIAData_InternalCapture;      DELETE    FROM TIAData_LandUse;      DELETE    FROM LUVolume;      DELETE    FROM TIAFutureScenario;      DELETE    FROM TIATripGen;      DELETE    FROM TIAData_Phase;      DELETE    FROM TIAData_Alternative;      DELETE    FROM TIAPassByVolumes;      DELETE    FROM TIADev;      DELETE    FROM TIA;", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryVw_CheckVolume = new SqliteCommand(@"Select * from vw_CheckVolume where TIA_ID = @TIA_ID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryLoadTblOrigin = new SqliteCommand("SELECT * FROM TIAOrigin ", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdateTblOrigin = new SqliteCommand(@"UPDATE TIAOrigin SET TIA_ID = @TIA_ID, 	 OriginID = @OriginID, 	 DevID = @DevID, 	 NodeID = @NodeID, 	 OriginDesc = @OriginDesc, 	 OriginVol = @OriginVol WHERE RecID = @RecID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDeleteRowTblOrigin = new SqliteCommand("DELETE FROM TIAOrigin WHERE RecID = @RecID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryLoadTblDriveway = new SqliteCommand("SELECT * FROM TIADriveway ", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdateTblDriveway = new SqliteCommand(@"UPDATE TIADriveway SET TIA_ID = @TIA_ID, 	 DrivewayID = @DrivewayID, 	 DevID = @DevID, 	 NodeID = @NodeID, 	 DrivewayDesc = @DrivewayDesc, 	 Approach = @Approach WHERE RecID = @RecID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryDeleteRowTblDriveway = new SqliteCommand("DELETE FROM TIADriveway WHERE RecID = @RecID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryLoadTblRouting = new SqliteCommand("SELECT * FROM TIARouting", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdateTblRouting = new SqliteCommand(@"UPDATE TIARouting SET OriginID = @OriginID, 	 DrivewayID = @DrivewayID, 	 DevID = @DevID, 	 TIA_ID = @TIA_ID, 	 Route = @Route, 	 Hide = @Hide, 	 Define = @Define, 	 Inbound = @Inbound, 	 VolNodeID = @VolNodeID, 	 Vol = @Vol, 	 PBNodeID = @PBNodeID WHERE RouteID = @RouteID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryLoadTblPBDist = new SqliteCommand("SELECT * FROM TIAPassByDist", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdateTblPBDist = new SqliteCommand(@"UPDATE TIAPassByDist SET TIA_ID = @TIA_ID, 	 DrivewayID = @DrivewayID, 	 DevID = @DevID, 	 NodeID = @NodeID, 	 ApprID = @ApprID, 	 DrivewayDesc = @DrivewayDesc, 	 Direction = @Direction, 	 PercInOut = @PercInOut, 	 Omit = @Omit WHERE RecID = @RecID", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryLoadTblPBAssn = new SqliteCommand("SELECT * FROM TIAPassByAssn", SynMainDMUnit.dmMain.conSqlite);
        public SqliteCommand qryUpdateTblPBAssn = new SqliteCommand(@"UPDATE TIAPassByAssn SET TIA_ID = @TIA_ID, 	 DrivewayID = @DrivewayID, 	 DevID = @DevID, 	 NodeID = @NodeID, 	 ApprID = @ApprID, 	 DrivewayDesc = @DrivewayDesc, 	 Direction = @Direction, 	 Volume = @Volume WHERE RecID = @RecID", SynMainDMUnit.dmMain.conSqlite);

        internal string FScenarioID = string.Empty;
        #endregion

	public TdmTIA() {
		this.DataModuleCreate(null);
        this.tblOrigin = new System.Data.DataTable();
        this.tblOrigin.RowDeleting += new System.Data.DataRowChangeEventHandler(this.TblOrigin_RowDeleting);
        this.tblOriginRecID = new System.Data.DataColumn("RecID", typeof(int));
        this.tblOrigin.Columns.Add(this.tblOriginRecID);
        this.tblOriginTIA_ID = new System.Data.DataColumn("TIA_ID", typeof(int));
        this.tblOrigin.Columns.Add(this.tblOriginTIA_ID);
        this.tblOriginOriginID = new System.Data.DataColumn("OriginID", typeof(int));
        this.tblOrigin.Columns.Add(this.tblOriginOriginID);
        this.tblOriginDevID = new System.Data.DataColumn("DevID", typeof(int));
        this.tblOrigin.Columns.Add(this.tblOriginDevID);
        this.tblOriginNodeID = new System.Data.DataColumn("NodeID", typeof(int));
        this.tblOrigin.Columns.Add(this.tblOriginNodeID);
        this.tblOriginOriginDesc = new System.Data.DataColumn("OriginDesc", typeof(string));
        this.tblOrigin.Columns.Add(this.tblOriginOriginDesc);
        this.tblOriginOriginVol = new System.Data.DataColumn("OriginVol", typeof(int));
        this.tblOrigin.Columns.Add(this.tblOriginOriginVol);
        this.tblOrigin.PrimaryKey = new System.Data.DataColumn[] {
                this.tblOrigin.Columns[0]};
        this.tblDriveway = new System.Data.DataTable();
        this.tblDriveway.RowDeleting += new System.Data.DataRowChangeEventHandler(this.TblDriveway_RowDeleting);
        this.tblDrivewayRecID = new System.Data.DataColumn("RecID", typeof(int));
        this.tblDriveway.Columns.Add(this.tblDrivewayRecID);
        this.tblDrivewayTIA_ID = new System.Data.DataColumn("TIA_ID", typeof(int));
        this.tblDriveway.Columns.Add(this.tblDrivewayTIA_ID);
        this.tblDrivewayDrivewayID = new System.Data.DataColumn("DrivewayID", typeof(int));
        this.tblDriveway.Columns.Add(this.tblDrivewayDrivewayID);
        this.tblDrivewayDevID = new System.Data.DataColumn("DevID", typeof(int));
        this.tblDriveway.Columns.Add(this.tblDrivewayDevID);
        this.tblDrivewayNodeID = new System.Data.DataColumn("NodeID", typeof(int));
        this.tblDriveway.Columns.Add(this.tblDrivewayNodeID);
        this.tblDrivewayDrivewayDesc = new System.Data.DataColumn("DrivewayDesc", typeof(string));
        this.tblDriveway.Columns.Add(this.tblDrivewayDrivewayDesc);
        this.tblDrivewayApproach = new System.Data.DataColumn("Approach", typeof(string));
        this.tblDriveway.Columns.Add(this.tblDrivewayApproach);
        this.tblDriveway.PrimaryKey = new System.Data.DataColumn[] {
                this.tblDriveway.Columns[0]};
        this.tblRouting = new System.Data.DataTable();
        this.tblRouting.Columns.Add("RouteID", typeof(int));
        this.tblRouting.Columns.Add("OriginID", typeof(int));
        this.tblRouting.Columns.Add("DrivewayID", typeof(int));
        this.tblRouting.Columns.Add("DevID", typeof(int));
        this.tblRouting.Columns.Add("TIA_ID", typeof(int));
        this.tblRouting.Columns.Add("Route", typeof(string));
        this.tblRouting.Columns.Add("Hide", typeof(bool));
        this.tblRouting.Columns.Add("Define", typeof(bool));
        this.tblRouting.Columns.Add("Inbound", typeof(bool));
        this.tblRouting.Columns.Add("VolNodeID", typeof(int));
        this.tblRouting.Columns.Add("Vol", typeof(int));
        this.tblRouting.Columns.Add("PBNodeID", typeof(int));
        this.tblRouting.PrimaryKey = new System.Data.DataColumn[] {
                this.tblRouting.Columns[0]};
        this.tblPBDist = new System.Data.DataTable();
        this.tblPBDist.Columns.Add("RecID", typeof(int));
        this.tblPBDist.Columns.Add("TIA_ID", typeof(int));
        this.tblPBDist.Columns.Add("DrivewayID", typeof(int));
        this.tblPBDist.Columns.Add("DevID", typeof(int));
        this.tblPBDist.Columns.Add("NodeID", typeof(int));
        this.tblPBDist.Columns.Add("ApprID", typeof(int));
        this.tblPBDist.Columns.Add("DrivewayDesc", typeof(string));
        this.tblPBDist.Columns.Add("Direction", typeof(string));
        this.tblPBDist.Columns.Add("PercInOut", typeof(float));
        this.tblPBDist.Columns.Add("Omit", typeof(bool));
        this.tblPBDist.PrimaryKey = new System.Data.DataColumn[] {
                this.tblPBDist.Columns[0]};
        this.tblTripDistInbound = new System.Data.DataTable();
        this.tblTripDistInbound.Columns.Add("RecID", typeof(int));
        this.tblTripDistInbound.Columns.Add("TIA_ID", typeof(int));
        this.tblTripDistInbound.Columns.Add("DevID", typeof(int));
        this.tblTripDistInbound.Columns.Add("RouteID", typeof(int));
        this.tblTripDistInbound.Columns.Add("OriginID", typeof(int));
        this.tblTripDistInbound.Columns.Add("DrivewayID", typeof(int));
        this.tblTripDistInbound.Columns.Add("Route", typeof(string));
        this.tblTripDistInbound.Columns.Add("TripPerc", typeof(float));
        this.tblTripDistInbound.PrimaryKey = new System.Data.DataColumn[] {
                this.tblTripDistInbound.Columns[0]};
        this.tblTripDistOutbound = new System.Data.DataTable();
        this.tblTripDistOutbound.Columns.Add("RecID", typeof(int));
        this.tblTripDistOutbound.Columns.Add("TIA_ID", typeof(int));
        this.tblTripDistOutbound.Columns.Add("DevID", typeof(int));
        this.tblTripDistOutbound.Columns.Add("RouteID", typeof(int));
        this.tblTripDistOutbound.Columns.Add("OriginID", typeof(int));
        this.tblTripDistOutbound.Columns.Add("DrivewayID", typeof(int));
        this.tblTripDistOutbound.Columns.Add("Route", typeof(string));
        this.tblTripDistOutbound.Columns.Add("TripPerc", typeof(float));
        this.tblTripDistOutbound.PrimaryKey = new System.Data.DataColumn[] {
                this.tblTripDistOutbound.Columns[0]};
        this.tblPBAssn = new System.Data.DataTable();
        this.tblPBAssn.Columns.Add("RecID", typeof(int));
        this.tblPBAssn.Columns.Add("TIA_ID", typeof(int));
        this.tblPBAssn.Columns.Add("DrivewayID", typeof(int));
        this.tblPBAssn.Columns.Add("DevID", typeof(int));
        this.tblPBAssn.Columns.Add("NodeID", typeof(int));
        this.tblPBAssn.Columns.Add("ApprID", typeof(int));
        this.tblPBAssn.Columns.Add("DrivewayDesc", typeof(string));
        this.tblPBAssn.Columns.Add("Direction", typeof(string));
        this.tblPBAssn.Columns.Add("Volume", typeof(int));
        this.tblPBAssn.PrimaryKey = new System.Data.DataColumn[] {
                this.tblPBAssn.Columns[0]};
        this.tblTripAssnInbound = new System.Data.DataTable();
        this.tblTripAssnInbound.Columns.Add("RecID", typeof(int));
        this.tblTripAssnInbound.Columns.Add("TIA_ID", typeof(int));
        this.tblTripAssnInbound.Columns.Add("DevID", typeof(int));
        this.tblTripAssnInbound.Columns.Add("RouteID", typeof(int));
        this.tblTripAssnInbound.Columns.Add("OriginID", typeof(int));
        this.tblTripAssnInbound.Columns.Add("DrivewayID", typeof(int));
        this.tblTripAssnInbound.Columns.Add("Route", typeof(string));
        this.tblTripAssnInbound.Columns.Add("Volume", typeof(int));
        this.tblTripAssnInbound.PrimaryKey = new System.Data.DataColumn[] {
                this.tblTripAssnInbound.Columns[0]};
        this.tblTripAssnOutbound = new System.Data.DataTable();
        this.tblTripAssnOutbound.Columns.Add("RecID", typeof(int));
        this.tblTripAssnOutbound.Columns.Add("TIA_ID", typeof(int));
        this.tblTripAssnOutbound.Columns.Add("DevID", typeof(int));
        this.tblTripAssnOutbound.Columns.Add("RouteID", typeof(int));
        this.tblTripAssnOutbound.Columns.Add("OriginID", typeof(int));
        this.tblTripAssnOutbound.Columns.Add("DrivewayID", typeof(int));
        this.tblTripAssnOutbound.Columns.Add("Route", typeof(string));
        this.tblTripAssnOutbound.Columns.Add("Volume", typeof(int));
        this.tblTripAssnOutbound.PrimaryKey = new System.Data.DataColumn[] {
                this.tblTripAssnOutbound.Columns[0]};
    }
  }
}
