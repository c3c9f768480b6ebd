/*
 * Holds a Store app's name, executable path and logo path as read-only values, fixed when the
 * object is built.
 */
namespace Calvelix.Infrastructure.UserApps.Sources.MicrosoftStore.Models
{
    public class AppMetadata
    {
        private readonly string _appName;
        private readonly string _executableFullPath;
        private readonly string _logoFullPath;

        public AppMetadata(string appName, string executableFullPath, string logoFullPath)
        {
            _appName = appName;
            _executableFullPath = executableFullPath;
            _logoFullPath = logoFullPath;
        }

        public string AppName => _appName;

        /// <summary>
        /// AppsFolderSource uses this value both as the app path and as the fallback for a missing
        /// logo.
        /// </summary>
        public string ExecutableFullPath => _executableFullPath;

        public string LogoFullPath => _logoFullPath;
    }
}
