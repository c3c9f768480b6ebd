/*
 * Stands in for the license downloader by copying a bundled test license file to the requested
 * path instead of calling any service. The source folder is the one given to the constructor, or
 * an Antivirus folder under the application base directory when none is given.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.Infrastructure.Antivirus.License
{
    public class DebugAntivirusLicenseDownloader : IAntivirusLicenseDownloader
    {
        private readonly string? _licenseDirectory;
        private readonly IFileSystemService _fileSystemService;

        public DebugAntivirusLicenseDownloader(IFileSystemService fileSystemService)
            : this(null, fileSystemService)
        {
        }

        public DebugAntivirusLicenseDownloader(string? licenseDirectory, IFileSystemService fileSystemService)
        {
            _licenseDirectory = licenseDirectory;
            _fileSystemService = fileSystemService;
        }

        public Task DownloadEppLicense(string licensePath, LicenseType licenseType)
        {
            var baseDir = _licenseDirectory ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Antivirus");
            // Full picks the all-features test license; any other license type falls back to the
            // limited one.
            var testLicenseFile = licenseType == LicenseType.Full
                ? Path.Combine(baseDir, "eppTestLicenseAllFeatures.lic")
                : Path.Combine(baseDir, "eppTestLicenseLimitedFeatures.lic");

            // The destination folder is created first so that the copy has a folder to write into.
            _fileSystemService.EnsureDirectoryExists(Path.GetDirectoryName(licensePath)!);
            _fileSystemService.CopyForce(testLicenseFile, licensePath);

            return Task.CompletedTask;
        }
    }
}
