/*
 * Keeps the antivirus license current by downloading a new license file and handing it to the
 * license client. There are three triggers: the service becoming available with an expiring
 * license, an explicit expiring-license message, and a detected upgrade to Full. Each trigger
 * funnels into `UpdateLicense`, which first narrows the type to Full or Limited. It then downloads
 * to the configured path and starts the update from that same path. If the download throws, the
 * client is told the update failed and no update is started.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.AntivirusService.Contracts.License.Events;
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.License;
using Calvelix.Infrastructure.Antivirus.License.Options;

namespace TelleRen.Setup.Managers;

public class AntivirusLicenseUpdateManager : IHandle<LicenseIsExpiring>, IHandle<AntivirusServiceAvailabilityChanged>, IHandle<LicenseUpdateToFullDetected>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IAntivirusLicenseDownloader _licenseDownloader;
    private readonly ILicenseClient _licenseClient;
    private readonly AntivirusLicenseOptions _licenseOptions;

    public AntivirusLicenseUpdateManager(
        IAntivirusLicenseDownloader licenseDownloader, ILicenseClient licenseClient, AntivirusLicenseOptions licenseOptions)
    {
        _licenseDownloader = licenseDownloader;
        _licenseClient = licenseClient;
        _licenseOptions = licenseOptions;
    }

    public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // Losing availability needs no action; only the service coming back triggers a status
        // check.
        if (!message.IsAvailable)
        {
            return;
        }

        var licenseStatusResult = await _licenseClient.GetLicenseStatus();
        // When the status query fails, nothing is downloaded and the failure is not logged here.
        if (!licenseStatusResult.IsSuccess)
        {
            return;
        }
        
        var licenseStatus = licenseStatusResult.Value;
        if (licenseStatus.IsExpiring)
        {
            _logger.Info($"Antivirus {licenseStatus.LicenseType} license is expiring, updating license");
            await UpdateLicense(licenseStatus.LicenseType);
        }
    }

    public async Task HandleAsync(LicenseIsExpiring message, CancellationToken cancellationToken)
    {
        await UpdateLicense(message.LicenseType);
    }

    public async Task HandleAsync(LicenseUpdateToFullDetected message, CancellationToken cancellationToken)
    {
        // The upgrade message carries no type, so Full is requested directly.
        await UpdateLicense(LicenseType.Full);
    }

    private async Task UpdateLicense(LicenseType licenseType)
    {
        // The requested type is reassigned here, so the logs and both client calls below use the
        // narrowed value.
        licenseType = SelectLicenseType(licenseType);
        _logger.Info($"Downloading new {licenseType} license");
        
        try
        {
            await _licenseDownloader.DownloadEppLicense(_licenseOptions.LicensePath, licenseType);
        }
        catch
        {
            _logger.Warn($"Failed to download antivirus {licenseType} license");
            await _licenseClient.FailLicenseUpdate();
            return;
        }
        
        _logger.Info($"Updating to new {licenseType} license");
        await _licenseClient.StartLicenseUpdate(_licenseOptions.LicensePath, licenseType);
        _logger.Info("Successfully updated antivirus license");
    }

    private static LicenseType SelectLicenseType(LicenseType licenseType)
    {
        // Every type other than Full, whatever its value, maps to Limited.
        return licenseType == LicenseType.Full ? LicenseType.Full : LicenseType.Limited;
    }
}
