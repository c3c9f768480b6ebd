/*
 * Converts a PauseOptions value into a TimeSpan of ten minutes, fifteen minutes or one hour.
 */
using System;
using System.ComponentModel;

namespace Calvelix.Domain.Antivirus
{
    public static class PauseOptionsExtensions
    {
        /// <summary>
        /// Any other value, such as a cast integer, throws InvalidEnumArgumentException carrying
        /// the raw number.
        /// </summary>
        public static TimeSpan ToTime(this PauseOptions pauseOption) => pauseOption switch
        {
            PauseOptions.TenMinutes => TimeSpan.FromMinutes(10),
            PauseOptions.FifteenMinutes => TimeSpan.FromMinutes(15),
            PauseOptions.OneHour => TimeSpan.FromHours(1),
            _ => throw new InvalidEnumArgumentException(nameof(pauseOption), (int)pauseOption, 
                pauseOption.GetType()),
        };
    }
}
