/*
 * Reads the notification settings as strings from a fixed subkey under HKCU\Software, opening the
 * keys afresh on each read. A missing key or value yields dark mode off and English culture.
 */
using Microsoft.Win32;
using TelleRen.ContextMenu.Commands.Services;
using System;
using System.Globalization;

namespace TelleRen.ContextMenu.Commands.Repositories;

public class RegistrySettingsRepository : ISettingsRepository
{
    private static readonly CultureInfo _defaultCulture = new("en");

    public bool GetIsDarkMode()
    {
        var value = GetSubKeyValue("isDarkMode");
        // Empty means false; otherwise Convert.ToBoolean parses "True" or "false" in any letter
        // case and throws on other text.
        return !string.IsNullOrEmpty(value) && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
    }

    public CultureInfo GetCulture()
    {
        var value = GetSubKeyValue("culture");
        if (!string.IsNullOrEmpty(value))
        {
            return new CultureInfo(value);
        }
        return _defaultCulture;
    }

    /// <summary>
    /// Reads a value under HKCU\Software\Calvelix and returns an empty string when the key or the
    /// value is missing.
    /// </summary>
    private static string GetSubKeyValue(string subKey)
    {
        using RegistryKey? softwareKey = Registry.CurrentUser.OpenSubKey("Software", writable: false);
        using RegistryKey? calvelixKey = softwareKey?.OpenSubKey("Calvelix", writable: false);

        try
        {
            var keyValue = calvelixKey?.GetValue(subKey)?.ToString();
            // A missing key or value gives null here; throwing routes it through the same catch
            // that maps read errors to the empty string.
            return keyValue ?? throw new InvalidOperationException();
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
}
