/*
 * Lists installed applications by walking the children of a Windows shell known folder and turning
 * each child into a UserApp. Each child is read first as a shortcut with a target path, then as a
 * Store package resolved through the metadata provider. Entries that fail, resolve to nothing,
 * point at a missing file or are not .exe files are dropped. Enumeration is lazy, so the folder is
 * opened and read only while GetApps builds the array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAPICodePack.Shell;
using NLog;
using Calvelix.Infrastructure.UserApps.Models;
using Calvelix.Infrastructure.UserApps.Sources.MicrosoftStore;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.Infrastructure.UserApps.Sources
{
    public class AppsFolderSource : IAppsSource
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This is the known-folder ID passed to KnownFolderHelper; each of its children is one
        /// candidate app.
        /// </summary>
        private static readonly Guid AppsFolder = new Guid("{1e87508d-89c2-42f0-8a7e-645a0f50ca58}");

        private readonly IFileSystemService _fileSystemService;
        private readonly IMicrosoftStoreAppMetadataProvider _microsoftStoreAppMetadataProvider;

        public AppsFolderSource(
            IFileSystemService fileSystemService,
            IMicrosoftStoreAppMetadataProvider microsoftStoreAppMetadataProvider)
        {
            _fileSystemService = fileSystemService;
            _microsoftStoreAppMetadataProvider = microsoftStoreAppMetadataProvider;
        }

        public Task<UserApp[]> GetAppsAsync()
        {
            // The blocking shell enumeration runs on a thread-pool thread.
            return Task.Run(GetApps);
        }

        public UserApp[] GetApps()
        {
            try
            {
                // Because EnumerateApps is an iterator, opening the folder also happens here, so a
                // failure to open it lands in this catch and yields an empty array.
                return EnumerateApps()
                    .Where(app => app != null)
                    .Where(app => _fileSystemService.FileExists(app.AppPath))
                    .Where(app => app.AppPath.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                    .ToArray();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to retrieve user apps");
                return Array.Empty<UserApp>();
            }
        }

        private IEnumerable<UserApp> EnumerateApps()
        {
            // The folder stays open until the iterator finishes or is disposed, and ToArray in
            // GetApps does both.
            using var folder = KnownFolderHelper.FromKnownFolderId(AppsFolder);

            foreach (var subFolder in folder)
                yield return GetUserApp(subFolder);
        }

        private UserApp GetUserApp(ShellObject shellObject)
        {
            try
            {
                // A non-null shortcut result wins, and the Store lookup runs only when the
                // shortcut target is empty. Errors are logged per entry and become null, which
                // GetApps filters out, so one bad entry does not stop the rest.
                return GetWin32App(shellObject) ?? GetMicrosoftStoreApp(shellObject);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to retrieve user app");
                return null;
            }
            
        }

        private static UserApp GetWin32App(ShellObject shellObject)
        {
            var appPath = shellObject.Properties.GetProperty<string>("System.Link.TargetParsingPath").Value;

            // is a win32 app     
            if (!string.IsNullOrEmpty(appPath))
                return new UserApp(shellObject.Name, appPath, appPath);

            return null;
        }

        private UserApp GetMicrosoftStoreApp(ShellObject shellObject)
        {
            var familyName = shellObject.Properties.GetProperty<string>("System.AppUserModel.PackageFamilyName").Value;

            if (string.IsNullOrEmpty(familyName))
                return null;

            var appMetadata = _microsoftStoreAppMetadataProvider.GetAppMetadata(familyName);
            var appLogoExists = _fileSystemService.FileExists(appMetadata?.LogoFullPath);

            // When the logo file is missing, the executable path is passed in its place as the
            // third argument.
            return appMetadata is null
                ? null
                : new UserApp(shellObject.Name, appMetadata.ExecutableFullPath,
                    appLogoExists ? appMetadata.LogoFullPath : appMetadata.ExecutableFullPath);
        }
    }
}
