/*
 * Settings for license downloads: a license path, the per-attempt timeout, the number of retries
 * after the first try, and the fixed delay between tries.
 */
namespace Calvelix.Infrastructure.Antivirus.License.Options
{
    public record AntivirusLicenseOptions
    {
        public required string LicensePath { get; init; }

        public required TimeSpan DownloadTimeout { get; init; }

        public required int DownloadRetryCount { get; init; }

        public required TimeSpan DelayBetweenDownloadRetries { get; init; }
    }
}
