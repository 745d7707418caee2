/*
 * Binds a roundabout node's editable and result properties to a property form. Getters read the
 * inherited Node when one node is being edited. When Node is null, Controller and Zone instead
 * combine the values of the nodes listed in MultipleNodes. Every setter that changes data routes
 * its work through DoForEachSelectedNode, which opens one network transaction, runs the change on
 * the edited node or on each listed node, and closes the transaction; the setter then raises
 * NotifyPropertyChanged. MaxVC, IntDelay and IntLOS come from HCM7thRoundabout, and their setters
 * discard input.
 */
using AdditionalClasses;
using GrapHelpUnit;
using HCM7thRoundabout;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using SynTimePlansUnit;
using System;
using System.Windows;
using System.Windows.Media;
#pragma warning disable 8631  // Type cannot be used as type parameter 'T' in the generic type or method (possible null)
#pragma warning disable 8618  // Non-nullable variable must contain a non-null value when exiting constructor. Consider declaring as nullable.
#pragma warning disable 8603  // Possible null reference return.
#pragma warning disable 8604  // Possible null reference argument.
#pragma warning disable 8600  // Converting null literal or possible null value to non-nullable type.
#pragma warning disable 8509  // The switch expression does not handle all possible values of its input type (it is not exhaustive).
#pragma warning disable 8524  // The switch expression does not handle some values of its input type (it is not exhaustive) involving an unnamed enum value.

namespace HCM7thRoundaboutNodeEdit
{
    public class HCM7thNodeViewModel : PropFormViewModelBase
    {
        /// <summary>
        /// Source of MaxVC, IntDelay and IntLOS; their getters dereference it without a null check,
        /// so it must be assigned before the form reads them.
        /// </summary>
        public HCM7th_SIM_HCM7thRoundabout HCM7thRoundabout { get; set; }

        /// <summary>
        /// Returns 0 when no single node is loaded; DoForEachSelectedNode uses that 0 to switch to
        /// the MultipleNodes list.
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
                    // The new ID must lie strictly between 0 and MAX_NODE_ID and differ from the
                    // current one; anything else is silently ignored.
                    if (node != null && value > 0 && value < GrapHelpUnit.GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                    {
                        // An ID already held by another node needs the user's Yes before
                        // SetNodeData is called with it; No leaves both nodes unchanged.
                        if (Project.ActiveNetwork.nodes[value] != null)
                        {
                            if (MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. "
                                + "Would you like to exchange IDs?", "Synchro",
                                MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                            {
                                return;
                            }
                        }

                        node.SetNodeData(value, SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itNodeNumber);
                        // Node is looked up again by the new ID so the getters follow the
                        // renumbered node, and the property form is then reopened for that ID.
                        Node = Project.ActiveNetwork.NetNode(value);
                        //Call the new form with new node index value.
                        SynChildFormUnit.eChildWindow childWindow = SynChildFormUnit.eChildWindow.cwNodeEdit;
                        SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(childWindow, value, 0, false,
                             CommonConstants.TFormView.fvUseCurrent);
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
                    if (node != null)
                    {
                        // Only a real change takes an undo snapshot and marks the node with the
                        // dirTrivial change flag.
                        if (Convert.ToString(node.description) != value)
                        {
                            Project.ActiveNetwork.SaveForUndo(node.mNodeId);
                            node.description = value;
                            var changes = default(SetOf<ChangeEnumsSetEnum>);
                            changes.Add(ChangeEnumsSetEnum.dirTrivial);
                            node.AddToNodeCurrentChanges(changes);
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int Controller
        {
            get
            {
                // NONE_CONTROLLER_TYPE is the starting value and also the result when no
                // intersection is found.
                var controllerType = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Node == null)
                {
                    // For a multi-selection, nodes that are not TCIntersection are skipped, the
                    // first intersection's type becomes the reference, and any later mismatch
                    // switches the result to MULTIPLE_CONTROLLER_TYPE, which then stays because no
                    // real type equals it; for example A, A, B gives MULTIPLE.
                    for (int index = 0; index <= MultipleNodes.Count - 1; index++)
                    {
                        int localNodeIndx = MultipleNodes.GetListIntegerValue(index);
                        var localNode = Project.ActiveNetwork.NetNode(localNodeIndx);
                        if (localNode is not TCIntersection)
                        {
                            continue;
                        }

                        if (controllerType == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                        {
                            controllerType = localNode.GetControlType();
                            continue;
                        }

                        if (controllerType != localNode.GetControlType())
                        {
                            controllerType = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                        }
                    }
                }
                else if (Node is TCIntersection)
                {
                    controllerType = Node.GetControlType();
                }
                // The combined type is turned into the list index the form shows.
                return GrapHelpUnit.GrapHelpUnitUnit.ControllerTypeToIndex(controllerType);
            }
            // Read-only in practice: the controller type cannot be changed here.
            set
            {
                //only display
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
                        // Only x is replaced; the rest of the current point goes to
                        // MoveNetworkNode unchanged, so y and z keep their values.
                        linecalc6.PointInfo nodePoint = node.mCNodePoint;
                        nodePoint.x = value;
                        Project.ActiveNetwork.MoveNetworkNode(node.mNodeId, nodePoint);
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
                        // Same pattern as XCoordinate: only y is replaced before the node is
                        // moved.
                        linecalc6.PointInfo nodePoint = node.mCNodePoint;
                        nodePoint.y = value;
                        Project.ActiveNetwork.MoveNetworkNode(node.mNodeId, nodePoint);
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
                        // Elevation is written through SetNodeData rather than MoveNetworkNode, so
                        // the node is not repositioned in x and y.
                        node.SetNodeData(value, SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itElevation);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public string Zone
        {
            get
            {
                // Without a single node, the first listed node's zone is the reference and the
                // first mismatch returns "multiple"; an empty list returns an empty string.
                if (Node == null)
                {
                    var lZone = String.Empty;
                    for (int index = 0; index <= MultipleNodes.Count - 1; index++)
                    {
                        int localNodeIndx = MultipleNodes.GetListIntegerValue(index);
                        var localNode = Project.ActiveNetwork.NetNode(localNodeIndx);
                        if (index == 0)
                        {
                            lZone = localNode.mNodeZone;
                            continue;
                        }
                        if (localNode.mNodeZone != lZone)
                        {
                            return "multiple";
                        }
                    }
                    return lZone;
                }
                return Node.mNodeZone;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // "multiple" is only a display marker, so it is never stored; an unchanged
                    // zone, or a refusal from NotAllowedForLightMessage, also skips the write.
                    if (node != null && !SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightMessage(true) && value != "multiple" && node.mNodeZone != value)
                    {
                        Project.ActiveNetwork.SaveForUndo(node.mNodeId);
                        node.mNodeZone = value;
                        var changes = default(SetOf<ChangeEnumsSetEnum>);
                        changes.Add(ChangeEnumsSetEnum.dirTrivial);
                        node.AddToNodeCurrentChanges(changes);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int MaxVC
        {
            get
            {
                // The ratio is shown as a rounded percentage: 0.875 becomes 87.5 and rounds away
                // from zero to 88.
                return (int)Math.Round(Convert.ToDouble(HCM7thRoundabout.mMaxVolumeToCapacityRatio * 100), MidpointRounding.AwayFromZero);
            }
            // Computed result; assignments from the form are discarded.
            set
            {
                /////~~MAXVC ignored
            }
        }

        public int IntDelay
        {
            get
            {
                // Delay is shown in tenths, rounded away from zero: 12.25 becomes 122.5 and then
                // 123.
                return (int)Math.Round(Convert.ToDouble(HCM7thRoundabout.mRoundaboutDelay * 10), MidpointRounding.AwayFromZero);
            }
            set
            {
                /////~~DELAYFIRST ignored
            }
        }

        public string IntLOS
        {
            get
            {
                // Read straight from the roundabout results; the setter below discards input.
                return HCM7thRoundabout.mRoundaboutLOS;
            }
            set
            {
                /////~~LOSFIRST ignored
            }
        }

        public string ICU
        {
            get
            {
                if (Node != null)
                {
                    // Assumes the single node is a TCIntersection; a multi-selection yields an
                    // empty string.
                    TCIntersection intersection = (TCIntersection)Node;
                    // A total of 9999 or more is shown as "Error" instead of a percentage.
                    if (intersection.ICUTotal >= 9999)
                    {
                        return "Error";
                    }
                    // Otherwise it is a rounded percentage: 0.734 becomes 73.4 and then 73.
                    return ((int)Math.Round(Convert.ToDouble(intersection.ICUTotal * 100), MidpointRounding.AwayFromZero)).ToString();
                }
                return String.Empty;
            }
            set { }
        }

        public string ICULOS
        {
            get
            {
                if (Node != null)
                {
                    TCIntersection intersection = (TCIntersection)Node;
                    // The LOS text is derived from the same ICUTotal that the ICU property shows.
                    return SynNodeSUnit.SynNodeSUnitUnit.ICULos(intersection.ICUTotal);
                }
                return String.Empty;
            }
            set { }
        }

        public int CAVProportion
        {
            get
            {
                // A network-wide setting that is shown on the node form.
                return Project.ActiveNetwork.mCAVProportion;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // The lambda runs once per selected node, but after the first pass the value
                    // already matches, so only one undo snapshot and one network change are
                    // recorded.
                    if (value != Project.ActiveNetwork.mCAVProportion)
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        // Stored as a short, so the value is narrowed from int on assignment.
                        Project.ActiveNetwork.mCAVProportion = (short)value;
                        var changes = default(SetOf<CommonConstants.NetworkChangeEnumsSetEnum>);
                        changes.Add(CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Project.ActiveNetwork.AddToNetworkCurChanges(changes);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int InRadius
        {
            get
            {
                if (Node != null)
                {
                    // Inside radius of the circle; written back through SetNodeData with itInRad.
                    return Node.mCircleInsideRadius;
                }
                return 0;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        node.SetNodeData(value, SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itInRad);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int OutRadius
        {
            get
            {
                if (Node != null)
                {
                    return Node.mCircleOutsideRadius;
                }
                return 0;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        node.SetNodeData(value, SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itOutRad);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int CircLanes
        {
            get
            {
                if (Node != null)
                {
                    // Number of circulating lanes; written back through SetNodeData with itNLanes.
                    return Node.mCircleLanesNumber;
                }
                return 0;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        node.SetNodeData(value, SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itNLanes);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int Speed
        {
            get
            {
                if (Node != null)
                {
                    // Circulating speed is read from the node's scenario but written through
                    // SetNodeData with itCircSpeed.
                    return Node.nodeScenario.circspeed;
                }
                return 0;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        node.SetNodeData(value, SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itCircSpeed);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public System.Windows.Media.Color Color
        {
            get
            {
                if (Node != null)
                {
                    return Node.inColor;
                }
                // Black is shown when no single node is loaded.
                return Colors.Black;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        // The WPF Color is converted to the integer form that SetNodeData expects.
                        node.SetNodeData(DelphiFunctions.ColorToInt(value), SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itColor);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public bool Transparent
        {
            get
            {
                // Transparency is not a separate flag: it is true only when the stored colour
                // integer equals 0xFFFFFE.
                return Node != null && DelphiFunctions.ColorToInt(Node.inColor) == 0xFFFFFE;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        // Setting true writes 0xFFFFFE; setting false replaces it with green, so
                        // the colour from before is not restored.
                        if (value)
                        {
                            node.SetNodeData(0xFFFFFE, SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itColor);
                            return;
                        }

                        node.SetNodeData(DelphiFunctions.ColorToInt(Colors.Green), SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itColor);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Runs one change over the nodes being edited, inside a single network transaction.
        /// </summary>
        private void DoForEachSelectedNode(Action<TCNode ?, TSTimePlan ?> action)
        {
            // When this status check fails, the method returns before the transaction opens, so no
            // node is touched.
            if (SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightStatus())
            {
                return;
            }

            // BeginTrans and EndTrans group every node's change into one transaction; the early
            // return above never leaves a transaction open.
            Project.ActiveNetwork.BeginTrans(true);

            int count = MultipleNodes.Len();
            // A loaded single node takes priority: the loop runs once for NodeId and MultipleNodes
            // is ignored.
            if (NodeId > 0)
            {
                count = 1;
            }

            for (int index = 0; index <= count - 1; index++)
            {
                int localNodeIndx;
                if (NodeId > 0)
                {
                    localNodeIndx = NodeId;
                }
                else
                {
                    localNodeIndx = MultipleNodes.GetListIntegerValue(index);
                }

                var localNode = Project.ActiveNetwork.NetNode(localNodeIndx);
                // The time plan is passed as TSTimePlan through an "as" cast, so it is null for
                // any other plan type; the setters in this class do not use it.
                action.Invoke(Project.ActiveNetwork.NetNode(localNodeIndx), localNode.GetTimePlan() as TSTimePlan);
            }

            Project.ActiveNetwork.EndTrans();
        }

        /// <summary>
        /// Node indices of a multi-selection, read when Node is null.
        /// </summary>
        public GrapHelpUnit.TIntegerValuesList MultipleNodes { get; } = new GrapHelpUnit.TIntegerValuesList();
    }
}
