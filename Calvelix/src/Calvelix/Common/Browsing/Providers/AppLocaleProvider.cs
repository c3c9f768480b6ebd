/*
 * Returns the two-letter language code of the app's resource culture, or of the current UI culture
 * when no resource culture is set.
 */
using System.Globalization;
using Calvelix.Application.Resources;
using Calvelix.Utilities.Browsing;

namespace Calvelix.Common.Browsing.Providers;

public class AppLocaleProvider : ILocaleProvider
{
    public string GetCurrentLocale()
    {
        return Texts.Culture?.TwoLetterISOLanguageName ?? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
    }
}
