/*
 * Formats either a DateTime or a scheduled scan as text in the resource culture held by
 * Texts.Culture; any other value gives an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using TelleRen.Scheduler.Models;
using Calvelix.Application.Resources;
using Texts = Calvelix.Application.Resources.Texts;

namespace Calvelix.Application.Converters;

public class LocalizedDateTimeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo? culture)
    {
        if (value is DateTime date)
        {
            return date.ToString(Texts.Culture);
        }

        if (value is ScheduledScanUiModel scan)
        {
            // Each day's name is looked up by its DayOfWeek name in the resources, cut to its
            // first three characters, and the results are joined with commas.
            var daysString = string.Join(", ", scan.Days.Select(LocalizeDay).Select(a => a[..3]));
            // Adding the scan's TimeSpan to today's midnight gives a DateTime, so the time can be
            // written in 12-hour form with an AM/PM marker.
            var time = DateTime.Today.Add(scan.Time);
            return $"{daysString} {Texts.Antivirus_Scheduler_At} {time.ToString("hh:mm tt", Texts.Culture)}";
        }
        
        return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo? culture)
    {
        throw new NotImplementedException();
    }

    private static string LocalizeDay(DayOfWeek day)
    {
        return Texts.ResourceManager.GetString(day.ToString(), Texts.Culture)!;
    }
}
