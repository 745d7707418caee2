/*
 * Exposes HCM 2010 analysis settings and results to the user interface as integer properties. Most
 * of them are fixed-point values scaled by 10 or 100, so a decimal such as 0.85 travels as 85.
 * Getters read from the shared Network scenario or from the current Node. Setters scale back and
 * run inside DoForEachSelectedNode, where each pass compares against the stored value, takes an
 * undo snapshot, writes, and records a change flag. Network-wide settings flag
 * NET_CHANGED_NET_SETTINGS, while the two per-node settings flag dirTiming on the node.
 * UpdateHCMCalcs runs the signal computation for the current node and logs any message it returns.
 */
using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    /// <summary>
    /// Most values live on Network and are shared by every node, so editing them through any
    /// presenter changes them for the whole network. SneakersPerCycle and PortionPedsPushingButton
    /// instead read and write per-node scenario data.
    /// </summary>
    public class HCM2010VehicleNodePresenter : NodePresenter
    {
    /// <summary>
    /// Passes the parent to NodePresenter; this class adds no fields of its own and reaches all
    /// data through Node and Network.
    /// </summary>
    public HCM2010VehicleNodePresenter(IInvokeNotifyPropertyChanged parent)
            : base(parent)
        {
        }

        #region HCM_UI_Properties

        #region HCM Summary

        /// <summary>
        /// Cycle length in tenths, taken from index 1 of CycleLength on the signal's HCM 2010
        /// model. For example, 92.35 becomes 923.5, which rounds away from zero to 924.
        /// </summary>
        public int HCMEquilibriumCycle
        {
            get
            {
                // The as-cast yields null for a non-signal node; the next check covers that case
                // together with missing HCM 2010 data, and both return 0.
                SynSignal tempSignalNode = Node as SynSignal;
                if (tempSignalNode != null && tempSignalNode.mHCM2010 != null)
                    return (int)Math.Round(Convert.ToDouble(((SynchroStudioCore.Synchro.Models.HCM.HCM_SignalBase)tempSignalNode.mHCM2010).CycleLength[1] * 10), 0, System.MidpointRounding.AwayFromZero);
                return 0;
            }
            // The empty setter discards any written value, so the property acts as read-only
            // output while still offering a setter to bindings.
            set
            { }
        }

        /// <summary>
        /// Node delay in tenths, from NodeDelay() on the signal's HCM 2010 model. A delay of 18.46
        /// becomes 184.6 and rounds to 185; non-signal nodes report 0.
        /// </summary>
        public int HCMNodeDelay
        {
            get
            {
                int retVal;
                if (Node is SynSignal)
                    retVal = (int)Math.Round(Convert.ToDouble(((SynchroStudioCore.Synchro.Models.HCM.HCM_SignalBase)((SynSignal)Node).mHCM2010).NodeDelay() * 10), 0, System.MidpointRounding.AwayFromZero);
                else
                    retVal = 0;

                return retVal;
            }
            set
            { }
        }

        /// <summary>
        /// Level of service is found by passing the unscaled NodeDelay() value to LOSByDelay, so it
        /// is graded on the raw delay rather than the rounded tenths shown by HCMNodeDelay.
        /// Non-signal nodes get an empty string.
        /// </summary>
        public string HCMNodeLOS
        {
            get
            {
                if (Node is SynSignal)
                    return ((SynchroStudioCore.Synchro.Models.HCM.HCM_SignalBase)((SynSignal)Node).mHCM2010).LOSByDelay(((SynchroStudioCore.Synchro.Models.HCM.HCM_SignalBase)((SynSignal)Node).mHCM2010).NodeDelay());
                else
                    return string.Empty;
            }
            set
            { }
        }

        /// <summary>
        /// Analysis period in hundredths of an hour. Minutes times 10 divided by 6.0 equals minutes
        /// times 100 over 60, so 15 minutes gives 25 and 90 minutes gives 150.
        /// </summary>
        public int AnalysisTimePeriod
        {
            get
            {
                return (int)Math.Round(Network.networkScenario.mAnalysisPeriodMins * 10 / 6.0, 0, System.MidpointRounding.AwayFromZero);
            }
            set
            {
                // The value is network-wide, so once one pass has stored it, the comparison in
                // later passes normally finds nothing to change and takes no further undo
                // snapshot.
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    // Converts hundredths of an hour back to minutes with MulDiv(value, 60, 100);
                    // 25 gives 25*60/100 = 15 and 150 gives 90.
                    int newMins = SynchroStudioCore.Common.SupportClasses.DelphiFunctions.MulDiv(value, 60, 100);
                    // The network snapshot is saved before the assignment, so undo restores the
                    // previous minutes.
                    if (newMins != Network.networkScenario.mAnalysisPeriodMins)

                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);
                        Network.networkScenario.mAnalysisPeriodMins = newMins;
                        // NET_CHANGED_NET_SETTINGS marks the network settings as changed, so later
                        // processing of the current changes can react to the new value.
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                          NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                // Raised once after all selected nodes are processed, whether or not any value
                // changed.
                NotifyPropertyChanged("");
            }
        }
        #endregion HCM Summary

        /// <summary>
        /// Base saturation flow rate, passed through unscaled from the network scenario.
        /// </summary>
        public int BaseSaturationFlowRate
        {

            get
            {
                return Network.networkScenario.mBaseSaturationFlowRate;

            }

            set
            {

                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Network.networkScenario.mBaseSaturationFlowRate)

                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);

                       // The int is narrowed to short when stored, while the comparison above uses
                       // the int before narrowing; values outside the short range do not survive
                       // the cast unchanged.
                       Network.networkScenario.mBaseSaturationFlowRate = (short)value;
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                        NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// On/off switch stored on the network scenario; the setter follows the same compare,
        /// snapshot, write and flag sequence as the numeric settings.
        /// </summary>
        public bool UseBaseSatFlowRate
        {
            get
            {
                return Network.networkScenario.mUseBaseSatFlowRate;
            }

            set
            {

                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Network.networkScenario.mUseBaseSatFlowRate)
                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);
                        Network.networkScenario.mUseBaseSatFlowRate = value;
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                          NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Sneakers per cycle in tenths. The node stores only the difference from
        /// DEFAULT_SNEAKERS_PER_CYCLE, so the getter adds the default back before scaling; a stored
        /// difference of 0 shows the default times 10. Returns 0 when there is no current node.
        /// </summary>
        public int SneakersPerCycle
        {
            get
            {
                if (Node != null)
                    return (int)Math.Round(Convert.ToDouble((Node.nodeScenario.mSneakersPerCycleDiff + SynchroStudioCore.Models.V12.Core.NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE) * 10), System.MidpointRounding.AwayFromZero);
                else
                    return 0;
            }
            set
            {
                // Unlike the network settings, the comparison runs against each selected node's
                // own data, so every selected node whose value differs is updated.
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (node != null)

                        if (value != Math.Round(Convert.ToDouble((node.nodeScenario.mSneakersPerCycleDiff + SynchroStudioCore.Models.V12.Core.NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE) * 10), System.MidpointRounding.AwayFromZero))
                        {
                            // The undo snapshot here is taken per node, through
                            // Network.SaveForUndo with the node id, rather than as a snapshot of
                            // the whole network.
                            Network.SaveForUndo(
                                node.mNodeId);

                            // Stores the new value as a difference from the default: 25 becomes
                            // 2.5 minus DEFAULT_SNEAKERS_PER_CYCLE, which the getter turns back
                            // into 25.
                            node.nodeScenario.mSneakersPerCycleDiff = value / 10f - SynchroStudioCore.Models.V12.Core.NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE;
                            // dirTiming is flagged on the node rather than as a network change,
                            // because the data edited belongs to the node.
                            node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> {
                               ChangeEnumsSetEnum.dirTiming });
                        }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Iteration count, read and written unscaled through Network's HCM 2010 helpers.
        /// </summary>
        public int HCM2010IterationNumber
        {
            get
            {
                return Network.GetHCM2010IterationNumber();
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Network.GetHCM2010IterationNumber())

                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);

                        // Narrowed to short before it is passed to UpdateHCM2010IterationNumber.
                        Network.UpdateHCM2010IterationNumber((short)value);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                          NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Passenger car length, stored on the network as mVehLength. The setter requires the heavy
        /// vehicle length to stay strictly greater.
        /// </summary>
        public int StoredPassengerCarLength
        {
            get
            {
                return Network.mVehLength;
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Network.mVehLength)

                    {
                        // Reads the heavy length through its property getter before anything is
                        // written, so the check and the later write-back both use the value held
                        // before the edit.
                        int heavyVehLen = StoredHeavyVehicleLength;
                        // Equal lengths are rejected too. With a heavy length of 40, any passenger
                        // value of 40 or more logs the error and leaves both lengths unchanged.
                        if (heavyVehLen <= value)
                        {
                            Network.project.ProjectModel.ErrorLog.AddError(
                                SynchroStudioCore.Common.Constants.
                                CommonConstants.HCM2010_TYP, SynchroStudioCore.Common.Constants.
                                CommonConstants.MSG_HEAVY_VEHICLE_LENGTH_GT_PASSENGER);
                            // Returns only from the delegate for this node; DoForEachSelectedNode
                            // may call it again for other selected nodes, and
                            // NotifyPropertyChanged below still runs.
                            return;
                        }
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);
                        Network.mVehLength = (short)value;
                        // Writes back the heavy length captured before the edit, after mVehLength
                        // has changed. This call must come after the assignment above.
                        Network.UpdateStoredHeavyVehicleLength(heavyVehLen);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                         NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Heavy vehicle length, read and written through Network helpers; it must stay strictly
        /// greater than the passenger car length.
        /// </summary>
        public int StoredHeavyVehicleLength
        {
            get
            {
                return Network.GetStoredHeavyVehicleLength();
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Network.GetStoredHeavyVehicleLength())

                    {
                        int pasrVehLen = StoredPassengerCarLength;
                        // Mirrors the check in StoredPassengerCarLength. With a passenger length
                        // of 25, any heavy value of 25 or less logs the same error and nothing is
                        // saved.
                        if (value <= pasrVehLen)
                        {
                            Network.project.ProjectModel.ErrorLog.AddError(
                                SynchroStudioCore.Common.Constants.
                                CommonConstants.HCM2010_TYP, SynchroStudioCore.Common.Constants.
                                CommonConstants.MSG_HEAVY_VEHICLE_LENGTH_GT_PASSENGER);
                            return;
                        }
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);
                        Network.UpdateStoredHeavyVehicleLength(value);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                          NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Share of pedestrians pushing the button, in hundredths. It is stored per node as a
        /// difference from DEFAULT_PORTION_PEDS_PUSHING_BUTTON, so a stored difference of 0 shows
        /// the default times 100. Returns 0 when there is no current node.
        /// </summary>
        public int PortionPedsPushingButton
        {
            get
            {
                if (Node != null)
                    return (int)Math.Round(Convert.ToDouble((Node.nodeScenario.mPortionPedsPushingButtonDiff + SynchroStudioCore.Models.V12.Core.NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON) * 100), System.MidpointRounding.AwayFromZero);
                else
                    return 0;
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Math.Round(Convert.ToDouble((node.nodeScenario.mPortionPedsPushingButtonDiff + SynchroStudioCore.Models.V12.Core.NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON) * 100), System.MidpointRounding.AwayFromZero))
                        if (node != null)
                        {
                            // 60 becomes 0.60 minus the default, stored as a float difference that
                            // the getter adds back to the default.
                            node.nodeScenario.mPortionPedsPushingButtonDiff = value / 100f - (float)SynchroStudioCore.Models.V12.Core.NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON;

                            // Flags dirTiming on the edited node, as SneakersPerCycle does.
                            node.AddToNodeCurrentChanges(
                            new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Deceleration rate in hundredths; the setter divides by 100f, so 335 is stored as 3.35.
        /// </summary>
        public int DecelerationRate
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetHCM2010DecelerationRate() * 100), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    // Compares after the same scaling and rounding as the getter, so a write equal
                    // to the displayed value is not treated as a change.
                    if (value != Math.Round(Convert.ToDouble(Network.GetHCM2010DecelerationRate() * 100), System.MidpointRounding.AwayFromZero))

                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);

                        Network.UpdateHCM2010DecelerationRate(value / 100f);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                         NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Acceleration rate in hundredths, scaled, compared and stored like DecelerationRate.
        /// </summary>
        public int AccelerationRate
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetHCM2010AccelerationRate() * 100), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetHCM2010AccelerationRate() * 100), System.MidpointRounding.AwayFromZero))

                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);

                        Network.UpdateHCM2010AccelerationRate(value / 100f);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                           NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Distance between stored vehicles in hundredths; 800 is stored as 8.00.
        /// </summary>
        public int DistBetweenStoredVeh
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetHCM2010DistBetweenStoredVeh() * 100), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetHCM2010DistBetweenStoredVeh() * 100), System.MidpointRounding.AwayFromZero))

                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);

                        Network.UpdateHCM2010DistBetweenStoredVeh(value / 100f);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                         NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Queue length percentile, passed through unscaled to the network helpers.
        /// </summary>
        public int QueueLengthPercentile
        {
            get
            {
                return Network.GetQueueLengthPercentile();
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Network.GetQueueLengthPercentile())

                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);

                        Network.UpdateQueueLengthPercentile(value);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                           NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// True when the left-turn factor differs from the default, with both scaled by 100 and
        /// rounded. Two values that round to the same hundredth therefore count as the default.
        /// </summary>
        public bool LeftTurnEquivalencyFactor_Flag
        {
            get
            {
                return LeftTurnEquivalencyFactor ==
                  (int)Math.Round(NetworkUnitUnit.DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY*100, 0, System.MidpointRounding.AwayFromZero) ?
                  false : true;
            }
            // The written value is ignored. If the factor is currently non-default, it is reset to
            // the default through LeftTurnEquivalencyFactor, which clears the flag; if it is
            // already the default, nothing changes. A check box bound here therefore only works as
            // a reset.
            set
            {
                if (this.LeftTurnEquivalencyFactor_Flag)
                {
                    LeftTurnEquivalencyFactor = (int)Math.Round(NetworkUnitUnit.DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY*100, 0, System.MidpointRounding.AwayFromZero);
                }

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Left-turn equivalency factor in hundredths; the setter stores value/100f, so 110 becomes
        /// 1.10.
        /// </summary>
        public int LeftTurnEquivalencyFactor
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetLeftTurnEquivalencyFactor() * 100), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                            
                    if (value != Math.Round(Convert.ToDouble(Network.GetLeftTurnEquivalencyFactor() * 100), System.MidpointRounding.AwayFromZero))

                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);
                        Network.UpdateLeftTurnEquivalencyFactor(value / 100f);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                           NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }

                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// True when the right-turn factor differs from its default at hundredths precision.
        /// </summary>
        public bool RightTurnEquivalencyFactor_Flag
        {
            get
            {
                return RightTurnEquivalencyFactor ==
                   (int)Math.Round(NetworkUnitUnit.DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY * 100, 0, System.MidpointRounding.AwayFromZero) ?
                    false : true;
            }
            // Resets a non-default right-turn factor to the default through
            // RightTurnEquivalencyFactor, which does its own undo snapshot and change flag. The
            // incoming value is not used.
            set
            {
                if(this.RightTurnEquivalencyFactor_Flag)
                {
                    RightTurnEquivalencyFactor = (int)Math.Round(NetworkUnitUnit.DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY*100, 0, System.MidpointRounding.AwayFromZero);
                }
                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Right-turn equivalency factor in hundredths, with the same scaling and flagging as the
        /// left-turn factor.
        /// </summary>
        public int RightTurnEquivalencyFactor
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetRightTurnEquivalencyFactor() * 100), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetRightTurnEquivalencyFactor() * 100),
                        System.MidpointRounding.AwayFromZero))

                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                            Network);
                        Network.UpdateRightTurnEquivalencyFactor(value / 100f);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                          NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }

                }, false);
                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// True when the passenger car equivalent differs from DEFAULT_PASSENGER_CAR_EQUIVALENT at
        /// hundredths precision.
        /// </summary>
        public bool PassengerCarEquivalent_Flag
        {
            get
            {
                return PassengerCarEquivalent == 
                    (int)Math.Round(NetworkUnitUnit.DEFAULT_PASSENGER_CAR_EQUIVALENT*100, 0, MidpointRounding.AwayFromZero) ?
                   false : true;
            }
            // As with the turn-factor flags, writing here only resets a non-default value to the
            // default; the value assigned is not read.
            set
            {
                if (this.PassengerCarEquivalent_Flag)
                {
                    PassengerCarEquivalent = (int)Math.Round(NetworkUnitUnit.DEFAULT_PASSENGER_CAR_EQUIVALENT*100, 0, System.MidpointRounding.AwayFromZero);
                }

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Passenger car equivalent in hundredths; the setter stores value/100f.
        /// </summary>
        public int PassengerCarEquivalent
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetPassengerCarEquivalent() * 100) , System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
							
                    if (value != Math.Round(Convert.ToDouble(Network.GetPassengerCarEquivalent() * 100), System.MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(Network);
                        Network.UpdatePassengerCarEquivalent(value / 100f);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                            NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Critical gap in tenths: 41 is stored as 4.1, and the getter returns 41 again.
        /// </summary>
        public int CriticalGap
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetCriticalGap() * 10), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetCriticalGap() * 10), System.MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                        Network);

                        Network.UpdateCriticalGap(value / 10f);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                            NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Follow-up time in tenths, with the same scaling as CriticalGap.
        /// </summary>
        public int FollowUpTime
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetFollowUpTime() * 10), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetFollowUpTime() * 10), System.MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                        Network);

                        Network.UpdateFollowUpTime(value / 10f);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                            NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Shared follow-up time, kept apart from FollowUpTime through the _Shared helpers and also
        /// scaled by 10.
        /// </summary>
        public int FollowUpTimeShared
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetFollowUpTime_Shared() * 10), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetFollowUpTime_Shared() * 10), System.MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                        Network);

                        Network.UpdateFollowUpTime_Shared(value / 10f);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                          NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Stop threshold speed in tenths; 50 is stored as 5.0.
        /// </summary>
        public int StopThresholdSpeed
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetStopThresholdSpeed() * 10), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetStopThresholdSpeed() * 10), System.MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                        Network);

                        Network.UpdateStopThresholdSpeed(value / 10f);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                          NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        /// <summary>
        /// Critical merge gap in tenths, with the same compare-then-store sequence as the other gap
        /// settings.
        /// </summary>
        public int CriticalMergeGap
        {
            get
            {
                return (int)Math.Round(Convert.ToDouble(Network.GetCriticalMergeGap() * 10), System.MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode(delegate (CoreNode node, SynTimePlan timePlan)
                {
                    if (value != Math.Round(Convert.ToDouble(Network.GetCriticalMergeGap() * 10), System.MidpointRounding.AwayFromZero))
                    {
                        (Network.project as SynchroStudioCore.Synchro.SynProject).SaveForUndo(
                        Network);
                        Network.UpdateCriticalMergeGap(value / 10f);
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {
                          NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                }, false);

                NotifyPropertyChanged("");
            }
        }

        #endregion HCM_UI_Properties

        #region General Methods

        /// <summary>
        /// Runs the HCM 2010 signal computation for the current node, using the project's
        /// HCM2010SignalNodeData, and logs any message the computation returns.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            SynchroStudioCore.Synchro.Models.HCM.HCM2010.SignalHCM2010Support supportClass = new
                SynchroStudioCore.Synchro.Models.HCM.HCM2010.SignalHCM2010Support();
            // A direct cast, so calling this when Node is not a SynSignal throws
            // InvalidCastException.
            SynSignal node = (SynSignal)Node;

            // The node is passed by ref, so PerformComputation may replace the local variable. Any
            // replacement stays in the local and is not assigned back to Node here.
            string retVal = supportClass.PerformComputation(Network.project.ProjectModel.HCM2010SignalNodeData,
                ref node);
            // A non-empty result is added to the error log under HCM2010_TYP; an empty result logs
            // nothing.
            if (retVal != string.Empty)
                (Network.project as SynchroStudioCore.Synchro.SynProject).ProjectModel.ErrorLog.AddError(
                                SynchroStudioCore.Common.Constants.
                                CommonConstants.HCM2010_TYP, retVal);
        }

        #endregion General Methods

    }
}
