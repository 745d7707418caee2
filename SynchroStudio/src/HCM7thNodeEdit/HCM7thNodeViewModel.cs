/*
 * Exposes either one node (Node) or a list of selected node IDs (MultipleNodes) to a property form
 * as bindable properties, converting stored floating values to scaled integers for display and
 * back on write. The node-level getters read the single node; when Node is null, the cycle,
 * controller and lock getters merge the values of all listed nodes into one value or a mixed
 * marker. Most setters that write data go through DoForEachSelectedNode, which opens one network
 * transaction, runs the edit on the single node or on each listed node, and closes it. Most edits
 * compare against the stored value first, record undo state, write, and flag the kind of change on
 * the node or the network. Network-wide settings are therefore written on the first pass only, and
 * the setter then raises NotifyPropertyChanged.
 */
using System;
using System.Linq;
using Synchro.Desktop.PropSheets;
using SynchroStudio.Synchro;
using SynNodeSUnit;
using Synchro.Desktop.Core;
using SynNetworkSUnit;
using GrapHelpUnit;
using SynMainFrm;
using SynchroStudio.Reports;
using System.Windows;
using AdditionalClasses;
using SynDynPopup;
using SynTimePlansUnit;
using SynchroStudio.SimulationFiles;
using System.Collections.ObjectModel;
using SynchroStudio;
using SynchroStudio.Models.V12.Core;
using SynChildFormUnit;
using CommonConstants;

namespace HCM7thNodeEdit
{
    /// <summary>
    /// Node, Project and NotifyPropertyChanged come from PropFormViewModelBase; a null Node marks
    /// the multi-selection case throughout this class.
    /// </summary>
    public class HCM7thNodeViewModel : PropFormViewModelBase
    {
        /// <summary>
        /// Null when no single node is shown, or when the node's time plan is not a TSTimePlan.
        /// </summary>
        public TSTimePlan TimePlan 
        {
            get { return Node?.GetTimePlan() as TSTimePlan; }
        }

        /// <summary>
        /// Zero whenever Node is null. DoForEachSelectedNode treats a positive NodeId as
        /// single-node mode and zero as a cue to walk MultipleNodes, so this getter decides which
        /// nodes every routed setter touches.
        /// </summary>
        public short NodeId
        {
            get { return Node?.mNodeId ?? 0; }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Only IDs strictly between 0 and MAX_NODE_ID that differ from the current ID
                    // are accepted; any other value is dropped without a message.
                    if (node != null && value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                    {
                        // If the ID is already taken, the user is asked whether to exchange IDs;
                        // any answer but Yes ends the transaction here and returns before the node
                        // is changed.
                        if (Project.ActiveNetwork.nodes[value] != null && MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                        {
                            Project.ActiveNetwork.EndTrans();
                            return;
                        }
                        node.SetNodeData(value, SIM_DataTypeEnum.itNodeNumber);
                        // After renumbering, Node is re-read under the new ID and the property
                        // form is reopened for it, so NodeId and the other getters reflect the
                        // renumbered node.
                        Node = Project.ActiveNetwork.NetNode(value);
                        SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, value, 0, false, TFormView.fvUseCurrent);
                    }
                });
                // Raised even when nothing was changed, so bound controls re-read NodeId and show
                // the stored ID again after a rejected entry.
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Empty rather than null when no single node is shown, so a multi-selection shows a blank
        /// description.
        /// </summary>
        public string Description
        {
            get { return Node != null ? Node.description : string.Empty; }
            set 
            {
                // The same text is applied to every selected node whose description differs; each
                // such node gets an undo snapshot before the write and is flagged dirTrivial.
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                        if (Convert.ToString(node.description) != value)
                        {
                            Project.ActiveNetwork.SaveForUndo(node.mNodeId);
                            node.description = value;
                            node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTrivial });
                        }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Text form of the cycle: the single node's cycle, or for a multi-selection the cycle
        /// shared by all signal nodes, "multiple" when they differ, and "0" when none is a signal.
        /// Example: signal cycles 90 and 90 give "90"; 90 and 100 set result to -1 and give
        /// "multiple".
        /// </summary>
        public string Cycle
        {
            get
            {
                int result = 0;
                if (Node == null)
                {
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        int selectedNodeId = MultipleNodes.GetListIntegerValue(i);
                        TCNode node = Project.ActiveNetwork.NetNode(selectedNodeId);
                        if (node is TCSignal)
                        {
                            // Zero doubles as "nothing seen yet", so the first signal sets the
                            // value and later ones either confirm it or switch it to -1. Once the
                            // value is -1, no real cycle equals it, so it stays -1.
                            if (result == 0)
                                result = node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                            else if (result != node.GetTimePlan().timePlanScenario.mTimePlanCycle)
                                result = -1; 
                        }
                    }
                }
                else if (Node is TCSignal) result = Node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                
                if (result > 0) return result.ToString();
                else if (result == 0) return "0";
                return "multiple";
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    int cycle; 
                    // Text that fails to parse and cycles of 3 or less are ignored; nodes whose
                    // time plan is not a TSTimePlan are skipped.
                    if (node != null && int.TryParse(value, out cycle) && cycle > 3 && timePlan != null)
                        if (cycle != timePlan.timePlanScenario.mTimePlanCycle)
                        {
                            // A locked time plan refuses the change with a message; with several
                            // locked nodes selected, the message appears once per locked node.
                            if (timePlan.timePlanScenario.mTimePlanIsLocked)
                                MessageBox.Show("Timings locked, value can't be changed", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            else node.SetNodeData(cycle, SIM_DataTypeEnum.itCycle);
                        }
                });
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Read-only combo index of the controller type, merged like Cycle. NONE_CONTROLLER_TYPE
        /// means no intersection has been seen yet, and MULTIPLE_CONTROLLER_TYPE means the
        /// intersections differ. ControllerTypeToIndex turns the result into a row of
        /// ControllerComboValues.
        /// </summary>
        public int Controller
        {
            get
            {
                ControlTypeEnum result = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Node == null)
                {
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        int selectedNodeId = MultipleNodes.GetListIntegerValue(i);
                        TCNode node = Project.ActiveNetwork.NetNode(selectedNodeId);
                        if (node is TCIntersection)
                        {
                            if (result == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                                result = node.GetControlType();
                            else if (result != node.GetControlType())
                                result = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                        }
                    }
                }
                else if (Node is TCIntersection) result = Node.GetControlType();
                
                return GrapHelpUnitUnit.ControllerTypeToIndex(result);
            }
        }

        /// <summary>
        /// Items for the controller combo box, kept in step with the selection mode by
        /// UpdateControllerValues.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> ControllerComboValues 
        {
            get { return _controllerComboValues; }
        }

        /// <summary>
        /// Three-state lock flag: true when every shown signal is locked, false when none is, and
        /// null when they differ or no signal is shown. Each lock state is coded as 1 for unlocked
        /// and 2 for locked, with 0 for none seen and 3 for mixed. One locked and one unlocked
        /// signal give 2, then 3, and so null.
        /// </summary>
        public bool? LockTimings
        {
            get
            {
                int result = 0;
                if (Node == null)
                {
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        int selectedNodeId = MultipleNodes.GetListIntegerValue(i);
                        TCNode node = Project.ActiveNetwork.NetNode(selectedNodeId);
                        if (node is TCSignal)
                        {
                            if (result == 0)
                                result = Convert.ToInt32(node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
                            else if (result != Convert.ToInt32(node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1)
                                result = 3;
                        }
                    }
                }
                else if (Node is TCSignal) result = Convert.ToInt32(Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
                
                if (result == 2) return true;
                else if (result == 1) return false;
                return null;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // A null value changes nothing; true or false is passed as 1 or 0 with itFixed
                    // to each selected node.
                    if (node != null)
                        if (value.HasValue)
                            node.SetNodeData(Convert.ToInt32(value.Value), SIM_DataTypeEnum.itFixed);

                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Delay of a TSSignal node in tenths, rounded half away from zero: a delay of 23.46 gives
        /// 234.6, which rounds to 235. Any other node, and a multi-selection, shows 0. The empty
        /// setter discards whatever a binding writes back.
        /// </summary>
        public int HCMNodeDelay 
        { 
            get 
            {
                if (Node is TSSignal)
                    return (int)Math.Round(Convert.ToDouble(((TSSignal)Node).mHCM7th.NodeDelay() * 10), 0, MidpointRounding.AwayFromZero);
                return 0;
            } 
            set { } 
        }
        
        /// <summary>
        /// Level-of-service text derived from the same node delay; empty for a node that is not a
        /// TSSignal.
        /// </summary>
        public string HCMNodeLOS 
        { 
            get 
            {
                if (Node is TSSignal)
                    return ((TSSignal)Node).mHCM7th.LOSByDelay(((TSSignal)Node).mHCM7th.NodeDelay());
                return string.Empty;
            }
            set { } 
        }
        
        /// <summary>
        /// Second entry of the CycleLength array in tenths; 0 when the node is not a TSSignal or
        /// its mHCM7th is null.
        /// </summary>
        public int HCMEquilibriumCycle 
        { 
            get
            {
                TSSignal signalNode = Node as TSSignal;
                if (signalNode != null && signalNode.mHCM7th != null)
                    return (int)Math.Round(Convert.ToDouble(signalNode.mHCM7th.CycleLength[1] * 10), 0, MidpointRounding.AwayFromZero);
                return 0;
            }
            set { }
        }
        
        /// <summary>
        /// The analysis period is stored in minutes but shown in hundredths of an hour: 15 minutes
        /// gives 15 * 10 / 6.0 = 25, and the setter's MulDiv(25, 60, 100) gives back 15.
        /// </summary>
        public int AnalysisTimePeriod
        { 
            get { return (int)Math.Round(Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins * 10 / 6.0, 0, MidpointRounding.AwayFromZero); } 
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    int periodMins = DelphiFunctions.MulDiv(value, 60, 100);
                    // This is a network setting, yet the action runs once per selected node. The
                    // comparison means only the first pass records undo and writes, because later
                    // passes find the value already equal. The other network settings below follow
                    // the same pattern.
                    if (periodMins != Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins)
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins = periodMins;
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Network-wide base saturation flow rate, stored as a short, so the setter narrows the int
        /// it receives.
        /// </summary>
        public int BaseSaturationFlowRate 
        { 
            get { return Project.ActiveNetwork.networkScenario.mBaseSaturationFlowRate; }
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Project.ActiveNetwork.networkScenario.mBaseSaturationFlowRate)
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.networkScenario.mBaseSaturationFlowRate = (short)value;
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Network-wide switch for whether the base saturation flow rate is used.
        /// </summary>
        public bool UseBaseSatFlowRate 
        { 
            get { return Project.ActiveNetwork.networkScenario.mUseBaseSatFlowRate; }
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Project.ActiveNetwork.networkScenario.mUseBaseSatFlowRate)
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.networkScenario.mUseBaseSatFlowRate = value;
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        } 

        /// <summary>
        /// This setter does not go through DoForEachSelectedNode. It behaves the same for single
        /// and multiple selections, opens its own transaction around the undo snapshot and the
        /// write, and raises the property change only when the value actually changed.
        /// </summary>
        public int CAVProportion 
        { 
            get { return Project.ActiveNetwork.mCAVProportion; }
            set 
            {
                if (value != Project.ActiveNetwork.mCAVProportion)
                {
                    Project.ActiveNetwork.BeginTrans(true);
                    Project.SaveForUndo(Project.ActiveNetwork);
                    Project.ActiveNetwork.mCAVProportion = (short)value;
                    Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    Project.ActiveNetwork.EndTrans();
                    NotifyPropertyChanged();
                }
            }        
        } 

        /// <summary>
        /// Stored as an offset from DEFAULT_SNEAKERS_PER_CYCLE and shown in tenths of the total.
        /// With default D, writing 30 stores an offset of 3.0 - D, which reads back as (3.0 - D +
        /// D) * 10 = 30.
        /// </summary>
        public int SneakersPerCycle 
        {
            get
            {
                if (Node != null)
                    return (int)Math.Round(Convert.ToDouble((Node.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE) * 10), MidpointRounding.AwayFromZero);
                return 0;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // The comparison uses the same rounded tenths that the getter shows, so
                    // re-entering the displayed value writes nothing. Each changed node gets an
                    // undo snapshot and is flagged dirVol.
                    if (node != null && value != Math.Round(Convert.ToDouble((node.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE) * 10), MidpointRounding.AwayFromZero))
                    {
                        Project.ActiveNetwork.SaveForUndo(node.mNodeId);
                        node.nodeScenario.mSneakersPerCycleDiff = (value / 10.0F) - NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE;
                        node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    }
                });
                NotifyPropertyChanged();
            }
        } 

        /// <summary>
        /// Iteration count for the network analysis, written through UpdateHCM7thIterationNumber as
        /// a short.
        /// </summary>
        public int HCM7thIterationNumber 
        { 
            get { return Project.ActiveNetwork.GetHCM7thIterationNumber(); }
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Project.ActiveNetwork.GetHCM7thIterationNumber())
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateHCM7thIterationNumber((short)value);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }
        
        /// <summary>
        /// Network-wide stored passenger car length, held as a short in mVehLength.
        /// </summary>
        public int StoredPassengerCarLength 
        {
            get { return Project.ActiveNetwork.mVehLength; }
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Project.ActiveNetwork.mVehLength)
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.mVehLength = (short)value;
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        } 
        
        /// <summary>
        /// Stored heavy vehicle length, read and written through network accessors rather than
        /// through a field.
        /// </summary>
        public int StoredHeavyVehicleLength 
        {
            get { return Project.ActiveNetwork.GetStoredHeavyVehicleLength(); }
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Project.ActiveNetwork.GetStoredHeavyVehicleLength())
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateStoredHeavyVehicleLength(value);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        } 
        
        /// <summary>
        /// Offset from DEFAULT_PORTION_PEDS_PUSHING_BUTTON, shown in hundredths of the total: a
        /// total portion of 0.35 shows as 35, and writing 50 stores 0.50 minus the default.
        /// </summary>
        public int PortionPedsPushingButton 
        {
            get
            {
                if (Node != null)
                    return (int)Math.Round(Convert.ToDouble((Node.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON) * 100), MidpointRounding.AwayFromZero);
                return 0;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Rounded hundredths are compared, so the displayed value round-trips without
                    // a write; changed nodes are flagged dirVol.
                    if (value != Math.Round(Convert.ToDouble((node.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON) * 100), MidpointRounding.AwayFromZero))
                        if (node != null)
                        {
                            node.nodeScenario.mPortionPedsPushingButtonDiff = (value / 100.0F) - (float)NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON;
                            node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                        }
                });
                NotifyPropertyChanged();
            }
        } 

        /// <summary>
        /// Deceleration rate scaled by 100 for an integer field: a rate of 2.5 shows as 250, and
        /// writing 250 stores 2.5.
        /// </summary>
        public int DecelerationRate 
        {
            get { return (int)Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetHCM7thDecelerationRate() * 100), MidpointRounding.AwayFromZero); }
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetHCM7thDecelerationRate() * 100), MidpointRounding.AwayFromZero))
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateHCM7thDecelerationRate(value / 100.0F);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }
        
        /// <summary>
        /// Acceleration rate, using the same hundredths scaling as DecelerationRate.
        /// </summary>
        public int AccelerationRate 
        {
            get { return (int)Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetHCM7thAccelerationRate() * 100), MidpointRounding.AwayFromZero); }
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetHCM7thAccelerationRate() * 100), MidpointRounding.AwayFromZero))
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateHCM7thAccelerationRate(value / 100.0F);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        } 

        /// <summary>
        /// Distance between stored vehicles, also in hundredths.
        /// </summary>
        public int DistBetweenStoredVeh 
        {
            get { return (int)Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetHCM7thDistBetweenStoredVeh() * 100), MidpointRounding.AwayFromZero); }
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetHCM7thDistBetweenStoredVeh() * 100), MidpointRounding.AwayFromZero))
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateHCM7thDistBetweenStoredVeh(value / 100.0F);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        } 

        /// <summary>
        /// Integer percentile used for queue length, stored as given with no scaling.
        /// </summary>
        public int QueueLengthPercentile 
        { 
            get { return Project.ActiveNetwork.GetQueueLengthPercentile(); } 
            set 
            { 
                 DoForEachSelectedNode((node, timePlan) =>
                 {
                     if (value != Project.ActiveNetwork.GetQueueLengthPercentile())
                     {
                         Project.SaveForUndo(Project.ActiveNetwork);
                         Project.ActiveNetwork.UpdateQueueLengthPercentile(value);
                         Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                     }
                 });
                 NotifyPropertyChanged();
            } 
        }

        /// <summary>
        /// True when the left-turn factor differs from its default, compared in the same hundredths
        /// in which the factor is shown. The setter ignores its value: a custom factor is reset to
        /// the default, and a factor already at the default is left alone, so the flag still reads
        /// false afterwards.
        /// </summary>
        public bool LeftTurnEquivalencyFactor_Flag
        { 
            get
            {
                if (LeftTurnEquivalencyFactor == Math.Round(NetworkUnitUnit.DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero))
                    return false;
                return true;
            }
            set
            {
                if (LeftTurnEquivalencyFactor_Flag)
                    LeftTurnEquivalencyFactor = (int)Math.Round(NetworkUnitUnit.DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero);
                NotifyPropertyChanged();
            }
        } 

        /// <summary>
        /// Left-turn passenger car equivalency in hundredths: 1.05 shows as 105, and writing 105
        /// stores 1.05.
        /// </summary>
        public int LeftTurnEquivalencyFactor 
        { 
            get {  return (int)Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetLeftTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero); }
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetLeftTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero))
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateLeftTurnEquivalencyFactor(value / 100.0F);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        } 

        /// <summary>
        /// Right-turn flag with the same reset-to-default behaviour as
        /// LeftTurnEquivalencyFactor_Flag.
        /// </summary>
        public bool RightTurnEquivalencyFactor_Flag 
        { 
            get
            {
                if (RightTurnEquivalencyFactor == Math.Round(NetworkUnitUnit.DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero))
                    return false;
                return true;
            }
            set
            {
                if (RightTurnEquivalencyFactor_Flag)
                    RightTurnEquivalencyFactor = (int)Math.Round(NetworkUnitUnit.DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero);
                NotifyPropertyChanged();
            }
        } 

        /// <summary>
        /// Right-turn equivalency in hundredths, written through the network accessor.
        /// </summary>
        public int RightTurnEquivalencyFactor 
        { 
            get {  return (int)Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetRightTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero); }
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetRightTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero))
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateRightTurnEquivalencyFactor(value / 100.0F);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Reset-to-default flag for the heavy vehicle factor; setting it has an effect only while
        /// the factor is custom.
        /// </summary>
        public bool HeavyVehEquivalencyFactor_Flag 
        { 
            get
            {
                if (HeavyVehEquivalencyFactor == Math.Round(NetworkUnitUnit.DEFAULT_HEAVY_VEH_EQUIVALENCY_FACTOR * 100, 0, MidpointRounding.AwayFromZero))
                    return false;
                return true;
            }
            set
            {
                if (HeavyVehEquivalencyFactor_Flag)
                    HeavyVehEquivalencyFactor = (int)Math.Round(NetworkUnitUnit.DEFAULT_HEAVY_VEH_EQUIVALENCY_FACTOR * 100, 0, MidpointRounding.AwayFromZero);
                NotifyPropertyChanged();
            }
        } 

        /// <summary>
        /// Heavy vehicle equivalency factor in hundredths.
        /// </summary>
        public int HeavyVehEquivalencyFactor 
        { 
            get {  return (int)Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetHeavyVehEquivalencyFactor() * 100), MidpointRounding.AwayFromZero); } 
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetHeavyVehEquivalencyFactor() * 100), MidpointRounding.AwayFromZero))
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateHeavyVehEquivalencyFactor(value / 100.0F);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Critical gap in tenths: 4.1 shows as 41, and writing 41 stores 4.1. Comparing in rounded
        /// tenths stops a stored value with more decimals from being overwritten when its own
        /// displayed value is entered again.
        /// </summary>
        public int CriticalGap 
        { 
            get { return (int)Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetCriticalGap() * 10), MidpointRounding.AwayFromZero); } 
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetCriticalGap() * 10), MidpointRounding.AwayFromZero))
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateCriticalGap(value / 10.0F);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Follow-up time in tenths, using the same pattern as CriticalGap.
        /// </summary>
        public int FollowUpTime 
        {
            get { return (int)Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetFollowUpTime() * 10), MidpointRounding.AwayFromZero); } 
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetFollowUpTime() * 10), MidpointRounding.AwayFromZero))
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateFollowUpTime(value / 10.0F);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        } 

        /// <summary>
        /// Shared variant of the follow-up time, held apart through its own accessors and also
        /// shown in tenths.
        /// </summary>
        public int FollowUpTimeShared 
        { 
            get { return (int)Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetFollowUpTime_Shared() * 10), MidpointRounding.AwayFromZero); } 
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetFollowUpTime_Shared() * 10), MidpointRounding.AwayFromZero))
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateFollowUpTime_Shared(value / 10.0F);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Stop threshold speed in tenths.
        /// </summary>
        public int StopThresholdSpeed 
        { 
            get { return (int)Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetStopThresholdSpeed() * 10), MidpointRounding.AwayFromZero); } 
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetStopThresholdSpeed() * 10), MidpointRounding.AwayFromZero))
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateStopThresholdSpeed(value / 10.0F);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// Critical merge gap in tenths.
        /// </summary>
        public int CriticalMergeGap 
        { 
            get { return (int)Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetCriticalMergeGap() * 10), MidpointRounding.AwayFromZero); } 
            set 
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Project.ActiveNetwork.GetCriticalMergeGap() * 10), MidpointRounding.AwayFromZero))
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.UpdateCriticalMergeGap(value / 10.0F);
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        } 

        /// <summary>
        /// Resizes the controller list in place rather than rebuilding it. A multi-selection needs
        /// CONTROLLER_TYPE_ROW_NUMBER + 1 rows and a single node one fewer. The loop appends only
        /// the rows missing beyond the current count, and the while loop trims surplus rows from
        /// the end. Repeated calls in the same mode therefore change nothing, and a change of mode
        /// adds or removes just the last row.
        /// </summary>
        public void UpdateControllerValues()
        {
            int rowCount;
            if (Node == null)
                rowCount = GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER + 1;
            else rowCount = GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER;
            for (int i = _controllerComboValues.Count; i <= rowCount - 1; i++)
            {
                // Each row's Value is its list index, matching what Controller returns. Its Name
                // is the short string of the controller type mapped to that index.
                ControlTypeEnum ctrlType = GrapHelpUnitUnit.INDEX_TO_CONTROLLER_TYPE[i];
                _controllerComboValues.Add(new ComboBoxStringItem() { Name = GrapHelpUnitUnit.CONTROLLER_TYPE_SHORT_STRINGS[(int)ctrlType], Value = i });
            }
            while (rowCount < _controllerComboValues.Count)
                _controllerComboValues.RemoveAt(_controllerComboValues.Count - 1);
        }

        private int[] _refPhaseArray = new int[100];
        /// <summary>
        /// Filled and trimmed by UpdateControllerValues and exposed through ControllerComboValues.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _controllerComboValues = new ObservableCollection<ComboBoxStringItem>();
        /// <summary>
        /// Runs an edit for the node or nodes the form shows, passing each node with its time plan
        /// cast to TSTimePlan, or null for any other plan type. When NotAllowedForLightStatus is
        /// true, it returns before opening a transaction and no action runs. Otherwise, all actions
        /// of one setter call fall inside a single BeginTrans/EndTrans pair.
        /// </summary>
        private void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action)
        {
            if (NetworkUnitUnit.NotAllowedForLightStatus()) return;
            Project.ActiveNetwork.BeginTrans(true);
            int len = MultipleNodes.Len();
            // A positive NodeId means a single node is shown, so only that node is visited even if
            // MultipleNodes still holds IDs.
            if (NodeId > 0) len = 1;
            for (int i = 0; i <= len - 1; i++)
            {
                int nodeId;
                if (NodeId > 0)
                    nodeId = NodeId;
                else nodeId = MultipleNodes.GetListIntegerValue(i);
                TCNode node = Project.ActiveNetwork.NetNode(nodeId);
                action(Project.ActiveNetwork.NetNode(nodeId), node.GetTimePlan() as TSTimePlan);
            }
            Project.ActiveNetwork.EndTrans();
        }

        /// <summary>
        /// IDs of the selected nodes, read by the merging getters when Node is null and by
        /// DoForEachSelectedNode when NodeId is 0.
        /// </summary>
        public TIntegerValuesList MultipleNodes { get; } = new TIntegerValuesList();
    }
}
