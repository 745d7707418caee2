/*
 * Wraps a Day_Plan so that day plans can be sorted by their start time, with a missing hour or
 * minute counted as 0.
 */
using Synchro.ATMS.ControllerModel.SynchroIntegration;
using System;

namespace Synchro.ATMS.COMWrapper.Class
{
    internal class SortedDayPlan : IComparable<SortedDayPlan>
    {
        public Day_Plan dayplan = null;

        public SortedDayPlan(Day_Plan dayplan)
        {
            this.dayplan = dayplan;
        }

        /// <summary>
        /// Turns each start time into hour * 100 + minute, so 7:05 gives 705 and 13:30 gives 1330.
        /// The result 705 - 1330 = -625 is negative, which puts 7:05 first.
        /// </summary>
        public int CompareTo(SortedDayPlan other)
        {
            int thisStartTime;
            int hour;
            int minute;

            hour = this.dayplan.Hour.HasValue ? this.dayplan.Hour.Value : 0;
            minute = dayplan.Minute.HasValue ? dayplan.Minute.Value : 0;
            thisStartTime = hour * 100 + minute;

            int otherStartTime;
            int otherhour;
            int otherminute;

            otherhour = other.dayplan.Hour.HasValue ? other.dayplan.Hour.Value : 0;
            otherminute = other.dayplan.Minute.HasValue ? other.dayplan.Minute.Value : 0;
            otherStartTime = otherhour * 100 + otherminute;

            return thisStartTime - otherStartTime;
        }
    }
}
