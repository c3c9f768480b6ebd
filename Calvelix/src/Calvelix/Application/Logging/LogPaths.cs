using System;
using System.IO;

namespace Calvelix.Application.Logging
{
    /// <summary>
    /// Both files sit in the roaming AppData Calvelix folder. The paths are rebuilt on every read.
    /// </summary>
    public static class LogPaths
    {
        public static string LogFullPath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            @"Calvelix\log.log");

        public static string FeatureStatusLogPath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            @"Calvelix\featureStatus.log");
    }
}
