/*
 * Lists applications from the shell known folder identified by a fixed GUID. Each entry is first
 * read as a shortcut with a target path; failing that, it is read as a package install directory
 * whose manifest goes through the metadata provider. GetApps keeps only entries that are non-null,
 * exist on disk and end in ".exe". A failure on one entry drops just that entry, while a failure
 * opening or walking the folder is logged and yields an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAPICodePack.Shell;
using NLog;
using Calvelix.Infrastructure.UserApps.Models;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.Infrastructure.UserApps.Sources
{
    public class AppsFolderSource : IAppsSource
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private static readonly Guid _appsFolderId = new Guid("{1e87508d-89c2-42f0-8a7e-645a0f50ca58}");

        private readonly IFileSystemService _fileSystemService;
        private readonly IMicrosoftStoreAppMetadataProvider _microsoftStoreAppMetadataProvider;

        public AppsFolderSource(IFileSystemService fileSystemService, IMicrosoftStoreAppMetadataProvider microsoftStoreAppMetadataProvider)
        {
            _fileSystemService = fileSystemService;
            _microsoftStoreAppMetadataProvider = microsoftStoreAppMetadataProvider;
        }

        /// <summary>
        /// Task.Run moves the blocking shell enumeration and file checks onto the thread pool.
        /// </summary>
        public Task<UserApp[]> GetAppsAsync()
        {
            return Task.Run(GetApps);
        }

        public UserApp[] GetApps()
        {
            try
            {
                // The null filter runs first so the later filters can read AppPath.
                return EnumerateApps()
                    .Where(a => a != null)
                    .Where(a => _fileSystemService.FileExists(a.AppPath))
                    .Where(a => a.AppPath.EndsWith(".exe", StringComparison.InvariantCultureIgnoreCase))
                    .ToArray();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to get user apps");
                return Array.Empty<UserApp>();
            }
        }

        /// <summary>
        /// Because the iterator is lazy, the folder is opened only when GetApps enumerates it, so
        /// failures here land in GetApps's catch.
        /// </summary>
        private IEnumerable<UserApp> EnumerateApps()
        {
            var appsFolder = (ShellObject)KnownFolderHelper.FromKnownFolderId(_appsFolderId);
            var apps = (IKnownFolder)appsFolder;

            foreach (var link in apps)
            {
                yield return CreateApp(link);
            }
        }

        private UserApp CreateApp(ShellObject shellObject)
        {
            try
            {
                // A shortcut target wins; the package path is consulted only when the shortcut
                // path is null or empty.
                return CreateLinkApp(shellObject) ?? CreateMicrosoftStoreApp(shellObject);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to create user app");
                return null;
            }
        }

        private static UserApp CreateLinkApp(ShellObject shellObject)
        {
            var appPath = shellObject.Properties.GetProperty<string>("System.Link.TargetParsingPath").Value;

            // The target path doubles as the icon path, so the icon comes from the file itself.
            return string.IsNullOrEmpty(appPath) ? null : new UserApp(shellObject.Name, appPath, appPath);
        }

        private UserApp CreateMicrosoftStoreApp(ShellObject shellObject)
        {
            var appPath = shellObject.Properties.GetProperty<string>("System.AppUserModel.PackageInstallPath").Value;
            if (string.IsNullOrEmpty(appPath))
            {
                return null;
            }

            var metadata = _microsoftStoreAppMetadataProvider.GetAppMetadata(appPath);
            // When the logo file is not found, the executable path is used as the icon path.
            var logoExists = _fileSystemService.FileExists(metadata?.LogoFullPath);

            return metadata == null
                ? null
                : new UserApp(shellObject.Name, metadata.ExecutableFullPath, logoExists ? metadata.LogoFullPath : metadata.ExecutableFullPath);
        }
    }
}
