/*
 * Keeps the map window in step with pending network changes by reading the network-level and
 * per-node change flags, working out which redraws are needed, and applying them to MapPanel1. It
 * first switches the live map background on or off from the project setting and the support and
 * licensing checks. It then widens the network extents around nodes that moved, and recomputes
 * extents and re-zooms after new-network or scenario changes. Selections whose node or approach no
 * longer exists are dropped, and the pass ends by repainting the map and refreshing the grid-info
 * buttons. Each flag test combines two SetOf values with * or - and compares the result against a
 * newly built empty set.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using Synchro.BingMaps;
using SynchroStudio.Graphics;
using NetManager = SynchroStudio.Graphics.TNetworkManager;
using SynchroStudio.Properties;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using System.Data.SqlTypes;
using System.Net.Http;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Mvvm.Native;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using DevExpress.XtraPrinting;
using System.Windows.Media.Media3D;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;

using viewBase;
namespace SynchroStudio.Synchro.Views
{
    public partial class SynMapFrm : SynParentChildForm, IViewFieldCallback
    {
        /// <summary>
        /// Runs the whole refresh in one pass: local flags collect what the change flags ask for,
        /// so extent recomputation, ZoomAll and PaintMap happen near the end rather than inside the
        /// node loop.
        /// </summary>
        public override void UpdateUI()
        {
            // Receives the 3D form of the network screen point in the extent-recompute block and
            // feeds MapPanel1.SetPos there.
            PointInfo pntGeoMax = new PointInfo();
            // Set by a scenario header change; it triggers the extent recompute and the final
            // ZoomAll.
            bool mISupRefresh = false;
            int inode = 0;
            CoreNode tnode = null;
            // Reused by both SetRange calls; top takes the largest Y and bottom the smallest Y.
            RectInfo rBnds = new RectInfo();

            bool bNetSizeChanged = false;
            bool bIsBackgroundInvalid = false;
            bool bPositionChanged = false;
            bool bDiagramRedraw = false;
            if (SynMainFrmModel.frmSynchroMain.IsSupportValid == true && CommonLicensingUnit.NotAllowedForLightMessage(false) == false)
            {
                if (((CoreNetwork)GetNet()).project.BackgroundMapType == eBackgroundMapType.bmtLive)
                {
                    // When the live background is already running, only its label visibility is
                    // synced with LiveBingLabelInvisible; otherwise it is enabled with that same
                    // visibility.
                    if (MapPanel1.LiveBackgroundEnabled)
                    {
                        MapPanel1.LiveBackgroundLabelVisible = !((CoreNetwork)GetNet()).project.LiveBingLabelInvisible;
                    }
                    else
                    {
                        MapPanel1.EnableLiveBackground(!((CoreNetwork)GetNet()).project.LiveBingLabelInvisible);
                    }
                }
                else
                {
                    if (MapPanel1.LiveBackgroundEnabled)
                    {
                        MapPanel1.DisableLiveBackground();
                    }
                }
            }
            else
            {
                // Without valid support, or when the light-license check blocks it, a running live
                // background is switched off whatever the project asks for.
                if (MapPanel1.LiveBackgroundEnabled)
                {
                    MapPanel1.DisableLiveBackground();
                }
            }
            bIsBackgroundInvalid = false;
            bNetSizeChanged = false;
            bPositionChanged = false;
            bDiagramRedraw = false;
            int tEC;
            SetOf<NetworkChangeEnumsSetEnum> tEmpty;
            SetOf<ChangeEnumsSetEnum> tNodeEmpty;
            // Margin kept between a moved node and the network edge; metric networks use 25000 and
            // others 10000.
            if (((CoreNetwork)GetNet()).mIsMetric)
            {
                tEC = 25000;
            }
            else
            {
                tEC = 10000;
            }
            // A new or reloaded network, or a scenario header change, makes the current selection
            // stale, so it is cleared and the map property form is reopened with no node.
            if (((CoreNetwork)GetNet()).networkScenario.mNetworkChangedFlags * (new SetOf<NetworkChangeEnumsSetEnum>( NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD, NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD, NetworkChangeEnumsSetEnum.NET_CHANGED_SCENARIO_HEADER, NetworkChangeEnumsSetEnum.NET_CHANGED_SCENARIO_HEADER)) != (tEmpty = new SetOf<NetworkChangeEnumsSetEnum>()))
            {
                mapSel = eMapSel.msNone;
                SelectedNodeID = 0;
                imultiSels.Clear();
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwMap, 0, 0, false, default(TFormView));
            }
            // The global network manager reloads its map settings when the network or active
            // scenario is replaced.
            if (((CoreNetwork)GetNet()).networkScenario.mNetworkChangedFlags * (new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD, NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO)) != (tEmpty = new SetOf<NetworkChangeEnumsSetEnum>()))
            {
                NetManager gNetManager = NetManagerHelper.gNetManager;
                gNetManager.LoadMapSettingsFromINI(false);
            }
            // A new network or active scenario switch invalidates the whole background; the nested
            // test then marks the network size as changed and turns off the diagram redraw and
            // support refresh, leaving the extent recompute below to rebuild the view.
            if (((CoreNetwork)GetNet()).networkScenario.mNetworkChangedFlags * (new SetOf<NetworkChangeEnumsSetEnum>( NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD, NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD, NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO)) != (tEmpty = new SetOf<NetworkChangeEnumsSetEnum>()))
            {
                InvalidateBackground(true); // (NUDOT) Eliminated True
                bDiagramRedraw = true;
                if (((CoreNetwork)GetNet()).networkScenario.mNetworkChangedFlags * (new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD, NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO)) != (tEmpty = new SetOf<NetworkChangeEnumsSetEnum>()))
                {
                    bNetSizeChanged = true;
                    bDiagramRedraw = false;
                    mISupRefresh = false;
                }
            }
            else
            {
                // Otherwise only incremental changes are handled, starting with the scenario
                // header and zoom flags and then each node's own flags.
                if (((CoreNetwork)GetNet()).networkScenario.mNetworkChangedFlags * (new SetOf<NetworkChangeEnumsSetEnum>( NetworkChangeEnumsSetEnum.NET_CHANGED_SCENARIO_HEADER, NetworkChangeEnumsSetEnum.NET_CHANGED_SCENARIO_HEADER)) != (tEmpty = new SetOf<NetworkChangeEnumsSetEnum>()))
                {
                    mISupRefresh = true;
                }
                if (((CoreNetwork)GetNet()).networkScenario.mNetworkChangedFlags * (new SetOf<NetworkChangeEnumsSetEnum>( NetworkChangeEnumsSetEnum.NET_CHANGED_ZOOM)) != (tEmpty = new SetOf<NetworkChangeEnumsSetEnum>()))
                {
                    InvalidateBackground(true);
                }
                // Node ids run from 1 up to and including mMaxNodeId; ids with no node come back
                // null and are skipped.
                for (inode = 1; inode <= ((CoreNetwork)GetNet()).mMaxNodeId; inode++)
                {
                    tnode = ((CoreNetwork)GetNet()).NetNode(inode);
                    if (!(tnode == null))
                    {
                        if (tnode.nodeScenario.mNodeChangedFlags * new SetOf<ChangeEnumsSetEnum>( ChangeEnumsSetEnum.dirMapView, ChangeEnumsSetEnum.dirMapView ) != (tNodeEmpty = new SetOf<ChangeEnumsSetEnum>()))
                        {
                            // Reset for each node, so SetRange is called only for nodes that
                            // actually pushed an edge out.
                            bPositionChanged = false;
                            // Each edge is pushed out to leave tEC around the node, even when the
                            // node is still inside but closer than tEC. Example: metric, mNetMinX
                            // 0, node x 10000: 10000 < 0 + 25000, so mNetMinX becomes 10000 -
                            // 25000 = -15000.
                            if (tnode.mCNodePoint.x < ((CoreNetwork)GetNet()).mNetMinX + tEC)
                            {
                                ((CoreNetwork)GetNet()).mNetMinX = tnode.mCNodePoint.x - tEC;
                                bPositionChanged = true;
                            }
                            if (tnode.mCNodePoint.x > ((CoreNetwork)GetNet()).mNetMaxX - tEC)
                            {
                                ((CoreNetwork)GetNet()).mNetMaxX = tnode.mCNodePoint.x + tEC;
                                bPositionChanged = true;
                            }
                            if (tnode.mCNodePoint.y < ((CoreNetwork)GetNet()).mNetMinY + tEC)
                            {
                                ((CoreNetwork)GetNet()).mNetMinY = tnode.mCNodePoint.y - tEC;
                                bPositionChanged = true;
                            }
                            if (tnode.mCNodePoint.y > ((CoreNetwork)GetNet()).mNetMaxY - tEC)
                            {
                                ((CoreNetwork)GetNet()).mNetMaxY = tnode.mCNodePoint.y + tEC;
                                bPositionChanged = true;
                            }
                            // The panel range follows the widened bounds at once, without waiting
                            // for FindExts.
                            if (bPositionChanged)
                            {
                                rBnds.L = ((CoreNetwork)GetNet()).mNetMinX;
                                rBnds.r = ((CoreNetwork)GetNet()).mNetMaxX;
                                rBnds.t = ((CoreNetwork)GetNet()).mNetMaxY;
                                rBnds.b = ((CoreNetwork)GetNet()).mNetMinY;
                                MapPanel1.SetRange(rBnds);
                            }
                            InvalidateBackground(true); // (NUDOT) Eliminated True
                            bDiagramRedraw = true;
                        }
                        // A moved node or one flagged dirNewInt needs both a background
                        // invalidation and a diagram redraw.
                        if (tnode.nodeScenario.mNodeChangedFlags * new SetOf<ChangeEnumsSetEnum>( ChangeEnumsSetEnum.dirMapView, ChangeEnumsSetEnum.dirNewInt, ChangeEnumsSetEnum.dirNewInt ) != (tNodeEmpty = new SetOf<ChangeEnumsSetEnum>()))
                        {
                            InvalidateBackground(true); // (NUDOT) Eliminated True
                            bDiagramRedraw = true;
                        }
                        // Signing, timing, load, phase and pedestrian changes affect the map only
                        // when a diagram type is shown, since they alter the drawn shapes.
                        if (tnode.nodeScenario.mNodeChangedFlags * new SetOf<ChangeEnumsSetEnum>( ChangeEnumsSetEnum.dirSigning, ChangeEnumsSetEnum.dirTiming, ChangeEnumsSetEnum.dirLoad, ChangeEnumsSetEnum.dirPhase, ChangeEnumsSetEnum.NODE_CHANGE_PED ) != (tNodeEmpty = new SetOf<ChangeEnumsSetEnum>()) && ((CoreNetwork)GetNet()).mMapDiagramType != eTextType.ttNone)
                        {
                            InvalidateBackground(true); // (NUDOT) Eliminated True - for displaying shapes
                        }
                        // Subtracting dirTrivial means any change other than a trivial one
                        // invalidates the background.
                        if (tnode.nodeScenario.mNodeChangedFlags - new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTrivial) != (tNodeEmpty = new SetOf<ChangeEnumsSetEnum>()))
                        {
                            InvalidateBackground(true); // (NUDOT) Eliminated True - for displaying the ints in the diagram
                        }
                        // Any flag at all, trivial ones included, marks the background invalid for
                        // the grid-info step below.
                        if (tnode.nodeScenario.mNodeChangedFlags != (tNodeEmpty = new SetOf<ChangeEnumsSetEnum>()))
                        {
                            bIsBackgroundInvalid = true;
                        }
                    }
                }
            }
            // Tested outside both branches, so a scenario header change still requests a support
            // refresh after the new-network path cleared mISupRefresh.
            if (((CoreNetwork)GetNet()).networkScenario.mNetworkChangedFlags * new SetOf<NetworkChangeEnumsSetEnum>( NetworkChangeEnumsSetEnum.NET_CHANGED_SCENARIO_HEADER ) != (tEmpty = new SetOf<NetworkChangeEnumsSetEnum>()))
            {
                mISupRefresh = true;
            }
            if (bNetSizeChanged | mISupRefresh)
            {
                // FindExts must run before the extents are read so the range and position use the
                // recomputed bounds; pt2to3 lifts the network screen point to 3D, and
                // mFeetPer4Points is passed to SetPos as the scale.
                InvalidateBackground(true); // (NUDOT) Eliminated True
                ((CoreNetwork)GetNet()).FindExts();
                rBnds.L = ((CoreNetwork)GetNet()).mNetMinX;
                rBnds.r = ((CoreNetwork)GetNet()).mNetMaxX;
                rBnds.t = ((CoreNetwork)GetNet()).mNetMaxY;
                rBnds.b = ((CoreNetwork)GetNet()).mNetMinY;
                SynchroStudioCore.Common.SupportClasses.linecalc6Unit.pt2to3(ref pntGeoMax, ((CoreNetwork)GetNet()).mNetworkScreenPoint);
                MapPanel1.SetPos(pntGeoMax, ((CoreNetwork)GetNet()).mFeetPer4Points);
                MapPanel1.SetRange(rBnds);
            }
            if (bIsBackgroundInvalid | bDiagramRedraw)
            {
                // After a diagram redraw, volume-balance and current-flow link info are switched
                // off through the main form by selecting giLinkNone.
                if (bDiagramRedraw && (((CoreNetwork)GetNet()).mMapLinkInfoType == eGridInfo.giVolBal || ((CoreNetwork)GetNet()).mMapLinkInfoType == eGridInfo.giCFCurrent))
                {
                    SynMainFrmModel.frmSynchroMain.GridInfoBtn(eGridInfo.giLinkNone);
                }
                else if (!(((CoreNetwork)GetNet()).mMapLinkInfoType == eGridInfo.giLinkNone && ((CoreNetwork)GetNet()).mMapNodeInfoType == eGridInfo.giNone))
                {
                    // In other cases the background is invalidated with false, and this is skipped
                    // when neither link nor node info is shown.
                    InvalidateBackground(false); // (NUDOT) Eliminated True
                }
            }
            if (mISupRefresh)
            {
                // Fits the whole network into view after its extents were recomputed for a
                // scenario header change.
                MapPanel1.ZoomAll();
            }
            // A node selection survives only while its node still exists.
            if (mapSel == eMapSel.msNode)
            {
                if (((CoreNetwork)GetNet()).NetNode(SelectedNodeID) == null)
                {
                    mapSel = eMapSel.msNone;
                }
            }
            else
            {
                if (mapSel == eMapSel.msLink || mapSel == eMapSel.msDiagram || mapSel == eMapSel.msSignal || mapSel == eMapSel.msDetector)
                {
                    // The || short-circuits, so GetAdjacentNodeId is never called on a missing
                    // node; an adjacent id of 0 means the selected approach no longer leads
                    // anywhere.
                    if (((CoreNetwork)GetNet()).NetNode(SelectedNodeID) == null || ((CoreNetwork)GetNet()).NetNode(SelectedNodeID).GetAdjacentNodeId(mSelectedApproachId) == 0)
                    {
                        mapSel = eMapSel.msNone;
                    }
                }
            }
            // The map is repainted when the panel was invalidated or when the volume diagram has
            // not been created yet.
            if (MapPanel1.Invalid)
            {
                PaintMap();
            }
            else
            {
                if (_volDiagram.IsDiagramCreated == false)
                {
                    PaintMap();
                }
            }
            // Grid-info buttons are refreshed last, after GridInfoBtn may have changed the link
            // info type above.
            SynMainFrmModel.frmSynchroMain.SetGridInfoBtns();
        }
    }
}
