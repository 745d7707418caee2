/*
 * Backs a property form for one signal phase: each timing, actuation, pedestrian and option
 * property reads a field of the phase object that the node's time plan returns for the current
 * ApproachId, and falls back to 0 or false when there is no plan or no phase. Every setter first
 * asks CheckTimingsLocked, which logs an error and drops the edit if the plan is locked; otherwise
 * it writes through SetPhaseData with an ePhItem code and raises NotifyPropertyChanged. That
 * override refreshes the movement icons, only when the node or approach has changed, before the
 * base notification runs. UpdateRecallComboValues switches the recall list between plain and
 * coordinated choices, and UpdateGr fills the Gr strings from actuated green percentiles.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Shapes;
using CommonExceptionsUnit;
using ErrorLogFrm;
using GrapHelpUnit;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using SynNodeSUnit;
using SynPhasesUnit;
using SynSplitPicUnit;
using SynTimePlansUnit;

#endregion

namespace SynPhaseWindFrm
{
    public class PhasingViewModel : PropFormViewModel
    {
        /// <summary>
        /// Filled in place by UpdateIcons through GetPhasePicGeometries and never replaced, so a
        /// view bound to MovementIcons keeps seeing the same observable instance.
        /// </summary>
        private IList<Shape> _movementIcons = new ObservableCollection<Shape>();

        /// <summary>
        /// Five display slots written by UpdateGr for indexes Gr90Index..Gr10Index; they start as
        /// empty strings, so bound text shows blanks until UpdateGr has run for a phase.
        /// </summary>
        private ObservableCollection<string> _gr = new ObservableCollection<string>
        {
            "",
            "",
            "",
            "",
            ""
        };

        /// <summary>
        /// Shared by all instances; each Name is looked up in RecallStrings by the enum's integer,
        /// and each Value is that same integer, so the combo hands RecallMode's setter a raw
        /// SIM_RecallTypeEnum value.
        /// </summary>
        private static List<ComboBoxStringItem> RecallTypes = new List<ComboBoxStringItem>()
        {
            new ComboBoxStringItem()
            {
                Name = PhaseUnitUnit.RecallStrings[(int) SIM_RecallTypeEnum.NO_RECALL],
                Value = (int) SIM_RecallTypeEnum.NO_RECALL
            },
            new ComboBoxStringItem()
            {
                Name = PhaseUnitUnit.RecallStrings[(int) SIM_RecallTypeEnum.MAX_RECALL],
                Value = (int) SIM_RecallTypeEnum.MAX_RECALL
            },
            new ComboBoxStringItem()
            {
                Name = PhaseUnitUnit.RecallStrings[(int) SIM_RecallTypeEnum.MIN_RECALL],
                Value = (int) SIM_RecallTypeEnum.MIN_RECALL
            },
            new ComboBoxStringItem()
            {
                Name = PhaseUnitUnit.RecallStrings[(int) SIM_RecallTypeEnum.PED_RECALL],
                Value = (int) SIM_RecallTypeEnum.PED_RECALL
            }
        };

        /// <summary>
        /// The two choices offered instead of RecallTypes when RecallMode reports a coordinated
        /// recall; same Name and Value scheme.
        /// </summary>
        private static List<ComboBoxStringItem> CoordinatedRecallTypes = new List<ComboBoxStringItem>()
        {
            new ComboBoxStringItem()
            {
                Name = PhaseUnitUnit.RecallStrings[(int) SIM_RecallTypeEnum.COORD_MAX],
                Value = (int) SIM_RecallTypeEnum.COORD_MAX
            },
            new ComboBoxStringItem()
            {
                Name = PhaseUnitUnit.RecallStrings[(int) SIM_RecallTypeEnum.COORD_FORCE],
                Value = (int) SIM_RecallTypeEnum.COORD_FORCE
            }
        };

        /// <summary>
        /// Null whenever Node is not a TSSignal.
        /// </summary>
        public TSSignal SignalNode => Node as TSSignal;

        /// <summary>
        /// _oldNode and _oldApproachId record the pair for which icons were last built; UpdateIcons
        /// compares against them to skip rebuilding.
        /// </summary>
        private TCNode _oldNode;
        private int _oldApproachId;

        public IList<Shape> MovementIcons
        {
            get { return _movementIcons; }
        }

        public TSTimePlan TimePlan
        {
            // Looked up again on every access, so all properties follow the current Node; null
            // when there is no node or its plan is not a TSTimePlan.
            get { return Node?.GetTimePlan() as TSTimePlan; }
        }

        #region general

        #region MinGreen

        /// <summary>
        /// Pattern shared by the numeric and flag properties below: the getter returns one field of
        /// the phase for ApproachId, or 0/false without a plan or phase; the setter writes that
        /// field through SetPhaseData under the matching ePhItem code.
        /// </summary>
        public int MinGreen
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.mPhaseMinGreen;
                }

                return 0;
            }
            set
            {
                // Checked before any lookup, so on a locked plan the edit is rejected, an error is
                // logged and no change notification is raised, leaving the bound control to be
                // refreshed by other means.
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itMinGreen, false);
                        // Raised only after a successful write; this also triggers UpdateIcons
                        // through the override at the end of the class.
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region MinSplit

        /// <summary>
        /// Same read/write pattern as MinGreen, on fminSplit and itMinSplit.
        /// </summary>
        public int MinSplit
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.fminSplit;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itMinSplit, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region MaxSplit

        /// <summary>
        /// Same pattern, on fmaxSplit and itmaxSplit.
        /// </summary>
        public int MaxSplit
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.fmaxSplit;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itmaxSplit, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region Yellow

        /// <summary>
        /// Same pattern, on mPhaseYellowTime and ityellowTime.
        /// </summary>
        public int Yellow
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.mPhaseYellowTime;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.ityellowTime, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region AllRed

        /// <summary>
        /// Same pattern, on mPhaseAllRedtime and itAllRedTime.
        /// </summary>
        public int AllRed
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.mPhaseAllRedtime;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itAllRedTime, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region Lagging

        public bool Lagging
        {
            get
            {
                // Lagging is only reported when the phase has a swap partner:
                // SwappedPositionPhaseId must be nonzero and that id's slot in mTimePlanPhases
                // must be filled; otherwise the getter returns false regardless of GetLagging.
                if (TimePlan != null && TimePlan.SwappedPositionPhaseId(ApproachId) != 0 &&
                    TimePlan.timePlanScenario.mTimePlanPhases[TimePlan.SwappedPositionPhaseId(ApproachId)] != null)
                {
                    return TimePlan.GetLagging(ApproachId);
                }

                return false;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        // The setter has no partner check; the bool is stored as 1 or 0 through
                        // Convert.ToInt32.
                        tsPhase.SetPhaseData(Convert.ToInt32(value), ePhItem.itLagging, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region Swap

        public bool Swap
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    // Same partner condition as Lagging, so fSwappable is shown as false for a
                    // phase with no populated swap partner even if the field is set.
                    if (tsPhase != null && TimePlan.SwappedPositionPhaseId(ApproachId) != 0 &&
                        TimePlan.timePlanScenario.mTimePlanPhases[TimePlan.SwappedPositionPhaseId(ApproachId)] != null)
                        return tsPhase.fSwappable;
                }

                return false;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                
                
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(Convert.ToInt32(value), ePhItem.itSwappable, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #endregion

        #region actuations

        #region PhaseWeightDelay

        /// <summary>
        /// Same pattern, on mPhaseWeightDelay and itPhaseWeightDelay.
        /// </summary>
        public int PhaseWeightDelay
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.mPhaseWeightDelay;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itPhaseWeightDelay, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region MaxExt

        /// <summary>
        /// The property name differs from the fields it maps to: reads mVehicleExtension10, writes
        /// itMaxExt10; keep the two in step when changing either.
        /// </summary>
        public int MaxExt
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.mVehicleExtension10;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itMaxExt10, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region MinExt

        /// <summary>
        /// Likewise reads mMinimumGap10 and writes itMinExt10, despite the MinExt name.
        /// </summary>
        public int MinExt
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.mMinimumGap10;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itMinExt10, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region TimeBefore

        /// <summary>
        /// Same pattern, on mTimeBeforeReduce and itTimeBeforeReduce.
        /// </summary>
        public int TimeBefore
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.mTimeBeforeReduce;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itTimeBeforeReduce, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region TimeTo

        /// <summary>
        /// Same pattern, on mTimeToReduce and itTimeToReduce.
        /// </summary>
        public int TimeTo
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.mTimeToReduce;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itTimeToReduce, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region RecallMode

        public int RecallMode
        {
            get
            {
                if (TimePlan != null)
                {
                    TCPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        // When the plan's recall for this approach is COORD_MAX or any value
                        // ordered after it, the phase's own mPhaseRecall is mapped to one of the
                        // two coordinated choices instead of being returned directly.
                        if (TimePlan.GetRecall(ApproachId) >= SIM_RecallTypeEnum.COORD_MAX)
                        {
                            // Example: plan recall coordinated and mPhaseRecall MIN_RECALL gives
                            // COORD_FORCE; plan recall coordinated and mPhaseRecall MAX_RECALL
                            // gives COORD_MAX; plan recall not coordinated gives mPhaseRecall as
                            // is.
                            if (tsPhase.mPhaseRecall == SIM_RecallTypeEnum.MIN_RECALL)
                                return (int) SIM_RecallTypeEnum.COORD_FORCE;

                            return (int) SIM_RecallTypeEnum.COORD_MAX;
                        }
                        
                        return (int) tsPhase.mPhaseRecall;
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
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        // value is the Value of the chosen combo item, i.e. a SIM_RecallTypeEnum
                        // integer from RecallTypes or CoordinatedRecallTypes.
                        tsPhase.SetPhaseData(value, ePhItem.itRecall, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilt in place by UpdateRecallComboValues so bindings to RecallComboValues stay
        /// attached to one collection.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _recallComboValues = new ObservableCollection<ComboBoxStringItem>();
        public ObservableCollection<ComboBoxStringItem> RecallComboValues
        {
            get
            {
                return _recallComboValues;
            }
        }

        #endregion
        
        #endregion
        
        #region pedestrian

        #region PedPhase

        /// <summary>
        /// Same pattern, on mIsPedestrianPhase and itPedPhase, stored as 1 or 0.
        /// </summary>
        public bool PedPhase
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.mIsPedestrianPhase;
                }

                return false;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(Convert.ToInt32(value), ePhItem.itPedPhase, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region Walk

        public int Walk
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    // Reports 0 unless PedPhase is on, even if mWalkTime holds a value; the setter
                    // writes regardless of PedPhase, so an edit made while PedPhase is off reads
                    // back as 0.
                    if (tsPhase != null && tsPhase.mIsPedestrianPhase)
                        return tsPhase.mWalkTime;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itWalkTime, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region DontWalk

        public int DontWalk
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    // Same PedPhase gate as Walk, on mFlashDontWalkTime and itDontWalkTime.
                    if (tsPhase != null && tsPhase.mIsPedestrianPhase)
                        return tsPhase.mFlashDontWalkTime;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itDontWalkTime, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region Peds

        public int Peds
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    // Same PedPhase gate as Walk, on nNumPeds and itNumPeds.
                    if (tsPhase != null && tsPhase.mIsPedestrianPhase)
                        return tsPhase.nNumPeds;
                }

                return 0;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;


                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(value, ePhItem.itNumPeds, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #endregion
        
        #region options

        #region DualEntry

        /// <summary>
        /// Same pattern, on mPhaseDualEntry and itDualEntry, stored as 1 or 0.
        /// </summary>
        public bool DualEntry
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.mPhaseDualEntry;
                }

                return false;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(Convert.ToInt32(value), ePhItem.itDualEntry, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #region InhibitMax

        /// <summary>
        /// Same pattern, on mPhaseInhibitMax and itInhibitMax, stored as 1 or 0.
        /// </summary>
        public bool InhibitMax
        {
            get
            {
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                        return tsPhase.mPhaseInhibitMax;
                }

                return false;
            }
            set
            {
                if (CheckTimingsLocked())
                    return;
                
                if (TimePlan != null)
                {
                    TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                    if (tsPhase != null)
                    {
                        tsPhase.SetPhaseData(Convert.ToInt32(value), ePhItem.itInhibitMax, false);
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        #endregion

        #endregion
        
        #region splits
        
        public ObservableCollection<string> Gr
        {
            get { return _gr; }
        }

        /// <summary>
        /// Returns true, and logs under "Phasing", only when a plan exists and mTimePlanIsLocked is
        /// set; with no node or plan it returns false and setters go on to their own null checks.
        /// </summary>
        private bool CheckTimingsLocked()
        {
            // Reads the plan untyped, so the lock applies even when the plan is not a TSTimePlan
            // and the TimePlan property would be null.
            var timePlan = Node?.GetTimePlan();
            bool isLocked = timePlan != null && timePlan.timePlanScenario.mTimePlanIsLocked;
            if (isLocked)
                ErrorLogFrmUnit.AddError("Phasing", "Timings locked, value can't be changed");

            return isLocked;
        }
        
        /// <summary>
        /// Picks the list from the current RecallMode and rebuilds the collection only when the
        /// first item of the wanted list is missing, so repeated calls in the same mode leave the
        /// items, and the combo's selection, untouched.
        /// </summary>
        public void UpdateRecallComboValues()
        {
            // With no plan or no phase nothing happens, so the list from the previous phase stays.
            if (TimePlan != null
                && TimePlan.GetPhaseObject(ApproachId) != null)
            {
                // Example: a phase moved from MAX_RECALL to a coordinated plan reads COORD_MAX,
                // the collection lacks CoordinatedRecallTypes[0], so it is cleared and refilled
                // with the two coordinated items.
                if (RecallMode == (int) SIM_RecallTypeEnum.COORD_MAX || 
                    RecallMode == (int) SIM_RecallTypeEnum.COORD_FORCE)
                {
                    if (!_recallComboValues.Contains(CoordinatedRecallTypes[0]))
                    {
                        _recallComboValues.Clear();
                        foreach (ComboBoxStringItem action in CoordinatedRecallTypes)
                            _recallComboValues.Add(action);
                    }
                }
                else
                {
                    if (!_recallComboValues.Contains(RecallTypes[0]))
                    {
                        _recallComboValues.Clear();
                        foreach (ComboBoxStringItem action in RecallTypes)
                            _recallComboValues.Add(action);
                    }
                }
            }
        }
        
        public void UpdateGr()
        {
            if (TimePlan != null)
            {
                TSPhase tsPhase = TimePlan.GetPhaseObject(ApproachId);
                if (tsPhase == null)
                    return;

                try
                {
                    // Writes _gr[i] for each index from Gr90Index to Gr10Index, so that range must
                    // stay within the five slots of _gr.
                    for (int i = SynPhaseWindFrmUnit.Gr90Index; i <= SynPhaseWindFrmUnit.Gr10Index; i++)
                    {
                        // Index i maps to percentile 5 - i, so rising indexes walk the percentiles
                        // downward.
                        SIM_ActuatedPercentile ActuatedPercentile = (SIM_ActuatedPercentile) (5 - i);
                        // Adding 5 before integer division by 10 rounds to the nearest ten, half
                        // up, for non-negative values: 237 becomes 24, 234 becomes 23.
                        int x = (tsPhase.GetActGreen(ActuatedPercentile) + 5) / 10;
                        // Each slot becomes the rounded green followed by the TermCodes2 text for
                        // that percentile's termination code.
                        _gr[i] = GrapHelpUnitUnit.dStr(x) + " " +
                                 SynPhaseWindFrmUnit.TermCodes2[(int) tsPhase.actinfo[(int) ActuatedPercentile].tcTermCode];
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the loop is passed on as a critical exception; slots
                    // written before the failure keep their new text.
                    CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "TPhaseWnd.UpdateGr",
                        TExceptionLevel.elCritical, "Main");
                }
            }
        }

        #endregion

        #region icons

        public void UpdateIcons()
        {
            // Icons are keyed on the node reference and approach only, so timing edits that reach
            // NotifyPropertyChanged do not rebuild them.
            if (!ReferenceEquals(_oldNode, Node) ||
                _oldApproachId != ApproachId)
            {
                _oldNode = Node;
                _oldApproachId = ApproachId;
                // Tries the node's own id first and retries with id 0 when that returns false;
                // with Node null the new state is recorded but the collection is left untouched.
                if (Node != null &&
                    !SynSplitPicUnitUnit.GetPhasePicGeometries(TimePlan, Node.mNodeId, ApproachId, _movementIcons, true))
                    SynSplitPicUnitUnit.GetPhasePicGeometries(TimePlan, 0, ApproachId, _movementIcons, true);
            }
        }

        #endregion
        
        /// <summary>
        /// The recall list is the only dynamic combo this form refreshes.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            UpdateRecallComboValues();
        }

        public override void NotifyPropertyChanged()
        {
            // Runs before the base notification so bound views see icons for the current node and
            // approach; every successful setter passes through here.
            UpdateIcons();
            base.NotifyPropertyChanged();
        }
    }
}
