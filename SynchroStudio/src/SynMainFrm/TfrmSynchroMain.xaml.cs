/*
 * Opens, switches and sizes the child forms of the main window, and keeps the shared frame state
 * in step with the map: FFrameNodeId, FFrameApproachId, FCurColApproachId, FSelectedNodeIdList,
 * FCurrentArt and FCurrentZne. DoOpenPropertyForm resolves the node, approach and view it was
 * given, then corrects the requested form kind to fit the selected node. It creates the map form
 * and the requested form on first use in FChildForms, which is indexed by the eChildWindow value.
 * It then shows the chosen form, hides the others and refreshes the map and toolbars.
 * DoUpdateMapNodeApproach applies the same frame-change rules when the map drives the selection,
 * and DoSelectInts collects the nodes inside a rectangle into the multi-selection. The remaining
 * methods set the current form, the current grid cell and the status-bar labels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using GrapHelpUnit;
using AdditionalClasses;

namespace SynMainFrm
{
    /// <summary>
    /// Interaction logic for TfrmSynchroMain.xaml
    /// </summary>
    public partial class TfrmSynchroMain : DevExpress.Xpf.Core.ThemedWindow, SynMainViewInterface.ISynMainView, MainViewInterface.IMainView
    {
        /// <summary>
        /// Passing node_id as -1 means "reuse the framed node and approach". The form kind and view
        /// are corrected in stages, and frame state is written only after the final form is known.
        /// When save_frame is true, DoFrameSaveData runs first, while the frame ids still point at
        /// the previous node.
        /// </summary>
        public void DoOpenPropertyForm(SynChildFormUnit.eChildWindow aFormType, int node_id, int approach_id, bool save_frame, CommonConstants.TFormView aFormView)
        {
            // Read only when the resolved form is cwLane, to check that the node and its approach
            // slot exist.
            SynchroStudio.Models.V12.Core.TCNode tmpCNODE;   // tmp cnode to look up node info

            // Starts true and becomes false only when a newly chosen form reports FormPrepared as
            // false after ChildFormPrepare. In that case the other child forms are left visible
            // instead of being hidden.
            bool FormWasHidden; // to let us know if we need to hide the other forms
            #region DoInitChild
            // Creates a child form from SynMainFrmUnit.arChildFormTypes. That table is read at
            // (int)cw - 1 but the instance is stored at (int)cw, so the type table runs one slot
            // behind the enum. The map is docked in the center with no margin, and every other
            // form goes into the left dock.
            void DoInitChild(SynChildFormUnit.eChildWindow DoInitChild_cw)
            {
                SynChildFormUnit.TChildForm tmpForm = (SynChildFormUnit.TChildForm)Activator.CreateInstance(SynMainFrmUnit.arChildFormTypes[(int)DoInitChild_cw - 1]);
                FChildForms[(int)DoInitChild_cw] = tmpForm;
                if (DoInitChild_cw == SynChildFormUnit.eChildWindow.cwMap)
                {
                    tmpForm.SetOwnerForm(null, ChildCenterDock);
                    tmpForm.Margin = new Thickness(0);
                }
                else
                {
                    tmpForm.SetOwnerForm(null, ChildLeftDock);
                }
            }
            #endregion
            #region DoValidateFormType
            // A local function that rewrites the captured aFormType and approach_id of the
            // enclosing call. The first switch handles missing node or approach ids. The second
            // switch then replaces a form that does not fit the node's kind. Because the first
            // switch can already turn the form into cwNodeEdit, the second switch sees that value
            // and falls to its default.
            void DoValidateFormType()
            {
                switch (aFormType)
                {
                    // Check for correct property form, if no node id, send to node form
                    case SynChildFormUnit.eChildWindow.cwLane:
                    case SynChildFormUnit.eChildWindow.cwVolume:
                    case SynChildFormUnit.eChildWindow.cwTiming:
                    case SynChildFormUnit.eChildWindow.cwPhase:
                    case SynChildFormUnit.eChildWindow.cwHCM2010AutoForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010PedForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010RoundaboutPropertyForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010AWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010TWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010TWSCPedForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thAutoForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thPedForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thRoundaboutPropertyForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thAWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thTWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thTWSCPedForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thAutoForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thPedForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thRoundaboutPropertyForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thAWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thTWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thTWSCPedForm:
                    case SynChildFormUnit.eChildWindow.cwVirtualController:
                    case SynChildFormUnit.eChildWindow.cwSimulate:
                    case SynChildFormUnit.eChildWindow.cwDetector:
                        // Every form in this group needs a node, so with node_id 0 it falls back
                        // to the node editor. For example, cwPhase with node 0 becomes cwNodeEdit
                        // here, and the second switch never looks up a node.
                        if (node_id == 0)
                        {
                            aFormType = SynChildFormUnit.eChildWindow.cwNodeEdit;
                        }
                        if (aFormView == CommonConstants.TFormView.fvSidePanel)
                        {
                            // In a side panel with no approach given, the last approach column the
                            // user was on is reused. If the node is missing, or has no adjacent
                            // node on that approach (the ?. and ?? turn both cases into 0), the
                            // form drops to the node editor with approach 0.
                            if (approach_id == 0)
                            {
                                approach_id = FCurColApproachId;
                                if ((LoadedProject.ActiveNetwork.NetNode(node_id)?.GetAdjacentNodeId(approach_id) ?? 0) == 0)
                                {
                                    aFormType = SynChildFormUnit.eChildWindow.cwNodeEdit;
                                    approach_id = 0;
                                }
                            }
                        }
                        else if (aFormView == CommonConstants.TFormView.fvFullScreen)
                        {
                            // Full screen shows the whole node, so a given approach is only
                            // remembered in FCurColApproachId and then cleared from this call.
                            if (approach_id > 0)
                            {
                                FCurColApproachId = approach_id;
                                approach_id = 0;
                            }
                        }
                        break;
                    case SynChildFormUnit.eChildWindow.cwHCM2010NodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010PedNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010BicycleForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010BicycleNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010RoundaboutNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010AWSCNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010AWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010TWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thPedNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thBicycleForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thBicycleNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thRoundaboutNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thAWSCNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thAWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thTWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thRoundaboutNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thAWSCNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thAWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thTWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwOverlaps:
                        break;
                    default:
                        break;
                }

                // process form change if needed
                switch (aFormType)
                {
                    case SynChildFormUnit.eChildWindow.cwVolume:
                    case SynChildFormUnit.eChildWindow.cwTiming:
                        // Volume and timing forms are only for intersections; any other node is
                        // sent to the lane form.
                        if (!LoadedProject.ActiveNetwork.NetNode(node_id).IsIntersection())
                        {
                            aFormType = SynChildFormUnit.eChildWindow.cwLane;
                        }
                        break;
                    case SynChildFormUnit.eChildWindow.cwPhase:
                    case SynChildFormUnit.eChildWindow.cwHCM2010AutoForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thAutoForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thAutoForm:
                    case SynChildFormUnit.eChildWindow.cwVirtualController:
                    case SynChildFormUnit.eChildWindow.cwDetector:
                        // The phase, auto, controller and detector forms are kept only for a
                        // TCSignal node. Other intersections get the timing form, and
                        // non-intersections get the lane form.
                        if (!LoadedProject.ActiveNetwork.NetNode(node_id).IsIntersection())
                        {
                            aFormType = SynChildFormUnit.eChildWindow.cwLane;
                        }
                        else if (LoadedProject.ActiveNetwork.NetNode(node_id) is SynchroStudio.Models.V12.Core.TCSignal)
                        {
                        }
                        else
                        {
                            aFormType = SynChildFormUnit.eChildWindow.cwTiming;
                        }
                        break;
                    case SynChildFormUnit.eChildWindow.cwHCM2010RoundaboutPropertyForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thRoundaboutPropertyForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thRoundaboutPropertyForm:
                        // Roundabout forms are kept only for a TCUnsig node whose scenario's
                        // mUnsigNodeType is the circle controller type. Any other intersection
                        // gets the timing form.
                        if (!LoadedProject.ActiveNetwork.NetNode(node_id).IsIntersection())
                        {
                            aFormType = SynChildFormUnit.eChildWindow.cwLane;
                        }
                        else if (LoadedProject.ActiveNetwork.NetNode(node_id) is SynchroStudio.Models.V12.Core.TCUnsig && LoadedProject.ActiveNetwork.NetNode(node_id).nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                        {
                        }
                        else
                        {
                            aFormType = SynChildFormUnit.eChildWindow.cwTiming;
                        }
                        break;
                    case SynChildFormUnit.eChildWindow.cwHCM2010AWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010TWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010TWSCPedForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thAWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thTWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thTWSCPedForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thAWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thTWSCForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thTWSCPedForm:
                        // The AWSC and TWSC forms are kept only for a TCUnsig node with the
                        // unsignalled controller type, and otherwise get the same fallback as the
                        // roundabout forms.
                        if (!LoadedProject.ActiveNetwork.NetNode(node_id).IsIntersection())
                        {
                            aFormType = SynChildFormUnit.eChildWindow.cwLane;
                        }
                        else if (LoadedProject.ActiveNetwork.NetNode(node_id) is SynchroStudio.Models.V12.Core.TCUnsig && LoadedProject.ActiveNetwork.NetNode(node_id).nodeScenario.mUnsigNodeType == ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE)
                        {
                        }
                        else
                        {
                            aFormType = SynChildFormUnit.eChildWindow.cwTiming;
                        }
                        break;
                    case SynChildFormUnit.eChildWindow.cwTimeSpace:
                        if (FCurrentArt == string.Empty) // if no artery selected, then check for intersection, else map
                        {//check for nodeid == 0, or node_id > 0 and approach_id == 0
                            // With no artery, the time-space view needs a node. It goes to the map
                            // when node_id is 0, or when the node is not an intersection and no
                            // approach is given.
                            if (node_id == 0)
                            {
                                aFormType = SynChildFormUnit.eChildWindow.cwMap;
                            }
                            else if (!LoadedProject.ActiveNetwork.NetNode(node_id).IsIntersection() && (approach_id == 0))
                            {
                                aFormType = SynChildFormUnit.eChildWindow.cwMap;
                            }
                        }
                        break;
                    case SynChildFormUnit.eChildWindow.cwHCM2010RoundaboutNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010AWSCNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010AWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwHCM2010TWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thRoundaboutNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thAWSCNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thAWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwHCM6thTWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thRoundaboutNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thAWSCNodeForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thAWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwHCM7thTWSCLaneForm:
                    case SynChildFormUnit.eChildWindow.cwOverlaps:
                    case SynChildFormUnit.eChildWindow.cwSimulate:
                        break;
                    default:
                        break;
                }
            }
            #endregion
            FormWasHidden = true;
            // Sentinel -1: reuse whatever node and approach the frame currently holds.
            if (node_id == -1)
            {
                node_id = FFrameNodeId;
                approach_id = FFrameApproachId;
            }
            if (aFormView == CommonConstants.TFormView.fvAutoSelect)
            {
                // fvAutoSelect is resolved here from FChildFormIsFullScreen, so no later step, and
                // not FCurrentFormView, ever receives fvAutoSelect.
                if (FChildFormIsFullScreen) aFormView = CommonConstants.TFormView.fvFullScreen;
                else aFormView = CommonConstants.TFormView.fvSidePanel;
            }
            if (save_frame) DoFrameSaveData();

            // With no node, the time-space, map-access and scenario-manager forms are let through.
            // Node-level forms stay only while FSelectedNodeIdList holds nodes, and everything
            // else becomes the map. Example: cwNodeEdit with node 0 and an empty list opens the
            // map.
            if ((node_id == 0) && (aFormType != SynChildFormUnit.eChildWindow.cwTimeSpace) && (aFormType != SynChildFormUnit.eChildWindow.cwMapAccess) && (aFormType != SynChildFormUnit.eChildWindow.cwScenarioManager))
            {
                // node forms stay only while intersections are highlighted
                if (!((aFormType == SynChildFormUnit.eChildWindow.cwNodeEdit) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM2010NodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM2010RoundaboutNodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM6thNodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM6thRoundaboutNodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM7thNodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM7thRoundaboutNodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwOverlaps)) || (FSelectedNodeIdList.Count <= 0))
                {
                    aFormType = SynChildFormUnit.eChildWindow.cwMap;
                }
            }

            // Node-level forms are always shown in the side panel. When both a node and an
            // approach are given, the request is swapped for FUserFormType, the last per-approach
            // form recorded below.
            if ((aFormType == SynChildFormUnit.eChildWindow.cwNodeEdit) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM2010NodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM2010RoundaboutNodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM6thNodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM6thRoundaboutNodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM7thNodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwHCM7thRoundaboutNodeForm) || (aFormType == SynChildFormUnit.eChildWindow.cwOverlaps))
            {
                if (node_id > 0 && approach_id > 0)
                {
                    aFormType = FUserFormType;
                }
                aFormView = CommonConstants.TFormView.fvSidePanel;
            }

            // Full screen stretches the left dock container to the enclosing Canvas by binding its
            // width and height. Otherwise the bindings are cleared so normal layout sizes it. This
            // choice uses the form type as it stands before DoValidateFormType runs.
            if (aFormView == CommonConstants.TFormView.fvFullScreen && aFormType != SynChildFormUnit.eChildWindow.cwMap)
            {
                var widthbinding = new Binding("ActualWidth") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(Canvas) } };
                var heightbinding = new Binding("ActualHeight") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(Canvas) } };
                this.ChildLeftDockContainer.SetBinding(Grid.WidthProperty, widthbinding);
                this.ChildLeftDockContainer.SetBinding(Grid.HeightProperty, heightbinding);
            }
            else
            {
                this.ChildLeftDockContainer.ClearValue(Grid.WidthProperty);
                this.ChildLeftDockContainer.ClearValue(Grid.HeightProperty);
            }

            // verify form based on node info
            DoValidateFormType();

            // This relies on the enum order: only values from cwLane through cwScenarioManager
            // count as a user-chosen form to return to from a node-level request.
            if (aFormType >= SynChildFormUnit.eChildWindow.cwLane && aFormType <= SynChildFormUnit.eChildWindow.cwScenarioManager)
            {
                FUserFormType = aFormType;
            }

            // The map form is created first, on the first call of any kind. It is connected to the
            // quick-access form, shown, prepared, and the network toolbar is updated. Later steps
            // call SetNodeApproachProject on the map slot without checking it for null.
            if (FChildForms[(int)SynChildFormUnit.eChildWindow.cwMap] is null)
            {
                DoInitChild(SynChildFormUnit.eChildWindow.cwMap);
                ConnectMapWithQuickAccessFrm();
                FChildForms[(int)SynChildFormUnit.eChildWindow.cwMap].Show();
                FChildForms[(int)SynChildFormUnit.eChildWindow.cwMap].ChildFormPrepare();
                DoUpdateNetworkToolbar();
            };
            // Other forms are created on first request only. The map and map-access forms both
            // need the quick-access connection.
            if (FChildForms[(int)aFormType] is null)
            {
                DoInitChild(aFormType);
                if (aFormType == SynChildFormUnit.eChildWindow.cwMap || aFormType == SynChildFormUnit.eChildWindow.cwMapAccess)
                {
                    ConnectMapWithQuickAccessFrm();
                }
            }
            if (aFormType == SynChildFormUnit.eChildWindow.cwLane)
            {
                // aim is to not let this form down if not valid
                // because of compatibility.
                tmpCNODE = LoadedProject.ActiveNetwork.NetNode(node_id);
                // If the node no longer exists, the lane form falls back to the framed node and
                // approach. Otherwise, an approach id from 1 to 9 whose slot in mApproachs is
                // empty is cleared to 0; ids outside that range are not checked.
                if (tmpCNODE is null)
                {
                    node_id = FFrameNodeId;
                    approach_id = FFrameApproachId;
                }
                else if (approach_id >= 1 && approach_id <= 9)
                {
                    if (tmpCNODE.mApproachs[approach_id] == null)
                    {
                        approach_id = 0;
                    }
                }
            }
            // The scenario manager becomes the current form directly through DoSetCurFormType. It
            // is prepared before it is shown and does not touch the frame node or approach.
            if (aFormType == SynChildFormUnit.eChildWindow.cwScenarioManager)
            {
                DoSetCurFormType(aFormType);
                FChildForms[(int)aFormType].ChildFormPrepare();
                FChildForms[(int)aFormType].Show();
            }
            else
            {
                if (aFormType != FCurrentFormType)
                {
                    // The frame ids are written before ChildFormPrepare runs on the new form. A
                    // positive node id replaces any multi-selection, artery or zone, since those
                    // exclude a single framed node.
                    FFrameApproachId = approach_id;
                    FFrameNodeId = node_id;
                    if (FFrameNodeId > 0)
                    {
                        FSelectedNodeIdList.Clear();
                        FCurrentArt = string.Empty;
                        FCurrentZne = string.Empty;
                    }

                    FChildForms[(int)aFormType].ChildFormPrepare();
                    if (FChildForms[(int)aFormType].FormPrepared)
                    {
                        // A form that did not finish preparing is not shown. Clearing
                        // FormWasHidden then also keeps the other forms from being hidden.
                        FChildForms[(int)aFormType].Show();
                    }
                    else
                    {
                        FormWasHidden = false;
                    }
                }
                else if (aFormType == SynChildFormUnit.eChildWindow.cwTimeSpace && FCurrentArt != string.Empty)
                {
                    // Asking again for the time-space view with an artery selected re-prepares the
                    // cwVolGraph form instead of switching forms.
                    FChildForms[(int)SynChildFormUnit.eChildWindow.cwVolGraph].ChildFormPrepare();
                }
                else if (FChildForms[(int)FCurrentFormType] is SynchroStudio.Synchro.NewPropForm)
                {
                    ((SynchroStudio.Synchro.NewPropForm)FChildForms[(int)FCurrentFormType]).SetActiveCellToCurrent();
                }
            }

            // Check if node or approach has changed.
            if ((FFrameNodeId != node_id) || (FFrameApproachId != approach_id))
            {
                // This block only runs when the ids differ from the frame. That happens on the
                // same-form and scenario-manager paths, because a form change has already copied
                // the ids into the frame above. A positive node clears multi-selection, artery and
                // zone, as on the form-change path.
                if (node_id > 0)
                {
                    FSelectedNodeIdList.Clear();
                    FCurrentArt = string.Empty;
                    FCurrentZne = string.Empty;
                }
                FFrameApproachId = approach_id;
                FFrameNodeId = node_id;
                // The approach column is remembered only when positive, so clearing the approach
                // keeps the last column for the next side-panel open.
                if (approach_id > 0) FCurColApproachId = approach_id;                
                // Only the current form and the map are told about the new node and approach here.
                FChildForms[(int)FCurrentFormType].SetNodeApproachProject(node_id, approach_id, LoadedProject);

                // NodeID is 0, reset last grid data view so it's viewable
                if(node_id == 0)
                {
                    FCurColApproachId = 1; 
                    FCurrentColLG = 1;
                    FCurrentRow = 1; 
                }
            }
            if (FCurrentFormType != SynChildFormUnit.eChildWindow.cwMap)
            {
                // The map mirrors the selection: a multi-selection is passed as a whole to
                // gMapWnd.SetIMulti, and otherwise the single framed node and approach are passed.
                if (FSelectedNodeIdList.Count > 0)
                {
                    SynMapFrm.SynMapFrmUnit.gMapWnd.SetIMulti(FSelectedNodeIdList);
                }
                else
                {
                    FChildForms[(int)SynChildFormUnit.eChildWindow.cwMap].SetNodeApproachProject(FFrameNodeId, FFrameApproachId, LoadedProject);
                }
            }

            if (FormWasHidden)
            {
                SynChildFormUnit.eChildWindow cw;
                // Walks the enum in order from cwMap to cwKeyboardControls. It hides every created
                // form except the current one and the map, which stays in the center dock behind
                // the panel.
                for (cw = SynChildFormUnit.eChildWindow.cwMap; cw <= SynChildFormUnit.eChildWindow.cwKeyboardControls; cw++)
                {
                    if (cw != FCurrentFormType && cw != SynChildFormUnit.eChildWindow.cwMap && FChildForms[(int)cw] is not null)
                    {
                        FChildForms[(int)cw].Hide();
                    }
                }
            }


            if (aFormView == CommonConstants.TFormView.fvSidePanel)
            {
                // Property-grid forms and the map-access form are pinned to the top of the side
                // panel. Any other form instead gets the container height bound to the Canvas
                // height.
                if(FChildForms[(int)FCurrentFormType] is SynchroStudio.Synchro.NewPropForm || FCurrentFormType == SynChildFormUnit.eChildWindow.cwMapAccess)
                {
                    FChildForms[(int)FCurrentFormType].VerticalAlignment = VerticalAlignment.Top;
                }
                else
                {
                    var heightbinding = new Binding("ActualHeight") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(Canvas) } };
                    this.ChildLeftDockContainer.SetBinding(Grid.HeightProperty, heightbinding);
                }
            }
            else if (aFormView == CommonConstants.TFormView.fvFullScreen)
            {
                // In full screen, a property-grid form and its grid both stretch vertically to
                // fill the bound container.
                if (FChildForms[(int)FCurrentFormType] is SynchroStudio.Synchro.NewPropForm)
                {
                    FChildForms[(int)FCurrentFormType].VerticalAlignment = VerticalAlignment.Stretch;
                    ((SynchroStudio.Synchro.NewPropForm)FChildForms[(int)FCurrentFormType]).GetGrid().VerticalAlignment = VerticalAlignment.Stretch;
                }
            }

            // Stored only after all corrections, so it holds the view actually used: side panel
            // for every node-level form, whatever was asked.
            FCurrentFormView = aFormView;

            // Redraws run last so the map and toolbars read the final frame state and current
            // form.
            RefreshMapWnd();

            UpdateToolbar();
            UpdateNodeIntersectionNamePanel();
            UpdateDrawerViews();

        }

        /// <summary>
        /// Called when the map changes the node or approach. A missing node resets both ids to 0,
        /// and an empty approach slot resets only the approach. Unlike DoOpenPropertyForm, it never
        /// switches, shows or hides forms, and pushes the new ids only to the map form.
        /// </summary>
        public void DoUpdateMapNodeApproach(int node_id, int approach_id)
        {


            if (FLoadedProject.ActiveNetwork.NetNode(node_id) is null)
            {
                node_id = 0;
                approach_id = 0;
            }
            else
            {
                if (FLoadedProject.ActiveNetwork.NetNode(node_id).mApproachs[approach_id] is null)
                {
                    approach_id = 0;
                }
            }
            // The same frame-change rules as in DoOpenPropertyForm. Setting a positive node drops
            // the multi-selection, artery and zone, and a zero node resets the remembered grid
            // cell to column 1, lane group 1, row 1.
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
                    FCurColApproachId = approach_id;
                FChildForms[(int)SynChildFormUnit.eChildWindow.cwMap].SetNodeApproachProject(node_id, approach_id, LoadedProject);

                // NodeID is 0, reset last grid data view so it's viewable
                if (node_id == 0)
                {
                    FCurColApproachId = 1;
                    FCurrentColLG = 1;
                    FCurrentRow = 1;
                }
            }
            UpdateToolbar();
            UpdateNodeIntersectionNamePanel();
            UpdateDrawerViews();
        }

        /// <summary>
        /// Selects every node whose point lies inside the rectangle in li, replacing the selection
        /// or, when bAdd is true, adding to it. Frame data is saved first because the framed node
        /// is cleared below.
        /// </summary>
        public void DoSelectInts(linecalc6.LineInfo li, bool bAdd)
        {
            DoFrameSaveData();
            // The corners are normalized so the bounds test works for a rectangle dragged in any
            // direction. Example: x1 = 500 and x2 = 100 are swapped into the range 100 to 500.
            if (li.x1 > li.x2) GrapHelpUnit.GrapHelpUnitUnit.SwapI(ref li.x1, ref li.x2);
            if (li.y1 > li.y2) GrapHelpUnit.GrapHelpUnitUnit.SwapI(ref li.y1, ref li.y2);
            // A single framed node without an approach is folded into the list, so an additive
            // drag keeps it. When bAdd is false, the clear on the next line discards it again.
            if (FFrameNodeId > 0 && FFrameApproachId == 0) FSelectedNodeIdList.AddIntegerValueToList(FFrameNodeId);
            if (!bAdd) FSelectedNodeIdList.Clear();
            // After a rectangle selection the frame holds no single node; the selection lives only
            // in FSelectedNodeIdList.
            FFrameNodeId = 0;
            SynchroStudio.Models.V12.Core.TCNode tmpcn;
            using (GrapHelpUnit.DelphiForLoop tmploop = new GrapHelpUnit.DelphiForLoop(1, LoadedProject.ActiveNetwork.mMaxNodeId))
            {
                // Node ids from 1 to mMaxNodeId are visited, and ids with no node are skipped.
                // Node points on the rectangle's edges count as inside.
                for (int i = tmploop.mIndex; tmploop.ContinueLoop()== true; i = tmploop.Increment())
                {
                    tmpcn = LoadedProject.ActiveNetwork.NetNode(i);
                    if (tmpcn is not null)
                    {
                        if (tmpcn.mCNodePoint.x >= li.x1 && tmpcn.mCNodePoint.x <= li.x2 && tmpcn.mCNodePoint.y >= li.y1 && tmpcn.mCNodePoint.y <= li.y2)
                        {
                            // Checked through IntegerValueListIndex, so nodes already selected,
                            // including ones from an additive drag, are not added twice.
                            if (FSelectedNodeIdList.IntegerValueListIndex(i) < 0)
                            {
                                FSelectedNodeIdList.AddIntegerValueToList(i);
                            }
                        }
                    }
                }
            }

            // DoMultiDo acts on the finished selection list.
            DoMultiDo();
        }

        /// <summary>
        /// Besides the scenario-manager path above, this is where FCurrentFormType changes. The
        /// toolbar is refreshed at once so its state matches the new form.
        /// </summary>
        public void DoSetCurFormType(SynChildFormUnit.eChildWindow cw)
        {
            FCurrentFormType = cw;
            UpdateToolbar();
        }

        /// <summary>
        /// Stores the active grid cell in FCurColApproachId, FCurrentColLG and FCurrentRow.
        /// DoOpenPropertyForm and DoUpdateMapNodeApproach reset all three to 1 when no node is
        /// framed.
        /// </summary>
        public void DoSetCurrentCell(int d, int f, int row)
        {
            FCurColApproachId = d;
            FCurrentColLG = f;
            FCurrentRow = row;
        }

        public void SetStatus(string cap, int col)
        {
            if (this is null) return;
            // The colour arrives as an int and is turned into a brush through
            // DelphiFunctions.IntToColor.
            StatusLabel.Foreground = new SolidColorBrush(DelphiFunctions.IntToColor(col));
            StatusLabel.Content = cap;
        }
        /// <summary>
        /// Uses the XCoord and YCoord labels, which also show cursor coordinates, as two warning
        /// indicators. A conflict takes precedence over the capacity state in XCoord. The tooltips
        /// are replaced so they describe the warnings until DoShowCoords restores the coordinate
        /// tooltips.
        /// </summary>
        public void DoShowcapMin(bool bCap, bool bMin, bool bConflict)
        {
            if(bConflict)
            {
                XCoord.Content = $"Conflict";
                XCoord.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                if (bCap)
                {
                    XCoord.Content = $"v/c > 1";
                    XCoord.Foreground = System.Windows.Media.Brushes.Red;
                }
                else
                {
                    XCoord.Content = $"v/c ok";
                    XCoord.Foreground = System.Windows.Media.Brushes.Green;
                }
            }

            if (bMin)
            {
                YCoord.Content = $"Min Err";
                YCoord.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                YCoord.Content = $"Mins ok";
                YCoord.Foreground = System.Windows.Media.Brushes.Green;
            }
            XCoord.ToolTip = "Volume Exceeds Capacity Warning";
            YCoord.ToolTip = "Splits Less than Minimum Warning";
        }

        public void DoShowCoords(linecalc6.PointInfo pt)
        {
            // On metric networks both coordinates are divided by 10 before formatting with
            // dStrComma. Otherwise the values are shown as stored.
            if (LoadedProject.ActiveNetwork.mIsMetric)
            {
                XCoord.Content = GrapHelpUnit.GrapHelpUnitUnit.dStrComma(pt.x / 10);
                YCoord.Content = GrapHelpUnit.GrapHelpUnitUnit.dStrComma(pt.y / 10);
            }
            else
            {
                XCoord.Content = GrapHelpUnit.GrapHelpUnitUnit.dStrComma(pt.x);
                YCoord.Content = GrapHelpUnit.GrapHelpUnitUnit.dStrComma(pt.y);
            }

            // The colour and tooltips are reset here because DoShowcapMin may have left the labels
            // red or green with warning tooltips.
            XCoord.Foreground = System.Windows.Media.Brushes.Black;
            YCoord.Foreground = System.Windows.Media.Brushes.Black;
            XCoord.ToolTip = "X Coordinate (East)";
            YCoord.ToolTip = "Y Coordinate (North)";
        }
    }
}
