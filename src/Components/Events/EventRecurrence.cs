using System;
using System.Collections.Generic;

namespace EvriRen.Modules.LanraVexNews.Events
{
    // the occurrences of a recurring event, computed from its rule in portal time.
    // Week days are numbered 1 (Sunday) to 7 (Saturday); "the n-th week day" takes 5 as the last one of the month.
    internal static class EventRecurrence
    {
        // start times of the occurrences on or after the event's start (ArticleEvent.StartDate, portal time);
        // the series ends after EndsAfterOccurrences, on endByDate (portal time), or, when it never ends, a year after the later of its start and now
        public static List<DateTime> GetOccurrences(ArticleEvent articleEvent, DateTime? endByDate, DateTime now)
        {
            DateTime start = articleEvent.StartDate;
            int maxCount = int.MaxValue;
            DateTime lastDay = (start > now ? start : now).AddYears(1).Date;

            if (articleEvent.RecurringEndType == (byte)EventRecurringEndType.OccurreneceCount)
            {
                maxCount = Math.Max(articleEvent.EndsAfterOccurrences, 1);
                lastDay = DateTime.MaxValue.Date;
            }
            else if (articleEvent.RecurringEndType == (byte)EventRecurringEndType.TillDate)
            {
                lastDay = (endByDate ?? start.AddYears(1)).Date;
            }

            var occurrences = new List<DateTime>();
            for (int period = 0; occurrences.Count < maxCount; period++)
            {
                foreach (DateTime day in DaysOfPeriod(articleEvent, start.Date, period))
                {
                    if (day > lastDay)
                    {
                        return occurrences;
                    }
                    if (day >= start.Date)
                    {
                        occurrences.Add(day + start.TimeOfDay);
                        if (occurrences.Count == maxCount)
                        {
                            break;
                        }
                    }
                }
            }
            return occurrences;
        }

        // the days, in order, that the rule picks in its period-th period (day, weeks, months or years) from the start
        static List<DateTime> DaysOfPeriod(ArticleEvent e, DateTime start, int period)
        {
            var days = new List<DateTime>();
            switch (e.RecurringType)
            {
                case EventRecurringType.Daily:
                    days.Add(start.AddDays((double)period * Math.Max(e.RecurringDay, 1)));
                    break;

                case EventRecurringType.Weekly:
                    DateTime weekStart = start.AddDays(-(int)start.DayOfWeek).AddDays(7.0 * period * Math.Max(e.RecurringWeek, 1));
                    for (int weekDay = 1; weekDay <= 7; weekDay++)
                    {
                        if ((e.RecurringWeekDays ?? "").IndexOf(weekDay.ToString()) >= 0)
                        {
                            days.Add(weekStart.AddDays(weekDay - 1));
                        }
                    }
                    if (days.Count == 0)
                    {
                        days.Add(weekStart.AddDays((int)start.DayOfWeek));
                    }
                    break;

                case EventRecurringType.Monthly:
                    DateTime month = new DateTime(start.Year, start.Month, 1).AddMonths(period * Math.Max(e.RecurringMonth, 1));
                    if (e.RecurringMonthType == (byte)MonthRecurringType.MonthlyType1)
                    {
                        days.Add(NthWeekDay(month, e.RecurringMonthDay, e.RecurringMonthDayOfWeek));
                    }
                    else
                    {
                        days.Add(DayOfMonth(month, e.RecurringMonthDay));
                    }
                    break;

                case EventRecurringType.Yearly:
                    DateTime yearMonth = new DateTime(start.Year + period * Math.Max(e.RecurringYear, 1), Math.Min(Math.Max((int)e.RecurringYearMonth, 1), 12), 1);
                    if (e.RecurringYearType == (byte)YearRecurringType.YearlyType1)
                    {
                        days.Add(DayOfMonth(yearMonth, e.RecurringYearMonthDay));
                    }
                    else
                    {
                        days.Add(NthWeekDay(yearMonth, e.RecurringYearMonthDay, e.RecurringYearDayOfWeek));
                    }
                    break;
            }
            return days;
        }

        // day of the month, the month's last day when it is shorter
        static DateTime DayOfMonth(DateTime month, int day)
        {
            return month.AddDays(Math.Min(Math.Max(day, 1), DateTime.DaysInMonth(month.Year, month.Month)) - 1);
        }

        // the n-th (1-4, 5 the last) week day (1 Sunday - 7 Saturday) of the month
        static DateTime NthWeekDay(DateTime month, int n, int weekDay)
        {
            int dayOfWeek = Math.Min(Math.Max(weekDay, 1), 7) - 1;
            DateTime first = month.AddDays((dayOfWeek - (int)month.DayOfWeek + 7) % 7);
            if (n >= 5)
            {
                DateTime fifth = first.AddDays(28);
                return fifth.Month == month.Month ? fifth : first.AddDays(21);
            }
            return first.AddDays(7 * (Math.Max(n, 1) - 1));
        }
    }
}
