/*
 * Downloads the EPP license, full or limited, through the license API client, with a Polly retry
 * policy around each attempt. Each attempt gets its own timeout, and a failed attempt is retried
 * after a fixed delay. Once the retries are used up, the last error is logged and rethrown as a
 * DomainException of type EppLicenseDownloadFailed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using NLog;

using Polly;

using Calvelix.API.Clients;
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.Domain.Errors;
using Calvelix.Infrastructure.Antivirus.License.Options;

namespace Calvelix.Infrastructure.Antivirus.License
{
    public class AntivirusLicenseDownloader : IAntivirusLicenseDownloader
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IAntivirusLicenseClient _antivirusClient;
        private readonly AntivirusLicenseOptions _options;
        private readonly IAsyncPolicy _downloadRetryPolicy;

        public AntivirusLicenseDownloader(
            IAntivirusLicenseClient antivirusClient,
            AntivirusLicenseOptions options)
        {
            _antivirusClient = antivirusClient;
            _options = options;
            _downloadRetryPolicy = CreateDownloadRetryPolicy();
        }

        public async Task DownloadEppLicense(string licensePath, LicenseType licenseType)
        {
            try
            {
                await _downloadRetryPolicy.ExecuteAsync(async () =>
                {
                    await GetLicense(licensePath, licenseType);
                });
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "License operation failed");
                throw new DomainException(DomainExceptionTypes.EppLicenseDownloadFailed, exception);
            }
        }

        private async Task GetLicense(string licensePath, LicenseType licenseType)
        {
            // A new CancellationTokenSource for each attempt gives every retry the full
            // DownloadTimeout instead of one deadline shared by all attempts.
            using var cts = new CancellationTokenSource(_options.DownloadTimeout);
            if (licenseType == LicenseType.Full)
            {
                await _antivirusClient.GetEppFeatureFullLicense(licensePath, cts.Token);
            }
            else
            {
                await _antivirusClient.GetEppFeatureLimitedLicense(licensePath, cts.Token);
            }
        }

        private IAsyncPolicy CreateDownloadRetryPolicy()
        {
            // Every exception type is retried. With DownloadRetryCount 3 there are up to four
            // attempts, with the same DelayBetweenDownloadRetries wait between consecutive ones;
            // the retry index passed to the lambda is ignored.
            return Policy.Handle<Exception>()
                .WaitAndRetryAsync(_options.DownloadRetryCount, _ => _options.DelayBetweenDownloadRetries);
        }
    }
}
