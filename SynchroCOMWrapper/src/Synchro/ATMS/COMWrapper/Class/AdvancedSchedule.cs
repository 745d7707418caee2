/*
 * Chooses a plan number for a date from a set of schedules, each of which switches on some days of
 * the week, days of the month (1 to 31) and months. GetActionFromSchedule drops schedules with
 * nothing switched on and keeps those whose three categories all admit the date, where an empty
 * category admits every date. It then ranks the rest by how many days of that date's year they
 * would match. The schedule matching the fewest days wins; ties go to fewer days of month, then
 * fewer days of week, then fewer months. Its Plan value is returned, or 0 when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Synchro.ATMS.ControllerModel.SynchroIntegration;
using Synchro.ATMS.ControllerModel.Enum;

namespace Synchro.ATMS.COMWrapper.Class
{
    /// <summary>
    /// Has no fields; every method works only on its arguments, so one instance can serve any
    /// number of calls.
    /// </summary>
    public class AdvancedSchedule
    {
        /// <summary>
        /// Returns the Plan of the most specific schedule matching datetime. Example: for Monday 1
        /// January 2024, a schedule with only MON on matches 53 days of 2024. One with MON and JAN
        /// on matches 5 (1, 8, 15, 22 and 29 January), so the second wins. The time of day in
        /// datetime plays no part; only its year, month, day and weekday are read.
        /// </summary>
        public int GetActionFromSchedule(DateTime datetime, Adv_Schedule[] schedules)
        {
            var filteredSchedules = new List<Adv_Schedule>();

            // filter out any empty schedules
            foreach (var schedule in schedules) 
            {
                // A schedule with no day of week, day of month or month switched on would
                // otherwise pass every Included check below, since each treats an empty category
                // as matching all dates, and would match every day of the year.
                if (IsDayOfWeekEmpty(schedule) && IsDayOfMonthEmpty(schedule) && IsMonthOfYearEmpty(schedule))
                    continue; // skip empty schedules

                // All three categories must admit the date, so a schedule with MON and _15 on
                // matches only Mondays that fall on the 15th.
                if (IsDayOfWeekIncluded(schedule, datetime) &&
                    IsDayOfMonthIncluded(schedule, datetime) &&
                    IsMonthOfYearIncluded(schedule, datetime))
                {
                    filteredSchedules.Add(schedule);
                }
            }

            // Keyed by the count of qualifying days and sorted ascending, so the first key is the
            // narrowest schedule. Each count holds a single schedule, and a later schedule with
            // the same count must beat the held one to replace it.
            var rankedMatches = new SortedDictionary<int, Adv_Schedule>();

            foreach (var schedule in filteredSchedules)
            {
                // Counts over the whole calendar year of datetime, so the result is at least 1
                // here, because the schedule has already matched datetime itself.
                var numDaysMatching = GetNumberOfQualifyingDaysInSchedule(schedule, datetime);
                if (!rankedMatches.ContainsKey(numDaysMatching))
                {
                    rankedMatches.Add(numDaysMatching, schedule);
                    continue;
                }                

                // if we get here, there is a tie in the number of qualifying days
                // we need to break the tie.
                var other = rankedMatches[numDaysMatching];
                // Tie-break order: fewer days of month decides first, then fewer days of week,
                // then fewer months. When all three counts are equal, the schedule already held
                // for this count stays.
                var uniqueDayOfWeekSelectionCount = GetUniqueDOW(other);
                var uniqueMonthOfYearSelectionCount = GetUniqueMonths(other);
                var uniqueDayOfMonthSelectionCount = GetUniqueDOM(other);

                var uniqueDayOfWeekSelectionCount2 = GetUniqueDOW(schedule);
                var uniqueMonthOfYearSelectionCount2 = GetUniqueMonths(schedule);
                var uniqueDayOfMonthSelectionCount2 = GetUniqueDOM(schedule);

                if (uniqueDayOfMonthSelectionCount == uniqueDayOfMonthSelectionCount2) {
                    if (uniqueDayOfWeekSelectionCount == uniqueDayOfWeekSelectionCount2)
                    {
                        if (uniqueMonthOfYearSelectionCount != uniqueMonthOfYearSelectionCount2)
                        {
                            // when the months do not match, we compare the month of year, with fewer months winning.
                            if (uniqueMonthOfYearSelectionCount2 < uniqueMonthOfYearSelectionCount)
                            { 
                                // Remove comes before Add because SortedDictionary.Add throws on a
                                // key that is already present.
                                rankedMatches.Remove(numDaysMatching);
                                rankedMatches.Add(numDaysMatching, schedule);
                            }
                        }
                    }
                    else
                    {
                        // if the dow do not match, we compare the dow, with fewer dows winning.
                        if (uniqueDayOfWeekSelectionCount2 < uniqueDayOfWeekSelectionCount)
                        { 
                            rankedMatches.Remove(numDaysMatching);
                            rankedMatches.Add(numDaysMatching, schedule);
                        }
                    }
                }
                else
                { 
                    // if the dom do not match, we compare the dom, with fewer doms winning.
                    if (uniqueDayOfMonthSelectionCount2 < uniqueDayOfMonthSelectionCount)
                    {
                        rankedMatches.Remove(numDaysMatching);
                        rankedMatches.Add(numDaysMatching, schedule);
                    }
                }
            }

            // after filtering and ranking, the top candidate is the schedule with the fewest qualifying days in the year
            var keyCount = rankedMatches.Keys.Count;
            if (keyCount > 0)
            {
                // The first key of the ascending SortedDictionary is the smallest qualifying-day
                // count, i.e. the winner after tie-breaking.
                var key = rankedMatches.Keys.First();
                return rankedMatches[key].Plan.Value;
            }

            // If no schedules match the given date, return 0
            return 0;
        }

        /// <summary>
        /// Counts the days of month _01 to _31 set to On, from 0 to 31. It is used only to break
        /// ties in GetActionFromSchedule, where a smaller count is treated as more specific.
        /// </summary>
        private int GetUniqueDOM(Adv_Schedule schedule)
        {
            var countOfDaysSelected = 0;

            if (schedule._01 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._02 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._03 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._04 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._05 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._06 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._07 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._08 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._09 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._10 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._11 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._12 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._13 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._14 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._15 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._16 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._17 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._18 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._19 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._20 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._21 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._22 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._23 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._24 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._25 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._26 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._27 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._28 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._29 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._30 == Toggle.On)
                countOfDaysSelected++;
            if (schedule._31 == Toggle.On)
                countOfDaysSelected++;

            return countOfDaysSelected;
        }

        /// <summary>
        /// Counts the months set to On, from 0 to 12; this is the last tie-breaker in
        /// GetActionFromSchedule.
        /// </summary>
        private int GetUniqueMonths(Adv_Schedule schedule)
        {
            var countOfMonthsSelected = 0;

            if (schedule.JAN == Toggle.On)
                countOfMonthsSelected++;
            if (schedule.FEB == Toggle.On)
                countOfMonthsSelected++;
            if (schedule.MAR == Toggle.On)
                countOfMonthsSelected++;
            if (schedule.APR == Toggle.On)
                countOfMonthsSelected++;
            if (schedule.MAY == Toggle.On)
                countOfMonthsSelected++;
            if (schedule.JUN == Toggle.On)
                countOfMonthsSelected++;
            if (schedule.JUL == Toggle.On)
                countOfMonthsSelected++;
            if (schedule.AUG == Toggle.On)
                countOfMonthsSelected++;
            if (schedule.SEP == Toggle.On)
                countOfMonthsSelected++;
            if (schedule.OCT == Toggle.On)
                countOfMonthsSelected++;
            if (schedule.NOV == Toggle.On)
                countOfMonthsSelected++;
            if (schedule.DEC == Toggle.On)
                countOfMonthsSelected++;

            return countOfMonthsSelected;
        }

        /// <summary>
        /// Counts the days of week set to On, from 0 to 7; this is the tie-breaker used after the
        /// day-of-month count.
        /// </summary>
        private int GetUniqueDOW(Adv_Schedule schedule)
        {
            var countOfDaysSelected = 0;

            if (schedule.MON == Toggle.On)
                countOfDaysSelected++;
            if (schedule.TUE == Toggle.On)
                countOfDaysSelected++;
            if (schedule.WED == Toggle.On)
                countOfDaysSelected++;
            if (schedule.THU == Toggle.On)
                countOfDaysSelected++;
            if (schedule.FRI == Toggle.On)
                countOfDaysSelected++;
            if (schedule.SAT == Toggle.On)
                countOfDaysSelected++;
            if (schedule.SUN == Toggle.On)
                countOfDaysSelected++;

            return countOfDaysSelected;
        }

        /// <summary>
        /// True only when all seven days equal Toggle.Off, so any other value in one of them makes
        /// the category non-empty. In IsDayOfMonthEmpty, by contrast, only an On value makes the
        /// category non-empty.
        /// </summary>
        private bool IsDayOfWeekEmpty(Adv_Schedule schedule)
        {

            // Check if every day of the week is switched off
            if (schedule.MON == Toggle.Off &&
                schedule.TUE == Toggle.Off &&
                schedule.WED == Toggle.Off &&
                schedule.THU == Toggle.Off &&
                schedule.FRI == Toggle.Off &&
                schedule.SAT == Toggle.Off &&
                schedule.SUN == Toggle.Off)
                return true;

            return false;
        }

        /// <summary>
        /// An empty day-of-week category matches every date; otherwise the date's weekday must have
        /// its toggle On.
        /// </summary>
        private bool IsDayOfWeekIncluded(Adv_Schedule schedule, DateTime datetime)
        {

            if (IsDayOfWeekEmpty(schedule))
                return true;

            // Check if DayOfWeek matches one of the schedule's days of the week
            if (datetime.DayOfWeek == DayOfWeek.Monday && schedule.MON == Toggle.On)
                return true;
            if (datetime.DayOfWeek == DayOfWeek.Tuesday && schedule.TUE == Toggle.On)
                return true;
            if (datetime.DayOfWeek == DayOfWeek.Wednesday && schedule.WED == Toggle.On)
                return true;
            if (datetime.DayOfWeek == DayOfWeek.Thursday && schedule.THU == Toggle.On)
                return true;
            if (datetime.DayOfWeek == DayOfWeek.Friday && schedule.FRI == Toggle.On)
                return true;
            if (datetime.DayOfWeek == DayOfWeek.Saturday && schedule.SAT == Toggle.On)
                return true;
            if (datetime.DayOfWeek == DayOfWeek.Sunday && schedule.SUN == Toggle.On)
                return true;
            
            return false;
        }

        /// <summary>
        /// Follows the same rule as IsDayOfWeekEmpty: each of the twelve months must equal
        /// Toggle.Off for the category to count as empty.
        /// </summary>
        private bool IsMonthOfYearEmpty(Adv_Schedule schedule)
        {

            // Check if every month of the year is switched off
            if (schedule.JAN == Toggle.Off &&
                schedule.FEB == Toggle.Off &&
                schedule.MAR == Toggle.Off &&
                schedule.APR == Toggle.Off &&
                schedule.MAY == Toggle.Off &&
                schedule.JUN == Toggle.Off &&
                schedule.JUL == Toggle.Off &&
                schedule.AUG == Toggle.Off &&
                schedule.SEP == Toggle.Off &&
                schedule.OCT == Toggle.Off &&
                schedule.NOV == Toggle.Off &&
                schedule.DEC == Toggle.Off)
                return true;

            return false;
        }

        /// <summary>
        /// Uses DateTime.Month, 1 for January through 12 for December, to pick the month toggle; an
        /// empty month category admits every month.
        /// </summary>
        private bool IsMonthOfYearIncluded(Adv_Schedule schedule, DateTime datetime)
        {
            if (IsMonthOfYearEmpty(schedule))
                return true;

            // Check if the month of the year is one of the selected months
            
            if (datetime.Month == 1 && schedule.JAN == Toggle.On)
                return true;
            if (datetime.Month == 2 && schedule.FEB == Toggle.On)
                return true;
            if (datetime.Month == 3 && schedule.MAR == Toggle.On)
                return true;
            if (datetime.Month == 4 && schedule.APR == Toggle.On)
                return true;
            if (datetime.Month == 5 && schedule.MAY == Toggle.On)
                return true;
            if (datetime.Month == 6 && schedule.JUN == Toggle.On)
                return true;
            if (datetime.Month == 7 && schedule.JUL == Toggle.On)
                return true;
            if (datetime.Month == 8 && schedule.AUG == Toggle.On)
                return true;
            if (datetime.Month == 9 && schedule.SEP == Toggle.On)
                return true;
            if (datetime.Month == 10 && schedule.OCT == Toggle.On)
                return true;
            if (datetime.Month == 11 && schedule.NOV == Toggle.On)
                return true;
            if (datetime.Month == 12 && schedule.DEC == Toggle.On)
                return true;
            
            return false;
        }

        /// <summary>
        /// Reads properties _01 to _31 by name through reflection, so Adv_Schedule must expose
        /// public properties with exactly those names. GetProperty returns null for a missing name,
        /// and calling GetValue on that would throw. The method returns true when none of them
        /// holds On, and a null value counts as not On. The loop stops at the first On found.
        /// </summary>
        private bool IsDayOfMonthEmpty(Adv_Schedule schedule)
        {
            bool foundActive = false;

            // Iterate through all day of month properties to find any active day
            for (int day = 1; day <= 31; day++)
            {

                // Build the property name suffix from the day (e.g., "01", "02", ...)
                string dayOfMonthKey = day.ToString("00");

                // Use reflection to get the property value by name
                var value = (Toggle?)schedule.GetType().GetProperty("_" + dayOfMonthKey).GetValue(schedule);

                // Check if the property is active (Toggle.On)
                if (value == Toggle.On)
                {
                    foundActive = true;
                    break;
                }
            }

            if (!foundActive)
                return true;

            return false;
        }

        /// <summary>
        /// Example: for 15 March with only _15 and _31 on, the loop reaches day 15 and returns
        /// true; for 30 April it finds no match and returns false. A schedule selecting only day 31
        /// never matches February or a 30-day month.
        /// </summary>
        private bool IsDayOfMonthIncluded(Adv_Schedule schedule, DateTime datetime)
        {
            // An empty day-of-month category admits every date, as in the other two Included
            // methods.
            if (IsDayOfMonthEmpty(schedule))
                return true;

            // Iterate through all day of month properties to check if the specified date is active
            for (int day = 1; day <= 31; day++)
            {
                // Build the property name suffix from the day (e.g., "01", "02", ...)
                string dayOfMonthKey = day.ToString("00");

                // Use reflection to get the property value by name
                var value = (Toggle?)schedule.GetType().GetProperty("_" + dayOfMonthKey).GetValue(schedule);

                // Check if the property matches the day of the month and is active (Toggle.On)
                if (datetime.Day == day && value == Toggle.On)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks every date from 1 January to 31 December of datetime's year, 365 or 366 dates, and
        /// counts those passing all three Included checks; only the year of datetime is used. Each
        /// date costs up to two reflection scans of 31 properties, and this runs once for every
        /// matching schedule on each call of GetActionFromSchedule. Example for 2024: MON and JAN
        /// on gives 5, while _31 alone gives 7, one for each 31-day month.
        /// </summary>
        private int GetNumberOfQualifyingDaysInSchedule(Adv_Schedule schedule, DateTime datetime) 
        {
            int qualifyingDays = 0;
            DateTime startDate = new DateTime(datetime.Year, 1, 1);
            DateTime endDate = new DateTime(datetime.Year, 12, 31);

            for (DateTime date = startDate; date <= endDate; date = date.AddDays(1))
            {
				bool isDayOfMonth = IsDayOfMonthIncluded(schedule, date);
                bool isInMonthOfYear = IsMonthOfYearIncluded(schedule, date);
                bool isInDayOfWeek = IsDayOfWeekIncluded(schedule, date);

                // This is the same three-way test as the filter in GetActionFromSchedule, so the
                // count follows the same rules that admitted the schedule.
                if (isDayOfMonth && isInMonthOfYear && isInDayOfWeek)
                {
                    qualifyingDays++;
                }
            }

            return qualifyingDays;
        }
    }
}
