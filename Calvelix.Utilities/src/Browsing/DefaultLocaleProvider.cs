/*
 * Locale provider that always reports "en", whatever the system settings.
 */
namespace Calvelix.Utilities.Browsing
{
    public class DefaultLocaleProvider : ILocaleProvider
    {
        public string GetCurrentLocale()
        {
            return "en";
        }
    }
}
