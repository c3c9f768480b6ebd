/*
 * Supplies the string keys used to show how long ago the last antivirus scan ran, one key per
 * relative-time unit, through the RelativeTimeTemplateBase contract, and fixes its upper-case flag
 * at true.
 */
using System.Collections.Generic;

namespace Calvelix.Application.Resources.Templates.Antivirus
{
    public class LastScanRelativeTimeTemplate : RelativeTimeTemplateBase
    {
        public override IDictionary<RelativeTimeUnit, string> Map
        {
            get
            {
                // Every read builds a new dictionary, so changes a caller makes to the returned
                // map are gone on the next read. Its eleven entries give singular and plural units
                // separate keys, such as Minute and Minutes.
                return new Dictionary<RelativeTimeUnit, string>
                {
                    {RelativeTimeUnit.LessThanMinute, "Antivirus_LastScan_LessThanMinute"},
                    {RelativeTimeUnit.Minute, "Antivirus_LastScan_MinuteAgo"},
                    {RelativeTimeUnit.Minutes, "Antivirus_LastScan_MinutesAgo"},
                    {RelativeTimeUnit.Hour, "Antivirus_LastScan_HourAgo"},
                    {RelativeTimeUnit.Hours, "Antivirus_LastScan_HoursAgo"},
                    {RelativeTimeUnit.Day, "Antivirus_LastScan_DayAgo"},
                    {RelativeTimeUnit.Days, "Antivirus_LastScan_DaysAgo"},
                    {RelativeTimeUnit.Month, "Antivirus_LastScan_MonthAgo"},
                    {RelativeTimeUnit.Months, "Antivirus_LastScan_MonthsAgo"},
                    {RelativeTimeUnit.Year, "Antivirus_LastScan_YearAgo"},
                    {RelativeTimeUnit.Years, "Antivirus_LastScan_YearsAgo"}
                };
            }
        }

        /// <summary>
        /// Set to true for this template; the base class leaves the value to each subclass.
        /// </summary>
        public override bool ToUpper => true;
    }
}
