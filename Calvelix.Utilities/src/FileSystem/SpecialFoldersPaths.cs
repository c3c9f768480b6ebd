/*
 * Exposes the temp and per-user application data folders, asking the system again on every access.
 */
using System;
using System.IO;

namespace Calvelix.Utilities.FileSystem;

public static class SpecialFoldersPaths
{
    public static string TempFolder => Path.GetTempPath();

    public static string AppDataFolder =>
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
}
