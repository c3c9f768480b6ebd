/*
 * One-way WPF converter that turns a threat resolve action into localized display text. Any other
 * value, including null or an unlisted action, yields an empty string.
 */
using System.Windows.Data;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.Application.Resources;
using System;
using System.Globalization;

namespace TelleRen.Threats.Converters;

public class ResolveActionToTextConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ThreatResolveAction resolveAction)
        {
            return string.Empty;
        }

        return resolveAction switch
        {
            ThreatResolveAction.None => Texts.Antivirus_Common_Quarantined,
            ThreatResolveAction.Delete => Texts.Common_Deleted,
            ThreatResolveAction.Restore => Texts.Common_Restored,
            _ => string.Empty
        };

    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Throws, so bindings that use this converter must not write back.
        throw new NotSupportedException();
    }
}
