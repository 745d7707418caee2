/*
 * Backs the HCM 2010 property form for one lane group at a signalized node. Each property reads
 * its value from one of four sources: the lane group, its approach, the node's time plan phase, or
 * the signal's computed HCM 2010 results. Most setters write back through SetData or SetPhaseData
 * and then raise NotifyPropertyChanged. LaneGroup, Approach, Node, ApproachId and Direction come
 * from the base view model, so every value follows whichever lane group it currently points at.
 * Phase values come from asking the signal node for the prime phase of the lane group's approach
 * and direction. Computed results are read by the lane group's local HCM index.
 */
using AdditionalClasses;
using ErrorLogFrm;
using GrapHelpUnit;
using HCM2010SignalSupport;
using HCM2010SignalSupport_ParseData;
using SynApproachsUnit;
using SynchroStudio;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using SynPhasesUnit;
using SynTimePlansUnit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace HCM2010Form
{
    public class HCM2010AutoViewModel : PropFormViewModel
    {
        /// <summary>
        /// Items for the turn type combo. UpdateTurnTypeComboValues refills this same instance
        /// instead of replacing it, so a binding to TurnTypeComboValues stays attached to it.
        /// </summary>
        private ObservableCollection<string> _turnTypeComboValues = new ObservableCollection<string>();
        /// <summary>
        /// Recall combo items. UpdateRecallComboValues switches them between the plain and the
        /// coordinated recall sets.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _recallComboValues = new ObservableCollection<ComboBoxStringItem>();
        /// <summary>
        /// Lane counts from 0 up to the adjusted number of lanes, kept in step by
        /// UpdateLanesOpenDuringWorkzoneComboValues.
        /// </summary>
        private ObservableCollection<int> _lanesDuringWorkzoneComboValues = new ObservableCollection<int>();

        public HCM2010AutoViewModel()
        {
        }

        /// <summary>
        /// Null when Node is not a TSSignal. The phase and HCM 2010 properties dereference it
        /// without a check, so they expect a signal node.
        /// </summary>
        public SynNodeSUnit.TSSignal SignalNode
        {
            get
            {
                return Node as SynNodeSUnit.TSSignal;
            }
        }

        public int FutureVolume
        {
            get
            {
                // Reads the future volume from the TIA integration for the current lane group, or
                // 0 without one. The setter discards the value, so the field is display only.
                return LaneGroup == null ? 0 : SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
            }
            set
            {
            }
        }

        public string TurnType
        {
            get
            {
                if (LaneGroup != null)
                {
                    // The node holds the turn type, keyed by the lane group's approach and
                    // direction.
                    GrapHelpUnit.SIM_TurnTypeEnum sim_TurnTypeEnum = SignalNode.GetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection);
                    // A prohibited turn shows as an empty string. Any other enum value indexes
                    // TURN_TYPE_STRINGS directly, so the order of that table must match the enum.
                    if (sim_TurnTypeEnum != GrapHelpUnit.SIM_TurnTypeEnum.PROHIB_TURN_TYPE)
                    {
                        return GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[(int)sim_TurnTypeEnum];
                    }
                }
                return string.Empty;
            }
            set
            {
                // Setter guard used throughout: when the time plan is locked, the lock check logs
                // an error and the setter returns at once. When the light status does not allow
                // edits, nothing is written either.
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    // Passes the display string on, keyed by ApproachId and Direction from the
                    // base view model rather than by the lane group's own fields.
                    SignalNode.SetLaneGroupTurnType(ApproachId, Direction, value);
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Turn type strings offered for left and U-turn lane groups, in the order the combo lists
        /// them. Its first entry is also the marker that UpdateTurnTypeComboValues looks for.
        /// </summary>
        private static List<string> LeftAndUTurnTypes = new List<string>()
        {
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[0],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[1],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[2],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[3],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[16],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[4],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[5]
        };

        /// <summary>
        /// Turn type strings offered for right-turn lane groups. Its first entry is the marker that
        /// UpdateTurnTypeComboValues looks for.
        /// </summary>
        private static List<string> RightTurnTypes = new List<string>()
        {
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[8],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[17],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[9],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[10],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[11],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[12],
            GrapHelpUnit.GrapHelpUnitUnit.TURN_TYPE_STRINGS[13]
        };

        public ObservableCollection<string> TurnTypeComboValues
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
                // Protected phases come from row 0 of the phase array that GetPrimePhaseId fills.
                // PermittedPhase reads row 1 of the same call.
                if (LaneGroup != null)
                {
                    TCApproach approach = LaneGroup.LaneGroupApproach();
                    // When the lane group has no approach link, falls back to the node's approach
                    // array indexed by the lane group's approach id.
                    if (approach == null)
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];

                    // A direction that the approach cannot phase shows no phases.
                    if (approach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        SynApproachsUnit.TSLaneGroup oLaneGroup = null;
                        int[,] iNextPed = new int[2, 4];
                        GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                        bool bFlag = false;
                        int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
                        string result = GrapHelpUnit.GrapHelpUnitUnit.EncodePhaseStr(iNextPed.GetRow(0), " ");
                        // A lone "0" from the encoder means no phase and is shown blank.
                        if (result == "0")
                            result = string.Empty;
                        return result;
                    }
                }

                return string.Empty;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    // DecodePhaseStr fills up to four phase ids from the typed text.
                    int[] protPhases = new int[4];
                    GrapHelpUnit.GrapHelpUnitUnit.DecodePhaseStr(value, ref protPhases);
                    // Approach ids up to 9 set the phases on the lane group. A higher id stores
                    // the list as pedestrian hold phases on the time plan instead, keyed through
                    // ApproachIdPedHoldEnum.
                    if (ApproachId <= 9)
                    {
                        LaneGroup.SetPhases(protPhases, LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(0), false);
                    }
                    else
                    {
                        ((TSTimePlan)Node.GetTimePlan()).SetPedHoldPhases(GrapHelpUnit.GrapHelpUnitUnit.ApproachIdPedHoldEnum(ApproachId), protPhases);
                    }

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
                    TCApproach approach = LaneGroup.LaneGroupApproach();
                    if (approach == null)
                        approach = Node.mApproachs[LaneGroup.mLaneGroupApproachId];

                    if (approach.IsPhaseable(LaneGroup.mLaneGroupDirection))
                    {
                        SynApproachsUnit.TSLaneGroup oLaneGroup = null;
                        int[,] iNextPh = new int[2, 4];
                        GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                        bool bFlag = false;
                        int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPh, ref ePhaseType, ref bFlag);
                        // Same lookup and blank rule as ProtectedPhase, but encodes row 1 of the
                        // array that GetPrimePhaseId fills.
                        string result = GrapHelpUnit.GrapHelpUnitUnit.EncodePhaseStr(iNextPh.GetRow(1), " ");
                        if (result == "0")
                            result = string.Empty;
                        return result;
                    }
                }

                return string.Empty;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    int[] permPhases = new int[4];
                    GrapHelpUnit.GrapHelpUnitUnit.DecodePhaseStr(value, ref permPhases);
                    // Only approach ids up to 9 are written. For higher ids the value is dropped,
                    // but the change notification is still raised.
                    if (ApproachId <= 9)
                    {
                        LaneGroup.SetPhases(LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(0), permPhases, false);
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public bool LaggingPhase
        {
            get
            {
                // Lagging is read only when GetPrimePhaseId sets its flag and returns a positive
                // id that the time plan resolves to a phase object. The approach id must also be
                // nonzero, with a time plan phase entry at that index. Any other case shows false.
                if (LaneGroup != null)
                {
                    SynApproachsUnit.TSLaneGroup oLaneGroup = null;
                    int[,] iNextPed = new int[2, 4];
                    GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool bFlag = false;
                    int iApproachId = LaneGroup.mLaneGroupApproachId;
                    int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
                    TCPhase currentPhase = null;
                    if (bFlag && iPhaseId > 0)
                        currentPhase = ((TSTimePlan)Node.GetTimePlan()).GetCPhaseObject(iPhaseId);
                    if (currentPhase != null)
                    {
                        if (iApproachId != 0 && ((TSTimePlan)Node.GetTimePlan()).timePlanScenario.mTimePlanPhases[iApproachId] != null)
                            return Node.GetTimePlan().GetLagging(iPhaseId);
                    }
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    SynApproachsUnit.TSLaneGroup oLaneGroup = null;
                    int[,] iNextPh = new int[2, 4];
                    GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool bFlag = false;
                    ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPh, ref ePhaseType, ref bFlag);
                    TSPhase currentPhase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(iPhaseId);
                    // The bool is stored as 1 or 0 through SetPhaseData. The change notification
                    // is raised even when no phase object was found.
                    if (currentPhase != null)
                        currentPhase.SetPhaseData(Convert.ToInt32(value), SynchroStudio.Models.V12.Core.ePhItem.itLagging, false);
                    NotifyPropertyChanged();
                }
            }
        }

        public int OpposingRightTurnLaneInfluence
        {
            get
            {
                // Only directions whose enum value is below 4 carry this input. The getter shows 1
                // when mHCM2010RightTurnLaneInfluence is false and 0 when it is true, so the
                // displayed number is the inverse of the stored flag.
                if (LaneGroup != null && ((byte)(LaneGroup.mLaneGroupDirection)) < 4)
                {
                    if (!LaneGroup.laneGroupScenario.mHCM2010RightTurnLaneInfluence)
                        return 1;
                    return 0;
                }
                return 0;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itHCM2010RightTurnInfluence);
                    NotifyPropertyChanged();
                }
            }
        }

        public int PassageTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    // GetPhaseObject returns the prime phase or null, so a lane group without a
                    // flagged, positive phase id shows 0.
                    TCPhase phase = GetPhaseObject();
                    if (phase != null)
                        return phase.mVehicleExtension10;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    SynApproachsUnit.TSLaneGroup oLaneGroup = null;
                    int[,] iNextPed = new int[2, 4];
                    GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool bFlag = false;
                    // Resolves the prime phase the same way GetPhaseObject does, but through the
                    // TSPhase lookup of the time plan. Nothing is written or notified when the
                    // flag stays false or the id is 0.
                    int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
                    TSPhase currentPhase = null;
                    if (bFlag && iPhaseId > 0)
                        currentPhase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(iPhaseId);
                    if (currentPhase != null)
                    {
                        currentPhase.SetPhaseData(value, SynchroStudio.Models.V12.Core.ePhItem.itMaxExt10, false);
                        NotifyPropertyChanged();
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
                        return phase.mPhaseMinGreen;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    TSLaneGroup oLaneGroup = null;
                    int[,] iNextPed = new int[2, 4];
                    GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool bFlag = false;
                    int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
                    TSPhase currentPhase = null;
                    if (bFlag && iPhaseId > 0)
                        currentPhase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(iPhaseId);
                    if (currentPhase != null)
                    {
                        // NotifyPropertyChanged fires only after an actual write, so a lane group
                        // without a prime phase silently keeps its old value.
                        currentPhase.SetPhaseData(value, SynchroStudio.Models.V12.Core.ePhItem.itMinGreen, false);
                        NotifyPropertyChanged();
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
                    // fmaxSplit is returned as stored. MaximumGreen derives its value from this
                    // same field.
                    if (phase != null)
                        return phase.fmaxSplit;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    TSLaneGroup oLaneGroup = null;
                    int[,] iNextPed = new int[2, 4];
                    GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool bFlag = false;
                    int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
                    TSPhase currentPhase = null;
                    if (bFlag && iPhaseId > 0)
                        currentPhase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(iPhaseId);
                    if (currentPhase != null)
                    {
                        currentPhase.SetPhaseData(value, SynchroStudio.Models.V12.Core.ePhItem.itmaxSplit, false);
                        NotifyPropertyChanged();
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
                    // Maximum green is derived rather than stored: max split minus yellow minus
                    // all-red. For example, a split of 30 with yellow 4 and all-red 1 gives 25.
                    // The setter discards input, so this value changes only through those three
                    // fields.
                    if (phase != null)
                        return phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime;
                }
                return default;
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
                        return phase.mPhaseYellowTime;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    TSLaneGroup oLaneGroup = null;
                    int[,] iNextPed = new int[2, 4];
                    GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool bFlag = false;
                    int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
                    TSPhase currentPhase = null;
                    if (bFlag && iPhaseId > 0)
                        currentPhase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(iPhaseId);
                    if (currentPhase != null)
                    {
                        // Changing yellow also changes the MaximumGreen shown, since that value
                        // subtracts yellow from the max split.
                        currentPhase.SetPhaseData(value, SynchroStudio.Models.V12.Core.ePhItem.ityellowTime, false);
                        NotifyPropertyChanged();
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
                        return phase.mPhaseAllRedtime;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    SynApproachsUnit.TSLaneGroup oLaneGroup = null;
                    int[,] iNextPed = new int[2, 4];
                    GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool bFlag = false;
                    int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
                    TSPhase currentPhase = null;
                    if (bFlag && iPhaseId > 0)
                        currentPhase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(iPhaseId);
                    if (currentPhase != null)
                    {
                        // Changing all-red also lowers or raises the derived MaximumGreen by the
                        // same amount.
                        currentPhase.SetPhaseData(value, SynchroStudio.Models.V12.Core.ePhItem.itAllRedTime, false);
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
                    if (LaneGroup != null)
                    {
                        if (LaneGroup.mLaneGroupLanesNumber > 0)
                        {
                            // Shown only for lane groups with at least one lane that are not
                            // U-turns. Every other case shows 0.
                            if (LaneGroup.mLaneGroupDirection != GrapHelpUnit.DirectionEnum.LN_U_TURN)
                                return LaneGroup.laneGroupScenario.mLostTimeAdjust;
                            return default;
                        }
                        return default;
                    }
                    return default;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itLostAdjust);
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
                    if (LaneGroup != null)
                    {
                        if (LaneGroup.mLaneGroupLanesNumber > 0)
                        {
                            // Stored as a difference from DEFAULT_STARTUP_LOST_TIME, so the shown
                            // value adds the default back. A stored difference of 0 therefore
                            // shows exactly the default.
                            if (LaneGroup.mLaneGroupDirection != GrapHelpUnit.DirectionEnum.LN_U_TURN)
                                return LaneGroup.laneGroupScenario.mStartUpLostTimeDiff + SynchroStudio.Models.V12.Core.ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME;
                            return default;
                        }
                        return default;
                    }
                    return default;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itStartUpLostTime);
                    NotifyPropertyChanged();
                }
            }
        }

        public int ExtensionOfEffectiveGreenTime
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (LaneGroup != null)
                    {
                        if (LaneGroup.mLaneGroupLanesNumber > 0)
                        {
                            if (LaneGroup.mLaneGroupDirection != GrapHelpUnit.DirectionEnum.LN_U_TURN)
                                return LaneGroup.GetExtEffGreenTimes();
                            return default;
                        }
                        return default;
                    }
                    return default;
                }
                return default;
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
                    // Walk time shows only when the prime phase exists and is a pedestrian phase.
                    // Otherwise 0 is shown.
                    if (phase != null && phase.mIsPedestrianPhase == true)
                        return phase.mWalkTime;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    SynApproachsUnit.TSLaneGroup oLaneGroup = null;
                    int[,] iNextPed = new int[2, 4];
                    GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool bFlag = false;
                    int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
                    TSPhase currentPhase = null;
                    if (bFlag && iPhaseId > 0)
                        currentPhase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(iPhaseId);
                    if (currentPhase != null)
                    {
                        currentPhase.SetPhaseData(value, SynchroStudio.Models.V12.Core.ePhItem.itWalkTime, false);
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
                    TCPhase phase = GetPhaseObject();
                    // Same pedestrian phase condition as WalkTime.
                    if (phase != null && phase.mIsPedestrianPhase == true)
                        return phase.mFlashDontWalkTime;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    SynApproachsUnit.TSLaneGroup oLaneGroup = null;
                    int[,] iNextPed = new int[2, 4];
                    GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool bFlag = false;
                    int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
                    TSPhase currentPhase = null;
                    if (bFlag && iPhaseId > 0)
                        currentPhase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(iPhaseId);
                    if (currentPhase != null)
                    {
                        currentPhase.SetPhaseData(value, SynchroStudio.Models.V12.Core.ePhItem.itDontWalkTime, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        public GrapHelpUnit.SIM_Overridable WalkPedClear
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase phase = GetPhaseObject();
                    // The prime movement index selects the column of PhasePedGreenN. NOT_DEFINED
                    // means the lane group matched none of the local left, through or right
                    // groups, and the default is returned.
                    int movementIndex = GetLocalPrimeMovementIndex(LaneGroup);
                    if (phase != null && phase.mIsPedestrianPhase == true && movementIndex != HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED)
                    {
                        // Sum of walk and flashing don't walk, as stored on the phase.
                        int origData = Convert.ToInt32(phase.mWalkTime) + phase.mFlashDontWalkTime;
                        // The computed pedestrian green is scaled by ten and rounded half away
                        // from zero, e.g. 12.34 becomes 123 and 12.36 becomes 124.
                        int timeToSet = (int)Math.Round(SignalNode.mHCM2010.PhasePedGreenN[1, movementIndex] * 10, 0, MidpointRounding.AwayFromZero);
                        // If the computed time equals the stored sum, it is returned as a plain
                        // overridable. If they differ, the computed time is returned flagged as
                        // overridden, not the stored sum.
                        if (timeToSet == origData)
                            return GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(origData);
                        else 
                            return GrapHelpUnit.GrapHelpUnitUnit.OverrideData(timeToSet);
                    }
                }
                return default;
            }
            set
            {
            }
        } // end WalkPedClear

        public int RecallMode
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase phase = GetPhaseObject();
                    if (phase != null)
                    {
                        // When the time plan reports a recall of 4 or more for the prime phase,
                        // the coordinated values apply: 5 if the phase's own recall is MIN_RECALL,
                        // otherwise 4. Below 4, the numeric value of the phase recall is returned,
                        // matching values 0 to 3 of RecallTypes.
                        if ((byte)Node.GetTimePlan().GetRecall(GetPrimePhaseId()) >= 4)
                        {
                            if (phase.mPhaseRecall == SynchroStudio.Models.V12.Core.SIM_RecallTypeEnum.MIN_RECALL)
                            {
                                return 5;
                            }
                            return 4;
                        }
                        return (byte)phase.mPhaseRecall;
                    }
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    SynApproachsUnit.TSLaneGroup oLaneGroup = null;
                    int[,] iNextPed = new int[2, 4];
                    GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool bFlag = false;
                    int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
                    TSPhase currentPhase = null;
                    if (bFlag && iPhaseId > 0)
                        currentPhase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(iPhaseId);
                    if (currentPhase != null)
                    {
                        // The chosen combo value is written as the phase recall under itRecall.
                        currentPhase.SetPhaseData(value, SynchroStudio.Models.V12.Core.ePhItem.itRecall, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }


        public bool DualEntry
        {
            get
            {
                if (LaneGroup != null)
                {
                    TCPhase phase = GetPhaseObject();
                    if (phase != null)
                        return phase.mPhaseDualEntry;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    SynApproachsUnit.TSLaneGroup oLaneGroup = null;
                    int[,] iNextPed = new int[2, 4];
                    GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                    bool bFlag = false;
                    int iPhaseId = SignalNode.GetPrimePhaseId(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
                    TSPhase currentPhase = null;
                    if (bFlag && iPhaseId > 0)
                        currentPhase = ((TSTimePlan)Node.GetTimePlan()).GetPhaseObject(iPhaseId);
                    if (currentPhase != null)
                    {
                        // Stored as 1 or 0, and only when the prime phase is flagged and found.
                        currentPhase.SetPhaseData(Convert.ToInt32(value), SynchroStudio.Models.V12.Core.ePhItem.itDualEntry, false);
                        NotifyPropertyChanged();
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
                    // The local index selects the column in the signal's HCM 2010 result arrays.
                    // NOT_DEFINED means the lane group has no column, and 0 is shown.
                    int currentLocalIndex = SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup);
                    if (currentLocalIndex != HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED)
                    {
                        // Rounded half away from zero and capped at HCM2010_MAX_FLOW_RATE. For
                        // example, 812.5 becomes 813 unless the cap is lower.
                        int iFlowRate = (int)Math.Round(SignalNode.mHCM2010.IntVolumeN[1, currentLocalIndex], 0, MidpointRounding.AwayFromZero);
                        if (iFlowRate > CommonConstants.CommonConstantsUnit.HCM2010_MAX_FLOW_RATE)
                            iFlowRate = CommonConstants.CommonConstantsUnit.HCM2010_MAX_FLOW_RATE;
                        return iFlowRate;
                    }
                }
                return default;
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
                    // With an analysis period of 30 minutes or more, the factor is fixed at 100.
                    // Only shorter periods show the lane group's own peak hour factor.
                    int iPHF = 100;
                    if (Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins < 30)
                    {
                        iPHF = LaneGroup.laneGroupScenario.mPeakHourFactor;
                    }
                    return iPHF;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itPhf);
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
                    return LaneGroup.laneGroupScenario.growthFactor;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itGrowth);
                    NotifyPropertyChanged();
                }
            }
        }

        public int AdjNumberOfLanes
        {
            get
            {
                if (LaneGroup != null)
                {
                    int currentLocalIndex = SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup);
                    if (currentLocalIndex != HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED)
                    {
                        // Fractional lane counts round half away from zero and are capped at 9.
                        // For example, 2.5 gives 3 and 11.2 gives 9.
                        int iNumLanes = (int)Math.Round(Convert.ToDouble(SignalNode.mHCM2010.IntLanesN[1, currentLocalIndex]), 0, MidpointRounding.AwayFromZero);
                        if (iNumLanes > 9)
                            iNumLanes = 9;
                        return iNumLanes;
                    }
                }
                return default;
            }
            set
            {
            }
        }

        public int PedestrianVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (LaneGroup != null)
                    {
                        // Pedestrian volume applies only to directions whose enum value exceeds 4.
                        // Other directions show 0.
                        if (((byte)(LaneGroup.mLaneGroupDirection)) > 4)
                            return LaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
                        return default;
                    }
                    return default;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itPeds);
                    NotifyPropertyChanged();
                }
            }
        }

        public int BicycleVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (LaneGroup != null)
                    {
                        // Same direction rule as PedestrianVolume.
                        if (((byte)(LaneGroup.mLaneGroupDirection)) > 4)
                            return LaneGroup.laneGroupScenario.mLGConflictingBicycles;
                        return default;
                    }
                    return default;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itBikes);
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
                    if (LaneGroup != null)
                    {
                        // Only the rightmost lane group of the approach carries a right turn on
                        // red volume. Other lane groups show 0.
                        if (HCM2010FormUnit.IsCurrentLaneGroupRightMost(Approach, (SynApproachsUnit.TSLaneGroup)LaneGroup))
                            return GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(LaneGroup.laneGroupScenario.mHCM2010RTORVolume);
                        return default;
                    }
                    return default;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    // The setter finds the rightmost direction itself. When the current lane group
                    // is not that direction, it tells the user through a message box and leaves
                    // the data unchanged.
                    GrapHelpUnit.DirectionEnum rightMost = HCM2010FormUnit.GetRightMostLaneGroupDirection(Approach);
                    if (rightMost == LaneGroup.mLaneGroupDirection)
                    {
                        // The current volume is read from the approach's lane group at the
                        // rightmost direction, which is the current lane group once the check
                        // above has passed.
                        int currentVol = Approach.lngrps[((int)(rightMost))].laneGroupScenario.mLaneGroupVolume;
                        // The RTOR volume cannot exceed the lane group volume. With a volume of
                        // 200, typing 250 stores 200 and typing 150 stores 150.
                        if (currentVol <= value)
                            Approach.lngrps[((int)(rightMost))].SetData(currentVol, SynchroStudio.Models.V12.Core.eLGItem.itHCM2010RTORVolume);
                        else
                            Approach.lngrps[((int)(rightMost))].SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itHCM2010RTORVolume);
                        NotifyPropertyChanged();
                    }
                    else
                    {
                        MessageBox.Show("Right turn on red volume can only be set for right most movement.", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
        }

        public GrapHelpUnit.SIM_Overridable IdealSatdFlow
        {
            get
            {
                if (LaneGroup != null)
                {
                    // The stored ideal saturation flow is flagged as overridden only when it
                    // differs from the network's base saturation flow. Otherwise it is wrapped
                    // unflagged.
                    short data = LaneGroup.laneGroupScenario.mIdealSatFlow;
                    if (data != Project.ActiveNetwork.networkScenario.mBaseSaturationFlowRate)
                        return GrapHelpUnit.GrapHelpUnitUnit.OverrideData(data);
                    else
                        return new GrapHelpUnit.SIM_Overridable() { mDataAndFlag = data };
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    // OverridableToInt turns the form's overridable into the plain int that
                    // SetData takes.
                    LaneGroup.SetData(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(value), SynchroStudio.Models.V12.Core.eLGItem.itIdeal);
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
                    return LaneGroup.laneGroupScenario.mHeavyVehicles;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itHeavyVehicles);
                    NotifyPropertyChanged();
                }
            }
        }

        public GrapHelpUnit.SIM_Overridable LaneUtilAdjFactor
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Lane utilization shows only for groups with more than one lane. A
                    // single-lane group shows the default overridable.
                    if (LaneGroup.mLaneGroupLanesNumber > 1)
                        return LaneGroup.mLaneUtilFactorOv;
                    return default;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    // value.mDataAndFlag is passed whole to SetData.
                    LaneGroup.SetData(value.mDataAndFlag, SynchroStudio.Models.V12.Core.eLGItem.itLaneUtil);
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
                    // Lane width is rounded half away from zero for display.
                    return (int)Math.Round(Convert.ToDouble(LaneGroup.mLaneWidth), 0, MidpointRounding.AwayFromZero);
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itLaneWidth);
                    NotifyPropertyChanged();
                }
            }
        }

        public int Bay
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Bay length shows only when the lane group has a local index and the computed
                    // bay length is at least 1. Otherwise 0 is shown.
                    int iCurrentLocalIndex = SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup);
                    if (SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup) != HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED && SignalNode.mHCM2010.IntBayLengthN[1, iCurrentLocalIndex] >= 1)
                    {
                        // Metric networks divide by DECIMETER_TO_FEET before rounding. Imperial
                        // networks round the stored length directly.
                        if (((TCNetwork)CommonConstants.CommonConstantsUnit.gCurrentNet).mIsMetric)
                            return (int)Math.Round(SignalNode.mHCM2010.IntBayLengthN[1, iCurrentLocalIndex] / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
                        else
                            return (int)Math.Round(SignalNode.mHCM2010.IntBayLengthN[1, iCurrentLocalIndex], MidpointRounding.AwayFromZero);
                    }
                }
                return default;
            }
            set
            {
            }
        } // end BAY

        public string LeadingDetectorSize
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (LaneGroup != null)
                    {
                        if (LaneGroup.mLaneGroupLanesNumber > 0)
                        {
                            // det is 0 when the first detector lacks dtExtend, 1 when it has
                            // dtExtend but not dtCall, and 2 when it has both.
                            int det = 2;
                            if (!LaneGroup.mLaneGroupDetects[0].mDetectorType.Contains(GrapHelpUnit.sDetcTypeEnum.dtExtend))
                                det = 0;
                            else if (!LaneGroup.mLaneGroupDetects[0].mDetectorType.Contains(GrapHelpUnit.sDetcTypeEnum.dtCall))
                                det = 1;
                            // A first detector of size zero shows "No det." whatever its type. An
                            // extend-only detector shows "Pulse". Every other case shows the
                            // leading position plus size as a number.
                            if (LaneGroup.mLaneGroupDetects[0].mDetectorSize == 0)
                                return "No det.";
                            else if (det == 1)
                                return "Pulse";
                            else
                                return Convert.ToString(LaneGroup.mLeadingDetectorPositionPlusSize);
                        }
                        return string.Empty;
                    }
                    return string.Empty;
                }
                return string.Empty;
            }
            set
            {
            }
        } // end LeadingDetectorSize

        public int Speed
        {
            get
            {
                if (Approach != null)
                {
                    // Speed belongs to the approach but shows only on the row of its prime
                    // direction. Setting it from any row changes the speed of the whole approach.
                    if (Approach.FindPrimeDirection() == Direction)
                        return Approach.approachScenario.mApproachSpeed;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (Approach != null)
                {
                    Approach.SetData(value, SynchroStudio.Models.V12.Core.eAprItem.itSpeed);
                    NotifyPropertyChanged();
                }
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
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(Convert.ToInt32(value), SynchroStudio.Models.V12.Core.eLGItem.itIsParking);
                    NotifyPropertyChanged();
                }
            }
        }

        public int ParkingManeuvers
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Parking maneuvers show only when parking is present, but the setter writes
                    // the value either way.
                    if (LaneGroup.laneGroupScenario.mIsParking)
                        return LaneGroup.laneGroupScenario.mParkingNumber;
                    return default;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itNumParking);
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
                    return LaneGroup.laneGroupScenario.mBusStops;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itBusStops);
                    NotifyPropertyChanged();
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

        public GrapHelpUnit.SIM_Overridable HCMPlatoonRatio
        {
            get
            {
                if (LaneGroup != null)
                {
                    // A fresh coordination helper computes the expected platoon rate from the
                    // node, approach and direction. That rate is compared exactly, as floating
                    // point, with the movement platoon ratio held in the HCM 2010 results for the
                    // lane group's local index.
                    SynCoordinationUnit.CoordinationHCM2010 tempHCM = new SynCoordinationUnit.CoordinationHCM2010();
                    float dHCMRatio = tempHCM.GetPlatoonRate(Node, ApproachId, Direction);
                    int currentLocalIndex = SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup);
                    double dMov = SignalNode.mHCM2010.GetMovementPlatoonRatio(currentLocalIndex);
                    // When both agree, the ratio is shown unflagged as a percentage, e.g. 0.87
                    // becomes 87.
                    if (dHCMRatio == dMov)
                        return GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable((int)Math.Round(Convert.ToDouble(100 * dMov), MidpointRounding.AwayFromZero));
                    else
                    {
                        // When they differ, the getter also writes the override-flagged percentage
                        // into the lane group scenario, so merely reading this property can change
                        // stored data.
                        LaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)Math.Round(Convert.ToDouble(100 * dMov), MidpointRounding.AwayFromZero));
                        return LaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio;
                    }
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    // The user-changed flag is set before SetData stores the new ratio.
                    LaneGroup.laneGroupScenario.mHCM2010FlagDidUserChangeValue = true;
                    LaneGroup.SetData(value.mDataAndFlag, SynchroStudio.Models.V12.Core.eLGItem.itHCM2010PlatoonRatio);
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
                    // The approach's upstream filtering factor is shown as a percentage, e.g. 0.9
                    // becomes 90. With no lane group, NOT_DEFINED is returned instead of 0.
                    return (int)Math.Round(Convert.ToDouble(SignalNode.mHCM2010.UpstreamFilteringFactor(Node, ApproachId) * 100), MidpointRounding.AwayFromZero);
                }
                return CommonConstants.CommonConstantsUnit.NOT_DEFINED;
            }
            set
            {
            }
        } // end HCMUpstreamFilteringFactor

        public int InitialQueue
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (LaneGroup != null)
                    {
                        // A lane group with zero lanes shows 0.
                        if (LaneGroup.mLaneGroupLanesNumber > 0)
                            return LaneGroup.laneGroupScenario.mInitialQueue;
                        return default;
                    }
                    return default;
                }
                return default;
            }
            set
            {
                if (CheckTimingsLocked() && !CheckAllowedForLightStatus())
                    return;
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, SynchroStudio.Models.V12.Core.eLGItem.itInitialQueue);
                    NotifyPropertyChanged();
                }
            }
        }

        public int ReceivingLanes
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (LaneGroup != null)
                    {
                        if (LaneGroup.mLaneGroupLanesNumber > 0)
                            return (int)Math.Round(Convert.ToDouble(LaneGroup.mReceivingLanes), MidpointRounding.AwayFromZero);
                        return default;
                    }
                    return default;
                }
                return default;
            }
            set
            {
            }
        } // end ReceivingLanes

        public string RightTurnChannelized
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (LaneGroup != null)
                    {
                        // Only the approach's rightest direction shows a channelization.
                        // mRightChannelType indexes RT_CHANNELIZED_NAMES directly, so it must stay
                        // within that table.
                        if (((TCNode)LaneGroup.GetNode()).mApproachs[LaneGroup.mLaneGroupApproachId].FindRightestDirection() == LaneGroup.mLaneGroupDirection)
                        {
                            int iRTChan = ((TCNode)LaneGroup.GetNode()).mApproachs[LaneGroup.mLaneGroupApproachId].mRightChannelType;
                            return GrapHelpUnit.GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[iRTChan];
                        }
                        return string.Empty;
                    }
                    return string.Empty;
                }
                return string.Empty;
            }
            set
            {
            }
        } // end RightTurnChannelized

        public int HCM2010Capacity
        {
            get
            {
                if (LaneGroup != null)
                {
                    int index = SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup);
                    if (SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup) != HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED)
                    {
                        // Capacity rounds half away from zero and is capped at
                        // HCM2010_MAX_CAPACITY.
                        int iRealCapacity = (int)Math.Round(SignalNode.mHCM2010.IntCapacityN[1, index], 0, MidpointRounding.AwayFromZero);
                        if (iRealCapacity > CommonConstants.CommonConstantsUnit.HCM2010_MAX_CAPACITY)
                            iRealCapacity = CommonConstants.CommonConstantsUnit.HCM2010_MAX_CAPACITY;
                        return iRealCapacity;
                    }
                }
                // NOT_DEFINED rather than 0 marks missing data here, unlike most getters in this
                // view model, which fall back to 0.
                return CommonConstants.CommonConstantsUnit.NOT_DEFINED;
            }
            set
            {
            }
        } // end HCM2010Capacity

        public int HCMVolumeByCapacity
        {
            get
            {
                if (LaneGroup != null)
                {
                    int index = SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup);
                    if (HCM2010SignalSupport_ParseData.SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup) != HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED)
                    {
                        int ret = 0;
                        // v/c is reported multiplied by 1000. A capacity that is not above zero,
                        // or not above HCM2010_MIN_CAPACITY, gives 0.
                        if (SignalNode.mHCM2010.IntCapacityN[1, index] > 0)
                        {
                            // The cap is written back into IntCapacityN, so this getter changes
                            // the shared HCM 2010 result before dividing.
                            if (SignalNode.mHCM2010.IntCapacityN[1, index] > CommonConstants.CommonConstantsUnit.HCM2010_MAX_CAPACITY)
                                SignalNode.mHCM2010.IntCapacityN[1, index] = CommonConstants.CommonConstantsUnit.HCM2010_MAX_CAPACITY;
                            if (SignalNode.mHCM2010.IntCapacityN[1, index] > CommonConstants.CommonConstantsUnit.HCM2010_MIN_CAPACITY)
                            {
                                float vol = SignalNode.mHCM2010.IntVolumeN[1, index];
                                float cap = SignalNode.mHCM2010.IntCapacityN[1, index];
                                // For example, a volume of 450 over a capacity of 900 gives 500.
                                ret = (int)Math.Round(vol / cap * 1000, MidpointRounding.AwayFromZero);
                            }
                        }
                        return ret;
                    }
                }
                return CommonConstants.CommonConstantsUnit.NOT_DEFINED;
            }
            set
            {
            }
        } // end HCMVolumeByCapacity

        public int HCMLaneGroupDelay
        {
            get
            {
                if (LaneGroup != null)
                {
                    int currentLocalIndex = SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup);
                    if (SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup) != HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED)
                    {
                        // Control delay multiplied by ten and rounded half away from zero, e.g.
                        // 23.46 gives 235.
                        return (int)Math.Round(10 * SignalNode.mHCM2010.GetControlDelay(currentLocalIndex), 0, MidpointRounding.AwayFromZero);
                    }
                }
                return CommonConstants.CommonConstantsUnit.NOT_DEFINED;
            }
            set
            {
            }
        } // end HCMLaneGroupDelay

        public string HCMLaneGroupLOS
        {
            get
            {
                if (LaneGroup != null)
                {
                    int currentLocalIndex = SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup);
                    if (SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup) != HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED)
                    {
                        // Uses HCMVolumeByCapacity, which is scaled by 1000. Above 1000, meaning
                        // v/c over 1, the level of service is F. A result of 0, meaning no usable
                        // capacity, shows blank. Otherwise the level comes from the control delay.
                        int iVC = HCMVolumeByCapacity;
                        if (iVC > 1000)
                            return "F";
                        else if (iVC != 0)
                            return SignalNode.mHCM2010.LOSByDelay(SignalNode.mHCM2010.GetControlDelay(currentLocalIndex));
                    }
                }
                return string.Empty;
            }
            set
            {
            }
        } // end HCMLaneGroupLOS

        public int HCMApproachDelay
        {
            get
            {
                if (LaneGroup != null)
                {
                    int localIndex = SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup);
                    if (SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup) != HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED)
                    {
                        TCApproach a = LaneGroup.LaneGroupApproach();
                        if (a == null)
                            a = Node.mApproachs[LaneGroup.mLaneGroupApproachId];
                        // Approach delay is shown only on the row of the approach's prime
                        // direction. Other rows show 0.
                        if (a.FindPrimeDirection() == LaneGroup.mLaneGroupDirection)
                        {
                            // Odd local indexes are mapped to an even index before reading
                            // IntApproachDelay: 1 and 16 to 6, 3 and 18 to 8, 5 and 12 to 2, 7 and
                            // 14 to 4. Other indexes are used unchanged.
                            if (localIndex % 2 != 0)
                            {
                                if (localIndex == 1 || localIndex == 16)
                                {
                                    localIndex = 6;
                                }
                                else if (localIndex == 3 || localIndex == 18)
                                {
                                    localIndex = 8;
                                }
                                else if (localIndex == 5 || localIndex == 12)
                                {
                                    localIndex = 2;
                                }
                                else if (localIndex == 7 || localIndex == 14)
                                {
                                    localIndex = 4;
                                }
                            }
                            // The delay is shown multiplied by ten and capped at
                            // HCM2010_MAX_APP_DELAY, e.g. 31.24 gives 312.
                            if (SignalNode.mHCM2010.IntApproachDelay[1, localIndex] * 10 > CommonConstants.CommonConstantsUnit.HCM2010_MAX_APP_DELAY)
                                return CommonConstants.CommonConstantsUnit.HCM2010_MAX_APP_DELAY;
                            else
                                return (int)Math.Round(SignalNode.mHCM2010.IntApproachDelay[1, localIndex] * 10, 0, MidpointRounding.AwayFromZero);
                        }
                    }
                }
                return default;
            }
            set
            {
            }
        } // end HCMApproachDelay

        public string HCMApproachLOS
        {
            get
            {
                if (LaneGroup != null)
                {
                    int localIndex = SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup);
                    if (SignalHCM2010SupportParseData.GetCurrentLocalIndex(SignalNode, LaneGroup) != HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED)
                    {
                        // Reads the scaled value from HCMApproachDelay and divides it by 10 again
                        // for LOSByDelay. A result of 0, which includes every row off the prime
                        // direction, shows blank.
                        int delay = HCMApproachDelay;
                        if (delay != 0)
                        {
                            if (delay > CommonConstants.CommonConstantsUnit.HCM2010_MAX_APP_DELAY)
                                return "F";
                            return SignalNode.mHCM2010.LOSByDelay(delay / 10f);
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
            }
        } // end HCMApproachLOS

        /// <summary>
        /// True when NetworkUnitUnit reports that edits are allowed for the current light status.
        /// The guarded setters return early when it is false.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightStatus();
        } // end CheckAllowedForLightStatus

        /// <summary>
        /// Reports whether the node's time plan is locked, and logs an HCM 2010 error on every call
        /// that finds it locked. Each blocked edit therefore adds one log entry.
        /// </summary>
        private bool CheckTimingsLocked()
        {
            bool res = Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;
            if (res)
                ErrorLogFrmUnit.AddError(CommonConstants.CommonConstantsUnit.HCM2010_TYP, "Timings locked, value can't be changed");
            return res;
        } // end CheckTimingsLocked

        public void UpdateTurnTypeComboValues()
        {
            // Left, second left and U-turn lane groups get LeftAndUTurnTypes; right and second
            // right get RightTurnTypes. Any other direction leaves the list as it was.
            var lg = this.LaneGroup;
            if (lg != null)
            {
                if (new GrapHelpUnit.DirectionEnum[]
                    {
                    GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2, 
                    GrapHelpUnit.DirectionEnum.LN_LEFT_TURN,
                    GrapHelpUnit.DirectionEnum.LN_U_TURN
                    }.Contains(lg.mLaneGroupDirection))
                {
                    // Refills only when the first entry of the wanted set is missing. Moving
                    // between lane groups of the same kind therefore keeps the existing items
                    // untouched.
                    if (!this._turnTypeComboValues.Contains(LeftAndUTurnTypes[0]))
                    {
                        this._turnTypeComboValues.Clear();
                        foreach (var item in LeftAndUTurnTypes)
                        {
                            this._turnTypeComboValues.Add(item);
                        }
                    }
                }
                else if (new GrapHelpUnit.DirectionEnum[]
                    {
                    GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN,
                    GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2
                    }.Contains(lg.mLaneGroupDirection))
                {
                    if (!this._turnTypeComboValues.Contains(RightTurnTypes[0]))
                    {
                        this._turnTypeComboValues.Clear();
                        foreach (var item in RightTurnTypes)
                        {
                            this._turnTypeComboValues.Add(item);
                        }
                    }
                }
            }
        } // end UpdateTurnTypeComboValues

        /// <summary>
        /// Recall choices for phases whose time plan recall is below 4. Values 0 to 3 match the raw
        /// phase recall that RecallMode returns.
        /// </summary>
        private static List<ComboBoxStringItem> RecallTypes = new List<ComboBoxStringItem>
        {
            new ComboBoxStringItem{ Name = SynchroStudio.Models.V12.Core.PhaseUnitUnit.RecallStrings[0], Value = 0 },
            new ComboBoxStringItem{ Name = SynchroStudio.Models.V12.Core.PhaseUnitUnit.RecallStrings[1], Value = 1 },
            new ComboBoxStringItem{ Name = SynchroStudio.Models.V12.Core.PhaseUnitUnit.RecallStrings[2], Value = 2 },
            new ComboBoxStringItem{ Name = SynchroStudio.Models.V12.Core.PhaseUnitUnit.RecallStrings[3], Value = 3 }
        };

        /// <summary>
        /// Recall choices when the time plan reports a recall of 4 or more. Values 4 and 5 are the
        /// ones RecallMode returns in that case.
        /// </summary>
        private static List<ComboBoxStringItem> CoordinatedRecallTypes = new List<ComboBoxStringItem>
        {
            new ComboBoxStringItem{ Name = SynchroStudio.Models.V12.Core.PhaseUnitUnit.RecallStrings[4], Value = 4 },
            new ComboBoxStringItem{ Name = SynchroStudio.Models.V12.Core.PhaseUnitUnit.RecallStrings[5], Value = 5 }
        };

        public void UpdateRecallComboValues()
        {
            // Nothing changes without a lane group and a prime phase object.
            if (LaneGroup != null && GetPhaseObject() != null)
            {
                if ((byte)Node.GetTimePlan().GetRecall(GetPrimePhaseId()) >= 4)
                {
                    // The collection holds the static item instances themselves, so looking for
                    // the first item of a set tells which set is loaded.
                    if (!this._recallComboValues.Contains(CoordinatedRecallTypes[0]))
                    {
                        this._recallComboValues.Clear();
                        foreach (var item in CoordinatedRecallTypes)
                        {
                            this._recallComboValues.Add(item);
                        }
                    }
                }
                else
                {
                    if (!this._recallComboValues.Contains(RecallTypes[0]))
                    {
                        this._recallComboValues.Clear();
                        foreach (var item in RecallTypes)
                        {
                            this._recallComboValues.Add(item);
                        }
                    }
                }
            }
        }

        public void UpdateLanesOpenDuringWorkzoneComboValues()
        {
            // Keeps the list as 0 through AdjNumberOfLanes. It first appends from the current
            // count upward, then trims from the end. With items 0 and 1 and three lanes it adds 2
            // and 3; going from three lanes to one then removes 3 and 2.
            var lanesNumb = this.AdjNumberOfLanes;
            for (int i = this._lanesDuringWorkzoneComboValues.Count; i <= lanesNumb; i++)
            {
                this._lanesDuringWorkzoneComboValues.Add(i);
            }
            while (lanesNumb + 1 < this._lanesDuringWorkzoneComboValues.Count)
            {
                this._lanesDuringWorkzoneComboValues.RemoveAt(this._lanesDuringWorkzoneComboValues.Count - 1);
            }
        }

        public override void UpdateAllDynamicComboValues()
        {
            // Base combos are refreshed first, then the three lists here. Each refresh reads the
            // current LaneGroup, so call this after the lane group changes.
            base.UpdateAllDynamicComboValues();
            this.UpdateTurnTypeComboValues();
            this.UpdateRecallComboValues();
            this.UpdateLanesOpenDuringWorkzoneComboValues();
        }

        /// <summary>
        /// Prime phase id for the view model's ApproachId and Direction. The other outputs of the
        /// node call are discarded, including the flag that the phase lookups test.
        /// </summary>
        public int GetPrimePhaseId()
        {
            SynApproachsUnit.TSLaneGroup oLaneGroup = null;
            int[,] iNextPed = new int[2, 4];
            GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
            bool bFlag = false;
            return SignalNode.GetPrimePhaseId(ApproachId, Direction, ref oLaneGroup, ref iNextPed, ref ePhaseType, ref bFlag);
        }

        public TCPhase GetPhaseObject()
        {
            // Finds the signal through the approach's mApproachNode rather than Node. It falls
            // back to the node's approach array when the lane group has no approach link.
            // LaneGroup must not be null here.
            return GetPhaseObject((SynNodeSUnit.TSSignal)(LaneGroup.LaneGroupApproach() ?? Node.mApproachs[LaneGroup.mLaneGroupApproachId]).mApproachNode, LaneGroup);

            TCPhase GetPhaseObject(SynNodeSUnit.TSSignal oNode, TCLaneGroup oLaneGroup)
            {
                int iPhaseId = 0;
                SynApproachsUnit.TSLaneGroup oLayGr = null;
                int[,] iNextPed = new int[2, 4];
                GrapHelpUnit.SIM_ProtPermPhaseType ePhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
                bool bFlag = false;

                // The phase array and phase type outputs are unused; only the id and the flag
                // decide the result.
                iPhaseId = oNode.GetPrimePhaseId(oLaneGroup.mLaneGroupApproachId, oLaneGroup.mLaneGroupDirection, ref oLayGr, ref iNextPed, ref ePhaseType, ref bFlag);

                // For approach ids up to 9, the lane group is fetched again from the node. A
                // direction the approach cannot phase forces phase id 0, so no phase is returned.
                if (oLaneGroup.mLaneGroupApproachId <= 9)
                {
                    oLayGr = (SynApproachsUnit.TSLaneGroup)oNode.GetLG(oLaneGroup.mLaneGroupApproachId, oLaneGroup.mLaneGroupDirection);
                    if (!oNode.mApproachs[oLaneGroup.mLaneGroupApproachId].IsPhaseable(oLaneGroup.mLaneGroupDirection))
                        iPhaseId = 0;
                }
                TCPhase currentPhase = null;

                // A phase is returned only when GetPrimePhaseId set its flag and the id is
                // positive. Every other case gives null.
                if (bFlag && iPhaseId > 0)
                {
                    currentPhase = oNode.GetTimePlan().GetCPhaseObject(iPhaseId);
                }

                return currentPhase;
            }
        } // end GetPhaseObject

        public static int GetLocalPrimeMovementIndex(TCLaneGroup currentLaneGroup)
        {
            int retVal = HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED;
            int I = 0;
            try
            {
                new HCM2010SignalSupport_ParseData.SignalHCM2010SupportParseData();
                I = 1;
                for (; I <= 4; I++)
                {
                    // The local lane group tables are static members of HCM2010SignalSupportUnit,
                    // so the result depends on what those tables currently hold.
                    if (SignalHCM2010SupportParseData.AreLaneGroupsEqual(currentLaneGroup, HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[I]))
                    {
                        retVal = I * 2;
                        if (retVal == 0)
                            retVal = 8;
                        return retVal;
                    }
                    else if (SignalHCM2010SupportParseData.AreLaneGroupsEqual(currentLaneGroup, HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[I]))
                    {
                        retVal = I * 2;
                        return retVal;
                    }
                    else if (SignalHCM2010SupportParseData.AreLaneGroupsEqual(currentLaneGroup, HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[I]))
                    {
                        retVal = I * 2;
                        return retVal;
                    }
                }
            }
            finally
            {
            }
            return retVal;
        } // end GetLocalPrimeMovementIndex

    } // end HCM2010AutoViewModel
}
