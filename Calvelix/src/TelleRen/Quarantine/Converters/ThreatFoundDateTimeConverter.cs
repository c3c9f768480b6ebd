/*
 * Formats when a threat was found. A value from today shows only the time inside a localized today
 * template, and any other day shows both date and time, in invariant culture either way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Calvelix.Application.Resources;

namespace TelleRen.Quarantine.Converters
{
    public class ThreatFoundDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime dateTime;
            if (value is DateTime dt)
            {
                dateTime = dt;
            }
            else
            {
                return string.Empty;
            }

            // Compares calendar days against the local today; e.g. yesterday at 23:59 falls
            // through to "g", which in invariant culture gives MM/dd/yyyy HH:mm.
            if (dateTime.Date != DateTime.Today)
            {
                return dateTime.ToString("g", CultureInfo.InvariantCulture);
            }

            return string.Format(CultureInfo.InvariantCulture, Texts.Antivirus_Quarantine_ThreatDetailsFoundDateTodayFormat, dateTime.ToString("t", CultureInfo.InvariantCulture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
