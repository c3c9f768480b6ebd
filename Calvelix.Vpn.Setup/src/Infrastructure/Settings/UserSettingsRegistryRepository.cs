/*
 * Stores the user's dark mode and culture choices as named values under a Calvelix key in the
 * current user's registry hive, creating that key when it does not exist.
 */
using Microsoft.Win32;
using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure.Settings
{
    public class UserSettingsRegistryRepository : IUserSettingsRegistryRepository
    {
        public void SaveDarkMode(bool isDarkMode)
        {
            // The value name comes from nameof, so it is the parameter name itself, "isDarkMode"
            // or "culture". Renaming either parameter changes where the setting is stored.
            SaveToRegistry(nameof(isDarkMode), isDarkMode);
        }

        public void SaveCultureName(string culture)
        {
            SaveToRegistry(nameof(culture), culture);
        }

        private static void SaveToRegistry<T>(string key, T value)
        {
            using (var roamingFolder = Registry.CurrentUser.OpenSubKey("Software", true))
            using (var calvelixSettingsFolder = CreateSubKey(roamingFolder, "Calvelix"))
            {
                calvelixSettingsFolder.SetValue(key, value);
            }
        }

        private static RegistryKey CreateSubKey(RegistryKey reg, string subKey)
        {
            return Registry.CurrentUser.OpenSubKey(subKey, true) ?? reg.CreateSubKey(subKey);
        }
    }
}
