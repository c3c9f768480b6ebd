/*
 * Holds an hour, a minute and a set of weekdays for a schedule, unvalidated; the days array is
 * kept as passed and Days returns that same array.
 */
using System;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public class CronSchedule
    {
        private readonly int _hour;
        private readonly int _minute;
        private readonly DayOfWeek[] _days;

        public CronSchedule(int hour, int minute, DayOfWeek[] days)
        {
            _hour = hour;
            _minute = minute;
            _days = days;
        }
        
        public int Hour => _hour;
        
        public int Minute => _minute;
        
        public DayOfWeek[] Days => _days;
    }
}
