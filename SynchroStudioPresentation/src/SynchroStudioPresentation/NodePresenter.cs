/*
 * Presents one network node, or a multi-selection, as bindable properties of a property form,
 * mostly backed by the node's fields and its time plan. Getters resolve Node from NodeId. When no
 * single node is set, some getters merge the values of every id in MultipleNodes and report
 * "multiple" or null when those values differ. Setters pass a per-node lambda to
 * DoForEachSelectedNode, which opens a transaction around each node unless told not to. Timing
 * setters also check IsTimePlanUnlocked, and each setter raises one change notification at the
 * end. GetRefPhase fills _refPhaseArray, which maps combo positions to phase codes, so the
 * RefPhase setter depends on that array having been filled for the current node.
 */
namespace SynchroStudioPresentation;

using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.Collections.ObjectModel;

public partial class NodePresenter : PropFormPresenterBase
{
    /// <summary>
    /// Ids of the selected nodes in a multi-selection. DoForEachSelectedNode reads them only while
    /// NodeId is not positive, and the merging getters read them only while Node is null.
    /// </summary>
    public TIntegerValuesList MultipleNodes { get; } = new();

    public NodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
    {
    }

    /// <summary>
    /// Null when there is no single node, and also when the node's time plan is not a TSTimePlan,
    /// because of the "as" cast.
    /// </summary>
    public TSTimePlan? TimePlan => Node?.GetTimePlan() as TSTimePlan;

    /// <summary>
    /// A positive value selects single-node mode for DoForEachSelectedNode. Zero means the
    /// presenter works on MultipleNodes.
    /// </summary>
    public int NodeId { get; set; }

    public virtual TCNode? Node
    {
        // Network.nodes is indexed only for ids strictly between 0 and MAX_NODE_ID. For example,
        // NodeId 0 or NodeId equal to MAX_NODE_ID both yield null.
        get => NodeId > 0 && NodeId < GrapHelpUnitUnit.MAX_NODE_ID ? Network.nodes[NodeId] : null;
        set
        {
            // A node whose id is 0 or below, or equal to MAX_NODE_ID, is first stamped with the
            // presenter's current NodeId, so assigning it keeps that id. Assigning null resets
            // NodeId to 0.
            if (value is not null && (value.mNodeId <= 0 || value.mNodeId == GrapHelpUnitUnit.MAX_NODE_ID))
            {
                value.mNodeId = (short)NodeId;
            }
            NodeId = value?.mNodeId ?? 0;
        }
    }

    public short NetworkNodeId
    {
        get
        {
            // When no single node is selected this reports 0.
            return (short)(Node?.mNodeId ?? 0);
        }
        set
        {
            // A new number is applied only if it lies strictly between 0 and MAX_NODE_ID and
            // differs from NodeId. Otherwise the edit is dropped without any message.
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && CheckAllowedForLightStatus())
                {
                    bool newNodeValid = value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID;

                    if (newNodeValid && value != NodeId)
                    {
                        // The node is renumbered first, then the presenter is pointed at the node
                        // found under the new number. This keeps the Node getter resolving after
                        // the id change.
                        node.SetNodeData(value, SIM_DataTypeEnum.itNodeNumber);
                        Node = Network.NetNode(value);
                    }
                }
            });
            // One notification is raised for the whole selection rather than one per node.
            NotifyPropertyChanged("");
        }
    }

    #region atms controller id property
    public int ATMSControllerID
    {
        // Only TSSignal nodes carry a controller id. Any other node, or no node, reads as 0.
        get => Node is TSSignal ? Node.mATMSControllerID : 0;
        // The setter discards the value, so a write from the form changes nothing.
        set { }
    }

    public string ATMSImport
    {
        // Fixed captions. The empty setter ignores writes.
        get => "Import";
        set { }
    }

    public string ATMSExport
    {
        get => "Export";
        set { }
    }

    #endregion atms controller id property

    public string? Zone
    {
        get
        {
            // In a multi-selection the zone of the first node is taken, and the first differing
            // zone returns "multiple". For example, zones A, A, B give "multiple", while an empty
            // selection gives an empty string.
            if (Node is null)
            {
                string zone = string.Empty;
                for (var i = 0; i <= MultipleNodes.Count - 1; i++)
                {
                    int nodeId = MultipleNodes.GetListIntegerValue(i);
                    TCNode node = Network.NetNode(nodeId);
                    if (i == 0)
                    {
                        zone = node.mNodeZone;
                    }
                    else if (node.mNodeZone != zone)
                    {
                        return "multiple";
                    }
                }
                return zone;
            }
            else
                return Node.mNodeZone;
        }
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && CheckAllowedForLightStatus())
                {
                    // The "multiple" placeholder is never written back. Nodes whose zone already
                    // matches are skipped, so they get no undo entry or change flag.
                    if (value != "multiple" && node.mNodeZone != value)
                    {
                        // The undo snapshot is saved before the field changes, and the node is
                        // then flagged as having changed data.
                        Network.SaveForUndo(node.mNodeId);
                        node.mNodeZone = value;
                        node.AddToNodeCurrentChanges([ChangeEnumsSetEnum.NODE_DATA_IS_CHANGED]);
                    }
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public int XCoordinate
    {
        // 0 is reported when there is no single node, including in a multi-selection.
        get => Node is not null ? Node.mCNodePoint.x : 0;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && CheckAllowedForLightStatus())
                {
                    // The point is read into a local, its x is replaced, and the result goes
                    // through Network.MoveNetworkNode instead of being assigned straight to the
                    // node.
                    var p = node.mCNodePoint;
                    p.x = value;
                    Network.MoveNetworkNode(node.mNodeId, p);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public int YCoordinate
    {
        get => Node is not null ? Node.mCNodePoint.y : 0;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null)
                {
                    // Same move path as XCoordinate, with y replaced.
                    var p = node.mCNodePoint;
                    p.y = value;
                    Network.MoveNetworkNode(node.mNodeId, p);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public int ZCoordinate
    {
        get => Node is not null ? Node.mCNodePoint.z : 0;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null)
                {
                    // Elevation goes through SetNodeData with itElevation, not through
                    // MoveNetworkNode.
                    node.SetNodeData(value, SIM_DataTypeEnum.itElevation);
                }
            }); NotifyPropertyChanged("");
        }
    }

    public string? Description
    {
        get => Node is not null ? Node.description : string.Empty;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && CheckAllowedForLightStatus())
                {
                    // Unchanged descriptions are skipped, so no undo snapshot or change flag is
                    // recorded for them.
                    if (node.description != value)
                    {
                        Network.SaveForUndo(node.mNodeId);
                        node.description = value;
                        node.AddToNodeCurrentChanges([ChangeEnumsSetEnum.NODE_DATA_IS_CHANGED]);
                    }
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public int Controller
    {
        get
        {
            // Non-intersection nodes are ignored. The first intersection sets the type, and any
            // later intersection with a different type makes it MULTIPLE_CONTROLLER_TYPE. The
            // result is returned as a combo index.
            SynchroStudioCore.Common.SupportClasses.ControlTypeEnum controlType = SynchroStudioCore.Common.SupportClasses.ControlTypeEnum.NONE_CONTROLLER_TYPE;
            if (Node is null)
            {
                for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                {
                    int nodeId = MultipleNodes.GetListIntegerValue(i);
                    TCNode node = Network.NetNode(nodeId);

                    if (node is TCIntersection)
                    {
                        if (controlType == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                        {
                            controlType = node.GetControlType();
                        }
                        else if (controlType != node.GetControlType())
                        {
                            controlType = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                        }
                    }
                }
            }
            else if (Node is TCIntersection)
            {
                controlType = Node.GetControlType();
            }

            return GrapHelpUnitUnit.ControllerTypeToIndex(controlType);
        }
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && CheckAllowedForLightStatus())
                {
                    // Passing true to DoForEachSelectedNode stops it from opening its own
                    // transaction. UserRequestChangeController opens and closes one itself.
                    UserRequestChangeController(Network, value, node.mNodeId, this);
                }
            },
            true);
            NotifyPropertyChanged("");
        }
    }

    public ObservableCollection<ComboBoxStringItem> ControllerComboValues => _controllerComboValues;

    public string Cycle
    {
        get
        {
            // 0 means no signalized node was found and shows as "disabled". -1 means the cycles
            // differ and shows as "multiple". Stored cycles are in tenths, as the setter's factor
            // of 10 shows.
            int cycleLength = 0;
            if (Node is null)
            {
                for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                {
                    int nodeId = MultipleNodes.GetListIntegerValue(i);
                    TCNode node = Network.NetNode(nodeId);

                    if (node is TCSignal)
                    {
                        if (cycleLength == 0)
                        {
                            cycleLength = node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                        }
                        else if (cycleLength != node.GetTimePlan().timePlanScenario.mTimePlanCycle)
                        {
                            cycleLength = -1;
                        }
                    }
                }
            }
            else if (Node is TCSignal)
            {
                // A single signalized node reads its cycle directly. Other node types keep 0 and
                // show "disabled".
                cycleLength = Node.GetTimePlan().timePlanScenario.mTimePlanCycle;
            }

            if (cycleLength > 0)
                return GrapHelpUnitUnit.formatDecL(cycleLength, 1);
            else if (cycleLength == 0)
                return "disabled";
            else
                return "multiple";
        }
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                int n = 0;
                // Text that does not parse leaves n at 0, so nothing is written for that node.
                if (node is not null && float.TryParse(value, out var f))
                {
                    // Seconds are converted to tenths, rounding halves away from zero. For
                    // example, "60.25" gives 602.5, which becomes 603.
                    n = (int)(Math.Round((f * 10f), 0, MidpointRounding.AwayFromZero));
                    // The cycle is written only when n is above 3, the node has a time plan, the
                    // value differs from the current cycle, and the plan is unlocked.
                    if (n > 3 && timePlan is not null && n != timePlan.timePlanScenario.mTimePlanCycle)
                    {
                        if (IsTimePlanUnlocked(timePlan))
                            node.SetNodeData(n, SIM_DataTypeEnum.itCycle);
                    }
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public bool? LockTimings
    {
        get
        {
            // Three-state encoding: 0 means no signal, 1 means unlocked, 2 means locked and 3
            // means the selection is mixed. Each lock flag is converted to 0 or 1 and shifted up
            // by 1.
            int lockTimings = 0;
            if (Node is null)
            {
                for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                {
                    int nodeId = MultipleNodes.GetListIntegerValue(i);
                    TCNode node = Network.NetNode(nodeId);
                    if (node is TCSignal)
                    {
                        if (lockTimings == 0)
                        {
                            lockTimings = Convert.ToInt32(node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
                        }
                        else if (lockTimings != Convert.ToInt32(node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1)
                        {
                            lockTimings = 3;
                        }
                    }
                }
            }
            else if (Node is TCSignal)
            {
                lockTimings = Convert.ToInt32(Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
            }

            // Both 0 and 3 map to null, so a selection without signals and a mixed selection look
            // the same in the form.
            if (lockTimings == 2) //true
            {
                return true;
            }
            else if (lockTimings == 1) //false
            {
                return false;
            }
            else
            {
                return null;
            }
        }
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                // A null value, the indeterminate state, writes nothing. This setter deliberately
                // skips IsTimePlanUnlocked, since it is the switch that unlocks the plan.
                if (node is not null && value.HasValue)
                {
                    node.SetNodeData(Convert.ToInt32(value.Value), SIM_DataTypeEnum.itFixed);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public string OptCycle
    {
        get => "Optimize";
        set { }
    }

    public string OptSplits
    {
        get => "Optimize";
        set { }
    }

    public int ActCycle
    {
        // The average actuated cycle for a signalized node. Otherwise 0.
        get => Node is TCSignal && TimePlan is not null ? TimePlan.GetAvarageActCycle() : 0;
        set { }
    }

    public int NatCycle
    {
        // The natural cycle stored in the scenario for a signalized node. Otherwise 0.
        get => Node is TCSignal && TimePlan is not null ? TimePlan.timePlanScenario.mNaturalCycle : 0;
        set { }
    }

    public virtual string MaxVC
    {
        get
        {
            // With no single node the result is empty. A node that has neither a time plan nor
            // unsignalized type keeps vc at 0 and shows "0.00".
            if (Node is not null)
            {
                double vc = 0d;
                if (TimePlan is not null)
                {
                    vc = TimePlan.findMaxVC();
                }
                else if (Node is TCUnsig unsig)
                {
                    vc = SynchroStudioCore.Synchro.Helpers.SynUnsignalCalcHelper.findMaxVC(unsig);
                }

                // 9999 or more is shown as "Error" instead of a ratio.
                if (vc >= 9999)
                {
                    return "Error";
                }
                // Banker's rounding to two places. For example, 0.125 becomes 0.12.
                return Math.Round(vc, 2, MidpointRounding.ToEven).ToString("F2");
            }
            return string.Empty;
        }
        set { }
    }

    public virtual string IntDelay
    {
        get
        {
            if (Node is not null)
            {
                double los = 0d;
                if (TimePlan is not null)
                {
                    // This path requires the node to be a TSSignal whenever TimePlan is not null.
                    TSSignal signal = (TSSignal)Node;
                    // GetIntLOS writes the delay into los through the ref argument. Its returned
                    // string is not used here, though IntLOS uses it.
                    signal.GetIntLOS(ref los);
                    if (los >= 9999)
                    {
                        return "Error";
                    }
                    var res = Math.Round(los, 1, MidpointRounding.ToEven);
                    return res.ToString("F1");
                }
                else if (Node is TCUnsig unsignal)
                {
                    // Only two-way and all-way stop types report the stored node delay. Any other
                    // unsignalized type shows an empty string.
                    switch (unsignal.UNS_IntType)
                    {
                        case eUnsigType.u2WayNS:
                        case eUnsigType.u2WayEW:
                        case eUnsigType.uAllWay:
                            los = ((TCUnsig)Node).mNodeDelay;
                            return GrapHelpUnitUnit.FormatFloatE(los, 1);
                        default:
                            return string.Empty;
                    }
                }
            }
            return string.Empty;
        }
        set { }
    }

    public virtual string IntLOS
    {
        get
        {
            if (Node is not null)
            {
                double los = 0d;
                if (TimePlan is not null)
                {
                    TSSignal signal = (TSSignal)Node;
                    // For a signalized node, the level-of-service string comes straight from
                    // GetIntLOS. The delay written into los is ignored.
                    return signal.GetIntLOS(ref los);
                }
                else if (Node is TCUnsig unsignal)
                {
                    switch (unsignal.UNS_IntType)
                    {
                        case eUnsigType.u2WayNS:
                        case eUnsigType.u2WayEW:
                        case eUnsigType.uAllWay:
                            los = ((TCUnsig)Node).mNodeDelay;
                            // For the stop types, the stored delay is turned into a
                            // level-of-service letter by DoHCMUnsLos.
                            return SynReportUnit.SynReportUnitUnit.DoHCMUnsLos(los);
                        default:
                            return string.Empty;
                    }
                }
            }

            return string.Empty;
        }
        set { }
    }

    public string ICU
    {
        get
        {
            // A total of 9999 or more is shown as "Error". Otherwise it is rounded to two places
            // with banker's rounding.
            if (Node is not null && Node is TCIntersection inter)
            {
                if (inter.ICUTotal >= 9999)
                {
                    return "Error";
                }
                else
                {
                    return Math.Round(inter.ICUTotal, 2, MidpointRounding.ToEven).ToString("F2");
                }
            }
            else
                return string.Empty;
        }
        set { }
    }

    public string ICULOS
    {
        // An empty string is returned for non-intersections. Otherwise the ICU total is mapped to
        // its level through ICULos.
        get => Node is TCIntersection inter ? SynchroStudioCore.Synchro.Models.SynNodeSModel.ICULos(inter.ICUTotal) : string.Empty;
        set { }
    }

    public int Offset
    {
        // Actuated plans, and nodes without a time plan, show an offset of 0.
        get => TimePlan is not null && !TimePlan.TimePlanControlTypeIsActuated() ? TimePlan.GetTimePlanOffset() : 0;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && timePlan is not null && IsTimePlanUnlocked(timePlan))
                {
                    node.SetNodeData(value, SIM_DataTypeEnum.itOffset);
                }
            }
            );
            NotifyPropertyChanged("");
        }
    }

    public int RefTo
    {
        get
        {
            if (Node is TCSignal && TimePlan is not null && !TimePlan.TimePlanControlTypeIsActuated())
            {
                // The reference position enum is exposed as its integer value for the combo.
                // Actuated plans show 0.
                return (int)TimePlan.timePlanScenario.RefPos;
            }
            return 0;
        }
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && timePlan is not null && IsTimePlanUnlocked(timePlan))
                {
                    node.SetNodeData(value, SIM_DataTypeEnum.itRefPos);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public ObservableCollection<ComboBoxStringItem> RefPhaseComboValues => _refPhaseComboValues;

    public int RefPhase
    {
        // The getter calls GetRefPhase(false). This refreshes _refPhaseArray without touching the
        // combo items and returns the position of the stored reference phase.
        get => Node is TCSignal && TimePlan is not null && !TimePlan.TimePlanControlTypeIsActuated() ? GetRefPhase(false) : 0;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                // Writes are suppressed while GetRefPhase(true) is rebuilding the list. value is a
                // combo position, translated through _refPhaseArray into the phase code that is
                // stored, for example 206 for a phase pair.
                if (node is not null && timePlan is not null && !_isRefComboInitializing && IsTimePlanUnlocked(timePlan))
                {
                    node.SetNodeData(_refPhaseArray[value], SIM_DataTypeEnum.itRefPhase);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public int CoordinationMode
    {
        // The coordination mode enum is exposed as its integer value. It matches the Value fields
        // that LoadCoordModeCombo assigns (0, 1 and, for custom, 2).
        get => Node is TCSignal && TimePlan is not null ? (int)TimePlan.GetCoordinationMode() : 0;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && timePlan is not null && IsTimePlanUnlocked(timePlan))
                {
                    node.SetNodeData(value, SIM_DataTypeEnum.itCoordinationMode);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public ObservableCollection<ComboBoxStringItem> CoordModeComboValues => _coordModeComboValues;

    public bool Master
    {
        // True only for a non-actuated signalized plan whose first node is flagged as master.
        get => Node is TCSignal && TimePlan is not null && !TimePlan.TimePlanControlTypeIsActuated() && TimePlan.mFirstNodeIsMaster;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && timePlan is not null && IsTimePlanUnlocked(timePlan))
                {
                    // The boolean is passed to SetNodeData as 0 or 1.
                    node.SetNodeData(Convert.ToInt32(value), SIM_DataTypeEnum.itMasterInt);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public int Yield
    {
        // Actuated plans show 0.
        get => Node is TCSignal && TimePlan is not null && !TimePlan.TimePlanControlTypeIsActuated() ? (int)TimePlan.timePlanScenario.YieldPoint : 0;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && timePlan is not null && IsTimePlanUnlocked(timePlan))
                {
                    node.SetNodeData(value, SIM_DataTypeEnum.itYield);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public bool FlashDontWalk
    {
        // The stored flag is converted with Convert.ToBoolean, so any nonzero value reads as true.
        get => Node is TCSignal && TimePlan is not null && Convert.ToBoolean(TimePlan.timePlanScenario.mFlashDontWalk);
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && timePlan is not null && IsTimePlanUnlocked(timePlan))
                {
                    node.SetNodeData(Convert.ToInt32(value), SIM_DataTypeEnum.itFlashDontWalk);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public bool StopInWalk
    {
        get => Node is TCSignal && TimePlan is not null && Convert.ToBoolean(TimePlan.timePlanScenario.mStopInWalk);
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && timePlan is not null && IsTimePlanUnlocked(timePlan))
                {
                    node.SetNodeData(Convert.ToInt32(value), SIM_DataTypeEnum.itStopInWalk);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public bool NoReactionDelayOnYellow
    {
        get => Node is TCSignal && TimePlan is not null && Convert.ToBoolean(TimePlan.timePlanScenario.mNoReactionDelayOnYellow);
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null && timePlan is not null && IsTimePlanUnlocked(timePlan))
                {
                    node.SetNodeData(Convert.ToInt32(value), SIM_DataTypeEnum.itNoReactionDelayOnYellow);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public int ActCycle90
    {
        // ActCycle90 through ActCycle10 read slots 5 down to 1 of actCycles. Slot 0 is not
        // exposed.
        get => Node is TCSignal && TimePlan is not null ? TimePlan.actCycles[5] : 0;
        set { }
    }

    public int ActCycle70
    {
        get => Node is TCSignal && TimePlan is not null ? TimePlan.actCycles[4] : 0;
        set { }
    }

    public int ActCycle50
    {
        get => Node is TCSignal && TimePlan is not null ? TimePlan.actCycles[3] : 0;
        set { }
    }

    public int ActCycle30
    {
        get => Node is TCSignal && TimePlan is not null ? TimePlan.actCycles[2] : 0;
        set { }
    }

    public int ActCycle10
    {
        get => Node is TCSignal && TimePlan is not null ? TimePlan.actCycles[1] : 0;
        set { }
    }

    public int InRadius
    {
        // Circle radii, lane count and speed have no light-status check in their lambdas.
        // DoForEachSelectedNode still returns early when light status forbids edits.
        get => Node is not null ? Node.mCircleInsideRadius : 0;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null)
                {
                    node.SetNodeData(value, SIM_DataTypeEnum.itInRad);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public int OutRadius
    {
        get => Node is not null ? Node.mCircleOutsideRadius : 0;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null)
                {
                    node.SetNodeData(value, SIM_DataTypeEnum.itOutRad);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public int CircLanes
    {
        get => Node is not null ? Node.mCircleLanesNumber : 0;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null)
                {
                    node.SetNodeData(value, SIM_DataTypeEnum.itNLanes);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public int Speed
    {
        get => Node is not null ? Node.nodeScenario.circspeed : 0;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null)
                {
                    node.SetNodeData(value, SIM_DataTypeEnum.itCircSpeed);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public SynchroStudioCore.Common.SynchroColor InColor
    {
        // Black is reported when there is no single node.
        get => Node is not null ? Node.inColor : SynchroStudioCore.Common.SynchroColor.Black;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null)
                {
                    node.SetNodeData(value.ToInt(), SIM_DataTypeEnum.itColor);
                }
            });
            NotifyPropertyChanged("");
        }
    }

    public bool Transparent
    {
        // The color value 0x00FFFFFE marks a node as transparent.
        get => Node is not null && Node.inColor.ToInt() == 0x00FFFFFE;
        set
        {
            DoForEachSelectedNode((node, timePlan) =>
            {
                if (node is not null)
                {
                    if (!value)
                    {
                        // Clearing transparency always sets green. It does not restore whatever
                        // color the node had before.
                        node.SetNodeData(SynchroStudioCore.Common.SynchroColor.Green.ToInt(), SIM_DataTypeEnum.itColor);
                    }
                    else
                    {
                        node.SetNodeData(0x00FFFFFE, SIM_DataTypeEnum.itColor);
                    }
                }
            });
            NotifyPropertyChanged("");
        }
    }
    #region PropFormPresenterBase Method

    public void UpdateControllerValues()
    {
        // A multi-selection shows one more controller row than a single node does. Rows are added
        // at the end from INDEX_TO_CONTROLLER_TYPE, or trimmed from the end, so existing items
        // stay in place.
        var viewController = Node is null ? GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER + 1 : GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER;

        for (int i = _controllerComboValues.Count; i <= viewController - 1; i++)
        {
            ControlTypeEnum ct = GrapHelpUnitUnit.INDEX_TO_CONTROLLER_TYPE[i];
            // Each row's Value is its index, which the Controller getter and
            // UserRequestChangeController use to map back to a type.
            _controllerComboValues.Add(new ComboBoxStringItem() { Name = GrapHelpUnitUnit.CONTROLLER_TYPE_SHORT_STRINGS[(int)(byte)ct], Value = i });
        }
        while (viewController < _controllerComboValues.Count)
        {
            _controllerComboValues.RemoveAt(_controllerComboValues.Count - 1);
        }
    }

    private int GetRefPhase(bool updateComboList)
    {
        // GetRefPhase walks phases 1 to 32 and gives each existing phase one entry. A ring-1 phase
        // also gets entries pairing it with up to four phases found by DynamicPhaseId, coded as
        // phase*100 + partner. For example, phase 2 paired with 6 becomes 206.
        int newRef = 0;
        int node_number = 0;
        int phaseCount = 0;
        int phase1 = 0;
        TSTimePlan currTimePlan;
        int i = 0;
        int selIdx = 0;
        int phase2 = 0;
        bool refFound = false;
        TCNode LocalInt;
        string s = string.Empty;

        refFound = false;
        // The node is looked up by NodeId, so callers must already have a single node with a time
        // plan.
        LocalInt = Network.NetNode(NodeId);
        currTimePlan = (TSTimePlan)LocalInt.GetTimePlan();
        selIdx = 0;
        newRef = 0;
        if (updateComboList)
        {
            // The flag blocks RefPhase writes until the list is rebuilt and cleared again at the
            // end.
            _isRefComboInitializing = true;
            _refPhaseComboValues.Clear();
        }

        for (i = 1; i <= 32; i++)
        {
            if (currTimePlan.timePlanScenario.mTimePlanPhases[i] is not null)
            {
                if (i == currTimePlan.GetRefPhaseOld())
                {
                    refFound = true;
                    selIdx = newRef;
                }
                node_number = LocalInt.mNodeId;
                s = $"{GrapHelpUnitUnit.dStr(i)} - {currTimePlan.PhaseStr(i, ref node_number)}";

                // The combo position (newRef) maps to the phase code, and the RefPhase setter
                // reads it back through this array.
                _refPhaseArray[newRef] = i;
                if (updateComboList)
                {
                    _refPhaseComboValues.Add(new ComboBoxStringItem() { Name = s, Value = newRef });
                }

                newRef++;

                // Only ring-1 phases get pair entries.
                if (currTimePlan.timePlanScenario.mTimePlanRings[i] == 1)
                {
                    phase1 = currTimePlan.timePlanScenario.mTimePlanBarriers[i];

                    for (phaseCount = 1; phaseCount <= 4; phaseCount++)
                    {
                        phase2 = currTimePlan.DynamicPhaseId(phase1, 2, phaseCount);

                        // A partner id of 0 ends the search for this phase.
                        if (phase2 == 0)
                            break;

                        node_number = LocalInt.mNodeId;
                        s = GrapHelpUnitUnit.dStr(i) + "+" + GrapHelpUnitUnit.dStr(phase2) + " - " + currTimePlan.PhaseStr(i, ref node_number) + " " + currTimePlan.PhaseStr(phase2, ref node_number);

                        // A pair matches the stored reference when its combined code equals it.
                        // For example, i=2 and phase2=6 match a stored 206.
                        if (((i * 100) + phase2) == currTimePlan.GetRefPhaseOld())
                        {
                            refFound = true;
                            selIdx = newRef;
                        }

                        _refPhaseArray[newRef] = (i * 100) + phase2;

                        if (updateComboList)
                        {
                            _refPhaseComboValues.Add(new ComboBoxStringItem() { Name = s, Value = newRef });
                        }

                        newRef++;
                    }
                }
            }
        }

        // A stored reference that matched no entry is appended as "Unassigned" and selected, so
        // the combo still shows the stored value.
        if (!refFound)
        {
            // add the current junk
            if (currTimePlan.GetRefPhaseOld() >= 100)
                s = GrapHelpUnitUnit.dStr(currTimePlan.GetRefPhaseOld() / 100) + "+" + GrapHelpUnitUnit.dStr(currTimePlan.GetRefPhaseOld() % 100) + " - Unassigned";
            else
                s = GrapHelpUnitUnit.dStr(currTimePlan.GetRefPhaseOld()) + " - Unassigned";

            selIdx = newRef;
            _refPhaseArray[newRef] = currTimePlan.GetRefPhaseOld();

            if (updateComboList)
            {
                _refPhaseComboValues.Add(new ComboBoxStringItem() { Name = s, Value = newRef });
            }

            newRef++;
        }

        if (updateComboList)
        {
            _isRefComboInitializing = false;
        }

        // Actuated plans always report position 0, even though the list is still built.
        return currTimePlan.TimePlanControlTypeIsActuated() ? 0 : selIdx;
    }

    public void LoadRefCombo()
    {
        if (TimePlan is not null)
        {
            GetRefPhase(true);
        }
    }

    public void LoadCoordModeCombo()
    {
        // Fixed and Float are added once. Custom is added as the third item only while the plan is
        // custom and removed otherwise, so item Values stay 0, 1 and 2.
        if (CoordModeComboValues.Count == 0)
        {
            CoordModeComboValues.Add(new ComboBoxStringItem() { Name = "Fixed", Value = 0 });
            CoordModeComboValues.Add(new ComboBoxStringItem() { Name = "Float", Value = 1 });
        }

        var LocalInt = Network.NetNode(NodeId);
        // Nothing more is done if NetNode returns null for the current NodeId.
        if (LocalInt is null)
        {
            return;
        }
        var currTimePlan = (TSTimePlan)LocalInt.GetTimePlan();

        if (currTimePlan is not null)
        {
            if (currTimePlan.GetCoordinationMode() == eCoordinationMode.cmCustom)
            {
                if (CoordModeComboValues.Count < 3)
                {
                    CoordModeComboValues.Add(new ComboBoxStringItem() { Name = "Custom", Value = 2 });
                }
            }
            else
            {
                if (CoordModeComboValues.Count > 2)
                {
                    CoordModeComboValues.RemoveAt(CoordModeComboValues.Count - 1);
                }
            }
        }
    }

    public bool CheckAllowedForLightStatus()
    {
        // Same gate that DoForEachSelectedNode applies to the whole operation.
        return !NetworkUnitUnit.NotAllowedForLightStatus();
    }

    public bool IsTimePlanUnlocked(TSTimePlan timePlan)
    {
        // Each call on a locked plan adds an error entry. In a multi-selection that means one
        // entry per locked node.
        if (timePlan.timePlanScenario.mTimePlanIsLocked)
        {
            Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE);
            return false;
        }
        return true;
    }

    public void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action, bool controllerChanged = false)
    {
        // When light status forbids edits, no action runs and no transaction is opened.
        if (NetworkUnitUnit.NotAllowedForLightStatus())
        {
            return;
        }

        // The count of selected ids, replaced by 1 when a single node is set, so one pass uses
        // NodeId.
        int count = MultipleNodes.Len();

        if (NodeId > 0)
        {
            count = 1;
        }

        for (var i = 0; i < count; i++)
        {
            int nodeId;
            if (NodeId > 0)
            {
                nodeId = NodeId;
            }
            else
            {
                nodeId = MultipleNodes.GetListIntegerValue(i);
            }

            var node = Network.NetNode(nodeId);

            // Each node gets its own transaction unless controllerChanged is set, in which case
            // the action manages the transaction itself.
            if (!controllerChanged)
            {
                Network.BeginTrans(true);
            }
            // The action receives the node and its time plan cast to TSTimePlan.
            action.Invoke(Network.NetNode(nodeId), (TSTimePlan)node.GetTimePlan());
            if (!controllerChanged)
            {
                Network.EndTrans(new SetOf<EFlagsEnum>());
            }
        }
    }

    public int CheckHCMCycleLength(string strCycleLen)
    {
        var n = -1;
        // Text that does not parse returns -1.
        if (float.TryParse(strCycleLen, out var f))
        {
            // Converts seconds to tenths, rounding halves away from zero, then clamps to the HCM
            // range in tenths. For example, "45.06" becomes 451 if that is within the range.
            n = (int)(Math.Round(f * 10f, 0, MidpointRounding.AwayFromZero));
            if (n < SynchroStudioCore.Common.Constants.CommonConstants.HCM_CYCLE_LENGTH_MIN_X10)
            {
                n = SynchroStudioCore.Common.Constants.CommonConstants.HCM_CYCLE_LENGTH_MIN_X10;
            }
            else if (n > SynchroStudioCore.Common.Constants.CommonConstants.HCM_CYCLE_LENGTH_MAX_X10)
            {
                n = SynchroStudioCore.Common.Constants.CommonConstants.HCM_CYCLE_LENGTH_MAX_X10;
            }
        }
        return n;
    }

    private static void UserRequestChangeController(TSNetwork aNet, int aData, int aNodeNumber, NodePresenter Presenter)
    {
        TSTimePlan? tp = null;
        TCNode? LocalInt = null;
        ControlTypeEnum newControllerType = default;

        // The local function uses tp, LocalInt and newControllerType, which are assigned before it
        // is called below.
        void ChangeControllerType()
        {
            aNet.BeginTrans(true);
            // Only indexes below CONTROLLER_TYPE_ROW_NUMBER change the type. The extra
            // multi-selection row only refreshes the node and closes the transaction.
            if (aData < GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER)
            {
                // A locked time plan logs the locked-timings error instead of changing the type.
                // Only signalized or unsignalized nodes are changed.
                if (tp is not null && tp.timePlanScenario.mTimePlanIsLocked)
                {
                    aNet.project.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE);
                }
                else if (LocalInt is TCSignal || LocalInt is TCUnsig)
                {
                    aNet.ChangeNodeControlType(aNodeNumber, newControllerType, true);
                }
            }

            var flags = new SynchroStudioCore.Common.SupportClasses.SetOf<EFlagsEnum>();

            // For a single-node presenter, Node is reassigned from the network so NodeId follows
            // whatever NetNode now returns for that number.
            if (Presenter.NodeId != 0)
            {
                Presenter.Node = aNet.NetNode(aNodeNumber);
            }
            // The transaction opened above is closed with empty flags on every path, including the
            // locked and ignored cases.
            aNet.EndTrans(flags);
        }

        LocalInt = aNet.NetNode(aNodeNumber);
        tp = (TSTimePlan)LocalInt.GetTimePlan();

        newControllerType = GrapHelpUnitUnit.IndexToControllerType(aData);

        ChangeControllerType();
    }

    /// <summary>
    /// Rebuilds the controller, reference phase and coordination mode combos in that order. The
    /// reference combo is rebuilt only when a time plan exists.
    /// </summary>
    public override void UpdateAllDynamicComboValues()
    {
        UpdateControllerValues();
        LoadRefCombo();
        LoadCoordModeCombo();
    }
    #endregion PropFormPresenterBase Method forms calling method
    #region Helper method

    /// <summary>
    /// Recalculation runs only for a single node that is an intersection. Natural cycles, network
    /// MOEs and ICU are computed first, and the HCM calculation is added for unsignalized nodes.
    /// </summary>
    public void UpdateDelays()
    {
        if (NodeId > 0)
        {
            var node = Network.NetNode(NodeId);
            if (node is TCIntersection)
            {
                Network.CalcNatCycs(NodeId);
                Network.CalcNetMOEs(NodeId);
                SynchroStudioCore.Synchro.Models.SynNodeSModel.PerformICUCalc((TCIntersection)node);
                if (node is TCUnsig ts)
                {
                    SynchroStudioCore.Synchro.Helpers.SynUnsignalCalcHelper.PerformHCMCalc(ts);
                }
            }
        }
    }
    #endregion Helper method

    #region private 
    /// <summary>
    /// Set only while GetRefPhase(true) rebuilds the reference list. The RefPhase setter checks it.
    /// </summary>
    private bool _isRefComboInitializing;
    /// <summary>
    /// Maps reference-combo positions to phase codes, either a phase id or phase*100 + partner. It
    /// is refilled by every GetRefPhase call.
    /// </summary>
    private int[] _refPhaseArray = new int[100];
    /// <summary>
    /// Controller rows, grown or trimmed at the end by UpdateControllerValues.
    /// </summary>
    private ObservableCollection<ComboBoxStringItem> _controllerComboValues = new ObservableCollection<ComboBoxStringItem>();
    /// <summary>
    /// Reference phase rows, cleared and rebuilt by GetRefPhase(true).
    /// </summary>
    private ObservableCollection<ComboBoxStringItem> _refPhaseComboValues = new ObservableCollection<ComboBoxStringItem>();
    /// <summary>
    /// Coordination mode rows: Fixed and Float, plus Custom while the current plan is custom.
    /// </summary>
    private ObservableCollection<ComboBoxStringItem> _coordModeComboValues = new ObservableCollection<ComboBoxStringItem>();

    #endregion private
}
