/*
 * Immutable holder for three date and time format strings, each set once by the constructor and
 * exposed read-only.
 */
namespace Calvelix.Domain.Application;

public class TimeFormatOptions
{
    /// <summary>
    /// Arguments are stored as given, without null or format checks.
    /// </summary>
    public TimeFormatOptions(string monthDayYearDateFormat, string hourMinutesSecondsTimeFormat,
        string notificationCenterDateTimeFormat)
    {
        MonthDayYearDateFormat = monthDayYearDateFormat;
        HourMinutesSecondsTimeFormat = hourMinutesSecondsTimeFormat;
        NotificationCenterDateTimeFormat = notificationCenterDateTimeFormat;
    }

    public string MonthDayYearDateFormat { get; }
    public string HourMinutesSecondsTimeFormat { get; }
    public string NotificationCenterDateTimeFormat { get; }
}
