using System.Collections.ObjectModel;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.ViewModels
{
    // An interval's column of TParamWnd's intervals grid: the column is the scheduler's interval ColumnId (the last
    // column, one past the intervals, adds a new one); TParamWnd reads the interval itself from
    // SimSchedulerModel.gScheduler.mScheduledIntervals. The interval's timing plan and data start time are chosen
    // from what the data access window found in the UTDF timing and volume data (TParamWnd.UpdateCombos): the plan
    // IDs (PlanList) and the data start times in minutes after midnight (TimeList), shown as HHMM.
    public class IntervalViewModel : SimParamsViewModel
    {
        /// <summary>
        /// Setting PlanList or TimeList does not refresh the combos; call the matching Update
        /// method afterwards.
        /// </summary>
        public TStringList PlanList { get; set; }

        public TIntegerValuesList TimeList { get; set; }

        public ObservableCollection<string> TimePlanIDComboValues { get; } = new ObservableCollection<string>();

        public ObservableCollection<string> DataStartTimeComboValues { get; } = new ObservableCollection<string>();

        public void UpdateTimePlanIDComboValues()
        {
            // Cleared before the null check, so a null list leaves the combo empty rather than
            // holding old entries.
            TimePlanIDComboValues.Clear();
            if (PlanList == null)
            {
                return;
            }
            for (int i = 0; i <= PlanList.Count - 1; i++)
            {
                TimePlanIDComboValues.Add(PlanList.Get(i));
            }
        }

        public void UpdateDataStartTimeComboValues()
        {
            DataStartTimeComboValues.Clear();
            if (TimeList == null)
            {
                return;
            }
            for (int i = 0; i <= TimeList.Len() - 1; i++)
            {
                // Each value is in minutes after midnight, e.g. 450 is 7:30, shown in HHMM form.
                DataStartTimeComboValues.Add(GrapHelpUnitUnit.FormatTimeEx(TimeList.GetListIntegerValue(i)));
            }
        }
    }
}
