/*
 * Backs the sign and control property form for one node. Each property reads the selected node,
 * approach or lane group, and returns an empty Overridable, 0 or an empty string for rows that
 * don't apply. Whether a row applies depends mostly on four checks: the node is not a TSSignal, a
 * lane group is selected, the row's direction is the approach's prime or rightmost direction, and
 * the unsignalized intersection type. Setters write through Approach.SetData or LaneGroup.SetData
 * with an item code, then call NotifyPropertyChanged. Result columns read computed lane-group
 * fields such as UNS_Delay, uns_volCap and UNS_Queue, and UpdateDelays reruns
 * SynUnsignalCalcHelper.PerformHCMCalc when the current node is a TCUnsig.
 */
using System;
using SynchroStudioCore;
// using SynchroStudioCore.Common.CoordinationProject;
using SynchroStudioCore.Models.V12.Core;
// using SynchroStudioCore.Models.V12.Core.Interfaces;
// using SynchroStudioCore.Opt;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Helpers;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
// using SynchroStudioCore.Common.SystemExtensions;
using SynchroStudioCore.Synchro.Constants;
using DataModel = System.Double;



namespace SynchroStudioPresentation
{
    public class SigningPresenter:PropFormPresenter
    {
        #region Private variables

        /// <summary>
        /// Backing store for the Node override. A set does no validation or notification, so
        /// SignalNode and UnsigNode just re-cast whatever was stored last.
        /// </summary>
        private TCNode _node;

        #endregion Private variables


        #region Constructors

        // Constructor
        public SigningPresenter(IInvokeNotifyPropertyChanged parent)
            : base(parent)
        {

        }

        #endregion Constructors

        #region Properties

        public override TCNode Node
        {
            get
            {
                return _node;
            }
            set
            {
                _node = value;

            }
        }

        // Gets signal node object
        public TSSignal SignalNode
        {
            get
            {
                // The as-cast gives null for any node that is not a TSSignal. Most getters below
                // test that null to treat the node as unsignalized.
                return Node as TSSignal;
            }
        }

        // Gets unsig node object
        public TCUnsig UnsigNode
        {
            get
            {
                // Null unless the node is a TCUnsig, so the result columns below stay empty for
                // signalized nodes and for no node at all.
                return Node as TCUnsig;
            }
        }

        // Gets LaneGroup future volume
        public Int32 FutureVolume
        {
            get
            {
                // Gives 0 when no lane group is selected. The setter discards its value, so this
                // column never writes back.
                if (LaneGroup != null)
                {
                    return SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
                }
                return 0;
            }
            set
            {
            }
        }

        // Gets and sets the Sign Control
        public int SignControl
        {
            get
            {
                // Only the prime-direction row of an unsignalized approach shows the sign type;
                // other rows and signalized nodes get 0. Because && short-circuits,
                // Approach.FindPrimeDirection is only reached after Node and LaneGroup pass their
                // null checks.
                if (SignalNode == null && Node != null && LaneGroup != null
                    && Direction == Approach.FindPrimeDirection())  // Unsignalized
                {
                    // The stored approach sign type is cast to int for the form.
                    return (int)Approach.approachScenario.mApproachUnsigType;
                }
                return 0;
            }
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value, eAprItem.itUnsig);
                    // Lanes and sharing values are recomputed right after the sign type changes
                    // and before the notification, so the notification follows the updated values.
                    UpdateLanesAndSharingValues();
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and sets Median Width
        public Overridable MedianWidth
        {
            get
            {
                // Same gating as SignControl, but roundabout nodes (CIRCLE_CONTROLLER_TYPE) are
                // excluded; ExitLanes covers those instead.
                if (SignalNode == null && Node != null && LaneGroup != null
                    && Direction == Approach.FindPrimeDirection() && Node.nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)  // Unsignalized
                {
                    return Approach.FMedianWidth;
                }
                return new Overridable();
            }
            set
            {
                if (Approach != null)
                {
                    // Passes the Overridable's mDataAndFlag rather than the Overridable itself, so
                    // the value and its override flag reach SetData together.
                    Approach.SetData(value.mDataAndFlag, eAprItem.itMedian);
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and sets TWLTL (Two-way left turn lane)
        public Boolean TWLTL
        {
            get
            {
                // True only on the prime-direction row of a non-circle unsignalized approach whose
                // Approach.TWLTL is nonzero; every other case reads as false.
                return (SignalNode == null && Node != null && LaneGroup != null
                    && Direction == Approach.FindPrimeDirection() && Node.nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE && Convert.ToBoolean(Approach.TWLTL));
            }
            set
            {
                if (Approach != null)
                {
                    // Convert.ToInt32 stores true as 1 and false as 0.
                    Approach.SetData(Convert.ToInt32(value), eAprItem.itTWLTL);
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and sets Approach channelized
        public Int32 Channelized
        {
            get
            {
                // Uses FindRightestDirection rather than the prime direction, so only the
                // rightmost row of an unsignalized approach shows mRightChannelType.
                if (SignalNode == null && Node != null && LaneGroup != null
                    && Direction == Approach.FindRightestDirection())  // Unsignalized
                {
                    return Approach.mRightChannelType;
                }
                return 0;
            }
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value, eAprItem.itChannel);
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and sets LaneGroup Crit Gap
        public Overridable CritGap
        {
            get
            {
                // Shown only for unsignalized types at or below uAllWay in enum order, and only
                // for movements other than 2, 3, 5 and 6. For example, movement 4 returns FTC and
                // movement 5 returns an empty Overridable. The hard cast to TSLaneGroup throws
                // InvalidCastException for any other lane-group type.
                if (UnsigNode != null && LaneGroup != null)
                {
                    eUnsigType uNS_IntType = UnsigNode.UNS_IntType;
                    if (uNS_IntType <= eUnsigType.uAllWay)
                    {
                        Int32 uNSMovementNumber = ((TSLaneGroup)LaneGroup).UNSMovementNumber;
                        if (uNSMovementNumber != 2 && uNSMovementNumber != 3 && uNSMovementNumber != 5 && uNSMovementNumber != 6)
                        {
                            return LaneGroup.laneGroupScenario.FTC;
                        }
                    }
                }
                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itTC);
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and Sets FollowUp
        public Overridable FollowUp
        {
            get
            {
                // Same gating as CritGap, returning FTF instead of FTC.
                if (UnsigNode != null && LaneGroup != null)
                {
                    eUnsigType uNS_IntType = UnsigNode.UNS_IntType;
                    if (uNS_IntType <= eUnsigType.uAllWay)
                    {
                        Int32 uNSMovementNumber = ((TSLaneGroup)LaneGroup).UNSMovementNumber;
                        if (uNSMovementNumber != 2 && uNSMovementNumber != 3 && uNSMovementNumber != 5 && uNSMovementNumber != 6)
                        {
                            return LaneGroup.laneGroupScenario.FTF;
                        }
                    }
                }
                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itTF);
                    NotifyPropertyChanged("");
                }
            }
        }

        // Returns Vol/Cap column data
        public String VolCap
        {
            get
            {
                if (UnsigNode != null && LaneGroup != null)
                {
                    eUnsigType uNS_IntType = UnsigNode.UNS_IntType;
                    if (uNS_IntType <= eUnsigType.uAllWay)
                    {
                        // A row with no hourly flow shows an empty string.
                        if (((TSLaneGroup)LaneGroup).UNSHourlyFlowRate > 0)
                        {
                            // A ratio of 9999 or more is shown as "Error". Otherwise it is rounded
                            // to two decimals away from zero, so 0.125 becomes "0.13".
                            if (((TSLaneGroup)LaneGroup).uns_volCap >= 9999)
                            {
                                return ("Error");
                            }
                            return Math.Round(((TSLaneGroup)LaneGroup).uns_volCap, 2, MidpointRounding.AwayFromZero).ToString();
                        }
                    }
                    else if (uNS_IntType == eUnsigType.uCircle && Direction == Approach.FindPrimeDirection())
                    {
                        // For a roundabout, only the prime-direction row shows the approach-level
                        // UNS_Vc, using the same two-decimal rounding.
                        var approachPerception = ((TSLaneGroup)LaneGroup).SLaneGroupSApproach();
                        return Math.Round(approachPerception.UNS_Vc, 2, MidpointRounding.AwayFromZero).ToString();
                    }
                }
                return string.Empty;
            }
            set { }
        }

        // Returns ControlDelay column data
        public String ControlDelay
        {
            get
            {
                if (UnsigNode != null && LaneGroup != null)
                {
                    switch (UnsigNode.UNS_IntType)
                    {
                        case eUnsigType.u2WayNS: case eUnsigType.u2WayEW:
                        case eUnsigType.uAllWay:
                        // case eUnsigType.unsigIBRT: (no such stop in the model)
                            {
                                // Needs positive flow. A delay below 9999 is rounded to one
                                // decimal with banker's rounding, so 12.25 becomes "12.2", and
                                // 9999 or more shows "Error". Zero flow breaks out to the empty
                                // string, and other intersection types such as uCircle never enter
                                // the case.
                                if (((TSLaneGroup)LaneGroup).UNSHourlyFlowRate > 0)
                                {
                                    if (((TSLaneGroup)LaneGroup).UNS_Delay < 9999)
                                    {
                                        return Math.Round(((TSLaneGroup)LaneGroup).UNS_Delay, 1, MidpointRounding.ToEven).ToString("F1");
                                    }
                                    return "Error";
                                }
                                break;
                            }
                    }
                }
                return string.Empty;
            }
            set { }
        }

        // Returns LOS column data
        public String LOS
        {
            get
            {
                if (UnsigNode != null && LaneGroup != null)
                {
                    switch (UnsigNode.UNS_IntType)
                    {
                        case eUnsigType.u2WayNS: case eUnsigType.u2WayEW:
                        case eUnsigType.uAllWay:
                        // case eUnsigType.unsigIBRT: (no such stop in the model)
                            {
                                if (((TSLaneGroup)LaneGroup).UNSHourlyFlowRate > 0)
                                {
                                    // Unlike ControlDelay, no 9999 test is made; the raw UNS_Delay
                                    // goes straight to DoHCMUnsLos for the grade.
                                    return SynReportUnit.SynReportUnitUnit.DoHCMUnsLos(((TSLaneGroup)LaneGroup).UNS_Delay);
                                }
                                break;
                            }
                    }
                }
                return string.Empty;
            }
            set { }
        }

        // Returns Queue95 column data
        public String Queue95
        {
            get
            {
                if (UnsigNode != null && LaneGroup != null)
                {
                    switch (UnsigNode.UNS_IntType)
                    {
                        case eUnsigType.u2WayNS: case eUnsigType.u2WayEW:
                        case eUnsigType.uAllWay:
                            {
                                // No flow test here: a queue above 999 vehicles shows "Error"
                                // whatever the flow.
                                if (((TSLaneGroup)LaneGroup).UNS_Queue > 999.0)
                                    return "Error";

                                // Queue count times the network vehicle length, e.g. 2.5 × 25 =
                                // 62.5. The imperial path rounds to even, giving "62". The metric
                                // path divides by ten and keeps one decimal, so 6.25 becomes
                                // "6.2".
                                double queue95Feet = ((TSLaneGroup)LaneGroup).UNS_Queue * ((TCNetwork)Network).mVehLength;
                                if (((TCNetwork)Network).mIsMetric)
                                {
                                    return (Math.Round((queue95Feet / 10.0), 1, MidpointRounding.ToEven).ToString());
                                }
                                return Math.Round(queue95Feet, MidpointRounding.ToEven).ToString();
                            }
                    }
                }
                return string.Empty;
            }
            set { }
        }

        // Gets APP Delay
        public String AppDelay
        {
            get
            {
                // Approach delay appears once per approach, on the prime-direction row, for the
                // same two-way and all-way types. A delay of 9999 or more shows "Error".
                if (UnsigNode != null && LaneGroup != null && Direction == Approach.FindPrimeDirection())
                {
                    switch (UnsigNode.UNS_IntType)
                    {
                        case eUnsigType.u2WayNS: case eUnsigType.u2WayEW:
                        case eUnsigType.uAllWay:
                        // case eUnsigType.unsigIBRT: (no such stop in the model)
                            {
                                var approachPerception = ((TSLaneGroup)LaneGroup).SLaneGroupSApproach();
                                if (approachPerception.mUnsigApproachDelay < 9999)
                                {
                                    return Math.Round(approachPerception.mUnsigApproachDelay, 1, MidpointRounding.ToEven).ToString("F1");
                                }
                                return "Error";
                            }
                    }
                }
                return string.Empty;
            }
            set { }
        }

        // Gets and sets Exit Lanes
        public int ExitLanes
        {
            get
            {
                // Only roundabout nodes show exit lanes, and only on the prime-direction row.
                if (SignalNode == null && Node != null && LaneGroup != null
                    && Direction == Approach.FindPrimeDirection() && Node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)  // Unsignalized
                {
                    // Exit lane ids start at 0, so a highest id of 2 means 3 exit lanes.
                    return Approach.mRoundaboutMaxExitLaneId + 1;   // Exits are 0 based
                }
                return 0;
            }
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value, eAprItem.itExitlanes);
                    NotifyPropertyChanged("");
                }
            }
        }

        #endregion Properties

        #region Public methods
        public Boolean CheckAllowedForLightStatus()
        {
            // Negates NotAllowedForLightStatus, so true means the current light status allows the
            // action.
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }
        // Updates Dynamic Combo Values for Sign/Control form
        public override void UpdateAllDynamicComboValues()
        {
            base.UpdateAllDynamicComboValues();
        }

        // Updates the Delay and LOS columns on the Network Explorer
        public void UpdateDelays()
        {
            // A NodeId of 0 or less does nothing. Otherwise the node is looked up on the network,
            // and only TCUnsig nodes get the HCM calculation that refreshes the delay and LOS
            // fields read above.
            if (NodeId > 0)
            {
                TCNode node = ((TCNetwork)Network).NetNode(NodeId);
                {
                    if (node is TCUnsig)
                    {
                        SynUnsignalCalcHelper.PerformHCMCalc((TCUnsig)node);
                    }
                }
            }
        }
        #endregion Public methods
    }
}
