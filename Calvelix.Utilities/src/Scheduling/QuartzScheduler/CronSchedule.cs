/*
 * Holds a time of day plus the weekdays it applies to, which TriggerFactory turns into a Quartz
 * cron trigger. ShiftBy can move that time and keeps the weekdays consistent when the shift
 * crosses midnight.
 */
using System;
using System.Linq;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public class CronSchedule
    {
        private readonly TimeSpan _day = TimeSpan.FromDays(1);
        
        public CronSchedule(int hour, int minute, DayOfWeek[] days)
        {
            Hour = hour;
            Minute = minute;
            Days = days;
        }
        
        /// <summary>
        /// Without explicit days the schedule covers every day of the week.
        /// </summary>
        public CronSchedule(int hour, int minute)
        {
            Hour = hour;
            Minute = minute;
            Days = new[]
            {
                DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday,
                DayOfWeek.Saturday, DayOfWeek.Sunday
            };
        }

        public int Hour { get; }
        public int Minute { get; }
        public DayOfWeek[] Days { get; }

        /// <summary>
        /// Adds the interval to Hour:Minute and rolls the day over when the sum leaves the 0–24h
        /// range. For example, 23:30 shifted by +1h gives 24:30, which becomes 00:30 with every day
        /// moved forward one (Saturday becomes Sunday). 00:15 shifted by −30min gives −00:15, which
        /// becomes 23:45 with every day moved back one. Seconds are dropped from the result.
        /// </summary>
        public CronSchedule ShiftBy(TimeSpan interval)
        {
            var direction = interval < TimeSpan.Zero ? Direction.Backward : Direction.Forward;
            var newInterval = new TimeSpan(Hour, Minute, 0) + interval;
            var newDays = Days;
            switch (direction)
            {
                case Direction.Forward:
                    if (newInterval >= _day)
                    {
                        newInterval -= _day;
                        newDays = Shift(Days, 1);
                    }

                    break;
                case Direction.Backward:
                    if (newInterval < TimeSpan.Zero)
                    {
                        newInterval += _day;
                        newDays = Shift(Days, 6);
                    }

                    break;
            }

            return new CronSchedule(newInterval.Hours, newInterval.Minutes, newDays);
        }

        /// <summary>
        /// DayOfWeek runs from Sunday=0 to Saturday=6, so adding 6 modulo 7 moves back one day
        /// without a negative remainder.
        /// </summary>
        private static DayOfWeek[] Shift(DayOfWeek[] days, int byDays)
        {
            return days.Select(d => (DayOfWeek) (((int) d + byDays) % 7)).ToArray();
        }

        private enum Direction
        {
            Forward,
            Backward
        }
    }
}
