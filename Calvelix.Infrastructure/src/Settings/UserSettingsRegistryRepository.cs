/*
 * Saves the dark-mode flag and the culture name as values under a Calvelix registry key for the
 * current user, creating the key when it is missing.
 */
using Microsoft.Win32;

using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure.Settings
{
    public class UserSettingsRegistryRepository : IUserSettingsRegistryRepository
    {
        public void SaveDarkMode(bool isDarkMode) => SaveAppSubKeyValue<bool>("isDarkMode", isDarkMode);

        public void SaveCultureName(string culture) => SaveAppSubKeyValue<string>("culture", culture);

        /// <summary>
        /// Writes the value under HKCU\Software\Calvelix. A bool is stored as its string form,
        /// "True" or "False".
        /// </summary>
        private static void SaveAppSubKeyValue<T>(string subKey, T value)
        {
            // Software is opened writable because CreateSubKey below needs write access on it.
            using var parentKey = Registry.CurrentUser.OpenSubKey(@"Software", true);
            using var key = OpenOrCreateSubKey(parentKey, "Calvelix");
            key.SetValue(subKey, value);
        }

        /// <summary>
        /// The key is first opened writable, and it is created under Software only when that open
        /// returns null.
        /// </summary>
        private static RegistryKey OpenOrCreateSubKey(RegistryKey parentKey, string key) =>
            Registry.CurrentUser.OpenSubKey(key, true) ?? parentKey.CreateSubKey(key);
    }
}
