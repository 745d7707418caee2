/*
 * Presents one signalized lane group's HCM 2010 vehicle inputs and results to a property form.
 * Each property reads from the selected LaneGroup, its approach, the prime phase in the node's
 * time plan, or the signal's mHCM2010 result arrays. When nothing applies it returns 0, an empty
 * string, an empty Overridable or HCM_NOT_DEFINED. Most editable setters share one sequence: stop
 * when timings are locked or the light status forbids edits, open a network transaction, save the
 * node for undo, write through SetData or SetPhaseData, mark the node's changed area, close the
 * transaction and raise a blanket change notification. Phase-bound properties find their phase
 * through SignalNode.GetPrimePhaseId, and result properties find their array column through
 * HCM2010_SignalSupportParseData.GetCurrentLocalIndex. Static turn-type and recall lists are
 * copied into instance collections that the combo boxes bind to.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public partial class HCM2010VehiclePresenter : PropFormPresenter
    {
        /// <summary>
        /// Created once and never reassigned in this class, so TurnTypeComboValues hands out the
        /// same collection object for the presenter's whole life; any refresh has to change its
        /// contents rather than swap the instance.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _turnTypeComboValues = new ObservableCollection<ComboBoxStringItem>();

        /// <summary>
        /// Filled by UpdateRecallComboValues, which clears and re-adds items in place instead of
        /// assigning a new collection, so a combo box bound through RecallComboValues keeps its
        /// binding while the list switches between normal and coordinated recall types.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _recallComboValues = new ObservableCollection<ComboBoxStringItem>();

        /// <summary>
        /// Only forwards the parent to PropFormPresenter; nothing is read or cached here, so every
        /// property below recomputes from the current Node and LaneGroup each time it is read.
        /// </summary>
        public HCM2010VehiclePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {

        }

        /// <summary>
        /// Uses an as cast, so this is null when Node is not a SynSignal. Most members below
        /// dereference it without a null check, so the presenter expects a signal node whenever
        /// LaneGroup is set.
        /// </summary>
        public SynSignal SignalNode
        {
            get { return Node as SynSignal; }
        }

        /// <summary>
        /// Display-only value: the getter asks SynTIAIntegrationDMUnit for the lane group's future
        /// volume, and the empty setter discards whatever the form sends back.
        /// </summary>
        public int FutureVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    return SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
                }

                return 0;
            }
            set {}
        }

        public bool LaggingPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    // GetPrimePhaseId fills these four ref locals. This getter uses only the
                    // returned id and the phaseable flag; the lane group, the 2x4 phase plan and
                    // the phase type are filled but not read here.
                    SynLaneGroup currentLaneGroup = null;
                    var primePhaseIdsPhasingPlan = new int[2,4];
                    SIM_ProtPermPhaseType primePhaseType = 0;
                    bool phaseable = false;
                    var laneGroupApproachId = LaneGroup.mLaneGroupApproachId;
                    var primeId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);
                    CorePhase phase = null;
                    // A phase object is fetched only for a phaseable movement with an id above 0;
                    // otherwise phase stays null and the getter falls through to false.
                    if (phaseable && primeId > 0)
                    {
                        phase = Node.GetTimePlan().GetCPhaseObject(primeId);
                    }

                    // All three tests must pass: a phase object exists, the approach id is not 0,
                    // and the time plan's mTimePlanPhases has an entry at that approach id. Only
                    // then is the lagging flag read from the time plan for the prime id.
                    if (phase != null && laneGroupApproachId != 0 && Node.GetTimePlan().timePlanScenario.mTimePlanPhases[laneGroupApproachId] != null)
                    {
                        return Node.GetTimePlan().GetLagging(primeId);
                    }
                }

                return false;
            }
            set
            {
                // The || short-circuits. When timings are locked, CheckTimingsLocked logs the lock
                // error and the light-status check is never evaluated. In either case the setter
                // returns before touching the model, and the same guard opens every editable
                // setter below.
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    SynLaneGroup currentLaneGroup = null;
                    var primePhaseIdsPhasingPlan = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = 0;
                    bool phaseable = false;
                    SynTimePlan synTimePlan = (SynTimePlan)Node.GetTimePlan();

                    // The transaction opens before SaveForUndo, and both run before any change, so
                    // the undo snapshot holds the values as they were before this edit.
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    primePhaseType = 0;
                    var primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);
                    SynPhase primePhase = synTimePlan.GetPhaseObject(primePhaseId);
                    // Convert.ToInt32 turns true into 1 and false into 0 for SetPhaseData. If the
                    // time plan has no phase object for the id, the null-conditional call skips
                    // the write, but the transaction still opens and closes and the notification
                    // still fires.
                    primePhase?.SetPhaseData(Convert.ToInt32(value), ePhItem.itLagging);
                    // dirTiming marks the node's timing data as changed, matching the other
                    // phase-timing setters; lane-level setters further down use dirLane instead.
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    // An empty property name is the data-binding signal that all properties
                    // changed. One edit can alter derived values such as MaximumGreen or the HCM
                    // results, so the whole form refreshes.
                    NotifyPropertyChanged("");
                }
            }
        }

        public int TurnType 
        { 
            get
            {
                if (LaneGroup != null)
                {
                    // The turn type is read from the signal by approach id and direction, not from
                    // the presenter's cached Direction; Direction is used only in the permitted
                    // check below.
                    SIM_TurnTypeEnum currentTurnType = SignalNode.GetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection);
                    // A permitted turn type on a direction above LN_THRU is returned as
                    // PERM_TURN_TYPE. Any other type except R_FREE_TURN_TYPE passes through as its
                    // enum number, and a free right turn is shown as 0.
                    if (currentTurnType == SIM_TurnTypeEnum.PERM_TURN_TYPE && Direction > DirectionEnum.LN_THRU)
                    {
                        return (int)SIM_TurnTypeEnum.PERM_TURN_TYPE;
                    }

                    if (currentTurnType != SIM_TurnTypeEnum.R_FREE_TURN_TYPE)
                    {
                        return (int)currentTurnType;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    // value is used directly as an index into TURN_TYPE_STRINGS, so it must be a
                    // valid index. The combo lists set each item's Value equal to that index; for
                    // example, picking the item with Value 15 passes TURN_TYPE_STRINGS[15].
                    // SetLaneGroupTurnType receives the string, not the number.
                    SignalNode.SetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, GrapHelpUnitUnit.TURN_TYPE_STRINGS[value]);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public ObservableCollection<ComboBoxStringItem> TurnTypeComboValues
        {
            get { return _turnTypeComboValues; }
        }

        public string ProtectedPhase
        { 
            get
            {
                if (LaneGroup != null)
                {
                    // LaneGroupApproach can return null. In that case the node's approach table,
                    // indexed by the lane group's mLaneGroupApproachId, supplies the approach;
                    // PermittedPhase, RTORVolume, HCMApproachDelay and GetPhaseObject use the same
                    // fallback.
                    var approach = LaneGroup.LaneGroupApproach();
                    if(approach == null)
                    {
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    }

                    // Directions that the approach reports as not phaseable show an empty string
                    // and never reach GetPrimePhaseId.
                    if (approach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        SynLaneGroup currentLaneGroup = null;
                        var primePhaseIdsPhasingPlan = new int[2, 4];
                        SIM_ProtPermPhaseType primePhaseType = 0;
                        bool phaseable = false;
                        int primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);
                        // Row 0 of the 2x4 plan is the row this property's setter replaces, and
                        // PermittedPhase reads row 1. EncodePhaseStr joins the row with a single
                        // space.
                        var stringPhase = GrapHelpUnitUnit.EncodePhaseStr(primePhaseIdsPhasingPlan.GetRow(0), " ");
                        // An encoded "0" is shown as blank, so a movement with no protected phase
                        // displays nothing rather than a zero.
                        if (stringPhase == "0")
                        {
                            stringPhase = string.Empty;
                        }
                        return stringPhase;
                    }
                }

                return string.Empty;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    // Four slots match the column count of the 2x4 phase arrays; DecodePhaseStr
                    // fills them from the typed text.
                    int[] phases = new int[4];
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    GrapHelpUnitUnit.DecodePhaseStr(value, ref phases);

                    // Approach ids up to MAX_APPROACH_ID store the new protected row on the lane
                    // group, passing its current row 1 of mControlPhaseIds so the permitted phases
                    // stay as they were. Larger ids go to the time plan's pedestrian hold phases,
                    // keyed by ApproachIdPedHoldEnum of the presenter's ApproachId.
                    if (ApproachId <= GrapHelpUnitUnit.MAX_APPROACH_ID)
                    {
                        LaneGroup.SetPhases(phases, LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(1), false);                        
                    }
                    else
                    {
                        Node.GetTimePlan().SetPedHoldPhases(GrapHelpUnitUnit.ApproachIdPedHoldEnum(ApproachId), phases);
                    }

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public string PermittedPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    var approach = LaneGroup.LaneGroupApproach();
                    if(approach == null)
                    {
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    }

                    if (approach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        SynLaneGroup currentLaneGroup = null;
                        var primePhaseIdsPhasingPlan = new int[2, 4];
                        SIM_ProtPermPhaseType primePhaseType = 0;
                        bool phaseable = false;
                        int primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);
                        // Same lookup as ProtectedPhase, but it encodes row 1 of the phase plan,
                        // and an encoded "0" is again shown as blank.
                        var stringPhase = GrapHelpUnitUnit.EncodePhaseStr(primePhaseIdsPhasingPlan.GetRow(1), " ");
                        if (stringPhase == "0")
                        {
                            stringPhase = string.Empty;
                        }

                        return stringPhase;
                    }
                }

                return string.Empty;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    int[] phases = new int[4];
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    GrapHelpUnitUnit.DecodePhaseStr(value, ref phases);

                    // Keeps the lane group's current row 0 of mControlPhaseIds and replaces row 1
                    // with the decoded phases. For approach ids above MAX_APPROACH_ID nothing is
                    // written, although the transaction, change flag and notification still run.
                    if (ApproachId <= GrapHelpUnitUnit.MAX_APPROACH_ID)
                    {
                        LaneGroup.SetPhases(LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(0), phases, false);                        
                    }

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int PassageTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    // GetPhaseObject returns null unless the movement is phaseable and has a prime
                    // phase id above 0, so non-phased movements display 0 here and in the other
                    // phase timing getters.
                    CorePhase thisPhase = GetPhaseObject();

                    if (thisPhase != null)
                    {
                        // The getter reads mVehicleExtension10, while the setter writes through
                        // ePhItem.itMaxExt10.
                        return thisPhase.mVehicleExtension10;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    SynLaneGroup currentLaneGroup = null;
                    var primePhaseIdsPhasingPlan = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = 0;
                    bool phaseable = false;
                    // Setters repeat the prime-phase lookup inline rather than call
                    // GetPhaseObject. They rely on the phaseable flag from GetPrimePhaseId and do
                    // not apply getPhaseObject's separate IsPhaseable test on the approach.
                    var primeId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);
                    CorePhase thisPhase = null;
                    if (phaseable && primeId > 0)
                    {
                        thisPhase = Node.GetTimePlan().GetCPhaseObject(primeId);
                    }
                    
                    // When no phase object is found, the setter does nothing: no transaction, no
                    // undo record, no change flag and no notification.
                    if (thisPhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase)thisPhase).SetPhaseData(value, ePhItem.itMaxExt10);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming }); 
                        Network.EndTrans(new SetOf<EFlagsEnum>());
                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        public int MinimumGreen
        {
            get
            {
                if (LaneGroup != null)
                {
                    CorePhase thisPhase = GetPhaseObject();

                    if (thisPhase != null)
                    {
                        // Reads the phase's mPhaseMinGreen directly. The matching setter writes
                        // through ePhItem.itMinGreen, so any limits on the value are applied by
                        // SetPhaseData, not here.
                        return thisPhase.mPhaseMinGreen;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    SynLaneGroup currentLaneGroup = null;
                    var primePhaseIdsPhasingPlan = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = 0;
                    bool phaseable = false;
                    var primeId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);

                    CorePhase thisPhase = null;
                    if (phaseable && primeId > 0)
                    {
                        thisPhase = Node.GetTimePlan().GetCPhaseObject(primeId);
                    }

                    if (thisPhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase)thisPhase).SetPhaseData(value, ePhItem.itMinGreen);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming }); 
                        Network.EndTrans(new SetOf<EFlagsEnum>());
                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        public int MaximumSplit
        {
            get
            {
                if (LaneGroup != null)
                {
                    CorePhase thisPhase = GetPhaseObject();

                    if (thisPhase != null)
                    {
                        // fmaxSplit is also the first term of MaximumGreen below, so writing a
                        // split here changes the maximum green shown after the notification.
                        return thisPhase.fmaxSplit;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    SynLaneGroup currentLaneGroup = null;
                    var primePhaseIdsPhasingPlan = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = 0;
                    bool phaseable = false;
                    var primeId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);

                    CorePhase thisPhase = null;
                    if (phaseable && primeId > 0)
                    {
                        thisPhase = Node.GetTimePlan().GetCPhaseObject(primeId);
                    }

                    if (thisPhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase)thisPhase).SetPhaseData(value, ePhItem.itmaxSplit);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming }); 
                        Network.EndTrans(new SetOf<EFlagsEnum>());
                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        public int YellowTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    CorePhase thisPhase = GetPhaseObject();

                    if (thisPhase != null)
                    {
                        // Yellow time is subtracted in MaximumGreen, so this field and AllRedTime
                        // both change that derived value.
                        return thisPhase.mPhaseYellowTime;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    SynLaneGroup currentLaneGroup = null;
                    var primePhaseIdsPhasingPlan = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = 0;
                    bool phaseable = false;
                    var primeId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);

                    CorePhase thisPhase = null;
                    if (phaseable && primeId > 0)
                    {
                        thisPhase = Node.GetTimePlan().GetCPhaseObject(primeId);
                    }

                    if (thisPhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase)thisPhase).SetPhaseData(value, ePhItem.ityellowTime);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming }); 
                        Network.EndTrans(new SetOf<EFlagsEnum>());
                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        public int AllRedTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    CorePhase thisPhase = GetPhaseObject();

                    if (thisPhase != null)
                    {
                        // Reads mPhaseAllRedtime; the setter writes through ePhItem.itAllRedTime
                        // under the same guard, transaction and dirTiming flag as the other phase
                        // timing setters.
                        return thisPhase.mPhaseAllRedtime;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    SynLaneGroup currentLaneGroup = null;
                    var primePhaseIdsPhasingPlan = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = 0;
                    bool phaseable = false;
                    var primeId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);

                    CorePhase thisPhase = null;
                    if (phaseable && primeId > 0)
                    {
                        thisPhase = Node.GetTimePlan().GetCPhaseObject(primeId);
                    }

                    if (thisPhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase)thisPhase).SetPhaseData(value, ePhItem.itAllRedTime);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming }); 
                        Network.EndTrans(new SetOf<EFlagsEnum>());
                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        public int MaximumGreen
        {
            get
            {
                if (LaneGroup != null)
                {
                    CorePhase thisPhase = GetPhaseObject();

                    if (thisPhase != null)
                    {
                        // Derived value: maximum split minus yellow minus all-red. For example,
                        // fmaxSplit 300, yellow 35 and all-red 15 give 250. The empty setter
                        // discards edits, so users change it through the three inputs.
                        return thisPhase.fmaxSplit - thisPhase.mPhaseYellowTime - thisPhase.mPhaseAllRedtime;
                    }
                }

                return 0;
            }
            set{ }
        }

        public int WalkTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    CorePhase thisPhase = GetPhaseObject();

                    if (thisPhase != null)
                    {
                        // Only pedestrian phases show their walk time; other phases show 0 even if
                        // mWalkTime holds a value.
                        if (thisPhase.mIsPedestrianPhase)
                        {
                            return thisPhase.mWalkTime;
                        }
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    SynLaneGroup currentLaneGroup = null;
                    var primePhaseIdsPhasingPlan = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = 0;
                    bool phaseable = false;
                    var primeId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);

                    CorePhase thisPhase = null;
                    if (phaseable && primeId > 0)
                    {
                        thisPhase = Node.GetTimePlan().GetCPhaseObject(primeId);
                    }

                    if (thisPhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase)thisPhase).SetPhaseData(value, ePhItem.itWalkTime);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming }); 
                        Network.EndTrans(new SetOf<EFlagsEnum>());
                        NotifyPropertyChanged("");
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
                    CorePhase thisPhase = GetPhaseObject();

                    if (thisPhase != null)
                    {
                        if (thisPhase.mIsPedestrianPhase)
                        {
                            // Read only for pedestrian phases, like WalkTime. The setter below
                            // writes through ePhItem.itDontWalkTime, and the stored field is
                            // mFlashDontWalkTime.
                            return thisPhase.mFlashDontWalkTime;
                        }
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    SynLaneGroup currentLaneGroup = null;
                    var primePhaseIdsPhasingPlan = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = 0;
                    bool phaseable = false;
                    var primeId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);

                    CorePhase thisPhase = null;
                    if (phaseable && primeId > 0)
                    {
                        thisPhase = Node.GetTimePlan().GetCPhaseObject(primeId);
                    }

                    if (thisPhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase)thisPhase).SetPhaseData(value, ePhItem.itDontWalkTime);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming }); 
                        Network.EndTrans(new SetOf<EFlagsEnum>());
                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        public Overridable WalkPedClear
        {
            get
            {
                if (LaneGroup != null)
                {
                    CorePhase thisPhase = GetPhaseObject();
                    // The local prime movement index picks the column of PhasePedGreenN.
                    // HCM_NOT_DEFINED means the lane group matched no left, through or right
                    // group, and the value stays empty.
                    int localMovementIndex = GetLocalPrimeMovementIndex(LaneGroup);
                    if (thisPhase != null && thisPhase.mIsPedestrianPhase &&
                        localMovementIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        // Walk plus flashing don't walk is the time shown when it agrees with the
                        // HCM computation.
                        int totalWalkTime = thisPhase.mWalkTime + thisPhase.mFlashDontWalkTime;
                        // The HCM pedestrian green is scaled by 10 and rounded half away from zero
                        // to compare with the integer phase times. For example, 18.04 gives 180.4
                        // and then 180, which matches walk 70 plus flash 110.
                        int totalWalkTimeHCM = (int)Math.Round(SignalNode.mHCM2010.PhasePedGreenN[1, localMovementIndex] * 10, 0,
                            MidpointRounding.AwayFromZero);
                        // If the two agree, the total goes out as a plain value. If they differ,
                        // the HCM figure is returned through OverrideData, so the form shows the
                        // computed value marked as overridden rather than the sum.
                        if (totalWalkTimeHCM == totalWalkTime)
                        {
                            return GrapHelpUnitUnit.IntToOverridable(totalWalkTime);
                        }

                        return GrapHelpUnitUnit.OverrideData(totalWalkTimeHCM);
                    }
                }

                // Non-pedestrian phases, missing phases and unmatched lane groups all give a
                // default Overridable.
                return new Overridable();
            } 
            set
            {}
        }

        public int RecallMode
        {
            get
            {
                if (LaneGroup != null)
                {
                    CorePhase thisPhase = GetPhaseObject();

                    if (thisPhase != null)
                    {
                        // GetRecall uses GetPrimePhaseId, which keys on the presenter's ApproachId
                        // and Direction, while thisPhase comes from the lane group's own approach
                        // id and direction.
                        if ((int) Node.GetTimePlan().GetRecall(GetPrimePhaseId()) >=
                            (int) SIM_RecallTypeEnum.COORD_RECALL)
                        {
                            // Once the time plan's recall is coordinated or higher, the phase is
                            // shown as one of two coordinated values: a phase whose own recall is
                            // PED_RECALL maps to COORD_MIN_RECALL, and any other maps to
                            // COORD_RECALL.
                            if (thisPhase.mPhaseRecall == SIM_RecallTypeEnum.PED_RECALL)
                            {
                                return (int) SIM_RecallTypeEnum.COORD_MIN_RECALL;
                            }

                            return (int) SIM_RecallTypeEnum.COORD_RECALL;
                        }
                        else
                        {
                            // Non-coordinated phases show their stored recall as its enum number,
                            // which lines up with the Value fields of RecallTypes.
                            return (int) thisPhase.mPhaseRecall;
                        }
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    SynLaneGroup currentLaneGroup = null;
                    var primePhaseIdsPhasingPlan = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = 0;
                    bool phaseable = false;
                    var primeId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);

                    CorePhase thisPhase = null;
                    if (phaseable && primeId > 0)
                    {
                        thisPhase = Node.GetTimePlan().GetCPhaseObject(primeId);
                    }

                    if (thisPhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase)thisPhase).SetPhaseData(value, ePhItem.itRecall);
                        // Unlike the other phase setters, recall edits mark dirLane rather than
                        // dirTiming.
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane });
                        Network.EndTrans(new SetOf<EFlagsEnum>());
                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        public ObservableCollection<ComboBoxStringItem> RecallComboValues
        {
            get { return _recallComboValues; }
        }

        public bool DualEntry
        {
            get
            {
                if (LaneGroup != null)
                {
                    CorePhase thisPhase = GetPhaseObject();

                    if (thisPhase != null)
                    {
                        return thisPhase.mPhaseDualEntry;
                    }
                }

                return false;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    SynLaneGroup currentLaneGroup = null;
                    var primePhaseIdsPhasingPlan = new int[2, 4];
                    SIM_ProtPermPhaseType primePhaseType = 0;
                    bool phaseable = false;
                    var primeId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);

                    SynPhase thisPhase = null;
                    if (phaseable && primeId > 0)
                    {
                        // The cast to SynTimePlan gives GetPhaseObject, which returns a SynPhase
                        // directly. Convert.ToInt32 below turns the bool into 1 or 0 for
                        // SetPhaseData.
                        thisPhase = ((SynTimePlan)Node.GetTimePlan()).GetPhaseObject(primeId);
                    }

                    if (thisPhase != null)
                    {
                        thisPhase.SetPhaseData(Convert.ToInt32(value), ePhItem.itDualEntry);
                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        public int AdjFlowRate
        {
            get 
            {
                if (LaneGroup != null)
                {
                    // GetCurrentLocalIndex maps this lane group to a column of the mHCM2010
                    // arrays. HCM_NOT_DEFINED means the lane group has no column, and the field
                    // shows 0.
                    int localIndexOfCurrent = HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup);
                    if (localIndexOfCurrent != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        // Row 1 of IntVolumeN is rounded half away from zero and then capped. For
                        // example, 412.5 becomes 413, and anything above HCM2010_MAX_FLOW_RATE is
                        // shown as that maximum.
                        int flowRate = (int)Math.Round(SignalNode.mHCM2010.IntVolumeN[1, localIndexOfCurrent], 0, MidpointRounding.AwayFromZero);
                        if (flowRate > CommonConstants.HCM2010_MAX_FLOW_RATE)
                        {
                            flowRate = CommonConstants.HCM2010_MAX_FLOW_RATE;
                        }

                        return flowRate;
                    }
                }

                return 0;
            }
            set {}
        }

        public int AdjNumberOfLanes
        {
            get 
            {
                if (LaneGroup != null)
                {
                    int localIndexOfCurrent = HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup);
                    if (localIndexOfCurrent != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        // The lane count is converted to double, rounded half away from zero so
                        // 2.5 becomes 3, and capped at SynConstants.MAX_LANES.
                        var adjLanes = (int)(Math.Round(Convert.ToDouble(SignalNode.mHCM2010.IntLanesN[1, localIndexOfCurrent]), 0, MidpointRounding.AwayFromZero));
                        if (adjLanes > SynConstants.MAX_LANES)
                        {
                            adjLanes = SynConstants.MAX_LANES;
                        }

                        return adjLanes;
                    }
                }

                return 0;
            }
            set { }
        }

        public int RTORVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    var approach = LaneGroup.LaneGroupApproach();
                    if(approach == null)
                    {
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    }

                    // Only shown when this lane group is the first filled slot to the right of
                    // through on its approach. A through-only approach, or any group that is not
                    // right-most, shows 0.
                    if (IsCurrentLaneGroupRightMost(approach, (SynLaneGroup)LaneGroup))
                    {
                        return GrapHelpUnitUnit.OverridableToInt(LaneGroup.laneGroupScenario.mHCM2010RTORVolume);
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    var approach = LaneGroup.LaneGroupApproach();
                    if(approach == null)
                    {
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    }

                    // The setter uses a different test from the getter: it compares with the
                    // highest filled direction from LN_RIGHT_TURN_2 down to LN_U_TURN, so on an
                    // approach with no right-side group the through group is accepted.
                    if (GetRightMostLaneGroupDirection(approach) == LaneGroup.mLaneGroupDirection)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        // The RTOR volume is capped at the lane group's own volume. For example,
                        // with a volume of 300, entering 350 stores 300 and entering 120 stores
                        // 120.
                        if (LaneGroup.laneGroupScenario.mLaneGroupVolume >= value)
                        {
                            LaneGroup.SetData(value, eLGItem.itHCM2010RTORVolume);
                        }
                        else
                        {
                            LaneGroup.SetData(LaneGroup.laneGroupScenario.mLaneGroupVolume, eLGItem.itHCM2010RTORVolume);
                        }
                        
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane });
                        Network.EndTrans(new SetOf<EFlagsEnum>());
                        NotifyPropertyChanged("");
                    }
                }

                // Inside this setter the call above resolves to this local function rather than
                // the class method of the same name. It returns the highest direction whose slot
                // in Approach.lngrps is filled, or the enum default when none is.
                DirectionEnum GetRightMostLaneGroupDirection(CoreApproach currentApproach)
                {
                    for (DirectionEnum direction = DirectionEnum.LN_RIGHT_TURN_2; direction >= DirectionEnum.LN_U_TURN; direction--)
                    {
                        if (Approach.lngrps[(int)direction] != null)
                        {
                            return direction;
                        }
                    }

                    return default(DirectionEnum);
                }
            }
        }

        public Overridable IdealSatdFlow
        {
            get 
            {
                if (LaneGroup != null)
                {
                    // The lane group's ideal saturation flow is narrowed to short before it is
                    // compared with the network's base saturation flow rate.
                    short saturationFlowRate = (short)LaneGroup.laneGroupScenario.mIdealSatFlow;
                    // A value that differs from the network base is returned through OverrideData,
                    // so the form marks it as user-set. An equal value is wrapped plainly in
                    // mDataAndFlag with no override marking.
                    if (saturationFlowRate != Network.networkScenario.mBaseSaturationFlowRate)
                    {
                        return GrapHelpUnitUnit.OverrideData(saturationFlowRate);
                    }
                    
                    return new Overridable() {mDataAndFlag = saturationFlowRate};
                }

                return new Overridable();
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    // OverridableToInt pulls the number out of the edited Overridable before
                    // SetData; the base-rate comparison in the getter then decides how it is shown
                    // next time.
                    LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itIdealFlow);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int PercHeavyVeh
        {
            get 
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.laneGroupScenario.mHeavyVehicles;
                }

                return 0;
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    // The percentage is stored as entered through eLGItem.itHeavyVehicles, with
                    // the usual undo record and dirLane flag.
                    LaneGroup.SetData(value, eLGItem.itHeavyVehicles);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public Overridable LaneUtilAdjFactor
        {
            get 
            {
                // Single-lane and empty groups get a default Overridable. For two or more lanes,
                // mLaneUtilFactorOv is passed through raw as mDataAndFlag.
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 1)
                {
                    return new Overridable { mDataAndFlag = LaneGroup.mLaneUtilFactorOv };
                }

                return new Overridable();
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    // The setter writes the raw mDataAndFlag back, so whatever flag bits the form
                    // sets round-trip without being unpacked here.
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itLaneUtil);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int PeakHourFactor
        {
            get 
            {
                if (LaneGroup != null)
                {
                    // Starts at PEAK_HOUR_FACTOR_MAX_INT and uses the lane group's own factor only
                    // when the network analysis period is shorter than ANALYSIS_TIME_PHF_LIMIT;
                    // longer periods always show the maximum.
                    int inOrOut = SynConstants.PEAK_HOUR_FACTOR_MAX_INT;
                    if (Network.networkScenario.mAnalysisPeriodMins < SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                    {
                        inOrOut = LaneGroup.laneGroupScenario.mPeakHourFactor;
                    }

                    return inOrOut;
                }

                return 0;
            }
            set { }
        }

        public int GrowthFactor
        {
            get 
            {
                if (LaneGroup != null)
                {
                    // Read-only on this form: the growth factor comes from the lane group
                    // scenario, and the empty setter ignores edits.
                    return LaneGroup.laneGroupScenario.growthFactor;
                }

                return 0;
            }
            set 
            {}
        }

        public int LostTimeAdjust
        {
            get
            {
                // Groups with no lanes and the U-turn direction show 0; every other lane group
                // shows its stored lost-time adjustment. StartupLostTime and
                // ExtensionOfEffectiveGreenTime use the same test.
                if (LaneGroup != null && LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN)
                {
                    return LaneGroup.laneGroupScenario.mLostTimeAdjust;

                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itLostAdjust);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int StartupLostTime
        {
            get
            {
                if (LaneGroup != null && LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN)
                {
                    // Shows the stored difference plus ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME.
                    // For example, a stored 5 over a default of 20 shows 25. The setter passes the
                    // entered value unchanged to SetData with itStartUpLostTime.
                    return LaneGroup.laneGroupScenario.mStartUpLostTimeDiff + ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME;

                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itStartUpLostTime);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int ExtensionOfEffectiveGreenTime
        {
            get
            {
                if (LaneGroup != null && LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN)
                {
                    // Computed by the lane group from its own data; the empty setter means the
                    // form cannot edit it.
                    return LaneGroup.GetExtEffGreenTimes();

                }

                return 0;
            }
            set
            {

            }
        }

        public Overridable HCMPlatoonRatio
        {
            get 
            {
                if (LaneGroup != null)
                {
                    // Compares the platoon rate from the coordination calculation with the HCM
                    // movement platoon ratio for this lane group's local column.
                    float fromLane = new CoordinationHCM2010().GetPlatoonRate(Node, ApproachId, Direction);
                    double toLane = SignalNode.mHCM2010.GetMovementPlatoonRatio(HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup));
                    // When the two agree, the ratio times 100, rounded half away from zero, is
                    // returned as a plain value. For example, 1.335 gives 133.5 and then 134.
                    if (fromLane == toLane)
                    {
                        return GrapHelpUnitUnit.IntToOverridable((int)Math.Round(Convert.ToDouble(100 * toLane), MidpointRounding.AwayFromZero));
                    }

                    // When they differ, the getter itself stores the HCM ratio as an overridden
                    // value in mHCM2010BlockageTimeOrPlatoonRatio before returning it, so reading
                    // this property can change the lane group's scenario data.
                    LaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio =
                        GrapHelpUnitUnit.OverrideData((int)Math.Round(Convert.ToDouble(100 * toLane), MidpointRounding.AwayFromZero));
                    return LaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio;
                }

                return default(Overridable);
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    // The user-changed flag is set before the guarded transaction opens, so it is
                    // already true when SetData writes the new ratio.
                    LaneGroup.laneGroupScenario.mHCM2010FlagDidUserChangeValue = true;
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itHCM2010PlatoonRatio);                    
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int HCMUpstreamFilteringFactor
        {
            get 
            {
                if (LaneGroup != null)
                {
                    // The factor is scaled by 100 and rounded half away from zero, so 0.875 shows
                    // as 88. Without a lane group it returns HCM_NOT_DEFINED rather than 0.
                    return (int)Math.Round(SignalNode.mHCM2010.UpstreamFilteringFactor(Node, LaneGroup.mLaneGroupApproachId)*100, MidpointRounding.AwayFromZero);
                }
                return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }
            set { }
        }

        public int PedestrianVolume
        {
            get 
            {
                // Only directions above LN_THRU display the conflicting pedestrian count. The
                // setter writes eLGItem.itPeds for any direction, so a value set on another
                // direction is stored but shown as 0.
                if (LaneGroup != null && LaneGroup.mLaneGroupDirection > DirectionEnum.LN_THRU)
                {
                    return LaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
                }

                return 0;
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itPeds);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int BicycleVolume
        {
            get 
            {
                // Same direction rule as PedestrianVolume: conflicting bicycles are shown only for
                // directions above LN_THRU, while the setter stores for any direction.
                if (LaneGroup != null && LaneGroup.mLaneGroupDirection > DirectionEnum.LN_THRU)
                {
                    return LaneGroup.laneGroupScenario.mLGConflictingBicycles;
                } 

                return 0;
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itBikes);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int OpposingRightTurnLaneInfluence
        {
            get 
            {
                // Only directions below LN_THRU are considered; all others show 0.
                if (LaneGroup != null &&
                    LaneGroup.mLaneGroupDirection < DirectionEnum.LN_THRU)
                {
                    // A turn type named "Prot" or "Split", or an empty name, leaves the value at
                    // 0. The name comes from TURN_TYPE_STRINGS at the index returned by TurnType.
                    var allowedTurnForPermitted = new List<string> {"Prot", "Split"};
                    var turn = GrapHelpUnitUnit.TURN_TYPE_STRINGS[TurnType];
                    if (turn != string.Empty && !allowedTurnForPermitted.Contains(turn))
                    {
                        // The stored flag is shown inverted: true shows 0 and false shows 1. The
                        // setter passes the form's number unchanged to SetData with
                        // itHCM2010RightTurnInfluence.
                        if (LaneGroup.laneGroupScenario.mHCM2010RightTurnLaneInfluence)
                        {
                            return 0;
                        }

                        return 1;
                    }
                }

                return 0;
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itHCM2010RightTurnInfluence);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int InitialQueue
        {
            get
            {
                // Zero-lane groups show no initial queue; the setter stores through
                // eLGItem.itInitialQueue regardless of lane count.
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    return LaneGroup.laneGroupScenario.mInitialQueue;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itInitialQueue);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane});
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int Speed 
        {
            get 
            {
                // Speed belongs to the approach, so only the row whose Direction matches the
                // approach's prime direction shows it; other rows of the same approach show 0.
                if (Approach != null && Approach.FindPrimeDirection() == Direction)
                {
                    return Approach.approachScenario.mApproachSpeed;
                }

                return 0;
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (Approach != null)
                {
                    // Writes to the approach with eAprItem.itSpeed, and then the blanket
                    // notification refreshes every row that shows this speed.
                    Approach.SetData(value, eAprItem.itSpeed);
                    NotifyPropertyChanged("");
                }
            }
        }

        public int LaneWidth 
        {
            get 
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.mLaneWidth;
                }

                return 0;
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    // Stored through eLGItem.itLaneWidth with the usual lock check, undo record
                    // and dirLane flag.
                    LaneGroup.SetData(value, eLGItem.itLaneWidth);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane }); 
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int ReceivingLanes
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Read-only receiving lane count for the lane group; the empty setter discards
                    // edits.
                    return LaneGroup.mReceivingLanes;
                }

                return 0;
            }
            set { }
        }

        public int Bay
        {
            get 
            {
                if (LaneGroup != null)
                {
                    // The local index is computed twice; both calls take the same arguments, and
                    // the first result is the one used to read the arrays.
                    int localIndexOfCurrent = HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup);
                    if (HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup) != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        // Bay lengths below 1 show as 0.
                        if (SignalNode.mHCM2010.IntBayLengthN[1, localIndexOfCurrent] >= 1f)
                        {
                            if (Network.mIsMetric)
                            {
                                // In metric networks the length is divided by DECIMETER_TO_FEET
                                // before rounding; otherwise the stored length is rounded half
                                // away from zero as is.
                                return (int)Math.Round(SignalNode.mHCM2010.IntBayLengthN[1, localIndexOfCurrent] / GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
                            }

                            return (int)Math.Round(SignalNode.mHCM2010.IntBayLengthN[1, localIndexOfCurrent], MidpointRounding.AwayFromZero);
                        }
                    }
                }
                return 0;
            }
            set { }
        }

        public bool ParkingPresent 
        {
            get 
            {
                // With no lane group this short-circuits to false before mIsParking is read.
                return LaneGroup != null && LaneGroup.laneGroupScenario.mIsParking;
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    // The bool is stored as 1 or 0 through eLGItem.itIsParking; ParkingManeuvers
                    // hides its count again once this is false.
                    LaneGroup.SetData(Convert.ToInt32(value), eLGItem.itIsParking);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane }); 
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int ParkingManeuvers 
        {
            get 
            {
                // The maneuver count is shown only while parking is present, but the setter stores
                // it through itNumParking either way.
                if (LaneGroup != null && LaneGroup.laneGroupScenario.mIsParking)
                {
                    return LaneGroup.laneGroupScenario.mParkingNumber; 
                }

                return 0;
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    LaneGroup.SetData(value, eLGItem.itNumParking);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane }); 
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int BusStoppingRate 
        {
            get 
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.laneGroupScenario.mBusStops;
                }

                return 0;
            }
            set 
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    // Stored through eLGItem.itBusStops with undo, dirLane change flag and a full
                    // refresh.
                    LaneGroup.SetData(value, eLGItem.itBusStops);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane }); 
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public string LeadingDetectorSize 
        {
            get 
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    // Only the first detector of the lane group is examined. Its type starts at 2,
                    // becomes 0 when extend is missing, and becomes 1 when extend is present but
                    // call is missing.
                    int detectorType = 2;
                    if (!LaneGroup.mLaneGroupDetects[0].mDetectorType.Contains(sDetcTypeEnum.dtExtend))
                    {
                        detectorType = 0;
                    }
                    else if (!LaneGroup.mLaneGroupDetects[0].mDetectorType.Contains(sDetcTypeEnum.dtCall))
                    {
                        detectorType = 1;
                    }
                    // The size test runs first, so a zero-size detector shows "No det." whatever
                    // its type. Otherwise type 1 shows "Pulse", and types 0 and 2 show
                    // mLeadingDetectorPositionPlusSize as text.
                    if (LaneGroup.mLaneGroupDetects[0].mDetectorSize == 0)
                    {
                        return "No det.";
                    }
                    else if (detectorType == 1)
                    {
                        return "Pulse";
                    }

                    return Convert.ToString(LaneGroup.mLeadingDetectorPositionPlusSize);
                }

                return string.Empty;
            }
            set { }
        }

        public int HCM2010Capacity 
        {
            get 
            {
                if (LaneGroup != null)
                {
                    int localIndexOfCurrent = HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup);
                    if (HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup) != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        // Row 1 capacity is rounded half away from zero and capped at
                        // HCM2010_MAX_CAPACITY. Unlike AdjFlowRate, a missing column or lane group
                        // gives HCM_NOT_DEFINED rather than 0.
                        int capacity = (int)Math.Round(SignalNode.mHCM2010.IntCapacityN[1, localIndexOfCurrent], 0, MidpointRounding.AwayFromZero);
                        if (capacity > CommonConstants.HCM2010_MAX_CAPACITY)
                        {
                            capacity = CommonConstants.HCM2010_MAX_CAPACITY;
                        }

                        return capacity;
                    }
                }

                return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }
            set { }
        }

        public int HCMVolumeByCapacity
        {
            get 
            {
                if (LaneGroup != null)
                {
                    int localIndexOfCurrent = HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup);
                    if (HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup) != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        int volByCap = 0;
                        // Zero or negative capacity leaves the ratio at 0.
                        if (SignalNode.mHCM2010.IntCapacityN[1, localIndexOfCurrent] > 0)
                        {
                            if (SignalNode.mHCM2010.IntCapacityN[1, localIndexOfCurrent] > CommonConstants.HCM2010_MAX_CAPACITY)
                            {
                                // Capping writes back into the shared IntCapacityN array, so later
                                // reads of this column see the capped capacity.
                                SignalNode.mHCM2010.IntCapacityN[1, localIndexOfCurrent] = CommonConstants.HCM2010_MAX_CAPACITY;
                            }
                            if (SignalNode.mHCM2010.IntCapacityN[1, localIndexOfCurrent] > CommonConstants.HCM2010_MIN_CAPACITY)
                            {
                                float volume = SignalNode.mHCM2010.IntVolumeN[1, localIndexOfCurrent];
                                float capacity = SignalNode.mHCM2010.IntCapacityN[1, localIndexOfCurrent];
                                // The ratio is scaled by 1000 and rounded. For example, volume 450
                                // over capacity 900 gives 500, and a capacity at or below
                                // HCM2010_MIN_CAPACITY leaves the ratio at 0.
                                volByCap = (int)Math.Round(volume / capacity * 1000, MidpointRounding.AwayFromZero);
                            }
                        }

                        return volByCap;
                    }
                }

                return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }
            set { }
        }

        public int HCMLaneGroupDelay
        {
            get 
            {
                if (LaneGroup != null)
                {
                    int localIndexOfCurrent = HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup);
                    if (HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup) != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        // Control delay is scaled by 10 and rounded half away from zero, so 25.35
                        // shows as 254.
                        return (int)Math.Round(10.0 * SignalNode.mHCM2010.GetControlDelay(localIndexOfCurrent), 0, MidpointRounding.AwayFromZero);
                    }
                }

                return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }
            set
            { }
        }

        public string HCMLaneGroupLOS
        {
            get 
            {
                if (LaneGroup != null)
                {
                    int localIndexOfCurrent = HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup);
                    if (HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup) != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        // A volume-to-capacity value above 1000, meaning volume greater than
                        // capacity at the scale used above, forces "F" before delay is looked at.
                        if (HCMVolumeByCapacity > 1000)
                        {
                            return "F";
                        }

                        // Both HCMVolumeByCapacity and HCMLaneGroupDelay must be non-zero.
                        // Otherwise the LOS stays empty; with both present, the unscaled control
                        // delay is graded by LOSByDelay.
                        if (HCMVolumeByCapacity != 0 && HCMLaneGroupDelay != 0)
                        {
                            return SignalNode.mHCM2010.LOSByDelay(SignalNode.mHCM2010.GetControlDelay(localIndexOfCurrent));
                        }
                    }
                }

                return string.Empty;
            }
            set {  }
        }

        public int HCMApproachDelay
        {
            get 
            {
                if (LaneGroup != null)
                {
                    int localIndexOfCurrent = HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup);
                    if (HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup) != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        var approach = LaneGroup.LaneGroupApproach();
                        if(approach == null)
                        {
                            approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                        }
                        
                        // Approach delay is shown only on the row of the approach's prime
                        // direction; the other lane groups of the approach show 0.
                        if (approach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection)
                        {
                            // Odd local indices in this list are read from a paired even column: 1
                            // and 16 read 6, 3 and 18 read 8, 5 and 12 read 2, 7 and 14 read 4.
                            // Other odd values and all even values are used as they are.
                            if (localIndexOfCurrent % 2 != 0)
                            {
                                if (localIndexOfCurrent == 1 || localIndexOfCurrent == 16)
                                {
                                    localIndexOfCurrent = 6;
                                }
                                else if (localIndexOfCurrent == 3 || localIndexOfCurrent == 18)
                                {
                                    localIndexOfCurrent = 8;
                                }
                                else if (localIndexOfCurrent == 5 || localIndexOfCurrent == 12)
                                {
                                    localIndexOfCurrent = 2;
                                }
                                else if (localIndexOfCurrent == 7 || localIndexOfCurrent == 14)
                                {
                                    localIndexOfCurrent = 4;
                                }
                            }

                            // The delay is scaled by 10. Values above HCM2010_MAX_APP_DELAY are
                            // returned as that maximum; others are rounded half away from zero, so
                            // 31.26 shows 313.
                            if (SignalNode.mHCM2010.IntApproachDelay[1, localIndexOfCurrent] * 10 > CommonConstants.HCM2010_MAX_APP_DELAY)
                            {
                                return CommonConstants.HCM2010_MAX_APP_DELAY;
                            }

                            return (int)Math.Round(SignalNode.mHCM2010.IntApproachDelay[1, localIndexOfCurrent] * 10.0, 0, MidpointRounding.AwayFromZero);
                        }
                    }
                }

                return 0;
            }
            set 
            { }
        }

        public string HCMApproachLOS
        {
            get 
            {
                if (LaneGroup != null)
                {
                    int localIndexOfCurrent = HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup);
                    if (HCM2010_SignalSupportParseData.GetCurrentLocalIndex(Network.project.ProjectModel.HCM2010SignalNodeData, SignalNode, LaneGroup) != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        // Reuses HCMApproachDelay, so only the prime direction row gets an
                        // approach LOS, and a 0 delay leaves it empty.
                        int appDelay = HCMApproachDelay;
                        if (appDelay != 0)
                        {
                            if (appDelay > CommonConstants.HCM2010_MAX_APP_DELAY)
                            {
                                return "F";
                            }

                            // Dividing by 10 undoes the scaling, so 313 is graded as a delay of
                            // 31.3.
                            return SignalNode.mHCM2010.LOSByDelay(appDelay / 10.0f);
                        }
                    }
                }

                return string.Empty;
            }
            set {  }
        }

        /// <summary>
        /// Reads the time plan's lock flag. When it is set, a timings-locked message is added to
        /// the project error log under the HCM2010 type and true is returned; every guarded setter
        /// calls this first, so each blocked edit adds another log entry.
        /// </summary>
        public bool CheckTimingsLocked()
        {
            bool lockViolation = Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;
            if (lockViolation)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE);
            }

            return lockViolation;
        }

        /// <summary>
        /// Inverts NetworkUnitUnit.NotAllowedForLightStatus, so setters may write only when that
        /// check reports no restriction.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        /// Chooses between the two static recall lists using the same coordinated-recall test as
        /// the RecallMode getter. Nothing changes when there is no lane group or no phase.
        /// </summary>
        public void UpdateRecallComboValues()
        {
            if (LaneGroup != null)
            {
                CorePhase thisPhase = GetPhaseObject();
                if (thisPhase != null)
                {
                    if ((int) Node.GetTimePlan().GetRecall(GetPrimePhaseId()) >= (int) SIM_RecallTypeEnum.COORD_RECALL)
                    {
                        // The static items are the same instances each time, so Contains finds the
                        // first coordinated item if that list is already loaded. The early return
                        // then avoids clearing a list the combo box is already showing.
                        if (_recallComboValues.Contains(CoordinatedRecallTypes[0]))
                        {
                            return;
                        }

                        // Clears and re-adds rather than assigning a new collection, so the object
                        // returned by RecallComboValues stays the same.
                        _recallComboValues.Clear();
                        foreach (var comboBoxStringItem in CoordinatedRecallTypes)
                        {
                            _recallComboValues.Add(comboBoxStringItem);
                        }
                    }
                    else
                    {
                        if (_recallComboValues.Contains(RecallTypes[0]))
                        {
                            return;
                        }

                        _recallComboValues.Clear();
                        foreach (var comboBoxStringItem in RecallTypes)
                        {
                            _recallComboValues.Add(comboBoxStringItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base refresh first, then the turn-type list, then the recall list. The recall
        /// refresh depends on the current phase and time plan recall, so it reflects any changes
        /// made before this call.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            base.UpdateAllDynamicComboValues();
            UpdateTurnTypeComboValues();
            UpdateRecallComboValues();
        }

        /// <summary>
        /// Uses the presenter's ApproachId and Direction rather than the lane group's fields, and
        /// discards every ref output except the returned id.
        /// </summary>
        public int GetPrimePhaseId()
        {
            SynLaneGroup currentLaneGroup = null;
            var primePhaseIdsPhasingPlan = new int[2, 4];
            SIM_ProtPermPhaseType primePhaseType = 0;
            bool phaseable = false;
            return SignalNode.GetPrimePhaseId(ApproachId, Direction, ref currentLaneGroup, ref primePhaseIdsPhasingPlan, ref primePhaseType, ref phaseable);
        }

        /// <summary>
        /// Resolves the lane group's approach, falling back to the node's approach table when
        /// LaneGroupApproach returns null, and then asks the static helper for the prime phase. It
        /// dereferences LaneGroup directly, so callers check it for null first, as every getter
        /// here does.
        /// </summary>
        public CorePhase GetPhaseObject()
        {
            var approach = LaneGroup.LaneGroupApproach();
            if (approach == null)
            {
                approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
            }

            // The approach's node is cast to SynSignal without a check, so this expects the
            // approach to belong to a signal.
            return getPhaseObject((SynSignal)approach.mApproachNode, LaneGroup);
        }

        /// <summary>
        /// Searches the project's HCM2010 local left, through and right lane group tables for
        /// approaches 1 to 4 and returns twice the first matching approach number, or
        /// HCM_NOT_DEFINED when nothing matches.
        /// </summary>
        public int GetLocalPrimeMovementIndex(CoreLaneGroup currentLaneGroup)
        {
            int localPrimeIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            try
            {
                new HCM2010_SignalSupportParseData();

                // All three turn slots of an approach map to the same index. For example, a match
                // on approach 3's left, through or right group returns 6.
                for (int synApprachNumber = 1; synApprachNumber <= 4; synApprachNumber++)
                {
                    if (HCM2010_SignalSupportParseData.AreLaneGroupsEqual(currentLaneGroup,
                        Network.project.ProjectModel.HCM2010SignalNodeData.HCM2010_localLeftLaneGroup[synApprachNumber]))
                    {
                        localPrimeIndex = (synApprachNumber*2);
                        return localPrimeIndex;
                    }

                    if (HCM2010_SignalSupportParseData.AreLaneGroupsEqual(currentLaneGroup,
                        Network.project.ProjectModel.HCM2010SignalNodeData.HCM2010_localThruLaneGroup[synApprachNumber]))
                    {
                        localPrimeIndex = (synApprachNumber*2);
                        return localPrimeIndex;
                    }

                    if (HCM2010_SignalSupportParseData.AreLaneGroupsEqual(currentLaneGroup,
                        Network.project.ProjectModel.HCM2010SignalNodeData.HCM2010_localRightLaneGroup[synApprachNumber]))
                    {
                        localPrimeIndex = (synApprachNumber*2);
                        return localPrimeIndex;
                    }
                }
            }
            finally
            {      
            }

            return localPrimeIndex;
        }

        /// <summary>
        /// Walks from LN_RIGHT_TURN_2 down to just above LN_THRU and decides on the first filled
        /// slot: true if it holds this lane group, false otherwise. If no direction right of
        /// through is filled, the result is false.
        /// </summary>
        public bool IsCurrentLaneGroupRightMost(CoreApproach currentApproach, SynLaneGroup currentLaneGroup)
        {
            var mostRightDirection = new DirectionEnum();
            // The new DirectionEnum() value is overwritten by the loop's start value at once.
            for (mostRightDirection = DirectionEnum.LN_RIGHT_TURN_2; mostRightDirection > DirectionEnum.LN_THRU; mostRightDirection--)
            {
                if (currentApproach.lngrps[(int)mostRightDirection] != null)
                {
                    if (currentApproach.lngrps[(int)mostRightDirection] == currentLaneGroup)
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
        /// Scans from LN_RIGHT_TURN_2 down to LN_U_TURN inclusive and returns the first direction
        /// with a lane group. When the approach has none, it returns the enum's default value.
        /// </summary>
        public DirectionEnum GetRightMostLaneGroupDirection(CoreApproach currentApproach)
        {
            var mostRightDirection = new DirectionEnum();
            for (DirectionEnum direction = DirectionEnum.LN_RIGHT_TURN_2; direction >= DirectionEnum.LN_U_TURN; direction--)
            {
                if (currentApproach.lngrps[(int) direction] != null)
                {
                    mostRightDirection = direction;
                    return mostRightDirection;
                }
            }

            return mostRightDirection;
        }

        /// <summary>
        /// Runs the HCM 2010 computation for this node against the project's shared HCM2010 signal
        /// data. The signal is passed by ref, and a non-empty error string is added to the project
        /// error log under the HCM2010 type.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            SignalHCM2010Support support = new SignalHCM2010Support();
            SynSignal signal = (SynSignal)Node;
            var errorStr = support.PerformComputation(Network.project.ProjectModel.HCM2010SignalNodeData, ref signal);

            if (errorStr != string.Empty)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, errorStr);
            }
        }

        /// <summary>
        /// Left and U-turn choices for the turn-type combo. Each item's Value equals its index into
        /// TURN_TYPE_STRINGS, so the TurnType setter can index straight back; index 15 sits between
        /// 3 and 4 in display order.
        /// </summary>
        private static List<ComboBoxStringItem> LeftAndUTurnTypes = new List<ComboBoxStringItem>()
        {
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[0], Value = 0},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[1], Value = 1},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[2], Value = 2},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[3], Value = 3},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[15], Value = 15},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[4], Value = 4},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[5], Value = 5},
        };

        /// <summary>
        /// Right-turn choices, also keyed by their TURN_TYPE_STRINGS index; index 16 is listed
        /// second, between 1 and 8.
        /// </summary>
        private static List<ComboBoxStringItem> RightTurnTypes = new List<ComboBoxStringItem>()
        {
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[1], Value = 1},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[16], Value = 16},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[8], Value = 8},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[9], Value = 9},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[10], Value = 10},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[11], Value = 11},
            new ComboBoxStringItem(){Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[12], Value = 12},
        };

        /// <summary>
        /// Non-coordinated recall choices, indices 0 to 3 of PhaseUnitUnit.RecallStrings;
        /// UpdateRecallComboValues loads these when the prime phase's time plan recall is below
        /// COORD_RECALL.
        /// </summary>
        private static List<ComboBoxStringItem> RecallTypes = new List<ComboBoxStringItem>()
        {
            new ComboBoxStringItem(){Name = PhaseUnitUnit.RecallStrings[0], Value = 0},
            new ComboBoxStringItem(){Name = PhaseUnitUnit.RecallStrings[1], Value = 1},
            new ComboBoxStringItem(){Name = PhaseUnitUnit.RecallStrings[2], Value = 2},
            new ComboBoxStringItem(){Name = PhaseUnitUnit.RecallStrings[3], Value = 3},
        };
        /// <summary>
        /// Coordinated recall choices, indices 4 and 5, matching the two values RecallMode returns
        /// once the time plan recall is COORD_RECALL or higher.
        /// </summary>
        private static List<ComboBoxStringItem> CoordinatedRecallTypes = new List<ComboBoxStringItem>()
        {
            new ComboBoxStringItem(){Name = PhaseUnitUnit.RecallStrings[4], Value = 4},
            new ComboBoxStringItem(){Name = PhaseUnitUnit.RecallStrings[5], Value = 5},
        };

        /// <summary>
        /// Looks up the prime phase for a lane group on a given signal. It returns null unless the
        /// movement is phaseable and ends up with a positive prime phase id.
        /// </summary>
        private static CorePhase getPhaseObject(SynSignal oNode, CoreLaneGroup oLaneGroup)
        {
            int primePhaseId = 0;
            SynLaneGroup localPrimeLaneGroup = null;
            var localPrimePhase = new int[2, 4];
            SIM_ProtPermPhaseType localPrimePhaseType = 0;
            bool phaseable = false;
            primePhaseId = oNode.GetPrimePhaseId(oLaneGroup.mLaneGroupApproachId, oLaneGroup.mLaneGroupDirection,
                ref localPrimeLaneGroup,
                ref localPrimePhase, ref localPrimePhaseType,
                ref phaseable);
            // For ordinary approach ids, the approach's own IsPhaseable test can override
            // GetPrimePhaseId. A direction it rejects has its id forced to 0, so no phase is
            // returned. Ids above MAX_APPROACH_ID skip this test.
            if (oLaneGroup.mLaneGroupApproachId <= GrapHelpUnitUnit.MAX_APPROACH_ID)
            {
                localPrimeLaneGroup = (SynLaneGroup)oNode.GetLG(oLaneGroup.mLaneGroupApproachId,
                    oLaneGroup.mLaneGroupDirection);
                if (!oNode.mApproachs[oLaneGroup.mLaneGroupApproachId].IsPhaseable(oLaneGroup.mLaneGroupDirection))
                {
                    primePhaseId = 0;
                }
            }

            CorePhase localPhaseObject = null;
            // Both the phaseable flag from GetPrimePhaseId and a positive id are required before
            // the time plan is asked for the CorePhase.
            if (phaseable && primePhaseId > 0)
            {
                localPhaseObject = oNode.GetTimePlan().GetCPhaseObject(primePhaseId);
            }

            return localPhaseObject;
        }
    }
}
