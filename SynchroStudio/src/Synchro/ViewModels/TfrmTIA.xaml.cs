/*
 * Declares, inside a partial Window class, a set of private delegate types and public value-type
 * structs, grouped under region names. Many of the delegates pass results back through ref
 * parameters rather than return values, so the callee writes flags, volumes, movements or node
 * counts into variables the caller owns. Nothing here holds state or runs; the declarations only
 * fix signatures and field layouts.
 */
using System.Windows;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views.TIA
{
    public partial class TfrmTIA : Window
    {
        #region Delegates

        #region Form Create - DoFillNetworkMemory

        private delegate void FormCreate_SetupPanels();

        private delegate void FormCreate_GetDefaults();

        private delegate void FormCreate_CheckTIA();

        private delegate void FormCreate_ClearDistTotals();

        #endregion

        #region Form Close - DoCommonCommands

        /// <summary>
        /// Takes a long ID and a bool and returns nothing, so any outcome must come through side
        /// effects.
        /// </summary>
        private delegate void spdRtCloseClick_SaveDevRouteMethod(long ID, bool Method);

        #endregion

        #region Paint TIA Map - DoCommonCommands

        private delegate void DoPaintTIAMap_PaintHighlights(WorldInfo PaintHighlights_wi);

        private delegate void DoPaintTIAMap_HighlightPossibleDriveways();

        private delegate void DoPaintTIAMap_HighlightPossibleOrigins();

        private delegate void DoPaintTIAMap_DrawNodeHighlights();

        private delegate void DoPaintTIAMap_DrawSelectedNodes();

        private delegate void DoPaintTIAMap_DrawManualRoute();

        private delegate void DoPaintTIAMap_DrawRoute(long ID);

        private delegate void DoPaintTIAMap_DrawOrigins(long ID);

        private delegate void DoPaintTIAMap_DrawDriveways(long ID);

        /// <summary>
        /// Value type, so assigning or passing it copies NodeID and P1 together; it has the same
        /// layout as DrawRoute_RouteNodes but is a separate type, so values do not convert between
        /// the two implicitly.
        /// </summary>
        public struct DrawManualRoute_RouteNodes
        {
            public int NodeID;
            public PointInfo P1;
        }

        public struct DrawRoute_RouteNodes
        {
            public int NodeID;
            public PointInfo P1;
        }

        private delegate void DoPaintTIAMap_FindPossibleDriveways();

        private delegate void DoPaintTIAMap_FindPossibleOrigins();

        /// <summary>
        /// The only delegate in this region with a result: a bool for an ID and DevID pair.
        /// </summary>
        private delegate bool DoPaintTIAMap_DoesRouteExist(long ID, long DevID);

        #endregion

        #region Create Route - DoCreateRoute

        private delegate void DoCreateRoute_UpdateTIARoute(long ID, long Vid, long Pid, long V);

        #endregion

        #region Volumes To Be Sent Back To Synchro - DoCommonCommands

        private delegate void DoCalcVolumesToBeSentBackToSynchro_RollupVolumes();

        #endregion

        #region Test CalcRouteExistence - DoCommonCommands

        /// <summary>
        /// Bundles the five values that DoCalcRoutes_GetRouteDetails takes: origin, driveway and
        /// inbound as inputs, and Hide and Define as the values written back.
        /// </summary>
        public struct DoCalcRoutes_RouteDetails
        {
            public long OriginID;
            public long DrivewayID;
            public bool Hide;
            public bool Define;
            public bool Inbound;
        }

        /// <summary>
        /// Hide and Define are ref, so the callee's writes land in the caller's variables; the
        /// caller must assign them first, because ref arguments need definite assignment.
        /// </summary>
        private delegate void DoCalcRoutes_GetRouteDetails(ref bool GetRouteDetails_bHide,
            ref bool GetRouteDetails_bDefine, long Orig, long Drive, bool Inb);

        #endregion

        #region TIA Update Volumes - DoCommonCommands

        /// <summary>
        /// Same fields as DoCalcRoutes_RouteDetails plus RouteID, matching the extra ref long Rt in
        /// the delegate below.
        /// </summary>
        public struct DoUpdateVolumes_RouteDetails
        {
            public long RouteID;
            public long OriginID;
            public long DrivewayID;
            public bool Hide;
            public bool Define;
            public bool Inbound;
        }

        /// <summary>
        /// Like DoCalcRoutes_GetRouteDetails, but ref long Rt lets the callee also report a route
        /// ID.
        /// </summary>
        private delegate void DoUpdateVolumes_GetRouteDetails(ref bool GetRouteDetails_bHide,
            ref bool GetRouteDetails_bDefine, long Orig, long Drive, bool Inb, ref long Rt);

        #endregion

        #region TIA Route Volumes - DoCommonCommands

        private delegate void DoUpdVol_DoUpdateTIAVolume(long RouteID, long Vol);

        /// <summary>
        /// This and the next five delegates share one signature yet are distinct types: a method
        /// group fits any of them, but an instance of one cannot be assigned to another.
        /// </summary>
        private delegate void DoUpdVol_DoUpdateMoveVol_L(long RouteID, long NodeID, long ApprID, long InitVol, long Vol);

        private delegate void DoUpdVol_DoUpdateMoveVol_L2(long RouteID, long NodeID, long ApprID, long InitVol, long Vol);

        private delegate void DoUpdVol_DoUpdateMoveVol_T(long RouteID, long NodeID, long ApprID, long InitVol, long Vol);

        private delegate void DoUpdVol_DoUpdateMoveVol_U(long RouteID, long NodeID, long ApprID, long InitVol, long Vol);

        private delegate void DoUpdVol_DoUpdateMoveVol_R(long RouteID, long NodeID, long ApprID, long InitVol, long Vol);

        private delegate void DoUpdVol_DoUpdateMoveVol_R2(long RouteID, long NodeID, long ApprID, long InitVol, long Vol);

        /// <summary>
        /// Vol is ref, so the volume comes back through the caller's variable rather than a return
        /// value.
        /// </summary>
        private delegate void DoUpdVol_DoGetInitialVolume(long DevID, long RouteID, ref long Vol);

        #endregion

        #region DistributeRouteVolume - DoCommonCommands

        /// <summary>
        /// Direction and approach are written back through ref; the three node IDs are inputs only.
        /// </summary>
        private delegate void
            DoDistributeRouteVolume_GetMovement(ref DirectionEnum GetMovement_Move, ref long GetMovement_Appr,
                long GetMovement_node1, long GetMovement_node2, long GetMovement_node3);

        #endregion

        #region BuildRouteMap - DoCommonCommands

        /// <summary>
        /// Both counts come back through ref ints, so the caller's variables must be assigned
        /// before the call.
        /// </summary>
        private delegate void DoBuildRouteMap_GetNumberOfNodes(ref int ext, ref int Int);

        private delegate int DoBuildRouteMap_GetInternalNodeData(int numbernodes);

        private delegate int DoBuildRouteMap_GetExternalNodeData(int numbernodes);

        private delegate void DoBuildRouteMap_GetMovementTimeAndDist();

        #endregion

        #region IsApproachValidPassBy - DoCommonCommands

        private delegate int DoIsApproachValidPassBy_GetReverseApproachId(int GetReverseApproachId_iApprID);

        private delegate bool DoIsApproachValidPassBy_DoesMovementExist(int iFromNodeID, int iThruNodeID, int iToNodeID);

        #endregion

        #region CalculatePassBy - DoCommonCommands

        /// <summary>
        /// HandleZeroVolume below takes the identical parameter list; only the delegate type tells
        /// them apart.
        /// </summary>
        private delegate void DoCalculatePassBy_CalculatePBPct(long CalculatePBPct_DrivewayID, long CalculatePBPct_DevID,
            long NodeID,
            long CalculatePBPct_PBNodeID, string CalculatePBPct_ApprStr, string Desc);

        private delegate void DoCalculatePassBy_HandleZeroVolume(long HandleZeroVolume_DrivewayID,
            long HandleZeroVolume_DevID,
            long NodeID, long HandleZeroVolume_PBNodeID, string HandleZeroVolume_ApprStr, string Desc);

        private delegate void DoCalculatePassBy_CalculatePBTotal(string CalculatePBTotal_ApprStr,
            long CalculatePBTotal_PBNodeID);

        #endregion

        #region Events

        /// <summary>
        /// Returns an int count for a long ID.
        /// </summary>
        private delegate int dxVolDistBarButtonClick_GetTripDistRecCnt(long aDevID);

        private delegate void
            dxTripAssignBarButtonClick_PopulateScenarioData(object PopulateScenarioData_Sender);

        private delegate int DoPassByExists_GetConnectorApprID(int aDrivewayNodeID);

        private delegate void DoScenarioControls_UpdateScenarioRadioButtons();

        #endregion

        #endregion
    }
}
