/*
 * Builds a list of user applications from the value names under the current user's MuiCache
 * registry key. A value name qualifies when it ends in .FriendlyAppName, contains .exe and does
 * not contain "Microsoft." in any letter case. Its path is the name without that suffix, and its
 * display name is the value's data. Entries whose file no longer exists are dropped. A missing key
 * gives an empty array, and any exception while reading is logged and also gives an empty array.
 */
using Calvelix.Domain;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Infrastructure.UserApps.Models;
using NLog;
using Calvelix.Utilities;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Registries;
using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.UserApps.Sources
{
    public class MuiCacheAppsSource : IAppsSource, IUserApplicationProvider
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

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
                return GetAppsFromRegistry();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to read registry");
                return Array.Empty<UserApp>();
            }
        }

        private UserApp[] GetAppsFromRegistry()
        {
            // The key wrapper is disposed when GetAppsFromRegistry returns, after ToArray has
            // finished reading from it.
            using var muiCacheKey = _registryProvider.CurrentUserSubKey(RegistryKeys.MuiCache);

            if (muiCacheKey == null)
                return Array.Empty<UserApp>();

            var userApps = muiCacheKey.GetValueNames()
                .Where(muiEntryKey =>
                {
                    var muiEntryKeyNameEndsValid = muiEntryKey.EndsWith(".FriendlyAppName") && muiEntryKey.Contains(".exe");
                    var containsMicrosoftStoreAppRelatedWords = muiEntryKey.Contains("Microsoft.", StringComparison.OrdinalIgnoreCase);

                    return muiEntryKeyNameEndsValid && !containsMicrosoftStoreAppRelatedWords;
                })
                .Select(muiEntryKey => GetUserApp(muiCacheKey, muiEntryKey))
                .Where(app => _fileSystemService.FileExists(app.AppPath))
                .ToArray();

            return userApps;
        }

        private static UserApp GetUserApp(IRegistryWrapper muiCacheKey, string muiEntryKey)
        {
            var appName = muiCacheKey.GetValue(muiEntryKey).ToString();
            // Example: the value name C:\Tools\tool.exe.FriendlyAppName gives the path
            // C:\Tools\tool.exe. The filter in GetAppsFromRegistry ensures the suffix is present
            // before it is cut off.
            var appPath = muiEntryKey.Substring(0, muiEntryKey.Length - ".FriendlyAppName".Length);

            return new UserApp(appName, appPath, appPath);
        }

        private static bool InvalidRegistryDataWasRead(Exception exception) 
            => exception is ArgumentNullException or ObjectDisposedException or SecurityException;

        private static UserApplication CreateUserApplication(UserApp userApp)
            => new UserApplication(userApp.Name, userApp.AppPath, false);
    }
}
