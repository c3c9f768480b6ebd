/*
 * Lists desktop apps the current user has run, taken from the MuiCache registry key.
 * GetRecentlyUsedApps keeps value names that end in FriendlyAppName, contain ".exe" and do not
 * contain c:\windows, builds one UserApp per name through CreateUserApp, then drops apps whose
 * file no longer exists. GetApps logs any failure and returns an empty array instead, GetAppsAsync
 * runs GetApps on the thread pool, and GetUserApps maps the same result to UserApplication.
 */
using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Registries;
using Calvelix.Utilities.Windows.UserApps.Models;

namespace Calvelix.Infrastructure.UserApps.Providers
{
    public class RecentlyUsedAppsProvider : IRecentlyUsedAppsProvider
    {
        private const string MuiCacheRegistryKey = @"Software\Classes\Local Settings\Software\Microsoft\Windows\Shell\MuiCache";

        private readonly IFileSystemService _fileSystemService;
        private readonly IRegistryProvider _registryProvider;

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public RecentlyUsedAppsProvider(IFileSystemService fileSystemService, IRegistryProvider registryProvider)
        {
            _fileSystemService = fileSystemService;
            _registryProvider = registryProvider;
        }

        /// <summary>
        /// Runs the synchronous registry and file checks on a thread-pool thread; the task does not
        /// fault, because GetApps catches every exception.
        /// </summary>
        public Task<UserApp[]> GetAppsAsync()
        {
            return Task.Run(GetApps);
        }

        public UserApp[] GetApps()
        {
            try
            {
                return GetRecentlyUsedApps();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error occurred while getting apps from mui cache");
                return Array.Empty<UserApp>();
            }
        }

        public global::System.Collections.Generic.List<UserApplication> GetUserApps()
        {
            return GetApps().Select(Map).ToList();
        }

        private static bool IsRegistryAccessException(Exception ex)
        {
            return ex is ArgumentNullException
                   || ex is ObjectDisposedException
                   || ex is SecurityException;
        }

        private static UserApplication Map(UserApp app)
        {
            return new UserApplication(app.Name, app.AppPath, false);
        }

        private UserApp[] GetRecentlyUsedApps()
        {
            // The key is disposed only when the method returns, which is after ToArray has run the
            // lazy Where and Select, so every GetValue call reads from an open key.
            using var key = _registryProvider.CurrentUserSubKey(MuiCacheRegistryKey);

            // A missing key means there is no history, so the result is an empty array, not an
            // error.
            if (key is null)
            {
                return Array.Empty<UserApp>();
            }

            return key.GetValueNames()
                .Where(v => v.EndsWith("FriendlyAppName", StringComparison.InvariantCultureIgnoreCase)
                            && v.Contains(".exe")
                            && !v.Contains(@"c:\windows", StringComparison.InvariantCultureIgnoreCase))
                .Select(v => CreateUserApp(key, v))
                .Where(a => _fileSystemService.FileExists(a.AppPath))
                .ToArray();
        }

        private static UserApp CreateUserApp(IRegistryWrapper registry, string value)
        {
            string name = registry.GetValue(value).ToString();
            // The value name "C:\Tools\app.exe.FriendlyAppName" minus the 16 characters of
            // ".FriendlyAppName" gives "C:\Tools\app.exe", and that string is passed for both path
            // arguments.
            string path = value.Substring(0, value.Length - ".FriendlyAppName".Length);

            return new UserApp(name, path, path);
        }
    }
}
