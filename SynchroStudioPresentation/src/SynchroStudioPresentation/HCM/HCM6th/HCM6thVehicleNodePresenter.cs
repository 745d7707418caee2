/*
 * Shows the HCM 6th edition settings and results for the current node as integer properties for a
 * view. Stored floats are scaled by 10 or 100 and rounded away from zero, so the view edits
 * fixed-point integers. Most setters pass a lambda to DoForEachSelectedNode that does three
 * things. It compares the incoming value with the current rounded value, saves an undo snapshot,
 * and writes either a network-wide value (recording NET_CHANGED_NET_SETTINGS) or a node scenario
 * offset from a default (recording dirTiming). The delay, cycle and LOS properties only read the
 * signal's mHCM6th data, which UpdateHCMCalcs recomputes.
 */
using System;
using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    /// <summary>
    /// Presenter whose properties mix two scopes: network-wide values, which are the same whichever
    /// node is shown, and per-node values kept as offsets from NodeUnitUnit defaults.
    /// </summary>
    public class HCM6thVehicleNodePresenter : NodePresenter
    {
        /// <summary>
        /// Keeps no state of its own; the parent is handed to NodePresenter, and Node and Network
        /// come from there.
        /// </summary>
        public HCM6thVehicleNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }
        /// <summary>
        /// Equilibrium cycle length in tenths, read from CycleLength[1] of the signal's HCM 6th
        /// results.
        /// </summary>
        public int HCMEquilibriumCycle
        {
            get
            {
                // Non-signal nodes, or signals that have no mHCM6th results object yet, show 0.
                if (Node is SynSignal && ((SynSignal)Node).mHCM6th != null)
                {
                    // For example, a cycle of 90.25 becomes 902.5, which rounds away from zero to
                    // 903.
                    return (int)Math.Round(Convert.ToDouble(((SynSignal)Node).mHCM6th.CycleLength[1] * 10), 0, MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            // The empty setter lets a view bind two-way without changing anything.
            set
            {
                //nothing, it is readonly
            }
        }

        /// <summary>
        /// Intersection delay in tenths, recomputed from NodeDelay() on every read rather than
        /// cached.
        /// </summary>
        public int HCMNodeDelay
        {
            get
            {
                if (Node is SynSignal)
                {
                    // A delay of 12.34 gives 123.4 and is shown as 123.
                    return (int)Math.Round(Convert.ToDouble(((SynSignal)Node).mHCM6th.NodeDelay() * 10), 0, MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set
            {
                //nothing, it is readonly
            }
        }

        /// <summary>
        /// The level of service is taken from the unrounded NodeDelay() value, so it can differ
        /// from a grade derived from the rounded HCMNodeDelay figure.
        /// </summary>
        public string HCMNodeLOS
        {
            get
            {
                if (Node is SynSignal)
                {
                    return ((SynSignal)Node).mHCM6th.LOSByDelay(((SynSignal)Node).mHCM6th.NodeDelay());
                }
                // Nodes that are not signals show an empty string.
                return String.Empty;
            }
            set
            {
                //nothing, it is readonly
            }
        }


        /// <summary>
        /// Network-wide analysis period, shown as the stored count divided by 60 and multiplied by
        /// 100.
        /// </summary>
        public int AnalysisTimePeriod
        {
            get
            {
                // A stored 15 gives 15 * 10 / 6.0 = 25; a stored 20 gives 33.33, shown as 33.
                return (int)Math.Round(Network.networkScenario.mAnalysisPeriodMins * 10/6.0, 0, MidpointRounding.AwayFromZero);
            }
            set
            {
                // The lambda runs once per selected node, but the value is network-wide. After the
                // first pass has written it, later passes find it equal and skip, so one set makes
                // one undo snapshot and one change record.
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Converts back with MulDiv, which inverts the getter's scaling: 25 * 60 / 100
                    // = 15.
                    int temp = DelphiFunctions.MulDiv(value, 60, 100);
                    // The comparison is made after conversion. Two displayed values that map to
                    // the same stored count therefore cause no undo entry.
                    if (temp != Network.networkScenario.mAnalysisPeriodMins)
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        Network.networkScenario.mAnalysisPeriodMins = temp;
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                // Raised once after all selected nodes are handled, with an empty property name.
                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Network-wide base saturation flow rate, passed through unscaled.
        /// </summary>
        public int BaseSaturationFlowRate
        {
            get
            {
                return Network.networkScenario.mBaseSaturationFlowRate;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Network.networkScenario.mBaseSaturationFlowRate)
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // The scenario field is a short, so the int from the view is narrowed
                        // here.
                        Network.networkScenario.mBaseSaturationFlowRate = (short)value;
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Network-wide switch, stored in the same scenario as the base saturation flow rate.
        /// </summary>
        public bool UseBaseSatFlowRate
        {
            get
            {
                return Network.networkScenario.mUseBaseSatFlowRate;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Network.networkScenario.mUseBaseSatFlowRate)
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        Network.networkScenario.mUseBaseSatFlowRate = value;
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Network-wide proportion, set once rather than through the selected-node loop.
        /// </summary>
        public int CAVProportion
        {
            get
            {
                return Network.mCAVProportion;
            }
            set
            {
                // Unlike the other setters, this one raises the notification only when the value
                // actually changes.
                if (value != Network.mCAVProportion)
                {
                    // BeginTrans comes before the undo snapshot, and EndTrans comes after the
                    // change record. The snapshot, the write and the change record all fall inside
                    // one transaction, which is closed with an empty flag set.
                    Network.BeginTrans(true);
                    (Network.project as SynProject).SaveForUndo(Network);
                    Network.mCAVProportion = (short)value;
                    SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                    changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                    Network.AddToNetworkCurChanges(changes);
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Per-node value in tenths. The node scenario stores only its offset from
        /// DEFAULT_SNEAKERS_PER_CYCLE, and the getter adds that default back.
        /// </summary>
        public int SneakersPerCycle
        {
            get
            {
                // When no node is shown, the getter returns 0.
                if (Node != null)
                {
                    // With an offset of 0.5 the display is (default + 0.5) * 10, rounded away from
                    // zero.
                    return (int)Math.Round(Convert.ToDouble((Node.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE) * 10), MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set
            {
                // Each selected node is compared and updated on its own, so nodes that already
                // show this value get no undo entry and no change record.
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (node != null)
                    {
                        if (value != (int)Math.Round(Convert.ToDouble((node.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE) * 10), MidpointRounding.AwayFromZero))
                        {
                            // The undo snapshot is taken for this node by id, not for the whole
                            // network.
                            Network.SaveForUndo(node.mNodeId);
                            // Stores the new offset: a display of 25 becomes 2.5 minus the
                            // default, so a value equal to the default is stored as an offset of
                            // 0.
                            node.nodeScenario.mSneakersPerCycleDiff = value/10.0f - NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE;
                            SetOf<ChangeEnumsSetEnum> nodeChanges = new SetOf<ChangeEnumsSetEnum>();
                            // The node records dirTiming rather than a network settings change.
                            nodeChanges.Add(ChangeEnumsSetEnum.dirTiming);
                            node.AddToNodeCurrentChanges(nodeChanges);
                        }
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Network-wide iteration count, read and written through Network accessor methods rather
        /// than a scenario field.
        /// </summary>
        public int HCM6thIterationNumber
        {
            get
            {
                return Network.GetHCM6thIterationNumber();
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Network.GetHCM6thIterationNumber())
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // The count is narrowed to short when it is stored.
                        Network.UpdateHCM6thIterationNumber((short)value);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Network-wide passenger car length, read from mVehLength and shown unscaled.
        /// </summary>
        public int StoredPassengerCarLength
        {
            get
            {
                return Network.mVehLength;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Network.mVehLength)
                    {
                        //needs to be less than the Heavy Vehicle
                        int storedMedVehLength = StoredHeavyVehicleLength;
                        // The new passenger length must stay strictly below the heavy length. With
                        // a heavy length of 40, a value of 40 or more logs the error and returns
                        // from this node's lambda without changing anything.
                        if (storedMedVehLength <= value)
                        {
                            Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.MSG_HEAVY_VEHICLE_LENGTH_GT_PASSENGER);
                            return;
                        }
                        (Network.project as SynProject).SaveForUndo(Network);
                        // The passenger length is written first, and the heavy length read earlier
                        // is then passed back through UpdateStoredHeavyVehicleLength, so the heavy
                        // value is set again once the new passenger length is in place.
                        Network.mVehLength = (short)value;
                        Network.UpdateStoredHeavyVehicleLength(storedMedVehLength);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Network-wide heavy vehicle length, read and written only through the Network accessor
        /// methods.
        /// </summary>
        public int StoredHeavyVehicleLength
        {
            get
            {
                return Network.GetStoredHeavyVehicleLength();
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Network.GetStoredHeavyVehicleLength())
                    {
                        // The passenger length read here is the lower bound for the check below.
                        int storedPassengerCarLength = StoredPassengerCarLength;

                        //Heavy Vehicle length needs to be greater than the passenger
                        if (value <= storedPassengerCarLength)
                        {
                            Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.MSG_HEAVY_VEHICLE_LENGTH_GT_PASSENGER);
                            // On rejection, no undo snapshot is taken and no change is recorded
                            // for this pass.
                            return;
                        }
                        (Network.project as SynProject).SaveForUndo(Network);
                        Network.UpdateStoredHeavyVehicleLength(value);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Per-node share in hundredths, stored as an offset from
        /// DEFAULT_PORTION_PEDS_PUSHING_BUTTON.
        /// </summary>
        public int PortionPedsPushingButton
        {
            get
            {
                if (Node != null)
                {
                    // An offset of 0.1 gives (default + 0.1) * 100, rounded away from zero.
                    return (int)Math.Round(Convert.ToDouble((Node.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON) * 100), MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble((node.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON) * 100), MidpointRounding.AwayFromZero))
                    {
                        if (node != null)
                        {
                            // A display of 75 becomes 0.75 minus the default, so choosing the
                            // default value stores an offset of 0.
                            node.nodeScenario.mPortionPedsPushingButtonDiff = value / 100.0f - (float)NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON;
                            // The node records dirTiming, the same change kind that the sneakers
                            // setting uses.
                            SetOf<ChangeEnumsSetEnum> changes = new SetOf<ChangeEnumsSetEnum>();
                            changes.Add(ChangeEnumsSetEnum.dirTiming);
                            node.AddToNodeCurrentChanges(changes);
                        }
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Network-wide deceleration rate in hundredths: a stored 3.5 is shown as 350.
        /// </summary>
        public int DecelerationRate
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetHCM6thDecelerationRate() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // The current value goes through the same rounding as the getter before the
                    // comparison. An edit is therefore ignored only when it matches the displayed
                    // integer exactly.
                    if (value != (int)Math.Round(Convert.ToDouble(Network.GetHCM6thDecelerationRate() * 100), MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // The value is divided by 100.0f so the stored rate keeps its fractional
                        // part; 350 is stored as 3.5.
                        Network.UpdateHCM6thDecelerationRate(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Network-wide acceleration rate in hundredths, with the same round trip as the
        /// deceleration rate.
        /// </summary>
        public int AccelerationRate
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetHCM6thAccelerationRate() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(Network.GetHCM6thAccelerationRate() * 100), MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // Stores a float: a display of 250 becomes 2.5.
                        Network.UpdateHCM6thAccelerationRate(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Network-wide distance between stored vehicles in hundredths: a stored 2.45 is shown as
        /// 245.
        /// </summary>
        public int DistBetweenStoredVeh
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetHCM6thDistBetweenStoredVeh() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(Network.GetHCM6thDistBetweenStoredVeh() * 100), MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // The conversion back divides by 100.0f, so 245 is stored as 2.45.
                        Network.UpdateHCM6thDistBetweenStoredVeh(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Network-wide percentile kept as a whole number, with no scaling in either direction.
        /// </summary>
        public int QueueLengthPercentile
        {
            get
            {
                return Network.GetQueueLengthPercentile();
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != Network.GetQueueLengthPercentile())
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        Network.UpdateQueueLengthPercentile(value);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// True when the left-turn factor, in hundredths, differs from its default rounded to
        /// hundredths; false means the default is in use.
        /// </summary>
        public bool LeftTurnEquivalencyFactor_Flag
        {
            get
            {
                if (LeftTurnEquivalencyFactor == (int)Math.Round(NetworkUnitUnit.DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero))
                    return false;
                else
                    return true;
            }
            // The value assigned is ignored. Whenever the factor differs from the default, any set
            // restores the default through LeftTurnEquivalencyFactor. When the factor already
            // equals the default, only the notification is raised.
            set
            {
                if (LeftTurnEquivalencyFactor_Flag != false)
                {
                    // Going through the property setter, rather than writing Network directly,
                    // means the reset gets the same undo snapshot and change record as a manual
                    // edit.
                    LeftTurnEquivalencyFactor = (int)Math.Round(NetworkUnitUnit.DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero);
                }
                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Network-wide left-turn equivalency factor in hundredths; its flag property compares
        /// against this value.
        /// </summary>
        public int LeftTurnEquivalencyFactor
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetLeftTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(Network.GetLeftTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // A display of 105 is stored as 1.05.
                        Network.UpdateLeftTurnEquivalencyFactor(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// True when the right-turn factor differs from its default rounded to hundredths.
        /// </summary>
        public bool RightTurnEquivalencyFactor_Flag
        {
            get
            {
                if (RightTurnEquivalencyFactor == (int)Math.Round(NetworkUnitUnit.DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero))
                    return false;
                else
                    return true;
            }
            // As with the left-turn flag, any set restores the default if the factor differs from
            // it, whatever value is assigned.
            set
            {
                if (RightTurnEquivalencyFactor_Flag != false)
                {
                    RightTurnEquivalencyFactor = (int)Math.Round(NetworkUnitUnit.DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero);
                }
                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Network-wide right-turn equivalency factor in hundredths.
        /// </summary>
        public int RightTurnEquivalencyFactor
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetRightTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(Network.GetRightTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // Divides by 100.0f, so 118 is stored as 1.18.
                        Network.UpdateRightTurnEquivalencyFactor(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// True when the passenger car equivalent differs from DEFAULT_PASSENGER_CAR_EQUIVALENT
        /// rounded to hundredths.
        /// </summary>
        public bool PassengerCarEquivalent_Flag
        {
            get
            {
                if (PassengerCarEquivalent == (int)Math.Round(NetworkUnitUnit.DEFAULT_PASSENGER_CAR_EQUIVALENT * 100, 0, MidpointRounding.AwayFromZero))
                    return false;
                else
                    return true;
            }
            // Any set resets a non-default equivalent to the default, whatever value is assigned;
            // at the default, only the notification is raised.
            set
            {
                if (PassengerCarEquivalent_Flag != false)
                {
                    PassengerCarEquivalent = (int)Math.Round(NetworkUnitUnit.DEFAULT_PASSENGER_CAR_EQUIVALENT * 100, 0, MidpointRounding.AwayFromZero);
                }
                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Network-wide passenger car equivalent in hundredths, read and written through Network
        /// accessor methods.
        /// </summary>
        public int PassengerCarEquivalent
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetPassengerCarEquivalent() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(Network.GetPassengerCarEquivalent() * 100), MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // A display of 200 is stored as 2.0.
                        Network.UpdatePassengerCarEquivalent(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Network-wide critical gap in tenths rather than hundredths: a stored 4.1 is shown as 41.
        /// </summary>
        public int CriticalGap
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetCriticalGap() * 10), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(Network.GetCriticalGap() * 10), MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // Divides by 10.0f to undo the tenths scaling; 41 is stored as 4.1.
                        Network.UpdateCriticalGap(value / 10.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Network-wide follow-up time in tenths: a stored 2.6 is shown as 26.
        /// </summary>
        public int FollowUpTime
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetFollowUpTime() * 10), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(Network.GetFollowUpTime() * 10), MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // 26 is stored as 2.6.
                        Network.UpdateFollowUpTime(value / 10.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Follow-up time for the shared case, kept apart from FollowUpTime through its own Network
        /// getter and update method.
        /// </summary>
        public int FollowUpTimeShared
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetFollowUpTime_Shared() * 10), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(Network.GetFollowUpTime_Shared() * 10), MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // Tenths again: 31 is stored as 3.1.
                        Network.UpdateFollowUpTime_Shared(value / 10.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Network-wide stop threshold speed in tenths: a stored 5.0 is shown as 50.
        /// </summary>
        public int StopThresholdSpeed
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetStopThresholdSpeed() * 10), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(Network.GetStopThresholdSpeed() * 10), MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // A display of 50 is stored as 5.0.
                        Network.UpdateStopThresholdSpeed(value / 10.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Network-wide critical merge gap in tenths, with the same round trip as the critical gap.
        /// </summary>
        public int CriticalMergeGap
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetCriticalMergeGap() * 10), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (value != (int)Math.Round(Convert.ToDouble(Network.GetCriticalMergeGap() * 10), MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        // 37 is stored as 3.7.
                        Network.UpdateCriticalMergeGap(value / 10.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Reruns the HCM 6th computation for the current node. Afterwards the delay, cycle and LOS
        /// getters read the refreshed mHCM6th data.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            // A new support object is built for each run from the project model, so no state is
            // kept between calls.
            SignalHCM6thSupport HCM6thSupport = new SignalHCM6thSupport(Network.project.ProjectModel);
            // The cast requires Node to be a SynSignal; any other node type throws an
            // InvalidCastException here.
            SynSignal signal = (SynSignal)Node;
            // The signal is passed by ref, so a replaced reference lands only in this local
            // variable; Node itself is not reassigned here.
            string errString = HCM6thSupport.PerformComputation(ref signal);
            // The computation reports errors through its return string, and any non-empty text is
            // logged under HCM6TH_TYP instead of being thrown.
            if (errString != string.Empty)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, errString);
            }
        }
    }
}
