/*
 * Backs a property form that edits one network node or a group of selected nodes and shows Highway
 * Capacity Manual 2010 results for all-way or two-way stop control. When Node is set, the getters
 * read that node; when it is null, Zone and Controller merge the values of the nodes listed in
 * MultipleNodes. Every editing setter sends its change through DoForEachSelectedNode, which wraps
 * the per-node work in one project transaction and then raises a property change. FormType decides
 * which of the two HCM input structures is read. FormType also decides which pedestrian fields are
 * filled. UpdateControllerValues sizes the controller combo list so that it matches whether one
 * node or a group is shown.
 */
using SynchroStudio.Models.VTermAndUnify;
using SynchroStudio.Synchro;
using System.Windows;
using System.Collections.ObjectModel;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using Syrolio.HCM_XTL_Lib;
using System;
using GrapHelpUnit;
using SynTimePlansUnit;
using SynchroStudio.Models.V12.Output;
using Newtonsoft.Json;
using System.Linq;

namespace HCM2010AWSCNodeEdit
{

    public class HCM2010NodeViewModel : PropFormViewModelBase
    {
        /// <summary>
        /// Selects whether the HCM fields come from the AWSC structure or the TWSC structure, and
        /// whether the pedestrian walking speed and clearance time apply; TWSC and TWSCPed are both
        /// treated as non-AWSC by the setters.
        /// </summary>
        public FormType FormType { get; set; }

        /// <summary>
        /// Returns 0 when no single node is loaded, and DoForEachSelectedNode relies on this to
        /// switch from single-node to multi-node editing.
        /// </summary>
        public short NodeId
        {
            get
            {
                if (Node != null)
                {
                    return Node.mNodeId;
                }

                return 0;
            }

            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        // Only an ID inside the open range (0, MAX_NODE_ID) that differs from the
                        // current one is applied. For example, typing the node's own ID again does
                        // nothing.
                        if (value > 0 && value < GrapHelpUnit.GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                        {
                            // If the target ID is already taken, the user must confirm an exchange
                            // of IDs. Declining ends the transaction and leaves both nodes
                            // unchanged.
                            if (Project.ActiveNetwork.nodes[value] != null && MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                            {
                                Project.EndTrans();
                                return;
                            }

                            // The renumbering goes through SetNodeData rather than a field write,
                            // and Node is then fetched again under the new ID. The property form
                            // is reopened for that ID so that the form follows the renumbered
                            // node.
                            node.SetNodeData(value, SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itNodeNumber);

                            Node = Project.ActiveNetwork.NetNode(value);
                            SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwNodeEdit, value);
                        }
                    }
                });

                NotifyPropertyChanged();
            }
        }

        public string Zone
        {
            get
            {
                // With no single node loaded, the zones of all selected nodes are compared. If
                // every node shares one zone, that zone is returned. If any node differs, the
                // placeholder "multiple" is returned. An empty selection yields an empty string.
                if (Node == null)
                {
                    //It is one zone for multiple nodes
                    string result = string.Empty;
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        int index_Node = MultipleNodes.GetListIntegerValue(i);
                        var node = Project.ActiveNetwork.NetNode(index_Node);
                        if (i == 0)
                        {
                            result = node.mNodeZone;
                        }
                        else
                        {
                            if (node.mNodeZone != result)
                            {
                                return "multiple";
                            }
                        }
                    }
                    return result;
                }
                else
                {
                    return Node.mNodeZone;
                }
            }

            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // The "multiple" placeholder is never written back, so a combined selection
                    // keeps each node's own zone unless the user types a real value.
                    if (node != null && !NetworkUnitUnit.NotAllowedForLightMessage() && value != "multiple")
                    {
                        // Nodes already in the target zone are skipped, so they get no undo entry
                        // and no change flag.
                        if (node.mNodeZone != value)
                        {
                            // The undo snapshot is taken before the field changes, so that an undo
                            // restores the old zone. The change is then flagged as trivial.
                            Project.ActiveNetwork.SaveForUndo(node.mNodeId);
                            node.mNodeZone = value;
                            node.AddToNodeCurrentChanges(new AdditionalClasses.SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTrivial });
                        }
                    }
                });

                NotifyPropertyChanged();
            }
        }

        public int XCoordinate
        {
            get
            {
                if (Node != null)
                {
                    return Node.mCNodePoint.x;
                }

                return 0;
            }

            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        // The new position is built from the node's current point with only X
                        // replaced. It is passed to MoveNetworkNode instead of being assigned, so
                        // the move goes through the network's own handling of node moves.
                        linecalc6.PointInfo point = node.mCNodePoint;
                        point.x = value;
                        Project.ActiveNetwork.MoveNetworkNode(node.mNodeId, point);
                    }
                });

                NotifyPropertyChanged();
            }
        }

        public int YCoordinate
        {
            get
            {
                if (Node != null)
                {
                    return Node.mCNodePoint.y;
                }

                return 0;
            }

            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        // Same as XCoordinate, with only Y replaced.
                        linecalc6.PointInfo point = node.mCNodePoint;
                        point.y = value;
                        Project.ActiveNetwork.MoveNetworkNode(node.mNodeId, point);
                    }
                });

                NotifyPropertyChanged();
            }
        }

        public int ZCoordinate
        {
            get
            {
                if (Node != null)
                {
                    return Node.mCNodePoint.z;
                }

                return 0;
            }

            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        // The Z value is not moved as a point like X and Y. It is stored as
                        // elevation data through SetNodeData.
                        node.SetNodeData(value, SIM_DataTypeEnum.itElevation);
                    }
                });

                NotifyPropertyChanged();
            }
        }

        public string Description
        {
            get
            {
                if (Node != null)
                {
                    return Node.description;
                }

                return string.Empty;
            }

            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Nodes whose description already matches are skipped. The others get an undo
                    // snapshot before the new text is written, and are marked with a trivial
                    // change.
                    if (node != null && Convert.ToString(node.description) != value)
                    {
                        Project.ActiveNetwork.SaveForUndo(node.mNodeId);
                        node.description = value;
                        node.AddToNodeCurrentChanges(new AdditionalClasses.SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTrivial });
                    }
                });

                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gives the combo index of the controller type and has no setter. Only TCIntersection
        /// nodes count. For a single node that is not an intersection, the index for
        /// NONE_CONTROLLER_TYPE is returned.
        /// </summary>
        public int Controller
        {
            get
            {
                ControlTypeEnum controlTypeForCombo = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Node == null)
                {
                    // Across a selection, the first intersection sets the type, and any later
                    // intersection with another type switches the result to
                    // MULTIPLE_CONTROLLER_TYPE. For example, one node of type A followed by one of
                    // type B gives MULTIPLE. Non-intersections are ignored, and a selection with
                    // no intersections stays NONE.
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        int indexNode = MultipleNodes.GetListIntegerValue(i);
                        var node = Project.ActiveNetwork.NetNode(indexNode);
                        if (node is TCIntersection)
                        {
                            if (controlTypeForCombo == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                            {
                                controlTypeForCombo = node.GetControlType();
                            }
                            else
                            {
                                if (controlTypeForCombo != node.GetControlType())
                                {
                                    controlTypeForCombo = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (Node is TCIntersection)
                    {
                        controlTypeForCombo = Node.GetControlType();
                    }
                }

                return GrapHelpUnit.GrapHelpUnitUnit.ControllerTypeToIndex(controlTypeForCombo);
            }
        }
        /// <summary>
        /// Kept as one collection instance and adjusted in place by UpdateControllerValues, so a
        /// bound combo box sees the added and removed items.
        /// </summary>
        ObservableCollection<ComboBoxStringItem> _controllerComboValues = new ObservableCollection<ComboBoxStringItem>();
        public ObservableCollection<ComboBoxStringItem> ControllerComboValues
        {
            get
            {
                return _controllerComboValues;
            }
        }

        /// <summary>
        /// Holds the node IDs of a multi-node selection. It is used only while Node is null.
        /// </summary>
        public TIntegerValuesList MultipleNodes { get; } = new TIntegerValuesList();
        /// <summary>
        /// Input and result structures read by the HCM getters: HCMInPtr for AWSC forms,
        /// HCMInPtrTWSC for the other form types.
        /// </summary>
        public HCM2010_InStructPtrAWSC HCMInPtr = new HCM2010_InStructPtrAWSC();
        public HCM2010_InStructPtrTWSC HCMInPtrTWSC = new HCM2010_InStructPtrTWSC();

        /// <summary>
        /// Read-only in practice, because the setter discards its value. It shows "AWSC" for AWSC
        /// forms and "TWSC" for every other form type.
        /// </summary>
        public string HCMNodeCtrlType
        {
            get
            {
                if (Node != null)
                {
                    if (FormType == FormType.AWSC)
                    {
                        return "AWSC";
                    }
                    else
                    {
                        return "TWSC";
                    }
                }
                return string.Empty;
            }

            set
            { }
        }

        public double HCMNodeDelay
        {
            get
            {
                if (Node != null)
                {
                    if (FormType == FormType.AWSC)
                    {
                        // A stored delay of -1 is shown as 0, as is any delay when no single node
                        // is loaded.
                        if (HCMInPtr.Value.IntersectionInformation.controlDelay_intersection != -1)
                        {
                            return HCMInPtr.Value.IntersectionInformation.controlDelay_intersection;
                        }
                    }
                    else
                    {
                        if (HCMInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection != -1)
                        {
                            return HCMInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection;
                        }
                    }
                }
                return 0;
            }

            set
            { }
        }

        public string HCMNodeLOS
        {
            get
            {
                if (Node != null)
                {
                    // A level of service is shown only on AWSC forms. TWSC forms get an empty
                    // string here.
                    if (FormType == FormType.AWSC)
                    {
                        return Convert.ToString(HCMInPtr.Value.IntersectionInformation.levelOfService_intersection);
                    }
                }
                return string.Empty;
            }

            set
            { }
        }

        public double AnalysisPeriod
        {
            get
            {
                if (Node != null)
                {
                    if (FormType == FormType.AWSC)
                    {
                        // The AWSC length is divided by 60, for example 900 becomes 15, while the
                        // TWSC length is returned as stored.
                        return HCMInPtr.Value.IntersectionInformation.lenghtOfAnalysisPeriod / 60;
                    }
                    else
                    {
                        return HCMInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod;
                    }
                }
                return 0;
            }

            set
            { }
        }

        public double PedWalkingSpd
        {
            get
            {
                if (Node != null)
                {
                    // TWSC forms show the network scenario's pedestrian speed, while TWSCPed forms
                    // show the node's own speed. Even so, the setter writes to the node on either
                    // form.
                    if (FormType == FormType.TWSC)
                    {
                        return Project.ActiveNetwork.networkScenario.mPedSpeed;
                    }
                    else if (FormType == FormType.TWSCPed)
                    {
                        return Node.GetHCM2010TWSCPedWalkSpeed();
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
                        // The value is narrowed from double to float before it is stored on the
                        // node.
                        node.SetHCM2010TWSCPedWalkSpeed((float)value, true);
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
                    // Only TWSCPed forms read a clearance time. Other form types show 0, although
                    // the setter writes on any form that is not AWSC.
                    if (FormType == FormType.TWSCPed)
                    {
                        return Node.GetHCM2010TWSCPedClearanceTime();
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
                        node.SetHCM2010TWSCPedClearanceTime(value, true);
                    }
                });

                NotifyPropertyChanged();
            }
        }

        public int IncludeUpstreamSignalInAnalysis
        {
            get
            {
                if (Node != null)
                {
                    if (FormType != FormType.AWSC)
                    {
                        // Converts the TWSC flag to 1 or 0 for binding. AWSC forms always show 0.
                        if (HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis == true)
                        {
                            return 1;
                        }
                        else if (HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis == false)
                        {
                            return 0;
                        }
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
                        // The network is marked as changed directly, because this edit bypasses
                        // SetNodeData and the undo and change-set calls used elsewhere.
                        Project.ActiveNetwork.mNetworkIsChanged = true;
                        // Only 1 turns the option on, and any other value turns it off. Both the
                        // shared TWSC input structure and the node's scenario are updated so that
                        // they stay in step.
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
        /// Runs an edit against either the single loaded node or every node in MultipleNodes. It
        /// passes each node together with its time plan, cast to TSTimePlan.
        /// </summary>
        private void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action)
        {
            // When light-mode status forbids edits, nothing runs and no transaction is opened. The
            // calling setter still raises its property change.
            if (NetworkUnitUnit.NotAllowedForLightStatus())
            {
                return;
            }

            // All per-node changes share one transaction, closed after the loop, so a multi-node
            // edit is grouped as a single operation.
            Project.BeginTrans(true);
            int index = MultipleNodes.Len();
            // A positive NodeId means a single node is loaded, so the loop runs once on that ID
            // and ignores MultipleNodes. Otherwise it runs once for each listed ID, and an empty
            // list runs no iterations.
            if (NodeId > 0)
            {
                index = 1;
            }
            for (int i = 0; i <= index - 1; i++)
            {
                int indexNode;
                if (NodeId > 0)
                {
                    indexNode = NodeId;
                }
                else
                {
                    indexNode = MultipleNodes.GetListIntegerValue(i);
                }
                var node = Project.ActiveNetwork.NetNode(indexNode);
                // The node is looked up a second time for the action argument. The first lookup
                // supplies the time plan.
                action(Project.ActiveNetwork.NetNode(indexNode), (TSTimePlan)node.GetTimePlan());

            }
            Project.EndTrans();
        }

        /// <summary>
        /// Grows or shrinks the controller combo list to the row count for the current mode.
        /// Entries already in the list are kept, and rows are only appended or removed at the end.
        /// </summary>
        public void UpdateControllerValues()
        {
            int requiredControllerCount;

            // A multi-node selection needs one extra row beyond CONTROLLER_TYPE_ROW_NUMBER. The
            // Controller getter can produce MULTIPLE_CONTROLLER_TYPE for a group, and that value
            // needs a row to map to.
            if (Node == null)//Empty Controller value for Multiple
            {
                requiredControllerCount = GrapHelpUnit.GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER + 1;
            }
            else
            {
                requiredControllerCount = GrapHelpUnit.GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER;
            }


            // Missing rows are added starting at the current count. Each new row is named by
            // looking up the controller type for its index and taking that type's short string.
            // For example, going from a single node to a group appends exactly one row.
            for (int i = _controllerComboValues.Count; i <= requiredControllerCount - 1; i++)
            {
                var controlTypeEnum = GrapHelpUnit.GrapHelpUnitUnit.INDEX_TO_CONTROLLER_TYPE[i];
                _controllerComboValues.Add(new ComboBoxStringItem() { Name = GrapHelpUnit.GrapHelpUnitUnit.CONTROLLER_TYPE_SHORT_STRINGS[(byte)controlTypeEnum], Value = i });
            }

            // Surplus rows are removed from the end. For example, going back to a single node
            // drops the row that was added for the group.
            while (requiredControllerCount < _controllerComboValues.Count)
            {
                _controllerComboValues.RemoveAt(_controllerComboValues.Count - 1);
            }
        }
    }
}
