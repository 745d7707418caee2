/*
 * Backs one column of the timing window: getters read the movement's turn type, phase numbers,
 * detector settings and phase times from the signal's lane group and from the prime phase that
 * GetPrimePhaseId and GetPhaseObject locate, and setters first call CheckTimingsLocked (most also
 * CheckAllowedForLightStatus), write through the signal, lane group or phase, then raise
 * NotifyPropertyChanged("") so every row refreshes. The delay, v/c and queue rows read the cached
 * _di, _delayInfo, _queues and _bMeter, which only UpdateDelays fills, so it must run after the
 * analysis for those rows to be current. Stop, yield and uCircle nodes take their results from the
 * lane group's UNS fields instead.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Structs;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynMOECalcUnit;
using SynReportUnit;

namespace SynchroStudioPresentation
{
    /// <summary>
    /// The timing window's column: one movement of a node, its phases, phase times and the delays of the
    /// signal's analysis (used by TimingViewModel and TimingEventHandler, with the bodies of the older
    /// timing column, SynTimingFrm.TimingViewModel).
    /// </summary>
    public class TimingPresenter : PropFormPresenter
    {
        /// <summary>
        /// Filled by CalcLGDelays in UpdateDelays; its x is then overwritten with _delayInfo.x, so
        /// the v/c row shows the value from CalcVCRatioAct.
        /// </summary>
        private DelayInfo _di;
        /// <summary>
        /// Filled by CalcVCRatioAct; supplies gr10 and cyc10 for ActGr and ActGrCyc and the x
        /// copied into _di.
        /// </summary>
        private DelayInfo _delayInfo;
        /// <summary>
        /// Two slots from CalcQueueInfo: [0] feeds Queue50 and [1] feeds Queue95; a negative entry
        /// is shown as its absolute value with a "~" or "#" prefix.
        /// </summary>
        private int[] _queues = new int[2];
        /// <summary>
        /// Set by CalcQueueInfo; when true, Queue95 gets an "m" prefix.
        /// </summary>
        private bool _bMeter;
        /// <summary>
        /// Filled only once, on the first UpdateTurnTypeComboValues call that has a lane group.
        /// </summary>
        private readonly ObservableCollection<ComboBoxStringItem> _turnTypeComboValues = new ObservableCollection<ComboBoxStringItem>();
        /// <summary>
        /// Rebuilt by UpdateRecallComboValues whenever the phase switches between the plain and the
        /// coordinated recall sets.
        /// </summary>
        private readonly ObservableCollection<ComboBoxStringItem> _recallComboValues = new ObservableCollection<ComboBoxStringItem>();

        // the turn types the signal sets by name (SetLaneGroupTurnType)
        private static readonly SIM_TurnTypeEnum[] TurnTypes =
            { SIM_TurnTypeEnum.PERM_TURN_TYPE, SIM_TurnTypeEnum.PROT_TURN_TYPE, SIM_TurnTypeEnum.PERM_PROT_TURN_TYPE };

        /// <summary>
        /// Recall choices for a phase whose current recall is below COORD_RECALL.
        /// </summary>
        private static readonly SIM_RecallTypeEnum[] RecallTypes =
            { SIM_RecallTypeEnum.NO_RECALL, SIM_RecallTypeEnum.MIN_RECALL, SIM_RecallTypeEnum.PED_RECALL, SIM_RecallTypeEnum.MAX_RECALL };

        /// <summary>
        /// Recall choices once the phase's recall is COORD_RECALL or above; the two sets never mix
        /// in the combo.
        /// </summary>
        private static readonly SIM_RecallTypeEnum[] CoordinatedRecallTypes =
            { SIM_RecallTypeEnum.COORD_RECALL, SIM_RecallTypeEnum.COORD_MIN_RECALL };

        public TimingPresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// Null unless the node is a SynSignal; most rows test this to decide whether they show
        /// anything.
        /// </summary>
        public SynSignal SignalNode => Node as SynSignal;

        /// <summary>
        /// Null unless the node is a TCUnsig; the unsignalized branches of the result rows depend
        /// on it.
        /// </summary>
        public TCUnsig UnsigNode => Node as TCUnsig;

        public SynTimePlan TimePlan => Node?.GetTimePlan() as SynTimePlan;

        private SynLaneGroup SLaneGroup => LaneGroup as SynLaneGroup;

        /// <summary>
        /// Approach ids above 9 bypass this test; ProtectedPhase treats such a column as a
        /// pedestrian hold entry of the time plan.
        /// </summary>
        private bool IsPhaseable => LaneGroup != null && ApproachId <= 9 && Approach.IsPhaseable(LaneGroup.mLaneGroupDirection);

        // a signalized movement with volume: the delay rows have values
        private bool HasSignalVolume => SignalNode != null && ApproachId <= 9 && LaneGroup != null && LaneGroup.laneGroupScenario.mLGTotalVolume != 0;

        /// <summary>
        /// True for any unsignalized control type except uCircle, which ActVolCap handles
        /// separately through the approach's UNS_Vc.
        /// </summary>
        private bool IsStopOrYield => UnsigNode != null && LaneGroup != null && UnsigNode.UNS_IntType != eUnsigType.uCircle;

        public int TurnType
        {
            // Columns without a lane group, or on a node that is not a signal, report
            // PROHIB_TURN_TYPE.
            get
            {
                if (LaneGroup != null && SignalNode != null)
                {
                    return (int)SignalNode.GetLaneGroupTurnType(LaneGroup.mLaneGroupApproachId, LaneGroup.mLaneGroupDirection);
                }
                return (int)SIM_TurnTypeEnum.PROHIB_TURN_TYPE;
            }
            set
            {
                // The combo's item values are the enum's integers, so value indexes
                // TURN_TYPE_STRINGS directly and the signal receives the turn type by name.
                if (!CheckTimingsLocked() && CheckAllowedForLightStatus() && LaneGroup != null && SignalNode != null && ApproachId <= 9)
                {
                    SignalNode.SetLaneGroupTurnType(ApproachId, Direction, GrapHelpUnitUnit.TURN_TYPE_STRINGS[value]);
                    NotifyPropertyChanged("");
                }
            }
        }

        public ObservableCollection<ComboBoxStringItem> TurnTypeComboValues => _turnTypeComboValues;

        public string ProtectedPhase
        {
            get
            {
                // Row 0 of the prime phase ids holds the protected phases; a pedestrian hold
                // column (id above 9) shows them even though it is not a phaseable movement.
                if (SignalNode != null && (ApproachId > 9 || IsPhaseable))
                {
                    string s = GrapHelpUnitUnit.EncodePhaseStr(GetPhaseIds().GetRow(0), " ");
                    // An encoded "0" means no phase and shows as an empty cell.
                    return s == "0" ? string.Empty : s;
                }
                return string.Empty;
            }
            set
            {
                if (!CheckTimingsLocked() && CheckAllowedForLightStatus() && SignalNode != null)
                {
                    // DecodePhaseStr fills up to four phase numbers from the typed text.
                    int[] pid = new int[4];
                    GrapHelpUnitUnit.DecodePhaseStr(value, ref pid);
                    if (LaneGroup != null && ApproachId <= 9)
                    {
                        // Row 1 is passed back unchanged, so editing the protected phases keeps
                        // the permitted ones.
                        LaneGroup.SetPhases(pid, LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(1), false);
                    }
                    else
                    {
                        // Without a lane group, or with an approach id above 9, the phases become
                        // the time plan's pedestrian hold phases for that id.
                        TimePlan.SetPedHoldPhases(GrapHelpUnitUnit.ApproachIdPedHoldEnum(ApproachId), pid);
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        public string PermittedPhase
        {
            get
            {
                if (SignalNode != null && IsPhaseable)
                {
                    // Row 1 of the prime phase ids holds the permitted phases.
                    string s = GrapHelpUnitUnit.EncodePhaseStr(GetPhaseIds().GetRow(1), " ");
                    return s == "0" ? string.Empty : s;
                }
                return string.Empty;
            }
            set
            {
                if (!CheckTimingsLocked() && CheckAllowedForLightStatus() && LaneGroup != null && SignalNode != null && ApproachId <= 9)
                {
                    int[] pid = new int[4];
                    GrapHelpUnitUnit.DecodePhaseStr(value, ref pid);
                    // Row 0 is passed back unchanged, so the protected phases survive an edit of
                    // the permitted ones.
                    LaneGroup.SetPhases(LaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(0), pid, false);
                    NotifyPropertyChanged("");
                }
            }
        }

        public bool AllowFlashYel
        {
            get
            {
                // Only left-turn columns can show a flashing yellow arrow.
                if (LaneGroup != null && SignalNode != null && TimePlan != null && (ApproachId > 9 || IsPhaseable)
                    && (Direction == DirectionEnum.LN_LEFT_TURN_2 || Direction == DirectionEnum.LN_LEFT_TURN))
                {
                    int[,] id = GetPhaseIds();
                    // Requires both a permitted (id[1,0]) and a protected (id[0,0]) phase, i.e. a
                    // protected-permitted left, plus the time plan's permission for this
                    // direction.
                    if (id[1, 0] > 0 && id[0, 0] > 0 && TimePlan.FlashingYellowArrowAllowed(Direction))
                    {
                        return TimePlan.GetFlashingYellowArrow(ApproachId, Direction);
                    }
                }
                return false;
            }
            set
            {
                if (!CheckTimingsLocked() && LaneGroup != null && TimePlan != null)
                {
                    // Unlike the phase setters, this one skips the light-status check; the flag is
                    // written into the time plan's mFlashingYellowArrowBits and the network is
                    // marked as changed.
                    TimePlan.SetFlashingYellowArrow(ApproachId, Direction, value, ref TimePlan.timePlanScenario.mFlashingYellowArrowBits);
                    Network.mNetworkIsChanged = true;
                    NotifyPropertyChanged("");
                }
            }
        }

        public string ExtendPhase
        {
            get
            {
                if (LaneGroup != null && SignalNode != null && IsPhaseable)
                {
                    string s = GrapHelpUnitUnit.EncodePhaseStr(LaneGroup.laneGroupScenario.mExtendPhaseIdsBlock, " ");
                    // An empty encoding is shown as "None" rather than a blank cell.
                    return s == string.Empty ? "None" : s;
                }
                return string.Empty;
            }
            set
            {
                if (!CheckTimingsLocked() && CheckAllowedForLightStatus() && LaneGroup != null && SignalNode != null)
                {
                    // The edit is one undo step: the transaction opens and the node is saved for
                    // undo before the lane group changes.
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    // A list such as "1 2" fails TryParse and leaves i at 0, so it still reaches
                    // DecodePhaseStr; only -9999 or an empty value restores the default extend
                    // phases.
                    int.TryParse(value, out int i);
                    if (i == -9999 || string.IsNullOrEmpty(value))
                    {
                        LaneGroup.SetExtendPhases();
                    }
                    else
                    {
                        int[] id = new int[4];
                        GrapHelpUnitUnit.DecodePhaseStr(value, ref id);
                        // A negative first phase number is stored as 0.
                        if (id[0] < 0)
                        {
                            id[0] = 0;
                        }
                        LaneGroup.laneGroupScenario.mExtendPhaseIdsBlock = id;
                    }
                    // Marks the node's timing as changed before the transaction closes.
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public Overridable SwitchPhase
        {
            get
            {
                if (LaneGroup != null && SignalNode != null && IsPhaseable)
                {
                    // IsExtendDefault decides whether the value is reported as a plain default
                    // (IntToOverridable) or as overridden data (OverrideData).
                    return LaneGroup.IsExtendDefault()
                        ? GrapHelpUnitUnit.IntToOverridable(LaneGroup.laneGroupScenario.mLGSwitchPhase)
                        : GrapHelpUnitUnit.OverrideData(LaneGroup.laneGroupScenario.mLGSwitchPhase);
                }
                return new Overridable();
            }
            set
            {
                if (!CheckTimingsLocked() && CheckAllowedForLightStatus() && LaneGroup != null && SignalNode != null)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    // -9999 resets to the default through SetExtendPhases, the same path as an
                    // empty ExtendPhase.
                    if (value.mDataAndFlag == -9999)
                    {
                        LaneGroup.SetExtendPhases();
                    }
                    else
                    {
                        LaneGroup.laneGroupScenario.mLGSwitchPhase = GrapHelpUnitUnit.OverridableToInt(value);
                    }
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged("");
                }
            }
        }

        public int Leading
        {
            // Leading, Trailing and LostAdjust show 0 for a lane group with no lanes.
            get => LaneGroup != null && SignalNode != null && IsPhaseable && LaneGroup.mLaneGroupLanesNumber > 0 ? LaneGroup.mLeadingDetectorPositionPlusSize : 0;
            set => SetLaneGroupData(value, eLGItem.itDetectMax);
        }

        public int Trailing
        {
            get => LaneGroup != null && SignalNode != null && IsPhaseable && LaneGroup.mLaneGroupLanesNumber > 0 ? LaneGroup.mTrailingDetectorPosition : 0;
            set => SetLaneGroupData(value, eLGItem.itDetectLast);
        }

        public int LostAdjust
        {
            get => LaneGroup != null && SignalNode != null && IsPhaseable && LaneGroup.mLaneGroupLanesNumber > 0 ? LaneGroup.laneGroupScenario.mLostTimeAdjust : 0;
            set => SetLaneGroupData(value, eLGItem.itLostAdjust);
        }

        public int MinGreen
        {
            // MinGreen, MinSplit, Yellow and AllRed show 0 when the movement has no prime phase.
            get => PrimePhase()?.mPhaseMinGreen ?? 0;
            set => SetPhaseData(value, ePhItem.itMinGreen);
        }

        public int MinSplit
        {
            get => PrimePhase()?.fminSplit ?? 0;
            set => SetPhaseData(value, ePhItem.itMinSplit);
        }

        public int Yellow
        {
            get => PrimePhase()?.mPhaseYellowTime ?? 0;
            set => SetPhaseData(value, ePhItem.ityellowTime);
        }

        public int AllRed
        {
            get => PrimePhase()?.mPhaseAllRedtime ?? 0;
            set => SetPhaseData(value, ePhItem.itAllRedTime);
        }

        public bool LeadLag
        {
            get
            {
                int ps = 0, pid = 0;
                CorePhase item = GetPhaseObject(ref ps, ref pid);
                // Shown only when the phase has a nonzero swapped position and that slot of the
                // time plan holds a phase; the lagging flag is looked up by prime phase id.
                return item != null && ps != 0 && TimePlan.timePlanScenario.mTimePlanPhases[ps] != null && TimePlan.GetLagging(pid);
            }
            // The bool is stored as 0 or 1 through the phase's itLagging item.
            set => SetPhaseData(Convert.ToInt32(value), ePhItem.itLagging);
        }

        public bool AllowLeadLag
        {
            get
            {
                int ps = 0, pid = 0;
                CorePhase item = GetPhaseObject(ref ps, ref pid);
                // Same guards as LeadLag, but reads the phase's fSwappable flag.
                return item != null && ps != 0 && TimePlan.timePlanScenario.mTimePlanPhases[ps] != null && item.fSwappable;
            }
            set => SetPhaseData(Convert.ToInt32(value), ePhItem.itSwappable);
        }

        public int RecallMode
        {
            // NO_RECALL is shown when there is no prime phase.
            get => (int)(PrimePhase()?.mPhaseRecall ?? SIM_RecallTypeEnum.NO_RECALL);
            set => SetPhaseData(value, ePhItem.itRecall);
        }

        public ObservableCollection<ComboBoxStringItem> RecallModeComboValues => _recallComboValues;

        public string TotSplit
        {
            get
            {
                if (SignalNode != null)
                {
                    int[,] id = new int[2, 4];
                    if (GetPrimePhaseId(ref id) > 0)
                    {
                        // GetMaxSplit reads the split from the phase ids that GetPrimePhaseId
                        // filled.
                        return TimePlan.GetMaxSplit(id).ToString();
                    }
                }
                return string.Empty;
            }
            set
            {
                if (!CheckTimingsLocked() && SignalNode != null)
                {
                    int[,] id = new int[2, 4];
                    SynPhase phase = TimePlan.GetPhaseObject(GetPrimePhaseId(ref id));
                    if (phase != null)
                    {
                        int currentMaxSplit = TimePlan.GetMaxSplit(id);
                        // A value that does not parse, after "%" is removed, counts as 0.
                        int.TryParse(value.Replace("%", string.Empty), out int newMaxSplit);
                        if (value.Contains("%"))
                        {
                            // A percentage is turned into a split through the cycle: for "25%"
                            // with an mTimePlanCycle of 900, MulDiv(25, 900, 1000) gives about 22;
                            // the phase's own fmaxSplit is then shifted by the gap between that
                            // target and the current total.
                            currentMaxSplit = phase.fmaxSplit + DelphiFunctions.MulDiv(newMaxSplit, TimePlan.timePlanScenario.mTimePlanCycle, 1000) - currentMaxSplit;
                        }
                        else
                        {
                            // Example: fmaxSplit 20, GetMaxSplit 30 and a typed 35 give 20 + 35 -
                            // 30 = 25, so the total moves to 35.
                            currentMaxSplit = phase.fmaxSplit + newMaxSplit - currentMaxSplit;
                        }
                        phase.SetPhaseData(currentMaxSplit, ePhItem.itmaxSplit, false);
                    }
                    // Raised even when no prime phase was found and nothing was written.
                    NotifyPropertyChanged("");
                }
            }
        }

        public int FutureVolume
        {
            // Read-only: the empty setter ignores input.
            get => LaneGroup != null ? SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup) : 0;
            set { }
        }

        public int ActGr
        {
            // Rounds the cached gr10 to the nearest integer, half to even.
            get => HasSignalVolume ? (int)Math.Round(_delayInfo.gr10, MidpointRounding.ToEven) : 0;
            set { }
        }

        public int ActGrCyc
        {
            // The share of green in the cycle as a percent, guarded against cyc10 = 0: gr10 300
            // and cyc10 900 give 33.
            get => HasSignalVolume && _delayInfo.cyc10 != 0 ? (int)Math.Round(_delayInfo.gr10 * 100 / _delayInfo.cyc10, MidpointRounding.ToEven) : 0;
            set { }
        }

        public string ActVolCap
        {
            get
            {
                if (HasSignalVolume)
                {
                    // A negative x means no capacity and shows "No Cap".
                    if (_di.x >= 0)
                    {
                        bool left = false, right = false;
                        int defactoLaneLoad = SLaneGroup.CheckForDefactoLane(ref left, ref right);
                        // When CheckForDefactoLane reports a de facto left or right lane, that
                        // lane's load is shown with a "dl" or "dr" suffix instead of the group's
                        // ratio.
                        if (left || right)
                        {
                            return GrapHelpUnitUnit.formatDecL(defactoLaneLoad, 2) + (left ? "dl" : "dr");
                        }
                        // The ratio times 100 is rounded and formatted by formatDecL with 2 as the
                        // second argument.
                        return GrapHelpUnitUnit.formatDecL((int)Math.Round(100 * _di.x, MidpointRounding.ToEven), 2);
                    }
                    return "No Cap";
                }
                if (IsStopOrYield && SLaneGroup.UNSHourlyFlowRate > 0)
                {
                    // For stop and yield control, with flow, 9999 and above shows "Error".
                    return SLaneGroup.uns_volCap < 9999 ? Math.Round(SLaneGroup.uns_volCap * 100).ToString() : "Error";
                }
                // A uCircle node shows the approach's UNS_Vc only on the prime direction's column.
                if (UnsigNode != null && LaneGroup != null && UnsigNode.UNS_IntType == eUnsigType.uCircle && Direction == Approach.FindPrimeDirection())
                {
                    return Math.Round(SLaneGroup.SLaneGroupSApproach().UNS_Vc * 100, MidpointRounding.ToEven).ToString();
                }
                return string.Empty;
            }
            set { }
        }

        public string PDelay
        {
            get
            {
                if (HasSignalVolume)
                {
                    // Signalized delays go through DelayStr, which also covers BlockDelay and
                    // TotalDelay.
                    return DelayStr(_di.delayControl);
                }
                if (IsStopOrYield && SLaneGroup.UNSHourlyFlowRate > 0)
                {
                    // Unsignalized delay times 10, truncated after rounding: a UNS_Delay of 12.3
                    // shows 123; 9999 and above shows "Error".
                    return SLaneGroup.UNS_Delay < 9999 ? ((int)Math.Round(SLaneGroup.UNS_Delay * 10)).ToString() : "Error";
                }
                return string.Empty;
            }
            set { }
        }

        public string BlockDelay
        {
            get => HasSignalVolume ? DelayStr(_di.delayBlock) : string.Empty;
            set { }
        }

        public string TotalDelay
        {
            get => HasSignalVolume ? DelayStr(_di.mTotalDelay) : string.Empty;
            set { }
        }

        public string PLOS
        {
            get
            {
                if (HasSignalVolume)
                {
                    // LOS from the total delay, not from the control delay shown in PDelay.
                    return GrapHelpUnitUnit.losStr(_di.mTotalDelay);
                }
                if (IsStopOrYield && SLaneGroup.UNSHourlyFlowRate > 0)
                {
                    return SynReportUnitUnit.DoHCMUnsLos(SLaneGroup.UNS_Delay);
                }
                return string.Empty;
            }
            set { }
        }

        public string Stop
        {
            // A negative stops count shows "Err".
            get => HasSignalVolume ? (LaneGroup.stops >= 0 ? LaneGroup.stops.ToString() : "Err") : string.Empty;
            set { }
        }

        public string Queue50
        {
            get => HasSignalVolume ? (_queues[0] < 0 ? "~" + Network.FormatDist(-_queues[0]) : Network.FormatDist(_queues[0])) : string.Empty;
            set { }
        }

        public string Queue95
        {
            get
            {
                if (HasSignalVolume)
                {
                    // A negative 95th percentile queue shows "#" before the absolute distance.
                    string s = _queues[1] < 0 ? "#" + Network.FormatDist(-_queues[1]) : Network.FormatDist(_queues[1]);
                    return _bMeter ? "m" + s : s;
                }
                if (IsStopOrYield)
                {
                    // The unsignalized queue is multiplied by the network's vehicle length, with
                    // no flow-rate check; above 999 shows "Error".
                    return SLaneGroup.UNS_Queue <= 999 ? ((int)Math.Round(SLaneGroup.UNS_Queue * Network.mVehLength, MidpointRounding.ToEven)).ToString() : "Error";
                }
                return string.Empty;
            }
            set { }
        }

        public int Fuel
        {
            get
            {
                if (HasSignalVolume)
                {
                    int sTime = 0;
                    // Travel time and speed come from the approach; the volume includes only the
                    // growth adjustment.
                    Node.GetTimeDistEx(ApproachId, ref sTime, true);
                    int spd = Node.GetSpeedEx(ApproachId, true);
                    int vol = LaneGroup.GetLGVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH });
                    // The lane group's delay is divided by 3600 before CalcFuel.
                    double fuel = SynMOECalcUnitUnit.CalcFuel(LaneGroup.mLaneGroupDelay / 3600d, LaneGroup.stops, vol, spd, sTime, Network.mIsMetric);
                    return (int)Math.Round(fuel, MidpointRounding.ToEven);
                }
                return 0;
            }
            set { }
        }

        public int Dilemma
        {
            get => HasSignalVolume ? LaneGroup.vehsCutoff : 0;
            set { }
        }

        public int Speed
        {
            get
            {
                // Speed is an approach value, so only the prime direction's column shows it, on a
                // signal (approach id 9 or below) or on stop or yield control.
                if (LaneGroup != null && Direction == Approach.FindPrimeDirection() && ((SignalNode != null && ApproachId <= 9) || IsStopOrYield))
                {
                    return Approach.approachScenario.mApproachSpeed;
                }
                return 0;
            }
            set
            {
                // Writes the approach speed from any column of the approach; checks the lock but
                // not the light status.
                if (!CheckTimingsLocked() && Approach != null)
                {
                    Approach.SetData(value, eAprItem.itSpeed);
                    NotifyPropertyChanged("");
                }
            }
        }

        public string AppDelay
        {
            get
            {
                if (SignalNode != null && ApproachId <= 9 && LaneGroup != null && Direction == Approach.FindPrimeDirection())
                {
                    double d = ((SynApproach)Approach).AppDelay();
                    // The error constant shows "Error"; a zero delay falls through and, on a
                    // signal, ends as an empty cell.
                    if (d == CommonConstants.APPROACH_DELAY_ERROR_VALUE)
                    {
                        return "Error";
                    }
                    if (d != 0)
                    {
                        // Delay times 10, rounded half to even.
                        return ((int)Math.Round(d * 10, MidpointRounding.ToEven)).ToString();
                    }
                }
                if (IsStopOrYield && Direction == Approach.FindPrimeDirection())
                {
                    double d = SLaneGroup.SLaneGroupSApproach().mUnsigApproachDelay;
                    return d >= 9999 ? "Error" : ((int)Math.Round(d * 10, MidpointRounding.ToEven)).ToString();
                }
                return string.Empty;
            }
            set { }
        }

        public string AppLOS
        {
            get
            {
                if (SignalNode != null && ApproachId <= 9 && LaneGroup != null && Direction == Approach.FindPrimeDirection())
                {
                    double d = ((SynApproach)Approach).AppDelay();
                    // Zero and 9999 are skipped, so no LOS is shown for them.
                    if (d != 0 && d != 9999)
                    {
                        return GrapHelpUnitUnit.losStr(d);
                    }
                }
                // For unsignalized nodes the approach LOS is shown only for uAllWay control or an
                // approach whose mApproachUnsigType is above 0.
                if (IsStopOrYield && Direction == Approach.FindPrimeDirection()
                    && (UnsigNode.UNS_IntType == eUnsigType.uAllWay || SLaneGroup.SLaneGroupSApproach().approachScenario.mApproachUnsigType > 0))
                {
                    return SynReportUnitUnit.DoHCMUnsLos(SLaneGroup.SLaneGroupSApproach().mUnsigApproachDelay);
                }
                return string.Empty;
            }
            set { }
        }

        /// <summary>
        /// The prime phase of the movement (null when it has none or is not phaseable); pSwap returns the
        /// phase in its swapped position and primePhaseId the prime phase's number.
        /// </summary>
        public CorePhase GetPhaseObject(ref int pSwap, ref int primePhaseId)
        {
            // Without a signal there are no phases, and pSwap and primePhaseId are left as passed
            // in.
            if (SignalNode == null)
            {
                return null;
            }
            int[,] id = new int[2, 4];
            bool found = false;
            primePhaseId = GetPrimePhaseId(ref id, ref found);
            // A lane group on an approach id 9 or below whose direction is not phaseable has its
            // phase id forced to 0, so no phase is returned.
            if (LaneGroup != null && LaneGroup.mLaneGroupApproachId <= 9 && !Approach.IsPhaseable(LaneGroup.mLaneGroupDirection))
            {
                primePhaseId = 0;
            }
            if (found && primePhaseId > 0 && TimePlan != null)
            {
                // pSwap is set only on this path.
                pSwap = TimePlan.SwappedPositionPhaseId(primePhaseId);
                return TimePlan.GetCPhaseObject(primePhaseId);
            }
            return null;
        }

        /// <summary>
        /// The lowest valid minimum split (isMinSplit: min green + yellow + all red, or the pedestrian times)
        /// or maximum split (at least the minimum split).
        /// </summary>
        public int GetMin(bool isMinSplit)
        {
            // int.MinValue + 1 is returned when there is no prime phase.
            int wkmx = int.MinValue + 1;
            CorePhase pthis = PrimePhase();
            if (pthis != null)
            {
                // Example: min green 4 plus yellow and all red 4 gives 8; for the maximum split it
                // is raised to fminSplit if that is larger.
                wkmx = pthis.mPhaseMinGreen + pthis.PhaseYelPlusRedTime();
                if (!isMinSplit)
                {
                    wkmx = Math.Max(wkmx, (int)pthis.fminSplit);
                }
                if (pthis.mIsPedestrianPhase)
                {
                    // For a pedestrian phase, walk 7 plus flash don't walk 11 plus 4 gives 22,
                    // which wins over 8.
                    wkmx = Math.Max(wkmx, pthis.mWalkTime + pthis.mFlashDontWalkTime + pthis.PhaseYelPlusRedTime());
                }
            }
            return wkmx;
        }

        /// <summary>
        /// Reads the movement's delays, volume to capacity ratio and queues off the analysis.
        /// </summary>
        public void UpdateDelays()
        {
            // Without signal volume the caches keep their old values; the result getters test
            // HasSignalVolume first and do not show them.
            if (HasSignalVolume)
            {
                SLaneGroup.CalcLGDelays(ref _di);
                // Runs after CalcLGDelays so the actual v/c ratio replaces the x that CalcLGDelays
                // wrote into _di.
                SLaneGroup.CalcVCRatioAct(ref _delayInfo);
                _di.x = _delayInfo.x;
                SLaneGroup.CalcQueueInfo(ref _queues, false, false, ref _bMeter);
            }
        }

        public void UpdateTurnTypeComboValues()
        {
            // Filled once; later calls leave the list unchanged.
            if (LaneGroup != null && _turnTypeComboValues.Count == 0)
            {
                foreach (SIM_TurnTypeEnum t in TurnTypes)
                {
                    _turnTypeComboValues.Add(new ComboBoxStringItem { Name = GrapHelpUnitUnit.TURN_TYPE_STRINGS[(int)t], Value = (int)t });
                }
            }
        }

        public void UpdateRecallComboValues()
        {
            int ps = 0, primePhaseId = 0;
            if (GetPhaseObject(ref ps, ref primePhaseId) == null)
            {
                return;
            }
            // Compares the enum values as bytes: any recall at or above COORD_RECALL counts as
            // coordinated.
            bool coordinated = (byte)TimePlan.GetRecall(primePhaseId) >= (byte)SIM_RecallTypeEnum.COORD_RECALL;
            SIM_RecallTypeEnum[] types = coordinated ? CoordinatedRecallTypes : RecallTypes;
            // Rebuilds only when the list is empty or starts with the other set's first item, so
            // repeated calls do not reset the combo.
            if (_recallComboValues.Count == 0 || _recallComboValues[0].Value != (int)types[0])
            {
                _recallComboValues.Clear();
                foreach (SIM_RecallTypeEnum r in types)
                {
                    _recallComboValues.Add(new ComboBoxStringItem { Name = PhaseUnitUnit.RecallStrings[(int)r], Value = (int)r });
                }
            }
        }

        public override void UpdateAllDynamicComboValues()
        {
            // The base combos are refreshed first, then this column's turn-type and recall lists.
            base.UpdateAllDynamicComboValues();
            UpdateTurnTypeComboValues();
            UpdateRecallComboValues();
        }

        /// <summary>
        /// The swap position and id that GetPhaseObject returns are discarded.
        /// </summary>
        private CorePhase PrimePhase()
        {
            int ps = 0, pid = 0;
            return GetPhaseObject(ref ps, ref pid);
        }

        private int[,] GetPhaseIds()
        {
            int[,] id = new int[2, 4];
            GetPrimePhaseId(ref id);
            return id;
        }

        private int GetPrimePhaseId(ref int[,] id)
        {
            bool found = false;
            return GetPrimePhaseId(ref id, ref found);
        }

        /// <summary>
        /// Callers must ensure SignalNode is not null; the lane group and protected/permitted type
        /// it returns are discarded.
        /// </summary>
        private int GetPrimePhaseId(ref int[,] id, ref bool found)
        {
            SynLaneGroup lg = null;
            SIM_ProtPermPhaseType protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED;
            return SignalNode.GetPrimePhaseId(ApproachId, Direction, ref lg, ref id, ref protPerm, ref found);
        }

        private void SetPhaseData(int value, ePhItem item)
        {
            // Phase setters check the lock but not the light status; with no prime phase nothing
            // is written, yet the rows still refresh.
            if (!CheckTimingsLocked() && SignalNode != null)
            {
                int ps = 0, pid = 0;
                (GetPhaseObject(ref ps, ref pid) as SynPhase)?.SetPhaseData(value, item, false);
                NotifyPropertyChanged("");
            }
        }

        private void SetLaneGroupData(int value, eLGItem item)
        {
            // Lane group items are written only on a signal at approach id 9 or below.
            if (!CheckTimingsLocked() && LaneGroup != null && SignalNode != null && ApproachId <= 9)
            {
                LaneGroup.SetData(value, item);
                NotifyPropertyChanged("");
            }
        }

        private static string DelayStr(double d)
        {
            // Values in [DELAY_MIN_VALUE, DELAY_MAX_VALUE) show as delay times 10 (18.2 shows
            // 182); anything else shows "Error".
            return d >= CommonConstants.DELAY_MIN_VALUE && d < CommonConstants.DELAY_MAX_VALUE
                ? ((int)Math.Round(d * 10, MidpointRounding.ToEven)).ToString()
                : "Error";
        }

        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        private bool CheckTimingsLocked()
        {
            // Each blocked edit adds a "Timing" entry to the project's error log, so the user sees
            // why the value did not change.
            bool isLocked = SignalNode != null && Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;
            if (isLocked)
            {
                Network.project.ProjectModel.ErrorLog.AddError("Timing", CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE);
            }
            return isLocked;
        }
    }
}
