/*
 * Exposes the HCM 6th-edition inputs and results of one lane group on a signalized node as
 * bindable properties for a form. Getters read the lane group's scenario data, the phase found
 * through SignalNode.GetPrimePhaseId or GetPhaseObject, or the row-1 result arrays in
 * SignalNode.mHCM6th at the lane group's movement index. They fall back to 0, an empty string or
 * HCM_NOT_DEFINED when LaneGroup is null or the value does not apply. Every setter that does work
 * first stops when timings are locked or the light status forbids edits. When it writes, it wraps
 * the write in BeginTrans(true), Node.SaveForUndo, AddToNodeCurrentChanges and EndTrans, then
 * calls NotifyPropertyChanged(""). UpdateAllDynamicComboValues refills the combo lists in place,
 * and UpdateHCMCalcs reruns the computation whose results the read-only properties show.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public partial class HCM6thVehiclePresenter : PropFormPresenter
    {
        /// <summary>
        /// Turn-type choices bound by the form; it is one instance for the presenter's lifetime, so
        /// bindings keep working while the refresh code swaps its contents.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _turnTypeComboValues =
            new ObservableCollection<ComboBoxStringItem>();

        /// <summary>
        /// Turn-type choices for left and U-turn groups. Each Name is TURN_TYPE_STRINGS at the same
        /// index as its Value, so a picked Value passed to TurnType's setter resolves back to the
        /// same string.
        /// </summary>
        private static List<ComboBoxStringItem> LeftAndUTurnTypes = new List<ComboBoxStringItem>
        {
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(0), Value = 0},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(1), Value = 1},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(2), Value = 2},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(3), Value = 3},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(15), Value = 15},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(4), Value = 4},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(5), Value = 5}
        };

        /// <summary>
        /// Turn-type choices for right-turn groups, built the same way as the left list; index 1
        /// appears in both lists.
        /// </summary>
        private static List<ComboBoxStringItem> RightTurnTypes = new List<ComboBoxStringItem>
        {
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(1), Value = 1},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(16), Value = 16},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(8), Value = 8},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(9), Value = 9},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(10), Value = 10},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(11), Value = 11},
            new ComboBoxStringItem {Name = (string) GrapHelpUnitUnit.TURN_TYPE_STRINGS.GetValue(12), Value = 12}
        };

        /// <summary>
        /// Recall choices used while the time plan's recall for the prime phase is below 4; Value i
        /// is paired with RecallStrings[i] for i from 0 to 3.
        /// </summary>
        private static List<ComboBoxStringItem> RecallTypes = new List<ComboBoxStringItem>
        {
            new ComboBoxStringItem {Name = PhaseUnitUnit.RecallStrings[0], Value = 0},
            new ComboBoxStringItem {Name = PhaseUnitUnit.RecallStrings[1], Value = 1},
            new ComboBoxStringItem {Name = PhaseUnitUnit.RecallStrings[2], Value = 2},
            new ComboBoxStringItem {Name = PhaseUnitUnit.RecallStrings[3], Value = 3},
        };
        
        /// <summary>
        /// Recall choices used while the time plan's recall is 4 or more; they match the 4 and 5
        /// that RecallMode's getter returns in that case.
        /// </summary>
        private static List<ComboBoxStringItem> CoordinatedRecallTypes = new List<ComboBoxStringItem>
        {
            new ComboBoxStringItem {Name = PhaseUnitUnit.RecallStrings[4], Value = 4},
            new ComboBoxStringItem {Name = PhaseUnitUnit.RecallStrings[5], Value = 5}
        };

        /// <summary>
        /// Recall list bound by the form; UpdateRecallComboValues clears and refills this same
        /// instance instead of replacing it.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _recallComboValues =
            new ObservableCollection<ComboBoxStringItem>();
        
        /// <summary>
        /// Holds the consecutive integers 0 to the adjusted lane count;
        /// UpdateLanesOpenDuringWorkzoneComboValues keeps it at that range by appending at the end
        /// and trimming from the end.
        /// </summary>
        private ObservableCollection<int> _lanesDuringWorkzoneComboValues = new ObservableCollection<int>();

        /// <summary>
        /// Only forwards the parent to PropFormPresenter; all state comes from the base members
        /// Node, LaneGroup, Approach and Network.
        /// </summary>
        public HCM6thVehiclePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        } //end of HCM6thVehiclePresenter()

        /// <summary>
        /// The current node as a SynSignal, or null when Node is some other type; the HCM results
        /// and phase lookups below go through it.
        /// </summary>
        public SynSignal SignalNode
        {
            get { return Node as SynSignal; }
        } //end of SignalNode

        /// <summary>
        /// Read-only in effect: the getter asks SynTIAIntegrationDMUnit for the lane group's future
        /// volume, and the setter does nothing with the value.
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
        } //end of FutureVolume

        /// <summary>
        /// Works as an index into TURN_TYPE_STRINGS, the same number used as Value in the turn-type
        /// combo lists.
        /// </summary>
        public int TurnType
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Reads the turn type from the signal by approach id and direction rather than
                    // from the lane group object itself.
                    var turnType = SignalNode.GetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId,
                        LaneGroup.mLaneGroupDirection);

                    // A permitted type on a direction above LN_THRU is returned as PERM_TURN_TYPE
                    // before the free-right test below.
                    if (turnType == SIM_TurnTypeEnum.PERM_TURN_TYPE && Direction > DirectionEnum.LN_THRU)
                    {
                        return ((int) SIM_TurnTypeEnum.PERM_TURN_TYPE);
                    }

                    // R_FREE_TURN_TYPE is not passed through; it, like a missing lane group, is
                    // shown as 0.
                    if (turnType != SIM_TurnTypeEnum.R_FREE_TURN_TYPE)
                    {
                        return ((int) turnType);
                    }
                }

                return 0;
            }

            // The setter receives an index; a value outside TURN_TYPE_STRINGS would fail at the
            // array lookup below.
            set
            {
                // The lock check runs first and logs its own error, so when timings are locked the
                // light-status check is never reached.
                if (CheckTimingsLocked()) return;
                
                if (!this.CheckAllowedForLightStatus()) return;
                
                if (LaneGroup != null)
                {
                    // BeginTrans and SaveForUndo come before any write so the whole change is
                    // captured as one step.
                    Network.BeginTrans(true);
                    Node.SaveForUndo();


                    // The signal takes the turn type by its string, so the index is converted
                    // through TURN_TYPE_STRINGS; for example, Value 15 from the left list passes
                    // TURN_TYPE_STRINGS[15].
                    SignalNode.SetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId,
                        LaneGroup.mLaneGroupDirection,
                        GrapHelpUnitUnit.TURN_TYPE_STRINGS[value]);

                    // Marks the node's timing as changed before the transaction closes, which
                    // keeps the change record inside the same step.
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    // An empty property name asks bindings to re-read every property, by the
                    // INotifyPropertyChanged convention, because a turn-type change affects many
                    // other displayed values.
                    NotifyPropertyChanged("");
                }
            }
        } //end of TurnType

        /// <summary>
        /// Exposes the single turn-type collection; its contents are changed, never the reference.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> TurnTypeComboValues
        {
            get { return _turnTypeComboValues; }
        } //end of TurnTypeComboValues

        /// <summary>
        /// Shows the protected phase numbers as a space-separated string, or empty when the
        /// movement has no phase or is not phaseable.
        /// </summary>
        public string ProtectedPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    // When the lane group has no approach reference, the approach is looked up on
                    // the node by the lane group's approach id; the same fallback recurs across
                    // this class.
                    var thisApproach = LaneGroup.LaneGroupApproach();

                    if (thisApproach == null)
                    {
                        thisApproach = Node.mApproachs[(LaneGroup.mLaneGroupApproachId)];
                    }
                    
                    // Movements that the approach reports as not phaseable show an empty string
                    // without asking the signal for phases.
                    if (thisApproach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        SynLaneGroup synLaneGroup = null;
                        var primePhaseIdsArray = new int[2, 4];
                        var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                        var checkPhaseId = false;

                        // GetPrimePhaseId fills a 2-by-4 array; this class reads row 0 as the
                        // protected phases and row 1 as the permitted phases.
                        SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection,
                            ref synLaneGroup, ref primePhaseIdsArray, ref primePhaseIdDir, ref checkPhaseId);
                        // Joins the four protected ids with spaces through EncodePhaseStr.
                        var protectedPhaseStr = GrapHelpUnitUnit.EncodePhaseStr(primePhaseIdsArray.GetRow<int>(0), " ");

                        // An encoded "0" means no protected phase and is shown as empty rather
                        // than as a zero.
                        if (protectedPhaseStr == "0")
                        {
                            protectedPhaseStr = string.Empty;
                        }

                        return protectedPhaseStr;
                    }

                    return string.Empty;
                }

                return string.Empty;
            }


            // Replaces only the protected phases; the permitted row is carried over unchanged from
            // the lane group's stored control phases.
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;
                
                if (LaneGroup != null)
                {
                    var phaseIdDirection = new int[4];
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    // Parses the typed string into up to four phase ids in phaseIdDirection.
                    GrapHelpUnitUnit.DecodePhaseStr(value, ref phaseIdDirection);

                    // SetPhases takes the new protected row and row 1 of mControlPhaseIds, so
                    // editing one field leaves the other as stored.
                    LaneGroup.SetPhases(phaseIdDirection,
                        LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow<int>(1), false);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of ProtectedPhase

        /// <summary>
        /// Mirrors ProtectedPhase but reads and writes row 1 of the phase array.
        /// </summary>
        public string PermittedPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    var thisApproach = LaneGroup.LaneGroupApproach();

                    if (thisApproach == null)
                    {
                        thisApproach = Node.mApproachs[(LaneGroup.mLaneGroupApproachId)];
                    }
                    
                    if (thisApproach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        SynLaneGroup synLaneGroup = null;
                        var primePhaseArray = new int[2, 4];
                        var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                        var checkPhaseId = false;

                        SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection,
                            ref synLaneGroup, ref primePhaseArray, ref primePhaseIdDir, ref checkPhaseId);
                        // Row 1 of the array filled by GetPrimePhaseId holds the permitted ids;
                        // "0" is again shown as empty.
                        var permittedPhase =
                            GrapHelpUnitUnit.EncodePhaseStr(primePhaseArray.GetRow<int>(1), " ");

                        if (permittedPhase == "0")
                        {
                            permittedPhase = string.Empty;
                        }

                        return permittedPhase;
                    }

                    return String.Empty;
                }

                return String.Empty;
            }


            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    var phaseIdDirection = new int[4];
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    GrapHelpUnitUnit.DecodePhaseStr(value, ref phaseIdDirection);

                    // Keeps the stored protected row 0 and replaces only the permitted row.
                    LaneGroup.SetPhases(
                        LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow<int>(0),
                        phaseIdDirection, false);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of PermittedPhase

        /// <summary>
        /// True only when the prime phase resolves and the time plan marks it lagging; every other
        /// case reads as false.
        /// </summary>
        public bool LaggingPhase
        {
            get
            {
                if (LaneGroup != null)
                {

                    SynLaneGroup synLaneGroup = null;
                    var primePhaseArray = new int[2, 4];
                    var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    var checkPhaseId = false;

                    var approachId = LaneGroup.mLaneGroupApproachId;
                    // The return value is the prime phase id; checkPhaseId is set by the same call
                    // and must be true for the id to be used.
                    var primePhase = SignalNode.GetPrimePhaseId(approachId, LaneGroup.mLaneGroupDirection,
                        ref synLaneGroup, ref primePhaseArray, ref primePhaseIdDir, ref checkPhaseId);
                    CorePhase thePhase = null;

                    // Looks up the phase object only for a positive id that the signal confirmed
                    // through checkPhaseId.
                    if ((checkPhaseId && primePhase > 0))
                    {
                        thePhase = Node.GetTimePlan().GetCPhaseObject(primePhase);
                    }
                    
                    // Also requires a non-zero approach id with a non-null time-plan phase entry
                    // for that approach before asking GetLagging.
                    if (thePhase != null && approachId != 0 && Node.GetTimePlan().timePlanScenario.mTimePlanPhases[approachId] != null)
                    {
                        return Node.GetTimePlan().GetLagging(primePhase);
                    }

                }

                return false;
            }

            // Writes the flag as 1 or 0 through Convert.ToInt32 on the prime phase of the time
            // plan.
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    SynLaneGroup synLaneGroup = null;
                    var primePhaseArray = new int[2, 4];
                    var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    var checkPhaseId = false;

                    // The transaction opens before the phase lookup, so it is opened, recorded and
                    // closed even when no phase is found.
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    var primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection,
                        ref synLaneGroup, ref primePhaseArray, ref primePhaseIdDir, ref checkPhaseId);
                    // Casts the time plan to SynTimePlan to use GetPhaseObject, which returns the
                    // SynPhase that carries SetPhaseData.
                    var aPhase = ((SynTimePlan) Node.GetTimePlan()).GetPhaseObject(primePhaseId);

                    if (aPhase != null)
                    {
                        // Convert.ToInt32 maps true to 1 and false to 0 for the itLagging item.
                        aPhase.SetPhaseData(
                            Convert.ToInt32(value: value),
                            ePhItem.itLagging,
                            false);
                    }

                    // Recorded as a timing change, like the other phase-level settings in this
                    // class.
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                    NotifyPropertyChanged("");
                }
            }
        } //end of LaggingPhase

        /// <summary>
        /// Returns 0 or 1 only for directions below LN_THRU whose turn type is neither Prot nor
        /// Split; all other cases return 0.
        /// </summary>
        public int OpposingRightTurnLaneInfluence
        {
            get
            {
                // Right-turn and through groups skip straight to 0, since the check only covers
                // directions below LN_THRU.
                if (LaneGroup != null && 
                    LaneGroup.mLaneGroupDirection < DirectionEnum.LN_THRU)
                {
                    // Turns the TurnType index back into its string so the Prot and Split names
                    // can be compared.
                    var turnType = GrapHelpUnitUnit.TURN_TYPE_STRINGS[(TurnType)];

                    // Empty names and the Prot and Split types are excluded, so only the remaining
                    // turn types show this choice.
                    if (turnType != string.Empty && !(turnType == "Prot" || turnType == "Split"))
                    {
                        // The displayed number is the inverse of the stored flag: true shows 0 and
                        // false shows 1.
                        if (LaneGroup.laneGroupScenario.mHCM6thRightTurnLaneInfluence)
                        {
                            return 0; //Adjust for the influence
                        }
                        
                        return 1; //Do not adjust for the influence
                    }
                }

                return 0;
            }

            // Passes the number to SetData for itHCM6thRightTurnInfluence and records a lane
            // change rather than a timing change.
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    // How SetData stores the 0 or 1 against the boolean flag read by the getter is
                    // decided inside SetData.
                    LaneGroup.SetData(value, eLGItem.itHCM6thRightTurnInfluence);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of OpposingRightTurnLaneInfluence

        /// <summary>
        /// Reads mVehicleExtension10 from the phase that GetPhaseObject resolves; the setter writes
        /// the itMaxExt10 item.
        /// </summary>
        public int PassageTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phaseObject = GetPhaseObject();
                    
                    if (phaseObject != null)
                    {
                        // GetPhaseObject returns null for unphaseable or unresolved movements, in
                        // which case 0 is shown.
                        return phaseObject.mVehicleExtension10;
                    }
                }

                return 0;
            }

            // Resolves the phase itself instead of through GetPhaseObject, so it does not apply
            // that method's phaseable test.
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    SynLaneGroup synLaneGroup = null;
                    var primePhaseArray = new int[2, 4];
                    var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    var checkPhaseId = false;

                    // Only the id and checkPhaseId are used here; the array and direction outputs
                    // are discarded.
                    var primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection,
                        ref synLaneGroup, ref primePhaseArray, ref primePhaseIdDir, ref checkPhaseId);
                    CorePhase thePhase = null;

                    // Same rule as the getters: a phase is used only when checkPhaseId is true and
                    // the id is positive.
                    if ((checkPhaseId && primePhaseId > 0))
                    {
                        thePhase = Node.GetTimePlan().GetCPhaseObject(primePhaseId);
                    }

                    // With no phase found, no transaction is opened, nothing is recorded and no
                    // notification is raised.
                    if (thePhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase) thePhase).SetPhaseData(value, ePhItem.itMaxExt10, false);
                        Node.AddToNodeCurrentChanges(
                            new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                }
            }
        } //End of PassageTime

        /// <summary>
        /// Shows the phase's minimum green from GetPhaseObject; the setter follows PassageTime's
        /// lookup and writes itMinGreen.
        /// </summary>
        public int MinimumGreen
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phaseObject = GetPhaseObject();
                    if (phaseObject != null)
                    {
                        return phaseObject.mPhaseMinGreen;
                    }
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    SynLaneGroup synLaneGroup = null;
                    var primePhaseArray = new int[2, 4];
                    var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    var checkPhaseId = false;

                    var primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection,
                        ref synLaneGroup, ref primePhaseArray, ref primePhaseIdDir, ref checkPhaseId);
                    CorePhase thePhase = null;

                    if ((checkPhaseId && primePhaseId > 0))
                    {
                        thePhase = Node.GetTimePlan().GetCPhaseObject(primePhaseId);
                    }

                    if (thePhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase) thePhase).SetPhaseData(value, ePhItem.itMinGreen, false);
                        Node.AddToNodeCurrentChanges(
                            new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                }
            }
        } //End of MinimumGreen

        /// <summary>
        /// Shows fmaxSplit of the resolved phase; the setter writes the itmaxSplit item.
        /// </summary>
        public int MaximumSplit
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phaseObject = GetPhaseObject();
                    if (phaseObject != null)
                    {
                        return phaseObject.fmaxSplit;
                    }
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    SynLaneGroup synLaneGroup = null;
                    var primePhaseArray = new int[2, 4];
                    var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    var checkPhaseId = false;

                    var primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection,
                        ref synLaneGroup, ref primePhaseArray, ref primePhaseIdDir, ref checkPhaseId);
                    CorePhase thePhase = null;

                    if ((checkPhaseId && primePhaseId > 0))
                    {
                        thePhase = Node.GetTimePlan().GetCPhaseObject(primePhaseId);
                    }

                    if (thePhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase) thePhase).SetPhaseData(value, ePhItem.itmaxSplit,
                            false);
                        Node.AddToNodeCurrentChanges(
                            new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                }
            }
        } //End of MaximumSplit
        
        /// <summary>
        /// Derived, so the setter ignores its value; change MaximumSplit, YellowTime or AllRedTime
        /// instead.
        /// </summary>
        public int MaximumGreen
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phaseObject = GetPhaseObject();
                    if (phaseObject != null)
                    {
                        // Split minus yellow minus all-red, for example 30 - 4 - 1 = 25 in the
                        // phase's stored units.
                        return (phaseObject.fmaxSplit) - phaseObject.mPhaseYellowTime - phaseObject.mPhaseAllRedtime;
                    }
                }

                return 0;
            }

            set
            {
                
            }
        } //End of MaximumGreen
        
        /// <summary>
        /// Reads and writes the resolved phase's yellow time; a change alters MaximumGreen too, and
        /// the refresh-all notification shows it.
        /// </summary>
        public int YellowTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phaseObject = GetPhaseObject();
                    if (phaseObject != null)
                    {
                        return phaseObject.mPhaseYellowTime;
                    }
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    SynLaneGroup synLaneGroup = null;
                    var primePhaseArray = new int[2, 4];
                    var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    var checkPhaseId = false;

                    var primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection,
                        ref synLaneGroup, ref primePhaseArray, ref primePhaseIdDir, ref checkPhaseId);
                    CorePhase thePhase = null;

                    if ((checkPhaseId && primePhaseId > 0))
                    {
                        thePhase = Node.GetTimePlan().GetCPhaseObject(primePhaseId);
                    }

                    if (thePhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase) thePhase).SetPhaseData(value, ePhItem.ityellowTime,
                            false);
                        Node.AddToNodeCurrentChanges(
                            new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                }
            }
        } //End of YellowTime

        /// <summary>
        /// Reads and writes the resolved phase's all-red time; like yellow time, it feeds
        /// MaximumGreen.
        /// </summary>
        public int AllRedTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phaseObject = GetPhaseObject();
                    if (phaseObject != null)
                    {
                        return phaseObject.mPhaseAllRedtime;
                    }
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    SynLaneGroup synLaneGroup = null;
                    var primePhaseArray = new int[2, 4];
                    var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    var checkPhaseId = false;

                    var primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection,
                        ref synLaneGroup, ref primePhaseArray, ref primePhaseIdDir, ref checkPhaseId);
                    CorePhase thePhase = null;

                    if ((checkPhaseId && primePhaseId > 0))
                    {
                        thePhase = Node.GetTimePlan().GetCPhaseObject(primePhaseId);
                    }

                    if (thePhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase) thePhase).SetPhaseData(value, ePhItem.itAllRedTime, false);
                        Node.AddToNodeCurrentChanges(
                            new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                }
            }
        } //End of AllRedTime
        
        /// <summary>
        /// Shown only for a lane group with at least one lane whose direction is not LN_U_TURN;
        /// otherwise 0.
        /// </summary>
        public int LostTimeAdjust 
        { 
            get
            { 
                // LaneGroup is tested twice, and both tests must pass before the lane count and
                // direction are read.
                if (LaneGroup != null && LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN)
                {
                    return LaneGroup.laneGroupScenario.mLostTimeAdjust;
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itLostAdjust);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of LostTimeAdjust

        /// <summary>
        /// The getter adds ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME to the stored difference; the
        /// setter hands the entered total to SetData with itStartUpLostTime.
        /// </summary>
        public int StartupLostTime 
        { 
            get
            {
                if (LaneGroup != null && LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN)
                {
                    // The scenario keeps only the difference from the default, so a stored 0
                    // displays as the default itself.
                    return LaneGroup.laneGroupScenario.mStartUpLostTimeDiff + ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME;
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itStartUpLostTime);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of StartupLostTime

        /// <summary>
        /// Read-only value from LaneGroup.GetExtEffGreenTimes, under the same lane-count and
        /// non-U-turn rule as the lost-time fields.
        /// </summary>
        public int ExtensionOfEffectiveGreenTime
        {
            get
            {
                if (LaneGroup != null && LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN)
                {
                    return LaneGroup.GetExtEffGreenTimes();
                }

                return 0;
            }
            
            set
            {
                
            }
        } //end of ExtensionOfEffectiveGreenTime

        /// <summary>
        /// Shown only when the resolved phase is a pedestrian phase; the setter writes itWalkTime
        /// without that check.
        /// </summary>
        public int WalkTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phaseObject = GetPhaseObject();
                    // A vehicle-only phase shows 0 here even though the phase object exists.
                    if (phaseObject != null && phaseObject.mIsPedestrianPhase)
                    {
                        return phaseObject.mWalkTime;
                    }
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    SynLaneGroup synLaneGroup = null;
                    var primePhaseArray = new int[2, 4];
                    var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    var checkPhaseId = false;

                    var primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection,
                        ref synLaneGroup, ref primePhaseArray, ref primePhaseIdDir, ref checkPhaseId);
                    CorePhase thePhase = null;

                    if ((checkPhaseId && primePhaseId > 0))
                    {
                        thePhase = Node.GetTimePlan().GetCPhaseObject(primePhaseId);
                    }

                    if (thePhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase) thePhase).SetPhaseData(value, ePhItem.itWalkTime,
                            false);
                        Node.AddToNodeCurrentChanges(
                            new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                }
            }
        } //End of WalkTime
        
        /// <summary>
        /// Flashing don't-walk time of a pedestrian phase, with the same pedestrian-only display
        /// rule as WalkTime.
        /// </summary>
        public int FlashDontWalk
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phaseObject = GetPhaseObject();
                    if (phaseObject != null && phaseObject.mIsPedestrianPhase)
                    {
                        return phaseObject.mFlashDontWalkTime;
                    }
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    SynLaneGroup synLaneGroup = null;
                    var primePhaseArray = new int[2, 4];
                    var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    var checkPhaseId = false;

                    var primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection,
                        ref synLaneGroup, ref primePhaseArray, ref primePhaseIdDir, ref checkPhaseId);
                    CorePhase thePhase = null;

                    if ((checkPhaseId && primePhaseId > 0))
                    {
                        thePhase = Node.GetTimePlan().GetCPhaseObject(primePhaseId);
                    }

                    if (thePhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase) thePhase).SetPhaseData(value, ePhItem.itDontWalkTime,
                            false);
                        Node.AddToNodeCurrentChanges(
                            new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                }
            }
        }//End of FlashDontWalk

        /// <summary>
        /// Walk plus flashing don't-walk, for example 7 + 12 = 19; the setter does nothing, so edit
        /// the two parts instead.
        /// </summary>
        public int WalkPedClear
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phaseObject = GetPhaseObject();
                    // The movement index must be defined as well as the phase being a pedestrian
                    // phase.
                    var index = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM6thSignalNodeData, LaneGroup);
                    
                    if (phaseObject != null && phaseObject.mIsPedestrianPhase && index != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        return phaseObject.mWalkTime + phaseObject.mFlashDontWalkTime;
                    }
                }

                return 0;
            }

            set
            {
                
            }
        }//End of WalkPedClear
        
        /// <summary>
        /// Returns a number matching the Value of the combo list currently loaded by
        /// UpdateRecallComboValues.
        /// </summary>
        public int RecallMode
        {
            get
            {
                if (LaneGroup != null)
                {
                    var primaryPhaseObject = GetPhaseObject();
                    
                    if (primaryPhaseObject != null)
                    {
                        // The time plan's recall for the prime phase decides which of the two
                        // recall lists applies.
                        var recallMode = (int)(Node.GetTimePlan()).GetRecall((GetPrimePhaseId()));
                        
                        // At 4 or more the answer is 4 or 5, so it matches the two
                        // coordinated-list entries rather than the raw phase field.
                        if (recallMode >= 4)
                        {
                            // A PED_RECALL setting on the phase maps to 5, any other to 4.
                            if (primaryPhaseObject.mPhaseRecall == SIM_RecallTypeEnum.PED_RECALL)
                            {
                                return 5;
                            }
                            else
                            {
                                return 4;
                            }
                        }
                        else
                        {
                            return (int) primaryPhaseObject.mPhaseRecall;
                        }
                    }
                }
                return 0;
            }
            // Writes itRecall on the phase resolved the same way as the other phase setters, and
            // records a lane change.
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;
                
                if (LaneGroup != null)
                {
                    SynLaneGroup synLaneGroup = null;
                    var primePhaseArray = new int[2, 4];
                    var primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    var checkPhaseId = false;

                    var primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection,
                        ref synLaneGroup, ref primePhaseArray, ref primePhaseIdDir, ref checkPhaseId);
                    CorePhase thePhase = null;

                    if ((checkPhaseId && primePhaseId > 0))
                    {
                        thePhase = Node.GetTimePlan().GetCPhaseObject(primePhaseId);
                    }

                    if (thePhase != null)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        ((SynPhase) thePhase).SetPhaseData(value, ePhItem.itRecall,
                            false);
                        Node.AddToNodeCurrentChanges(
                            new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                }
            }
        } //end of RecallMode

        /// <summary>
        /// The recall list bound by the form, refilled in place by UpdateRecallComboValues.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> RecallComboValues
        {
            get { return _recallComboValues; }
        } //end of recallComboValues

        /// <summary>
        /// Adjusted flow from the row-1 volume result of the last HCM run, rounded and capped; the
        /// setter ignores its value.
        /// </summary>
        public int AdjFlowRate
        {
            get
            {
                if (LaneGroup != null)
                {
                    // The movement index locates this lane group's column in the HCM result
                    // arrays; HCM_NOT_DEFINED means the group has no column and 0 is shown.
                    var movementIndex = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM6thSignalNodeData, LaneGroup);

                    if (movementIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        // Rounds half away from zero, so 412.5 becomes 413 rather than the
                        // banker's 412.
                        var flowRate = (int) Math.Round((double)SignalNode.mHCM6th.IntVolumeN[1, movementIndex], 0, MidpointRounding.AwayFromZero);
                        
                        // Larger values are shown as HCM6th_MAX_FLOW_RATE; the stored result is
                        // left as it is.
                        if(flowRate > CommonConstants.HCM6th_MAX_FLOW_RATE)
                        {
                            flowRate = CommonConstants.HCM6th_MAX_FLOW_RATE;
                        }

                        return flowRate;
                    }
                }

                return 0;
            }

            set
            {
                
            }
        } //end of AdjFlowRate
        
        /// <summary>
        /// Uses the lane group's factor only when the network's analysis period is shorter than
        /// ANALYSIS_TIME_PHF_LIMIT; otherwise it shows PEAK_HOUR_FACTOR_MAX_INT.
        /// </summary>
        public int PeakHourFactor
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phf = SynConstants.PEAK_HOUR_FACTOR_MAX_INT;

                    // The node's network is cast to TSNetwork to reach the analysis period in
                    // minutes.
                    if (((TSNetwork)Node.GetNodeNet()).networkScenario.mAnalysisPeriodMins < SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                    {
                        phf = LaneGroup.laneGroupScenario.mPeakHourFactor;
                    }

                    return phf;
                }

                return 0;
            }
            set
            {
                
            }
            
        }//end of PeakHourFactor

        /// <summary>
        /// Read-only view of the lane group's growthFactor; the setter ignores its value.
        /// </summary>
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
                
            }
        }//end of GrowthFactor
        
        /// <summary>
        /// Lane count from the row-1 HCM result, capped at SynConstants.MAX_LANES; it also sets the
        /// upper bound of the work-zone lane choices.
        /// </summary>
        public int AdjNumberOfLanes
        {
            get
            {
                // Unlike most getters there is no LaneGroup null test before the movement-index
                // lookup.
                var movementIndex = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM6thSignalNodeData, LaneGroup);
                
                if (movementIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                {
                    // For example, a result of 6 with MAX_LANES of 4 would be shown as 4.
                    var numOfLanes = SignalNode.mHCM6th.IntLanesN[1, movementIndex];
                    
                    if(numOfLanes > SynConstants.MAX_LANES)
                    {
                        numOfLanes = SynConstants.MAX_LANES;
                    }

                    return numOfLanes;
                }

                return 0;
            }
            set
            {
                
            }
            
        }//end of AdjNumberOfLanes

        /// <summary>
        /// Conflicting pedestrians are shown only for directions above LN_THRU; other groups show 0
        /// but can still be written.
        /// </summary>
        public int PedestrianVolume
        {
            get
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupDirection > DirectionEnum.LN_THRU)
                {
                    return LaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itPeds);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of PedestrianVolume
        
        /// <summary>
        /// Conflicting bicycles, with the same above-LN_THRU display rule as PedestrianVolume.
        /// </summary>
        public int BicycleVolume
        {
            get
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupDirection > DirectionEnum.LN_THRU)
                {
                    return LaneGroup.laneGroupScenario.mLGConflictingBicycles;
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itBikes);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of BicycleVolume
        
        /// <summary>
        /// Right-turn-on-red volume, shown and accepted only for the rightmost lane group of its
        /// approach.
        /// </summary>
        public int RTORVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    var appr = LaneGroup.LaneGroupApproach();
                
                    if (appr == null)
                    {
                        appr = Node.mApproachs[(LaneGroup.mLaneGroupApproachId)];
                    }
                    
                    // IsLaneGroupRightMost decides eligibility, so the approach fetched above
                    // takes no part in the result.
                    if (IsLaneGroupRightMost())
                    {
                        return GrapHelpUnitUnit.OverridableToInt(LaneGroup.laneGroupScenario.mHCM6thRTORVolume);
                    }
                }

                return 0;
            }

            // Values above the lane group's own volume are clamped to it: with a volume of 300,
            // entering 350 stores 300.
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    var appropr = LaneGroup.LaneGroupApproach();
                    
                    if (appropr == null)
                    {
                        appropr = Node.mApproachs[(LaneGroup.mLaneGroupApproachId)];
                    }
                    
                    //Setting this value is only relevant for the rightmost lane group of each approach
                    if (GetRightMostLaneGroupDirection(appropr) == LaneGroup.mLaneGroupDirection)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();

                        // A value equal to the volume is stored as entered; only larger values
                        // take the else branch.
                        if (value <= LaneGroup.laneGroupScenario.mLaneGroupVolume)
                        {
                            LaneGroup.SetData(value, eLGItem.itHCM6thRTORVolume);
                        }
                        else//Set it to max allowed value
                        {
                            LaneGroup.SetData(LaneGroup.laneGroupScenario.mLaneGroupVolume, eLGItem.itHCM6thRTORVolume);
                        }

                        Node.AddToNodeCurrentChanges(
                            new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                }
                
                // Scans Approach.lngrps from LN_RIGHT_TURN_2 down to LN_U_TURN and returns the
                // first direction holding a lane group, or LN_NONE when none does.
                DirectionEnum GetRightMostLaneGroupDirection(CoreApproach currentApproach)
                {
                    // Counting down makes the first hit the highest-indexed occupied direction.
                    for (var dir = DirectionEnum.LN_RIGHT_TURN_2; dir >= DirectionEnum.LN_U_TURN; dir--)
                    {
                        if (Approach.lngrps[(int) dir] != null)
                        {
                            return dir;
                        }
                    }

                    return DirectionEnum.LN_NONE;
                }
            }
        } //end of RTORVolume

        /// <summary>
        /// Flagged as overridden whenever the lane group's ideal flow differs from the network's
        /// base saturation flow rate.
        /// </summary>
        public Overridable IdealSatdFlow
        {
            get
            {
                if (LaneGroup != null)
                {
                    var result = LaneGroup.laneGroupScenario.mIdealSatFlow;

                    // For example, a lane group holding 1800 against a network base of 1900 is
                    // shown overridden; 1900 against 1900 is shown plain.
                    if (result != Network.networkScenario.mBaseSaturationFlowRate)
                    {
                        return GrapHelpUnitUnit.OverrideData(result);
                    }
                    else
                    {
                        return new Overridable {mDataAndFlag = result};
                    }
                }

                return new Overridable();
            }
            
            // Stores the plain integer, so whether it later shows as overridden depends only on
            // the comparison in the getter.
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    // OverridableToInt strips the override marking before SetData receives the
                    // number.
                    LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value),
                        eLGItem.itIdealFlow);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                    NotifyPropertyChanged("");
                }
            }  
        } //end of IdealSatdFlow
        
        /// <summary>
        /// Percent heavy vehicles read from and written to the lane group scenario through
        /// itHeavyVehicles.
        /// </summary>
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
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itHeavyVehicles);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of PercHeavyVeh
        
        /// <summary>
        /// Shown only for groups with more than one lane; a single-lane group shows 0 but still
        /// accepts a value.
        /// </summary>
        public int LaneUtilAdjFactor
        {
            get
            {
                // Reads mLaneUtilFactorOv on the lane group rather than a scenario field.
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 1)
                {
                   return LaneGroup.mLaneUtilFactorOv;
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itLaneUtil);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of LaneUtilAdjFactor

        /// <summary>
        /// Lane width of the lane group; GetApproachWidth multiplies it by the lane count to build
        /// the approach width.
        /// </summary>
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
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itLaneWidth);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of LaneWidth

        /// <summary>
        /// True only when a lane group exists and its scenario flags parking.
        /// </summary>
        public bool ParkingPresent
        {
            get
            {
                if (LaneGroup != null && LaneGroup.laneGroupScenario.mIsParking)
                {
                    return true;
                }

                return false;
            }

            set
            {
                if (CheckTimingsLocked()) return;
                
                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    // The boolean is stored as 1 or 0 through Convert.ToInt32 for itIsParking.
                    LaneGroup.SetData(System.Convert.ToInt32(value), eLGItem.itIsParking);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of ParkingPresent

        /// <summary>
        /// Parking maneuvers are shown only while parking is present, but the setter stores a value
        /// either way.
        /// </summary>
        public int ParkingManeuvers
        {
            get
            {
                // With parking off the count reads as 0 even if a number is stored.
                if (LaneGroup != null && LaneGroup.laneGroupScenario.mIsParking)
                {
                    return LaneGroup.laneGroupScenario.mParkingNumber;
                }

                return 0;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;
                
                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itNumParking);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of ParkingManeuvers

        /// <summary>
        /// Bus stopping rate written through itBusStops and recorded as a lane change.
        /// </summary>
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
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itBusStops);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of BusStoppingRate

        /// <summary>
        /// Shown only on the approach's prime direction; other lane groups of the same approach
        /// read false.
        /// </summary>
        public bool WorkZoneOnApproach
        {
            get
            {
                if (LaneGroup != null)
                {
                    var approach = LaneGroup.LaneGroupApproach();
     
                    if (approach == null)
                    {
                        approach = Node.mApproachs[(LaneGroup.mLaneGroupApproachId)];
                    }

                    // FindPrimeDirection picks the single lane group that carries the
                    // approach-level work-zone setting.
                    if (approach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection)
                    {
                        return approach.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach;
                    }
                }

                return false;
            }

            // Writes the approach-level flag straight to approachScenario and, when turning it on,
            // seeds lanes-open values for the approach.
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    var approach = LaneGroup.LaneGroupApproach();

                    if (approach == null)
                    {
                        approach = Node.mApproachs[(LaneGroup.mLaneGroupApproachId)];
                    }
                    
                    // Assigned directly instead of through SetData, so any effect beyond the field
                    // comes from the change record below.
                    approach.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach = value;

                    // Only switching on seeds lane counts; switching off leaves the stored
                    // lanes-open values in place.
                    if (value)
                    {
                        SetInitialWorkZoneLanes(LaneGroup);
                    }

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                    NotifyPropertyChanged("");
                }
            }
        } //end of WorkZoneOnApproach

        /// <summary>
        /// Total approach width under a work zone, shown only on the prime direction when the
        /// approach has a work zone.
        /// </summary>
        public Overridable TotalApproachLaneWidth
        {
            get
            {
                float approachWidth = 0;
                float width = 0;

                if (LaneGroup != null 
                    && Approach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection
                    && Approach.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach)
                {
                    // HCM_NOT_DEFINED marks a width never set; the first read computes and stores
                    // it, so this getter changes the scenario.
                    if (Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        // GetApproachWidth sums lane width times lane count over every lane group
                        // of the approach.
                        width = (float)GetApproachWidth();

                        if (((TCNetwork)((TCNode)LaneGroup.GetNode()).GetNodeNet()).mIsMetric)
                        {
                            width = (float) (width * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                        }

                        // The scenario always holds feet; a metric network's width is converted
                        // with DECIMETER_TO_FEET before storing.
                        Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet = width;
                    }

                    // The stored feet value is the source for display whether it was computed
                    // above or set by the user.
                    approachWidth = (float)Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet;

                    // For metric networks the feet are turned back into display units by dividing
                    // by METER_TO_FEET and multiplying by 10.
                    if (((TCNetwork)((TCNode)LaneGroup.GetNode()).GetNodeNet()).mIsMetric)
                    {
                        approachWidth = (float) (approachWidth / GrapHelpUnitUnit.METER_TO_FEET * 10);
                    }
                    
                    var result = new Overridable {mDataAndFlag = (int) approachWidth};

                    // A width entered by the user is flagged overridden; a computed one is shown
                    // plain.
                    if (Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthChangedByUser)
                    {
                        result = GrapHelpUnitUnit.OverrideData(result.mDataAndFlag);
                    }

                    return result;
                }

                return new Overridable();
            }

            // Accepts a width no larger than the approach's present width; a larger one only logs
            // an error.
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    // The override marking is stripped so the number can be compared and
                    // converted.
                    var approachWidth = GrapHelpUnitUnit.OverridableToInt(value);

                    // Compared against GetApproachWidth in the same lane-width units, before any
                    // conversion to feet.
                    if (GrapHelpUnitUnit.OverridableToInt(value) <= GetApproachWidth())
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();

                        // Metric input is converted to feet so the scenario keeps one unit,
                        // matching what the getter expects.
                        Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet =
                            ((TCNetwork)((TCNode)LaneGroup.GetNode()).GetNodeNet()).mIsMetric
                                ? (float) (approachWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET)
                                : approachWidth;
                        // Setting this flag makes the getter show the value as overridden from now
                        // on.
                        Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthChangedByUser = true;

                        Node.AddToNodeCurrentChanges(
                            new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                    else
                    {
                        // The rejection only logs to the project error log; no transaction is
                        // opened and nothing is notified.
                        Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP,
                            errorMessage:
                            "Total work zone approach width cannot exceed present approach width.");
                    }
                }
            }
        } //end of TotalApproachLaneWidth

        /// <summary>
        /// Lanes open during the work zone, kept as an Overridable on the lane group scenario; the
        /// getter returns default with no lane group.
        /// </summary>
        public Overridable LanesOpenDuringWorkZone
        {
            // default here is the Overridable type's default value.
            get => LaneGroup != null ? LaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone : default;
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    var lanesOpen = GrapHelpUnitUnit.OverridableToInt(value);

                    // The range 0 to 4 is checked first; out-of-range values log an error and
                    // leave the setter.
                    if (lanesOpen < 0 || lanesOpen > 4)
                    {
                        Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP,
                            "Lanes open during work zone must be between 0 and 4.");
                        return;
                    }

                    // The count must also not exceed the group's lanes: with 2 lanes, entering 3
                    // logs "There are only 2 lanes available in this lane group."
                    if (lanesOpen <= LaneGroup.mLaneGroupLanesNumber)
                    {
                        Network.BeginTrans(true);
                        Node.SaveForUndo();

                        // The whole Overridable is stored, then marked as overridden on the next
                        // line.
                        LaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone = value;
                        // Marking it overridden keeps SetInitialWorkZoneLanes from replacing the
                        // entered value later.
                        GrapHelpUnitUnit.SetDataAsOverridden(ref LaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone);

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                    else
                    {
                        // The message builds in the lane count from mLaneGroupLanesNumber.
                        Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP,
                            "There are only " + Convert.ToString(LaneGroup.mLaneGroupLanesNumber) +
                            " lanes available in this lane group.");
                    }
                }
            }
        } //end of LanesOpenDuringWorkZone
        
        /// <summary>
        /// Seeds lanes-open values on every lane group of the approach from LN_U_TURN through
        /// LN_THRU, leaving user-overridden values alone.
        /// </summary>
        private void SetInitialWorkZoneLanes(CoreLaneGroup aLaneGroup)
        {
            var phase = DirectionEnum.LN_NONE;
            var approach = (SynApproach) aLaneGroup.LaneGroupApproach();
            
            if (approach == null)
            {
                approach = (SynApproach) Node.mApproachs[(aLaneGroup.mLaneGroupApproachId)];
            }
            
            // Directions above LN_THRU are not visited, so right-turn groups keep whatever value
            // they had.
            phase = DirectionEnum.LN_U_TURN;

            while (phase <= DirectionEnum.LN_THRU)
            {
                if (approach.lngrps[(int)phase] != null)
                {
                    SetWorkZoneLane(approach.lngrps[(int) phase]);
                }
                
                phase++;
            }


            // Builds the default from the row-1 HCM lane result for this group, capped at
            // MAX_LANES, or 0 when the group has no movement index.
            void SetWorkZoneLane(CoreLaneGroup SetWorkZoneLane_aLaneGroup) 
            {
                int result = 0;
                // Looks up the index of the group passed in, not of the presenter's current
                // LaneGroup.
                int movementIndex = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM6thSignalNodeData, SetWorkZoneLane_aLaneGroup);

                if (movementIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                {
                    result = SignalNode.mHCM6th.IntLanesN[1, movementIndex];

                    if (result > SynConstants.MAX_LANES)
                    {
                        result = SynConstants.MAX_LANES;
                    }
                }
    
                    
                // Only values not yet overridden are replaced, so a user's count survives turning
                // the work zone off and on again.
                if (!GrapHelpUnitUnit.DataIsOverridden(SetWorkZoneLane_aLaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone))
                {
                    SetWorkZoneLane_aLaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone = GrapHelpUnitUnit.IntToOverridable(result);
                }
                else
                {
                    // An existing override is marked again rather than changed.
                    GrapHelpUnitUnit.SetDataAsOverridden(ref SetWorkZoneLane_aLaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone);
                }
            }
        }
        
        /// <summary>
        /// Refreshes the base lists first, then this presenter's three lists; each list is updated
        /// in place.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            base.UpdateAllDynamicComboValues();

            UpdateTurnTypeComboValues();
            UpdateRecallComboValues();
            UpdateLanesOpenDuringWorkzoneComboValues();
        }
        
        /// <summary>
        /// Loads the recall list that matches the time plan's recall for the prime phase; it does
        /// nothing without a lane group or a resolved phase.
        /// </summary>
        public void UpdateRecallComboValues()
        {
            if (null != LaneGroup && null != GetPhaseObject())
            {
                // The same test of 4 or more that RecallMode's getter uses, so the displayed value
                // always has a matching entry.
                var recallMode = (int)(Node.GetTimePlan()).GetRecall(GetPrimePhaseId());
                
                // The coordinated list holds only Values 4 and 5.
                if (recallMode >= 4)
                {
                    // The list is rebuilt only when its first entry is missing, which avoids
                    // clearing it on every refresh while the right set is already loaded.
                    if (!_recallComboValues.Contains(CoordinatedRecallTypes[0]))
                    {
                        _recallComboValues.Clear();
                        foreach (var item in CoordinatedRecallTypes)
                        {
                            _recallComboValues.Add(item);
                        }
                    }
                }
                else
                {
                    if (!_recallComboValues.Contains(RecallTypes[0]))
                    {
                        _recallComboValues.Clear();
                        foreach (var item in RecallTypes)
                        {
                            _recallComboValues.Add(item);
                        }
                    }
                }
            }
        } //End of UpdateRecallComboValues

        /// <summary>
        /// Grows or shrinks the list so it holds 0 through AdjNumberOfLanes.
        /// </summary>
        public void UpdateLanesOpenDuringWorkzoneComboValues()
        {
            var maxNumLanes = AdjNumberOfLanes;
            
            // Appends from the current count upward; with [0, 1] and a maximum of 3 it adds 2 and
            // 3, relying on the list holding 0 to Count-1.
            for (int i = _lanesDuringWorkzoneComboValues.Count; i <= maxNumLanes; i++) 
            {
                _lanesDuringWorkzoneComboValues.Add(i);
            }
            // Trims from the end; with [0, 1, 2, 3] and a maximum of 1, it removes 3 and 2 to
            // leave [0, 1].
            while((maxNumLanes + 1) < _lanesDuringWorkzoneComboValues.Count)
            {
                _lanesDuringWorkzoneComboValues.RemoveAt(_lanesDuringWorkzoneComboValues.Count - 1);
            }
        } //end of UpdateLanesOpenDuringWorkzoneComboValues
        
        /// <summary>
        /// The lanes-open choices bound by the form, refilled by
        /// UpdateLanesOpenDuringWorkzoneComboValues.
        /// </summary>
        public ObservableCollection<int> LanesDuringWorkzoneComboValues
        {
            get { return _lanesDuringWorkzoneComboValues; }
        } //end of LanesDuringWorkzoneComboValues

        /// <summary>
        /// Prime phase id for the presenter's ApproachId and Direction, taken from the base members
        /// rather than from LaneGroup fields.
        /// </summary>
        public int GetPrimePhaseId() 
        {
            SynLaneGroup oLaneGroup = null;
            int[,] primePhaseIdsArray = new int[2, 4];
            SIM_ProtPermPhaseType primePhaseIdDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
            bool checkPhaseId = false;
            // Only the returned id is used; checkPhaseId is not tested here, so callers get the id
            // even when the signal did not confirm it.
            return SignalNode.GetPrimePhaseId(ApproachId, Direction, ref oLaneGroup, ref primePhaseIdsArray, ref primePhaseIdDir, ref checkPhaseId);
        }
        
        //Get Phase Data
        public CorePhase GetPhaseObject()
        {
            CorePhase getPhaseObject_result;
            // Takes the signal from the approach's node, falling back to Node.mApproachs by
            // approach id; LaneGroup must be non-null because it is read without a check.
            var oNode = (SynSignal) (LaneGroup.LaneGroupApproach() ?? Node.mApproachs[(LaneGroup.mLaneGroupApproachId)]).mApproachNode;
            SynLaneGroup oLaneGroup = null;
            int[,] PhaseIdsArray = new int[2, 4];
            SIM_ProtPermPhaseType PhaseIdsDir = SIM_ProtPermPhaseType.SIM_PROTECTED;
            bool CheckPhaseId = false;

            // Asks the signal for the prime phase and its confirmation flag for the lane group's
            // approach and direction.
            int PrimePhaseId = oNode.GetPrimePhaseId((LaneGroup).mLaneGroupApproachId, (LaneGroup).mLaneGroupDirection, ref oLaneGroup, ref PhaseIdsArray, ref PhaseIdsDir, ref CheckPhaseId);

            // For approach ids up to MAX_LANES, an unphaseable movement forces the id to 0 so no
            // phase is returned.
            if (((LaneGroup).mLaneGroupApproachId <= SynConstants.MAX_LANES))
            {
                oLaneGroup = (SynLaneGroup) oNode.GetLG((LaneGroup).mLaneGroupApproachId, (LaneGroup).mLaneGroupDirection);
                if (!oNode.mApproachs[(LaneGroup).mLaneGroupApproachId].IsPhaseable((LaneGroup).mLaneGroupDirection))
                {
                    PrimePhaseId = 0;
                }
            }

            getPhaseObject_result = null;
            // Returns a phase only for a confirmed, positive id; otherwise the result is null and
            // getters show 0.
            if ((CheckPhaseId && PrimePhaseId > 0))
            {
                getPhaseObject_result = oNode.GetTimePlan().GetCPhaseObject(PrimePhaseId);
            }

            return getPhaseObject_result;
        } //end of GetPhaseObject

        /// <summary>
        /// Logs TIMINGS_LOCKED_VALUE_MESSAGE when the time plan is locked and returns true, which
        /// makes the calling setter stop.
        /// </summary>
        public bool CheckTimingsLocked()
        {
            var t = Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;

            if (t)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP,
                    CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE);
            }

            return t;
        }

        /// <summary>
        /// True when NetworkUnitUnit.NotAllowedForLightStatus reports no restriction.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }
        
        //Determines whether the current LaneGroup is the right-most of its approach
        public bool IsLaneGroupRightMost()
        {
            // Only the highest-indexed occupied direction counts: with groups at LN_U_TURN and
            // LN_THRU only, only the through group returns true.
            DirectionEnum directionEnum = DirectionEnum.LN_NONE;

            // Counts down from LN_RIGHT_TURN_2, so the first non-null group found is the
            // rightmost.
            for (directionEnum = DirectionEnum.LN_RIGHT_TURN_2; directionEnum >= DirectionEnum.LN_U_TURN; directionEnum -= 1)
            {
                if (Approach.lngrps[(int)directionEnum] != null)
                {
                    // Whatever the comparison gives, the loop ends at the first occupied slot;
                    // lower directions are never compared.
                    if (SynchroStudioCore.Synchro.Models.HCM.HCM6th.HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.AreLaneGroupsEqual(Approach.lngrps[(int)directionEnum], LaneGroup))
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
        } //end of IsLaneGroupRightMost

        /// <summary>
        /// Sums lane width times lane count over every lane group of the approach, from LN_U_TURN
        /// to LN_RIGHT_TURN_2.
        /// </summary>
        public double GetApproachWidth()
        {
            double result = 0;
            DirectionEnum dirEnum = DirectionEnum.LN_NONE;
            
            result = 0;

            dirEnum = DirectionEnum.LN_U_TURN;

            // The approach is resolved again on each pass with the usual fallback by approach id.
            while (dirEnum <= DirectionEnum.LN_RIGHT_TURN_2)
            {
                var approach = LaneGroup.LaneGroupApproach();
                
                if (approach == null)
                {
                    approach = Node.mApproachs[(LaneGroup.mLaneGroupApproachId)];
                }
                
                if (approach.lngrps[(int)dirEnum] != null)
                {
                    // For example, one group of 2 lanes at width 12 and one of 1 lane at width 12
                    // give 12*2 + 12*1 = 36.
                    result += approach.lngrps[(int)dirEnum].mLaneWidth * approach.lngrps[(int)dirEnum].mLaneGroupLanesNumber;
                }

                dirEnum++;
            }

            return result;
        } //end of GetApproachWidth

        /// <summary>
        /// Platoon ratio shown as a whole percentage; flagged overridden once the user has set it.
        /// </summary>
        public Overridable HCMPlatoonRatio
        {
            get
            {
                if (LaneGroup != null)
                {
                    var movementIndex = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM6thSignalNodeData, LaneGroup);
                    // The ratio times 100 is cast, not rounded, so 1.237 becomes 123.
                    var result = new Overridable {mDataAndFlag = (int) (SignalNode.mHCM6th.GetMovementPlatoonRatio(movementIndex) * 100.0)};

                    // The flag only changes how the value is shown; the number still comes from
                    // the HCM result.
                    if (LaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue)
                    {
                        result = GrapHelpUnitUnit.OverrideData(result.mDataAndFlag);
                    }

                    return result;
                }

                return new Overridable();
            }

            // Sets the user-changed flag before opening the transaction, then passes the raw
            // mDataAndFlag to SetData.
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    // The flag is not cleared by any code here once set.
                    LaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue = true;

                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itHCM6thPlatoonRatio);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTiming));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of HCMPlatoonRatio

        /// <summary>
        /// Upstream filtering factor for the approach as a whole percentage; HCM_NOT_DEFINED
        /// without a lane group.
        /// </summary>
        public int HCMUpstreamFilteringFactor
        {
            get
            {
                if (LaneGroup != null)
                {
                    // The factor times 100 is rounded half away from zero, so 0.905 becomes 91.
                    return (int) Math.Round((double) (SignalNode.mHCM6th.UpstreamFilteringFactor(Node, LaneGroup.mLaneGroupApproachId) * 100f), MidpointRounding.AwayFromZero);
                }

                return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }

            set
            {
                
            }
        } //end of HCMUpstreamFilteringFactor

        /// <summary>
        /// Initial queue, shown only when the group has lanes and written through itInitialQueue.
        /// </summary>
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
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itInitialQueue);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        } //end of InitialQueue

        //Include Unsig Delay - Is applicable
        public bool UnsigDelayChooseToInclude
        {
            // True only when the unsignalized volume applies to the group and the scenario has
            // chosen to include its delay.
            get
            {
                if (LaneGroup != null && LaneGroup.IsUnsigVolumeApplicable()
                                      && LaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                {
                    return true;
                }

                return false;
            }

            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    // Written directly to the scenario field rather than through SetData.
                    LaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude = value;

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                    Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                    NotifyPropertyChanged("");
                }
            }
        } //end of UnsigDelayChooseToInclude
        
        //Unsignalized Movement Delay 
        public int UnsignalizedMovementDelay
        {
            // Unsignalized delay as stored, shown only when it applies and is included; otherwise
            // HCM_NOT_DEFINED.
            get
            {
                // The same two conditions as UnsigDelayChooseToInclude gate this value.
                if (LaneGroup != null && LaneGroup.IsUnsigVolumeApplicable()
                                      && LaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                {
                    return LaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN;
                }

                // HCM_NOT_DEFINED, not 0, marks a delay that is not shown.
                return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }

            // The value is in hundredths of a second: 6000 (60.00 s) is accepted, 6001 and any
            // negative value only log the error.
            set
            {
                if (CheckTimingsLocked()) return;

                if (!this.CheckAllowedForLightStatus()) return;

                if (LaneGroup != null)
                {
                    //If less than 0 or more than 60 seconds u must get an error
                    if (value >= 0 && (value/100.0) <= 60)
                    {
                        // Stored directly in the scenario field inside the usual transaction.
                        Network.BeginTrans(true);
                        Node.SaveForUndo();
                        
                        LaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN = value;

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLane));
                        Network.EndTrans(flags: new SetOf<EFlagsEnum>());

                        NotifyPropertyChanged("");
                    }
                    else
                    {
                        Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, "Unsignalized Movement Delay must be between 0 and 60");  
                    }
                }
            }
        } //end of UnsignalizedMovementDelay

        /// <summary>
        /// Channel type of the approach's right turn, shown only on the lane group at the
        /// approach's rightest direction; the setter ignores its value.
        /// </summary>
        public int RightTurnChannelized
        {
            get
            {
                // FindRightestDirection on the node's approach decides which single group shows
                // the value.
                if (LaneGroup != null && ((TCNode)LaneGroup.GetNode()).mApproachs[(LaneGroup.mLaneGroupApproachId)].FindRightestDirection() == LaneGroup.mLaneGroupDirection)
                {
                    return ((TCNode)LaneGroup.GetNode()).mApproachs[(LaneGroup.mLaneGroupApproachId)].mRightChannelType;
                }

                return 0;
            }

            set
            {
                
            }
        } //end of RightTurnChannelized

        //HCM Capacity
        public int HCM6thCapacity
        {
            // Row-1 HCM capacity for the movement, rounded and capped; HCM_NOT_DEFINED when the
            // group has no index or uses unsignalized volume.
            get
            {
                if (LaneGroup != null)
                {
                    int movementIndex = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM6thSignalNodeData, LaneGroup);

                    // Groups where unsignalized volume applies have no signalized capacity shown.
                    if ((movementIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED) &&
                        (!LaneGroup.IsUnsigVolumeApplicable()))
                    {
                        // Rounds half away from zero before the cap, so 1234.5 becomes 1235.
                        int capacity = (int) Math.Round((double) SignalNode.mHCM6th.IntCapacityN[1, movementIndex], MidpointRounding.AwayFromZero);

                        //Do not display values greater than the maximum capacity
                        if (capacity > CommonConstants.HCM6th_MAX_CAPACITY)
                        {
                            capacity = CommonConstants.HCM6th_MAX_CAPACITY;
                        }
                        
                        return capacity;
                    }
                }

                return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }

            set
            {
                
            }
        }//end of HCM6thCapacity
        
        //HCM Volume/Capacity
        public int HCMVolumeByCapacity
        {
            // Volume-to-capacity ratio times 1000 as an integer; HCM_NOT_DEFINED under the same
            // conditions as HCM6thCapacity.
            get
            {
                if (LaneGroup != null)
                {
                    int movementIndex = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM6thSignalNodeData, LaneGroup);

                    if ((movementIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED) &&
                        (!LaneGroup.IsUnsigVolumeApplicable()))
                    {
                        // A capacity of zero or less skips the division and returns 0.
                        if (SignalNode.mHCM6th.IntCapacityN[1, movementIndex] > 0.0F)
                        {
                            // This getter writes the capped capacity back into the shared result
                            // array, so later reads of IntCapacityN see the cap.
                            if (SignalNode.mHCM6th.IntCapacityN[1, movementIndex] > CommonConstants.HCM6th_MAX_CAPACITY)
                            {
                                SignalNode.mHCM6th.IntCapacityN[1, movementIndex] = CommonConstants.HCM6th_MAX_CAPACITY;
                            }

                            // Capacities at or below HCM6th_MIN_CAPACITY also return 0 rather than
                            // a ratio.
                            if (SignalNode.mHCM6th.IntCapacityN[1, movementIndex] > CommonConstants.HCM6th_MIN_CAPACITY)
                            {
                                // For example, volume 450 over capacity 600 gives 0.75 * 1000 =
                                // 750.
                                return (int) Math.Round((double) (SignalNode.mHCM6th.IntVolumeN[1, movementIndex] / SignalNode.mHCM6th.IntCapacityN[1, movementIndex] * 1000), MidpointRounding.AwayFromZero);
                            }
                        }
                       
                        return 0;
                    }
                }

                return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }

            set
            {
                
            }
        } //end of HCMVolumeByCapacity

        /// <summary>
        /// Lane group delay in tenths of a second, from either the unsignalized delay or the HCM
        /// control delay.
        /// </summary>
        public int HCMLaneGroupDelay
        {
            get
            {
                if (LaneGroup != null)
                {
                    int movementIndex = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM6thSignalNodeData, LaneGroup);

                    if ((movementIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED))
                    {
                        // When unsignalized delay applies and is included, that value is used
                        // instead of the computed control delay.
                        if (LaneGroup.IsUnsigVolumeApplicable() && LaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                        {
                            // Hundredths become tenths: a stored 2345 becomes 234.5, rounded to
                            // 235.
                            return (int) Math.Round((double) UnsignalizedMovementDelay / 10, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            //Convert sec to hundreds milliseconds
                            return (int) Math.Round((double) (SignalNode.mHCM6th.GetControlDelay(movementIndex) * 10), MidpointRounding.AwayFromZero);
                        }
                    }
                }

                return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }

            set
            {
                
            }
        }//end of HCMLaneGroupDelay

        //HCM LOS
        public string HCMLaneGroupLOS
        {
            // Level of service for the group; "F" once the ratio is above 1000, otherwise looked
            // up from the delay.
            get
            {
                if (LaneGroup != null)
                {
                    int movementIndexLOS = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM6thSignalNodeData, LaneGroup);

                    if (movementIndexLOS != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        // A ratio above 1000 means volume exceeds capacity, and that alone sets
                        // the letter, whatever the delay.
                        if (HCMVolumeByCapacity > 1000)
                        {
                            return "F";
                        }
                        else
                        {
                            // A zero ratio or zero delay leaves the letter empty.
                            if (HCMVolumeByCapacity != 0 && HCMLaneGroupDelay != 0)
                            {
                                // The delay is passed back in seconds: 235 tenths becomes 23.5.
                                return SignalNode.mHCM6th.LOSByDelay(HCMLaneGroupDelay / 10.0F);
                            }
                        }
                    }
                }

                return string.Empty;
            }

            set
            {
                
            }
        } //end of HCMLaneGroupLOS

        //HCM Appvch Delay
        public int HCMApproachDelay
        {
            // Approach delay in tenths of a second, shown only on the approach's prime direction;
            // other groups show 0.
            get
            {
                if (LaneGroup != null)
                {
                    int movementIndex = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM6thSignalNodeData, LaneGroup);
                
                    if ((movementIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED))
                    {
                        var approach = LaneGroup.LaneGroupApproach();
                
                        if (approach == null)
                        {
                            approach = Node.mApproachs[(LaneGroup.mLaneGroupApproachId)];
                        }
                        
                        // Only the prime lane group carries the approach value, as with the
                        // work-zone fields.
                        if (approach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection)
                        {
                            int index = movementIndex;

                            // Odd indexes and indexes above 8 are mapped to an even index before
                            // reading: 1 or 16 to 6, 3 or 18 to 8, 5 or 12 to 2, 7 or 14 to 4; any
                            // other stays as is.
                            if (index % 2 != 0 || index > 8) 
                            {
                                if (index == 1 || index == 16)
                                {
                                    index = 6;
                                }
                                else if (index == 3 || index == 18)
                                {
                                    index = 8;
                                }
                                else if (index == 5 || index == 12)
                                {
                                    index = 2;
                                }
                                else if (index == 7 || index == 14)
                                {
                                    index = 4;
                                }
                            }

                            // The limit is tested on the unrounded tenths; anything above
                            // HCM6th_MAX_APP_DELAY returns the limit itself.
                            if (SignalNode.mHCM6th.IntApproachDelay[1, index] * 10 > CommonConstants.HCM6th_MAX_APP_DELAY)
                            {
                                return CommonConstants.HCM6th_MAX_APP_DELAY;
                            }
                            else
                            {
                                // For example, 35.27 s becomes 352.7 tenths, rounded to 353.
                                return (int) Math.Round((double) (SignalNode.mHCM6th.IntApproachDelay[1, index] * 10), MidpointRounding.AwayFromZero);
                            }                           
                        }
                    }
                }

                return 0;
            }

            set
            {
                
            }
        } //end of HCMApproachDelay

        //HCM Appvch LOS
        public string HCMApproachLOS
        {
            // Approach level of service from HCMApproachDelay; empty when that delay is 0.
            get
            {
                if (LaneGroup != null)
                {
                    int movementIndexLOS = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(Network.project.ProjectModel.HCM6thSignalNodeData, LaneGroup);

                    if (movementIndexLOS != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        int HCM6thApproachDelay = HCMApproachDelay;

                        // A zero delay, which also covers non-prime lane groups, leaves the letter
                        // empty.
                        if (HCM6thApproachDelay != 0)
                        {
                            if (HCM6thApproachDelay > CommonConstants.HCM6th_MAX_APP_DELAY)
                            {
                                return "F";
                            }
                            else
                            {
                                // Converts tenths back to seconds for LOSByDelay, as the
                                // lane-group LOS does.
                                return SignalNode.mHCM6th.LOSByDelay(HCM6thApproachDelay / 10.0F);
                            }
                        }
                    }
                }

                return string.Empty;
            }

            set
            {
                
            }
        }//end of HCMApproachLOS

        /// <summary>
        /// Reruns the HCM 6th computation for this signal so the result arrays read by the getters
        /// are refreshed.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            SignalHCM6thSupport _6hmCalcs = new SignalHCM6thSupport(Network.project.ProjectModel);

            var currentSignal = (SynSignal) Node;
            // The signal is passed by ref through a local, so the presenter's Node is not
            // reassigned by the call.
            var message = _6hmCalcs.PerformComputation(ref currentSignal);
            
            //show any messages returned from PerformComputation
            if (message != string.Empty)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, message);   
            }
        } //end of UpdateHCMCalcs
    } //end of class HCM6thVehiclePresenter
} //end of namespace SynchroStudioPresentation.HCM.HCM6th
