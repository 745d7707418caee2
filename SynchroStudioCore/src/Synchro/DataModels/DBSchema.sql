-- Schema of the session's in-memory TIA/trip-generation database (TdmMain runs it at start, as Properties.Resources.DBSchema).
-- Not in the source: written from the SQL that TdmTIA/TdmTG/TdmMain/SynTIAXmlModel run (TIADev's table as the code creates it).
DROP TABLE IF EXISTS [TIADev];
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
CREATE TABLE TIATripDist ([TIA_ID], [RouteID], [OriginID], [DrivewayID], [DevID], [Route], [TripPerc], [RecID] INTEGER PRIMARY KEY AUTOINCREMENT);
CREATE TABLE TIATotalVolume ([TIA_ID], [NodeID], [ApprID], [UTurnTIA], [L2TIA], [LeftTIA], [ThruTIA], [RightTIA], [R2TIA]);
CREATE TABLE TIAFutureScenario ([Selected], [TIA_ID], [Year], [GrowthRate], [RecID] INTEGER PRIMARY KEY AUTOINCREMENT);
CREATE TABLE TIADriveway ([TIA_ID], [DrivewayID], [DevID], [NodeID], [DrivewayDesc], [Approach], [RecID] INTEGER PRIMARY KEY AUTOINCREMENT);
CREATE TABLE TIAPassByAssn ([TIA_ID], [DrivewayID], [DevID], [NodeID], [ApprID], [DrivewayDesc], [Direction], [Volume], [RecID] INTEGER PRIMARY KEY AUTOINCREMENT);
CREATE TABLE TIAPassByVolumes ([TIA_ID], [DevID], [NodeID], [ApprID], [UTurnTIA], [L2TIA], [LeftTIA], [ThruTIA], [RightTIA], [R2TIA]);
CREATE TABLE TIATripAssn ([TIA_ID], [RouteID], [OriginID], [DrivewayID], [DevID], [Route], [Volume] INTEGER, [RecID] INTEGER PRIMARY KEY AUTOINCREMENT);
CREATE TABLE TIAVolume ([TIA_ID], [DevID], [RouteID], [NodeID], [ApprID], [UTurnInitial], [L2Initial], [LeftInitial], [ThruInitial], [RightInitial], [R2Initial]);
CREATE TABLE TIAOrigin ([TIA_ID], [OriginID], [DevID], [NodeID], [OriginDesc], [OriginVol], [RecID] INTEGER PRIMARY KEY AUTOINCREMENT);
CREATE TABLE TIAPassByDist ([TIA_ID], [DrivewayID], [DevID], [NodeID], [ApprID], [DrivewayDesc], [Direction], [PercInOut], [Omit], [RecID] INTEGER PRIMARY KEY AUTOINCREMENT);
CREATE TABLE TIAVols ([TIA_ID], [DevID], [NodeID], [ApprID], [UTurnTIA], [L2TIA], [LeftTIA], [ThruTIA], [RightTIA], [R2TIA]);
CREATE TABLE TIARouting ([RouteID] INTEGER PRIMARY KEY AUTOINCREMENT, [OriginID], [DrivewayID], [DevID], [TIA_ID], [Route], [Hide], [Define], [Inbound], [VolNodeID], [Vol], [PBNodeID]);
CREATE TABLE TIATripGen ([DevID], [TIA_ID], [InputEnterVol], [InputExitVol], [InputTotalVol], [PassByEnter], [PassByExit], [PassByVol], [TotalEnterVol], [TotalExitVol], [TotalVol]);
CREATE TABLE TIARoutePaths ([DevID], [TIA_ID], [RouteID], [NodeID], [RtOrder]);
CREATE TABLE TIALinkOD ([NodeID], [ApprID], [Direction], [FromVol]);
CREATE TABLE TIA ([ScenarioID], [RecID] INTEGER PRIMARY KEY AUTOINCREMENT);
CREATE TABLE LUGrid ([LandUseID], [ITECode], [LandUse], [Size], [Units], [Entering], [Exiting], [Total], [DevID], [TIA_ID]);
CREATE TABLE TotalGrid ([LineName], [Entering], [Exiting], [Total], [DevID], [TIA_ID]);
CREATE TABLE TIAData_Alternative ([AlternativeName], [CompDate], [DevID], [TIA_ID], [TGFileName], [AlternativeID]);
CREATE TABLE TIAData_PassBy ([AlternativeID], [PhaseID], [TimeFrameID], [Entering], [Exiting], [Total], [DevID], [TIA_ID]);
CREATE TABLE TIAData_Phase ([AlternativeID], [PhaseName], [CompDate], [DevID], [TIA_ID], [PhaseID]);
CREATE TABLE TIAData_LandUse ([AlternativeID], [PhaseID], [ITECode], [LandUseName], [Size], [Units], [Entering], [Exiting], [Total], [TripGenDBID], [DevID], [TIA_ID]);
CREATE TABLE TFAlt ([AlternativeID], [TimeFrameName], [DevID], [TIA_ID], [TimeFrameID]);
CREATE TABLE TFPhs ([TimeFrameId], [AlternativeID], [PhaseID], [TimeFrameName], [DevID], [TIA_ID]);
CREATE TABLE TFUp ([TimeFrameID], [AlternativeID], [UpToID], [TimeFrameName], [DevID], [TIA_ID]);
CREATE TABLE UpToLU ([UpToID], [AlternativeID], [ITECode], [LandUseName], [Size], [Units], [Entering], [Exiting], [Total], [DevID], [TIA_ID]);
CREATE TABLE LUVolume ([AlternativeID], [TimeFrameName], [Entering], [Exiting], [Total], [TripGenDBID], [DevID], [TIA_ID]);
CREATE TABLE Unadjusted ([AlternativeID], [PhaseID], [TimeFrameID], [Entering], [Exiting], [Total], [DevID], [TIA_ID]);
CREATE TABLE TIAData_InternalCapture ([AlternativeID], [PhaseID], [TimeFrameID], [Entering], [Exiting], [Total], [DevID], [TIA_ID]);
CREATE TABLE TotalVolume ([AlternativeID], [PhaseID], [TimeFrameID], [Entering], [Exiting], [Total], [DevID], [TIA_ID]);
CREATE TABLE TimeFrame ([TIA_ID]);
-- The TIA volumes of each approach, which SynTIAIntegrationDMUnit.GetDevelopmentVolumeFromDatabase reads (TDataModule2.qryGetTIAVolume).
CREATE VIEW vw_TIAVolume AS SELECT [TIA_ID], [NodeID], [ApprID], IFNULL(SUM([UTurnTIA]), 0) AS [UTurnVol], IFNULL(SUM([L2TIA]), 0) AS [L2Vol],
    IFNULL(SUM([LeftTIA]), 0) AS [LeftVol], IFNULL(SUM([ThruTIA]), 0) AS [ThruVol], IFNULL(SUM([RightTIA]), 0) AS [RightVol], IFNULL(SUM([R2TIA]), 0) AS [R2Vol]
    FROM TIATotalVolume GROUP BY [TIA_ID], [NodeID], [ApprID];
