namespace SynchroStudio.SimTraffic.ViewModels
{
    // An interval's column of TParamWnd's intervals grid (declared nowhere): the column is the scheduler's interval
    // ColumnId (the last column, one past the intervals, adds a new one); TParamWnd reads the interval itself from
    // SimSchedulerModel.gScheduler.mScheduledIntervals.
    public class IntervalViewModel : SimParamsViewModel
    {
    }
}
