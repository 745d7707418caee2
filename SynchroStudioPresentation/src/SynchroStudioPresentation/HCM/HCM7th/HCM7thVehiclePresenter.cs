/*
 * Backs an HCM 7th vehicle-settings form for one lane group of a signalized node. Inputs are read
 * from the lane group, its approach and the node's time plan. Results come from the node's HCM7th
 * arrays at row 1, indexed by the lane group's movement index. Every non-empty setter first
 * refuses when timings are locked or the light status forbids edits, then writes inside
 * BeginTrans, SaveForUndo, a change flag and EndTrans. It finishes with a blank-name property
 * change. UpdateAllDynamicComboValues refreshes the three bound combo collections, and
 * UpdateHCMCalcs reruns the computation on the node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Common;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    public partial class HCM7thVehiclePresenter : PropFormPresenter
    {
        /// <summary>
        /// Bound turn-type choices. The same instance lives for the presenter's life and is
        /// refreshed through UpdateTurnTypeComboValues, which UpdateAllDynamicComboValues calls.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _turnTypeComboValues = new ObservableCollection<ComboBoxStringItem>();
        /// <summary>
        /// Recall choices, swapped in place between RecallTypes and CoordinatedRecallTypes by
        /// UpdateRecallComboValues, so the instance a view binds to never changes.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _recallComboValues = new ObservableCollection<ComboBoxStringItem>();
        /// <summary>
        /// Lane counts from 0 up to AdjNumberOfLanes, offered for lanes open during a work zone;
        /// grown or trimmed in place by UpdateLanesOpenDuringWorkzoneComboValues.
        /// </summary>
        private ObservableCollection<int> _lanesDuringWorkzoneComboValues = new ObservableCollection<int>();

        /// <summary>
        /// The parent goes to the base presenter. Nothing is filled here, so the three combo
        /// collections stay empty until their update methods run.
        /// </summary>
        public HCM7thVehiclePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// Uses an as cast, so this is null for a node that is not a TSSignal; the getters and
        /// setters below dereference it directly and so assume a signal node.
        /// </summary>
        public TSSignal SignalNode { get { return Node as TSSignal; } }

        /// <summary>
        /// Value comes from SynTIAIntegrationDMUnit.GetFutureVolume for the lane group, or 0
        /// without one; the empty setter discards edits, making the field display-only.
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

            set
            {

            }
        }

        public int TurnType
        {
            get 
            {
                if (LaneGroup != null)
                {
                   
                    // Only R_FREE_TURN_TYPE is hidden as 0. A permitted type after LN_THRU takes
                    // the first branch, and a permitted type elsewhere passes the second test, so
                    // every other type returns its own integer value.
                    SIM_TurnTypeEnum turnType = SignalNode.GetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection);
                    if (turnType == SIM_TurnTypeEnum.PERM_TURN_TYPE && Direction > DirectionEnum.LN_THRU)
                    {
                        return (int)SIM_TurnTypeEnum.PERM_TURN_TYPE;
                    }
                    else if (turnType != SIM_TurnTypeEnum.R_FREE_TURN_TYPE)
                    {
                        return (int)turnType;
                    }
                }

                return 0;
            }

            set
            {
                // Short-circuit order: when timings are locked, CheckTimingsLocked logs its
                // message and the light-status check never runs. Either refusal leaves the model
                // and the undo state untouched; the same guard opens every setter below.
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    // SaveForUndo is called after BeginTrans and before any write, the order every
                    // setter in this class keeps.
                    Node.SaveForUndo();

                    // value is an index into TURN_TYPE_STRINGS, and the signal receives the string
                    // rather than the number; the Value fields of LeftAndUTurnTypes and
                    // RightTurnTypes equal those indices, e.g. Value 15 sends
                    // TURN_TYPE_STRINGS[15].
                    SignalNode.SetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, GrapHelpUnitUnit.TURN_TYPE_STRINGS[value]);
                    // Turn-type and phase edits are flagged dirTiming, while the lane-group inputs
                    // further down use dirLane.
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });

                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    // An empty property name tells bound views that any property may have changed;
                    // this matters here because OpposingRightTurnLaneInfluence reads TurnType.
                    NotifyPropertyChanged("");
                }
            }
        }

        public ObservableCollection<ComboBoxStringItem> TurnTypeComboValues
        {
            get 
            {
                return _turnTypeComboValues;
            }
        }
        public string ProtectedPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    // LaneGroupApproach can return null, so the approach is looked up by id in the
                    // node's approach table instead; the same fallback recurs throughout this
                    // class.
                    TCApproach approach = LaneGroup.LaneGroupApproach();

                    if (approach == null)
                    {
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    }

                    // Phase text is produced only for directions the approach reports as
                    // phaseable; any other direction shows an empty field.
                    if (approach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        TSLaneGroup lg = null;
                        int[,] phaseId = new int[2, 4];
                        SIM_ProtPermPhaseType protPermit = 0;
                        bool protPermFlag = false;

                        // GetPrimePhaseId fills phaseId as two rows of four phase numbers; this
                        // property shows row 0 and PermittedPhase shows row 1.
                        SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
                        // EncodePhaseStr joins the row with spaces, and a row that encodes to "0"
                        // is displayed as an empty string.
                        string rt = GrapHelpUnitUnit.EncodePhaseStr(phaseId.GetRow(0), " ");

                        if (rt == "0")
                        {
                            return string.Empty;
                        }
                        else
                        {
                            return rt;
                        }
                    }
                }

                return string.Empty;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    // Four slots, matching one row of the [2, 4] array that GetPrimePhaseId fills.
                    int[] phaseId = new int[4];

                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    // DecodePhaseStr parses the user's text into phaseId.
                    GrapHelpUnitUnit.DecodePhaseStr(value, ref phaseId);
                    // The decoded list replaces row 0 while row 1 is copied back from
                    // mControlPhaseIds, so editing this field leaves the permitted phases as they
                    // were.
                    LaneGroup.SetPhases(phaseId, LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(1), false);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                    TCApproach approach = LaneGroup.LaneGroupApproach();

                    if (approach == null)
                    {
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    }

                    if (approach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        TSLaneGroup lg = null;
                        int[,] phaseId = new int[2, 4];
                        SIM_ProtPermPhaseType protPermit = 0;
                        bool protPermFlag = false;

                        SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
                        // Row 1 here, where ProtectedPhase reads row 0; the lookup and the
                        // "0"-to-empty rule are otherwise the same.
                        string rt = GrapHelpUnitUnit.EncodePhaseStr(phaseId.GetRow(1), " ");

                        if (rt == "0")
                        {
                            return string.Empty;
                        }
                        else
                        {
                            return rt;
                        }
                    }
                }

                return string.Empty;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    int[] phaseId = new int[4];

                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    GrapHelpUnitUnit.DecodePhaseStr(value, ref phaseId);
                    // Mirror of ProtectedPhase's setter: row 0 is preserved from mControlPhaseIds
                    // and the decoded text becomes row 1.
                    LaneGroup.SetPhases(LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(0), phaseId, false);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public bool LaggingPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    TSLaneGroup lg = null;
                    int[,] phaseId = new int[2, 4];
                    SIM_ProtPermPhaseType protPermit = 0;
                    bool protPermFlag = false;
                    int lgApproachId = LaneGroup.mLaneGroupApproachId;

                    // The returned phase order identifies the phase. A phase is fetched only when
                    // protPermFlag is set and the order is positive, otherwise the getter reads
                    // false.
                    int phaseOrder = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
                    TCPhase phase = null;

                    if (protPermFlag && phaseOrder > 0)
                    {
                        phase = Node.GetTimePlan().GetCPhaseObject(phaseOrder);
                    }

                    // An approach id of 0 always reads false.
                    if (phase != null && lgApproachId != 0) 
                    {
                        // mTimePlanPhases is indexed by the lane group's approach id here, and a
                        // null entry there gives false even when the phase object exists.
                        if (Node.GetTimePlan().timePlanScenario.mTimePlanPhases[lgApproachId] != null)
                        {
                            return Node.GetTimePlan().GetLagging(phaseOrder);
                        }
                    }
                }

                return false;
            }
            set
            {


                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    TSLaneGroup lg = null;
                    int[,] phaseId = new int[2, 4];
                    SIM_ProtPermPhaseType protPermit = 0;
                    bool protPermFlag = false;

                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    protPermit = 0;
                    int phaseOrder = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);

                    // Here the phase comes straight from GetPhaseObject(phaseOrder) with no
                    // protPermFlag test. When it is null nothing is written, yet the transaction
                    // still opens and closes and views are notified.
                    TSPhase phase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(phaseOrder);
                    if (phase != null)
                    {
                        // Convert.ToInt32 turns true into 1 and false into 0 for the integer
                        // phase-data slot.
                        phase.SetPhaseData(Convert.ToInt32(value), ePhItem.itLagging, false);
                    }

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public int OpposingRightTurnLaneInfluence
        {
            get
            {
                // Only directions ordered before LN_THRU can show an influence, and only when
                // their turn-type text is neither empty nor Prot or Split.
                if (LaneGroup != null && LaneGroup.mLaneGroupDirection < DirectionEnum.LN_THRU)
                {
                    // TurnType returns 0 for R_FREE_TURN_TYPE, so in that case the string looked
                    // up here is the one at index 0.
                    string HCM7th_TURN_TYPE_STRINGS = GrapHelpUnitUnit.TURN_TYPE_STRINGS[TurnType];
                    string[] excludedStrings = {"Prot", "Split"};

                    if (HCM7th_TURN_TYPE_STRINGS != string.Empty && !excludedStrings.Contains(HCM7th_TURN_TYPE_STRINGS))
                    {
                        // The stored flag is inverted for display, true showing 0 and false
                        // showing 1, while the setter passes the displayed value to SetData
                        // unchanged.
                        if (LaneGroup.laneGroupScenario.mHCM7thRightTurnLaneInfluence)
                        {
                            return 0;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                }

                return 0;

            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if(LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itHCM7thRightTurnInfluence);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                    // GetPhaseObject also forces the order to 0 for non-phaseable directions on
                    // approaches with ids up to 9, so such lane groups read 0 for every phase
                    // timing.
                    TCPhase phase = GetPhaseObject();

                    if (phase != null)
                    {
                        // Reads mVehicleExtension10, while the setter writes through
                        // ePhItem.itMaxExt10.
                        return phase.mVehicleExtension10;
                    }
                }

                return 0;
            }
            set
            {

                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    TSLaneGroup lg = null;
                    int[,] phaseId = new int[2, 4];
                    SIM_ProtPermPhaseType protPermit = 0;
                    bool protPermFlag = false;

                    // The setter repeats the phase lookup inline instead of calling
                    // GetPhaseObject, so the phaseable test applied by the getters' lookup is not
                    // made here.
                    int phaseOrder = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
                    TCPhase phase = null;

                    if (protPermFlag && phaseOrder > 0)
                    {
                        phase = Node.GetTimePlan().GetCPhaseObject(phaseOrder);
                    }

                    // The transaction opens only when a phase is found; without a prime phase with
                    // protPermFlag set, the edit is dropped with no log entry and no notification.
                    if (phase != null)
                    {
                        ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value,  ePhItem.itMaxExt10, false);

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                    TCPhase phase = GetPhaseObject();

                    if (phase != null)
                    {
                        return phase.mPhaseMinGreen;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    TSLaneGroup lg = null;
                    int[,] phaseId = new int[2, 4];
                    SIM_ProtPermPhaseType protPermit = 0;
                    bool protPermFlag = false;

                    // Same inline lookup as PassageTime; the value is written to the minimum-green
                    // slot of the prime phase.
                    int phaseOrder = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
                    TCPhase phase = null;

                    if (protPermFlag && phaseOrder > 0)
                    {
                        phase = Node.GetTimePlan().GetCPhaseObject(phaseOrder);
                    }

                    if (phase != null)
                    {
                        ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value,  ePhItem.itMinGreen, false);

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                    TCPhase phase = GetPhaseObject();

                    if (phase != null)
                    {
                        // fmaxSplit is the same field MaximumGreen subtracts from.
                        return phase.fmaxSplit;
                    }
                }

                return 0;
            }
            set
            {

                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    TSLaneGroup lg = null;
                    int[,] phaseId = new int[2, 4];
                    SIM_ProtPermPhaseType protPermit = 0;
                    bool protPermFlag = false;

                    int phaseOrder = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
                    TCPhase phase = null;

                    if (protPermFlag && phaseOrder > 0)
                    {
                        phase = Node.GetTimePlan().GetCPhaseObject(phaseOrder);
                    }

                    if (phase != null)
                    {
                        ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value,  ePhItem.itmaxSplit, false);

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                    TCPhase phase = GetPhaseObject();

                    if (phase != null)
                    {
                        // Derived, not stored: maximum split minus yellow minus all-red. For
                        // example, a split of 30 with yellow 4 and all-red 1 gives 25. The empty
                        // setter makes it display-only.
                        return phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime;
                    }
                }

                return 0;
            }
            set
            {
            }
        }

        public int YellowTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase phase = GetPhaseObject();

                    if (phase != null)
                    {
                        return phase.mPhaseYellowTime;
                    }
                }

                return 0;
            }

            set
            {

                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    TSLaneGroup lg = null;
                    int[,] phaseId = new int[2, 4];
                    SIM_ProtPermPhaseType protPermit = 0;
                    bool protPermFlag = false;

                    int phaseOrder = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
                    TCPhase phase = null;

                    // Phase timing writes need both protPermFlag and a positive phase order, as in
                    // the other timing setters.
                    if (protPermFlag && phaseOrder > 0)
                    {
                        phase = Node.GetTimePlan().GetCPhaseObject(phaseOrder);
                    }

                    if (phase != null)
                    {
                        ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value,  ePhItem.ityellowTime, false);

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                    TCPhase phase = GetPhaseObject();

                    if (phase != null)
                    {
                        return phase.mPhaseAllRedtime;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    TSLaneGroup lg = null;
                    int[,] phaseId = new int[2, 4];
                    SIM_ProtPermPhaseType protPermit = 0;
                    bool protPermFlag = false;

                    int phaseOrder = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
                    TCPhase phase = null;

                    if (protPermFlag && phaseOrder > 0)
                    {
                        phase = Node.GetTimePlan().GetCPhaseObject(phaseOrder);
                    }

                    if (phase != null)
                    {
                        ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value, ePhItem.itAllRedTime, false);

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)Node.GetNodeNet()).EndTrans();

                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        public int LostTimeAdjust
        {
            get
            {
                // Lane groups with no lanes, and U-turn lane groups, show 0 instead of their
                // stored adjustment; the setter still writes for them.
                if (LaneGroup != null && LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN)
                {
                    return LaneGroup.laneGroupScenario.mLostTimeAdjust;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itLostAdjust);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                    // The lane group stores only a difference, and the display adds
                    // ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME, so a stored difference of 0
                    // shows the default. The setter passes the full displayed value to SetData.
                    return LaneGroup.laneGroupScenario.mStartUpLostTimeDiff + ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itStartUpLostTime);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                    // Computed by GetExtEffGreenTimes on the lane group, under the same lane-count
                    // and U-turn rule as the two lost-time fields; the empty setter discards
                    // edits.
                    return LaneGroup.GetExtEffGreenTimes();
                }

                return 0;
            }
            set
            {

            }
        }

        public int WalkTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase phase = GetPhaseObject();

                    // Walk time is shown only for phases flagged mIsPedestrianPhase; any other
                    // phase reads 0, though the setter writes regardless of the flag.
                    if (phase != null && phase.mIsPedestrianPhase)
                    {
                        return phase.mWalkTime;
                    }
                }
                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    TSLaneGroup lg = null;
                    int[,] phaseId = new int[2, 4];
                    SIM_ProtPermPhaseType protPermit = 0;
                    bool protPermFlag = false;

                    int phaseOrder = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
                    TCPhase phase = null;

                    if (protPermFlag && phaseOrder > 0)
                    {
                        phase = Node.GetTimePlan().GetCPhaseObject(phaseOrder);
                    }

                    if (phase != null)
                    {
                        ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value,  ePhItem.itWalkTime, false);

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                    TCPhase phase = GetPhaseObject();

                    if (phase != null && phase.mIsPedestrianPhase)
                    {
                        // Same pedestrian-phase rule as WalkTime.
                        return phase.mFlashDontWalkTime;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    TSLaneGroup lg = null;
                    int[,] phaseId = new int[2, 4];
                    SIM_ProtPermPhaseType protPermit = 0;
                    bool protPermFlag = false;

                    int phaseOrder = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
                    TCPhase phase = null;

                    if (protPermFlag && phaseOrder > 0)
                    {
                        phase = Node.GetTimePlan().GetCPhaseObject(phaseOrder);
                    }

                    if (phase != null)
                    {
                        ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value, ePhItem.itDontWalkTime, false);

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)Node.GetNodeNet()).EndTrans();

                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        public int WalkPedClear
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase phase = GetPhaseObject();

                    // The movement index must be defined as well as the phase being a pedestrian
                    // phase.
                    int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);

                    if (phase != null && phase.mIsPedestrianPhase && (movementIndex != CommonConstants.NOT_DEFINED))
                    {
                        // Sum of walk and flashing don't walk, e.g. 7 and 15 give 22; the empty
                        // setter makes it display-only.
                        return phase.mWalkTime + phase.mFlashDontWalkTime;
                    }
                }

                return 0;
            }
            set
            {
            }
        }

        public int RecallMode
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase phase = GetPhaseObject();

                    if (phase != null)
                    {
                        // When the time plan's recall for the prime phase is COORD_RECALL or
                        // higher, the phase's own recall is folded into two choices: PED_RECALL
                        // shows as COORD_MIN_RECALL and anything else as COORD_RECALL.
                        // UpdateRecallComboValues makes the same test when choosing between its
                        // two lists.
                        if (Node.GetTimePlan().GetRecall(GetPrimePhaseId()) >= SIM_RecallTypeEnum.COORD_RECALL)
                        {
                            if(phase.mPhaseRecall == SIM_RecallTypeEnum.PED_RECALL)
                            {
                                return (int)SIM_RecallTypeEnum.COORD_MIN_RECALL;
                            }
                            else
                            {
                                return (int)SIM_RecallTypeEnum.COORD_RECALL;
                            }
                        }
                        else
                        {
                            return (int)phase.mPhaseRecall;
                        }
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    TSLaneGroup lg = null;
                    int[,] phaseId = new int[2, 4];
                    SIM_ProtPermPhaseType protPermit = 0;
                    bool protPermFlag = false;

                    int phaseOrder = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
                    TCPhase phase = null;

                    if (protPermFlag && phaseOrder > 0)
                    {
                        phase = Node.GetTimePlan().GetCPhaseObject(phaseOrder);
                    }

                    if (phase != null)
                    {
                        ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value, ePhItem.itRecall, false);

                        // Recall edits are flagged dirLane, unlike the other phase-timing setters,
                        // which use dirTiming.
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                        ((TSNetwork)Node.GetNodeNet()).EndTrans();

                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        public ObservableCollection<ComboBoxStringItem> RecallComboValues
        {
            get
            {
                return _recallComboValues;
            }
        }

        public int AdjFlowRate
        {
            get
            {
                if (LaneGroup != null)
                {
                    int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);

                    if (movementIndex != CommonConstants.NOT_DEFINED)
                    {
                        // Row 1 of IntVolumeN rounded half away from zero, so 123.5 becomes 124,
                        // then capped at HCM7th_MAX_FLOW_RATE; the empty setter makes it
                        // display-only.
                        int flowRate = (int)Math.Round(SignalNode.mHCM7th.IntVolumeN[1, movementIndex], 0, MidpointRounding.AwayFromZero);

                        if (flowRate > CommonConstants.HCM7th_MAX_FLOW_RATE)
                        {
                            flowRate = CommonConstants.HCM7th_MAX_FLOW_RATE;
                        }

                        return flowRate;
                    }
                }

                return 0;
            }
            set
            {
            }
        }

        public int PeakHourFactor
        {
            get
            {
                if (LaneGroup != null)
                {
                    int peakHourFactor = SynConstants.PEAK_HOUR_FACTOR_MAX_INT;

                    // An analysis period of ANALYSIS_TIME_PHF_LIMIT minutes or more shows
                    // PEAK_HOUR_FACTOR_MAX_INT instead of the stored factor, while the setter
                    // still writes the stored factor.
                    if (((TSNetwork)Node.GetNodeNet()).networkScenario.mAnalysisPeriodMins < SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                    {
                        peakHourFactor = LaneGroup.laneGroupScenario.mPeakHourFactor;
                    }

                    return peakHourFactor;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itPhf);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public int GrowthFactor
        {
            get
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.laneGroupScenario.growthFactor;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itGrowth);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public int AdjNumberOfLanes
        {
            get
            {
                // Lane count from row 1 of IntLanesN, capped at 9;
                // UpdateLanesOpenDuringWorkzoneComboValues sizes its list from this value.
                int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);

                if (movementIndex != CommonConstants.NOT_DEFINED)
                {
                    int lanes = SignalNode.mHCM7th.IntLanesN[1, movementIndex];

                    if (lanes > 9)
                    {
                        lanes = 9;
                    }

                    return lanes;
                }

                return 0;
            }
            set
            {
            }
        }

        public int PedestrianVolume
        {
            get
            {
                // Only directions ordered after LN_THRU show a value; the setter writes for any
                // direction.
                if (LaneGroup != null && LaneGroup.mLaneGroupDirection > DirectionEnum.LN_THRU)
                {
                    return LaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itPeds);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public int BicycleVolume
        {
            get
            {
                // Same direction rule as PedestrianVolume.
                if (LaneGroup != null && LaneGroup.mLaneGroupDirection > DirectionEnum.LN_THRU)
                {
                    return LaneGroup.laneGroupScenario.mLGConflictingBicycles;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itBikes);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public int RTORVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Only the rightmost lane group on the approach, as found by
                    // IsLaneGroupRightMost, shows the RTOR volume.
                    if (IsLaneGroupRightMost())
                    {
                        return GrapHelpUnitUnit.OverridableToInt(LaneGroup.laneGroupScenario.mHCM7thRTORVolume);
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    TCApproach approach = LaneGroup.LaneGroupApproach();

                    if (approach == null)
                    {
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    }

                    // The setter uses its own local rightmost search, and edits on any other lane
                    // group are dropped without a log entry.
                    if (GetRightMostLaneGroupDirection(approach) == LaneGroup.mLaneGroupDirection)
                    {
                        ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                        Node.SaveForUndo();

                        // Clamped to the lane group's volume: entering 300 with a volume of 250
                        // stores 250, and a value equal to the volume passes through.
                        if (LaneGroup.laneGroupScenario.mLaneGroupVolume >= value)
                        {
                            LaneGroup.SetData(value, eLGItem.itHCM7thRTORVolume);
                        }
                        else
                        {
                            LaneGroup.SetData(LaneGroup.laneGroupScenario.mLaneGroupVolume, eLGItem.itHCM7thRTORVolume);
                        }

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                        ((TSNetwork)Node.GetNodeNet()).EndTrans();

                        NotifyPropertyChanged("");
                    }
                }

                // Scans Approach.lngrps from LN_RIGHT_TURN_2 down to LN_U_TURN and returns the
                // first direction holding a lane group, or LN_NONE when every slot is empty.
                DirectionEnum GetRightMostLaneGroupDirection(TCApproach currentApproach)
                {
                    for (DirectionEnum direction = DirectionEnum.LN_RIGHT_TURN_2; direction >= DirectionEnum.LN_U_TURN; direction--)
                    {
                        if (Approach.lngrps[(int)direction] != null)
                        {
                            return direction;
                        }
                    }

                    return DirectionEnum.LN_NONE;
                }
            }
        }

        public Overridable IdealSatdFlow
        {
            get
            {
                if (LaneGroup != null)
                {
                    int idealSatFlow = LaneGroup.laneGroupScenario.mIdealSatFlow;

                    // A stored value different from the network's mBaseSaturationFlowRate is
                    // returned with the override flag through OverrideData; an equal value is
                    // returned plain.
                    if (idealSatFlow != Network.networkScenario.mBaseSaturationFlowRate)
                    {
                        return GrapHelpUnitUnit.OverrideData(idealSatFlow);
                    }

                    return new Overridable() { mDataAndFlag = idealSatFlow };
                }

                return default(Overridable);
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    // The Overridable is converted with OverridableToInt before it reaches
                    // SetData.
                    LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itIdealFlow);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public int CAVBaseSatFlow
        {
            get
            {
                // Shown only while mCAVProportion is positive and the lane group is neither a
                // protected nor a permitted left turn; those two cases have their own factors
                // further down.
                if (Network.mCAVProportion > 0 && LaneGroup != null && !HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(LaneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(LaneGroup))
                {
                    int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);

                    if (movementIndex != CommonConstants.NOT_DEFINED)
                    {
                        // The array value is converted to double and rounded half away from zero.
                        // There is no setter, so the binding is read-only.
                        return (int)Math.Round(Convert.ToDouble(SignalNode.mHCM7th.parameters.CAVBaseSatFlow[1, movementIndex]), 0, MidpointRounding.AwayFromZero);
                    }
                }

                return 0;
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
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itHeavyVehicles);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public int LaneUtilAdjFactor
        {
            get
            {
                // Shown only for lane groups of more than one lane; a single-lane group shows 0.
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 1)
                {
                    return LaneGroup.mLaneUtilFactorOv;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itLaneUtil);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itLaneWidth);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public float LaneWidthAdjFactor
        {
            get
            {
                if (LaneGroup != null && Network.mCAVProportion <= 0)
                {
                    int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);

                    if (movementIndex != CommonConstants.NOT_DEFINED)
                    {
                        // With a positive mCAVProportion or an undefined movement index the getter
                        // returns 1 instead.
                        return SignalNode.mHCM7th.parameters.LaneWidthAdjFac[1, movementIndex];
                    }
                }

                return 1f;
            }
        }

        public bool ParkingPresent
        {
            get
            {
                return LaneGroup != null && LaneGroup.laneGroupScenario.mIsParking;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(Convert.ToInt32(value), eLGItem.itIsParking);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public int ParkingManeuvers
        {
            get
            {
                // The maneuver count shows 0 while parking is off.
                if (LaneGroup != null && LaneGroup.laneGroupScenario.mIsParking)
                {
                    return LaneGroup.laneGroupScenario.mParkingNumber;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itNumParking);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itBusStops);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public float CAVProtLeftTurnLaneAdj
        {
            get
            {
                // Returns 1 unless mCAVProportion is positive, the lane group is a protected left
                // turn and its movement index is defined; CAVPermLeftTurnLaneAdj keeps the same
                // rule for permitted left turns.
                if (LaneGroup != null && Network.mCAVProportion > 0 && HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(LaneGroup))
                {
                    int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);

                    if (movementIndex != CommonConstants.NOT_DEFINED)
                    {
                        return SignalNode.mHCM7th.parameters.CAVProtLeftTurnAdjFac[1, movementIndex];
                    }
                }

                return 1f;
            }
        }

        public float CAVPermLeftTurnLaneAdj
        {
            get
            {
                if (LaneGroup != null && Network.mCAVProportion > 0 && HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(LaneGroup))
                {
                    int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);

                    if (movementIndex != CommonConstants.NOT_DEFINED)
                    {
                        return SignalNode.mHCM7th.parameters.CAVPermLeftTurnAdjFac[1, movementIndex];
                    }
                }

                return 1f;
            }
        }

        public bool WorkZoneOnApproach
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCApproach approach = LaneGroup.LaneGroupApproach();

                    if (approach == null)
                    {
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    }

                    // The flag lives on the approach, but only the lane group in the approach's
                    // prime direction shows it; the others read false.
                    if (approach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection)
                    {
                        return approach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach;
                    }
                }

                return false;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    // The setter writes the approach flag from any lane group of the approach, not
                    // only the prime one.
                    TCApproach approach = LaneGroup.LaneGroupApproach();

                    if (approach == null)
                    {
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    }

                    // Written straight to the approach scenario rather than through SetData.
                    approach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach = value;

                    // Switching on seeds lanes-open values for the lane groups from LN_U_TURN
                    // through LN_THRU; switching off leaves those values as they are.
                    if (value)
                    {
                        SetInitialWorkZoneLanes(LaneGroup);
                    }

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public Overridable TotalApproachLaneWidth
        {
            get
            {
                // Shown only for the prime-direction lane group while its approach has a work
                // zone.
                if (LaneGroup != null && Approach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection && Approach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach)
                {
                    bool isMetric = ((TSNetwork)((TSSignal)LaneGroup.GetNode()).GetNodeNet()).mIsMetric;

                    // The stored width is kept in feet. The first read that finds NOT_DEFINED
                    // seeds it from GetApproachWidth, converting from decimetres on metric
                    // networks. This write happens inside a getter, outside any transaction or
                    // undo step.
                    if (Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet == CommonConstants.NOT_DEFINED)
                    {
                        float approachWidth = (float)GetApproachWidth();

                        if (isMetric)
                        {
                            approachWidth = (float)(approachWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                        }

                        Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet = approachWidth;
                    }

                    float totalWidth = (float)Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet;

                    if (isMetric)
                    {
                        // Metric display converts feet back to decimetres. For example, with
                        // METER_TO_FEET near 3.28, 33 feet becomes about 10.06 metres and shows as
                        // 100 after the int cast.
                        totalWidth = (float)(totalWidth / GrapHelpUnitUnit.METER_TO_FEET * 10d);
                    }

                    Overridable result = new Overridable() { mDataAndFlag = (int)totalWidth };

                    // Once the user has set the width, it is returned with the override flag.
                    if (Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthChangedByUser)
                    {
                        result = GrapHelpUnitUnit.OverrideData(result.mDataAndFlag);
                    }

                    return result;
                }

                return default(Overridable);
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    int totalWidth = GrapHelpUnitUnit.OverridableToInt(value);

                    // The entered width is checked against GetApproachWidth in display units
                    // before any conversion; a larger value is refused with a logged error and
                    // nothing is written.
                    if (totalWidth <= GetApproachWidth())
                    {
                        ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                        Node.SaveForUndo();

                        // Stored back in feet, with metric input in decimetres multiplied by
                        // DECIMETER_TO_FEET; the user-changed flag makes later reads return it as
                        // overridden.
                        Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet = ((TSNetwork)Node.GetNodeNet()).mIsMetric ? (float)(totalWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET) : totalWidth;
                        Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthChangedByUser = true;

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                        ((TSNetwork)Node.GetNodeNet()).EndTrans();

                        NotifyPropertyChanged("");
                    }
                    else
                    {
                        Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, "Total work zone approach width cannot exceed present approach width.");
                    }
                }
            }
        }

        public Overridable LanesOpenDuringWorkZone
        {
            // Returns the stored Overridable as is, flag included, or the default value without a
            // lane group.
            get => LaneGroup != null ? LaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone : default;
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    int lanesOpen = GrapHelpUnitUnit.OverridableToInt(value);

                    // Two checks run in order: first the fixed 0 to 4 range, then the lane group's
                    // own lane count. For example, 3 on a two-lane group logs that only 2 lanes
                    // are available.
                    if (lanesOpen < 0 || lanesOpen > 4)
                    {
                        Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, "Lanes open during work zone must be between 0 and 4.");
                        return;
                    }

                    if (lanesOpen <= LaneGroup.mLaneGroupLanesNumber)
                    {
                        ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                        Node.SaveForUndo();

                        LaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone = value;
                        // Marked overridden right after storing, so SetWorkZoneLane keeps this
                        // value the next time the work zone is switched on.
                        GrapHelpUnitUnit.SetDataAsOverridden(ref LaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone);

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                        ((TSNetwork)Node.GetNodeNet()).EndTrans();

                        NotifyPropertyChanged("");
                    }
                    else
                    {
                        Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, "There are only " + Convert.ToString(LaneGroup.mLaneGroupLanesNumber) + " lanes available in this lane group.");
                    }
                }
            }
        }

        public ObservableCollection<int> LanesDuringWorkzoneComboValues
        {
            get
            {
                return _lanesDuringWorkzoneComboValues;
            }
        }

        public Overridable HCMPlatoonRatio
        {
            get
            {
                if (LaneGroup != null)
                {
                    int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);
                    // The platoon ratio is scaled by 100 and truncated by the int cast, e.g. 0.874
                    // becomes 87.
                    Overridable ratio = new Overridable() { mDataAndFlag = (int)(SignalNode.mHCM7th.GetMovementPlatoonRatio(movementIndex) * 100d) };

                    // mHCM7thFlagDidUserChangeValue decides whether the ratio comes back flagged
                    // as overridden.
                    if (LaneGroup.laneGroupScenario.mHCM7thFlagDidUserChangeValue)
                    {
                        ratio = GrapHelpUnitUnit.OverrideData(ratio.mDataAndFlag);
                    }

                    return ratio;
                }

                return default(Overridable);
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    // The user-changed flag is set before the transaction opens.
                    LaneGroup.laneGroupScenario.mHCM7thFlagDidUserChangeValue = true;

                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    // Stored as mDataAndFlag directly, without the OverridableToInt conversion the
                    // other Overridable setters use.
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itHCM7thPlatoonRatio);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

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
                    // The factor for the lane group's approach, shown as a percentage rounded half
                    // away from zero, e.g. 0.875 becomes 88; the empty setter makes it
                    // display-only.
                    return (int)Math.Round(SignalNode.mHCM7th.UpstreamFilteringFactor(Node, LaneGroup.mLaneGroupApproachId) * 100f, MidpointRounding.AwayFromZero);
                }

                // NOT_DEFINED rather than 0 marks the absence of a lane group here and in several
                // result getters below.
                return CommonConstants.NOT_DEFINED;
            }
            set
            {
            }
        }

        public int InitialQueue
        {
            get
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    return LaneGroup.laneGroupScenario.mInitialQueue;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itInitialQueue);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public bool UnsigDelayChooseToInclude
        {
            get
            {
                // Reads true only when the lane group qualifies through IsUnsigVolumeApplicable
                // and the user has opted in; the setter stores the choice either way.
                return LaneGroup != null && LaneGroup.IsUnsigVolumeApplicable() && LaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    // Written straight to the scenario field, not through SetData.
                    LaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude = value;

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public int UnsignalizedMovementDelay
        {
            get
            {
                if (LaneGroup != null && LaneGroup.IsUnsigVolumeApplicable() && LaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                {
                    return LaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN;
                }

                // NOT_DEFINED when the delay is not applicable or the user has not opted in.
                return CommonConstants.NOT_DEFINED;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    // The value is divided by 100 before the test, so 0 to 6000 is accepted and
                    // 6001, which is 60.01 after scaling, is refused with a logged error.
                    if (value < 0 || value / 100d > 60d)
                    {
                        Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, "Unsignalized Movement Delay must be between 0 and 60");
                        return;
                    }

                    ((TSNetwork)Node.GetNodeNet()).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN = value;

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane });
                    ((TSNetwork)Node.GetNodeNet()).EndTrans();

                    NotifyPropertyChanged("");
                }
            }
        }

        public int RightTurnChannelized
        {
            get
            {
                // Only the lane group in the approach's rightest direction shows its
                // channelization type; the node is reached here through LaneGroup.GetNode instead
                // of Node.
                if (LaneGroup != null && ((TCNode)LaneGroup.GetNode()).mApproachs[LaneGroup.mLaneGroupApproachId].FindRightestDirection() == LaneGroup.mLaneGroupDirection)
                {
                    return ((TCNode)LaneGroup.GetNode()).mApproachs[LaneGroup.mLaneGroupApproachId].mRightChannelType;
                }

                return 0;
            }
            set
            {
            }
        }

        public int HCM7thCapacity
        {
            get
            {
                if (LaneGroup != null)
                {
                    int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);

                    if (movementIndex != CommonConstants.NOT_DEFINED && !LaneGroup.IsUnsigVolumeApplicable())
                    {
                        // Row 1 of IntCapacityN rounded half away from zero and capped at
                        // HCM7th_MAX_CAPACITY; lane groups with applicable unsignalized volume
                        // show NOT_DEFINED.
                        int capacity = (int)Math.Round(SignalNode.mHCM7th.IntCapacityN[1, movementIndex], MidpointRounding.AwayFromZero);

                        if (capacity > CommonConstants.HCM7th_MAX_CAPACITY)
                        {
                            capacity = CommonConstants.HCM7th_MAX_CAPACITY;
                        }

                        return capacity;
                    }
                }

                return CommonConstants.NOT_DEFINED;
            }
            set
            {
            }
        }

        public int HCMVolumeByCapacity
        {
            get
            {
                if (LaneGroup != null)
                {
                    int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);

                    if (movementIndex != CommonConstants.NOT_DEFINED && !LaneGroup.IsUnsigVolumeApplicable())
                    {
                        if (SignalNode.mHCM7th.IntCapacityN[1, movementIndex] > 0f)
                        {
                            // The cap is written back into IntCapacityN, so reading this property
                            // changes the stored result that HCM7thCapacity and later reads see.
                            if (SignalNode.mHCM7th.IntCapacityN[1, movementIndex] > CommonConstants.HCM7th_MAX_CAPACITY)
                            {
                                SignalNode.mHCM7th.IntCapacityN[1, movementIndex] = CommonConstants.HCM7th_MAX_CAPACITY;
                            }

                            // Capacities at or below HCM7th_MIN_CAPACITY, and zero capacities,
                            // fall through to 0.
                            if (SignalNode.mHCM7th.IntCapacityN[1, movementIndex] > CommonConstants.HCM7th_MIN_CAPACITY)
                            {
                                // The ratio is scaled by 1000: a volume of 450 over a capacity of
                                // 500 gives 0.9, shown as 900.
                                return (int)Math.Round(SignalNode.mHCM7th.IntVolumeN[1, movementIndex] / SignalNode.mHCM7th.IntCapacityN[1, movementIndex] * 1000f, MidpointRounding.AwayFromZero);
                            }
                        }

                        return 0;
                    }
                }

                return CommonConstants.NOT_DEFINED;
            }
            set
            {
            }
        }

        public int HCMLaneGroupDelay
        {
            get
            {
                if (LaneGroup != null)
                {
                    int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);

                    if (movementIndex != CommonConstants.NOT_DEFINED)
                    {
                        // An opted-in unsignalized delay replaces the control delay.
                        // UnsignalizedMovementDelay is divided by 10 to reach the tenths used
                        // here, e.g. 2345 becomes 234.5 and rounds to 235.
                        if (LaneGroup.IsUnsigVolumeApplicable() && LaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                        {
                            return (int)Math.Round(UnsignalizedMovementDelay / 10d, MidpointRounding.AwayFromZero);
                        }

                        // Control delay in tenths, e.g. 23.46 becomes 234.6 and rounds to 235.
                        return (int)Math.Round(10f * SignalNode.mHCM7th.GetControlDelay(movementIndex), MidpointRounding.AwayFromZero);
                    }
                }

                return CommonConstants.NOT_DEFINED;
            }
            set
            {
            }
        }

        public string HCMLaneGroupLOS
        {
            get
            {
                if (LaneGroup != null && HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup) != CommonConstants.NOT_DEFINED)
                {
                    // A scaled ratio above 1000, meaning volume above capacity, shows F whatever
                    // the delay; a ratio of 0 leaves the LOS empty.
                    if (HCMVolumeByCapacity > 1000)
                    {
                        return "F";
                    }

                    if (HCMVolumeByCapacity != 0)
                    {
                        // Delay tenths are turned back into units for LOSByDelay, e.g. 235 becomes
                        // 23.5.
                        return SignalNode.mHCM7th.LOSByDelay(HCMLaneGroupDelay / 10f);
                    }
                }

                return string.Empty;
            }
            set
            {
            }
        }

        public int HCMApproachDelay
        {
            get
            {
                if (LaneGroup != null && HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup) != CommonConstants.NOT_DEFINED)
                {
                    TCApproach approach = LaneGroup.LaneGroupApproach();

                    if (approach == null)
                    {
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    }

                    // Approach delay is shown only on the prime-direction lane group; the others
                    // read 0.
                    if (approach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection)
                    {
                        int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup);

                        // Odd indices and those above 8 are remapped before reading
                        // IntApproachDelay: 1 and 16 become 6, 3 and 18 become 8, 5 and 12 become
                        // 2, 7 and 14 become 4. Any other index, such as 10, is used unchanged.
                        if (movementIndex % 2 != 0 || movementIndex > 8)
                        {
                            if (movementIndex == 1 || movementIndex == 16)
                            {
                                movementIndex = 6;
                            }
                            else if (movementIndex == 3 || movementIndex == 18)
                            {
                                movementIndex = 8;
                            }
                            else if (movementIndex == 5 || movementIndex == 12)
                            {
                                movementIndex = 2;
                            }
                            else if (movementIndex == 7 || movementIndex == 14)
                            {
                                movementIndex = 4;
                            }
                        }

                        // The scaled value is compared with HCM7th_MAX_APP_DELAY, and a larger
                        // delay returns the cap itself instead of the rounded value.
                        if (SignalNode.mHCM7th.IntApproachDelay[1, movementIndex] * 10f > CommonConstants.HCM7th_MAX_APP_DELAY)
                        {
                            return CommonConstants.HCM7th_MAX_APP_DELAY;
                        }

                        return (int)Math.Round(SignalNode.mHCM7th.IntApproachDelay[1, movementIndex] * 10f, MidpointRounding.AwayFromZero);
                    }
                }

                return 0;
            }
            set
            {
            }
        }

        public string HCMApproachLOS
        {
            get
            {
                if (LaneGroup != null && HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, LaneGroup) != CommonConstants.NOT_DEFINED)
                {
                    int approachDelay = HCMApproachDelay;

                    // A zero delay, which includes every non-prime lane group, leaves the LOS
                    // empty.
                    if (approachDelay != 0)
                    {
                        if (approachDelay > CommonConstants.HCM7th_MAX_APP_DELAY)
                        {
                            return "F";
                        }

                        return SignalNode.mHCM7th.LOSByDelay(approachDelay / 10f);
                    }
                }

                return string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Logs TIMINGS_LOCKED_VALUE_MESSAGE under HCM7TH_TYP each time it finds the plan locked,
        /// so each refused edit adds one log entry.
        /// </summary>
        public bool CheckTimingsLocked()
        {
            bool isLocked = Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;

            if (isLocked)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE);
            }

            return isLocked;
        }

        /// <summary>
        /// Inverts NetworkUnitUnit.NotAllowedForLightStatus so setters can test for permission;
        /// unlike the lock check, nothing is logged here.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        public void UpdateRecallComboValues()
        {
            // Needs a lane group with a phase from GetPhaseObject; otherwise the current list is
            // left as it is.
            if (LaneGroup != null && GetPhaseObject() != null)
            {
                if (Node.GetTimePlan().GetRecall(GetPrimePhaseId()) >= SIM_RecallTypeEnum.COORD_RECALL)
                {
                    // The list is rebuilt only when its first expected entry is missing, so
                    // repeated calls in an unchanged mode do nothing. The static item objects
                    // themselves are added, which lets the Contains test match them later;
                    // switching modes clears four entries and adds two, or the reverse.
                    if (!_recallComboValues.Contains(CoordinatedRecallTypes[0]))
                    {
                        _recallComboValues.Clear();

                        foreach (ComboBoxStringItem item in CoordinatedRecallTypes)
                        {
                            _recallComboValues.Add(item);
                        }
                    }
                }
                else if (!_recallComboValues.Contains(RecallTypes[0]))
                {
                    _recallComboValues.Clear();

                    foreach (ComboBoxStringItem item in RecallTypes)
                    {
                        _recallComboValues.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Base combos are refreshed first, then turn types, recalls and work-zone lanes; the last
        /// two read the current lane group, prime phase and HCM7th lane counts.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            base.UpdateAllDynamicComboValues();
            UpdateTurnTypeComboValues();
            UpdateRecallComboValues();
            UpdateLanesOpenDuringWorkzoneComboValues();
        }

        /// <summary>
        /// Seeds lanes-open values for the approach's lane groups from LN_U_TURN through LN_THRU,
        /// skipping empty slots; directions after LN_THRU are not touched.
        /// </summary>
        private void SetInitialWorkZoneLanes(TCLaneGroup aLaneGroup)
        {
            TCApproach approach = aLaneGroup.LaneGroupApproach();

            if (approach == null)
            {
                approach = Node.mApproachs[aLaneGroup.mLaneGroupApproachId];
            }

            for (DirectionEnum direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_THRU; direction++)
            {
                if (approach.lngrps[(int)direction] != null)
                {
                    SetWorkZoneLane(approach.lngrps[(int)direction]);
                }
            }
        }

        /// <summary>
        /// Makes the list exactly 0 to lanes. With entries 0,1 and 3 lanes it adds 2 and 3; with
        /// entries 0 to 3 and 1 lane it removes from the end until 0,1 remain. With 0 lanes only 0
        /// is left.
        /// </summary>
        public void UpdateLanesOpenDuringWorkzoneComboValues()
        {
            int lanes = AdjNumberOfLanes;

            for (int i = _lanesDuringWorkzoneComboValues.Count; i <= lanes; i++)
            {
                _lanesDuringWorkzoneComboValues.Add(i);
            }

            while (lanes + 1 < _lanesDuringWorkzoneComboValues.Count)
            {
                _lanesDuringWorkzoneComboValues.RemoveAt(_lanesDuringWorkzoneComboValues.Count - 1);
            }
        }

        /// <summary>
        /// Uses the presenter's ApproachId and Direction rather than the LaneGroup fields, and
        /// keeps only the phase order GetPrimePhaseId returns.
        /// </summary>
        public int GetPrimePhaseId()
        {
            TSLaneGroup lg = null;
            int[,] phaseId = new int[2, 4];
            SIM_ProtPermPhaseType protPermit = 0;
            bool protPermFlag = false;

            return SignalNode.GetPrimePhaseId(ApproachId, Direction, ref lg, ref phaseId, ref protPermit, ref protPermFlag);
        }

        public TCPhase GetPhaseObject()
        {
            // LaneGroup is dereferenced here, so callers check it first; the signal comes from the
            // approach's mApproachNode, with the node's approach table as fallback.
            return GetPhaseObject((TSSignal)(LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId]).mApproachNode, LaneGroup);
        }

        /// <summary>
        /// Finds the first lane group scanning from LN_RIGHT_TURN_2 down to LN_U_TURN and compares
        /// only that one with LaneGroup through AreLaneGroupsEqual; an approach with no lane groups
        /// gives false.
        /// </summary>
        public bool IsLaneGroupRightMost()
        {
            for (DirectionEnum direction = DirectionEnum.LN_RIGHT_TURN_2; direction >= DirectionEnum.LN_U_TURN; direction--)
            {
                if (Approach.lngrps[(int)direction] != null)
                {
                    return HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.AreLaneGroupsEqual(Approach.lngrps[(int)direction], LaneGroup);
                }
            }

            return false;
        }

        /// <summary>
        /// Sums lane width times lane count over every slot from LN_U_TURN to LN_RIGHT_TURN_2, in
        /// the network's width units. For example, two lanes of width 12 plus one lane of width 11
        /// give 35.
        /// </summary>
        public double GetApproachWidth()
        {
            double width = 0d;

            for (DirectionEnum direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
            {
                TCApproach approach = LaneGroup.LaneGroupApproach();

                if (approach == null)
                {
                    approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                }

                if (approach.lngrps[(int)direction] != null)
                {
                    width += approach.lngrps[(int)direction].mLaneWidth * approach.lngrps[(int)direction].mLaneGroupLanesNumber;
                }
            }

            return width;
        }

        public void UpdateHCMCalcs()
        {
            SignalHCM7thSupport support = new SignalHCM7thSupport(Network.project.ProjectModel);
            TSSignal signal = (TSSignal)Node;
            // Runs SignalHCM7thSupport.PerformComputation on this node, passed by ref as a
            // TSSignal; a non-empty error string is logged under HCM7TH_TYP.
            string error = support.PerformComputation(ref signal);

            if (error != string.Empty)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, error);
            }
        }

        /// <summary>
        /// Left and U-turn choices whose Value is the TURN_TYPE_STRINGS index the TurnType setter
        /// uses; entry 15 sits between 3 and 4, so the list is not in numeric order.
        /// </summary>
        private static List<ComboBoxStringItem> LeftAndUTurnTypes = new List<ComboBoxStringItem>()
        {
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[0], Value = 0 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[1], Value = 1 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[2], Value = 2 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[3], Value = 3 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[15], Value = 15 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[4], Value = 4 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[5], Value = 5 }
        };

        /// <summary>
        /// Right-turn choices, also keyed by TURN_TYPE_STRINGS index, with 16 placed second, ahead
        /// of 8 through 12.
        /// </summary>
        private static List<ComboBoxStringItem> RightTurnTypes = new List<ComboBoxStringItem>()
        {
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[1], Value = 1 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[16], Value = 16 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[8], Value = 8 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[9], Value = 9 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[10], Value = 10 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[11], Value = 11 },
            new ComboBoxStringItem() { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[12], Value = 12 }
        };

        /// <summary>
        /// Recall choices 0 through 3, loaded when the prime phase's time-plan recall is below
        /// COORD_RECALL; the selected Value goes to the phase through RecallMode's setter.
        /// </summary>
        private static List<ComboBoxStringItem> RecallTypes = new List<ComboBoxStringItem>()
        {
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[0], Value = 0 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[1], Value = 1 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[2], Value = 2 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[3], Value = 3 }
        };

        /// <summary>
        /// The two choices loaded when the prime phase's time-plan recall is COORD_RECALL or
        /// higher.
        /// </summary>
        private static List<ComboBoxStringItem> CoordinatedRecallTypes = new List<ComboBoxStringItem>()
        {
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[4], Value = 4 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[5], Value = 5 }
        };

        private void SetWorkZoneLane(TCLaneGroup aLaneGroup)
        {
            // lanes stays 0 when the movement index is undefined, so such a lane group is seeded
            // with 0 lanes open.
            short lanes = 0;
            int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM7thSignalNodeData, aLaneGroup);

            if (movementIndex != CommonConstants.NOT_DEFINED)
            {
                // Same row-1 lane count and cap of 9 as AdjNumberOfLanes, but for the lane group
                // passed in.
                lanes = (short)SignalNode.mHCM7th.IntLanesN[1, movementIndex];

                if (lanes > 9)
                {
                    lanes = 9;
                }
            }

            // A user-set value is kept and only re-marked as overridden; otherwise the computed
            // lane count replaces the stored value.
            if (!GrapHelpUnitUnit.DataIsOverridden(aLaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone))
            {
                aLaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone = GrapHelpUnitUnit.IntToOverridable(lanes);
            }
            else
            {
                GrapHelpUnitUnit.SetDataAsOverridden(ref aLaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone);
            }
        }

        /// <summary>
        /// Shared by the getters: a phase is returned only when protPermFlag is set and the phase
        /// order is positive, and null otherwise.
        /// </summary>
        private static TCPhase GetPhaseObject(TSSignal oNode, TCLaneGroup oLaneGroup)
        {
            TSLaneGroup lg = null;
            int[,] phaseId = new int[2, 4];
            SIM_ProtPermPhaseType protPermit = 0;
            bool protPermFlag = false;

            int phaseOrder = oNode.GetPrimePhaseId(oLaneGroup.mLaneGroupApproachId, oLaneGroup.mLaneGroupDirection, ref lg, ref phaseId, ref protPermit, ref protPermFlag);

            // For approach ids up to 9, a non-phaseable direction forces the order to 0 and the
            // method returns null; larger ids skip this test.
            if (oLaneGroup.mLaneGroupApproachId <= 9)
            {
                if (!oNode.mApproachs[oLaneGroup.mLaneGroupApproachId].IsPhaseable(oLaneGroup.mLaneGroupDirection))
                {
                    phaseOrder = 0;
                }
            }

            TCPhase phase = null;

            if (protPermFlag && phaseOrder > 0)
            {
                phase = oNode.GetTimePlan().GetCPhaseObject(phaseOrder);
            }

            return phase;
        }
    }
}
