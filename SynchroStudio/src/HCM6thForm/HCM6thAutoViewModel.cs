/*
 * Exposes one signalized lane group's HCM 6th Edition inputs and results as bindable properties
 * for a property form. Values are read from the lane group, its approach, the time plan's phase
 * objects and the signal node's HCM calculation arrays. Phase-based properties locate the lane
 * group's prime phase through the signal node's GetPrimePhaseId and then read or write that phase.
 * Each editable setter first consults CheckTimingsLocked. When it goes ahead, it wraps the change
 * in a node-network transaction with an undo snapshot, flags a timing or volume change on the
 * node, and raises a property-changed notification. Result properties index the calculation arrays
 * by the movement number that GetMovementIndex derives from the lane group's position among the
 * local approaches.
 */
using SynchroStudio.Synchro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using AdditionalClasses;
using CommonConstants;
using GrapHelpUnit;
using SynchroStudio.Models.V12.Core;
using ErrorLogFrm;
using HCM6thSignalSupport;
using SynApproachsUnit;
using SynNodeSUnit;
using SynPhasesUnit;
using SynTIAIntegrationDM;
using static CommonConstants.CommonConstantsUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static HCM6thSignalSupport.HCM6thSignalSupportUnit;


namespace HCM6thForm
{
    /// <summary>
    /// Most getters fall back to 0, false, an empty string, an empty SIM_Overridable or NOT_DEFINED
    /// when LaneGroup is null, so bindings read a neutral value whenever no lane group is set.
    /// </summary>
    public class HCM6thAutoViewModel : PropFormViewModel
    {
        /// <summary>
        /// The as cast yields null when Node is not a TSSignal; members below that dereference
        /// SignalNode assume a signal node.
        /// </summary>
        public SynNodeSUnit.TSSignal SignalNode => Node as SynNodeSUnit.TSSignal;

        /// <summary>
        /// Computed by the integration module from the current lane group, or 0 without one; the
        /// empty setter discards any assignment.
        /// </summary>
        public int FutureVolume
        {
            get
            {
                return LaneGroup != null ? SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup) : 0;
            }    
            set { }
        }


        /// <summary>
        /// Indexes TURN_TYPE_STRINGS with the enum value of the lane group's turn type. A
        /// prohibited turn type, like a missing lane group, yields an empty string, and
        /// OpposingRightTurnLaneInfluence reads that as "no turn type".
        /// </summary>
        public string TurnType
        {
            get
            {
                if (LaneGroup != null)
                {
                    SIM_TurnTypeEnum turnType = SignalNode.GetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection);
                    if (turnType != SIM_TurnTypeEnum.PROHIB_TURN_TYPE)
                    {
                        return TURN_TYPE_STRINGS[(int)turnType];
                    }
                }
                return String.Empty;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    // Opens a transaction and snapshots the node for undo before the change, so
                    // the undo record holds the old value; EndTrans closes the same transaction
                    // after the change flag is added. The other setters follow this same order.
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    SignalNode.SetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, value);
                    // dirTiming marks the node's timing data as changed; inputs that feed the
                    // volume side of the analysis use dirVol instead.
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Filled by UpdateTurnTypeComboValues with either the left/U-turn list or the right-turn
        /// list. The same instance is kept throughout, so bound controls receive Clear and Add
        /// notifications rather than a new collection.
        /// </summary>
        private ObservableCollection<String> _turnTypeComboValues = new ObservableCollection<string>();
        public ObservableCollection<String> TurnTypeComboValues => _turnTypeComboValues;

        public string ProtectedPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Uses the approach object linked to the lane group and falls back to the
                    // node's approach array, indexed by approach id, when LaneGroupApproach
                    // returns null.
                    TCApproach laneGroupApproach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    if (laneGroupApproach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        TSLaneGroup primeLaneGroup = null;
                        // Row 0 of primePhaseIds is read as the protected phase numbers and row 1
                        // as the permitted ones, up to four each; the other ref arguments are
                        // scratch outputs that are not used here.
                        int[,] primePhaseIds = new int[2, 4];
                        SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                        bool phaseFound = false;
                        SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                        // EncodePhaseStr turns row 0 into display text with a space separator; a
                        // result of "0" stands for no phase and is shown as an empty cell.
                        var protectedPhaseString = GrapHelpUnitUnit.EncodePhaseStr(primePhaseIds.GetRow<int>(0), " ");
                        if (protectedPhaseString == "0")
                        {
                            protectedPhaseString = string.Empty;
                        }
                        return protectedPhaseString;
                        }
                }
                return string.Empty;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    int[] phases = new int[4];
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    GrapHelpUnitUnit.DecodePhaseStr(value, ref phases);
                    // DecodePhaseStr has filled the four-slot array from the typed text. SetPhases
                    // takes it as the new protected set and passes the scenario's current
                    // permitted row (row 1 of mControlPhaseIds) through unchanged.
                    LaneGroup.SetPhases(phases, LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow<int>(1), false);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        public string PermittedPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCApproach laneGroupApproach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    if (laneGroupApproach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        TSLaneGroup primeLaneGroup = null;
                        int[,] primePhaseIds = new int[2, 4];
                        SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                        bool phaseFound = false;
                        SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                        // Same lookup as ProtectedPhase, but it encodes row 1, the permitted
                        // phases; "0" again becomes an empty string.
                        var permittedPhaseString = GrapHelpUnitUnit.EncodePhaseStr(primePhaseIds.GetRow<int>(1), " ");
                        if (permittedPhaseString == "0")
                        {
                            permittedPhaseString = string.Empty;
                        }
                        return permittedPhaseString;
                    }
                }
                return string.Empty;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    int[] phases = new int[4];
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    GrapHelpUnitUnit.DecodePhaseStr(value, ref phases);
                    // Mirror of ProtectedPhase: the scenario's current protected row 0 is kept,
                    // and the decoded phases replace the permitted set.
                    LaneGroup.SetPhases(LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow<int>(0), phases, false);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        public bool LaggingPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    TSLaneGroup primeLaneGroup = null;
                    int[,] primePhaseIds = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaseFound = false;
                    int lngrpApproach = LaneGroup.mLaneGroupApproachId;
                    int primePhaseID = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                    TCPhase cp = null;
                    // The phase object is looked up only when GetPrimePhaseId reports a match with
                    // a positive id; otherwise cp stays null and the getter returns false.
                    if (phaseFound && primePhaseID > 0)
                    {  // Return a pointer to the phase.
                        cp = Node.GetTimePlan().GetCPhaseObject(primePhaseID);
                    }
                    // Also requires a nonzero approach id and a time-plan phase entry at that
                    // approach index before asking the time plan whether the prime phase lags.
                    if (cp != null && lngrpApproach != 0 && Node.GetTimePlan().timePlanScenario.mTimePlanPhases[lngrpApproach] != null)
                    {
                        return Node.GetTimePlan().GetLagging(primePhaseID);
                    }
                }
                return false;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    TSLaneGroup primeLaneGroup = null;
                    int[,] primePhaseIds = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaseFound = false;
                    // Here the transaction opens before the phase lookup, so it is opened and
                    // closed even when no phase object is found.
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    int primephase = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                    TSPhase cpPhase = Node.GetTimePlan().GetPhaseObject(primephase);
                    if (cpPhase != null)
                    {
                        // Convert.ToInt32 maps the bool to 1 or 0 for the itLagging phase item.
                        cpPhase.SetPhaseData(Convert.ToInt32(value), ePhItem.itLagging, false);
                    }
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }

        public int OpposingRightTurnLaneInfluence
        {
            get
            {
                // Only directions ordered before LN_THRU_3 qualify. TurnType is read through its
                // property, so a prohibited or missing turn type gives an empty string and falls
                // through to 0.
                if (LaneGroup != null && LaneGroup.mLaneGroupDirection < DirectionEnum.LN_THRU_3)
                {
                    string ourTurnType = TurnType;
                    string[] nonRightTurnsStrings = { "Prot", "Split" };
                    // For thrus and other turn types (nonRightTurnTypes) that aren't protected or split return the influence value
                    if (ourTurnType != String.Empty && !nonRightTurnsStrings.Contains(ourTurnType))
                    {
                        // The shown value is the inverse of the stored flag:
                        // mHCM6thRightTurnLaneInfluence true gives 0, false gives 1.
                        return LaneGroup.laneGroupScenario.mHCM6thRightTurnLaneInfluence == true ? 0 : 1;
                    }
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    // Stored as a lane-group data item and flagged as a volume change, not a
                    // timing change.
                    LaneGroup.SetData(value, eLGItem.itHCM6thRightTurnInfluence);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Read from the prime phase's mVehicleExtension10 through GetPhaseObject; 0 when the lane
        /// group has no phase object.
        /// </summary>
        public int PassageTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase cp = GetPhaseObject();
                    if (cp != null)
                    {
                        return cp.mVehicleExtension10;
                    }
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    TSLaneGroup primeLaneGroup = null;
                    int[,] primePhaseIds = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaseFound = false;
                    // This inline lookup has no phaseable-approach check; the phase is fetched
                    // whenever a prime phase with a positive id is found.
                    int primephaseID = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                    TCPhase cp = null;
                    if (phaseFound && primephaseID > 0)
                    {
                        cp = Node.GetTimePlan().GetCPhaseObject(primephaseID); };
                    if (cp != null)
                    {
                        // The transaction opens only once a phase exists, so a lane group without
                        // a prime phase changes nothing and raises no notification.
                        Node.GetNodeNet().BeginTrans(true);
                        Node.SaveForUndo();
                        // itMaxExt10 is the phase item paired with the mVehicleExtension10 field
                        // that the getter reads.
                        cp.SetPhaseData(value, ePhItem.itMaxExt10, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        Node.GetNodeNet().EndTrans();
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Read from the prime phase's mPhaseMinGreen; the setter writes the itMinGreen item with
        /// the same guarded lookup as PassageTime.
        /// </summary>
        public int MinimumGreen
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase cp = GetPhaseObject();
                    if (cp != null)
                    {
                        return cp.mPhaseMinGreen;
                    }
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    TSLaneGroup primeLaneGroup = null;
                    int[,] primePhaseIds = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaseFound = false;
                    int primePhaseID = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                    TCPhase cp = null;
                    if (phaseFound && primePhaseID > 0)
                    {
                        cp = Node.GetTimePlan().GetCPhaseObject(primePhaseID); };
                    if (cp != null)
                    {
                        Node.GetNodeNet().BeginTrans(true);
                        Node.SaveForUndo();
                        cp.SetPhaseData(value, ePhItem.itMinGreen, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        Node.GetNodeNet().EndTrans();
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Maximum split of the prime phase; MaximumGreen is derived from it, so a change here also
        /// shifts that value.
        /// </summary>
        public int MaximumSplit
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase cp = GetPhaseObject();
                    if (cp != null)
                    {
                        return cp.fmaxSplit;
                    }
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    TSLaneGroup primeLaneGroup = null;
                    int[,] primePhaseIds = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaseFound = false;
                    int primePhaseID = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                    TCPhase cp = null;
                    if (phaseFound && primePhaseID > 0)
                    {
                        cp = Node.GetTimePlan().GetCPhaseObject(primePhaseID); };
                    if (cp != null)
                    {
                        Node.GetNodeNet().BeginTrans(true);
                        Node.SaveForUndo();
                        cp.SetPhaseData(value, ePhItem.itmaxSplit, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        Node.GetNodeNet().EndTrans();
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Derived, not stored: the prime phase's max split minus its yellow and all-red times,
        /// e.g. 30 − 4 − 2 = 24. The empty setter discards edits; change MaximumSplit, YellowTime
        /// or AllRedTime instead.
        /// </summary>
        public int MaximumGreen
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase cp = GetPhaseObject();
                    if (cp != null)
                    {
                        return cp.fmaxSplit - cp.mPhaseYellowTime - cp.mPhaseAllRedtime;
                    }
                }
                return 0;
            }
            set { }
        }

        /// <summary>
        /// Yellow time of the prime phase, subtracted from the max split by MaximumGreen.
        /// </summary>
        public int YellowTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase cp = GetPhaseObject();
                    if (cp != null)
                    {
                        return cp.mPhaseYellowTime;
                    }
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    TSLaneGroup primeLaneGroup = null;
                    int[,] primePhaseIds = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaseFound = false;
                    int primePhaseID = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                    TCPhase cp = null;
                    if (phaseFound && primePhaseID > 0)
                    {
                        cp = Node.GetTimePlan().GetCPhaseObject(primePhaseID); };
                    if (cp != null)
                    {
                        Node.GetNodeNet().BeginTrans(true);
                        Node.SaveForUndo();
                        cp.SetPhaseData(value, ePhItem.ityellowTime, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        Node.GetNodeNet().EndTrans();
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// All-red time of the prime phase, also subtracted from the max split by MaximumGreen.
        /// </summary>
        public int AllRedTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase cp = GetPhaseObject();
                    if (cp != null)
                    {
                        return cp.mPhaseAllRedtime;
                    }
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    TSLaneGroup primeLaneGroup = null;
                    int[,] primePhaseIds = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaseFound = false;
                    int primePhaseID = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                    TCPhase cp = null;
                    if (phaseFound && primePhaseID > 0)
                    {
                        cp = Node.GetTimePlan().GetCPhaseObject(primePhaseID); };
                    if (cp != null)
                    {
                        Node.GetNodeNet().BeginTrans(true);
                        Node.SaveForUndo();
                        cp.SetPhaseData(value, ePhItem.itAllRedTime, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        Node.GetNodeNet().EndTrans();
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public int LostTimeAdjust
        {
            get
            {
                if (LaneGroup != null)
                {
                    // We can only edit the Lost Time Adjust of phases associated with through/left movements
                    if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN)
                    {
                        // Read straight from the lane group scenario; lane groups with no lanes or
                        // in the U-turn direction show 0.
                        return LaneGroup.laneGroupScenario.mLostTimeAdjust;
                    }
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itLostAdjust);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        public int StartupLostTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    // We can only edit the Startup Lost Time of phases associated with through/left movements
                    if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN)
                    {
                        // Stored as a difference from ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME,
                        // so the shown figure adds the default back; a stored difference of 0
                        // shows the default itself.
                        return LaneGroup.laneGroupScenario.mStartUpLostTimeDiff + ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME;
                    }
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    // The setter hands the shown value to SetData under itStartUpLostTime; any
                    // conversion back to a difference is left to SetData.
                    LaneGroup.SetData(value, eLGItem.itStartUpLostTime);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Read-only: GetExtEffGreenTimes supplies the figure, under the same lane-count and U-turn
        /// conditions as the lost-time properties, and the setter discards input.
        /// </summary>
        public int ExtensionOfEffectiveGreenTime
        {
            get
            {
                // We can only edit the Extension Effective Green Time of phases associated with through/left movements
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN)
                {
                    return LaneGroup.GetExtEffGreenTimes();
                }
                return 0;
            }
            set { }
        }

        public int WalkTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase cp = GetPhaseObject();
                    // Only a pedestrian phase reports a walk time; other phases show 0.
                    if (cp != null && cp.mIsPedestrianPhase)
                    {
                        return cp.mWalkTime;
                    }
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    TSLaneGroup primeLaneGroup = null;
                    int[,] primePhaseIds = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaseFound = false;
                    int primePhaseID = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                    TCPhase cp = null;
                    if (phaseFound && primePhaseID > 0)
                    {
                        cp = Node.GetTimePlan().GetCPhaseObject(primePhaseID); };
                    if (cp != null)
                    {
                        Node.GetNodeNet().BeginTrans(true);
                        Node.SaveForUndo();
                        cp.SetPhaseData(value, ePhItem.itWalkTime, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        Node.GetNodeNet().EndTrans();
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public int FlashDontWalk
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase cp = GetPhaseObject();
                    // Like WalkTime, only a pedestrian phase reports this; other phases show 0.
                    if (cp != null && cp.mIsPedestrianPhase)
                    {
                        return cp.mFlashDontWalkTime;
                    }
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    TSLaneGroup primeLaneGroup = null;
                    int[,] primePhaseIds = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaseFound = false;
                    int primePhaseID = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                    TCPhase cp = null;
                    if (phaseFound && primePhaseID > 0)
                    {
                        cp = Node.GetTimePlan().GetCPhaseObject(primePhaseID); };
                    if (cp != null)
                    {
                        Node.GetNodeNet().BeginTrans(true);
                        Node.SaveForUndo();
                        cp.SetPhaseData(value, ePhItem.itDontWalkTime, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        Node.GetNodeNet().EndTrans();
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Read-only sum of walk and flashing don't-walk times of the prime phase, e.g. 7 + 10 =
        /// 17. It is reported only for a pedestrian phase on a lane group that has an HCM movement
        /// index.
        /// </summary>
        public int WalkPedClear
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase cp = GetPhaseObject();
                    int laneGroupMovement = GetMovementIndex(LaneGroup);
                    if (cp != null && cp.mIsPedestrianPhase && laneGroupMovement != NOT_DEFINED)
                    {
                        return cp.mWalkTime + cp.mFlashDontWalkTime;
                    }
                }
                return 0;
            }
            set { }
        }

        /// <summary>
        /// Holds either RecallTypes or CoordinatedRecallTypes, chosen by UpdateRecallComboValues.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _recallComboValues = new ObservableCollection<ComboBoxStringItem>();
        public ObservableCollection<ComboBoxStringItem> RecallComboValues => _recallComboValues;

        public int RecallMode
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase cp = GetPhaseObject();
                    if (cp != null)
                    {
                        // When the time plan's recall for the prime phase is MAX_RECALL or higher,
                        // the coordinated list (MAX_RECALL, MINIMUM) is in use. In that case the
                        // phase's MIN_RECALL is shown as MINIMUM and any other value as
                        // MAX_RECALL.
                        if (Node.GetTimePlan().GetRecall(GetPrimePhaseId()) >= SIM_RecallTypeEnum.MAX_RECALL)
                        {
                            return cp.mPhaseRecall == SIM_RecallTypeEnum.MIN_RECALL ? (int)SIM_RecallTypeEnum.MINIMUM : (int)SIM_RecallTypeEnum.MAX_RECALL;
                        }
                        // Otherwise the stored recall enum is returned as its integer, which
                        // matches the Value fields of RecallTypes.
                        return (int)cp.mPhaseRecall;
                    }
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    TSLaneGroup primeLaneGroup = null;
                    int[,] primePhaseIds = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaseFound = false;
                    int primePhaseID = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
                    TCPhase cp = null;
                    if (phaseFound && primePhaseID > 0)
                    {
                        cp = Node.GetTimePlan().GetCPhaseObject(primePhaseID); };
                    if (cp != null)
                    {
                        Node.GetNodeNet().BeginTrans(true);
                        Node.SaveForUndo();
                        cp.SetPhaseData(value, ePhItem.itRecall, false);
                        // Recall edits are flagged as dirVol, while the other phase-data setters
                        // in this class use dirTiming.
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                        Node.GetNodeNet().EndTrans();
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public int AdjFlowRate
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != NOT_DEFINED)
                {
                    // Reads row 1 of the HCM volume array at this lane group's movement index and
                    // rounds half away from zero; the next lines cap it at HCM6th_MAX_FLOW_RATE.
                    int retValue = (int)Math.Round(SignalNode.mHCM6th.IntVolumeN[1, GetMovementIndex(LaneGroup)], 0, MidpointRounding.AwayFromZero);
                    if (retValue > HCM6th_MAX_FLOW_RATE)
                    {
                        retValue = HCM6th_MAX_FLOW_RATE;
                    }
                    return retValue;
                }
                return 0;
            }
            set { }
        }

        public int PeakHourFactor
        {
            get
            {
                if (LaneGroup != null)
                {
                    int retValue = 100;
                    // For analysis periods of 30 minutes or more, the form shows a fixed 100
                    // instead of the stored factor. For example, a 15-minute period shows
                    // mPeakHourFactor, while a 60-minute period shows 100.
                    if (Node.GetNodeNet().networkScenario.mAnalysisPeriodMins < 30)
                    {
                        retValue = LaneGroup.laneGroupScenario.mPeakHourFactor;
                    }
                    return retValue;
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itPhf);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }

        public int GrowthFactor
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Growth factor straight from the lane group scenario; the setter writes it
                    // through SetData as a volume change.
                    return LaneGroup.laneGroupScenario.growthFactor;
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itGrowth);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }

        public int AdjNumberOfLanes
        {
            get
            {
                // A null LaneGroup matches no local lane group, so GetMovementIndex returns
                // NOT_DEFINED and this returns 0 without a separate null check.
                if (GetMovementIndex(LaneGroup) != NOT_DEFINED)
                {
                    // Row 1 of the HCM lane-count array; counts above 9 are shown as 9.
                    int retValue = SignalNode.mHCM6th.IntLanesN[1, GetMovementIndex(LaneGroup)];
                    if (retValue > 9)
                    {
                        retValue = 9;
                    }
                    return retValue;
                }
                return 0;
            }
            set { }
        }

        public int PedestrianVolume
        {
            get
            {
                // Only directions ordered after LN_THRU_3, the range IsLaneGroupRightMost scans,
                // report conflicting pedestrians; other lane groups show 0, although the setter
                // stores a value for any lane group.
                if (LaneGroup != null && LaneGroup.mLaneGroupDirection > DirectionEnum.LN_THRU_3)
                {
                    return LaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itPeds);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        public int BicycleVolume
        {
            get
            {
                // Same direction rule as PedestrianVolume, applied to conflicting bicycles.
                if (LaneGroup != null && LaneGroup.mLaneGroupDirection > DirectionEnum.LN_THRU_3)
                {
                    return LaneGroup.laneGroupScenario.mLGConflictingBicycles;
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itBikes);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        public int RTORVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    var laneGroupApproach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    // Only the approach's right-most lane group, as IsLaneGroupRightMost decides,
                    // shows the stored RTOR volume.
                    if (IsLaneGroupRightMost())
                    {
                        return LaneGroup.laneGroupScenario.mHCM6thRTORVolume.OverridableToInt();
                    }
                }
                return 0;
            }
            set
            {
                // Scans directions from LN_RIGHT_TURN_2 down to LN_LEFT_TURN on Approach and
                // returns the first one that has a lane group, or LN_NONE when none does.
                DirectionEnum GetRightMostLaneGroupDirection(TCApproach currentApproach)
                {
                    DirectionEnum direction;
                    for (direction = DirectionEnum.LN_RIGHT_TURN_2; direction >= DirectionEnum.LN_LEFT_TURN; direction = direction - 1)
                    {
                        if (Approach.lngrps[(short)direction] != null)
                        {
                            return direction;
                        }
                    }
                    return DirectionEnum.LN_NONE;
                }

                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    var laneGroupApproach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    // Make sure the laneGroup got here is right-most LG
                    if (GetRightMostLaneGroupDirection(laneGroupApproach) == LaneGroup.mLaneGroupDirection)
                    {
                        // Example of the clamp below: with a lane group volume of 120, an entry of
                        // 150 is stored as 120, while an entry of 90 is stored as is.
                        Node.GetNodeNet().BeginTrans(true);
                        Node.SaveForUndo();
                        // Check RTOR Volume Violoation
                        if (LaneGroup.laneGroupScenario.mLaneGroupVolume >= value)
                            LaneGroup.SetData(value, eLGItem.itHCM6thRTORVolume);
                        else
                            // if RTOR Volume > Volume, RTOR Volume = Volume
                            LaneGroup.SetData(LaneGroup.laneGroupScenario.mLaneGroupVolume, eLGItem.itHCM6thRTORVolume);

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                        Node.GetNodeNet().EndTrans();
                        NotifyPropertyChanged();
                    }
                    else
                    {
                        // When the lane group is not the right-most one, no transaction is opened;
                        // the user gets a message and nothing changes.
                        MessageBox.Show("Right turn on red volume can only be set for right most movement.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
        }

        public SIM_Overridable IdealSatdFlow
        {
            get
            {
                if (LaneGroup != null)
                {
                    var idealSatdFlow = LaneGroup.laneGroupScenario.mIdealSatFlow;
                    // A value that differs from the network's base saturation flow rate is
                    // returned flagged as overridden; a value equal to it comes back as a plain
                    // SIM_Overridable.
                    if (idealSatdFlow != Project.ActiveNetwork.networkScenario.mBaseSaturationFlowRate)
                    {
                        return GrapHelpUnitUnit.OverrideData(idealSatdFlow);
                    }
                    return new SIM_Overridable() { mDataAndFlag = idealSatdFlow };
                }
                return new SIM_Overridable();
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    // OverridableToInt turns the SIM_Overridable into the int that SetData takes
                    // for itIdeal.
                    LaneGroup.SetData(value.OverridableToInt(), eLGItem.itIdeal);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        public int PercHeavyVeh
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Percent heavy vehicles from the lane group scenario; written back through
                    // SetData as a volume change.
                    return LaneGroup.laneGroupScenario.mHeavyVehicles;
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itHeavyVehicles);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }

        public int LaneUtilAdjFactor
        {
            get
            {
                // Reported only for lane groups with more than one lane; single-lane and empty
                // groups show 0.
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 1)
                {
                    return LaneGroup.mLaneUtilFactorOv.OverridableToInt();
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itLaneUtil);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        public int LaneWidth
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Per-lane width; GetApproachWidth multiplies it by lane count when summing
                    // the approach width.
                    return LaneGroup.mLaneWidth;
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itLaneWidth);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        public bool ParkingPresent
        {
            get
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.laneGroupScenario.mIsParking;
                }
                return false;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    // Convert.ToInt32 maps the bool to 1 or 0 for the itIsParking item.
                    LaneGroup.SetData(Convert.ToInt32(value), eLGItem.itIsParking);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        public int ParkingManeuvers
        {
            get
            {
                // Shown only while parking is present, but the setter stores a value even when
                // parking is off.
                if (LaneGroup != null && LaneGroup.laneGroupScenario.mIsParking)
                {
                    return LaneGroup.laneGroupScenario.mParkingNumber;
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itNumParking);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        public int BusStoppingRate
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Bus stopping rate from the lane group scenario; the setter writes it as a
                    // volume change.
                    return LaneGroup.laneGroupScenario.mBusStops;
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itBusStops);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }

        public bool WorkZoneOnApproach
        {
            get
            {
                if (LaneGroup != null)
                {
                    var laneGroupApproach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    // The flag belongs to the approach, so only the lane group in the approach's
                    // prime direction reports it; the others show false.
                    if (laneGroupApproach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection)
                    {
                        return laneGroupApproach.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach;
                    }
                }
                return false;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    var laneGroupApproach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    // Written straight to the approach scenario rather than through SetData,
                    // inside the same transaction.
                    laneGroupApproach.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach = value;
                    // Turning the work zone on seeds lanes-open counts for the approach's left and
                    // through lane groups. Turning it off leaves those counts as they are.
                    if (value)
                    {
                        SetInitialWorkZoneLanes(LaneGroup);
                    }
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }

        public SIM_Overridable TotalApproachLaneWidth
        {
            get
            {
                float _width = 0.0f;
                float localApproachLaneWidthInFeet = 0.0f;
                // Only the prime-direction lane group of an approach with a work zone shows this
                // value. The width is kept in feet in the approach scenario.
                if (LaneGroup != null && Approach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection && Approach.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach)
                {
                    // NOT_DEFINED means not yet set. The getter then fills the value from
                    // GetApproachWidth, converting with DECIMETER_TO_FEET on metric networks, and
                    // stores it, so reading the property writes to the model once.
                    if (Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet == NOT_DEFINED)
                    {
                        localApproachLaneWidthInFeet = (float)GetApproachWidth();
                        if (((SynNodeSUnit.TSSignal)LaneGroup.GetNode()).GetNodeNet().mIsMetric)
                        {
                            localApproachLaneWidthInFeet = (float)(localApproachLaneWidthInFeet * DECIMETER_TO_FEET);
                        }
                        Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet = localApproachLaneWidthInFeet;
                    }
                    _width = (float)Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet;

                    // On metric networks the stored feet are divided by METER_TO_FEET and
                    // multiplied by 10, back into the unit GetApproachWidth uses, then truncated
                    // to an int.
                    if (((SynNodeSUnit.TSSignal)LaneGroup.GetNode()).GetNodeNet().mIsMetric)
                    {
                        _width = (float)(_width / METER_TO_FEET * 10.0f);
                    }
                    var returnValue = new SIM_Overridable() { mDataAndFlag = (int)_width };
                    // The override flag is added only after a user edit recorded by the setter;
                    // auto-filled widths come back unflagged.
                    if (Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthChangedByUser)
                    {
                        returnValue = returnValue.mDataAndFlag.OverrideData();
                    }
                    return returnValue;
                }
                return new SIM_Overridable();
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    int tempWorkZoneApproachWidth = value.OverridableToInt();
                    // The entry, in the network's display unit, must not exceed the summed width
                    // from GetApproachWidth. For example, lanes of 12 × 2 + 11 × 1 = 35 accept 35
                    // but reject 36.
                    if (value.OverridableToInt() <= GetApproachWidth())
                    {
                        // Needed for undo/redo
                        Node.GetNodeNet().BeginTrans(true);
                        Node.SaveForUndo();

                        // Stored in feet: metric entries are multiplied by DECIMETER_TO_FEET, and
                        // imperial ones are stored unchanged.
                        Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet = ((SynNodeSUnit.TSSignal)LaneGroup.GetNode()).GetNodeNet().mIsMetric ? (float)(tempWorkZoneApproachWidth * DECIMETER_TO_FEET) : tempWorkZoneApproachWidth;
                        // Marks the width as user-set, so the getter returns it flagged as
                        // overridden.
                        Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthChangedByUser = true;
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                        Node.GetNodeNet().EndTrans();
                        NotifyPropertyChanged();
                    }
                    else
                    {
                        MessageBox.Show("Total workzone approach width cannot exceed present approach width.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
        }

        public SIM_Overridable LanesOpenDuringWorkZone
        {
            get
            {
                if (LaneGroup != null)
                {
                    var laneGroupApproach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    // Shown only while the approach has a work zone and the lane group has lanes;
                    // right-turn directions are excluded below. The value is returned as stored,
                    // keeping its override flag.
                    if (laneGroupApproach.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach == true && LaneGroup.mLaneGroupLanesNumber > 0)
                    {
                        List<DirectionEnum> tempLaneGroupDir = new List<DirectionEnum>
                        {
                            DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2
                        };
                        //Not applicable for right turns
                        if (!tempLaneGroupDir.Contains(LaneGroup.mLaneGroupDirection))
                        {
                            return LaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone;
                        }
                    }
                }
                return new SIM_Overridable();
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    int tempNumLaneOpenDuringWorkZone = value.OverridableToInt();
                    // Two checks apply: the count must be from 0 to 4, and it must not exceed the
                    // lane group's lane count. For example, 3 on a two-lane group is refused with
                    // a message, while 2 is accepted.
                    if (tempNumLaneOpenDuringWorkZone < 0 || tempNumLaneOpenDuringWorkZone > 4)
                    {
                        MessageBox.Show("Lanes open during work zone must be between 0 and 4.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        if (tempNumLaneOpenDuringWorkZone <= LaneGroup.mLaneGroupLanesNumber)
                        {
                            Node.GetNodeNet().BeginTrans(true);
                            Node.SaveForUndo();
                            // The whole SIM_Overridable is stored and then flagged as overridden.
                            // SetInitialWorkZoneLanes checks that flag and keeps such values
                            // instead of replacing them.
                            LaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone = value;

                            // Set as overridden only when the value is changed by user
                            GrapHelpUnitUnit.SetDataAsOverridden(ref LaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone);

                            Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                            Node.GetNodeNet().EndTrans();
                            NotifyPropertyChanged();
                        }
                        else
                        {
                            MessageBox.Show("There are only " + Convert.ToString(LaneGroup.mLaneGroupLanesNumber) + " lanes available in this lane group.",
                                            "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the integers 0 through AdjNumberOfLanes, kept in step by
        /// UpdateLanesOpenDuringWorkzoneComboValues.
        /// </summary>
        private ObservableCollection<int> _lanesDuringWorkzoneComboValues = new ObservableCollection<int>();
        public ObservableCollection<int> LanesDuringWorkzoneComboValues => _lanesDuringWorkzoneComboValues;

        public SIM_Overridable HCMPlatoonRatio
        {
            get
            {
                // The ratio from the HCM model is scaled by 100 and truncated to an int, e.g.
                // 1.337 becomes 133. It is flagged as overridden once
                // mHCM6thFlagDidUserChangeValue is set.
                if (LaneGroup != null)
                {
                    // ***PLATOON RATIO *** 
                    var platoonValue = new SIM_Overridable() { mDataAndFlag = (int)(SignalNode.mHCM6th.GetMovementPlatoonRatio(GetMovementIndex(LaneGroup)) * 100) };
                    if (LaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue)
                    {
                        platoonValue = platoonValue.mDataAndFlag.OverrideData();
                    }
                    return platoonValue;
                }
                return new SIM_Overridable();
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    // The user-change flag is set first, so from now on the getter reports the
                    // value as overridden; SetData receives the raw mDataAndFlag field.
                    LaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue = true;
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itHCM6thPlatoonRatio);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }

        public int HCMUpstreamFilteringFactor
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Read-only: the model's factor for the lane group's approach is scaled by 100
                    // and rounded half away from zero, e.g. 0.87 gives 87; NOT_DEFINED without a
                    // lane group.
                    return (int)Math.Round((SignalNode.mHCM6th.UpstreamFilteringFactor(Node, LaneGroup.mLaneGroupApproachId) * 100), MidpointRounding.AwayFromZero);
                }
                return NOT_DEFINED;
            }
            set { }
        }

        public int InitialQueue
        {
            get
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    // Initial queue shown only for lane groups with lanes; the setter writes it as
                    // a volume change.
                    return LaneGroup.laneGroupScenario.mInitialQueue;
                }
                return 0;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itInitialQueue);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }

        public bool UnsigDelayChooseToInclude
        {
            get
            {
                // True only when the lane group exists, unsignalized volume applies to it and the
                // include flag is set; the setter stores the flag without checking applicability.
                return LaneGroup != null && LaneGroup.IsUnsigVolumeApplicable() && LaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude = value;
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }
        public int UnsignalizedMovementDelay
        {
            get
            {
                if (LaneGroup != null && LaneGroup.IsUnsigVolumeApplicable() && LaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                {
                    // Stored as hundredths in mHCM6thIntUnsigDelayN, then divided by 100 and
                    // rounded half away from zero, e.g. 2550 gives 26.
                    return (int)Math.Round(LaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN / 100.0, MidpointRounding.AwayFromZero);
                }
                return NOT_DEFINED;
            }
            set
            {
                // If timings are locked, quit setting the property
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    // Scaled to hundredths for storage, e.g. 25 becomes 2500; the range check
                    // below runs before anything is saved.
                    int tempUnsigDelayN = (int)Math.Round(Convert.ToDouble(value * 100), MidpointRounding.AwayFromZero);
                    // Out-of-range entries show a message and return before any transaction opens.
                    if (value < 0 || value > 60)
                    {
                        MessageBox.Show("Unsignalized Movement Delay must be between 0 and 60", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                    Node.GetNodeNet().BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN = tempUnsigDelayN;
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    Node.GetNodeNet().EndTrans();
                    NotifyPropertyChanged();
                }
            }
        }

        public string RightTurnChannelized
        {
            get
            {
                // Only the approach's right-most direction, as FindRightestDirection reports,
                // shows a name. mRightChannelType indexes RT_CHANNELIZED_NAMES; the setter
                // discards input.
                if (LaneGroup != null && LaneGroup.GetNode().mApproachs[LaneGroup.mLaneGroupApproachId].FindRightestDirection() == LaneGroup.mLaneGroupDirection)
                {
                    int rtChlzIndex = LaneGroup.GetNode().mApproachs[LaneGroup.mLaneGroupApproachId].mRightChannelType;
                    return RT_CHANNELIZED_NAMES[rtChlzIndex];
                }
                return string.Empty;
            }
            set { }
        }

        //Start - Results 
        public int HCM6thCapacity
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != NOT_DEFINED &&
                    !LaneGroup.IsUnsigVolumeApplicable())
                {
                    // Row 1 of IntCapacityN at the movement index, rounded and capped at
                    // HCM6th_MAX_CAPACITY; NOT_DEFINED when there is no movement index or
                    // unsignalized volume applies.
                    int retValue = (int)Math.Round(SignalNode.mHCM6th.IntCapacityN[1, GetMovementIndex(LaneGroup)], MidpointRounding.AwayFromZero);
                    if (retValue > HCM6th_MAX_CAPACITY)
                    {
                        retValue = HCM6th_MAX_CAPACITY;
                    }
                    return retValue;
                }
                return NOT_DEFINED;
            }
            set { }
        }

        public int HCMVolumeByCapacity
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != NOT_DEFINED && !LaneGroup.IsUnsigVolumeApplicable())
                {
                    // 6th
                    if (SignalNode.mHCM6th.IntCapacityN[1, GetMovementIndex(LaneGroup)] > 0)
                    {
                        // Caps the stored capacity in the model array itself rather than in a
                        // local copy, so later reads of IntCapacityN see the capped value.
                        if (SignalNode.mHCM6th.IntCapacityN[1, GetMovementIndex(LaneGroup)] > HCM6th_MAX_CAPACITY)
                        {
                            SignalNode.mHCM6th.IntCapacityN[1, GetMovementIndex(LaneGroup)] = HCM6th_MAX_CAPACITY;
                        }
                        // Capacity at or below HCM6th_MIN_CAPACITY gives 0. Otherwise the ratio is
                        // returned in thousandths, e.g. volume 450 over capacity 900 gives 500,
                        // and 1000 means volume equals capacity.
                        if (SignalNode.mHCM6th.IntCapacityN[1, GetMovementIndex(LaneGroup)] > HCM6th_MIN_CAPACITY)
                        {
                            return (int)Math.Round(SignalNode.mHCM6th.IntVolumeN[1, GetMovementIndex(LaneGroup)] /
                            SignalNode.mHCM6th.IntCapacityN[1, GetMovementIndex(LaneGroup)] * 1000, MidpointRounding.AwayFromZero);
                        }
                        return 0;
                    }
                    return 0;
                }
                return NOT_DEFINED;
            }
            set { }
        }

        public int HCMLaneGroupDelay
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != NOT_DEFINED)
                {
                    // Delay is kept in tenths. An included unsignalized delay of 25 gives 250;
                    // otherwise the model's control delay, e.g. 18.46, becomes round(184.6) = 185.
                    if (LaneGroup.IsUnsigVolumeApplicable() && LaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                    {
                        return 10 * UnsignalizedMovementDelay;
                    }
                    else
                    {
                        return (int)Math.Round(10 * SignalNode.mHCM6th.GetControlDelay(GetMovementIndex(LaneGroup)), MidpointRounding.AwayFromZero);
                    }
                }
                return NOT_DEFINED;
            }
            set { }
        }
        public string HCMLaneGroupLOS
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != NOT_DEFINED)
                {
                    // A volume-to-capacity figure above 1000 means volume exceeds capacity and
                    // gives level F regardless of delay. A figure of 0 yields an empty string;
                    // otherwise LOSByDelay receives the tenths delay divided back by 10.
                    if (HCMVolumeByCapacity > 1000)
                    {
                        return "F";
                    }
                    if (HCMVolumeByCapacity != 0)
                    {
                        return SignalNode.mHCM6th.LOSByDelay(HCMLaneGroupDelay / 10f);
                    }
                }
                return string.Empty;
            }
            set { }
        }

        public int HCMApproachDelay
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != NOT_DEFINED)
                {
                    // *** APPROACH DELAY *** 
                    var laneGroupApproach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    // Only the lane group in the approach's prime direction shows the approach
                    // delay; the others get 0.
                    if (laneGroupApproach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection)
                    {
                        int mvIndex = GetMovementIndex(LaneGroup);
                        // Odd indexes (lefts) and indexes above 8 (rights) are mapped to the
                        // through index of the same local approach: 1 or 16 → 6, 3 or 18 → 8, 5 or
                        // 12 → 2, 7 or 14 → 4.
                        if (((mvIndex % 2) != 0) || (mvIndex > 8))
                        {
                            if (mvIndex == 1 || mvIndex == 16)
                            {
                                mvIndex = 6;
                            }
                            else if (mvIndex == 3 || mvIndex == 18)
                            {
                                mvIndex = 8;
                            }
                            else if (mvIndex == 5 || mvIndex == 12)
                            {
                                mvIndex = 2;
                            }
                            else if (mvIndex == 7 || mvIndex == 14)
                            {
                                mvIndex = 4;
                            }
                        }
                        // Scaled to tenths and capped at HCM6th_MAX_APP_DELAY before rounding.
                        if (SignalNode.mHCM6th.IntApproachDelay[1, mvIndex] * 10 > HCM6th_MAX_APP_DELAY)
                        {
                            return HCM6th_MAX_APP_DELAY;
                        }
                        return (int)Math.Round(SignalNode.mHCM6th.IntApproachDelay[1, mvIndex] * 10, MidpointRounding.AwayFromZero);
                    }
                }
                return 0;
            }
            set { }
        }
        public string HCMApproachLOS
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != NOT_DEFINED)
                {
                    int hcmAppDelay = HCMApproachDelay;
                    // A zero approach delay, which covers every non-prime lane group, gives an
                    // empty string; otherwise LOSByDelay receives the delay divided back by 10.
                    if (hcmAppDelay != 0)
                    {
                        if (hcmAppDelay > HCM6th_MAX_APP_DELAY)
                        {
                            return "F";
                        }
                        return SignalNode.mHCM6th.LOSByDelay(hcmAppDelay / 10f);
                    }
                }
                return string.Empty;
            }
            set { }
        }
        //End - Results

        private bool CheckTimingsLocked()
        {
            // Reads the time plan's lock flag and logs an error under HCM6TH_TYP when it is set.
            // Each setter returns right after a true result, so a locked plan leaves the model
            // untouched apart from the log entry.
            bool res = Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;
            if (res)
            {
                ErrorLogFrmUnit.AddError(HCM6TH_TYP, "Timings locked, value can't be changed");
            }
            return res;
        }

        /// <summary>
        /// Seeds mHCM6thNumberOfLanesOpenDuringWorkZone for each lane group from LN_LEFT_TURN_2
        /// through LN_THRU_3 on the given lane group's approach.
        /// </summary>
        private void SetInitialWorkZoneLanes(TCLaneGroup aLaneGroup)
        {
            void SetWorkZoneLane(TCLaneGroup SetWorkZoneLane_aLaneGroup)
            {
                // The default is the HCM signalized lane count at the lane group's movement index,
                // capped at 9, or 0 when the lane group has no index.
                short signalizedNumLanes = 0;

                if (GetMovementIndex(SetWorkZoneLane_aLaneGroup) != NOT_DEFINED)
                {
                    signalizedNumLanes = (short)SignalNode.mHCM6th.IntLanesN[1, GetMovementIndex(SetWorkZoneLane_aLaneGroup)];
                    if (signalizedNumLanes > 9)
                    {
                        signalizedNumLanes = 9;
                    }
                }

                // Values a user already overrode are kept and only re-flagged as overridden; the
                // others are replaced by the computed default through IntToOverridable.
                if (!SetWorkZoneLane_aLaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone.DataIsOverridden())
                {
                    SetWorkZoneLane_aLaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone = GrapHelpUnitUnit.IntToOverridable(signalizedNumLanes);
                }
                else
                {
                    GrapHelpUnitUnit.SetDataAsOverridden(ref SetWorkZoneLane_aLaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone);
                }
            }

            DirectionEnum lngrp = DirectionEnum.LN_NONE;
            // Prefers the lane group's own approach link and falls back to the node's approach
            // array by id, cast to TSApproach for its lngrps table.
            TSApproach approach = (TSApproach)aLaneGroup.LaneGroupApproach() ?? (TSApproach)Node.mApproachs[aLaneGroup.mLaneGroupApproachId];
            for (lngrp = DirectionEnum.LN_LEFT_TURN_2; lngrp <= DirectionEnum.LN_THRU_3; lngrp = lngrp + 1)
            {
                if (approach.lngrps[(short)lngrp] != null)
                {
                    SetWorkZoneLane(approach.lngrps[(short)lngrp]);
                }
            }
        }

        /// <summary>
        /// Left, second-left and U-turn lane groups get LeftAndUTurnTypes, and right turns get
        /// RightTurnTypes; other directions leave the list as it is.
        /// </summary>
        public void UpdateTurnTypeComboValues()
        {
            var lGroup = LaneGroup;
            if (lGroup != null)
            {
                if (new DirectionEnum[] { DirectionEnum.LN_LEFT_TURN_2, DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_U_TURN }.Contains(lGroup.mLaneGroupDirection))
                {
                    // The first entry of each list acts as a marker: the collection is cleared and
                    // refilled only when that marker is absent, so repeated calls for the same
                    // kind of lane group make no changes.
                    if (!_turnTypeComboValues.Contains(LeftAndUTurnTypes[0]))
                    {
                        _turnTypeComboValues.Clear();
                        foreach (string comboValue in LeftAndUTurnTypes)
                        {
                            _turnTypeComboValues.Add(comboValue);
                        }
                    }
                }
                else
                {
                    if (new DirectionEnum[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(lGroup.mLaneGroupDirection))
                    {
                        if (!_turnTypeComboValues.Contains(RightTurnTypes[0]))
                        {
                            _turnTypeComboValues.Clear();
                            foreach (string comboValue in RightTurnTypes)
                            {
                                _turnTypeComboValues.Add(comboValue);
                            }
                        }
                    }
                }
            }
        }

        public void UpdateRecallComboValues()
        {
            if (LaneGroup != null)
            {
                var cp = GetPhaseObject();
                if (cp != null)
                {
                    // Uses the same MAX_RECALL test as RecallMode's getter, so the offered items
                    // match how the getter maps the stored recall. The same first-entry marker
                    // check as the turn-type list avoids needless rebuilds.
                    if (Node.GetTimePlan().GetRecall(GetPrimePhaseId()) >= SIM_RecallTypeEnum.MAX_RECALL)
                    {
                        if (!_recallComboValues.Contains(CoordinatedRecallTypes[0]))
                        {
                            _recallComboValues.Clear();
                            foreach (ComboBoxStringItem comboValue in CoordinatedRecallTypes)
                            {
                                _recallComboValues.Add(comboValue);
                            }
                        }
                    }
                    else
                    {
                        if (!_recallComboValues.Contains(RecallTypes[0]))
                        {
                            _recallComboValues.Clear();
                            foreach (ComboBoxStringItem comboValue in RecallTypes)
                            {
                                _recallComboValues.Add(comboValue);
                            }
                        }
                    }
                }
            }
        }

        public void UpdateLanesOpenDuringWorkzoneComboValues()
        {
            // Assumes the collection already holds a run starting at 0. From empty with a max of 3
            // it adds 0, 1, 2, 3; a later max of 1 removes the last two, leaving 0, 1; a max of 0
            // leaves just 0.
            int newMaxValue = AdjNumberOfLanes;
            for (int i = _lanesDuringWorkzoneComboValues.Count; i <= newMaxValue; i++)
            {
                _lanesDuringWorkzoneComboValues.Add(i);
            }
            while (newMaxValue + 1 < _lanesDuringWorkzoneComboValues.Count)
            {
                _lanesDuringWorkzoneComboValues.RemoveAt(_lanesDuringWorkzoneComboValues.Count - 1);
            }
        }

        public override void UpdateAllDynamicComboValues()
        {
            // Refreshes the base class's lists first, then the three lists owned here.
            base.UpdateAllDynamicComboValues();
            UpdateTurnTypeComboValues();
            UpdateRecallComboValues();
            UpdateLanesOpenDuringWorkzoneComboValues();
        }

        public int GetPrimePhaseId()
        {
            TSLaneGroup primeLaneGroup = null;
            int[,] primePhaseIds = new int[2, 4];
            SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
            bool phaseFound = false;
            // Uses the view model's ApproachId and Direction rather than LaneGroup's fields; the
            // ref arguments are scratch buffers whose outputs are discarded.
            return SignalNode.GetPrimePhaseId(ApproachId, Direction, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);
        }

        /// <summary>
        /// Resolves the signal node from the lane group's approach and returns the time-plan phase
        /// object of its prime phase, or null. LaneGroup must be non-null, and each caller in this
        /// class checks that first.
        /// </summary>
        public TCPhase GetPhaseObject()
        {
            TCPhase GetPhaseObject(SynNodeSUnit.TSSignal oNode, TCLaneGroup oLaneGroup)
            {
                int primephase = 0;
                TSLaneGroup primeLaneGroup = null;
                int[,] primePhaseIds = new int[2, 4];
                SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                bool phaseFound = false;

                primephase = oNode.GetPrimePhaseId(oLaneGroup.mLaneGroupApproachId, oLaneGroup.mLaneGroupDirection, ref primeLaneGroup, ref primePhaseIds, ref primePhaseType, ref phaseFound);

                // For approach ids up to 9, a direction the approach cannot phase forces the prime
                // phase to 0, so such lane groups get no phase object.
                if (oLaneGroup.mLaneGroupApproachId <= 9)
                {
                    primeLaneGroup = (TSLaneGroup)oNode.GetLG(oLaneGroup.mLaneGroupApproachId, oLaneGroup.mLaneGroupDirection);
                    if (!oNode.mApproachs[oLaneGroup.mLaneGroupApproachId].IsPhaseable(oLaneGroup.mLaneGroupDirection))
                    {
                        primephase = 0;
                    }
                }

                if (phaseFound && primephase > 0)
                {  // Return a pointer to the phase.
                    return oNode.GetTimePlan().GetCPhaseObject(primephase);
                }
                else
                {
                    return null;
                }
            }
            // The node comes from the approach's mApproachNode rather than from Node; the approach
            // is found with the usual LaneGroupApproach-then-array fallback.
            return GetPhaseObject((SynNodeSUnit.TSSignal)(LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId]).mApproachNode, LaneGroup);
        }

        /// <summary>
        /// Walks down from LN_RIGHT_TURN_2 over directions above LN_THRU_3 and decides on the first
        /// lane group found on Approach: true if it equals LaneGroup, false otherwise. An approach
        /// with nothing in that range gives false, so through and left lane groups never qualify.
        /// </summary>
        public bool IsLaneGroupRightMost()
        {
            DirectionEnum direction = DirectionEnum.LN_NONE;
            for (direction = DirectionEnum.LN_RIGHT_TURN_2; direction > DirectionEnum.LN_THRU_3; direction = direction - 1)
            {
                if (Approach.lngrps[(short)direction] != null)
                {
                    if (AreLaneGroupsEqual(Approach.lngrps[(short)direction], LaneGroup))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sums lane width times lane count for each lane group from LN_U_TURN to LN_RIGHT_TURN_2
        /// on the lane group's approach, e.g. 12 × 2 + 11 × 1 = 35. LaneGroup must be non-null.
        /// </summary>
        public double GetApproachWidth()
        {
            double localApproachWidth = 0;

            localApproachWidth = 0;
            DirectionEnum laneGroupDirection;
            for (laneGroupDirection = DirectionEnum.LN_U_TURN; laneGroupDirection <= DirectionEnum.LN_RIGHT_TURN_2; laneGroupDirection = laneGroupDirection + 1)
            {
                var laneGroupApproach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                if (laneGroupApproach.lngrps[(short)laneGroupDirection] != null)
                {
                    localApproachWidth = localApproachWidth + laneGroupApproach.lngrps[(short)laneGroupDirection].mLaneWidth * laneGroupApproach.lngrps[(short)laneGroupDirection].mLaneGroupLanesNumber;
                }
            }
            return localApproachWidth;
        }

        /// <summary>
        /// Maps a lane group to an HCM movement number by comparing it with the static left,
        /// through and right lane-group tables for local approaches 1 to 4. Throughs get 2, 4, 6,
        /// 8; rights get 12, 14, 16, 18; lefts get (2k + 3) mod 8, with 0 read as 8, i.e. 5, 7, 1,
        /// 3. No match gives NOT_DEFINED.
        /// </summary>
        public static int GetMovementIndex(TCLaneGroup aLaneGroup)
        {
            // True when exactly three of local approaches 1 to 4 are present.
            bool IsCurrentNodeThreeLegged()
            {
                bool IsThreeLeggedIntersection_result = false;
                int threeLegged = 0;
                int local_id = 0;

                IsThreeLeggedIntersection_result = false;
                threeLegged = 0;
                for (local_id = 1; local_id <= 4; local_id++)
                {
                    if (HCM6th_localApproaches[local_id] != null)
                    {
                        threeLegged += 1;
                    }
                }
                if (threeLegged == 3)
                {
                    IsThreeLeggedIntersection_result = true;
                }
                return IsThreeLeggedIntersection_result;
            }

            // Opposite local approach via (i + 2) mod 4, with 0 read as 4, pairing 1 with 3 and 2
            // with 4.
            int GetCorrespondingOppositeLocalApproachIndex(int localApproachIndex)
            {
                int correspondingOppositeLocalApproachIndex = 0;

                correspondingOppositeLocalApproachIndex = (localApproachIndex + 2) % 4;
                if (correspondingOppositeLocalApproachIndex == 0)
                {
                    correspondingOppositeLocalApproachIndex = 4;
                }
                return correspondingOppositeLocalApproachIndex;
            }

            // (index + 3) mod 8, with 0 read as 8; for through index 6 this gives 1.
            int GetCorrespondingLeft(int thruPhaseIndex)
            {
                int correspondingLeft = 0;

                correspondingLeft = (thruPhaseIndex + 3) % 8;
                if (correspondingLeft == 0)
                {
                    correspondingLeft = 8;
                }
                return correspondingLeft;
            }
            int GetMovementIndex_result = 0;

            int local_id = 0;

            GetMovementIndex_result = NOT_DEFINED;
            // The loop does not stop at a match. If more than one slot compares equal, the highest
            // local id wins, and within one id a right match overrides a through match, which
            // overrides a left one.
            for (local_id = 1; local_id <= 4; local_id++)
            {
                if (AreLaneGroupsEqual(HCM6th_localLeftLaneGroup[local_id], aLaneGroup))
                {
                    // On a three-legged node whose opposite approach is missing, the number is
                    // computed inline with the same (2k + 3) mod 8 rule, e.g. local id 2 gives 7.
                    if (IsCurrentNodeThreeLegged() && HCM6th_localApproaches[GetCorrespondingOppositeLocalApproachIndex(local_id)] == null)
                    {
                        GetMovementIndex_result = ((local_id * 2) + 3) % 8;
                        if (GetMovementIndex_result == 0)
                        {
                            GetMovementIndex_result = 8;
                        }
                    }
                    else
                    {
                        GetMovementIndex_result = GetCorrespondingLeft(local_id * 2);
                    }
                }
                if (AreLaneGroupsEqual(HCM6th_localThruLaneGroup[local_id], aLaneGroup))
                {
                    GetMovementIndex_result = local_id * 2;
                }
                if (AreLaneGroupsEqual(HCM6th_localRightLaneGroup[local_id], aLaneGroup))
                {
                    GetMovementIndex_result = local_id * 2 + 10;
                }
            }
            return GetMovementIndex_result;
        }

        /// <summary>
        /// Compares by value, not reference: node, approach, direction, destination node and
        /// approach, volume and lane count must all match. A null on either side is never equal,
        /// and two references to one lane group compare equal.
        /// </summary>
        static bool AreLaneGroupsEqual(TCLaneGroup firstLaneGroup, TCLaneGroup secondLaneGroup)
        {
            if (firstLaneGroup == null || secondLaneGroup == null)
            {
                return false;
            }

            if (firstLaneGroup.mLaneGroupNodeId != secondLaneGroup.mLaneGroupNodeId)
            {
                return false;
            }

            if (firstLaneGroup.mLaneGroupApproachId != secondLaneGroup.mLaneGroupApproachId)
            {
                return false;
            }

            if (firstLaneGroup.mLaneGroupDirection != secondLaneGroup.mLaneGroupDirection)
            {
                return false;
            }

            if (firstLaneGroup.mDestinationNodeId != secondLaneGroup.mDestinationNodeId)
            {
                return false;
            }

            if (firstLaneGroup.mDestinationApproachId != secondLaneGroup.mDestinationApproachId)
            {
                return false;
            }

            if (firstLaneGroup.laneGroupScenario.mLaneGroupVolume != secondLaneGroup.laneGroupScenario.mLaneGroupVolume)
            {
                return false;
            }

            if (firstLaneGroup.mLaneGroupLanesNumber != secondLaneGroup.mLaneGroupLanesNumber)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turn types offered for left, second-left and U-turn lane groups, prohibited first; that
        /// first entry is the marker UpdateTurnTypeComboValues checks.
        /// </summary>
        private static List<String> LeftAndUTurnTypes = new List<string>
        {
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.PROHIB_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.NA_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.PERM_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.PERM_PLUS_OVERLAP_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.PERM_PLUS_AOR_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.PROT_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.SPLIT_PHASE_TURN_TYPE]
        };

        /// <summary>
        /// Turn types offered for right-turn lane groups; the overlap entry comes first and serves
        /// as this list's marker.
        /// </summary>
        private static List<String> RightTurnTypes = new List<string>
        {
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.OVERLAP_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.AOR_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.OVERLAP_AOR_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.PROT_PERM_AOR_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.PERM_OVERLAP_AOR_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.PERM_AOR_OVERLAP_TURN_TYPE],
            TURN_TYPE_STRINGS[(int)SIM_TurnTypeEnum.PERM_OVERLAP_TURN_TYPE]
        };

        /// <summary>
        /// Recall choices outside coordinated phases; each Value holds the enum integer that
        /// RecallMode returns and passes to SetPhaseData.
        /// </summary>
        private static List<ComboBoxStringItem> RecallTypes = new List<ComboBoxStringItem>
        {
            new ComboBoxStringItem{ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.NONE_RECALL], Value = (int)SIM_RecallTypeEnum.NONE_RECALL },
            new ComboBoxStringItem{ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.MIN_RECALL], Value = (int)SIM_RecallTypeEnum.MIN_RECALL },
            new ComboBoxStringItem{ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.PED_RECALL], Value = (int)SIM_RecallTypeEnum.PED_RECALL },
            new ComboBoxStringItem{ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.BIKE_RECALL], Value = (int)SIM_RecallTypeEnum.BIKE_RECALL }
        };

        /// <summary>
        /// The two choices shown when the time plan's recall is MAX_RECALL or higher; RecallMode's
        /// getter maps stored values onto exactly these two.
        /// </summary>
        private static List<ComboBoxStringItem> CoordinatedRecallTypes = new List<ComboBoxStringItem>
        {
            new ComboBoxStringItem{ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.MAX_RECALL], Value = (int)SIM_RecallTypeEnum.MAX_RECALL },
            new ComboBoxStringItem{ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.MINIMUM], Value = (int)SIM_RecallTypeEnum.MINIMUM },
        };
    }
}
