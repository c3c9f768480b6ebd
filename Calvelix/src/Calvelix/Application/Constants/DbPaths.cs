using System;
using System.IO;

namespace Calvelix.Application.Constants;

/// <summary>
/// Where the app keeps its databases and location caches: the user's local application data
/// folder, under Calvelix.
/// </summary>
public static class DbPaths
{
    /// <summary>
    /// Computed once, when the type is first used. The folder belongs to the user running the
    /// process and is not created here.
    /// </summary>
    private static readonly string DataFolder = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Calvelix");

    /// <summary>
    /// Each path is combined anew on every access.
    /// </summary>
    public static string SettingsFullPath => Path.Combine(DataFolder, "Settings.db");
    public static string SensitiveSettingsFullPath => Path.Combine(DataFolder, "SensitiveSettings.db");
    public static string AnalyticsDataFullPath => Path.Combine(DataFolder, "AnalyticsData.db");
    public static string GeneralLocationsFullPath => Path.Combine(DataFolder, "GeneralLocations.json");
    public static string DoubleLocationsFullPath => Path.Combine(DataFolder, "DoubleLocations.json");
    public static string StaticLocationsFullPath => Path.Combine(DataFolder, "StaticLocations.json");
    public static string ObfuscatedLocationsFullPath => Path.Combine(DataFolder, "ObfuscatedLocations.json");
}
