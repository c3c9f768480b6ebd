/*
 * Turns values into short text labels: booleans become On or Off, pause options become duration
 * labels, and time spans become whole hours or whole minutes.
 */
using System;
using Calvelix.Domain.Antivirus;

namespace TelleRen.Common.Analytics;

public static class LabelExtensions
{
    private static readonly TimeSpan _oneHour = TimeSpan.FromHours(1);

    public static string ToOnOff(this bool value)
        => value ? "On" : "Off";

    public static string ToLabel(this PauseOptions pauseOption)
    {
        // Any pause option not named here maps to an empty string.
        return pauseOption switch
        {
            PauseOptions.TenMinutes => "10min",
            PauseOptions.OneHour => "1hour",
            PauseOptions.Unpaused => "Off",
            _ => string.Empty
        };
    }

    public static string ToLabel(this TimeSpan time)
    {
        // Truncates rather than rounds: 90 minutes gives "1hour" and 59.9 minutes gives "59min".
        return time >= _oneHour ? $"{(int)time.TotalHours}hour" : $"{(int)time.TotalMinutes}min";
    }
}
