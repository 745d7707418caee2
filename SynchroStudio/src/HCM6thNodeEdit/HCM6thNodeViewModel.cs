/*
 * A view model for a node property form that shows HCM 6th-edition results and edits node and
 * network analysis settings. Some getters (Cycle, Controller, LockTimings) read the single Node
 * when one is set, and otherwise combine the values of every node in MultipleNodes into one
 * display value or a "mixed" marker. Setters pass a lambda to DoForEachSelectedNode, which opens a
 * network transaction, runs the lambda for the single node or for each selected node together with
 * its time plan, and then ends the transaction. Fractional settings are shown as integers scaled
 * by 10 or 100 and divided back on write, and each setter ends with NotifyPropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using AdditionalClasses;
using SynchroStudio.ATMSInt;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using System.Windows;
using GrapHelpUnit;
using SynMainFrm;
using SynNetworkSUnit;
using SynNodeFormUnit;
using SynNodeSUnit;
using SynTimePlansUnit;
using FormDesignerUnit;
using CommonConstants;

namespace HCM6thNodeEdit
{
    /// <summary>
    /// Reads the Node member inherited from PropFormViewModelBase. When Node is null, the form is
    /// editing the selection held in MultipleNodes.
    /// </summary>
    public class HCM6thNodeViewModel : PropFormViewModelBase
    {
        private int[] _refPhaseArray = new int[100];
        /// <summary>
        /// The same collection instance is kept for the life of the view model.
        /// UpdateControllerValues adds and removes items in place, so a bound combo box sees each
        /// change as a collection event rather than a new list.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _controllerComboValues = new ObservableCollection<ComboBoxStringItem>();

        /// <summary>
        /// The node's time plan cast to TSTimePlan, or null when there is no single node.
        /// </summary>
        public TSTimePlan TimePlan
        {
            get
            {
                if (Node != null) return (TSTimePlan)Node.GetTimePlan();
                else return null;
            }
        }

        /// <summary>
        /// Holds the ids of the selected nodes. Getters read it only when Node is null, and
        /// DoForEachSelectedNode uses it only when NodeId is 0.
        /// </summary>
        public TIntegerValuesList MultipleNodes { get; } = new TIntegerValuesList();

        /// <summary>
        /// Returns 0 when there is no single node. DoForEachSelectedNode reads that 0 as the signal
        /// to loop over MultipleNodes instead.
        /// </summary>
        public short NodeId
        {
            get
            {
                if (Node != null) return Node.mNodeId;
                else return 0;
            }
            set
            {                
                DoForEachSelectedNode((node, timePlan) =>
                {                    
                    // The new id is applied only if it lies strictly between 0 and MAX_NODE_ID and
                    // differs from the current id. Any other value does nothing.
                    if (node != null && value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                    {
                        // When the target id is already used, the user must confirm an id
                        // exchange. Declining ends the network transaction and leaves the node
                        // unchanged.
                        if (LibraryUnit.Project.ActiveNetwork.nodes[value] != null)
                        {
                            if (MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                            {                                
                                LibraryUnit.Project.ActiveNetwork.EndTrans(new SetOf<EFlagsEnum>());
                                return;
                            }
                        }
                        // Renumbering goes through SetNodeData, so any existing node with this id
                        // is handled by the network code rather than here.
                        node.SetNodeData(value, SIM_DataTypeEnum.itNodeNumber);
                        // Node is fetched again under its new id and the form is reopened for it,
                        // so the view model keeps following the renumbered node.
                        Node = LibraryUnit.Project.ActiveNetwork.NetNode(value);
                        SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwNodeEdit, value, 0, false, TFormView.fvUseCurrent);
                    }
                });

                NotifyPropertyChanged();
            }
        }

        public string Description
        {
            get
            {
                // Returns an empty string rather than null when there is no single node, so bound
                // text never receives null.
                if (Node != null) return Node.description;
                else return String.Empty;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // A node is written only when its text actually changes. The per-node undo
                    // snapshot is taken before the write, and the change is flagged as trivial.
                    if (node != null && Convert.ToString(node.description) != value)
                    {
                        LibraryUnit.Project.ActiveNetwork.SaveForUndo(node.mNodeId);
                        node.description = value;
                        node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTrivial });
                    }                   
                });

                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Exposed as a string so that a mixed selection can show the word "multiple" instead of a
        /// number.
        /// </summary>
        public string Cycle
        {
            get
            {
                int newValue = 0;

                if (Node == null)
                {
                    // Only signal nodes are counted. For example, selected cycles of 90 and 90
                    // give "90", cycles of 90 and 100 give "multiple", and a selection with no
                    // signals gives "0".
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        int nodeNum = MultipleNodes.GetListIntegerValue(i);
                        TCNode tmpNode = LibraryUnit.Project.ActiveNetwork.NetNode(nodeNum);

                        if (tmpNode is TCSignal)
                        {
                            if (newValue == 0)
                            {
                                newValue = tmpNode.GetTimePlan().timePlanScenario.mTimePlanCycle;
                            }
                            else if (newValue != tmpNode.GetTimePlan().timePlanScenario.mTimePlanCycle)
                            {
                                // -1 marks a mismatch. Every later node is compared against -1, so
                                // the result stays "multiple".
                                newValue = -1;
                            }
                        }
                    }
                }
                else if (Node is TCSignal)
                {
                    newValue = Node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                }

                if (newValue > 0)
                {
                    return newValue.ToString();
                }
                else if (newValue == 0)
                {
                    return "0";
                }
                else
                {
                    return "multiple";
                }
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // The value is applied only if it parses as an integer greater than 3, the
                    // node has a time plan, and the cycle actually changes. Text that does not
                    // parse, or values of 3 or less, are ignored without any message.
                    if (node != null && int.TryParse(value, out int newValue) && newValue > 3 && timePlan != null && newValue != timePlan.timePlanScenario.mTimePlanCycle)
                    {
                        // When timings are locked, the message is shown once for each such node in
                        // the selection, and no change is made to those nodes.
                        if (timePlan.timePlanScenario.mTimePlanIsLocked)
                        {
                            MessageBox.Show("Timings locked, value can't be changed", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else
                        {
                            node.SetNodeData(newValue, SIM_DataTypeEnum.itCycle);
                        }
                    }                   
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Read-only combo index for the controller type. When Node is null, it combines the types
        /// of all intersections in the selection.
        /// </summary>
        public int Controller
        {
            get
            {
                ControlTypeEnum res = ControlTypeEnum.NONE_CONTROLLER_TYPE;

                if (Node == null)
                {
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        int nodeNum = MultipleNodes.GetListIntegerValue(i);
                        TCNode tmpNode = LibraryUnit.Project.ActiveNetwork.NetNode(nodeNum);

                        if (tmpNode is TCIntersection)
                        {
                            // NONE_CONTROLLER_TYPE doubles as the "nothing seen yet" marker. The
                            // first intersection sets the type, and any later intersection with a
                            // different type changes it to MULTIPLE_CONTROLLER_TYPE.
                            if (res == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                            {
                                res = tmpNode.GetControlType();
                            }
                            else if (res != tmpNode.GetControlType())
                            {
                                res = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                            }
                        }
                    }
                }
                else if (Node is TCIntersection)
                {
                    res = Node.GetControlType();
                }

                // Converts the enum to a combo row position. UpdateControllerValues builds its
                // rows with INDEX_TO_CONTROLLER_TYPE, so this index must match that table.
                return GrapHelpUnitUnit.ControllerTypeToIndex(res);
            }
        }

        public ObservableCollection<ComboBoxStringItem> ControllerComboValues
        {
            get
            {
                return _controllerComboValues;
            }
        }

        /// <summary>
        /// A tri-state value: true when locked, false when unlocked, and null either when there are
        /// no signals or when the selection mixes locked and unlocked nodes.
        /// </summary>
        public bool? LockTimings
        {
            get
            {
                // Encodes the state as a number: 0 means no signal seen yet, 1 means unlocked, 2
                // means locked, and 3 means mixed.
                int value = 0;

                if (Node == null)
                {
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        int nodeNum = MultipleNodes.GetListIntegerValue(i);
                        TCNode tmpNode = LibraryUnit.Project.ActiveNetwork.NetNode(nodeNum);

                        if (tmpNode is TCSignal)
                        {
                            if (value == 0)
                            {
                                // Convert.ToInt32 of a bool gives 0 or 1, so adding 1 maps false
                                // to 1 and true to 2. This keeps 0 free to mean "not set".
                                value = Convert.ToInt32(tmpNode.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
                            }
                            else if (value != Convert.ToInt32(tmpNode.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1)
                            {
                                value = 3;
                            }
                        }
                    }
                }
                else if (Node is TCSignal)
                {
                    value = Convert.ToInt32(Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
                }

                if (value == 2)  return true;
                if (value == 1) return false;
                return null;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // A null value, meaning indeterminate, writes nothing. Otherwise true is sent
                    // as 1 and false as 0, under the itFixed data type.
                    if (node != null && value.HasValue == true)
                    {
                        node.SetNodeData(Convert.ToInt32(value.Value), SIM_DataTypeEnum.itFixed);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int HCMNodeDelay
        {
            get
            {
                // Node delay in tenths, rounded half away from zero. For example, a delay of 12.25
                // becomes 122.5, which rounds to 123. The result is 0 when the node is not a
                // TSSignal or has no HCM data.
                if (Node is TSSignal node && node.mHCM6th != null)
                {
                    return (int)Math.Round(Convert.ToDouble(node.mHCM6th.NodeDelay() * 10.0), 0, System.MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set
            {               
            }
        }

        public string HCMNodeLOS
        {
            get
            {
                // Returns the level-of-service text that LOSByDelay gives for the node's computed
                // delay.
                if (Node is TSSignal node)
                {
                    return node.mHCM6th.LOSByDelay(node.mHCM6th.NodeDelay());
                }
                return string.Empty;
            }
            set
            {
            }
        }

        public int HCMEquilibriumCycle
        {
            get
            {
                if (Node is TSSignal node && node.mHCM6th != null)
                {
                    // Reads element 1 of CycleLength, scaled to tenths and rounded the same way as
                    // the node delay.
                    return (int)Math.Round(Convert.ToDouble(node.mHCM6th.CycleLength[1] * 10.0), 0, System.MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set
            {
            }
        }

        public int AnalysisTimePeriod
        {
            get
            {
                // Converts the stored minutes to tenths of an hour. For example, 15 minutes gives
                // 15 × 10 / 6.0 = 25, which the form shows as 2.5 hours.
                return (int)Math.Round((LibraryUnit.Project.ActiveNetwork).networkScenario.mAnalysisPeriodMins * 10 / 6.0, 0, System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // The inverse conversion: 25 becomes 25 × 60 / 100 = 15 minutes.
                    int newValue = AdditionalClasses.DelphiFunctions.MulDiv(value, 60, 100);
                    // This is a network-wide setting, yet the lambda runs once per selected node.
                    // After the first node writes the value, the stored value equals newValue, so
                    // later iterations skip the write and the network undo snapshot is taken only
                    // once.
                    if (newValue != (LibraryUnit.Project.ActiveNetwork).networkScenario.mAnalysisPeriodMins)
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        (LibraryUnit.Project.ActiveNetwork).networkScenario.mAnalysisPeriodMins = newValue;
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int BaseSaturationFlowRate
        {
            get
            {
                return (LibraryUnit.Project.ActiveNetwork).networkScenario.mBaseSaturationFlowRate;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Uses the same compare-then-write pattern, so a multi-node selection stores
                    // the rate only once. The value is narrowed to short when stored.
                    if (value != (LibraryUnit.Project.ActiveNetwork).networkScenario.mBaseSaturationFlowRate)
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        (LibraryUnit.Project.ActiveNetwork).networkScenario.mBaseSaturationFlowRate = (short)value;
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }                    
                });

                NotifyPropertyChanged();
            }
        }

        public bool UseBaseSatFlowRate
        {
            get
            {
                return (LibraryUnit.Project.ActiveNetwork).networkScenario.mUseBaseSatFlowRate;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Only a real change to the flag saves undo and marks the network settings as
                    // changed.
                    if (value != (LibraryUnit.Project.ActiveNetwork).networkScenario.mUseBaseSatFlowRate)
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        (LibraryUnit.Project.ActiveNetwork).networkScenario.mUseBaseSatFlowRate = value;
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });

                NotifyPropertyChanged();
            }
        }

        public int SneakersPerCycle
        {
            get
            {
    			// The node stores only its offset from DEFAULT_SNEAKERS_PER_CYCLE. The form shows
    			// the total in tenths, so an offset of 0 displays as the default multiplied by
    			// ten.
    			if (Node != null)
	    			return (int)Math.Round(Convert.ToDouble((Node.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE) * 10), System.MidpointRounding.AwayFromZero);
		    	else 
			    	return 0;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
				{
                    // The change check compares against the displayed rounded value, so a value
                    // that maps to the same tenths is not rewritten.
                    if (node != null && (value != (int)Math.Round(Convert.ToDouble((node.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE) * 10), System.MidpointRounding.AwayFromZero)))
					{
                        LibraryUnit.Project.ActiveNetwork.SaveForUndo(node.mNodeId);
						// Reverses the display mapping: value / 10 gives the total, and
						// subtracting the default gives the stored offset. The node is flagged
						// with a volume change.
						node.nodeScenario.mSneakersPerCycleDiff = value / 10.0f - NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE;
                        node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    }
                });
                NotifyPropertyChanged();
            }
        }     

        public int HCM6thIterationNumber
        {
            // An integer setting kept on the network. The setter narrows it to short before
            // storing it.
            get => LibraryUnit.Project.ActiveNetwork.GetHCM6thIterationNumber();
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != LibraryUnit.Project.ActiveNetwork.GetHCM6thIterationNumber())
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateHCM6thIterationNumber((short)value);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int StoredPassengerCarLength
        {
            get
            {
                // Reads the network's mVehLength field directly. The setter narrows the value to
                // short.
                return LibraryUnit.Project.ActiveNetwork.mVehLength;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != LibraryUnit.Project.ActiveNetwork.mVehLength)
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.mVehLength = (short)value;
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int StoredHeavyVehicleLength
        {
            get
            {
                // Unlike the passenger car length, this length is read and written through
                // accessor methods on the network rather than a field.
                return LibraryUnit.Project.ActiveNetwork.GetStoredHeavyVehicleLength();
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != LibraryUnit.Project.ActiveNetwork.GetStoredHeavyVehicleLength())
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateStoredHeavyVehicleLength(value);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int PortionPedsPushingButton
        {
            get
            {
                // Shown as a whole percentage of the default plus the stored offset. For example,
                // a total of 0.75 displays as 75.
                if (Node != null)
                    return (int)Math.Round(Convert.ToDouble((Node.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON) * 100.0), System.MidpointRounding.AwayFromZero);
                else
                    return 0;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble((node.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON) * 100.0), System.MidpointRounding.AwayFromZero))
                    {
                        if (node != null)
                        {
                            // Converts the percentage back to a fraction and stores it as an
                            // offset from DEFAULT_PORTION_PEDS_PUSHING_BUTTON. The node is flagged
                            // with a volume change.
                            node.nodeScenario.mPortionPedsPushingButtonDiff = value / 100.0f - (float)NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON;
                            node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int DecelerationRate
        {
            get
            {
                // Shown in hundredths. For example, a stored rate of 1.5 displays as 150, and the
                // setter writes value / 100 back.
                return (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetHCM6thDecelerationRate() * 100.0f), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // The comparison is made on the rounded integer form, so float noise in the
                    // stored value does not count as a change. It also means only the first
                    // selected node triggers the write.
                    if (value != (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetHCM6thDecelerationRate() * 100.0f), System.MidpointRounding.AwayFromZero))
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateHCM6thDecelerationRate(value / 100.0f);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int AccelerationRate
        {
            get
            {
                // Uses the same hundredths scaling as the deceleration rate. For example, 150
                // stores 1.5.
                return (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetHCM6thAccelerationRate() * 100.0f), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetHCM6thAccelerationRate() * 100.0f), System.MidpointRounding.AwayFromZero))
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateHCM6thAccelerationRate(value / 100.0f);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int DistBetweenStoredVeh
        {
            get
            {
                // Distance kept on the network, shown in hundredths and written back as value /
                // 100.
                return (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetHCM6thDistBetweenStoredVeh() * 100.0f), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetHCM6thDistBetweenStoredVeh() * 100.0f), System.MidpointRounding.AwayFromZero))
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateHCM6thDistBetweenStoredVeh(value / 100.0f);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int QueueLengthPercentile
        {
            get
            {
                // An integer kept on the network with no scaling.
                return LibraryUnit.Project.ActiveNetwork.GetQueueLengthPercentile();
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != LibraryUnit.Project.ActiveNetwork.GetQueueLengthPercentile())
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateQueueLengthPercentile(value);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }
     

        /// <summary>
        /// Returns true when the left-turn factor, compared in hundredths, differs from its
        /// default. A stored factor within half a hundredth of the default therefore counts as the
        /// default.
        /// </summary>
        public bool LeftTurnEquivalencyFactor_Flag
        {
            get
            {
                if (LeftTurnEquivalencyFactor == (int)Math.Round(NetworkUnitUnit.DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY * 100.0, 0, System.MidpointRounding.AwayFromZero))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                // The assigned value is not read. If the factor currently differs from the
                // default, it is reset to the default through LeftTurnEquivalencyFactor. Otherwise
                // only a change notification is raised.
                if (LeftTurnEquivalencyFactor_Flag)
                {
                    LeftTurnEquivalencyFactor = (int)Math.Round(NetworkUnitUnit.DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY * 100.0, 0, System.MidpointRounding.AwayFromZero);
                }
                NotifyPropertyChanged();
            }
        }

        public int LeftTurnEquivalencyFactor
        {
            get
            {
                // A network factor shown in hundredths. The setter divides by 100 and writes
                // through UpdateLeftTurnEquivalencyFactor.
                return (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetLeftTurnEquivalencyFactor() * 100.0f), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetLeftTurnEquivalencyFactor() * 100.0f), System.MidpointRounding.AwayFromZero))
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateLeftTurnEquivalencyFactor(value / 100.0f);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public bool RightTurnEquivalencyFactor_Flag
        {
            get
            {
                // Same rule as the left-turn flag: true only when the rounded right-turn factor
                // differs from its default.
                if (RightTurnEquivalencyFactor == (int)Math.Round(NetworkUnitUnit.DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY * 100.0, 0, System.MidpointRounding.AwayFromZero))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                // As with the left-turn flag, assigning a value here resets the factor to its
                // default whenever it currently differs. The assigned value is ignored.
                if (RightTurnEquivalencyFactor_Flag)
                {
                    RightTurnEquivalencyFactor = (int)Math.Round(NetworkUnitUnit.DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY * 100.0, 0, System.MidpointRounding.AwayFromZero);
                }
                NotifyPropertyChanged();
            }
        }

        public int RightTurnEquivalencyFactor
        {
            get
            {
                // The right-turn factor, shown in hundredths and written back as value / 100.
                return (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetRightTurnEquivalencyFactor() * 100.0f), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetRightTurnEquivalencyFactor() * 100.0f), System.MidpointRounding.AwayFromZero))
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateRightTurnEquivalencyFactor(value / 100.0f);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public bool HeavyVehEquivalencyFactor_Flag
        {
            get
            {
                // True when the heavy-vehicle factor, rounded to hundredths, differs from
                // DEFAULT_HEAVY_VEH_EQUIVALENCY_FACTOR.
                if (HeavyVehEquivalencyFactor == (int)Math.Round((NetworkUnitUnit.DEFAULT_HEAVY_VEH_EQUIVALENCY_FACTOR * 100.0), 0, System.MidpointRounding.AwayFromZero))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                // The assigned value is ignored. The factor is reset to its default only when it
                // currently differs from it.
                if (HeavyVehEquivalencyFactor_Flag)
                {
                    HeavyVehEquivalencyFactor = (int)Math.Round((NetworkUnitUnit.DEFAULT_HEAVY_VEH_EQUIVALENCY_FACTOR * 100.0), 0, System.MidpointRounding.AwayFromZero);
                }
                NotifyPropertyChanged();
            }
        }

        public int HeavyVehEquivalencyFactor
        {
            get
            {
                // The heavy-vehicle factor, shown in hundredths and written back as value / 100.
                return (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetHeavyVehEquivalencyFactor() * 100.0f), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetHeavyVehEquivalencyFactor() * 100.0f), System.MidpointRounding.AwayFromZero))
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateHeavyVehEquivalencyFactor(value / 100.0f);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int CriticalGap
        {
            get
            {
                // Shown in tenths. For example, a gap of 4.5 displays as 45, and the setter stores
                // value / 10.
                return (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetCriticalGap() * 10.0f), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetCriticalGap() * 10.0f), System.MidpointRounding.AwayFromZero))
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateCriticalGap(value / 10.0f);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int FollowUpTime
        {
            get
            {
                // Uses tenths like CriticalGap. This value and FollowUpTimeShared are separate
                // network settings with their own accessors.
                return (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetFollowUpTime() * 10.0f), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetFollowUpTime() * 10.0f), System.MidpointRounding.AwayFromZero))
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateFollowUpTime(value / 10.0f);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int FollowUpTimeShared
        {
            get
            {
                // The shared follow-up value, scaled to tenths and compared on its rounded form
                // before any write.
                return (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetFollowUpTime_Shared() * 10.0f), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetFollowUpTime_Shared() * 10.0f), System.MidpointRounding.AwayFromZero))
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateFollowUpTime_Shared(value / 10.0f);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int StopThresholdSpeed
        {
            get
            {
                // The threshold speed in tenths. A displayed 50 is stored as 5.0.
                return (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetStopThresholdSpeed() * 10.0f), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetStopThresholdSpeed() * 10.0f), System.MidpointRounding.AwayFromZero))
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateStopThresholdSpeed(value / 10.0f);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int CriticalMergeGap
        {
            get
            {
                // The merge gap in tenths, kept separate from CriticalGap and updated through its
                // own accessor.
                return (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetCriticalMergeGap() * 10.0f), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(LibraryUnit.Project.ActiveNetwork.GetCriticalMergeGap() * 10.0f), System.MidpointRounding.AwayFromZero))
                    {
                        LibraryUnit.Project.SaveForUndo(LibraryUnit.Project.ActiveNetwork);
                        LibraryUnit.Project.ActiveNetwork.UpdateCriticalMergeGap(value / 10.0f);
                        LibraryUnit.Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Sizes the controller combo list to CONTROLLER_TYPE_ROW_NUMBER rows, or to one more row
        /// when there is no single node. It keeps existing items and only appends or trims at the
        /// end, so calling it again with the same state changes nothing.
        /// </summary>
        public void UpdateControllerValues()
        {
            int rowNum;

            if (Node == null)
            {
                rowNum = GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER + 1;
            }
            else
            {
                rowNum = GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER;
            }

            // Appends only the rows that are missing. Each row's Value is its own index, and its
            // Name comes from the short string for the type that INDEX_TO_CONTROLLER_TYPE maps
            // that index to.
            for (int i = _controllerComboValues.Count; i <= rowNum - 1; i++)
            {
                ControlTypeEnum tmpType = GrapHelpUnitUnit.INDEX_TO_CONTROLLER_TYPE[i];
                _controllerComboValues.Add(new ComboBoxStringItem()
                {
                    Name = GrapHelpUnitUnit.CONTROLLER_TYPE_SHORT_STRINGS[(int)tmpType],
                    Value = i
                });
            }

            // Trims from the end when the list is longer than the target. For example, moving from
            // a multi-selection to a single node removes the one extra last row.
            while (rowNum < _controllerComboValues.Count)
            {
                _controllerComboValues.RemoveAt(_controllerComboValues.Count - 1);
            }

        }

        /// <summary>
        /// Runs an edit for the current selection inside one network transaction. When
        /// NotAllowedForLightStatus reports true, it returns before opening the transaction, so no
        /// lambda runs.
        /// </summary>
        private void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action)
        {
            if (NetworkUnitUnit.NotAllowedForLightStatus()) return;

            LibraryUnit.Project.ActiveNetwork.BeginTrans(true);

            int nodeCount = MultipleNodes.Len();
            // A single node takes priority: when NodeId is set, the loop runs exactly once,
            // whatever MultipleNodes holds.
            if (NodeId > 0) nodeCount = 1;

            for (int i = 0; i <= nodeCount - 1; i++)
            {
                int nodeNum;

                if (NodeId > 0)
                {
                    nodeNum = NodeId;
                }
                else
                {
                    nodeNum = MultipleNodes.GetListIntegerValue(i);
                }
                TCNode tmpNode = LibraryUnit.Project.ActiveNetwork.NetNode(nodeNum);

                // The lambda receives both the node and its time plan, cast to TSTimePlan, so
                // setters can check locks and current cycles without looking the node up again.
                action(LibraryUnit.Project.ActiveNetwork.NetNode(nodeNum), (TSTimePlan)tmpNode.GetTimePlan());
            }

            // Closes the transaction opened above with an empty flag set, once all selected nodes
            // have been processed.
            LibraryUnit.Project.ActiveNetwork.EndTrans(new SetOf<EFlagsEnum>());
        }
    }
}
