/*
 * Converts elapsed durations into localized relative-time strings for display. Each method checks
 * thresholds in ascending order of total minutes and returns the first matching resource text.
 * Counts are truncated toward zero, not rounded. All formatting uses the invariant culture.
 */
using Calvelix.Application.Resources;
using System;
using System.Globalization;

namespace Calvelix.Application.Formatters
{
    public static class TimeFormatting
    {
        /// <summary>
        /// Null means the event never happened and yields the Never text. Negative spans also yield
        /// JustNow, because their TotalMinutes is below 1.
        /// </summary>
        public static string FormatTimeAgoShort(TimeSpan? time)
        {
            if (time is not null)
            {
                if (time.Value.TotalMinutes < 1)
                {
                    return Texts.JustNow;
                }

                if (time.Value.TotalMinutes < 60)
                {
                    return string.Format(CultureInfo.InvariantCulture, Texts.MinutesAgo, (int)time.Value.TotalMinutes);
                }

                if (time.Value.TotalMinutes < 1440)
                {
                    // Example: 150 minutes is 2.5 hours and shows as 2 through truncation. 1439
                    // minutes shows as 23.
                    return string.Format(CultureInfo.InvariantCulture, Texts.HoursAgo, (int)time.Value.TotalHours);
                }

                // From 1440 minutes onward whole days are shown, so 2879 minutes, about 1.99 days,
                // shows as 1.
                return string.Format(CultureInfo.InvariantCulture, Texts.DaysAgo, (int)time.Value.TotalDays);
            }

            return Texts.Never;
        }

        /// <summary>
        /// Uses separate singular and plural texts. Each singular text covers the window below
        /// twice its unit, so 90 minutes yields the one-hour text.
        /// </summary>
        public static string FormatTimeAgoLong(TimeSpan? time)
        {
            if (time is not null)
            {
                if (time.Value.TotalMinutes < 1)
                {
                    return Texts.JustNow;
                }

                if (time.Value.TotalMinutes < 2)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Texts.Common_MinuteAgo,
                        1);
                }

                if (time.Value.TotalMinutes < 60)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Texts.Common_MinutesAgo,
                        (int)time.Value.TotalMinutes);
                }

                if (time.Value.TotalMinutes < 120)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Texts.Common_HourAgo,
                        1);
                }

                if (time.Value.TotalMinutes < 1440)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Texts.Common_HoursAgo,
                        (int)time.Value.TotalHours);
                }

                if (time.Value.TotalMinutes < 2880)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Texts.Common_DayAgo,
                        1);
                }

                // 10080 minutes is 7 days. Below that, whole days are shown.
                if (time.Value.TotalMinutes < 10080)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Texts.Common_DaysAgo,
                        (int)time.Value.TotalDays);
                }

                if (time.Value.TotalMinutes < 20160)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Texts.Common_WeekAgo,
                        1);
                }

                // 525600 minutes is 365 days. Weeks are whole days divided by 7, so 30 days gives
                // 4.
                if (time.Value.TotalMinutes < 525600)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Texts.Common_WeeksAgo,
                        (int)(time.Value.TotalDays / 7));
                }

                // 1051200 minutes is two 365-day years, so the single-year text covers days 365
                // through 729.
                if (time.Value.TotalMinutes < 1051200)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Texts.Common_YearAgo,
                        1);
                }

                // Years are whole 365-day periods with leap days ignored, so 800 days gives 2.
                return string.Format(
                    CultureInfo.InvariantCulture,
                    Texts.Common_YearsAgo,
                    (int)(time.Value.TotalDays / 365));
            }

            // A null span yields a dash here, unlike the Never text returned by the short form.
            return UntranslatableTexts.Dash;
        }

        /// <summary>
        /// Takes a non-nullable span. From one hour upward, whole hours and the leftover Minutes
        /// component are inserted separately, so 95 minutes gives 1 and 35.
        /// </summary>
        public static string Format(TimeSpan time)
        {
            if (time.TotalMinutes < 1)
            {
                return Texts.Antivirus_ScanTime_LessThanMinute;
            }

            if (time.TotalMinutes < 60)
            {
                return string.Format(CultureInfo.InvariantCulture, Texts.Antivirus_ScanTime_LessThanHour, (int)time.TotalMinutes);
            }

            return string.Format(CultureInfo.InvariantCulture, Texts.Antivirus_ScanTime_MoreThanHour, (int)time.TotalHours, time.Minutes);
        }
    }
}
