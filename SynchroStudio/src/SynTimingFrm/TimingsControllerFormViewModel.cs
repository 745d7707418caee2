/*
 * Presents one lane group's turn type, phase assignments, detector and phase-interval settings and
 * recall mode, plus computed delay, queue, fuel and level-of-service results, as bindable
 * view-model properties. For a TSSignal node, values come through GetPrimePhaseId, FindPhaseObject
 * and the node's time plan. For a TCUnsig node, they are read per unsignalized intersection type
 * from the lane group and its approach. Setters first refuse changes when the signal's time plan
 * is locked, and many also check the light-status rule, before writing through SetData,
 * SetPhaseData or SetPhases and raising NotifyPropertyChanged. Signal delay, v/c and queue results
 * read the cached _di, _delayInfo, _queues and _bMeter fields, so they show what the last
 * UpdateDelays call stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

using AdditionalClasses;
using GrapHelpUnit;
using ErrorLogFrm;

using SynchroStudio.Synchro;
using SynchroStudio.Models.V12.Core;
using SynApproachsUnit;
using SynNodeSUnit;
using SynPhasesUnit;
using SynMOECalcUnit;
using SynTimePlansUnit;
using SynSplitPicUnit;
using SynCustMessageUnit;
using SynReportUnit;
using CommonConstants;
using SynTIAIntegrationDM;

namespace SynTimingFrm {

    public class TimingViewModel : PropFormViewModel {
        /// <summary>
        /// Delay results filled by CalcLGDelays in UpdateDelays; its x field is then overwritten
        /// with the v/c ratio taken from _delayInfo.
        /// </summary>
        private DelayInfo _di;
        /// <summary>
        /// Filled by CalcVCRatioAct in UpdateDelays; ActGr and ActGrCyc read its gr10 and cyc10
        /// fields.
        /// </summary>
        private DelayInfo _delayInfo;
        /// <summary>
        /// Backing field for Node; assign it only through the property so the two brushes are
        /// rebuilt together with it.
        /// </summary>
        private TCNode _node;
        private Brush _nodeBrush;
        private Brush _nodeLightBrush;
        /// <summary>
        /// Choice list for the turn-type combo, refilled in place by UpdateTurnTypeComboValues so
        /// the same collection instance stays bound.
        /// </summary>
        private ObservableCollection<string> _turnTypeComboValues = new ObservableCollection<string>();
        /// <summary>
        /// Choice list for the recall combo, refilled in place by UpdateRecallComboValues with
        /// either RecallTypes or CoordinatedRecallTypes.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _recallComboValues = new ObservableCollection<ComboBoxStringItem>();

        /// <summary>
        /// Display strings offered for left-turn and U-turn lane groups, looked up in
        /// TURN_TYPE_STRINGS by casting each DirectionEnum member to its integer index.
        /// </summary>
        private static List<string> LeftAndUTurnTypes = new List<string>
        {
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_LEFT_TURN_2],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_LEFT_TURN],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_U_TURN_2],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_U_TURN],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_U_TURN_4],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_U_TURN_3],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_U_TURN_1]
        };

        /// <summary>
        /// Display strings offered for right-turn lane groups; the first entry is the marker
        /// UpdateTurnTypeComboValues checks for before refilling.
        /// </summary>
        private static List<string> RightTurnTypes = new List<string>
        {
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_RIGHT_TURN],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_RIGHT_TURN_2],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_CROSS_1],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_CROSS_2],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_CROSS_3],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_CROSS_4],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)DirectionEnum.LN_CROSS]
        };

        /// <summary>
        /// Non-coordinated recall choices whose Value fields 0 to 3 are the numbers RecallMode
        /// returns when the time plan's recall for the prime phase is below 4.
        /// </summary>
        private static List<ComboBoxStringItem> RecallTypes = new List<ComboBoxStringItem>
        {
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[(Int32)SIM_RecallTypeEnum.NONE_RECALL], Value = 0 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[(Int32)SIM_RecallTypeEnum.MAX_RECALL], Value = 1 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[(Int32)SIM_RecallTypeEnum.MIN_RECALL], Value = 2 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[(Int32)SIM_RecallTypeEnum.PED_RECALL], Value = 3 }
        };

        /// <summary>
        /// Coordinated recall choices; their Values 4 and 5 match what RecallMode returns when the
        /// time plan's recall for the prime phase is 4 or more.
        /// </summary>
        private static List<ComboBoxStringItem> CoordinatedRecallTypes = new List<ComboBoxStringItem>
        {
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[(Int32)SIM_RecallTypeEnum.CRD_IDLE], Value = 4 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[(Int32)SIM_RecallTypeEnum.CRD_MOVE], Value = 5 }
        };

        /// <summary>
        /// Queue lengths written by CalcQueueInfo: index 0 is shown by Queue50 and index 1 by
        /// Queue95, and a negative entry is shown as its magnitude with a prefix.
        /// </summary>
        private int[] _queues = new int[2];
        /// <summary>
        /// Set by CalcQueueInfo; when true Queue95 prefixes its text with "m".
        /// </summary>
        private bool _bMeter;

        public override TCNode Node {
            get { return _node; }
            // Expects a non-null node, since reprColor is read at once; both brushes are rebuilt
            // on every assignment, the light one from GetArrowBackgroundColor at
            // ArrowBackgroundLightPercent.
            set {
                _node = value;
                _nodeBrush = new SolidColorBrush(_node.reprColor);
                _nodeLightBrush = new SolidColorBrush(SynSplitPicUnitUnit.GetArrowBackgroundColor(_node.reprColor, SynSplitPicUnitUnit.ArrowBackgroundLightPercent));
            }
        }
        
        /// <summary>
        /// Null when the node is not a signal; most signal-only properties test this before doing
        /// anything.
        /// </summary>
        public TSSignal SignalNode => Node as TSSignal;

        /// <summary>
        /// Null when the node is not an unsignalized node; the unsignalized branches of the result
        /// properties use it to pick the intersection type.
        /// </summary>
        public TCUnsig UnsigNode => Node as TCUnsig;

        public Brush NodeBrush => _nodeBrush;

        public Brush NodeLightBrush => _nodeLightBrush;

        /// <summary>
        /// Null when there is no node or the node's time plan is not a TSTimePlan, so callers that
        /// dereference it rely on a signal node being set.
        /// </summary>
        public TSTimePlan TimePlan {
            get {
                return Node == null ? null : Node.GetTimePlan() as TSTimePlan;
            }
        }

        public string TurnType {
            // Returns the label of the lane group's turn type, or an empty string when there is no
            // lane group, the node is not a signal, or the turn type is PROHIB_TURN_TYPE.
            get {
                if (LaneGroup != null && SignalNode != null) {
                    SIM_TurnTypeEnum t = SignalNode.GetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection);
                    if (t != SIM_TurnTypeEnum.PROHIB_TURN_TYPE) {
                        return GrapHelpUnitUnit.TURN_TYPE_STRINGS[(Int32)t];
                    }
                }
                return String.Empty;
            }
            // Writes only for approach IDs up to 9, yet still raises the change notification for
            // higher IDs so the bound cell re-reads the unchanged value.
            set {
                if (!CheckTimingsLocked() && CheckAllowedForLightStatus()) {
                    if (LaneGroup != null && SignalNode != null) {
                        if (ApproachId <= 9) {
                            SignalNode.SetLaneGroupTurnType(ApproachId, Direction, value);
                        }

                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public ObservableCollection<string> TurnTypeComboValues => _turnTypeComboValues;

        public string ProtectedPhase {
            // Row 0 of the ID block filled by GetPrimePhaseId is shown here; it is read when the
            // approach ID is above 9, or when the lane group's approach is phaseable for its
            // direction.
            get {
                if (SignalNode != null) {
                    var bIsPhaseable = false;
                    if (LaneGroup != null && ApproachId <= 9) {
                        // Falls back to the node's approach array when the lane group cannot
                        // return its approach itself.
                        var approach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                        bIsPhaseable = approach.IsPhaseable(LaneGroup.mLaneGroupDirection);
                    }
                    if ((ApproachId > 9) || bIsPhaseable) {
                        TSLaneGroup olanegrp = null;
                        Int32[,] ID = new Int32[2, 4];
                        SIM_ProtPermPhaseType protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED;
                        Boolean useRightPhasing = false;

                        SignalNode.GetPrimePhaseId(ApproachId, Direction, ref olanegrp, ref ID, ref protPerm, ref useRightPhasing);
                        // EncodePhaseStr joins the four phase IDs of the row with spaces; a result
                        // of exactly "0" is shown as an empty cell.
                        var s = GrapHelpUnitUnit.EncodePhaseStr(ID.GetRow(0), " ");
                        return s == "0" ? string.Empty : s;
                    }
                }
                return string.Empty;
            }
            set { 
                // DecodePhaseStr parses the text into four phase IDs; for a lane group on approach
                // 9 or below the new IDs replace the protected row while the current permitted row
                // (row 1) is passed back unchanged.
                if (!CheckTimingsLocked() && CheckAllowedForLightStatus()) {
                    if (SignalNode != null) {
                        var pid = new Int32[4];
                        GrapHelpUnitUnit.DecodePhaseStr(value, ref pid);

                        if (LaneGroup != null && ApproachId <= 9) {
                            LaneGroup.SetPhases(pid, LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(1), false);
                        }
                        else {
                            // Approach IDs above 9, or a missing lane group, send the phases to
                            // the time plan as pedestrian hold phases for the enum that
                            // ApproachIdPedHoldEnum derives from the ID.
                            TimePlan.SetPedHoldPhases(GrapHelpUnitUnit.ApproachIdPedHoldEnum(ApproachId), pid);
                        }

                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public string PermittedPhase {
            // Same as ProtectedPhase but shows row 1 of the ID block, and only for a phaseable
            // lane group on approach 9 or below; every other case gives an empty string.
            get {
                if (LaneGroup != null && SignalNode != null) {
                    TCApproach approach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    Boolean bIsPhaseable = false;
                    if (ApproachId <= 9) {
                        bIsPhaseable = approach.IsPhaseable(LaneGroup.mLaneGroupDirection);
                    }
                    if (bIsPhaseable) {
                        TSLaneGroup olanegrp = null;
                        Int32[,] ID = new Int32[2, 4];
                        SIM_ProtPermPhaseType protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED;
                        Boolean useRightPhasing = false;

                        SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref olanegrp, ref ID, ref protPerm, ref useRightPhasing);
                        var s = GrapHelpUnitUnit.EncodePhaseStr(ID.GetRow(1), " ");
                        return s == "0" ? string.Empty : s;
                    }
                }
                return string.Empty;
            }
            set {
                // Mirrors ProtectedPhase's setter with the roles of the rows swapped: the current
                // protected row 0 is kept and the decoded IDs become the permitted row.
                if (!CheckTimingsLocked() && CheckAllowedForLightStatus()) {
                    if (LaneGroup != null && SignalNode != null) {
                        var pid = new Int32[4];
                        GrapHelpUnitUnit.DecodePhaseStr(value, ref pid);

                        if (ApproachId <= 9) {
                            LaneGroup.SetPhases(LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(0), pid, false);
                        }
                        else {
                            // Reached only when a lane group exists but its approach ID is above
                            // 9, because the enclosing test requires LaneGroup.
                            TimePlan.SetPedHoldPhases(GrapHelpUnitUnit.ApproachIdPedHoldEnum(ApproachId), pid);
                        }
                        
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public Boolean AllowFlashYel {
            // True only for LN_LEFT_TURN and LN_LEFT_TURN_2 lane groups whose first protected and
            // first permitted phase IDs are both positive and whose direction the time plan allows
            // flashing yellow arrows for; then the stored flag is returned.
            get {
                if (LaneGroup != null && TimePlan != null) {
                    TCApproach approach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    Boolean bIsPhaseable = false;
                    if (ApproachId <= 9) {
                        bIsPhaseable = approach.IsPhaseable(LaneGroup.mLaneGroupDirection);
                    }
                    Int32[,] ID = new Int32[2, 4];
                    TSLaneGroup olanegrp = null;
                    SIM_ProtPermPhaseType protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    Boolean useRightPhasing = false;

                    SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref olanegrp, ref ID, ref protPerm, ref useRightPhasing);

                    if ((ApproachId > 9) || bIsPhaseable) {
                        // The phaseable test above only gates this branch; the phase lookup on the
                        // line before runs for every lane group that has a time plan.
                        if (new[] { DirectionEnum.LN_LEFT_TURN_2, DirectionEnum.LN_LEFT_TURN }.Contains(Direction)) {
                            if ((ID[1, 0] > 0) && (ID[0, 0] > 0) && TimePlan.FlashingYellowArrowAllowed(Direction)) {
                                return TimePlan.GetFlashingYellowArrow(ApproachId, Direction);
                            }
                        }
                    }
                }
                return false;
            }
            set {
                // Unlike most setters, this one skips the light-status check; it writes the flag
                // into the time plan's mFlashingYellowArrowBits and marks the network as changed.
                if (!CheckTimingsLocked()) {
                    if (LaneGroup != null && TimePlan != null) {
                        TimePlan.SetFlashingYellowArrow(ApproachId, Direction, value, ref TimePlan.timePlanScenario.mFlashingYellowArrowBits);
                        ((TCNetwork)TimePlan.mTimePlanNet).mNetworkIsChanged = true;
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public string ExtendPhase {
            // Shows the lane group's extend-phase block, replacing an empty encoding with "None",
            // for phaseable lane groups on approach 9 or below only.
            get {
                if (LaneGroup != null && SignalNode != null) {
                    TCApproach approach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    Boolean bIsPhaseable = false;
                    if (ApproachId <= 9) {
                        bIsPhaseable = approach.IsPhaseable(LaneGroup.mLaneGroupDirection);
                    }

                    if ((ApproachId <= 9) && bIsPhaseable) {
                        String s = GrapHelpUnitUnit.EncodePhaseStr(LaneGroup.laneGroupScenario.mExtendPhaseIdsBlock, " ");
                        SignalNode.PhaseBlockConflicts(LaneGroup.laneGroupScenario.mExtendPhaseIdsBlock, SIM_ProtPermPhaseType.SIM_PROTECTED, ApproachId, Direction);
                        if (s == String.Empty) {
                            s = "None";
                        }
                        return s;
                    }
                }
                return String.Empty;
            }
            set { 
                // Any change needs the user to press OK in the confirmation dialog; Cancel leaves
                // the data untouched and raises no notification.
                if (!CheckTimingsLocked() && CheckAllowedForLightStatus()) {
                    if (LaneGroup != null && SignalNode != null) {
                        const String msg = "Detector Phase is not normally overridden.\n" + 
                                           "To change the phase for this movement, use the Permitted or Protected Phase row.\n" + 
                                           "Normally this field is only used for movements served by 2 or more phases.\n" + 
                                           "Press OK to continue.";
                        TMsgDlgType dlgType = TMsgDlgType.mtInformation;
                        SetOf<TMsgDlgBtn> buttons = new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel };
                        if (SynCustMessageUnitUnit.MessageDlgAsk(msg, dlgType, buttons, 0, "ExtendPhase") == System.Windows.MessageBoxResult.OK) {
                            // The change is wrapped in a network transaction with an undo snapshot
                            // taken first, and the node is flagged with dirTiming before the
                            // transaction ends.
                            Project.ActiveNetwork.BeginTrans(true);
                            Node.SaveForUndo();

                            // A failed parse leaves i at 0, so multi-ID text such as "2 6" goes to
                            // the DecodePhaseStr branch.
                            Int32.TryParse(value, out var i);
                            Int32[] ID = new Int32[4];

                            // The sentinel -9999 or an empty string asks SetExtendPhases to
                            // rebuild the block instead of storing typed IDs.
                            if (i == -9999 || value == String.Empty) {
                                LaneGroup.SetExtendPhases();
                            }
                            else {
                                GrapHelpUnitUnit.DecodePhaseStr(value, ref ID);
                                // A negative first ID is clamped to 0 before the four decoded IDs
                                // replace mExtendPhaseIdsBlock.
                                if (ID[0] < 0) {
                                    ID[0] = 0;
                                }
                                LaneGroup.laneGroupScenario.mExtendPhaseIdsBlock = ID;
                            }

                            Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                            Project.ActiveNetwork.EndTrans(new SetOf<EFlagsEnum>());
                            NotifyPropertyChanged();
                        }
                    }
                }
            }
        }

        public SIM_Overridable SwitchPhase {
            // For phaseable lane groups on approach 9 or below, mLGSwitchPhase is converted with
            // IntToOverridable when IsExtendDefault is true and with OverrideData otherwise; other
            // cases return a new SIM_Overridable.
            get {
                if (LaneGroup != null && SignalNode != null) {
                    TCApproach approach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    Boolean bIsPhaseable = false;
                    if (ApproachId <= 9) {
                        bIsPhaseable = approach.IsPhaseable(LaneGroup.mLaneGroupDirection);
                    }
                    if ((ApproachId <= 9) && bIsPhaseable) {
                        return LaneGroup.IsExtendDefault() ? 
                                      GrapHelpUnitUnit.IntToOverridable(LaneGroup.laneGroupScenario.mLGSwitchPhase) : 
                                      GrapHelpUnitUnit.OverrideData(LaneGroup.laneGroupScenario.mLGSwitchPhase);
                    }
                }
                return new SIM_Overridable();
            }
            set {
                // Uses the same confirmation text, dialog key, transaction and undo steps as
                // ExtendPhase, so both rows behave alike when edited.
                if (!CheckTimingsLocked() && CheckAllowedForLightStatus()) {
                    if (LaneGroup != null && SignalNode != null) {
                        const String msg = "Detector Phase is not normally overridden.\n" +
                                           "To change the phase for this movement, use the Permitted or Protected Phase row.\n" +
                                           "Normally this field is only used for movements served by 2 or more phases.\n" +
                                           "Press OK to continue.";
                        TMsgDlgType dlgType = TMsgDlgType.mtInformation;
                        SetOf<TMsgDlgBtn> buttons = new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel };
                        if (SynCustMessageUnitUnit.MessageDlgAsk(msg, dlgType, buttons, 0, "ExtendPhase") == System.Windows.MessageBoxResult.OK) {
                            Project.ActiveNetwork.BeginTrans(true);
                            Node.SaveForUndo();

                            // A value whose mDataAndFlag is -9999 rebuilds the defaults through
                            // SetExtendPhases; any other value is stored as an integer through
                            // OverridableToInt.
                            if (value.mDataAndFlag == -9999) {
                                LaneGroup.SetExtendPhases();
                            }
                            else {
                                LaneGroup.laneGroupScenario.mLGSwitchPhase = GrapHelpUnitUnit.OverridableToInt(value);
                            }

                            Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                            Project.ActiveNetwork.EndTrans(new SetOf<EFlagsEnum>());
                            NotifyPropertyChanged();
                        }
                    }
                }
            }
        }

        public Int32 Leading {
            // Shows mLeadingDetectorPositionPlusSize only when the approach ID is 9 or below, the
            // lane group has at least one lane and it is phaseable; otherwise 0.
            get {
                if (LaneGroup != null && SignalNode != null) {
                    TCApproach approach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    var bIsPhaseable = false;
                    if (ApproachId <= 9) {
                        bIsPhaseable = approach.IsPhaseable(LaneGroup.mLaneGroupDirection);
                    }
                    if ((ApproachId <= 9) && (LaneGroup.mLaneGroupLanesNumber > 0) && bIsPhaseable) {
                        return LaneGroup.mLeadingDetectorPositionPlusSize;
                    }
                }
                return 0;
            }
            set { 
                // The setter passes the value to SetData as itDetectMax whatever the approach ID
                // or lane count, checking only the timing lock.
                if (!CheckTimingsLocked()) {
                    if (LaneGroup != null && SignalNode != null) {
                        LaneGroup.SetData(value, eLGItem.itDetectMax);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public Int32 Trailing {
            // Same gating as Leading, showing mTrailingDetectorPosition.
            get {
                if (LaneGroup != null && SignalNode != null) {
                    TCApproach approach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    var bIsPhaseable = false;
                    if (ApproachId <= 9) {
                        bIsPhaseable = approach.IsPhaseable(LaneGroup.mLaneGroupDirection);
                    }
                    if ((ApproachId <= 9) && (LaneGroup.mLaneGroupLanesNumber > 0) && bIsPhaseable) {
                        return LaneGroup.mTrailingDetectorPosition;
                    }
                }
                return 0;
            }
            set {
                // Written through SetData as itDetectLast after the timing-lock check only.
                if (!CheckTimingsLocked()) {
                    if (LaneGroup != null && SignalNode != null) {
                        LaneGroup.SetData(value, eLGItem.itDetectLast);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public Int32 LostAdjust {
            // Same gating as Leading, showing the scenario's mLostTimeAdjust.
            get {
                if (LaneGroup != null && SignalNode != null) {
                    TCApproach approach = LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    var bIsPhaseable = false;
                    if (ApproachId <= 9) {
                        bIsPhaseable = approach.IsPhaseable(LaneGroup.mLaneGroupDirection);
                    }
                    if ((ApproachId <= 9) && (LaneGroup.mLaneGroupLanesNumber > 0) && bIsPhaseable) {
                        return LaneGroup.laneGroupScenario.mLostTimeAdjust;
                    }
                }
                return 0;
            }
            set {
                if (!CheckTimingsLocked()) {
                    if (LaneGroup != null && SignalNode != null) {
                        // Unlike Leading and Trailing, the write is limited to approach IDs of 9
                        // or below, though the notification is raised either way.
                        if (ApproachId <= 9) {
                            LaneGroup.SetData(value, eLGItem.itLostAdjust);
                        }
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public int MinGreen {
            // The phase comes from FindPhaseObject, so 0 is shown when no prime phase is found,
            // the lane group is not phaseable, or right phasing is not in use.
            get {
                if (SignalNode != null) {
                    var idxPhase = 0;
                    var primePhaseId = 0;
                    var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId));
                    if (phase != null) {
                        return phase.mPhaseMinGreen;
                    }
                }
                return 0;
            }
            set {
                // The phase is cast to TSPhase for writing; if the cast or the lookup yields null
                // nothing is stored but the notification still fires.
                if (!CheckTimingsLocked()) {
                    if (SignalNode != null) {
                        var idxPhase = 0;
                        var primePhaseId = 0;
                        var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId)) as TSPhase;
                        if (phase != null) {
                            phase.SetPhaseData(value, ePhItem.itMinGreen, false);
                        }
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public int MinSplit {
            // Same lookup as MinGreen, showing the phase's fminSplit.
            get {
                if (SignalNode != null) {
                    var idxPhase = 0;
                    var primePhaseId = 0;
                    var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId));
                    if (phase != null) {
                        return phase.fminSplit;
                    }
                }
                return 0;
            }
            // Written through SetPhaseData as itMinSplit with the same null handling as MinGreen.
            set {
                if (!CheckTimingsLocked()) {
                    if (SignalNode != null) {
                        var idxPhase = 0;
                        var primePhaseId = 0;
                        var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId)) as TSPhase;
                        if (phase != null) {
                            phase.SetPhaseData(value, ePhItem.itMinSplit, false);
                        }
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public Int32 Yellow {
            // Same lookup as MinGreen, showing the phase's yellow time.
            get {
                if (SignalNode != null) {
                    var idxPhase = 0;
                    var primePhaseId = 0;
                    var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId));
                    if (phase != null) {
                        return phase.mPhaseYellowTime;
                    }
                }
                return 0;
            }
            set {
                // Written through SetPhaseData as ityellowTime.
                if (!CheckTimingsLocked()) {
                    if (SignalNode != null) {
                        var idxPhase = 0;
                        var primePhaseId = 0;
                        var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId)) as TSPhase;
                        if (phase != null) {
                            phase.SetPhaseData(value, ePhItem.ityellowTime, false);
                        }
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public Int32 AllRed {
            // Same lookup as MinGreen, showing the phase's all-red time.
            get {
                if (SignalNode != null) {
                    var idxPhase = 0;
                    var primePhaseId = 0;
                    var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId));
                    if (phase != null) {
                        return phase.mPhaseAllRedtime;
                    }
                }
                return 0;
            }
            set {
                // Written through SetPhaseData as itAllRedTime.
                if (!CheckTimingsLocked()) {
                    if (SignalNode != null) {
                        var idxPhase = 0;
                        var primePhaseId = 0;
                        var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId)) as TSPhase;
                        if (phase != null) {
                            phase.SetPhaseData(value, ePhItem.itAllRedTime, false);
                        }
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public Boolean LeadLag {
            // ps receives the swapped position from SwappedPositionPhaseId; lagging is read from
            // the time plan only when that position is non-zero and the plan holds a phase there.
            get {
                if (SignalNode != null) {
                    var ps = 0;
                    var pid = 0;
                    var item = GetPhaseObject(ref ps, ref (pid));
                    if (item != null && ps != 0 && TimePlan.timePlanScenario.mTimePlanPhases[ps] != null) {
                        return TimePlan.GetLagging(pid);
                    }
                }
                return false;
            }
            set {
                if (!CheckTimingsLocked()) {
                    if (SignalNode != null) {
                        var idxPhase = 0;
                        var primePhaseId = 0;
                        var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId)) as TSPhase;
                        if (phase != null) {
                            // Convert.ToInt32 turns the check box state into 1 for true and 0 for
                            // false before it is stored as itLagging.
                            phase.SetPhaseData(Convert.ToInt32(value), ePhItem.itLagging, false);
                        }
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public Boolean AllowLeadLag {
            // Uses the same position test as LeadLag and returns the phase's own fSwappable flag.
            get {
                if (SignalNode != null) {
                    var ps = 0;
                    var pid = 0;
                    var item = GetPhaseObject(ref ps, ref (pid));
                    if (item != null && ps != 0 && TimePlan.timePlanScenario.mTimePlanPhases[ps] != null) {
                        return item.fSwappable;
                    }
                }
                return false;
            }
            set {
                if (!CheckTimingsLocked()) {
                    if (SignalNode != null) {
                        var idxPhase = 0;
                        var primePhaseId = 0;
                        var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId)) as TSPhase;
                        if (phase != null) {
                            // Stored as itSwappable, 1 for true and 0 for false.
                            phase.SetPhaseData(Convert.ToInt32(value), ePhItem.itSwappable, false);
                        }
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public Int32 RecallMode {
            // When the time plan's recall for the prime phase is 4 or more, the coordinated code
            // is shown: 5 if the phase's own recall is MIN_RECALL, else 4; otherwise the phase's
            // recall byte is returned, e.g. MAX_RECALL maps to whatever byte that enum member
            // holds.
            get {
                if (SignalNode != null) {
                    var ps = 0;
                    var primePhaseId = 0;
                    var phase = GetPhaseObject(ref ps, ref (primePhaseId));
                    if (phase != null) {
                        if ((Byte)TimePlan.GetRecall(primePhaseId) >= 4) {
                            return phase.mPhaseRecall == SIM_RecallTypeEnum.MIN_RECALL ? 5 : 4;
                        }
                        return (Byte)phase.mPhaseRecall;
                    }
                }
                return 0;
            }
            set {
                if (!CheckTimingsLocked()) {
                    if (SignalNode != null) {
                        var idxPhase = 0;
                        var primePhaseId = 0;
                        var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId)) as TSPhase;
                        // The combo's selected Value goes to SetPhaseData as itRecall unchanged,
                        // so the combo list must match the mode the getter reports.
                        if (phase != null) {
                            phase.SetPhaseData(value, ePhItem.itRecall, false);
                        }
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public ObservableCollection<ComboBoxStringItem> RecallModeComboValues => _recallComboValues;

        public string TotSplit {
            // Shows GetMaxSplit over the whole ID block, and only when GetPrimePhaseId returns a
            // positive prime phase.
            get {
                if (SignalNode != null) {
                    TSLaneGroup olanegrp = null;
                    var ID = new Int32[2, 4];
                    SIM_ProtPermPhaseType protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    Boolean useRightPhasing = false;

                    if (SignalNode.GetPrimePhaseId(ApproachId, Direction, ref olanegrp, ref ID, ref protPerm, ref useRightPhasing) > 0) {
                        return TimePlan.GetMaxSplit(ID).ToString();
                    }
                }
                return string.Empty;
            }
            set {
                if (!CheckTimingsLocked()) {
                    if (SignalNode != null) {
                        TSLaneGroup olanegrp = null;
                        var ID = new Int32[2, 4];
                        SIM_ProtPermPhaseType protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED;
                        var useRightPhasing = false;
                        var pid = SignalNode.GetPrimePhaseId(ApproachId, Direction, ref olanegrp, ref ID, ref protPerm, ref useRightPhasing);
                        // The typed total is reached by adjusting only the prime phase: the gap
                        // between the requested total and the current GetMaxSplit value is added
                        // to that phase's fmaxSplit.
                        var phase = TimePlan.GetPhaseObject(pid);
                        if (phase != null) {
                            var iCurrentMaxSplit = TimePlan.GetMaxSplit(ID);
                            // A "%" anywhere in the text marks a percentage; the number is parsed
                            // with the signs removed, and text that does not parse counts as 0.
                            Int32.TryParse(value.Replace("%", ""), out var iNewMaxSplit);
                            if (value.IndexOf("%") + 1 > 0) {
                                // Percentage example: "25%" with mTimePlanCycle 800 gives
                                // MulDiv(25, 800, 1000) = 20; with fmaxSplit 30 and a current
                                // total of 35 the phase is set to 30 + 20 - 35 = 15.
                                iCurrentMaxSplit = phase.fmaxSplit + DelphiFunctions.MulDiv(iNewMaxSplit, (int)TimePlan.timePlanScenario.mTimePlanCycle, 1000) - iCurrentMaxSplit;
                            }
                            else {
                                // Plain example: "40" with fmaxSplit 30 and a current total of 35
                                // sets the phase to 30 + 40 - 35 = 35.
                                iCurrentMaxSplit = phase.fmaxSplit + iNewMaxSplit - iCurrentMaxSplit;
                            }
                            phase.SetPhaseData(iCurrentMaxSplit, ePhItem.itmaxSplit, false);
                        }
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public Int32 FutureVolume {
            // Read-only display value from SynTIAIntegrationDMUnit; the empty setter lets two-way
            // bindings write without effect.
            get {
                if (LaneGroup != null) {
                    return SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
                }
                return 0;
            } 
            set { }
        }


        public Int32 ActGr {
            // Shown only for a signal, approach 9 or below, and a lane group with non-zero total
            // volume; gr10 is rounded half to even.
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                    return (Int32)Math.Round((_delayInfo.gr10), MidpointRounding.ToEven);
                }
                return 0;
            }
            set { }
        }

        public Int32 ActGrCyc {
            get {
                // Green time as a percentage of the cycle, e.g. gr10 = 300 and cyc10 = 900 give
                // 33.33, shown as 33.
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                    return (Int32)Math.Round((_delayInfo.gr10 * 100 / _delayInfo.cyc10), MidpointRounding.ToEven);
                }
                return 0;
            }
            set { }
        }

        public String ActVolCap {
            // Signal branch: a negative x gives "No Cap"; otherwise, a de facto left or right lane
            // reported by CheckForDefactoLane shows its lane load with "dl" or "dr" (left wins if
            // both), else 100 times x rounded half to even.
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                    if (_di.x >= 0) {
                        Boolean left = false, right = false;
                        var iDefactoLaneLoad = ((TSLaneGroup)LaneGroup).CheckForDefactoLane(ref left, ref right);
                        if (left || right) {
                            var s = GrapHelpUnitUnit.formatDecL(iDefactoLaneLoad, 2);
                            if (left) {
                                s += "dl";
                            }
                            else {
                                s += "dr";
                            }
                            return s;
                        }
                        // Example: x = 0.857 gives 85.7, rounded to 86 before formatDecL formats
                        // it with 2 as the decimal argument.
                        return GrapHelpUnitUnit.formatDecL(Convert.ToInt32(Math.Round(Convert.ToDouble(100 * _di.x), MidpointRounding.ToEven)), 2);
                    }
                    return "No Cap";
                }

                if (UnsigNode != null && LaneGroup != null) {
                    // Unsignalized branch: all-way, equal-priority and yield nodes show uns_volCap
                    // times 100 when the hourly flow rate is positive, or "Error" from 9999 up;
                    // roundabouts show UNS_Vc[0] of the lane group's approach only on the
                    // approach's prime direction.
                    switch (UnsigNode.UNS_IntType) {
                        case eUnsigType.uAllWay:
                        case eUnsigType.uEQPriority:
                        case eUnsigType.uYield:
                            if (((TSLaneGroup)LaneGroup).UNSHourlyFlowRate > 0) {
                                if (((TSLaneGroup)LaneGroup).uns_volCap < 9999) {
                                    return (Math.Round(Convert.ToDouble(((TSLaneGroup)LaneGroup).uns_volCap * 100))).ToString();
                                }
                                // can't be calculated
                                return "Error"; 
                            }
                            break;
                        case eUnsigType.uCircle:
                            if (Direction == Approach.FindPrimeDirection()) {
                                return (Math.Round(Convert.ToDouble(((TSLaneGroup)LaneGroup).SLaneGroupSApproach().UNS_Vc[0] * 100), MidpointRounding.ToEven)).ToString();
                            }
                            break;
                    }
                }

                return string.Empty;
            }
            set { }
        }
        
        public String PDelay {
            // Signal control delay is shown times ten and rounded half to even, e.g. 12.25 becomes
            // 122.5 and then 122; values outside the DELAY_MIN_VALUE to DELAY_MAX_VALUE range show
            // "Error".
            get {
                if (SignalNode != null && ApproachId <= 9 && LaneGroup != null && LaneGroup.laneGroupScenario.mLGTotalVolume != 0) {
                    Double d = _di.delayControl;
                    if (d >= CommonConstantsUnit.DELAY_MIN_VALUE && d < CommonConstantsUnit.DELAY_MAX_VALUE) {
                        return Convert.ToInt32(Math.Round(Convert.ToDouble(d * 10), MidpointRounding.ToEven)).ToString();
                    }
                    return "Error";
                }
                
                // Unsignalized all-way, equal-priority and yield nodes show UNS_Delay times ten
                // when the hourly flow rate is positive, or "Error" from 9999 up; roundabouts fall
                // through to an empty string.
                if (UnsigNode != null && LaneGroup != null) {
                    switch (UnsigNode.UNS_IntType) {
                        case eUnsigType.uAllWay:
                        case eUnsigType.uEQPriority:
                        case eUnsigType.uYield:
                            if (((TSLaneGroup)LaneGroup).UNSHourlyFlowRate > 0) {
                                if (((TSLaneGroup)LaneGroup).UNS_Delay < 9999) {
                                    return Convert.ToInt32(Math.Round(Convert.ToDouble(((TSLaneGroup)LaneGroup).UNS_Delay * 10))).ToString();
                                }
                                return "Error"; /* can't be calculated */
                            }
                            break;
                    }
                }
                return string.Empty;
            }
            set { }
        }
                
        public String BlockDelay {
            // Same gating, scaling and range check as PDelay, applied to the blocking delay in
            // _di.
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                    Double d = _di.delayBlock;
                    if (d >= CommonConstantsUnit.DELAY_MIN_VALUE && d < CommonConstantsUnit.DELAY_MAX_VALUE) {
                        return (Convert.ToInt32(Math.Round(Convert.ToDouble(d * 10), MidpointRounding.ToEven))).ToString();
                    }
                    return "Error";
                }
                return String.Empty;
            }
            set { }
        }
                
        public String TotalDelay {
            // Same gating, scaling and range check as PDelay, applied to _di.mTotalDelay.
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                    Double d = _di.mTotalDelay;
                    if (d >= CommonConstantsUnit.DELAY_MIN_VALUE && d < CommonConstantsUnit.DELAY_MAX_VALUE) {
                        return (Convert.ToInt32(Math.Round(Convert.ToDouble(d * 10), MidpointRounding.ToEven))).ToString();
                    }
                    return "Error";
                }
                return String.Empty;
            }
            set { }
        }
                
        public String PLOS {
            // The signal letter comes from losStr on the unscaled total delay; unsignalized
            // all-way, equal-priority and yield nodes with positive flow use DoHCMUnsLos on
            // UNS_Delay.
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                        return GrapHelpUnitUnit.losStr(_di.mTotalDelay);
                }

                if (UnsigNode != null && LaneGroup != null) {
                    switch (UnsigNode.UNS_IntType) {
                        case eUnsigType.uAllWay:
                        case eUnsigType.uEQPriority:
                        case eUnsigType.uYield:
                            if (((TSLaneGroup)LaneGroup).UNSHourlyFlowRate > 0) {
                                return SynReportUnitUnit.DoHCMUnsLos(((TSLaneGroup)LaneGroup).UNS_Delay);
                            }
                            break;
                    }
                }
                return string.Empty;
            }
            set { }
        }
                
        public String Stop {
            // A negative stop count is shown as "Err", otherwise the count itself.
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                    if (LaneGroup.stops >= 0) {
                        return (LaneGroup.stops).ToString();
                    }
                    return "Err";
                }
                return String.Empty;
            }
            set { }
        }
                
        public String Queue50 {
            // A negative stored queue is shown as its magnitude prefixed with "~"; FormatDist
            // turns the number into the network's distance text.
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                    if (_queues[0] < 0) {
                        return ("~" + Project.ActiveNetwork.FormatDist((-_queues[0])));
                    }
                    return (Project.ActiveNetwork.FormatDist(_queues[0]));
                }
                return (String.Empty);
            }
            set { }
        }
                
        public String Queue95 {
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                    // A negative 95th-percentile queue gets a "#" prefix and _bMeter adds "m" in
                    // front, e.g. -120 with _bMeter true shows "m#" followed by FormatDist(120).
                    String s;
                    if (_queues[1] < 0) {
                        s = ("#" + Project.ActiveNetwork.FormatDist((-_queues[1])));
                    }
                    else {
                        s = (Project.ActiveNetwork.FormatDist(_queues[1]));
                    }
                    if (_bMeter == true) {
                        s = ("m" + s);
                    }
                    return s;
                }

                if (UnsigNode != null && LaneGroup != null) {
                    // Only all-way and equal-priority nodes show a queue here: UNS_Queue times the
                    // network vehicle length, rounded half to even, or "Error" above 999; yield
                    // nodes get an empty string.
                    switch (UnsigNode.UNS_IntType) {
                        case eUnsigType.uAllWay:
                        case eUnsigType.uEQPriority:
                            if (((TSLaneGroup)LaneGroup).UNS_Queue <= 999) {
                                return Convert.ToInt32(Math.Round(((TSLaneGroup)LaneGroup).UNS_Queue * Project.ActiveNetwork.mVehLength, MidpointRounding.ToEven)).ToString();
                            }
                            return "Error"; /* can't be calculated */
                    }
                }

                return String.Empty;
            }
            set { }
        }

        public Int32 Fuel {
            // Fuel is computed from the approach travel time from GetTimeDistEx, the approach
            // speed, the lane-group delay divided by 3600, the stop count, the growth-adjusted
            // volume and the metric flag, then rounded half to even.
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                    var sTime = 0;
                    Node.GetTimeDistEx(ApproachId, ref (sTime), true);
                    var spd = Node.GetSpeedEx(ApproachId, true);
                    var hourDelay = LaneGroup.mLaneGroupDelay / 3600d;
                    var stops = LaneGroup.stops;
                    var Vol = LaneGroup.GetLGVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH });
                    var fuel = SynMOECalcUnitUnit.CalcFuel(hourDelay, stops, Vol, spd, sTime, Project.ActiveNetwork.mIsMetric);
                    return (int)Math.Round(fuel, MidpointRounding.ToEven);
                }
                return 0;
            } 
            set { }
        }
                
        public Int32 Dilemma {
            // Shows the lane group's vehsCutoff under the same gating as the other signal results.
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                    return (LaneGroup.vehsCutoff);
                }
                return 0;
            }
            set { }
        }
                
        public Int32 Speed {
            // Shown only on the row of the approach's prime direction, for signals on approach 9
            // or below and for all-way, equal-priority and yield unsignalized nodes, so each
            // approach shows its speed once.
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && Direction == Approach.FindPrimeDirection()) {
                    return (Approach.approachScenario.mApproachSpeed);
                }

                if (UnsigNode != null && LaneGroup != null && Direction == Approach.FindPrimeDirection()) {
                    switch (UnsigNode.UNS_IntType) {
                        case eUnsigType.uAllWay:
                        case eUnsigType.uEQPriority:
                        case eUnsigType.uYield:
                            return Approach.approachScenario.mApproachSpeed;
                    }
                }
                return 0;
            }
            set { 
                // The setter writes mApproachSpeed directly for any node type whenever an approach
                // exists, bypassing SetData.
                if (!CheckTimingsLocked()) {
                    if (Approach != null) {
                        Approach.approachScenario.mApproachSpeed = value;
                        NotifyPropertyChanged();
                    }
                }
            }
        }
                
        public string AppDelay {
            // For signals, the approach's error value shows "Error" and a zero delay falls through
            // to the unsignalized branch, which yields an empty string because UnsigNode is then
            // null.
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && Direction == Approach.FindPrimeDirection()) {
                    double d = ((TSApproach)Approach).AppDelay();
                    if (d == CommonConstantsUnit.APPROACH_DELAY_ERROR_VALUE) {
                        return "Error";
                    }
                    if (d != 0) {
                        return Convert.ToInt32(Math.Round(Convert.ToDouble(d * 10), MidpointRounding.ToEven)).ToString();
                    }
                }

                if (UnsigNode != null && LaneGroup != null && Direction == Approach.FindPrimeDirection()) {
                    switch (UnsigNode.UNS_IntType) {
                        case eUnsigType.uAllWay:
                        case eUnsigType.uEQPriority:
                        case eUnsigType.uYield:
                            double d = ((TSLaneGroup)LaneGroup).SLaneGroupSApproach().mUnsigApproachDelay;
                            // Unsignalized approach delay is shown times ten, rounded half to
                            // even, or "Error" from 9999 up.
                            return d >= 9999 ? "Error" : Convert.ToInt32(Math.Round(Convert.ToDouble(d * 10), MidpointRounding.ToEven)).ToString();
                    }
                }
                return string.Empty;
            }
            set { }
        }

        public String AppLOS {
            get {
                if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && Direction == Approach.FindPrimeDirection()) {
                    double d = ((TSApproach)Approach).AppDelay();
                    // Zero and 9999 approach delays get no letter on signals; unsignalized yield
                    // and equal-priority approaches need a positive mApproachUnsigType, while
                    // all-way nodes always get one.
                    if ((d != 0) && (d != 9999)) {
                        return GrapHelpUnitUnit.losStr(d);
                    }
                }

                if (UnsigNode != null && LaneGroup != null && Direction == Approach.FindPrimeDirection()) {
                    switch (UnsigNode.UNS_IntType) {
                        case eUnsigType.uAllWay:
                        case eUnsigType.uEQPriority:
                        case eUnsigType.uYield:
                            if (UnsigNode.UNS_IntType == eUnsigType.uAllWay || ((TSLaneGroup)LaneGroup).SLaneGroupSApproach().approachScenario.mApproachUnsigType > 0) {
                                return SynReportUnitUnit.DoHCMUnsLos(((TSLaneGroup)LaneGroup).SLaneGroupSApproach().mUnsigApproachDelay);
                            }
                            break;
                    }
                }
                return string.Empty;
            }
            set { }
        }
                
        public Int32 SignControl {
            get {
                // Only non-signal nodes show the sign type, and only on the approach's
                // prime-direction row.
                if ((SignalNode == null) && Node != null && (LaneGroup != null) && (Direction == Approach.FindPrimeDirection())) {
                    return (Int32)(Approach.approachScenario.mApproachUnsigType);
                }
                return 0;
            }
            set { 
                // Written through the approach's SetData as itUnsig; the timing lock only applies
                // to signals, so for an unsignalized node the write is never blocked.
                if (!CheckTimingsLocked()) {
                    if (Approach != null) {
                        Approach.SetData(value, eAprItem.itUnsig);
                        NotifyPropertyChanged();
                    }
                }
            }
        }
                
        public SIM_Overridable MedianWidth {
            get {
                // Shown for non-signal, non-roundabout nodes on the prime-direction row; other
                // rows get a new SIM_Overridable.
                if ((SignalNode == null) && Node != null && (LaneGroup != null) && (Direction == Approach.FindPrimeDirection()) && (Node.nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)) {
                    return (Approach.FMedianWidth);
                }
                return new SIM_Overridable();
            }
            set { 
                if (!CheckTimingsLocked()) {
                    if (Approach != null) {
                        // Only mDataAndFlag of the edited value reaches SetData as itMedian.
                        Approach.SetData(value.mDataAndFlag, eAprItem.itMedian);
                        NotifyPropertyChanged();
                    }
                }
            }
        }
                
        public Int32 TWLTL {
            get {
                // Same gating as MedianWidth, showing the approach's two-way left-turn lane value.
                if ((SignalNode == null) && Node != null && (LaneGroup != null) && (Direction == Approach.FindPrimeDirection()) && (Node.nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)) {
                    return (Approach.TWLTL);
                }
                return 0;
            }
            set {
                if (!CheckTimingsLocked()) {
                    if (Approach != null) {
                        Approach.SetData(value, eAprItem.itTWLTL);
                        NotifyPropertyChanged();
                    }
                }
            }
        }
                
        public Int32 ExitLanes {
            get {
                // Only roundabout nodes show this, as the highest exit-lane ID plus one, e.g. an
                // ID of 1 shows 2.
                if ((SignalNode == null) && Node != null && (LaneGroup != null) && (Direction == Approach.FindPrimeDirection()) && (Node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)) {
                    return (Approach.mRoundaboutMaxExitLaneId + 1);
                }
                return 0;
            }
            set { 
                if (!CheckTimingsLocked()) {
                    if (Approach != null) {
                        Approach.SetData(value, eAprItem.itExitlanes);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public Int32 Channelized {
            get {
                // Shown on the row of the approach's rightmost direction rather than its prime
                // direction, for non-signal nodes.
                if ((SignalNode == null) && Node != null && (LaneGroup != null) && (Direction == Approach.FindRightestDirection())) {
                    return (Approach.mRightChannelType);
                }
                return 0;
            }
            set {
                if (!CheckTimingsLocked()) {
                    if (Approach != null) {
                        Approach.SetData(value, eAprItem.itChannel);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public SIM_Overridable TC {
            // Shown only for all-way and equal-priority nodes, and hidden for UNSMovementNumber 2,
            // 3, 5 and 6; the setter writes mDataAndFlag through SetData as itTC without these
            // checks.
            get {
                if (UnsigNode != null && LaneGroup != null) {
                    switch (UnsigNode.UNS_IntType) {
                        case eUnsigType.uAllWay:
                        case eUnsigType.uEQPriority:
                            Int32 iMovementNumber = ((TSLaneGroup)LaneGroup).UNSMovementNumber;
                            if (!((iMovementNumber == 2) || (iMovementNumber == 3) || (iMovementNumber == 5) || (iMovementNumber == 6))) {
                                return LaneGroup.laneGroupScenario.FTC;
                            }
                            break;
                    }
                }
                return new SIM_Overridable();
            }
            set {
                if (!CheckTimingsLocked()) {
                    if (LaneGroup != null) {
                        LaneGroup.SetData(value.mDataAndFlag, eLGItem.itTC);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public SIM_Overridable TF {
            // Same gating as TC, showing the scenario's FTF; the setter writes through SetData as
            // itTF.
            get {
                if (UnsigNode != null && LaneGroup != null) {
                    switch (UnsigNode.UNS_IntType) {
                        case eUnsigType.uAllWay:
                        case eUnsigType.uEQPriority:
                            Int32 iMovementNumber = ((TSLaneGroup)LaneGroup).UNSMovementNumber;
                            if (!((iMovementNumber == 2) || (iMovementNumber == 3) || (iMovementNumber == 5) || (iMovementNumber == 6))) {
                                return LaneGroup.laneGroupScenario.FTF;
                            }
                            break;
                    }
                }
                return new SIM_Overridable();
            }
            set {
                if (!CheckTimingsLocked()) {
                    if (LaneGroup != null) {
                        LaneGroup.SetData(value.mDataAndFlag, eLGItem.itTF);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// True when NetworkUnitUnit.NotAllowedForLightStatus reports no restriction;
        /// phase-assignment and detector-phase setters need this to be true.
        /// </summary>
        public bool CheckAllowedForLightStatus() {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        /// Only signal nodes can be locked; when the time plan is locked an error is logged and
        /// true is returned, and every setter returns without writing.
        /// </summary>
        bool CheckTimingsLocked() {
            var bLocked = false;
            if (SignalNode != null) {
                bLocked = Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;
                if (bLocked) {
                    ErrorLogFrmUnit.AddError("Timing", "Timings locked, value can't be changed");
                }
            }
            return bLocked;
        }

        /// <summary>
        /// Returns null for non-signal nodes; for signals both ref arguments are overwritten by
        /// FindPhaseObject.
        /// </summary>
        public TCPhase GetPhaseObject(ref Int32 pSwap, ref Int32 primePhaseId) {
            TCPhase getPhaseObject_result = null;
            if (SignalNode != null) {
                getPhaseObject_result = FindPhaseObject(SignalNode, LaneGroup, ref pSwap, ref primePhaseId);
            }
            return getPhaseObject_result;
        }

        /// <summary>
        /// Left-turn, left-turn-2 and U-turn groups get the left and U-turn list and both
        /// right-turn directions get the right-turn list; the collection is refilled only when its
        /// first expected entry is missing, so repeated calls for the same kind of group leave it
        /// untouched.
        /// </summary>
        public void UpdateTurnTypeComboValues() {
            TCLaneGroup lg = LaneGroup;
            if (lg != null) {
                if (new[] { DirectionEnum.LN_LEFT_TURN_2, DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_U_TURN }.Contains(lg.mLaneGroupDirection)) {
                    if (!_turnTypeComboValues.Contains(LeftAndUTurnTypes[0])) {
                        _turnTypeComboValues.Clear();
                        foreach (var turnType in LeftAndUTurnTypes) {
                            _turnTypeComboValues.Add(turnType);
                        }
                    }
                }
                else if (new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(lg.mLaneGroupDirection)) {
                    if (!_turnTypeComboValues.Contains(RightTurnTypes[0])) {
                        _turnTypeComboValues.Clear();
                        foreach (var turnType in RightTurnTypes) {
                            _turnTypeComboValues.Add(turnType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the coordinated list when the time plan's recall for the prime phase is 4 or
        /// more and the normal list otherwise; the static item instances themselves are added, so
        /// the Contains check finds them on a later call and skips the refill.
        /// </summary>
        public void UpdateRecallComboValues() {
            if (SignalNode != null) {
                var idxPhase = 0;
                var primePhaseId = 0;
                var phase = GetPhaseObject(ref idxPhase, ref (primePhaseId));
                if (phase != null) {
                    if ((Byte)Node.GetTimePlan().GetRecall(primePhaseId) >= 4) {
                        if (!_recallComboValues.Contains(CoordinatedRecallTypes[0])) {
                            _recallComboValues.Clear();
                            foreach (var recallType in CoordinatedRecallTypes) {
                                _recallComboValues.Add(recallType);
                            }
                        }
                    }
                    else {
                        if (!_recallComboValues.Contains(RecallTypes[0])) {
                            _recallComboValues.Clear();
                            foreach (var recallType in RecallTypes) {
                                _recallComboValues.Add(recallType);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base class lists are refreshed first, then the turn-type and recall lists.
        /// </summary>
        public override void UpdateAllDynamicComboValues() {
            base.UpdateAllDynamicComboValues();
            UpdateTurnTypeComboValues();
            UpdateRecallComboValues();
        }

        public void UpdateDelays() {
            // Runs only for signals, approach 9 or below and non-zero lane-group volume; otherwise
            // the cached results keep their previous contents.
            if ((SignalNode != null) && (ApproachId <= 9) && (LaneGroup != null) && (LaneGroup.laneGroupScenario.mLGTotalVolume != 0)) {
                ((TSLaneGroup)LaneGroup).CalcLGDelays(ref _di);
                ((TSLaneGroup)LaneGroup).CalcVCRatioAct(ref _delayInfo);
                // Copied after CalcLGDelays so the v/c ratio from CalcVCRatioAct is the one
                // ActVolCap reads from _di.
                _di.x = _delayInfo.x;
                ((TSLaneGroup)LaneGroup).CalcQueueInfo(ref _queues, false, false, ref _bMeter);
            }
        }

        /// <summary>
        /// The prime phase is looked up with this view model's ApproachId and Direction, then
        /// zeroed when the lane group's approach is 9 or below and not phaseable for its direction.
        /// </summary>
        TCPhase FindPhaseObject(TSSignal oNode, TCLaneGroup oLaneGroup, ref Int32 swap, ref Int32 primeId) {
            TSLaneGroup olanegrp = null;
            var ID = new Int32[2, 4];
            var protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED;
            var useRightPhasing = false;
            primeId = oNode.GetPrimePhaseId(ApproachId, Direction, ref olanegrp, ref ID, ref protPerm, ref useRightPhasing);
            if ((oLaneGroup != null) && (oLaneGroup.mLaneGroupApproachId <= 9)) {
                olanegrp = (TSLaneGroup)oNode.GetLG(oLaneGroup.mLaneGroupApproachId, oLaneGroup.mLaneGroupDirection);
                if (!oNode.mApproachs[oLaneGroup.mLaneGroupApproachId].IsPhaseable(oLaneGroup.mLaneGroupDirection)) {
                    primeId = 0;
                }
            }
            TCPhase getPhaseObject_result = null;
            // A phase is returned only when GetPrimePhaseId reported right phasing, the prime ID
            // is positive and a time plan exists; swap is then set to the swapped position,
            // otherwise it keeps the caller's value.
            if (useRightPhasing && (primeId > 0) && (TimePlan != null)) {
                getPhaseObject_result = oNode.GetTimePlan().GetCPhaseObject(primeId);
                swap = TimePlan.SwappedPositionPhaseId(primeId);
            }
            return getPhaseObject_result;
        }
    }
}
