/*
 * Declares one call that returns the current locale as a string.
 */
namespace Calvelix.Utilities.Browsing;

public interface ILocaleProvider
{
    string GetCurrentLocale();
}
