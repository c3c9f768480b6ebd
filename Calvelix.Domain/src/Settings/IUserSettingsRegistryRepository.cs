/*
 * Declares synchronous saves of dark mode and culture name, which ISettingsStorage also declares
 * asynchronously.
 */
namespace Calvelix.Domain.Settings
{
    public interface IUserSettingsRegistryRepository
    {
        void SaveDarkMode(bool isDarkMode);

        void SaveCultureName(string culture);
    }
}
