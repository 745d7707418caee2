/*
 * Binds the phasing form to the timing data of one phase: the phase that the node's TSTimePlan
 * returns for the current ApproachId. Every getter looks the phase up again on each access and
 * falls back to 0 or false when the plan or phase is absent. Every setter first calls
 * CheckTimingsLocked, writes through SetPhaseData with a matching ePhItem code, and then raises a
 * notification with an empty property name. GetGr builds the read-only actuated-green labels.
 * UpdateRecallComboValues swaps the recall choices between plain and coordinated sets. GetMin
 * supplies the lower bound that PhasingEventHandler checks split input against.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SynchroStudioPresentation
{
    public class PhasingPresenter : PropFormPresenter
    {
        /// <summary>
        /// The getter always returns this same instance. UpdateRecallComboValues replaces its
        /// contents rather than the collection itself.
        /// </summary>
        ObservableCollection<ComboBoxStringItem> _recallComboValues = new ObservableCollection<ComboBoxStringItem>();

        public ObservableCollection<ComboBoxStringItem> RecallComboValues
        {
            get { return _recallComboValues; }
        }

        /// <summary>
        /// Fetched from Node on every access. It is null when there is no node or when the node's
        /// time plan is not a TSTimePlan, because of the as cast.
        /// </summary>
        public TSTimePlan TimePlan
        {
            get
            {
                if (Node != null)
                {
                    return Node.GetTimePlan() as TSTimePlan;
                }
                return null;
            }
        }

        public PhasingPresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// Indexed in GetGr by the integer value of a phase's actuated term code, so the order must
        /// follow that enum's values.
        /// </summary>
        public static readonly string[] TermCodes2 = new string[] { "sk", "mn", "gp", "sg", "hd", "mx", "pd", "mr", "dw", "cd" };
        /// <summary>
        /// Recall choices for non-coordinated phases. Each display name comes from
        /// PhaseUnitUnit.RecallStrings, indexed by the same enum value stored in Value.
        /// </summary>
        private static List<ComboBoxStringItem> RecallTypes = new List<ComboBoxStringItem>()
        {
            new ComboBoxStringItem(){ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.MIN_RECALL], Value =  (int)SIM_RecallTypeEnum.MIN_RECALL},
            new ComboBoxStringItem(){ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.MAX_RECALL], Value =  (int)SIM_RecallTypeEnum.MAX_RECALL},
            new ComboBoxStringItem(){ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.PED_RECALL], Value =  (int)SIM_RecallTypeEnum.PED_RECALL},
            new ComboBoxStringItem(){ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.NO_RECALL], Value = (int) SIM_RecallTypeEnum.NO_RECALL}
        };

        /// <summary>
        /// Shown instead of RecallTypes whenever RecallMode reports COORD_RECALL or
        /// COORD_MIN_RECALL.
        /// </summary>
        private static List<ComboBoxStringItem> CoordinatedRecallTypes = new List<ComboBoxStringItem>
        {
            new ComboBoxStringItem(){ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.COORD_RECALL], Value = (int) SIM_RecallTypeEnum.COORD_RECALL},
            new ComboBoxStringItem(){ Name = PhaseUnitUnit.RecallStrings[(int)SIM_RecallTypeEnum.COORD_MIN_RECALL], Value = (int) SIM_RecallTypeEnum.COORD_MIN_RECALL}
        };

        /// <summary>
        /// Slots 0 to 4 behind Gr90 through Gr10. GetGr reverses them into percentile enum values 5
        /// down to 1.
        /// </summary>
        public static readonly int Gr90Index = 0;
        public static readonly int Gr70Index = 1;
        public static readonly int Gr50Index = 2;
        public static readonly int Gr30Index = 3;
        public static readonly int Gr10Index = 4;

        /// <summary>
        /// All timing properties below follow the same pattern. The getter returns 0 or false when
        /// there is no time plan or no phase for ApproachId. The setter returns without storing
        /// anything when timings are locked (after logging an error) or when no phase exists.
        /// Otherwise it stores the value through SetPhaseData and raises NotifyPropertyChanged with
        /// an empty name rather than this property's name.
        /// </summary>
        public int MinGreen
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.mPhaseMinGreen;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itMinGreen);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Reads the phase field fminSplit. GetMin(false) also uses this field as a floor for the
        /// maximum split.
        /// </summary>
        public int MinSplit
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.fminSplit;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itMinSplit);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public int MaxSplit
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.fmaxSplit;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itmaxSplit);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public int Yellow
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.mPhaseYellowTime;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.ityellowTime);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public int AllRed
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.mPhaseAllRedtime;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itAllRedTime);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Unlike the other getters, this reports GetLagging whenever a swap partner exists (a
        /// nonzero id with a phase stored at that id), without first fetching this approach's phase
        /// object. With no partner it reads false.
        /// </summary>
        public bool Lagging
        {
            get
            {
                if (TimePlan != null)
                {
                    int swapPhaseId = TimePlan.SwappedPositionPhaseId(ApproachId);
                    if (swapPhaseId != 0 && TimePlan.timePlanScenario.mTimePlanPhases[swapPhaseId] != null)
                    {
                        return TimePlan.GetLagging(ApproachId);
                    }
                }
                return false;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        // SetPhaseData takes an int, so Convert.ToInt32 stores true as 1 and false
                        // as 0. The other bool setters use the same conversion.
                        thisApproach.SetPhaseData(Convert.ToInt32(value), ePhItem.itLagging);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public bool Swap
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    int swapPhaseId = TimePlan.SwappedPositionPhaseId(ApproachId);
                    // Needs both this phase and a stored swap partner, the same test as
                    // PhasingEventHandler.DisableIfNoPhaseOrSwap. Without both, the stored
                    // fSwappable flag is hidden and reads false.
                    if (thisApproach != null && swapPhaseId != 0 && TimePlan.timePlanScenario.mTimePlanPhases[swapPhaseId] != null)
                    {
                        return thisApproach.fSwappable;
                    }
                }
                return false;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(Convert.ToInt32(value), ePhItem.itSwappable);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public int PhaseWeightDelay
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.mPhaseWeightDelay;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itPhaseWeightDelay);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Reads mVehicleExtension10 but writes with itMaxExt10. MinExt below likewise reads
        /// mMinimumGap10 and writes with itMinExt10.
        /// </summary>
        public int MaxExt
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.mVehicleExtension10;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itMaxExt10);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public int MinExt
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.mMinimumGap10;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itMinExt10);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public int TimeBefore
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.mTimeBeforeReduce;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itTimeBeforeReduce);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public int TimeTo
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.mTimeToReduce;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itTimeToReduce);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Translates the stored recall for display when the time plan reports a coordinated recall
        /// for this approach.
        /// </summary>
        public int RecallMode
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        // This relies on the coordinated recall codes sorting at or above
                        // COORD_RECALL. If the plan is coordinated and the phase stores
                        // MAX_RECALL, the getter reports COORD_MIN_RECALL. Any other stored recall
                        // is reported as COORD_RECALL. Below COORD_RECALL, the stored value passes
                        // through unchanged.
                        if(TimePlan.GetRecall(ApproachId) >= SIM_RecallTypeEnum.COORD_RECALL)
                        {
                            if (thisApproach.mPhaseRecall == SIM_RecallTypeEnum.MAX_RECALL)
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
                            return (int)thisApproach.mPhaseRecall;
                        }
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        // The chosen combo value is stored as given, coordinated codes included,
                        // with none of the getter's translation applied.
                        thisApproach.SetPhaseData(value, ePhItem.itRecall);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public bool PedPhase
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.mIsPedestrianPhase;
                    }
                }
                return false;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(Convert.ToInt32(value), ePhItem.itPedPhase);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Walk, DontWalk and Peds read 0 unless mIsPedestrianPhase is set. Their setters still
        /// store values on a non-pedestrian phase.
        /// </summary>
        public int Walk
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null && thisApproach.mIsPedestrianPhase)
                    {
                        return thisApproach.mWalkTime;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itWalkTime);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public int DontWalk
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null && thisApproach.mIsPedestrianPhase)
                    {
                        return thisApproach.mFlashDontWalkTime;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itDontWalkTime);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public int Peds
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null && thisApproach.mIsPedestrianPhase)
                    {
                        return thisApproach.nNumPeds;
                    }
                }
                return 0;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(value, ePhItem.itNumPeds);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public bool DualEntry
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.mPhaseDualEntry;
                    }
                }
                return false;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(Convert.ToInt32(value), ePhItem.itDualEntry);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public bool InhibitMax
        {
            get
            {
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        return thisApproach.mPhaseInhibitMax;
                    }
                }
                return false;

            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                if (TimePlan != null)
                {
                    var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                    if (thisApproach != null)
                    {
                        thisApproach.SetPhaseData(Convert.ToInt32(value), ePhItem.itInhibitMax);
                        NotifyPropertyChanged("");
                    }
                }
                return;
            }
        }

        public string Gr90
        {
            get
            {
                return GetGr(Gr90Index);
            }
        }

        public string Gr70
        {
            get
            {
                return GetGr(Gr70Index);
            }
        }

        public string Gr50
        {
            get
            {
                return GetGr(Gr50Index);
            }
        }

        public string Gr30
        {
            get
            {
                return GetGr(Gr30Index);
            }
        }

        public string Gr10
        {
            get
            {
                return GetGr(Gr10Index);
            }
        }



        /// <summary>
        /// Returns an empty string when there is no time plan or phase, and also after reporting
        /// any exception. Otherwise it returns the actuated green for the chosen percentile, then a
        /// space, then a two-letter term code.
        /// </summary>
        public string GetGr(int grIndex)
        {

            if (TimePlan == null)
            {
                return String.Empty;
            }
            var phaseObject = TimePlan.GetPhaseObject(ApproachId);
            if (phaseObject == null)
            {
                return String.Empty;
            }
            try
            {
                // Reverses the slot into the percentile enum: Gr90Index 0 gives 5 and Gr10Index 4
                // gives 1.
                var richGrIndex = 5 - grIndex;
                SIM_ActuatedPercentile actPercentile = (SIM_ActuatedPercentile)richGrIndex;

                // Adds 5 before dividing by 10, so an integer result of 237 becomes 24. The term
                // code's integer value indexes TermCodes2, and a code beyond its ten entries
                // throws and lands in the catch below.
                return GrapHelpUnitUnit.dStr((phaseObject.GetActGreen(actPercentile) + 5) / 10) + " " + TermCodes2[(int)(phaseObject.actinfo[(int)actPercentile].tcTermCode)];
            }
            catch (Exception ex)
            {
                // Reports the failure to the project model at error level under the name
                // "TPhaseWnd.UpdateGr", then falls through to return an empty string.
                CommonExceptions.PrepareAndRaiseException(Network.project.ProjectModel, ex.Message, "TPhaseWnd.UpdateGr", TExceptionLevel.elError, "Main");
            }
            return String.Empty;
        }

        /// <summary>
        /// Reads the lock flag through Node.GetTimePlan() directly rather than through TimePlan, so
        /// Node must be non-null here. An error is logged on every blocked write, not once per
        /// lock.
        /// </summary>
        private bool CheckTimingsLocked()
        {
            bool isLocked = Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;
            if (isLocked)
            {
                Network.project.ProjectModel.ErrorLog.AddError("Phasing", CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE);
            }
            return isLocked;
        }

        /// <summary>
        /// Chooses which recall set the combo shows from the translated RecallMode value, so a
        /// coordinated plan offers only the two coordinated choices.
        /// </summary>
        public void UpdateRecallComboValues()
        {
            if (TimePlan != null)
            {
                var thisApproach = TimePlan.GetPhaseObject(ApproachId);
                if (thisApproach != null)
                {
                    if (RecallMode == (int)SIM_RecallTypeEnum.COORD_RECALL || RecallMode == (int)SIM_RecallTypeEnum.COORD_MIN_RECALL)
                    {
                        // The collection is refilled only when it lacks the first item of the
                        // wanted set. Because the same static item instances are added each time,
                        // repeated calls leave an already correct collection untouched.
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
            }
        }

        /// <summary>
        /// Hook called by the base form to refresh dynamic combo lists; recall is the only one this
        /// presenter has.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            UpdateRecallComboValues();
        }

        /// <summary>
        /// Computes the lowest split the phase allows, used by PhasingEventHandler to reject
        /// smaller typed values. TimePlan must be non-null, since it is dereferenced without a
        /// check.
        /// </summary>
        public int GetMin(bool getForMinSplit)
        {
            // Returned when the phase is missing, so any parsed input passes the validator.
            const int DefMin = int.MinValue + 1;

            int wkmx = DefMin;
            TCPhase pthis;

            pthis = TimePlan.GetPhaseObject(ApproachId);
            if (pthis != null)
            {

                if (getForMinSplit)
                {
                    // Minimum green plus yellow and red. A pedestrian phase also needs walk plus
                    // flashing don't-walk plus yellow and red. For example, min green 7 with 4 of
                    // yellow and red gives 11, but walk 5 and don't-walk 10 raise the floor to 19.
                    wkmx = pthis.mPhaseMinGreen + pthis.PhaseYelPlusRedTime();
                    if (pthis.mIsPedestrianPhase)
                    {
                        wkmx = Math.Max(wkmx, pthis.mWalkTime + pthis.mFlashDontWalkTime + pthis.PhaseYelPlusRedTime());
                    }
                }
                else
                {
                    wkmx = pthis.mPhaseMinGreen + pthis.PhaseYelPlusRedTime();
                    // The maximum split also may not fall below the stored minimum split. For
                    // example, with the values above and fminSplit 25, the floor is 25.
                    wkmx = Math.Max(wkmx, (int)pthis.fminSplit);

                    if (pthis.mIsPedestrianPhase)
                    {
                        wkmx = Math.Max(wkmx, pthis.mWalkTime + pthis.mFlashDontWalkTime + pthis.PhaseYelPlusRedTime());
                    }
                }
            }
            return wkmx;
        }


    }
}
