/*
 * Declares saves for the dark mode flag and the culture name.
 */
namespace Calvelix.Domain.Settings
{
    public interface IUserSettingsRegistryRepository
    {
        void SaveDarkMode(bool isDarkMode);
        void SaveCultureName(string culture);
    }
}
