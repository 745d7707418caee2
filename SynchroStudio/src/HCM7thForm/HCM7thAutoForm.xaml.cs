/*
 * Presents one lane group of a signalized node as bindable properties for an automatic analysis
 * form. Inputs are read from the lane group, its approach and the prime phase of the node's time
 * plan. Results are read from the node's mHCM7th calculation arrays. Setters that write share one
 * sequence, after any validation or lookup: stop if the time plan is locked, open a network
 * transaction, save the node for undo, write, record a timing or volume change on the node, close
 * the transaction and raise a property change. Result arrays are indexed through GetMovementIndex,
 * and UpdateAllDynamicComboValues refits the turn type, recall and work zone lane lists to the
 * current lane group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using AdditionalClasses;

using CommonConstants;

using ErrorLogFrm;

using GrapHelpUnit;

using HCM7thSignalSupport;

using HCM7thSignalSupport_ReadTrafficCharacteristics;

using SynApproachsUnit;

using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;

using SynNetworkSUnit;

using SynNodeSUnit;

using SynPhasesUnit;

using SynTimePlansUnit;

using SynTIAIntegrationDM;

using static System.Convert;
using static System.Math;

using static HCM7thSignalSupport.HCM7thSignalSupportUnit;

namespace HCM7thForm
{
    /// <summary>
    /// Node, LaneGroup, Approach, ApproachId and Direction are not declared here and come from the
    /// base view model; almost every member returns a neutral value (0, false, empty string, 1.0 or
    /// NOT_DEFINED) when LaneGroup is null, so the form can bind before a lane group is chosen.
    /// </summary>
    public class HCM7thAutoViewModel : PropFormViewModel
    {
        /// <summary>
        /// The as-cast yields null when the node is not a TSSignal; members that call SignalNode or
        /// read mHCM7th assume a signalized node and would throw otherwise.
        /// </summary>
        public TSSignal SignalNode => Node as TSSignal;

        /// <summary>
        /// Read-only in practice: the value is computed on every read by the integration unit from
        /// the current lane group, and the empty setter lets two-way bindings write without effect.
        /// </summary>
        public int FutureVolume
        {
            get { return LaneGroup != null ? SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup) : 0; ; }
            set { }
        }

        /// <summary>
        /// Shows the turn type of the lane group as one of the TURN_TYPE_STRINGS entries and writes
        /// a chosen string back through the signal node.
        /// </summary>
        public string TurnType
        {
            get
            {
                // The turn type is looked up on the signal node by approach id and direction, not
                // read from the lane group object itself.
                if (LaneGroup != null)
                {
                    var turnType = SignalNode.GetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection);
                    // A prohibited turn has no entry to show, so it falls through to an empty
                    // string rather than indexing the string table.
                    if (turnType != SIM_TurnTypeEnum.PROHIB_TURN_TYPE)
                    {
                        return GrapHelpUnitUnit.TURN_TYPE_STRINGS[(int)turnType];
                    }
                }
                return string.Empty;
            }
            // Setter sequence used throughout this class: lock check, BeginTrans, SaveForUndo,
            // write, AddToNodeCurrentChanges, EndTrans, NotifyPropertyChanged; keeping SaveForUndo
            // before the write is what lets undo restore the prior state.
            set
            {
                // A locked time plan rejects the edit before any transaction is opened, so no undo
                // step or change flag is recorded for a refused edit.
                if (CheckTimingsLocked())
                {
                    return;
                }
                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);

                    Node.SaveForUndo();

                    // The string value is handed to the signal node as is; the node keys the turn
                    // type by approach id and direction, matching the getter.
                    SignalNode.SetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, value);
                    // Turn type edits are flagged as timing changes (dirTiming), while lane-group
                    // data edits elsewhere in this class are flagged as volume changes (dirVol).
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });

                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Items of the turn type combo box; the collection instance stays the same and is refilled
        /// in place by UpdateTurnTypeComboValues so the binding never has to be replaced.
        /// </summary>
        public ObservableCollection<string> TurnTypeComboValues => _turnTypeComboValues;
        private ObservableCollection<string> _turnTypeComboValues = new ObservableCollection<string>();

        /// <summary>
        /// Fixed list offered for left-turn and U-turn lane groups; the order here is the order
        /// shown in the combo box, and its first entry is the marker UpdateTurnTypeComboValues
        /// checks to see whether this list is already loaded.
        /// </summary>
        private static List<string> LeftAndUTurnTypes = new List<string> {
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[0],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[1],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[2],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[3],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[16],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[4],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[5]
        };

        /// <summary>
        /// Fixed list offered for right-turn lane groups; as with the left list, its first entry is
        /// used to detect whether it is already loaded.
        /// </summary>
        private static List<string> RightTurnTypes = new List<string> {
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[8],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[17],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[9],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[10],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[11],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[12],
            GrapHelpUnitUnit.TURN_TYPE_STRINGS[13]
        };

        /// <summary>
        /// Shows the protected phase numbers of the lane group as a space-separated string and
        /// writes edited numbers back while keeping the permitted phases untouched.
        /// </summary>
        public string ProtectedPhase
        {
            get
            {
                // When LaneGroupApproach returns null, the approach is taken from the node's
                // approach array by the lane group's approach id; the same fallback is repeated in
                // many members below.
                if (LaneGroup != null)
                {
                    TCApproach laneGroupApproach = LaneGroup.LaneGroupApproach();
                    if (laneGroupApproach == null)
                        laneGroupApproach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];

                    // Movements that cannot be phased on this approach show an empty string
                    // instead of phase numbers.
                    if (laneGroupApproach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        TSLaneGroup pTmpLaneGroup = null;
                        int[,] phaseData = new int[2, 4];
                        SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                        bool phaAssigned = false;
                        // GetPrimePhaseId fills the 2x4 phaseData array; this class reads row 0 as
                        // the protected phases and row 1 as the permitted phases, and the return
                        // value and other out arguments are not needed here.
                        SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);

                        var protPhases = GrapHelpUnitUnit.EncodePhaseStr(phaseData.GetRow(0), " ");
                        // An encoded string of "0" means no protected phase was found and is shown
                        // as empty.
                        return protPhases == "0" ? string.Empty : protPhases;
                    }
                }
                return string.Empty;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    int[] phases = new int[4];

                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    // The entered text is decoded into a four-slot array, matching the four
                    // columns of phaseData.
                    GrapHelpUnitUnit.DecodePhaseStr(value, ref phases);
                    // SetPhases takes protected and permitted rows together, so the existing
                    // permitted row from mControlPhaseIds is passed back unchanged to edit only
                    // the protected side.
                    LaneGroup.SetPhases(phases, LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(1), false);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Mirror of ProtectedPhase for the permitted side: reads row 1 of the phase data and, on
        /// write, keeps the existing protected row.
        /// </summary>
        public string PermittedPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCApproach laneGroupApproach = LaneGroup.LaneGroupApproach();
                    if (laneGroupApproach == null)
                        laneGroupApproach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];

                    if (laneGroupApproach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        TSLaneGroup pTmpLaneGroup = null;
                        int[,] phaseData = new int[2, 4];
                        SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                        bool phaAssigned = false;
                        SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);

                        // Row 1 of phaseData holds the permitted phases; a result of "0" is again
                        // shown as empty.
                        var permPhases = GrapHelpUnitUnit.EncodePhaseStr(phaseData.GetRow(1), " ");

                        return permPhases == "0" ? string.Empty : permPhases;
                    }
                }
                return string.Empty;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    int[] phases = new int[4];

                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    GrapHelpUnitUnit.DecodePhaseStr(value, ref phases);
                    // Here row 0 of mControlPhaseIds is passed back unchanged so that only the
                    // permitted phases are replaced.
                    LaneGroup.SetPhases(LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(0), phases, false);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Reports and sets whether the prime phase of the lane group is lagging in the node's time
        /// plan.
        /// </summary>
        public bool LaggingPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    TSLaneGroup pTmpLaneGroup = null;
                    int[,] phaseData = new int[2, 4];
                    SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaAssigned = false;

                    var phaseId = LaneGroup.mLaneGroupApproachId;
                    // The prime phase id is returned by GetPrimePhaseId, and phaAssigned tells
                    // whether the movement has a phase assignment at all.
                    var primePhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);

                    TCPhase phase = null;
                    // A phase object is fetched only for an assigned movement with a positive id,
                    // so ids of 0 or below leave phase null.
                    if (phaAssigned)
                    {
                        if (primePhaseId > 0)
                        {
                            phase = ((TSTimePlan)Node.GetTimePlan()).GetCPhaseObject(primePhaseId);
                        }
                    }

                    // Lagging is asked of the time plan only when the phase object exists, the id
                    // is non-zero and the time plan also holds an entry for that id; any missing
                    // piece gives false.
                    return phase != null && primePhaseId != 0 && ((TSTimePlan)Node.GetTimePlan()).timePlanScenario.mTimePlanPhases[primePhaseId] != null
                        ? Node.GetTimePlan().GetLagging(primePhaseId)
                        : false;
                }
                return false;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    TSLaneGroup pTmpLaneGroup = null;
                    int[,] phaseData = new int[2, 4];
                    SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaAssigned = false;

                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    // Unlike the getter, the setter looks up the phase with GetPhaseObject without
                    // checking phaAssigned, and the transaction is already open when the lookup
                    // happens.
                    var phaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);
                    var phase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(phaseId);

                    if (phase != null)
                    {
                        // Convert.ToInt32 turns the bool into 1 or 0, which SetPhaseData stores as
                        // the lagging item.
                        phase.SetPhaseData(Convert.ToInt32(value), ePhItem.itLagging, false);
                    }

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Exposed as an int: 1 when the stored right-turn influence flag is false and 0 when it is
        /// true, so the shown value is the inverse of mHCM7thRightTurnLaneInfluence.
        /// </summary>
        public int OpposingRightTurnLaneInfluence
        {
            get
            {
                // Only directions whose numeric value is below 4 can show this value; other lane
                // groups always read 0.
                if (LaneGroup != null && (int)LaneGroup.mLaneGroupDirection < 4)
                {
                    var turnType = TurnType;

                    // The inverse flag is shown only when the turn type is known and is neither
                    // "Prot" nor "Split"; those two turn types and an empty turn type read 0.
                    if (turnType != string.Empty && !(new[] { "Prot", "Split" }.Contains(turnType)))
                    {
                        return LaneGroup.laneGroupScenario.mHCM7thRightTurnLaneInfluence == true ? 0 : 1;
                    }
                }
                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    // The int from the form goes to SetData under itHCM7thRightTurnInfluence; the
                    // getter's inversion is not applied here, so any mapping is left to SetData.
                    LaneGroup.SetData(value, eLGItem.itHCM7thRightTurnInfluence);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Reads the vehicle extension of the prime phase from mVehicleExtension10 and writes it
        /// back through the itMaxExt10 item.
        /// </summary>
        public int PassageTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    // The getter relies on GetPhaseObject, which also returns null for movements
                    // that are not phaseable on their approach.
                    var phase = GetPhaseObject();
                    if (phase != null)
                    { 
                        return phase.mVehicleExtension10;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    TSLaneGroup pTmpLaneGroup = null;
                    int[,] phaseData = new int[2, 4];
                    SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaAssigned = false;
                    // The setter resolves the phase itself with the same assigned and positive-id
                    // checks as GetPhaseObject, but without the phaseable check that
                    // GetPhaseObject applies.
                    var phaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);
                    TCPhase phase = null;
                    if (phaAssigned) 
                    {
                        if (phaseId > 0)
                        {
                            phase = ((TSTimePlan)Node.GetTimePlan()).GetCPhaseObject(phaseId);
                        }
                    }

                    // The transaction is opened only once a phase is found, so an edit on a
                    // movement without a phase leaves no empty undo step and raises no change.
                    if (phase != null)
                    {
                        ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value, ePhItem.itMaxExt10, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Minimum green of the prime phase, read from mPhaseMinGreen and written through
        /// itMinGreen with the same phase lookup as PassageTime.
        /// </summary>
        public int MinimumGreen
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phase = GetPhaseObject();
                    if (phase != null)
                    {
                        return phase.mPhaseMinGreen;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    TSLaneGroup pTmpLaneGroup = null;
                    int[,] phaseData = new int[2, 4];
                    SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaAssigned = false;
                    var phaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);
                    TCPhase phase = null;

                    if (phaAssigned)
                    {
                        if (phaseId > 0)
                        {
                            phase = ((TSTimePlan)Node.GetTimePlan()).GetCPhaseObject(phaseId);
                        }
                    }


                    if (phase != null)
                    {
                        ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value, ePhItem.itMinGreen, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Maximum split of the prime phase, read from fmaxSplit and written through itmaxSplit
        /// with the same phase lookup as PassageTime.
        /// </summary>
        public int MaximumSplit
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phase = GetPhaseObject();
                    if (phase != null)
                    {
                        return phase.fmaxSplit;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    TSLaneGroup pTmpLaneGroup = null;
                    int[,] phaseData = new int[2, 4];
                    SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaAssigned = false;
                    var phaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);
                    TCPhase phase = null;
            
                    if (phaAssigned)
                    {
                        if (phaseId > 0)
                        {
                            phase = ((TSTimePlan)Node.GetTimePlan()).GetCPhaseObject(phaseId);
                        }
                    }


                    if (phase != null)
                    {
                        ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value, ePhItem.itmaxSplit, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Derived value with no stored field: the maximum split less yellow and all-red time of
        /// the prime phase; the empty setter discards writes.
        /// </summary>
        public int MaximumGreen
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phase = GetPhaseObject();
                    if (phase != null)
                    {
                        // For example, a split of 30 with yellow 4 and all-red 2 gives 30 - 4 - 2
                        // = 24.
                        return phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime;
                    }
                }

                return 0;
            }
            set
            {

            }
        }

        /// <summary>
        /// Yellow time of the prime phase, read from mPhaseYellowTime and written through
        /// ityellowTime; it also feeds MaximumGreen.
        /// </summary>
        public int YellowTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phase = GetPhaseObject();
                    if (phase != null)
                    {
                        return phase.mPhaseYellowTime;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    TSLaneGroup pTmpLaneGroup = null;
                    int[,] phaseData = new int[2, 4];
                    SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaAssigned = false;
                    var phaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);
                    TCPhase phase = null;
           
                    if (phaAssigned)
                    {
                        if (phaseId > 0)
                        {
                            phase = ((TSTimePlan)Node.GetTimePlan()).GetCPhaseObject(phaseId);
                        }
                    }

                    if (phase != null)
                    {
                        ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value, ePhItem.ityellowTime, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// All-red time of the prime phase, read from mPhaseAllRedtime and written through
        /// itAllRedTime; it also feeds MaximumGreen.
        /// </summary>
        public int AllRedTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phase = GetPhaseObject();
                    if (phase != null)
                    {
                        return phase.mPhaseAllRedtime;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    TSLaneGroup pTmpLaneGroup = null;
                    int[,] phaseData = new int[2, 4];
                    SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaAssigned = false;
                    var phaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);
                    TCPhase phase = null;
                    if (phaAssigned)
                    {
                        if (phaseId > 0)
                        {
                            phase = ((TSTimePlan)Node.GetTimePlan()).GetCPhaseObject(phaseId);
                        }
                    }


                    if (phase != null)
                    {
                        ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value, ePhItem.itAllRedTime, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Lost time adjustment of the lane group, stored on the lane group scenario and edited as
        /// a volume-side change.
        /// </summary>
        public int LostTimeAdjust
        {
            get
            {
                // Lane groups with no lanes and U-turn lane groups show 0 rather than the stored
                // adjustment.
                return LaneGroup != null && LaneGroup != null &&
                    LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN ? LaneGroup.laneGroupScenario.mLostTimeAdjust : 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itLostAdjust);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Shown as the stored difference mStartUpLostTimeDiff plus DEFAULT_STARTUP_LOST_TIME; with
        /// a stored difference of 0 the default itself is shown.
        /// </summary>
        public int StartupLostTime
        {
            get
            {
                // As with LostTimeAdjust, zero-lane and U-turn lane groups show 0.
                return LaneGroup != null && LaneGroup != null &&
                    LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN ? LaneGroup.laneGroupScenario.mStartUpLostTimeDiff + ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME: 0;
            }

            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    // The full displayed value is passed to SetData; turning it back into a
                    // difference from the default is left to SetData.
                    LaneGroup.SetData(value, eLGItem.itStartUpLostTime);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Extension of effective green is computed by the lane group on each read and is 0 for
        /// zero-lane and U-turn lane groups; writes are discarded.
        /// </summary>
        public int ExtensionOfEffectiveGreenTime
        {
            get
            {
                return LaneGroup != null && LaneGroup != null
                    && LaneGroup.mLaneGroupLanesNumber > 0 && LaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN ? LaneGroup.GetExtEffGreenTimes() : 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Walk time is shown only when the prime phase is a pedestrian phase; otherwise 0 is
        /// shown, even though the setter still writes to any resolved phase.
        /// </summary>
        public int WalkTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phase = GetPhaseObject();
                    if (phase != null && phase.mIsPedestrianPhase)
                    {
                        return phase.mWalkTime;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    TSLaneGroup pTmpLaneGroup = null;
                    int[,] phaseData = new int[2, 4];
                    SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaAssigned = false;
                    var phaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);
                    TCPhase phase = null;
                    if (phaAssigned)
                    {
                        if (phaseId > 0)
                        {
                            phase = ((TSTimePlan)Node.GetTimePlan()).GetCPhaseObject(phaseId);
                        }
                    }


                    if (phase != null)
                    {
                        ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value, ePhItem.itWalkTime, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Flashing don't walk time, shown only for a pedestrian prime phase and written through
        /// itDontWalkTime.
        /// </summary>
        public int FlashDontWalk
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phase = GetPhaseObject();
                    if (phase != null && phase.mIsPedestrianPhase)
                    {
                        return phase.mFlashDontWalkTime;
                    }
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    TSLaneGroup pTmpLaneGroup = null;
                    int[,] phaseData = new int[2, 4];
                    SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaAssigned = false;
                    var phaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);
                    TCPhase phase = null;
                    if (phaAssigned)
                    {
                        if (phaseId > 0)
                        {
                            phase = ((TSTimePlan)Node.GetTimePlan()).GetCPhaseObject(phaseId);
                        }
                    }


                    if (phase != null)
                    {
                        ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value, ePhItem.itDontWalkTime, false);
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                        ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Read-only total of walk plus flashing don't walk, for example 7 + 12 = 19; it needs a
        /// pedestrian prime phase and a movement index that the HCM7th tables define.
        /// </summary>
        public int WalkPedClear
        { 
            get
            {
                if (LaneGroup != null)
                {
                    var phase = GetPhaseObject();
                    var movementIndex = GetMovementIndex(LaneGroup);
                    if (phase != null && phase.mIsPedestrianPhase && movementIndex != CommonConstants.CommonConstantsUnit.NOT_DEFINED)
                    {
                        return phase.mWalkTime + phase.mFlashDontWalkTime;
                    }
                }

                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Recall mode as an int whose values line up with the Value fields of RecallTypes (0 to 3)
        /// or CoordinatedRecallTypes (4 and 5).
        /// </summary>
        public int RecallMode
        {
            get
            {
                if (LaneGroup != null)
                {
                    var phase = GetPhaseObject();
                    if (phase != null)
                    {
                        // A time plan recall of 4 or more for the prime phase marks the
                        // coordinated case, which is collapsed to 5 for a MIN_RECALL phase and 4
                        // for any other recall.
                        if ((int)Node.GetTimePlan().GetRecall(GetPrimePhaseId()) >= 4)
                        {
                            return phase.mPhaseRecall == SIM_RecallTypeEnum.MIN_RECALL ? 5 : 4;
                        }
                        else
                        {
                            // Outside the coordinated case the phase's own recall enum is returned
                            // as its int value.
                            return (int)phase.mPhaseRecall;
                        }
                    }
                }
                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    TSLaneGroup pTmpLaneGroup = null;
                    int[,] phaseData = new int[2, 4];
                    SIM_ProtPermPhaseType pePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool phaAssigned = false;
                    var phaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref pTmpLaneGroup, ref phaseData, ref pePhaseType, ref phaAssigned);
                    TCPhase phase = null;
                    if (phaAssigned)
                    {
                        if (phaseId > 0)
                        {
                            phase = ((TSTimePlan)Node.GetTimePlan()).GetCPhaseObject(phaseId);
                        }
                    }


                    if (phase != null)
                    {
                        ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                        Node.SaveForUndo();

                        ((TSPhase)phase).SetPhaseData(value, ePhItem.itRecall, false);
                        // Recall edits are flagged as volume changes (dirVol), unlike the other
                        // phase timing setters, which flag dirTiming.
                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                        ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                        NotifyPropertyChanged();
                    }
                }
            }
        }
        /// <summary>
        /// Items of the recall combo box, refilled in place by UpdateRecallComboValues with either
        /// the plain or the coordinated list.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> RecallComboValues => _recallComboValues;
        private ObservableCollection<ComboBoxStringItem> _recallComboValues = new ObservableCollection<ComboBoxStringItem>();

        /// <summary>
        /// Plain recall choices; each item's Value equals its index into RecallStrings, which is
        /// the number the RecallMode getter returns.
        /// </summary>
        private static List<ComboBoxStringItem> RecallTypes = new List<ComboBoxStringItem> {
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[0], Value = 0 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[1], Value = 1 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[2], Value = 2 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[3], Value = 3 },
        };

        /// <summary>
        /// Coordinated recall choices, offered only when the time plan recall of the prime phase is
        /// 4 or more.
        /// </summary>
        private static List<ComboBoxStringItem> CoordinatedRecallTypes = new List<ComboBoxStringItem> {
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[4], Value = 4 },
            new ComboBoxStringItem() { Name = PhaseUnitUnit.RecallStrings[5], Value = 5 }
        };

        /// <summary>
        /// Adjusted flow rate from row 1 of mHCM7th.IntVolumeN for the lane group's movement,
        /// rounded half away from zero and capped at HCM7th_MAX_FLOW_RATE.
        /// </summary>
        public int AdjFlowRate
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != CommonConstantsUnit.NOT_DEFINED)
                {
                    // For example, a stored volume of 412.5 rounds to 413; a value above the cap
                    // is replaced by the cap.
                    var adjFlowRate = (int)Round(SignalNode.mHCM7th.IntVolumeN[1, GetMovementIndex(LaneGroup)], 0, MidpointRounding.AwayFromZero);
                    if (adjFlowRate > CommonConstantsUnit.HCM7th_MAX_FLOW_RATE)
                        adjFlowRate = CommonConstantsUnit.HCM7th_MAX_FLOW_RATE;
                    return adjFlowRate;
                }

                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Shows a fixed 100 unless the network's analysis period is under 30 minutes, in which
        /// case the lane group's own peak hour factor is shown.
        /// </summary>
        public int PeakHourFactor
        {
            get
            {
                if (LaneGroup != null)
                {
                    var userPHF = 100;
                    // The analysis period comes from the network scenario, so the same lane group
                    // can show different values after the network's period changes.
                    if (((TSNetwork)(Node.GetNodeNet())).networkScenario.mAnalysisPeriodMins < 30)
                        userPHF = LaneGroup.laneGroupScenario.mPeakHourFactor;
                    return userPHF;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    // The setter always stores the entered factor, even when the current analysis
                    // period makes the getter show 100.
                    LaneGroup.SetData(value, eLGItem.itPhf);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Growth factor of the lane group, read straight from the scenario and stored through
        /// itGrowth.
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
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itGrowth);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Adjusted lane count from row 1 of mHCM7th.IntLanesN, capped at 9; LaneGroup is not
        /// checked for null, but a null lane group finds no movement index and so reads 0.
        /// </summary>
        public int AdjNumberOfLanes
        {
            get
            {
                if (GetMovementIndex(LaneGroup) != CommonConstantsUnit.NOT_DEFINED)
                {
                    var adjNumberOfLanes = SignalNode.mHCM7th.IntLanesN[1, GetMovementIndex(LaneGroup)];
                    // The cap of 9 also bounds the lanes-open combo list built in
                    // UpdateLanesOpenDuringWorkzoneComboValues.
                    if (adjNumberOfLanes > 9)
                        adjNumberOfLanes = 9;
                    return adjNumberOfLanes;
                }
                return 0;
            }
            set { }
        }

        /// <summary>
        /// Conflicting pedestrian volume is shown only for directions whose numeric value is above
        /// 4; other lane groups show 0.
        /// </summary>
        public int PedestrianVolume
        {
            get
            {
                return LaneGroup != null && (int)LaneGroup.mLaneGroupDirection > 4 ? LaneGroup.laneGroupScenario.mLaneGroupConflictPeds : 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itPeds);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Conflicting bicycle volume uses the same direction test as PedestrianVolume: shown only
        /// above direction value 4.
        /// </summary>
        public int BicycleVolume
        {
            get
            {
                return LaneGroup != null && (int)LaneGroup.mLaneGroupDirection > 4 ? LaneGroup.laneGroupScenario.mLGConflictingBicycles : 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itBikes);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Right turn on red volume, shown and editable only for the rightmost lane group of the
        /// approach.
        /// </summary>
        public int RTORVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCApproach laneGroupApproach = LaneGroup.LaneGroupApproach();
                    if (laneGroupApproach == null)
                        laneGroupApproach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    // IsLaneGroupRightMost works on the inherited Approach, not on the
                    // laneGroupApproach found just above.
                    if (IsLaneGroupRightMost())
                    {
                        // The stored value is an overridable and is shown as its plain integer
                        // through OverridableToInt.
                        return (int)GrapHelpUnitUnit.OverridableToInt(LaneGroup.laneGroupScenario.mHCM7thRTORVolume);
                    }
                }
                return 0;
            }
            set
            {
                // Scans from LN_RIGHT_TURN_2 down to direction value 2 and returns the first
                // direction with a lane group, which is the rightmost one; LN_NONE when none
                // exists.
                DirectionEnum GetRightMostLaneGroupDirection(TCApproach currentApproach)
                {
                    for (DirectionEnum i = DirectionEnum.LN_RIGHT_TURN_2; (int)i >= 2; i--)
                    {
                        if (Approach.lngrps[(int)i] != null)
                        {
                            return i;
                        }
                    }
                    return DirectionEnum.LN_NONE;
                }

                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    TCApproach laneGroupApproach = LaneGroup.LaneGroupApproach();
                    if (laneGroupApproach == null)
                        laneGroupApproach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    // The edit applies only when the current lane group sits in that rightmost
                    // direction; otherwise the user is told why nothing changed.
                    if (GetRightMostLaneGroupDirection(laneGroupApproach) == LaneGroup.mLaneGroupDirection)
                    {
                        ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                        Node.SaveForUndo();

                        // The RTOR volume is capped at the lane group volume: with a volume of
                        // 120, an entry of 150 is stored as 120, while 80 is stored as 80.
                        if (LaneGroup.laneGroupScenario.mLaneGroupVolume >= value)
                        {
                            LaneGroup.SetData(value, eLGItem.itHCM7thRTORVolume);
                        }
                        else
                        {
                            LaneGroup.SetData(LaneGroup.laneGroupScenario.mLaneGroupVolume, eLGItem.itHCM7thRTORVolume);
                        }

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                        ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                        NotifyPropertyChanged();
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Right turn on red volume can only be set for right most movement.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                }
            }
        }

        /// <summary>
        /// Ideal saturation flow of the lane group as an overridable, marked as overridden only
        /// when it differs from the network's base saturation flow rate.
        /// </summary>
        public SIM_Overridable IdealSatdFlow
        {
            get
            {
                if (LaneGroup != null)
                {
                    var idealSatdFlow = LaneGroup.laneGroupScenario.mIdealSatFlow;
                    // A value equal to the network base is wrapped without the override mark, so
                    // the form shows it as a default.
                    return idealSatdFlow != Project.ActiveNetwork.networkScenario.mBaseSaturationFlowRate
                        ? GrapHelpUnitUnit.OverrideData(idealSatdFlow) : new SIM_Overridable { mDataAndFlag = idealSatdFlow };
                }
                return new SIM_Overridable();
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    // The override mark is stripped by OverridableToInt before storing, so only
                    // the number reaches SetData.
                    LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itIdeal);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged(nameof(IdealSatdFlow));
                }
            }
        }

        /// <summary>
        /// Base saturation flow adjusted for connected automated vehicles, shown only when the
        /// network's CAV proportion is above 0 and the lane group is neither a protected nor a
        /// permitted left turn.
        /// </summary>
        public int CAVBaseSatFlow
        {
            get
            {
                if (Project.ActiveNetwork.mCAVProportion > 0 && LaneGroup != null 
                    && !SignalHCM7thSupportTrafficCharacteristics.IsProtectedLeftTurn(LaneGroup)
                    && !SignalHCM7thSupportTrafficCharacteristics.IsPermittedLeftTurn(LaneGroup))
                {
                    var movementIndex = GetMovementIndex(LaneGroup);
                    // Read from row 1 of CAVBaseSatFlow for the movement and rounded half away
                    // from zero; an undefined movement reads 0.
                    return movementIndex != CommonConstantsUnit.NOT_DEFINED ? (int)Round(ToDouble(SignalNode.mHCM7th.parameters.CAVBaseSatFlow[1, movementIndex]), 0, MidpointRounding.AwayFromZero) : 0;
                }
                return 0;
            }
        }

        /// <summary>
        /// Percent heavy vehicles of the lane group, stored through itHeavyVehicles as a
        /// volume-side change.
        /// </summary>
        public int PercHeavyVeh
        {
            get
            {
                return LaneGroup != null ? LaneGroup.laneGroupScenario.mHeavyVehicles : 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itHeavyVehicles);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Lane utilization factor is shown only for lane groups with more than one lane; a
        /// single-lane group shows 0.
        /// </summary>
        public int LaneUtilAdjFactor
        {
            get
            {
                return LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 1 ? GrapHelpUnitUnit.OverridableToInt(LaneGroup.mLaneUtilFactorOv) : 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itLaneUtil);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Lane width of the lane group, stored through itLaneWidth; it also feeds
        /// GetApproachWidth.
        /// </summary>
        public int LaneWidth
        {
            get
            {
                return LaneGroup != null ? LaneGroup.mLaneWidth : 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itLaneWidth);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Lane width adjustment factor from row 1 of LaneWidthAdjFac, shown only when the
        /// network's CAV proportion is 0 or less; in the CAV case or without a movement index it
        /// reads 1.0.
        /// </summary>
        public float LaneWidthAdjFactor
        {
            get
            {
                if (LaneGroup != null && Project.ActiveNetwork.mCAVProportion <= 0)
                {
                    var laneIndex = GetMovementIndex(LaneGroup);
                    if (laneIndex != CommonConstantsUnit.NOT_DEFINED)
                    {
                        return SignalNode.mHCM7th.parameters.LaneWidthAdjFac[1, laneIndex];
                    }
                }
                return 1.0f;
            }
        }

        /// <summary>
        /// Parking flag of the lane group; it gates ParkingManeuvers, which reads 0 while parking
        /// is off.
        /// </summary>
        public bool ParkingPresent
        {
            get
            {
                return LaneGroup != null ? LaneGroup.laneGroupScenario.mIsParking : false;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    // The bool is stored as 1 or 0 because SetData takes an int.
                    LaneGroup.SetData(Convert.ToInt32(value), eLGItem.itIsParking);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Parking maneuvers are shown only while mIsParking is true; the setter still stores a
        /// value when parking is off.
        /// </summary>
        public int ParkingManeuvers
        {
            get
            {
                return LaneGroup != null && LaneGroup.laneGroupScenario.mIsParking ? LaneGroup.laneGroupScenario.mParkingNumber : 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itNumParking);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Bus stopping rate of the lane group, stored through itBusStops as a volume-side change.
        /// </summary>
        public int BusStoppingRate
        {
            get 
            {
                return LaneGroup != null ? LaneGroup.laneGroupScenario.mBusStops : 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);       
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itBusStops);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// CAV adjustment for protected left turns from row 1 of CAVProtLeftTurnAdjFac; 1.0 when
        /// the CAV proportion is 0, the lane group is not a protected left or its movement is
        /// undefined.
        /// </summary>
        public float CAVProtLeftTurnLaneAdj
        {
            get
            {
                if (LaneGroup != null && Project.ActiveNetwork.mCAVProportion > 0 && SignalHCM7thSupportTrafficCharacteristics.IsProtectedLeftTurn(LaneGroup))
                {
                    var movementIndex = GetMovementIndex(LaneGroup);
                    if (movementIndex != CommonConstantsUnit.NOT_DEFINED)
                    {
                        return SignalNode.mHCM7th.parameters.CAVProtLeftTurnAdjFac[1, movementIndex];
                    }
                }
                return 1.0f;
            }
        }

        /// <summary>
        /// Same as CAVProtLeftTurnLaneAdj but for permitted left turns, read from
        /// CAVPermLeftTurnAdjFac.
        /// </summary>
        public float CAVPermLeftTurnLaneAdj
        {
            get
            {
                if (LaneGroup != null && Project.ActiveNetwork.mCAVProportion > 0 && SignalHCM7thSupportTrafficCharacteristics.IsPermittedLeftTurn(LaneGroup))
                {
                    var movementIndex = GetMovementIndex(LaneGroup);
                    if (movementIndex != CommonConstantsUnit.NOT_DEFINED)
                    {
                        return SignalNode.mHCM7th.parameters.CAVPermLeftTurnAdjFac[1, movementIndex];
                    }
                }
                return 1.0f;
            }
        }

        /// <summary>
        /// The work zone flag belongs to the approach, not to the lane group, so every lane group
        /// on the approach shares it.
        /// </summary>
        public bool WorkZoneOnApproach
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCApproach laneGroupApproach = LaneGroup.LaneGroupApproach();
                    if (laneGroupApproach == null)
                        laneGroupApproach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    // Only the approach's prime direction shows the flag; other lane groups read
                    // false even when a work zone is set.
                    if (laneGroupApproach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection)
                    {
                        return laneGroupApproach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach;
                    }
                }
                return false;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    TCApproach laneGroupApproach = LaneGroup.LaneGroupApproach();
                    if (laneGroupApproach == null)
                        laneGroupApproach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    // The flag is written straight to the approach scenario rather than through
                    // SetData.
                    laneGroupApproach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach = value;

                    // Turning the work zone on seeds the lanes-open value of each left and through
                    // lane group; turning it off leaves those values as they are.
                    if (value)
                    {
                        SetInitialWorkZoneLanes(LaneGroup);
                    }

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Seeds mHCM7thNumberOfLanesOpenDuringWorkZone for every lane group from LN_LEFT_TURN_2 up
        /// to direction value 4 on the approach of the given lane group.
        /// </summary>
        private void SetInitialWorkZoneLanes(TCLaneGroup aLaneGroup)
        {
            // For one lane group, the default lanes-open count is its adjusted lane count from
            // IntLanesN capped at 9, or 0 when no movement index is found.
            void SetWorkZoneLane(SynchroStudio.Models.V12.Core.TCLaneGroup SetWorkZoneLane_aLaneGroup)
            {
                short numberOfLanes = 0;
                if (GetMovementIndex(SetWorkZoneLane_aLaneGroup) != CommonConstantsUnit.NOT_DEFINED)
                {
                    numberOfLanes = (short)SignalNode.mHCM7th.IntLanesN[1, GetMovementIndex(SetWorkZoneLane_aLaneGroup)];
                    if (numberOfLanes > 9)
                        numberOfLanes = 9;
                }
                // A value not marked as overridden is replaced with the default, so defaults
                // follow the latest lane counts.
                if (!GrapHelpUnitUnit.DataIsOverridden(SetWorkZoneLane_aLaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone))
                {
                    SetWorkZoneLane_aLaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone = GrapHelpUnitUnit.IntToOverridable(numberOfLanes);
                }
                else
                {
                    // A value the user already overrode keeps its number and only has its override
                    // mark set again.
                    GrapHelpUnitUnit.SetDataAsOverridden(ref SetWorkZoneLane_aLaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone);
                }
            }

            DirectionEnum direction = DirectionEnum.LN_NONE;
            TSApproach laneGroupApproach = (TSApproach)aLaneGroup.LaneGroupApproach();
            if (laneGroupApproach == null)
                laneGroupApproach = (TSApproach)this.Node.mApproachs[aLaneGroup.mLaneGroupApproachId];

            // Right-turn directions lie above value 4 and are skipped, matching
            // LanesOpenDuringWorkZone, which hides the value for right turns.
            for (direction = DirectionEnum.LN_LEFT_TURN_2; (int)direction <= 4; direction++)
            {
                if (laneGroupApproach.lngrps[(int)direction] != null)
                {
                    SetWorkZoneLane(laneGroupApproach.lngrps[(int)direction]);
                }
            }
        }

        /// <summary>
        /// Sums lane width times lane count over the lane groups of the approach, from LN_U_TURN up
        /// to direction value 6; for example 12 x 2 through lanes plus 12 x 1 left lane gives 36.
        /// </summary>
        public double GetApproachWidth()
        {
            double width = 0;
            DirectionEnum direction = DirectionEnum.LN_NONE;
            // The approach is looked up again on each pass; only lane groups that exist add to the
            // width.
            for (width = 0, direction = DirectionEnum.LN_U_TURN; (int)direction <= 6; direction++)
            {
                TCApproach laneGroupApproach = LaneGroup.LaneGroupApproach();
                if (laneGroupApproach == null)
                    laneGroupApproach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];

                if (laneGroupApproach.lngrps[(int)direction] != null)
                {
                    // Widths stay in the network's own units; TotalApproachLaneWidth converts with
                    // DECIMETER_TO_FEET on metric networks.
                    width += laneGroupApproach.lngrps[(int)direction].mLaneWidth * laneGroupApproach.lngrps[(int)direction].mLaneGroupLanesNumber;
                }
            }
            return width;
        }


        /// <summary>
        /// Work zone total approach width, stored on the approach in feet and shown in network
        /// units; it is shown only for the prime direction of an approach with a work zone.
        /// </summary>
        public SIM_Overridable TotalApproachLaneWidth
        {
            get
            {
                var approachWidth = 0f;
                float width = 0f;

                if (LaneGroup != null && Approach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection && Approach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach)
                {
                    // When no width is stored yet, the getter computes it from the lane widths,
                    // converts it to feet on metric networks and stores it, so reading this
                    // property writes to the model the first time.
                    if (Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet == CommonConstantsUnit.NOT_DEFINED)
                    {
                        width = (float)GetApproachWidth();
                        if (((TSNetwork)((TSSignal)LaneGroup.GetNode()).GetNodeNet()).mIsMetric)
                        {
                            width = (float)(width * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                        }
                        Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet = width;
                    }

                    approachWidth = (float)Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet;

                    if (((TSNetwork)((TSSignal)LaneGroup.GetNode()).GetNodeNet()).mIsMetric)
                    {
                        // Dividing feet by METER_TO_FEET gives meters and multiplying by 10 gives
                        // decimeters, the unit shown on metric networks.
                        approachWidth = (float)(approachWidth / GrapHelpUnitUnit.METER_TO_FEET * 10.0);
                    }

                    // The width is truncated to an int before wrapping, so a fractional width
                    // loses its fraction.
                    var approachWidth2 = new SIM_Overridable { mDataAndFlag = (int)approachWidth };

                    // The override mark is set only after the user has changed the width; computed
                    // widths are shown as defaults.
                    if (Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthChangedByUser)
                    {
                        approachWidth2 = GrapHelpUnitUnit.OverrideData(approachWidth2.mDataAndFlag);
                    }
                    return approachWidth2;
                }
                return new SIM_Overridable();
            }

            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    // The entered value is in network units, so it is compared with
                    // GetApproachWidth without conversion.
                    int totalApproachWidth = GrapHelpUnitUnit.OverridableToInt(value);
                    // The work zone width may not exceed the present approach width: with a
                    // present width of 36, an entry of 30 is stored and 40 shows a message.
                    if (GrapHelpUnitUnit.OverridableToInt(value) <= GetApproachWidth())
                    {
                        ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                        Node.SaveForUndo();

                        // Metric entries are converted to feet before storing, keeping the stored
                        // value in feet in both unit systems.
                        Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet = ((TSNetwork)(Node.GetNodeNet())).mIsMetric
                            ? (float)(totalApproachWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET)
                            : totalApproachWidth;
                        // Marking the width as changed by the user makes the getter show it as
                        // overridden from then on.
                        Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthChangedByUser = true;

                        Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                        ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                        NotifyPropertyChanged();
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Total workzone approach width cannot exceed present approach width.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                }
            }
        }

        /// <summary>
        /// Number of lanes open during the work zone, shown only when the approach has a work zone,
        /// the lane group has lanes and it is not a right turn.
        /// </summary>
        public SIM_Overridable LanesOpenDuringWorkZone
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCApproach aApproach = LaneGroup.LaneGroupApproach();
                    if (aApproach == null)
                        aApproach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                    if (aApproach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach && LaneGroup.mLaneGroupLanesNumber > 0 
                        && (!(new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2}).Contains(LaneGroup.mLaneGroupDirection)))
                    {
                        return LaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone;
                    }
                }
                return new SIM_Overridable();
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    int aValue = GrapHelpUnitUnit.OverridableToInt(value);
                    // Two checks apply in order: the value must lie in 0 to 4, then it must not
                    // exceed the lane group's lane count; for a 3-lane group, 4 gives the lane
                    // count message and 5 gives the range message.
                    if (aValue >= 0 && aValue <= 4)
                    {
                        if (aValue <= this.LaneGroup.mLaneGroupLanesNumber)
                        {
                            ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                            Node.SaveForUndo();

                            // The whole overridable from the form is stored, then marked as
                            // overridden so SetInitialWorkZoneLanes will keep its number later.
                            LaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone = value;
                            GrapHelpUnitUnit.SetDataAsOverridden(ref LaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone);

                            Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                            ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                            NotifyPropertyChanged();
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("There are only " + Convert.ToString(LaneGroup.mLaneGroupLanesNumber) + " lanes available in this lane group.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Lanes open during work zone must be between 0 and 4.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                }
            }
        }

        /// <summary>
        /// Lane counts offered for the lanes-open combo box, kept as 0 up to the adjusted lane
        /// count by UpdateLanesOpenDuringWorkzoneComboValues.
        /// </summary>
        public ObservableCollection<int> LanesDuringWorkzoneComboValues => _lanesDuringWorkzoneComboValues;
        private ObservableCollection<int> _lanesDuringWorkzoneComboValues = new ObservableCollection<int>();

        /// <summary>
        /// Platoon ratio of the movement, shown times 100 as an overridable and marked as
        /// overridden once the user has set it.
        /// </summary>
        public SIM_Overridable HCMPlatoonRatio
        {
            get
            {
                if (this.LaneGroup != null)
                {
                    // The ratio is scaled by 100 and truncated, so 1.333 becomes 133.
                    var hcmPlatoonRatio = new SIM_Overridable { mDataAndFlag = (int)(SignalNode.mHCM7th.GetMovementPlatoonRatio(GetMovementIndex(this.LaneGroup)) * 100) };

                    if (LaneGroup.laneGroupScenario.mHCM7thFlagDidUserChangeValue)
                    {
                        hcmPlatoonRatio = GrapHelpUnitUnit.OverrideData(hcmPlatoonRatio.mDataAndFlag);
                    }
                    return hcmPlatoonRatio;
                }
                return new SIM_Overridable();
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (this.LaneGroup != null)
                {
                    // The user-changed flag is set before the transaction opens, and the value is
                    // then stored through SetData.
                    LaneGroup.laneGroupScenario.mHCM7thFlagDidUserChangeValue = true;

                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    // mDataAndFlag is passed as is, including any override mark carried in it.
                    this.LaneGroup.SetData(value.mDataAndFlag, eLGItem.itHCM7thPlatoonRatio);

                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Upstream filtering factor of the lane group's approach times 100, rounded half away from
        /// zero, for example 0.875 gives 88; NOT_DEFINED without a lane group.
        /// </summary>
        public int HCMUpstreamFilteringFactor
        {
            get
            {
                return LaneGroup != null 
                    ? (int)Round(SignalNode.mHCM7th.UpstreamFilteringFactor(this.Node, LaneGroup.mLaneGroupApproachId) * 100, MidpointRounding.AwayFromZero) 
                    : CommonConstantsUnit.NOT_DEFINED;
            }
            set { }
        }

        /// <summary>
        /// Initial queue of the lane group, shown as 0 for lane groups with no lanes.
        /// </summary>
        public int InitialQueue
        {
            get 
            {
                return LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 ? LaneGroup.laneGroupScenario.mInitialQueue : 0;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.SetData(value, eLGItem.itInitialQueue);
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Whether unsignalized delay is included reads true only when the lane group's
        /// unsignalized volume applies and the stored flag is set.
        /// </summary>
        public bool UnsigDelayChooseToInclude
        {
            get
            {
                return LaneGroup != null && LaneGroup.IsUnsigVolumeApplicable() && LaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude = value;
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Unsignalized movement delay, shown only when the lane group's unsignalized volume
        /// applies and the user chose to include it; otherwise NOT_DEFINED.
        /// </summary>
        public int UnsignalizedMovementDelay
        {
            get
            {
                return LaneGroup != null && LaneGroup.IsUnsigVolumeApplicable() && LaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude ? LaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN : CommonConstantsUnit.NOT_DEFINED;
            }
            set
            {
                if (CheckTimingsLocked())
                {
                    return;
                }

                if (LaneGroup != null)
                {
                    // The entered value is scaled by 100 before storing: an entry of 12 is stored
                    // as 1200.
                    int aValue = (int)Round(ToDouble(value * 100), MidpointRounding.AwayFromZero);
                    // The range 0 to 60 is checked on the entered value, not on the scaled one;
                    // out of range shows a message and stores nothing.
                    if (value < 0 || value > 60)
                    {
                        System.Windows.MessageBox.Show("Unsignalized Movement Delay must be between 0 and 60", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        return;
                    }

                    ((TSNetwork)(Node.GetNodeNet())).BeginTrans(true);
                    Node.SaveForUndo();

                    LaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN = aValue;
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirVol });
                    ((TSNetwork)(Node.GetNodeNet())).EndTrans(new SetOf<EFlagsEnum> { });

                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Channelized right-turn type of the approach, shown only on the lane group in the
        /// approach's rightmost direction.
        /// </summary>
        public string RightTurnChannelized
        {
            get
            {
                if (LaneGroup != null && ((TCNode)LaneGroup.GetNode()).mApproachs[LaneGroup.mLaneGroupApproachId].FindRightestDirection() == LaneGroup.mLaneGroupDirection)
                {
                    var rtChannelType = ((TCNode)LaneGroup.GetNode()).mApproachs[LaneGroup.mLaneGroupApproachId].mRightChannelType;
                    // The approach's mRightChannelType is used directly as the index into
                    // RT_CHANNELIZED_NAMES.
                    return GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[rtChannelType];
                }
              
                return string.Empty;
            }
            set { }
        }

        /// <summary>
        /// Capacity from row 1 of IntCapacityN, rounded half away from zero and capped at
        /// HCM7th_MAX_CAPACITY; NOT_DEFINED for an undefined movement or a lane group whose
        /// unsignalized volume applies.
        /// </summary>
        public int HCM7thCapacity
        {
            get
            {
                if (LaneGroup != null
                    && GetMovementIndex(LaneGroup) != CommonConstantsUnit.NOT_DEFINED
                    && !LaneGroup.IsUnsigVolumeApplicable())
                {
                    var adjFlowRate = (int)Round(SignalNode.mHCM7th.IntCapacityN[1, GetMovementIndex(LaneGroup)], MidpointRounding.AwayFromZero);
                    if (adjFlowRate > CommonConstantsUnit.HCM7th_MAX_CAPACITY)
                        adjFlowRate = CommonConstantsUnit.HCM7th_MAX_CAPACITY;
                    return adjFlowRate;
                }
                return CommonConstantsUnit.NOT_DEFINED;
            }
            set
            {
            }
        }

        /// <summary>
        /// Volume to capacity ratio in thousandths: a volume of 450 against a capacity of 900 gives
        /// 500.
        /// </summary>
        public int HCMVolumeByCapacity
        {
            get
            {
                if (LaneGroup != null
                    && GetMovementIndex(LaneGroup) != CommonConstantsUnit.NOT_DEFINED
                    && !LaneGroup.IsUnsigVolumeApplicable())
                {
                    // A capacity of 0 or less gives 0 rather than dividing.
                    if (SignalNode.mHCM7th.IntCapacityN[1, GetMovementIndex(LaneGroup)] > 0)
                    {
                        if (SignalNode.mHCM7th.IntCapacityN[1, GetMovementIndex(LaneGroup)] > CommonConstantsUnit.HCM7th_MAX_CAPACITY)
                        {
                            // A capacity above the cap is written back into mHCM7th.IntCapacityN,
                            // so reading this property changes the shared result array for later
                            // readers.
                            SignalNode.mHCM7th.IntCapacityN[1, GetMovementIndex(LaneGroup)] = CommonConstantsUnit.HCM7th_MAX_CAPACITY;
                        }
                        if (SignalNode.mHCM7th.IntCapacityN[1, GetMovementIndex(LaneGroup)] > CommonConstantsUnit.HCM7th_MIN_CAPACITY)
                        {
                            // A capacity not above HCM7th_MIN_CAPACITY also gives 0, keeping tiny
                            // capacities from producing huge ratios.
                            return (int)Round(SignalNode.mHCM7th.IntVolumeN[1, GetMovementIndex(LaneGroup)]
                                / SignalNode.mHCM7th.IntCapacityN[1, GetMovementIndex(LaneGroup)] * 1000, MidpointRounding.AwayFromZero);
                        }
                    }
                    return 0;
                }
                return CommonConstantsUnit.NOT_DEFINED;
            }
            set
            {
            }
        }

        /// <summary>
        /// Control delay in tenths of a unit: the HCM7th delay times 10, rounded half away from
        /// zero, so 23.46 gives 235.
        /// </summary>
        public int HCMLaneGroupDelay
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != CommonConstantsUnit.NOT_DEFINED)
                {
                    // For an unsignalized movement the user chose to include, delay comes from
                    // UnsignalizedMovementDelay instead of the HCM7th results.
                    if (LaneGroup.IsUnsigVolumeApplicable() && LaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                    {
                        // The stored unsignalized delay is scaled by 100, so dividing by 10 brings
                        // it to tenths: a stored 1200 gives 120.
                        return (int)Round(UnsignalizedMovementDelay / 10d, MidpointRounding.AwayFromZero);
                    }
                    return (int)Round(10 * SignalNode.mHCM7th.GetControlDelay(GetMovementIndex(LaneGroup)), MidpointRounding.AwayFromZero);
                }
                return CommonConstantsUnit.NOT_DEFINED;
            }
            set
            {
            }
        }

        /// <summary>
        /// Lane group level of service: "F" when the ratio exceeds 1000, that is volume over
        /// capacity; otherwise looked up from the delay.
        /// </summary>
        public string HCMLaneGroupLOS
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != CommonConstantsUnit.NOT_DEFINED)
                {
                    if (HCMVolumeByCapacity > 1000)
                    {
                        return "F";
                    }
                    // A ratio of 0 covers no capacity, tiny capacity and unsignalized movements,
                    // which all show an empty level of service.
                    if (HCMVolumeByCapacity != 0)
                    {
                        // The delay in tenths is divided by 10 before the lookup, so 235 is looked
                        // up as 23.5.
                        return SignalNode.mHCM7th.LOSByDelay((float)HCMLaneGroupDelay / 10);
                    }
                }
                return string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Approach delay in tenths, shown only on the lane group in the approach's prime
        /// direction.
        /// </summary>
        public int HCMApproachDelay
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != CommonConstantsUnit.NOT_DEFINED)
                {
                    TCApproach laneGroupApproach = LaneGroup.LaneGroupApproach();
                    if (laneGroupApproach == null)
                        laneGroupApproach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];

                    if (laneGroupApproach.FindPrimeDirection() == LaneGroup.mLaneGroupDirection)
                    {
                        int laneIndex = GetMovementIndex(LaneGroup);
                        // Odd indices (lefts) and indices above 8 (rights) are moved to the
                        // through index of the same approach, since GetMovementIndex gives
                        // approach i the through index 2i, left 2i+3 mod 8 and right 2i+10.
                        if ((laneIndex % 2 != 0) || laneIndex > 8)
                        {
                            if (laneIndex == 1 || laneIndex == 16)
                            {
                                // Left 1 and right 16 belong to the third local approach, whose
                                // through index is 6; the remaining branches map 3 and 18 to 8, 5
                                // and 12 to 2, and 7 and 14 to 4.
                                laneIndex = 6;
                            }
                            else if (laneIndex == 3 || laneIndex == 18)
                            {
                                laneIndex = 8;
                            }
                            else if (laneIndex == 5 || laneIndex == 12)
                            {
                                laneIndex = 2;
                            }
                            else if (laneIndex == 7 || laneIndex == 14)
                            {
                                laneIndex = 4;
                            }
                        }
                        // The check uses the unrounded delay times 10, so any value above the cap
                        // returns HCM7th_MAX_APP_DELAY itself.
                        if (SignalNode.mHCM7th.IntApproachDelay[1, laneIndex] * 10 > CommonConstantsUnit.HCM7th_MAX_APP_DELAY)
                        {
                            return CommonConstantsUnit.HCM7th_MAX_APP_DELAY;
                        }
                        return (int)Round((SignalNode.mHCM7th.IntApproachDelay[1, laneIndex]) * 10, MidpointRounding.AwayFromZero);
                    }
                }
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Approach level of service from HCMApproachDelay in tenths; a delay of 0 shows an empty
        /// level.
        /// </summary>
        public string HCMApproachLOS
        {
            get
            {
                if (LaneGroup != null && GetMovementIndex(LaneGroup) != CommonConstantsUnit.NOT_DEFINED)
                {
                    int delay = HCMApproachDelay;
                    if (delay != 0)
                    {
                        if (delay > CommonConstantsUnit.HCM7th_MAX_APP_DELAY)
                        {
                            return "F";
                        }
                        // The delay in tenths is divided by 10 before the lookup, so 187 is looked
                        // up as 18.7.
                        return SignalNode.mHCM7th.LOSByDelay((float)delay / 10.0f);
                    }
                }
                return string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Reports whether the node's time plan is locked and, when it is, logs an error; each
        /// writing setter calls it first and returns on true.
        /// </summary>
        private bool CheckTimingsLocked()
        {
            bool isLocked = this.Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;

            if (isLocked)
            {
                ErrorLogFrmUnit.AddError(CommonConstantsUnit.HCM7TH_TYP, "Timings locked, value can't be changed");
            }

            return isLocked;
        }

        /// <summary>
        /// Prime phase id for the inherited ApproachId and Direction, rather than the lane group's
        /// own fields; the out arguments are thrown away.
        /// </summary>
        public int GetPrimePhaseId()
        {
            TSLaneGroup tTmpLaneGroup = null;
            int[,] phaData = new int[2, 4];
            SIM_ProtPermPhaseType peProtPormType = SIM_ProtPermPhaseType.SIM_PROTECTED;
            bool phaAssigned = false;

            return (SignalNode.GetPrimePhaseId(ApproachId, Direction, ref tTmpLaneGroup, ref phaData, ref peProtPormType, ref phaAssigned));
        }

        /// <summary>
        /// Finds the prime phase of the current lane group on the node that owns its approach,
        /// falling back to the node's approach array when the lane group has no approach; LaneGroup
        /// must not be null.
        /// </summary>
        public TCPhase GetPhaseObject()
        {
            return GetPhaseObject((TSSignal)(this.LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId]).mApproachNode, LaneGroup);
        }

        /// <summary>
        /// Returns the time plan phase for the lane group's prime phase, or null when none applies.
        /// </summary>
        private TCPhase GetPhaseObject(TSSignal oNode, TCLaneGroup oLaneGroup)
        {
            int tTmpPhaseId = 0;
            TSLaneGroup tTmpLaneGroup = null;
            int[,] phaData = new int[2, 4];
            SIM_ProtPermPhaseType peProtPormType = SIM_ProtPermPhaseType.SIM_PROTECTED;
            bool phaAssigned = false;

            tTmpPhaseId = oNode.GetPrimePhaseId(oLaneGroup.mLaneGroupApproachId, oLaneGroup.mLaneGroupDirection, ref tTmpLaneGroup, ref phaData, ref peProtPormType, ref phaAssigned);
            // For approach ids up to 9 the lane group is fetched from the node and the phase id is
            // zeroed when the movement cannot be phased, so such movements get no phase.
            if (oLaneGroup.mLaneGroupApproachId <= 9)
            {
                tTmpLaneGroup = (TSLaneGroup)oNode.GetLG(oLaneGroup.mLaneGroupApproachId, oLaneGroup.mLaneGroupDirection);
                if (!oNode.mApproachs[oLaneGroup.mLaneGroupApproachId].IsPhaseable(oLaneGroup.mLaneGroupDirection))
                    tTmpPhaseId = 0;
            }

            // A phase is returned only for an assigned movement with a positive id; phase id 0 or
            // below gives null.
            if (phaAssigned)
            {
                if (tTmpPhaseId > 0)
                {
                    return oNode.GetTimePlan().GetCPhaseObject(tTmpPhaseId);
                }
            }

            return null;
        }

        /// <summary>
        /// Scans from LN_RIGHT_TURN_2 down to direction value 2 on the inherited Approach and stops
        /// at the first lane group found.
        /// </summary>
        public bool IsLaneGroupRightMost()
        {
            for (DirectionEnum i = DirectionEnum.LN_RIGHT_TURN_2; (int)i >= 2; i--)
            {
                if (Approach.lngrps[(int)i] != null)
                {
                    if (AreLaneGroupsEqual(Approach.lngrps[(int)i], LaneGroup))
                    {
                        return true;
                    }
                    // Only that first lane group can match; if it differs from the current one the
                    // answer is false without looking further left.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a lane group to its index in the HCM7th result arrays by matching it against the
        /// static local left, through and right lane group tables; it returns NOT_DEFINED when it
        /// finds no match.
        /// </summary>
        public static int GetMovementIndex(TCLaneGroup aLaneGroup)
        {
            // Counts filled local approaches 1 to 4; exactly 3 means a three-legged node.
            bool IsCurrentNodeThreeLegged()
            {
                bool isThreeLegged = false;
                int movementIndex = 0;
                for (int localApproachIndex = 1; localApproachIndex <= 4; localApproachIndex++)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex] != null)
                    {
                        movementIndex++;
                    }
                }
                if (movementIndex == 3)
                {
                    isThreeLegged = true;
                }

                return isThreeLegged;
            }

            // Opposite local approach: (i + 2) mod 4 with 0 turned into 4, so 1 pairs with 3 and 2
            // pairs with 4.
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

            // Left index for a through index: (t + 3) mod 8 with 0 turned into 8, so through 2
            // gives left 5 and through 6 gives left 1.
            int GetCorrespondingLeft(int thruPhaseIndex)
            {
                int permLeftEnumValue = 0;
                permLeftEnumValue = (thruPhaseIndex + 3) % 8;
                if (permLeftEnumValue == 0)
                {
                    permLeftEnumValue = 8;
                }
                return permLeftEnumValue;
            }

            int lMovementIndex = 0;
            int i = 0;
            lMovementIndex = CommonConstantsUnit.NOT_DEFINED;
            // Each local approach i gives left (2i + 3) mod 8, through 2i and right 2i + 10; for i
            // = 1 that is 5, 2 and 12, and for i = 4 it is 3, 8 and 18.
            for (i = 1; i <= 4; i++)
            {
                if (AreLaneGroupsEqual(HCM7th_localLeftLaneGroup[i], aLaneGroup))
                {
                    if (IsCurrentNodeThreeLegged() && HCM7thSignalSupportUnit.HCM7th_localApproaches[GetCorrespondingOppositeLocalApproachIndex(i)] == null)
                    {
                        // With three legs and no opposite approach, the left index uses (2i + 3)
                        // mod 8 directly; for i = 2 this gives 7, the same as the other branch.
                        lMovementIndex = (i * 2 + 3) % 8;
                        if (lMovementIndex == 0)
                        {
                            lMovementIndex = 8;
                        }
                    }
                    else
                    {
                        lMovementIndex = GetCorrespondingLeft(i * 2);
                    }
                }
                // The tables are checked in left, through, right order for every approach, so a
                // later match replaces an earlier one.
                if (AreLaneGroupsEqual(HCM7th_localThruLaneGroup[i], aLaneGroup))
                {
                    lMovementIndex = i * 2;
                }
                if (AreLaneGroupsEqual(HCM7th_localRightLaneGroup[i], aLaneGroup))
                {
                    lMovementIndex = i * 2 + 10;
                }
            }
            return lMovementIndex;
        }

        /// <summary>
        /// Compares lane groups by identity and key data rather than by reference, so copies held
        /// in the HCM7th local tables still match the form's lane group; null on either side never
        /// matches.
        /// </summary>
        private static bool AreLaneGroupsEqual(TCLaneGroup firstLaneGroup, TCLaneGroup secondLaneGroup)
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

            // Volume and lane count are part of the match, so a lane group edited since the tables
            // were filled no longer matches and its movement index becomes NOT_DEFINED.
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
        /// Loads the left/U-turn list or the right-turn list into the turn type combo box to fit
        /// the current lane group's direction; through lane groups leave the list as it is.
        /// </summary>
        public void UpdateTurnTypeComboValues()
        {
            var laneGroup = this.LaneGroup;
            if (laneGroup != null)
            {
                if (new[] { DirectionEnum.LN_LEFT_TURN_2, DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_U_TURN }.Contains(laneGroup.mLaneGroupDirection))
                {
                    // The list is rebuilt only when its marker first entry is missing, so repeated
                    // refreshes for the same kind of lane group do not clear and refill the combo
                    // box.
                    if (!_turnTypeComboValues.Contains(LeftAndUTurnTypes[0]))
                    {
                        _turnTypeComboValues.Clear();

                        foreach (var turnType in LeftAndUTurnTypes)
                        {
                            _turnTypeComboValues.Add(turnType);
                        }
                    }
                }
                else if (new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(laneGroup.mLaneGroupDirection))
                {
                    if (!_turnTypeComboValues.Contains(RightTurnTypes[0]))
                    {
                        _turnTypeComboValues.Clear();

                        foreach (var turnType in RightTurnTypes)
                        {
                            _turnTypeComboValues.Add(turnType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the coordinated or the plain recall list, choosing by the same recall threshold of
        /// 4 used by RecallMode; nothing changes when there is no lane group or prime phase.
        /// </summary>
        public void UpdateRecallComboValues()
        {
            if (this.LaneGroup != null && GetPhaseObject() != null)
            {
                if ((int)Node.GetTimePlan().GetRecall(this.GetPrimePhaseId()) >= 4)
                {
                    // As with turn types, the list is replaced only when its first item is
                    // missing.
                    if (!_recallComboValues.Contains(CoordinatedRecallTypes[0]))
                    {
                        _recallComboValues.Clear();

                        foreach (var recall in CoordinatedRecallTypes)
                        {
                            _recallComboValues.Add(recall);
                        }
                    }
                }
                else
                {
                    if (!_recallComboValues.Contains(RecallTypes[0]))
                    {
                        _recallComboValues.Clear();

                        foreach (var recall in RecallTypes)
                        {
                            _recallComboValues.Add(recall);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fits the lanes-open combo list to 0 up to AdjNumberOfLanes, adding and removing at the
        /// end so values already listed stay in place.
        /// </summary>
        public void UpdateLanesOpenDuringWorkzoneComboValues()
        {
            int numLanesLimit = AdjNumberOfLanes;
            int index = 0;

            // Values are appended from the current count up to the limit: an empty list with a
            // limit of 3 becomes 0, 1, 2, 3.
            for (index = _lanesDuringWorkzoneComboValues.Count; index <= numLanesLimit; index++)
            {
                _lanesDuringWorkzoneComboValues.Add(index);
            }

            // Extra entries are dropped from the end until the count is the limit plus 1; a later
            // limit of 1 shrinks 0 to 3 down to 0, 1.
            while ((numLanesLimit + 1) < _lanesDuringWorkzoneComboValues.Count)
            {
                _lanesDuringWorkzoneComboValues.RemoveAt(_lanesDuringWorkzoneComboValues.Count - 1);
            }
        }

        /// <summary>
        /// The base refresh runs first, then the three lists of this form, each of which reads the
        /// current lane group.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            base.UpdateAllDynamicComboValues();

            UpdateTurnTypeComboValues();
            UpdateRecallComboValues();
            UpdateLanesOpenDuringWorkzoneComboValues();
        }
    }
}
