/*
 * Converts a DelayOption into a TimeSpan of fifteen minutes, one hour or one day.
 */
using System;
using System.ComponentModel;

namespace Calvelix.Domain.Antivirus
{
    public static class DelayOptionsExtensions
    {
        /// <summary>
        /// Any other value, such as a cast integer, throws InvalidEnumArgumentException carrying
        /// the raw number.
        /// </summary>
        public static TimeSpan ToTime(this DelayOption delayOption) => delayOption switch
        {
            DelayOption.FifteenMinutes => TimeSpan.FromMinutes(15),
            DelayOption.OneHour => TimeSpan.FromHours(1),
            DelayOption.OneDay => TimeSpan.FromDays(1),
            _ => throw new InvalidEnumArgumentException(nameof(delayOption), (int)delayOption, 
                delayOption.GetType()),
        };
    }
}
