/*
 * Exposes HCM 7th-edition vehicle settings and results for one node to a property-bound view,
 * converting between stored floating-point values and integers scaled by 10 or 100, and between
 * minutes and hundredths of an hour. Getters read either the current Node, such as a TSSignal's
 * mHCM7th results or the node's scenario offsets, or the shared Network and its networkScenario.
 * Most setters pass a lambda to the inherited DoForEachSelectedNode. Inside it they compare the
 * new value with the rounded stored one, save undo state, write the unscaled value back and record
 * a network-settings or node-timing change. The setters then raise NotifyPropertyChanged with an
 * empty name, and the _Flag properties reset a factor to its default through that factor's own
 * setter.
 */
using SynchroStudioCore;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using System;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    /// <summary>
    /// Adds HCM 7th-edition fields to NodePresenter and keeps no state of its own, so each value is
    /// read from Node or Network at the moment a binding asks for it.
    /// </summary>
    public class HCM7thVehicleNodePresenter : NodePresenter
    {
        /// <summary>
        /// Passes the parent straight to NodePresenter and sets up nothing else.
        /// </summary>
        public HCM7thVehicleNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// Node delay scaled by 10 and rounded half away from zero, so a delay of 12.25 reads as
        /// 123; any node that is not a TSSignal gives 0.
        /// </summary>
        public int HCMNodeDelay
        {
            get
            {
                return Node is not TSSignal ? 0 : (int)Math.Round(Convert.ToDouble(((TSSignal)Node).mHCM7th.NodeDelay() * 10), 0, MidpointRounding.AwayFromZero);
            }
            // Assignments are discarded, so a binding can only read this value; the same holds for
            // HCMNodeLOS and HCMEquilibriumCycle.
            set
            {
            }
        }

        /// <summary>
        /// Level of service is looked up from the unscaled node delay, the same number HCMNodeDelay
        /// shows times 10; a node that is not a signal gives an empty string.
        /// </summary>
        public string HCMNodeLOS
        {
            get
            {
                return Node is not TSSignal ? string.Empty : ((TSSignal)Node).mHCM7th.LOSByDelay(((TSSignal)Node).mHCM7th.NodeDelay());
            }
            set
            {
            }
        }

        /// <summary>
        /// Equilibrium cycle length taken from index 1 of CycleLength and scaled by 10, so 87.46
        /// reads as 875.
        /// </summary>
        public int HCMEquilibriumCycle
        {
            get
            {
                TSSignal signal = Node as TSSignal;
                // Both a non-signal node and a signal whose mHCM7th is null fall through to 0.
                if (signal != null && signal.mHCM7th != null)
                    return (int)Math.Round(Convert.ToDouble(signal.mHCM7th.CycleLength[1] * 10), 0, MidpointRounding.AwayFromZero);

                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Analysis period shown in hundredths of an hour: minutes times 10 over 6.0, so 15 minutes
        /// reads as 25 and 60 minutes reads as 100.
        /// </summary>
        public int AnalysisTimePeriod
        {
            get
            {
                return (int)Math.Round(Network.networkScenario.mAnalysisPeriodMins * 10 / 6.0, 0, MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    // Inverts the getter with MulDiv(value, 60, 100), so 25 becomes 15 minutes and
                    // 100 becomes 60.
                    int tempAnalysisPeriodMins = DelphiFunctions.MulDiv(value, 60, 100);

                    // The target is the shared network scenario, so when this lambda runs again
                    // for another selected node it finds the value already set and skips the undo
                    // save and change record.
                    if (tempAnalysisPeriodMins != Network.networkScenario.mAnalysisPeriodMins)
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.networkScenario.mAnalysisPeriodMins = tempAnalysisPeriodMins;
                        // The change goes into the network's change set rather than a node's,
                        // because the value lives on the scenario and not on any single node.
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                // An empty name is passed instead of this property's name; under the
                // INotifyPropertyChanged convention that asks bindings to refresh every property,
                // which covers values derived from this one.
                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Base saturation flow rate, read and written unscaled on the network scenario.
        /// </summary>
        public int BaseSaturationFlowRate
        {
            get
            {
                return Network.networkScenario.mBaseSaturationFlowRate;
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Network.networkScenario.mBaseSaturationFlowRate)
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        // The int is narrowed to short; in the default unchecked context values
                        // outside the short range wrap instead of raising an error.
                        Network.networkScenario.mBaseSaturationFlowRate = (short)value;
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Network-wide switch held on networkScenario; no scaling is applied in either direction.
        /// </summary>
        public bool UseBaseSatFlowRate
        {
            get
            {
                return Network.networkScenario.mUseBaseSatFlowRate;
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Network.networkScenario.mUseBaseSatFlowRate)
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.networkScenario.mUseBaseSatFlowRate = value;
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// CAV proportion is held on the network itself, not on its scenario.
        /// </summary>
        public int CAVProportion
        {
            get
            {
                return Network.mCAVProportion;
            }
            set
            {
                // Unlike the other setters, this one does not go through DoForEachSelectedNode and
                // changes the network once.
                if (value != Network.mCAVProportion)
                {
                    // The transaction opens before undo is saved and closes after the change is
                    // recorded, so the save, the write and the change record all fall between
                    // BeginTrans and EndTrans; EndTrans gets an empty flag set.
                    Network.BeginTrans(true);
                    ((TSProject)Network.project).SaveForUndo(Network);

                    Network.mCAVProportion = (short)value;

                    SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                    changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                    Network.AddToNetworkCurChanges(changes);
                    Network.EndTrans(default(SetOf<EFlagsEnum>));
                    // Notification is raised only when the value actually changed, whereas the
                    // other setters notify on every assignment.
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>
        /// Sneakers per cycle is stored per node as an offset from DEFAULT_SNEAKERS_PER_CYCLE; the
        /// getter adds the default back and scales by 10, and gives 0 when there is no node.
        /// </summary>
        public int SneakersPerCycle
        {
            get
            {
                return Node == null ? 0 : (int)(Math.Round(Convert.ToDouble((Node.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE) * 10), MidpointRounding.AwayFromZero));
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (node != null) // Only nodes have sneakers per cycle
                    {
                        // Compares with the same rounded, scaled form the getter shows, so a
                        // stored value that differs only below the first decimal place counts as
                        // unchanged.
                        if (value != Math.Round(Convert.ToDouble((node.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE) * 10), MidpointRounding.AwayFromZero))
                        {
                            // Undo is saved for this node by its id rather than for the whole
                            // network, because only the node's scenario is touched.
                            Network.SaveForUndo(node.mNodeId);
                            // Stores the value minus the default: entering 25 stores 2.5 less the
                            // default, and the getter adds the default back to show 25 again.
                            node.nodeScenario.mSneakersPerCycleDiff = value / 10.0f - NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE;
                            SetOf<ChangeEnumsSetEnum> changes = default(SetOf<ChangeEnumsSetEnum>);
                            // Records a timing change on the node instead of a network-settings
                            // change.
                            changes.Add(ChangeEnumsSetEnum.dirTiming);
                            node.AddToNodeCurrentChanges(changes);
                        }
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Iteration count read and written through network accessor methods rather than a field.
        /// </summary>
        public int HCM7thIterationNumber
        {
            get
            {
                return Network.GetHCM7thIterationNumber();
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    // As with the other network-level setters, only the first run of the lambda
                    // can see a difference; later runs compare against the value already written.
                    if (value != Network.GetHCM7thIterationNumber())
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        // The int is narrowed to short before the update call.
                        Network.UpdateHCM7thIterationNumber((short)value);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Stored passenger-car length, held unscaled in the network's mVehLength.
        /// </summary>
        public int StoredPassengerCarLength
        {
            get
            {
                return Network.mVehLength;
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Network.mVehLength)
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.mVehLength = (short)value;
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Stored heavy-vehicle length, read and written through network accessor methods with no
        /// scaling.
        /// </summary>
        public int StoredHeavyVehicleLength
        {
            get
            {
                return Network.GetStoredHeavyVehicleLength();
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Network.GetStoredHeavyVehicleLength())
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.UpdateStoredHeavyVehicleLength(value);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Share of pedestrians pushing the button, stored per node as an offset from
        /// DEFAULT_PORTION_PEDS_PUSHING_BUTTON and shown as a percentage; gives 0 when there is no
        /// node.
        /// </summary>
        public int PortionPedsPushingButton
        {
            get
            {
                return Node == null ? 0 : (int)Math.Round(Convert.ToDouble((Node.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON) * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (node != null)
                    {
                        if (value != Math.Round(Convert.ToDouble((node.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON) * 100), MidpointRounding.AwayFromZero))
                        {
                            // Turns the percentage back into a fraction less the default, so
                            // entering 40 stores 0.40 minus the default, and the getter later
                            // shows 40.
                            node.nodeScenario.mPortionPedsPushingButtonDiff = value / 100.0f - (float)NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON;
                            SetOf<ChangeEnumsSetEnum> changes = default(SetOf<ChangeEnumsSetEnum>);
                            changes.Add(ChangeEnumsSetEnum.dirTiming);
                            // Flags a node timing change, as the sneakers setter does.
                            node.AddToNodeCurrentChanges(changes);
                        }
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Deceleration rate in hundredths, so 3.35 reads as 335; the setter divides by 100 before
        /// handing a float to the network.
        /// </summary>
        public int DecelerationRate
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetHCM7thDecelerationRate() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    // Uses the same rounded scaled form as the getter, so writing back the
                    // displayed number leaves the network and the undo history untouched.
                    if (value != Math.Round(Convert.ToDouble(Network.GetHCM7thDecelerationRate() * 100), MidpointRounding.AwayFromZero))
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.UpdateHCM7thDecelerationRate(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Acceleration rate, with the same hundredths scaling and the same compare, save and
        /// record steps as DecelerationRate.
        /// </summary>
        public int AccelerationRate
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetHCM7thAccelerationRate() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetHCM7thAccelerationRate() * 100), MidpointRounding.AwayFromZero))
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.UpdateHCM7thAccelerationRate(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Distance between stored vehicles in hundredths, so 2.5 reads as 250 and entering 275
        /// stores 2.75.
        /// </summary>
        public int DistBetweenStoredVeh
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetHCM7thDistBetweenStoredVeh() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetHCM7thDistBetweenStoredVeh() * 100), MidpointRounding.AwayFromZero))
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.UpdateHCM7thDistBetweenStoredVeh(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Queue length percentile, passed through unscaled in both directions.
        /// </summary>
        public int QueueLengthPercentile
        {
            get
            {
                return Network.GetQueueLengthPercentile();
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Network.GetQueueLengthPercentile())
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.UpdateQueueLengthPercentile(value);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// True when the left-turn factor differs from its default; both sides are rounded to
        /// hundredths first, so float differences that vanish in rounding do not count.
        /// </summary>
        public bool LeftTurnEquivalencyFactor_Flag
        {
            get
            {
                if (LeftTurnEquivalencyFactor == (int)Math.Round(NetworkUnitUnit.DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero))
                {
                    return false;
                }

                return true;
            }
            set
            {
                // The assigned value is ignored: setting the flag either way resets a non-default
                // factor to the default, and does nothing when the factor is already at the
                // default.
                if (LeftTurnEquivalencyFactor_Flag)
                {
                    // Writes through the factor's own setter, so the undo save, change record and
                    // notification happen there.
                    LeftTurnEquivalencyFactor = (int)Math.Round(NetworkUnitUnit.DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero);
                }

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Left-turn passenger-car equivalency in hundredths; the setter divides by 100 and passes
        /// a float to the network.
        /// </summary>
        public int LeftTurnEquivalencyFactor
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetLeftTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetLeftTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero))
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        // Entering 105 stores 1.05; a value equal to the displayed one never
                        // reaches this call.
                        Network.UpdateLeftTurnEquivalencyFactor(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Same rule as the left-turn flag, applied to the right-turn factor and its own default.
        /// </summary>
        public bool RightTurnEquivalencyFactor_Flag
        {
            get
            {
                if (RightTurnEquivalencyFactor == (int)Math.Round(NetworkUnitUnit.DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero))
                {
                    return false;
                }

                return true;
            }
            set
            {
                if (RightTurnEquivalencyFactor_Flag)
                {
                    // Resets through RightTurnEquivalencyFactor, which does the undo save and
                    // change record.
                    RightTurnEquivalencyFactor = (int)Math.Round(NetworkUnitUnit.DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, MidpointRounding.AwayFromZero);
                }

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Right-turn equivalency in hundredths, so 1.18 reads as 118.
        /// </summary>
        public int RightTurnEquivalencyFactor
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetRightTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetRightTurnEquivalencyFactor() * 100), MidpointRounding.AwayFromZero))
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.UpdateRightTurnEquivalencyFactor(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Same rule as the turn flags, applied to the passenger-car equivalent and its default.
        /// </summary>
        public bool PassengerCarEquivalent_Flag
        {
            get
            {
                if (PassengerCarEquivalent == (int)Math.Round(NetworkUnitUnit.DEFAULT_PASSENGER_CAR_EQUIVALENT * 100, 0, MidpointRounding.AwayFromZero))
                {
                    return false;
                }

                return true;
            }
            set
            {
                if (PassengerCarEquivalent_Flag)
                {
                    // Resets through PassengerCarEquivalent, which does the undo save and change
                    // record.
                    PassengerCarEquivalent = (int)Math.Round(NetworkUnitUnit.DEFAULT_PASSENGER_CAR_EQUIVALENT * 100, 0, MidpointRounding.AwayFromZero);
                }

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Passenger-car equivalent in hundredths, so 2.0 reads as 200.
        /// </summary>
        public int PassengerCarEquivalent
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetPassengerCarEquivalent() * 100), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetPassengerCarEquivalent() * 100), MidpointRounding.AwayFromZero))
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.UpdatePassengerCarEquivalent(value / 100.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Critical gap in tenths, rounded half away from zero, so 4.25 reads as 43.
        /// </summary>
        public int CriticalGap
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetCriticalGap() * 10), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetCriticalGap() * 10), MidpointRounding.AwayFromZero))
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        // Writing the displayed 43 back leaves 4.25 in place because the check
                        // above finds them equal; only a different integer replaces it, so 44
                        // stores 4.4.
                        Network.UpdateCriticalGap(value / 10.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Follow-up time in tenths, with the same compare, save and record steps as CriticalGap.
        /// </summary>
        public int FollowUpTime
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetFollowUpTime() * 10), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetFollowUpTime() * 10), MidpointRounding.AwayFromZero))
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.UpdateFollowUpTime(value / 10.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Value from the _Shared follow-up accessors, also in tenths and kept apart from
        /// FollowUpTime.
        /// </summary>
        public int FollowUpTimeShared
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetFollowUpTime_Shared() * 10), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetFollowUpTime_Shared() * 10), MidpointRounding.AwayFromZero))
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.UpdateFollowUpTime_Shared(value / 10.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Stop threshold speed in tenths, so 4.5 reads as 45 and entering 50 stores 5.0.
        /// </summary>
        public int StopThresholdSpeed
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetStopThresholdSpeed() * 10), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetStopThresholdSpeed() * 10), MidpointRounding.AwayFromZero))
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.UpdateStopThresholdSpeed(value / 10.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Critical merge gap in tenths, handled exactly like CriticalGap but through its own
        /// network accessors.
        /// </summary>
        public int CriticalMergeGap
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetCriticalMergeGap() * 10), MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetCriticalMergeGap() * 10), MidpointRounding.AwayFromZero))
                    {
                        ((TSProject)Network.project).SaveForUndo(Network);
                        Network.UpdateCriticalMergeGap(value / 10.0f);
                        SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);

                NotifyPropertyChanged(string.Empty);
            }
        }
        #region GeneralModelChanges

        /// <summary>
        /// Runs the HCM 7th computation for the current node and logs any returned error text under
        /// HCM7TH_TYP.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            SignalHCM7thSupport hcm7thSupport = new SignalHCM7thSupport(Network.project.ProjectModel);
            // The direct cast throws InvalidCastException when Node is some other node type, so
            // this must only be called while a signal is current.
            TSSignal sig = (TSSignal)Node;
            string error = hcm7thSupport.PerformComputation(ref sig);
            // An empty string means the computation succeeded; any other text goes to the
            // project's error log.
            if (error != string.Empty)
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, error);

        }
        #endregion
    }
}
