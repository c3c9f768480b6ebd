/*
 * Lists apps from the shell known folder whose ID is _appsFolderId. Each item becomes a UserApp
 * from its shortcut target, or else from its package install directory through the metadata
 * provider, and items that yield neither are dropped. GetApps then keeps only entries whose path
 * exists as a file and ends in .exe. Any failure is logged and gives an empty array.
 */
using Microsoft.WindowsAPICodePack.Shell;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Windows.UserApps.Models;
using Calvelix.Utilities.Windows.UserApps.Providers;

namespace Calvelix.Utilities.Windows.UserApps.Sources;

public class AppsFolderSource : IAppsSource
{
    private static readonly Guid _appsFolderId = new("{1e87508d-89c2-42f0-8a7e-645a0f50ca58}");

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IFileSystemService _fileSystemService;
    private readonly IMicrosoftStoreAppMetadataProvider _microsoftStoreAppMetadataProvider;

    public AppsFolderSource(IFileSystemService fileSystemService, IMicrosoftStoreAppMetadataProvider microsoftStoreAppMetadataProvider)
    {
        _fileSystemService = fileSystemService;
        _microsoftStoreAppMetadataProvider = microsoftStoreAppMetadataProvider;
    }

    public Task<UserApp[]> GetAppsAsync()
    {
        // Runs the blocking shell enumeration on a thread-pool thread.
        return Task.Run(GetApps);
    }

    public UserApp[] GetApps()
    {
        try
        {
            // EnumerateApps is lazy, so the folder walk runs inside this try, driven by ToArray.
            return EnumerateApps()
                .Where(a => _fileSystemService.FileExists(a?.AppPath))
                .Where(a => a?.AppPath.EndsWith(".exe", StringComparison.InvariantCultureIgnoreCase) ?? false)
                .ToArray();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to get user apps");
            return Array.Empty<UserApp>();
        }
    }

    private IEnumerable<UserApp> EnumerateApps()
    {
        var appsFolder = (ShellObject)KnownFolderHelper.FromKnownFolderId(_appsFolderId);
        var installedApps = appsFolder;

        foreach (var shellObject in (IKnownFolder)installedApps)
        {
            var app = CreateApp(shellObject);

            if (app != null)
            {
                yield return app;
            }
        }
    }

    private UserApp CreateApp(ShellObject shellObject)
    {
        try
        {
            // A shortcut target takes precedence, and only items without a link target path are
            // read as packages. A failure for one item is logged and skips just that item.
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
        var path = shellObject.Properties.GetProperty<string>("System.Link.TargetParsingPath").Value;

        return string.IsNullOrEmpty(path)
            ? null
            : new UserApp(shellObject.Name, path, path);
    }

    private UserApp CreateMicrosoftStoreApp(ShellObject shellObject)
    {
        var directory = shellObject.Properties.GetProperty<string>("System.AppUserModel.PackageInstallPath").Value;
        if (string.IsNullOrEmpty(directory))
        {
            return null;
        }

        var metadata = _microsoftStoreAppMetadataProvider.GetAppMetadata(directory);
        var hasIcon = _fileSystemService.FileExists(metadata?.LogoFullPath);

        return metadata == null
            ? null
            : new UserApp(shellObject.Name, metadata.ExecutableFullPath, hasIcon ? metadata.LogoFullPath : metadata.ExecutableFullPath);
    }
}
