/*
 * Reports the two-letter language code of the text resources' culture, or of the current UI
 * culture when that is null.
 */
namespace BrivaRia.Providers;

using Resources.Texts;
using System.Globalization;
using Calvelix.Utilities.Browsing;

public class DiagnosticsAppLocaleProvider : ILocaleProvider
{
    public string GetCurrentLocale()
    {
        return Texts.Culture?.TwoLetterISOLanguageName ?? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
    }
}
