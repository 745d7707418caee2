/*
 * Decides which child form of the main window (the map or one of the node, approach, signal,
 * project or markup editors) is shown, and keeps the shared frame state in step with it. That
 * state is the frame node and approach, the multi-selection list, the current artery and zone, and
 * the current grid cell. DoOpenPropertyForm coerces the requested form type to one that fits the
 * target node, creates child forms on first use in FChildForms, shows the chosen form and hides
 * the others, then refreshes the map, toolbar and panels. If the new form fails to prepare, it
 * reopens the previous form instead. DoUpdateMapNodeApproach and DoSelectInts change the same
 * frame fields from the map side, and DoSetCurrentCell records the grid cursor that property forms
 * jump to.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Ribbon;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using Synchro.ATMS.Integration;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Factories;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models;
using ControlTypeEnum = SynchroStudioCore.Common.SupportClasses.ControlTypeEnum;
using Control = System.Windows.Controls.Control;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynMainFrm
    {
        /// <summary>
        /// node_id -1 means "reuse the current frame node and approach", and fvUseCurrent resolves
        /// to full screen or side panel from FChildFormIsFullScreen. The order is: resolve
        /// defaults, save the frame, redirect node-less requests, size the container, validate the
        /// form type, create forms as needed, show or prepare the form, update the frame, then hide
        /// the others and refresh, or fall back to the previous form.
        /// </summary>
        public void DoOpenPropertyForm(eChildWindow aFormType, int node_id = -1, int approach_id = 0, bool save_frame = true, TFormView aFormView = TFormView.fvUseCurrent)
        {
            try
            {
                // arChildFormTypes is read at cw - 1 while the instance is stored at cw.
                // FChildForms is therefore indexed directly by the enum value, and the code treats
                // slot 1 as the map.
                void DoInitChild(eChildWindow cw)
                {
                    var childForm = (SynParentChildForm)Activator.CreateInstance(SynMainFrmModel.arChildFormTypes[(int)cw - 1]);
                    this.FChildForms[(int)cw] = childForm;
                    // The map is docked in the center with no margin; every other child form goes
                    // into the left dock.
                    if (cw == eChildWindow.cwMap)
                    {
                        childForm.SetOwnerForm(null, this.ChildCenterDock);
                        childForm.Margin = new Thickness(0d);
                        return;
                    }
                    childForm.SetOwnerForm(null, this.ChildLeftDock);
                }

                // Works in two passes over the captured aFormType, node_id and approach_id. The
                // first pass settles the approach for node-level forms. The second replaces the
                // requested form with one that fits the node's kind, for example a SignalForm
                // request on a CoreUnsig intersection becomes UnsigForm.
                void DoValidateFormType()
                {
                    switch (aFormType)
                    {
                        case eChildWindow.NodeForm:
                        case eChildWindow.ApproachForm:
                        case eChildWindow.SignalForm:
                        case eChildWindow.UnsigForm:
                        case eChildWindow.TimPlanForm:
                        case eChildWindow.PhaseForm:
                        case eChildWindow.OptionForm:
                        case eChildWindow.ChannelForm:
                        case eChildWindow.TimingForm:
                        case eChildWindow.VolumeForm:
                        case eChildWindow.LaneForm:
                        case eChildWindow.PhasingForm:
                        case eChildWindow.ITSForm:
                        case eChildWindow.RailForm:
                        case eChildWindow.PedTimingForm:
                        case eChildWindow.VarSchForm:
                        case eChildWindow.PermLockForm:
                        case eChildWindow.ATCForm:
                        case eChildWindow.StageTransitionForm:
                        case eChildWindow.OverlapForm:
                        case eChildWindow.DetectorForm:
                        case eChildWindow.SimulationForm:
                        case eChildWindow.BikeForm:
                        case eChildWindow.ControllerForm:
                        case eChildWindow.NotesForm:
                        case eChildWindow.Axis3dForm:
                            if (node_id == 0)
                            {
                                aFormType = eChildWindow.ProjectForm;
                            }
                            // A side panel with no approach borrows the remembered column
                            // approach. If that approach has no adjacent node, or the node is
                            // missing (the ?? 0 case), the request falls back to ProjectForm with
                            // no approach.
                            if (aFormView == TFormView.fvSidePanel)
                            {
                                if (approach_id == 0)
                                {
                                    approach_id = this.FCurColApproachId;
                                    if ((this.LoadedProject.ActiveNetwork.NetNode(node_id)?.GetAdjacentNodeId(approach_id) ?? 0) == 0)
                                    {
                                        aFormType = eChildWindow.ProjectForm;
                                        approach_id = 0;
                                    }
                                }
                            }
                            else if ((aFormView == TFormView.fvFullScreen) && (approach_id > 0))
                            {
                                // In full screen, the requested approach becomes the remembered
                                // column and is cleared, so the form is bound to the node alone.
                                this.FCurColApproachId = approach_id;
                                approach_id = 0;
                            }
                            break;
                    }
                    switch (aFormType)
                    {
                        case eChildWindow.ApproachForm:
                            {
                                // Any request on a node that is not an intersection falls back to
                                // NodeForm.
                                var node = this.LoadedProject.ActiveNetwork.NetNode(node_id);
                                if (!node.IsIntersection())
                                {
                                    aFormType = eChildWindow.NodeForm;
                                }
                            }
                            break;
                        case eChildWindow.SignalForm:
                        case eChildWindow.UnsigForm:
                            {
                                var node = this.LoadedProject.ActiveNetwork.NetNode(node_id);
                                if (!node.IsIntersection())
                                {
                                    aFormType = eChildWindow.NodeForm;
                                }
                                // The checks run in sequence, so the final type follows the node's
                                // class: a CoreSignal ends on SignalForm and a CoreUnsig on
                                // UnsigForm, whichever of the two was asked for.
                                if (node.IsIntersection() && (node is CoreSignal))
                                {
                                    aFormType = eChildWindow.SignalForm;
                                }
                                if (node.IsIntersection() && (node is CoreUnsig))
                                {
                                    aFormType = eChildWindow.UnsigForm;
                                }
                            }
                            break;
                        case eChildWindow.TimPlanForm:
                        case eChildWindow.PhaseForm:
                        case eChildWindow.PhasingForm:
                        case eChildWindow.ATCForm:
                        case eChildWindow.ControllerForm:
                        case eChildWindow.Axis3dForm:
                            {
                                // These forms need a signalized intersection; any other
                                // intersection is sent to UnsigForm.
                                var node = this.LoadedProject.ActiveNetwork.NetNode(node_id);
                                if (!node.IsIntersection())
                                {
                                    aFormType = eChildWindow.NodeForm;
                                }
                                else if (!(node is CoreSignal))
                                {
                                    aFormType = eChildWindow.UnsigForm;
                                }
                            }
                            break;
                        case eChildWindow.ChannelForm:
                        case eChildWindow.RailForm:
                        case eChildWindow.OverlapForm:
                            {
                                // Circle-controller intersections keep the requested channel, rail
                                // or overlap form. Any other intersection is sent to UnsigForm or
                                // SignalForm by its class.
                                var node = this.LoadedProject.ActiveNetwork.NetNode(node_id);
                                if (!node.IsIntersection())
                                {
                                    aFormType = eChildWindow.NodeForm;
                                }
                                else if (node.nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                                {
                                    if (node is CoreUnsig)
                                    {
                                        aFormType = eChildWindow.UnsigForm;
                                    }
                                    else if (node is CoreSignal)
                                    {
                                        aFormType = eChildWindow.SignalForm;
                                    }
                                }
                            }
                            break;
                        case eChildWindow.TimingForm:
                        case eChildWindow.VolumeForm:
                        case eChildWindow.LaneForm:
                        case eChildWindow.PedTimingForm:
                        case eChildWindow.VarSchForm:
                        case eChildWindow.PermLockForm:
                        case eChildWindow.DetectorForm:
                        case eChildWindow.SimulationForm:
                        case eChildWindow.BikeForm:
                            {
                                // The requested form is kept only for a CoreUnsig whose type is
                                // UNSIGNALLED_CONTROLLER_TYPE. Otherwise a circle controller goes
                                // to UnsigForm and everything else to SignalForm, for example a
                                // VolumeForm request on a CoreSignal becomes SignalForm.
                                var node = this.LoadedProject.ActiveNetwork.NetNode(node_id);
                                if (!node.IsIntersection())
                                {
                                    aFormType = eChildWindow.NodeForm;
                                }
                                else if (!((node is CoreUnsig) && (node.nodeScenario.mUnsigNodeType == ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE)))
                                {
                                    if (node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                                    {
                                        aFormType = eChildWindow.UnsigForm;
                                    }
                                    else
                                    {
                                        aFormType = eChildWindow.SignalForm;
                                    }
                                }
                            }
                            break;
                        case eChildWindow.MarkupForm:
                            // Markup without a current artery needs a node or an approach: node 0,
                            // or a non-intersection node with no approach, shows the map instead.
                            if (this.FCurrentArt == string.Empty)
                            {
                                if (node_id == 0)
                                {
                                    aFormType = eChildWindow.cwMap;
                                }
                                else if (!this.LoadedProject.ActiveNetwork.NetNode(node_id).IsIntersection() && (approach_id == 0))
                                {
                                    aFormType = eChildWindow.cwMap;
                                }
                            }
                            break;
                    }
                }

                // p stays true unless the chosen form reports it could not prepare; false triggers
                // the fallback to the previous form at the end.
                bool p = true;
                // Recorded before anything changes, so the fallback can return to the form that
                // was showing.
                this.FPreviousFormType = this.FCurrentFormType;
                if (node_id == -1)
                {
                    node_id = this.FFrameNodeId;
                    approach_id = this.FFrameApproachId;
                }
                if (aFormView == TFormView.fvUseCurrent)
                {
                    if (this.FChildFormIsFullScreen)
                    {
                        aFormView = TFormView.fvFullScreen;
                    }
                    else
                    {
                        aFormView = TFormView.fvSidePanel;
                    }
                }
                // Runs before the frame fields or the form change, so it acts on the outgoing
                // frame's state.
                if (save_frame)
                {
                    this.DoFrameSaveData();
                }
                // With no node, only the project-level forms survive, and only while nodes are
                // multi-selected. Markup, frame and multi forms are exempt. Example: ProjectForm
                // with node 0 and an empty selection list becomes cwMap.
                if ((node_id == 0) && (aFormType != eChildWindow.MarkupForm) && (aFormType != eChildWindow.FrameForm) && (aFormType != eChildWindow.MultiForm))
                {
                    if (((((aFormType != eChildWindow.ProjectForm) && (aFormType != eChildWindow.SystemForm)) && ((aFormType != eChildWindow.CoordForm) && (aFormType != eChildWindow.PlanningForm))) && ((aFormType != eChildWindow.TripGenForm) && (aFormType != eChildWindow.SynBuildModeForm)) && ((aFormType != eChildWindow.CorridorForm) && (aFormType != eChildWindow.ScenarioForm))) || (this.FSelectedNodeIdList.Count <= 0))
                    {
                        aFormType = eChildWindow.cwMap;
                    }
                }
                // Project-level forms are shown only as a side panel. When a node and an approach
                // are both set, the last node-level form the user chose (FUserFormType) is opened
                // instead.
                if ((((aFormType == eChildWindow.ProjectForm) || (aFormType == eChildWindow.SystemForm)) || ((aFormType == eChildWindow.CoordForm) || (aFormType == eChildWindow.PlanningForm))) || ((aFormType == eChildWindow.TripGenForm) || (aFormType == eChildWindow.SynBuildModeForm)) || ((aFormType == eChildWindow.CorridorForm) || (aFormType == eChildWindow.ScenarioForm)))
                {
                    if ((node_id > 0) && (approach_id > 0))
                    {
                        aFormType = this.FUserFormType;
                    }
                    aFormView = TFormView.fvSidePanel;
                }
                // In full screen the left container is bound to the enclosing Canvas's actual
                // size. Otherwise the bindings are cleared so the container sizes to its content.
                if ((aFormView == TFormView.fvFullScreen) && (aFormType != eChildWindow.cwMap))
                {
                    var actualWidthBinding = new Binding("ActualWidth")
                    {
                        RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                        {
                            AncestorType = typeof(Canvas)
                        }
                    };
                    this.ChildLeftDockContainer.SetBinding(FrameworkElement.WidthProperty, actualWidthBinding);
                    var actualHeightBinding = new Binding("ActualHeight")
                    {
                        RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                        {
                            AncestorType = typeof(Canvas)
                        }
                    };
                    this.ChildLeftDockContainer.SetBinding(FrameworkElement.HeightProperty, actualHeightBinding);
                }
                else
                {
                    this.ChildLeftDockContainer.ClearValue(FrameworkElement.WidthProperty);
                    this.ChildLeftDockContainer.ClearValue(FrameworkElement.HeightProperty);
                }
                DoValidateFormType();
                // Relies on the enum order NodeForm..Axis3dForm to remember the last node-level
                // form, which is reused for project-level requests that carry a node and approach.
                if ((aFormType >= eChildWindow.NodeForm) && (aFormType <= eChildWindow.Axis3dForm))
                {
                    this.FUserFormType = aFormType;
                }
                // The map is created, shown and prepared before any other form, because later
                // steps call SetNodeApproachProject on slot 1 and the loop below never hides it.
                if (this.FChildForms[1] == null)
                {
                    DoInitChild(eChildWindow.cwMap);
                    this.ConnectMapWithQuickAccessFrm();
                    this.FChildForms[1].Show();
                    this.FChildForms[1].ChildFormPrepare();
                    this.DoUpdateNetworkToolbar();
                }
                // Forms are created on first request and then reused. The map and FrameForm also
                // get wired to the quick access form.
                if (this.FChildForms[(int)aFormType] == null)
                {
                    DoInitChild(aFormType);
                    if ((aFormType == eChildWindow.cwMap) || (aFormType == eChildWindow.FrameForm))
                    {
                        this.ConnectMapWithQuickAccessFrm();
                    }
                }
                // For NodeForm, an unknown node reverts to the current frame node and approach. An
                // approach in 1..9 that the node lacks is cleared to 0.
                if (aFormType == eChildWindow.NodeForm)
                {
                    var curNode = LoadedProject.ActiveNetwork.NetNode(node_id);
                    if (curNode is null)
                    {
                        node_id = this.FFrameNodeId;
                        approach_id = this.FFrameApproachId;
                    }
                    else
                    {
                        if (((approach_id >= 1) && (approach_id <= 9)) && (curNode.mApproachs[approach_id] is null))
                        {
                            approach_id = 0;
                        }
                    }
                }
                // Multi, unsignalized and signal forms set the current type and node first, then
                // are prepared and shown on every call, even when they are already current.
                if (((aFormType == eChildWindow.MultiForm) || (aFormType == eChildWindow.UnsigForm)) || (aFormType == eChildWindow.SignalForm))
                {
                    this.DoSetCurFormType(aFormType);
                    this.DoSetCurrentI(node_id);
                    this.FChildForms[(int)aFormType].ChildFormPrepare();
                    this.FChildForms[(int)aFormType].Show();
                }
                else
                {
                    if (aFormType != this.FCurrentFormType)
                    {
                        // Frame fields are set before ChildFormPrepare so the form prepares
                        // against the new node and approach. Choosing a real node drops the
                        // multi-selection and the current artery and zone.
                        this.FFrameApproachId = approach_id;
                        this.FFrameNodeId = node_id;
                        if (this.FFrameNodeId > 0)
                        {
                            this.FSelectedNodeIdList.Clear();
                            this.FCurrentArt = string.Empty;
                            this.FCurrentZne = string.Empty;
                        }
                        this.FChildForms[(int)aFormType].ChildFormPrepare();
                        // A form that leaves FormPrepared false is not shown, and p = false sends
                        // control to the fallback below.
                        if (this.FChildForms[(int)aFormType].FormPrepared)
                        {
                            this.FChildForms[(int)aFormType].Show();
                        }
                        else
                        {
                            p = false;
                        }
                    }
                    else
                    {
                        // Reopening the current form does not prepare it again. Markup with an
                        // artery refreshes itself, and a property form only moves its active cell
                        // to the remembered cursor.
                        if (aFormType == eChildWindow.MarkupForm && FCurrentArt != string.Empty)
                        {
                            FChildForms[(int)eChildWindow.MarkupForm].ChildFormPrepare();
                        }
                        else if (FChildForms[(int)FCurrentFormType] is PropertyForm)
                        {
                            (FChildForms[(int)FCurrentFormType] as PropertyForm).SetActiveCellToCurrent();
                        }
                    }
                }
                // Applies a frame change that the branches above did not store, such as reopening
                // the current form on another node. The new node and approach are passed to the
                // current form. Node 0 resets the cursor to approach 1, lane group 1, row 1.
                if ((this.FFrameNodeId != node_id) || (this.FFrameApproachId != approach_id))
                {
                    if (node_id > 0)
                    {
                        this.FSelectedNodeIdList.Clear();
                        this.FCurrentArt = string.Empty;
                        this.FCurrentZne = string.Empty;
                    }
                    this.FFrameApproachId = approach_id;
                    this.FFrameNodeId = node_id;
                    if (approach_id > 0)
                    {
                        this.FCurColApproachId = approach_id;
                    }
                    this.FChildForms[(int)this.FCurrentFormType].SetNodeApproachProject(node_id, approach_id, this.LoadedProject);
                    if (node_id == 0)
                    {
                        this.FCurColApproachId = 1;
                        this.FCurrentColLG = 1;
                        this.FCurrentRow = 1;
                    }
                }
                if (this.FCurrentFormType != eChildWindow.cwMap)
                {
                    // The map mirrors the selection: the whole multi-selection list if any,
                    // otherwise the single frame node and approach.
                    if (this.FSelectedNodeIdList.Count > 0)
                    {
                        SynMapFrmModel.gMapWnd.SetIMulti(this.FSelectedNodeIdList);
                    }
                    else
                    {
                        this.FChildForms[1].SetNodeApproachProject(this.FFrameNodeId, this.FFrameApproachId, this.LoadedProject);
                    }
                }
                if (p)
                {
                    // Hides every created form except the current one and the map, but only over
                    // the enum range cwMap..ProjectForm.
                    for (eChildWindow t = eChildWindow.cwMap; t <= eChildWindow.ProjectForm; t++)
                    {
                        if ((t != this.FCurrentFormType) && ((t != eChildWindow.cwMap) && (this.FChildForms[(int)t] != null)))
                        {
                            this.FChildForms[(int)t].Hide();
                        }
                    }
                    if (aFormView == TFormView.fvSidePanel)
                    {
                        // In a side panel, property grids and FrameForm sit at the top. Other
                        // forms get the container height bound to the Canvas height.
                        if ((this.FChildForms[(int)this.FCurrentFormType] is PropertyForm) || (this.FCurrentFormType == eChildWindow.FrameForm))
                        {
                            this.FChildForms[(int)this.FCurrentFormType].VerticalAlignment = VerticalAlignment.Top;
                        }
                        else
                        {
                            var actualHeightBinding = new Binding("ActualHeight")
                            {
                                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                                {
                                    AncestorType = typeof(Canvas)
                                }
                            };
                            this.ChildLeftDockContainer.SetBinding(FrameworkElement.HeightProperty, actualHeightBinding);
                        }
                    }
                    else if ((aFormView == TFormView.fvFullScreen) && (this.FChildForms[(int)this.FCurrentFormType] is PropertyForm))
                    {
                        // Full-screen property forms stretch vertically, and so does their grid,
                        // to fill the bound container.
                        this.FChildForms[(int)this.FCurrentFormType].VerticalAlignment = VerticalAlignment.Stretch;
                        (this.FChildForms[(int)this.FCurrentFormType] as PropertyForm).GetGrid()
                            .VerticalAlignment = VerticalAlignment.Stretch;
                    }
                    // The view is recorded only on success, so a fallback reopens in the last view
                    // that actually displayed.
                    this.FCurrentFormView = aFormView;
                    this.RefreshMapWnd();
                    this.UpdateToolbar();
                    this.UpdateNodeIntersectionNamePanel();
                    this.UpdateDrawerViews();
                }
                else
                {
                    // Reopens the previous form on the same node and approach without saving the
                    // frame again. If that form also fails to prepare, the same fallback repeats
                    // with whatever is then recorded as previous.
                    this.DoOpenPropertyForm(this.FPreviousFormType, node_id, approach_id, false, this.FCurrentFormView);
                }
            }
            catch (Exception e)
            {
                // The open transaction on the active network is ended without recalculation before
                // the error is raised with the current form type as context.
                this.LoadedProject.ActiveNetwork.EndTrans(new SetOf<EFlagsEnum> { EFlagsEnum.efNoRecalc });
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, $"DoOpenPropertyForm {FCurrentFormType}");
            }
        }

        /// <summary>
        /// Open the Map
        /// </summary>
        public void OpenMapView()
        {
            // Goes through the static main form instance; -1 keeps the current frame node and
            // approach.
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, true, TFormView.fvUseCurrent);
        }

        /// <summary>
        /// Updates the node and approach data in the map window
        /// </summary>
        public void DoUpdateMapNodeApproach(int node_id, int approach_id)
        {
            // A missing node clears both ids, and a missing approach on an existing node clears
            // only the approach. Lookups below therefore never target absent objects.
            if (FLoadedProject.ActiveNetwork.NetNode(node_id) is null)
            {
                node_id = 0;
                approach_id = 0;
            }
            else if (FLoadedProject.ActiveNetwork.NetNode(node_id).mApproachs[approach_id] is null)
            {
                approach_id = 0;
            }
            // Same frame update as in DoOpenPropertyForm, except the change is pushed to the map
            // (slot 1) rather than to the current form.
            if ((FFrameNodeId != node_id) || (FFrameApproachId != approach_id))
            {
                if (node_id > 0)
                {
                    FSelectedNodeIdList.Clear();
                    FCurrentArt = string.Empty;
                    FCurrentZne = string.Empty;
                }
                FFrameApproachId = approach_id;
                FFrameNodeId = node_id;
                if (approach_id > 0)
                {
                    FCurColApproachId = approach_id;
                }
                FChildForms[1].SetNodeApproachProject(node_id, approach_id, LoadedProject);
                if (node_id == 0)
                {
                    FCurColApproachId = 1;
                    FCurrentColLG = 1;
                    FCurrentRow = 1;
                }
            }
            // Toolbar and panels are refreshed even when the frame did not change.
            UpdateToolbar();
            UpdateNodeIntersectionNamePanel();
            UpdateDrawerViews();
        }

        /// <summary>
        /// Select nodes in the specified area
        /// </summary>
        /// <param name="li">Line info which describes the area that was selected</param>
        /// <param name="bAdd">Add to the existing seletion</param>
        public void DoSelectInts(LineInfo li, bool bAdd)
        {
            // The frame is saved before the selection replaces the frame node.
            DoFrameSaveData();
            // Normalizes the rectangle so x1 <= x2 and y1 <= y2. Example: corners (10, 5) and (2,
            // 8) become x 2..10, y 5..8.
            if (li.x1 > li.x2)
            {
                GrapHelpUnitUnit.SwapI(ref li.x1, ref li.x2);
            }
            if (li.y1 > li.y2)
            {
                GrapHelpUnitUnit.SwapI(ref li.y1, ref li.y2);
            }
            // A node framed without an approach joins the list so it stays selected when adding;
            // without bAdd the list is cleared right after.
            if ((FFrameNodeId > 0) && (FFrameApproachId == 0))
            {
                FSelectedNodeIdList.AddIntegerValueToList(FFrameNodeId);
            }
            if (!bAdd)
            {
                FSelectedNodeIdList.Clear();
            }
            // Clearing the frame node makes the selection list the only source of selected nodes.
            FFrameNodeId = 0;
            // Scans ids 1..mMaxNodeId inclusive and skips unused ids. A node exactly on an edge
            // counts as inside, and ids already in the list are not added twice.
            for (int nId = 1; nId <= LoadedProject.ActiveNetwork.mMaxNodeId; nId++)
            {
                CoreNode node = LoadedProject.ActiveNetwork.NetNode(nId);
                if (node != null)
                {
                    if (node.mCNodePoint.x >= li.x1 && node.mCNodePoint.x <= li.x2 && node.mCNodePoint.y >= li.y1 && node.mCNodePoint.y <= li.y2)
                    {
                        if (FSelectedNodeIdList.IntegerValueListIndex(nId) < 0)
                        {
                            FSelectedNodeIdList.AddIntegerValueToList(nId);
                        }
                    }
                }
            }
            // DoMultiDo then acts on the assembled list.
            DoMultiDo();
        }

        /// <summary>
        /// Set Current Form Type
        /// </summary>
        /// <param name="cw">Child Window Type</param>
        public void DoSetCurFormType(eChildWindow cw)
        {
            // The toolbar is refreshed at once, since its state depends on the current form type.
            FCurrentFormType = cw;
            UpdateToolbar();
        }

        /// <summary>
        /// Select a property grid cell based on the Approach and Lane Group Link
        /// </summary>
        /// <param name="approachId">Approach ID</param>
        /// <param name="laneGroupDirection">Lane Group Direction</param>
        /// <param name="row">Row in the lane table</param>
        public void DoSetCurrentCell(int approachId, int laneGroupDirection, int row, bool updateCurrentGrid = false)
        {
            // Stores the grid cursor that PropertyForm.SetActiveCellToCurrent reads. Grid movement
            // happens only when updateCurrentGrid is true and the current form is a property form.
            FCurColApproachId = approachId;
            FCurrentColLG = laneGroupDirection;
            FCurrentRow = row;

            if (updateCurrentGrid)
            {
                if (FChildForms[(int)FCurrentFormType] is PropertyForm)
                {
                    (FChildForms[(int)FCurrentFormType] as PropertyForm).SetActiveCellToCurrent();
                }
            }
        }

        public void SetStatus(string cap, int col)
        {
            // Dispatcher.Invoke runs synchronously at Send priority, so a worker thread can call
            // SetStatus and returns only after the label is updated. col is converted through
            // IntToColor.
            Dispatcher.Invoke(() =>
            {
                (StatusLabel).Foreground = new
                    System.Windows.Media.SolidColorBrush(col.IntToColor());
                (StatusLabel).Content = cap;
            }, System.Windows.Threading.DispatcherPriority.Send);
        }
    }
}
