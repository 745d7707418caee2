using System;
using tw.DataContract.SynchroIntegration;

namespace SynchroCOMWrapper.Class
{
    /// <summary>
    /// This class helps with sorting the day plans in the ATMS to Synchro and Synchro to ATMS functionality, making
    /// sure the day plans are sorted by both hour and minute.
    /// </summary>
    class SortedDayPlan : IComparable<SortedDayPlan>
    {
        public Day_Plan dayplan;
        public SortedDayPlan(Day_Plan dayplan)
        {
            this.dayplan = dayplan;
        }

        /// <summary>
        /// Orders plans by an HHMM key, where a missing Hour or Minute counts as 0. For example,
        /// 7:30 gives 730 and 13:05 gives 1305; the difference of -575 sorts 7:30 first. Only the
        /// sign matters.
        /// </summary>
        public int CompareTo(SortedDayPlan other)
        {
            int hour = (this.dayplan.Hour.HasValue ? (int)this.dayplan.Hour : 0);
            int minute = (this.dayplan.Minute.HasValue ? (int)this.dayplan.Minute : 0);
            int meTime = (hour * 100) + (minute);
            int itsHour = (other.dayplan.Hour.HasValue ? (int)other.dayplan.Hour : 0);
            int itsMinute = (other.dayplan.Minute.HasValue ? (int)other.dayplan.Minute : 0);
            int itsTime = (itsHour * 100) + (itsMinute);
            return meTime - itsTime;
        }
    }
}
