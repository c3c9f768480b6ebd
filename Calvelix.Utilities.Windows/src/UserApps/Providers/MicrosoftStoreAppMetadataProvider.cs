/*
 * Reads a package's AppxManifest.xml and extracts the app's display name, executable path and logo
 * path. GetAppMetadata is the entry point, and it turns any exception from loading or parsing into
 * null. The private helpers walk down fixed child names from the Package element and return null
 * when a step is missing. Relative paths taken from the manifest are joined to the package
 * directory.
 */
using System.Xml;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Windows.UserApps.Extensions;
using Calvelix.Utilities.Windows.UserApps.Models;

namespace Calvelix.Utilities.Windows.UserApps.Providers;

public class MicrosoftStoreAppMetadataProvider : IMicrosoftStoreAppMetadataProvider
{
    private readonly IFileSystemService _fileSystemService;

    public MicrosoftStoreAppMetadataProvider(IFileSystemService fileSystemService)
    {
        _fileSystemService = fileSystemService;
    }

    public AppMetadata? GetAppMetadata(string appDirectory)
    {
        try
        {
            return CreateAppMetadata(appDirectory);
        }
        catch
        {
            return null;
        }
    }

    private AppMetadata? CreateAppMetadata(string appDirectory)
    {
        var manifestPath = Path.Combine(appDirectory, "AppxManifest.xml");

        if (!_fileSystemService.FileExists(manifestPath))
        {
            return null;
        }

        var appManifest = new XmlDocument();

        appManifest.Load(manifestPath);

        // Searches the document's top-level nodes, so this matches only a root element named
        // exactly Package.
        var package = appManifest.FindChildByName("Package");

        var executable = GetExecutable(package);
        var logoPath = GetLogoFullPath(package, appDirectory);
        var appName = GetAppName(package);

        var executablePath = executable == null ? null : Path.Combine(appDirectory, executable);

        return new AppMetadata(appName, executablePath, logoPath);
    }

    private string? GetLogoFullPath(XmlNode? root, string appDirectory)
    {
        var value = root?.FindChildByName("Properties")?.FindChildByName("Logo")?.InnerText;

        if (value == null)
        {
            return null;
        }

        var possibleExactLogoPath = Path.Combine(appDirectory, value);

        if (_fileSystemService.FileExists(possibleExactLogoPath))
        {
            return possibleExactLogoPath;
        }

        // When the exact file is absent, this builds a scale-qualified name instead:
        // Assets\Logo.png with scale 200 becomes Assets\Logo.scale-200.png under the package
        // directory. The path is returned without an existence check, and AppsFolderSource checks
        // it before using it.
        var fileName = Path.GetFileNameWithoutExtension(value);
        var extension = Path.GetExtension(value);
        var relativeDirectory = Path.GetDirectoryName(value) ?? string.Empty;
        // Uses 100 when no Resources child carries a uap:Scale attribute that parses as an
        // integer.
        var scale = GetScale(root) ?? 100;
        var adjustedFileName = $"{fileName}.scale-{scale}{extension}";

        return Path.Combine(appDirectory, relativeDirectory, adjustedFileName);
    }

    private static string GetAppName(XmlNode? root)
    {
        if (root == null)
        {
            return null;
        }

        var properties = root.FindChildByName("Properties");

        if (properties == null)
        {
            return null;
        }

        return properties.FindChildByName("DisplayName")?.InnerText?.Trim('{', '}'); // If display name is a resource name, it will contain other characters
    }

    private static string? GetExecutable(XmlNode? root)
    {
        var application = root
            ?.FindChildByName("Applications")
            ?.FindChildByName("Application");

        if (application == null)
        {
            return null;
        }

        // Reads only the first Application element, and the attribute value is a path relative to
        // the package directory.
        return application.GetFirstOrDefaultAttribute("Executable")?.Value;
    }

    private static int? GetScale(XmlNode? root)
    {
        var value = root
            ?.FindChildByName("Resources")
            ?.FindChildContainingAttribute("uap:Scale")
            ?.GetFirstOrDefaultAttribute("uap:Scale")
            ?.Value;

        // TryParse also returns false for null, so a missing attribute gives null.
        if (!int.TryParse(value, out var scale))
        {
            return null;
        }

        return scale;
    }
}
