/*
 * Reads the theme and culture settings as string values under the current user's software key.
 * When a value is absent it falls back to light mode and English.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace TelleRen.WinShell.Repositories
{
    public class RegistrySettingsRepository : ISettingsRepository
    {
        private static readonly CultureInfo DefaultCulture = new CultureInfo("en");

        public bool GetIsDarkMode()
        {
            string value = GetSubKeyValue("isDarkMode");

            // Convert.ToBoolean accepts "True" or "False" in any letter case; any other non-empty
            // text throws FormatException to the caller.
            return !string.IsNullOrEmpty(value) && Convert.ToBoolean(value);
        }

        public CultureInfo GetCulture()
        {
            string culture = GetSubKeyValue("culture");
            if (!string.IsNullOrEmpty(culture))
            {
                // An unrecognised culture name throws CultureNotFoundException, which
                // AppBootstrapper.Initialize catches and logs.
                return new CultureInfo(culture);
            }

            return DefaultCulture;
        }

        /// <summary>
        /// Opens HKCU\Software\Calvelix read-only. A missing key, missing value or read error gives
        /// null.
        /// </summary>
        private static string GetSubKeyValue(string subKey)
        {
            using RegistryKey softwareSubKey = Registry.CurrentUser.OpenSubKey("Software", false);
            using RegistryKey calvelixSubKey = softwareSubKey?.OpenSubKey("Calvelix", false);

            try
            {
                return calvelixSubKey?.GetValue(subKey)?.ToString();
            }
            catch
            {
                return null;
            }
        }
    }
}
