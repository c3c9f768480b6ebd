/*
 * Finds recently run programs through the current user's MuiCache registry key. The code treats
 * each value name as a file path followed by ".FriendlyAppName" and each value's data as the
 * display name. GetApps returns an empty array when the key is absent, and also, after logging, on
 * any exception. GetUserApps maps the same list to domain UserApplication objects, always passing
 * false.
 */
using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Infrastructure.UserApps.Models;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Registries;

namespace Calvelix.Infrastructure.UserApps.Sources
{
    public class MuiCacheAppsSource : IAppsSource, IUserApplicationProvider
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private const string MuiCacheRegistryKey = @"Software\Classes\Local Settings\Software\Microsoft\Windows\Shell\MuiCache";

        private readonly IFileSystemService _fileSystemService;
        private readonly IRegistryProvider _registryProvider;

        public MuiCacheAppsSource(IFileSystemService fileSystemService, IRegistryProvider registryProvider)
        {
            _fileSystemService = fileSystemService;
            _registryProvider = registryProvider;
        }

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

        private static bool IsRegistryAccessException(Exception exception)
        {
            return exception is ArgumentNullException
                   || exception is ObjectDisposedException
                   || exception is SecurityException;
        }

        private static UserApplication Map(UserApp app) => new UserApplication(app.Name, app.AppPath, false);

        private UserApp[] GetRecentlyUsedApps()
        {
            // The key is disposed when the method returns, so ToArray must run before that to read
            // all values while it is open.
            using var key = _registryProvider.CurrentUserSubKey(MuiCacheRegistryKey);
            if (key == null)
            {
                return Array.Empty<UserApp>();
            }

            // The ".exe" test is case-sensitive, while the suffix and Windows-folder tests ignore
            // case. Example: "C:\Tools\app.exe.FriendlyAppName" passes, but
            // "C:\Windows\notepad.exe.FriendlyAppName" is dropped.
            return key.GetValueNames()
                .Where(a => a.EndsWith("FriendlyAppName", StringComparison.InvariantCultureIgnoreCase) && a.Contains(".exe") && !a.Contains(@"c:\windows", StringComparison.InvariantCultureIgnoreCase))
                .Select(a => CreateUserApp(key, a))
                .Where(a => _fileSystemService.FileExists(a.AppPath))
                .ToArray();
        }

        private static UserApp CreateUserApp(IRegistryWrapper registry, string muiCacheValueName)
        {
            var name = registry.GetValue(muiCacheValueName).ToString();
            // Cuts the 16-character ".FriendlyAppName" suffix, e.g.
            // "C:\Tools\app.exe.FriendlyAppName" becomes "C:\Tools\app.exe".
            var filePath = muiCacheValueName[..^".FriendlyAppName".Length];
            return new UserApp(name, filePath, filePath);
        }
    }
}
