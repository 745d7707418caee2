/*
 * Backs a property form for one or several network nodes analyzed as all-way or two-way
 * stop-controlled intersections. Getters read the bound Node, or combine values over the IDs in
 * MultipleNodes when Node is null. Setters send each edit through DoForEachSelectedNode, which
 * wraps the change in a project transaction, and then raise a change notification with an empty
 * name so every binding refreshes. HCM result getters read HCMInPtr when FormType is 0 and
 * HCMInPtrTWSC otherwise, so the matching pointer must be filled before the form reads them.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioPresentation;

namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thAWSCTWSCNodeViewModel : NodeViewModelBase
    {
        /// <summary>
        /// Built up and trimmed in place by UpdateControllerValues, so bound controls keep the same
        /// collection instance.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _controllerComboValues = new();

        /// <summary>
        /// Input and result data for the form-type-0 (AWSC) analysis, read by the delay, LOS and
        /// analysis-period getters.
        /// </summary>
        public HCM6th_InStructPtrAWSC HCMInPtr = new();
        /// <summary>
        /// TWSC counterpart, also written directly by the IncludeUpstreamSignalInAnalysis setter.
        /// </summary>
        public HCM6th_InStructPtrTWSC HCMInPtrTWSC = new();

        public HCM6thAWSCTWSCNodeViewModel()
        {
            // The event handler is built on the same presenter instance, cast to NodePresenter.
            _presenter = new NodePresenter(this);
            _eventHandler = new NodeEventHandler((NodePresenter)_presenter);
        }

        public FormType FormType { get; set; }

        /// <summary>
        /// Selected node IDs, used whenever NodeId is not positive, which includes the case where
        /// Node is null.
        /// </summary>
        public TIntegerValuesList MultipleNodes { get; } = new();

        public short NodeId
        {
            // Yields 0 with no bound node, and DoForEachSelectedNode then falls back to
            // MultipleNodes.
            get => (short)(Node?.mNodeId ?? 0);
            set
            {
                DoForEachSelectedNode((node, _) =>
                {
                    // Only IDs strictly between 0 and MAX_NODE_ID that differ from the current ID
                    // are applied.
                    if (node != null && value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                    {
                        // If the ID is taken, the user is asked about exchanging IDs, and any
                        // answer but Yes leaves the node unchanged.
                        if (Project.ActiveNetwork.nodes[value] != null)
                            if (MessageBox.Show(
                                    $"A node with ID {Convert.ToString(value)} already exists. Would you like to exchange IDs?",
                                    "Synchro", MessageBoxButton.YesNo,
                                    MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                            {
                                return;
                            }

                        node.SetNodeData(value, SIM_DataTypeEnum.itNodeNumber);

                        // Rebinds Node to the node now found under the new ID, so later reads of
                        // NodeId report it.
                        Node = Project.ActiveNetwork.NetNode(value);

                        // Reopens the AWSC/TWSC property form for the new ID.
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM6thAWSCTWSCNodeForm, value);
                    }
                });

                NotifyPropertyChanged("");
            }
        }

        public string Zone
        {
            get
            {
                if (Node == null)
                {
                    // For a multi-selection this returns the shared zone, or "multiple" at the
                    // first mismatch, or an empty string when nothing is selected; zones A, A, B
                    // give "multiple".
                    var sZoneString = string.Empty;
                    for (var i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        var nodeID = MultipleNodes.GetListIntegerValue(i);

                        var node = Project.ActiveNetwork.NetNode(nodeID);

                        if (i == 0)
                            sZoneString = node.mNodeZone;
                        else if (node.mNodeZone != sZoneString) return "multiple";
                    }

                    return sZoneString;
                }

                return Node.mNodeZone;
            }
            set
            {
                DoForEachSelectedNode((node, _) =>
                {
                    // "multiple" is the mixed-selection placeholder, so writing it back is
                    // ignored; the light-license check and an unchanged zone also skip the edit.
                    if (node != null && !CommonLicensingUnit.NotAllowedForLightMessage() && value != "multiple" &&
                        node.mNodeZone != value)
                    {
                        // The undo snapshot is taken before the field is changed, so undo restores
                        // the old zone.
                        Project.ActiveNetwork.SaveForUndo(node.mNodeId);

                        node.mNodeZone = value;
                        node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_DATA_IS_CHANGED);
                    }
                });

                NotifyPropertyChanged("");
            }
        }

        public int XCoordinate
        {
            get => Node?.mCNodePoint.x ?? 0;
            set
            {
                DoForEachSelectedNode((node, _) =>
                {
                    if (node != null)
                    {
                        // Position changes go through the network's MoveNetworkNode with the
                        // edited point instead of only assigning a field on the node.
                        var netPoint = node.mCNodePoint;
                        netPoint.x = value;
                        Project.ActiveNetwork.MoveNetworkNode(node.mNodeId, netPoint);
                    }
                });

                NotifyPropertyChanged("");
            }
        }

        public int YCoordinate
        {
            get => Node?.mCNodePoint.y ?? 0;
            set
            {
                DoForEachSelectedNode((node, _) =>
                {
                    if (node != null)
                    {
                        var netPoint = node.mCNodePoint;
                        netPoint.y = value;

                        Project.ActiveNetwork.MoveNetworkNode(node.mNodeId, netPoint);
                    }
                });

                NotifyPropertyChanged("");
            }
        }

        public int ZCoordinate
        {
            get => Node?.mCNodePoint.z ?? 0;
            set
            {
                DoForEachSelectedNode((node, _) =>
                {
                    // Elevation is written through SetNodeData with itElevation, unlike X and Y,
                    // which move the node.
                    if (node != null) node.SetNodeData(value, SIM_DataTypeEnum.itElevation);
                });

                NotifyPropertyChanged("");
            }
        }

        public string Description
        {
            get => Node?.description ?? string.Empty;
            set
            {
                DoForEachSelectedNode((node, _) =>
                {
                    // Undo is saved and the change flagged only when the text actually differs.
                    if (node != null && Convert.ToString(node.description) != value)
                    {
                        Project.ActiveNetwork.SaveForUndo(node.mNodeId);

                        node.description = value;
                        node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_DATA_IS_CHANGED);
                    }
                });

                NotifyPropertyChanged("");
            }
        }

        public int Controller
        {
            get
            {
                // Non-intersection nodes are skipped; the first intersection sets the type and any
                // later different type gives MULTIPLE_CONTROLLER_TYPE, so signal, signal, stop
                // gives MULTIPLE, and a selection with no intersections stays NONE before
                // conversion to a combo index.
                var controlType = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Node == null)
                {
                    for (var i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        var nodeID = MultipleNodes.GetListIntegerValue(i);

                        var node = Project.ActiveNetwork.NetNode(nodeID);

                        if (node is not TCIntersection)
                            continue;

                        if (controlType == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                            controlType = node.GetControlType();
                        else if (controlType != node.GetControlType()) controlType = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                    }
                }
                else
                {
                    if (Node is TCIntersection) controlType = Node.GetControlType();
                }

                return GrapHelpUnitUnit.ControllerTypeToIndex(controlType);
            }
        }

        public ObservableCollection<ComboBoxStringItem> ControllerComboValues => _controllerComboValues;

        public string HCMNodeCtrlType
        {
            get
            {
                if (Node != null)
                    return FormType == 0
                        ? CommonConstants.HCM_NODE_CONTROL_TYPE_AWSC
                        : CommonConstants.HCM_NODE_CONTROL_TYPE_TWSC;

                return string.Empty;
            }
            // The setter is empty, so values written by the form are discarded.
            set { }
        }

        public double HCMNodeDelay
        {
            get
            {
                if (Node != null)
                {
                    if (FormType == 0)
                    {
                        // A stored delay of -1 is treated as no result, and the getter falls
                        // through to 0.
                        if (HCMInPtr.Value.IntersectionInformation.controlDelay_intersection != -1)
                            return HCMInPtr.Value.IntersectionInformation.controlDelay_intersection;
                    }
                    else if (HCMInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection != -1)
                    {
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
                // Level of service is given only for form type 0, so TWSC shows an empty string.
                if (Node != null && FormType == 0) return Convert.ToString(HCMInPtr.Value.IntersectionInformation.levelOfService_intersection);

                return string.Empty;
            }
            set { }
        }

        public double AnalysisPeriod
        {
            get
            {
                // The AWSC length is divided by SECONDS_IN_MINUTE, while the TWSC value is
                // returned as stored.
                if (Node != null)
                    return FormType == 0
                        ? HCMInPtr.Value.IntersectionInformation.lenghtOfAnalysisPeriod / CommonConstants.SECONDS_IN_MINUTE
                        : HCMInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod;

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
                    // AWSC reads the network scenario's pedestrian speed, while TWSC uses the
                    // node-level value, which is also the only one the setter writes.
                    if (FormType == FormType.AWSC)
                        return Project.ActiveNetwork.networkScenario.mPedSpeed;
                    if (FormType != FormType.AWSC)
                        return Node.GetHCM6thTWSCPedWalkSpeed();
                }

                return 0;
            }
            set
            {
                DoForEachSelectedNode((node, _) =>
                {
                    if (node != null && FormType != 0) node.SetHCM6thTWSCPedWalkSpeed((float) value);
                });

                NotifyPropertyChanged("");
            }
        }

        public float PedClearanceTime
        {
            // AWSC and the no-node case both show 0.
            get => Node == null || FormType == FormType.AWSC ? 0 : Node.GetHCM6thTWSCPedClearanceTime();
            set
            {
                DoForEachSelectedNode((node, _) =>
                {
                    if (node != null && FormType != 0) node.SetHCM6thTWSCPedClearanceTime(value);
                });

                NotifyPropertyChanged("");
            }
        }

        public int IncludeUpstreamSignalInAnalysis
        {
            // Maps the TWSC boolean to 1 or 0 for binding; AWSC and the no-node case always give
            // 0.
            get => Node != null && FormType != 0
                    ? HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis ? 1 : 0
                    : 0;
            set
            {
                DoForEachSelectedNode((node, _) =>
                {
                    if (node != null && FormType != 0)
                    {
                        // Both the TWSC input flag and the node scenario flag are set, so the two
                        // agree; any value other than 1 clears them.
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

                NotifyPropertyChanged("");
            }
        }

        private void DoForEachSelectedNode(Action<TCNode?, TSTimePlan?> action)
        {
            // A light-status restriction returns before any transaction is opened, so no edit is
            // applied.
            if (NetworkUnitUnit.NotAllowedForLightStatus())
                return;

            // Every edit in the action runs inside this transaction, and EndTrans closes it after
            // the loop.
            Project.BeginTrans(true);

            var selectedIndex = MultipleNodes.Len();

            // A bound node with a positive ID limits the loop to that single node, whatever
            // MultipleNodes holds.
            if (NodeId > 0)
                selectedIndex = 1;

            for (var i = 0; i <= selectedIndex - 1; i++)
            {
                int nodeID;

                if (NodeId > 0)
                    nodeID = NodeId;
                else
                    nodeID = MultipleNodes.GetListIntegerValue(i);

                var node = Project.ActiveNetwork.NetNode(nodeID);

                // The node's time plan is cast to SynTimePlan and passed as the second argument,
                // and every action in this class ignores it.
                action.Invoke(Project.ActiveNetwork.NetNode(nodeID), (SynTimePlan)node.GetTimePlan());
            }

            Project.EndTrans(default);
        }

        public void UpdateControllerValues()
        {
            // A multi-selection (Node null) gets one more combo row than a single node.
            var rowCount = Node == null
                ? GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER + 1
                : GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER;

            // Only the missing rows are appended, each named by the short string of the controller
            // type at that index and valued by the index itself, so calling this again adds
            // nothing new.
            for (var i = _controllerComboValues.Count; i <= rowCount - 1; i++)
            {
                var controlType = GrapHelpUnitUnit.INDEX_TO_CONTROLLER_TYPE[i];
                _controllerComboValues.Add(new ComboBoxStringItem
                {
                    Name = GrapHelpUnitUnit.CONTROLLER_TYPE_SHORT_STRINGS[(int) controlType], Value = i
                });
            }

            while (rowCount < _controllerComboValues.Count) _controllerComboValues.RemoveAt(_controllerComboValues.Count - 1);
        }
    }
}
