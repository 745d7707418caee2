/*
 * Backs a property form for one or several network nodes in HCM 7th-edition all-way or two-way
 * stop-control analysis. When Node is set, getters read that node; when Node is null, some getters
 * combine the node ids in MultipleNodes. Each editable setter sends its change through
 * DoForEachSelectedNode, which wraps the edit of every affected node in a single project
 * transaction, then raises a property-change notice. The HCM delay, level-of-service and
 * analysis-period getters read from HCMInPtr or HCMInPtrTWSC, chosen by FormType.
 */
using AdditionalClasses;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Ispirer.AdditionalClasses;
using linecalc6;
using Newtonsoft.Json;
using GrapHelpUnit;
using SynchroStudio.Models.V12.Core;
using SynTimePlansUnit;
using SynchroStudio.Synchro;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

namespace HCM7thAWSCNodeEdit
{
    /// <summary>
    /// Most read-only properties keep an empty setter, and a null Node makes most getters return 0
    /// or an empty string.
    /// </summary>
    public class HCM7thNodeViewModel : PropFormViewModelBase
    {
        /// <summary>
        /// Chooses which HCM input structure and which pedestrian fields the getters and setters
        /// use: AWSC, TWSC or TWSCPed.
        /// </summary>
        public FormType FormType { get; set; }
        public short NodeId
        {
            get { return (Node != null) ? Node.mNodeId : (short) 0; }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // The new id must lie strictly between 0 and MAX_NODE_ID and differ from the
                    // current one; otherwise nothing happens.
                    if (node != null && value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                    {
                        // If another node already holds the id, the user is asked to confirm an
                        // exchange; any answer but Yes ends the transaction and leaves the node
                        // unchanged.
                        if (Project.ActiveNetwork.nodes[value] != null &&
                            MessageBox.Show("A node with ID " + System.Convert.ToString(value) +
                            " already exists. Would you like to exchange IDs?",
                            "Synchro",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                        {
                            Project.EndTrans(new SetOf<EFlagsEnum>());
                            return;
                        }
                        node.SetNodeData(value, SIM_DataTypeEnum.itNodeNumber);
                        // Node is rebound to the renumbered node so that NodeId and the other
                        // getters read the new id, and the form is reopened for it.
                        Node = Project.ActiveNetwork.NetNode(value);
                        // reload node edit
                        SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwNodeEdit, value, 0, false, CommonConstants.TFormView.fvUseCurrent);
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public string Zone
        {
            get
            {
                // With several nodes selected, the first node's zone is taken as the shared value,
                // and the first mismatch returns "multiple"; an empty selection returns an empty
                // string.
                if (Node == null)
                {
                    string sharedZone = string.Empty;
                    for (int i = 0; i < MultipleNodes.Count; i++)
                    {
                        int nodeIndex = MultipleNodes.GetListIntegerValue(i);
                        TCNode cnode = Project.ActiveNetwork.NetNode(nodeIndex);
                        if (i == 0)
                        {
                            sharedZone = cnode.mNodeZone;
                        }
                        else if (cnode.mNodeZone != sharedZone)
                        {
                            return "multiple";
                        }
                    }
                    return sharedZone;
                }
                return Node.mNodeZone;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // The "multiple" placeholder shown by the getter is ignored here, so typing
                    // nothing over it cannot overwrite differing zones with that word.
                    if (node != null && !NetworkUnitUnit.NotAllowedForLightMessage(true) && value != "multiple" && node.mNodeZone != value)
                    {
                        // The node is saved for undo before its zone changes, and the change is
                        // then recorded as trivial.
                        Project.ActiveNetwork.SaveForUndo(node.mNodeId);
                        node.mNodeZone = value;
                        node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTrivial });
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public int XCoordinate
        {
            get { return (Node != null) ? Node.mCNodePoint.x : 0; }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        // Only the x part of the node's current point is replaced, and the node is
                        // moved through the network so that y and z stay as they were.
                        var info = node.mCNodePoint;
                        info.x = value;
                        Project.ActiveNetwork.MoveNetworkNode(node.mNodeId, info);
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public int YCoordinate
        {
            get { return (Node != null) ? Node.mCNodePoint.y : 0; }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        // Same as XCoordinate, but only the y part changes.
                        var info = node.mCNodePoint;
                        info.y = value;
                        Project.ActiveNetwork.MoveNetworkNode(node.mNodeId, info);
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public int ZCoordinate
        {
            get { return (Node != null) ? Node.mCNodePoint.z : 0; }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        // Elevation is set through SetNodeData rather than by moving the point as
                        // x and y are.
                        node.SetNodeData(value, SIM_DataTypeEnum.itElevation);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public string Description
        {
            get { return (Node != null) ? Node.description : string.Empty; }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // The description is written only if it differs, so an unchanged value adds no
                    // undo step.
                    if (node != null && Convert.ToString(node.description) != value)
                    {
                        Project.ActiveNetwork.SaveForUndo(node.mNodeId);
                        node.description = value;
                        node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTrivial });
                    }
                });
                NotifyPropertyChanged();
            }
        }
        private readonly ObservableCollection<ComboBoxStringItem> _controllerComboValues
            = new ObservableCollection<ComboBoxStringItem>();
        public int Controller
        {
            get
            {
                // Across a multi-selection, only intersections count: the first one sets the type,
                // and a later one with a different type gives MULTIPLE_CONTROLLER_TYPE. For
                // example, types A, A and B give MULTIPLE, and a selection with no intersections
                // stays NONE. The type is then turned into a combo index.
                var controllerType = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Node == null)
                {
                    for (int i = 0; i < MultipleNodes.Count; i++)
                    {
                        int nodeIndex = MultipleNodes.GetListIntegerValue(i);
                        var node = Project.ActiveNetwork.NetNode(nodeIndex);
                        if (node is TCIntersection)
                        {
                            if (controllerType == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                                controllerType = node.GetControlType();
                            else if (controllerType != node.GetControlType())
                                controllerType = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                        }
                    }
                }
                else if (Node is SynchroStudio.Models.V12.Core.TCIntersection)
                    controllerType = Node.GetControlType();

                return GrapHelpUnitUnit.ControllerTypeToIndex(controllerType);
            }
        }

        public ObservableCollection<ComboBoxStringItem> ControllerComboValues => _controllerComboValues;

        public string HCMNodeCtrlType
        {
            get
            {
                if (Node != null)
                {
                    // Any FormType other than AWSC, TWSCPed included, shows "TWSC".
                    return FormType == FormType.AWSC ? "AWSC" : "TWSC";
                }
                else
                {
                    return string.Empty;
                }
            }
            set { }
        }

        public double HCMNodeDelay
        {
            get
            {
                if (Node != null)
                {
                    if (FormType == FormType.AWSC)
                    {
                        // A stored delay of -1.0 counts as having no result and shows 0.
                        if (HCMInPtr.Value.IntersectionInformation.controlDelay_intersection != -1.0)
                            return HCMInPtr.Value.IntersectionInformation.controlDelay_intersection;
                    }
                    else
                    {
                        if (HCMInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection != -1.0)
                            return HCMInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection;
                    }
                }
                return 0;
            }
            set { }
        }

        public string HCMNodeLOS
        {
            get
            {
                // Level of service is filled only for AWSC forms; TWSC forms show an empty string.
                if (Node != null && (FormType == FormType.AWSC))
                {
                    return System.Convert.ToString(HCMInPtr.Value.IntersectionInformation.levelOfService_intersection);
                }
                return string.Empty;
            }
            set { }
        }

        public double AnalysisPeriod
        {
            get
            {
                if (Node != null)
                {
                    if (FormType == FormType.AWSC)
                    {
                        // The AWSC value is divided by 60 before display, so 900 shows as 15,
                        // while the TWSC value is returned unchanged.
                        return HCMInPtr.Value.IntersectionInformation.lenghtOfAnalysisPeriod / 60.0;
                    }
                    else
                    {
                        return HCMInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod;
                    }
                }
                return 0;
            }
            set { }
        }

        public double PedWalkingSpd
        {
            get
            {
                if (Node != null)
                {
                    // TWSC reads the network scenario's walking speed, TWSCPed reads the node's
                    // own value, and AWSC shows 0. The setter writes the node's value for both
                    // TWSC types.
                    if (FormType == FormType.TWSC)
                    {
                        return Project.ActiveNetwork.networkScenario.mPedSpeed;
                    }
                    else if (FormType == FormType.TWSCPed)
                    {
                        return Node.GetHCM7thTWSCPedWalkSpeed();
                    }
                }
                return 0;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null && FormType != FormType.AWSC)
                    {
                        node.SetHCM7thTWSCPedWalkSpeed((float)value, true);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public float PedClearanceTime
        {
            get
            {
                if (Node != null)
                {
                    // Clearance time is shown only for TWSCPed, though the setter writes it for
                    // any non-AWSC form.
                    if (FormType == FormType.TWSCPed)
                        return Node.GetHCM7thTWSCPedClearanceTime();
                }
                return 0;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null && FormType != FormType.AWSC)
                    {
                        node.SetHCM7thTWSCPedClearanceTime(value, true);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Exposes the upstream-signal flag as 1 or 0 for binding, and it is always 0 on AWSC
        /// forms.
        /// </summary>
        public int IncludeUpstreamSignalInAnalysis
        {
            get
            {
                if (Node != null && FormType != FormType.AWSC)
                {
                    return (HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis) ? 1 : 0;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null && FormType != FormType.AWSC)
                    {
                        // The network is marked changed, and the flag is written both to the TWSC
                        // input structure and to the node's scenario. Any value other than 1
                        // clears it.
                        Project.ActiveNetwork.mNetworkIsChanged = true;
                        if (value == 1)
                        {
                            HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis = true;
                            node.nodeScenario.mHCMUseUpstreamSignal = true;
                        }
                        else
                        {
                            HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis = false;
                            node.nodeScenario.mHCMUseUpstreamSignal = false;
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Input and result structures for the HCM getters; FormType decides which of the two is
        /// read.
        /// </summary>
        public HCM7thInStructPtrAWSC HCMInPtr = new HCM7thInStructPtrAWSC();
        public HCM7thInStructPtrTWSC HCMInPtrTWSC = new HCM7thInStructPtrTWSC();

        /// <summary>
        /// Ids of the selected nodes, used when Node is null.
        /// </summary>
        public TIntegerValuesList MultipleNodes { get; } = new TIntegerValuesList();

        /// <summary>
        /// Runs action on each selected node together with that node's time plan, all inside one
        /// BeginTrans and EndTrans pair. If a single node is bound (NodeId &gt; 0) only it is
        /// processed; otherwise every id in MultipleNodes is. When NotAllowedForLightStatus is true
        /// it returns at once and starts no transaction.
        /// </summary>
        private void DoForEachSelectedNode(Action<TCNode,TSTimePlan> action)
        {
            if (NetworkUnitUnit.NotAllowedForLightStatus())
            {
                return;
            }
            Project.BeginTrans(true);
            // The count is fixed before the loop, so a NodeId change during the action does not
            // change how many ids are visited.
            int count = MultipleNodes.Len();
            if (NodeId > 0)
                count = 1;
            for (int i = 0; i < count; i++)
            {
                int id;
                if (NodeId > 0)
                    id = NodeId;
                else
                    id = MultipleNodes.GetListIntegerValue(i);
                var node = Project.ActiveNetwork.NetNode(id);
                action(Project.ActiveNetwork.NetNode(id), node.GetTimePlan());
            }
            Project.EndTrans(new SetOf<EFlagsEnum>());
        }

        /// <summary>
        /// Resizes the controller combo list in place rather than rebuilding it. A multi-selection
        /// gets one more row than a single node.
        /// </summary>
        public void UpdateControllerValues()
        {
            int ctrlCount;
            if (Node == null)
            {
                ctrlCount = GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER + 1;
            }
            else
            {
                ctrlCount = GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER;
            }
            // Only missing rows are added, starting at the current count, and each row's value is
            // its index. Its name is looked up through the index's controller type.
            for (int i = _controllerComboValues.Count; i < ctrlCount; i++)
            {
                var ctrlType = GrapHelpUnitUnit.INDEX_TO_CONTROLLER_TYPE[i];
                _controllerComboValues.Add(new ComboBoxStringItem
                {
                    Name = GrapHelpUnitUnit.CONTROLLER_TYPE_SHORT_STRINGS[(int)ctrlType],
                    Value = i
                });
            }
            // Surplus rows are removed from the end. For example, moving from a multi-selection to
            // one node drops just the last row.
            while (ctrlCount < _controllerComboValues.Count)
            {
                _controllerComboValues.RemoveAt(_controllerComboValues.Count - 1);
            }
        }
    }
}
