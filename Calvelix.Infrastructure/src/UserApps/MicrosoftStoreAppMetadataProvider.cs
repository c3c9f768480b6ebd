/*
 * Builds an app's display name, executable path and logo path from the AppxManifest.xml in its
 * install directory. GetAppMetadata returns null when the manifest is absent and also when any
 * exception is thrown. The helpers each walk down from the Package node and return null as soon as
 * a node on their path is missing. If the literal logo path does not exist, the logo helper builds
 * a scale-qualified file name from the manifest's resource scale.
 */
using System.IO;
using System.Xml;
using Calvelix.Infrastructure.UserApps.Extensions;
using Calvelix.Infrastructure.UserApps.Sources.MicrosoftStore.Models;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.Infrastructure.UserApps
{
    public class MicrosoftStoreAppMetadataProvider : IMicrosoftStoreAppMetadataProvider
    {
        private readonly IFileSystemService _fileSystemService;

        public MicrosoftStoreAppMetadataProvider(IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
        }

        /// <summary>
        /// Malformed XML and unreadable files both end in the same null as a missing manifest, so
        /// callers cannot tell these cases apart.
        /// </summary>
        public AppMetadata GetAppMetadata(string appDirectory)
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

        private AppMetadata CreateAppMetadata(string appDirectory)
        {
            var manifestPath = Path.Combine(appDirectory, "AppxManifest.xml");
            if (!_fileSystemService.FileExists(manifestPath))
            {
                return null;
            }

            var manifest = new XmlDocument();
            manifest.Load(manifestPath);

            var package = manifest.FindChildByName("Package");
            var executable = GetExecutable(package);
            var logoFullPath = GetLogoFullPath(package, appDirectory);
            var appName = GetAppName(package);
            // Only the executable is joined here; the logo helper already returns a full path, and
            // the name is used as read.
            var executableFullPath = executable == null ? null : Path.Combine(appDirectory, executable);

            return new AppMetadata(appName, executableFullPath, logoFullPath);
        }

        /// <summary>
        /// Example: Logo "Assets\StoreLogo.png" is missing, and the scale is 200. The helper then
        /// returns appDirectory\Assets\StoreLogo.scale-200.png without checking whether that file
        /// exists.
        /// </summary>
        private string GetLogoFullPath(XmlNode package, string appDirectory)
        {
            var logoRelativePath = package?.FindChildByName("Properties")?.FindChildByName("Logo")?.InnerText;

            if (logoRelativePath == null)
            {
                return null;
            }

            var logoAbsolutePath = Path.Combine(appDirectory, logoRelativePath);
            if (_fileSystemService.FileExists(logoAbsolutePath))
            {
                return logoAbsolutePath;
            }

            var logoFileNameWithoutExtension = Path.GetFileNameWithoutExtension(logoRelativePath);
            var logoFileExtension = Path.GetExtension(logoRelativePath);
            // GetDirectoryName can return null, and Path.Combine throws on a null argument, so
            // null is replaced with "".
            var logoDirectory = Path.GetDirectoryName(logoRelativePath) ?? string.Empty;
            // 100 is used when no resource node carries uap:Scale or its value is not an integer.
            var scale = GetScale(package) ?? 100;
            var logoFileNameWithScaling = $"{logoFileNameWithoutExtension}.scale-{scale}{logoFileExtension}";

            return Path.Combine(appDirectory, logoDirectory, logoFileNameWithScaling);
        }

        private static string GetAppName(XmlNode package)
        {
            if (package == null)
            {
                return null;
            }

            var properties = package.FindChildByName("Properties");
            if (properties == null)
            {
                return null;
            }

            // Strips leading and trailing braces, e.g. "{Name}" becomes "Name".
            return properties.FindChildByName("DisplayName")?.InnerText?.Trim('{', '}');
        }

        private static string GetExecutable(XmlNode package)
        {
            // Null when Applications, Application or its Executable attribute is missing; the
            // caller then leaves the executable path null.
            var applications = package?.FindChildByName("Applications")?.FindChildByName("Application");
            if (applications == null)
            {
                return null;
            }

            return applications.GetFirstOrDefaultAttribute("Executable")?.Value;
        }

        private static int? GetScale(XmlNode package)
        {
            // Looks under Resources for a child carrying uap:Scale and reads that attribute's
            // value; int.TryParse turns a null or non-numeric value into a null result.
            var scaledNode = package?.FindChildByName("Resources")?.FindChildContainingAttribute("uap:Scale");
            var scaleString = scaledNode?.GetFirstOrDefaultAttribute("uap:Scale")?.Value;

            if (!int.TryParse(scaleString, out var scale))
            {
                return null;
            }

            return scale;
        }
    }
}
