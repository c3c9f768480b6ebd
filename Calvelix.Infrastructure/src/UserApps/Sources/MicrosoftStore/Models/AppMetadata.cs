/*
 * Read-only holder for a store app's name, executable path and logo path, all set once in the
 * constructor and stored as given, without checks.
 */
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.UserApps.Sources.MicrosoftStore.Models
{
    public class AppMetadata
    {
        public AppMetadata(string appName, string executableFullPath, string logoFullPath)
        {
            AppName = appName;
            ExecutableFullPath = executableFullPath;
            LogoFullPath = logoFullPath;
        }

        public string AppName { get; }
        public string ExecutableFullPath { get; }
        public string LogoFullPath { get; }
    }
}
