/*
 * Settings snapshot for state tracking, holding the crash-report opt-in and the available
 * cultures.
 */
using Calvelix.Common.StateTracking;
using System.Collections.Generic;
using System.Globalization;


namespace Calvelix.Settings.StateTrackers.States
{
    public record AppSettingsState : IState
    {
        public required bool SendCrashReportsEnabled { get; init; }
        /// <summary>
        /// Record equality compares this list by reference, not by its contents.
        /// </summary>
        public required  List<CultureInfo> AvailableCultures { get; init; }
    }
}
