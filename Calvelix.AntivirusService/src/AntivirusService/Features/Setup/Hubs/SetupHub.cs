/*
 * Exposes setup operations to hub clients by turning each call into a MediatR query or command
 * sent through one ISender. Queries and the installer download are awaited, so the caller gets
 * their result or exception. Setup and repair are only started and are not awaited.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Setup.Hubs;
using Calvelix.AntivirusService.Contracts.Setup.Models;
using Calvelix.AntivirusService.Features.Setup.Commands;
using Calvelix.AntivirusService.Features.Setup.Queries;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.Setup.Hubs;

public class SetupHub(ISender requestSender) : ISetupHubServer
{
    private readonly ISender _requestSender = requestSender;

    public async Task<EngineSetupState> GetSetupState()
    {
        return await _requestSender.Send(new AntivirusSetupStateQuery());
    }

    public async Task DownloadEngineInstaller()
    {
        await _requestSender.Send(new DownloadEngineInstallerCommand());
    }

    public Task StartSetup(string licensePath, bool isRootCertificateApproved,
        Contracts.License.Models.LicenseType licenseType)
    {
        // The send task is passed to Forget and not awaited. The call returns before setup
        // finishes, and neither the setup's outcome nor its exceptions are returned through this
        // method.
        _requestSender.Send(new SetupAntivirusCommand
        {
            LicensePath = licensePath,
            IsRootCertificateApproved = isRootCertificateApproved,
            LicenseType = licenseType
        }).Forget();

        return Task.CompletedTask;
    }

    public Task StartRepair(string licensePath, bool isRootCertificateApproved,
        Contracts.License.Models.LicenseType licenseType)
    {
        // Same as StartSetup: the repair is started, and the returned task completes without
        // waiting for it.
        _requestSender.Send(new RepairAntivirusCommand
        {
            LicensePath = licensePath,
            IsRootCertificateApproved = isRootCertificateApproved,
            LicenseType = licenseType
        }).Forget();

        return Task.CompletedTask;
    }

    public async Task<SetupConfig> GetCurrentSetupConfig()
    {
        return await _requestSender.Send(new CurrentAntivirusSetupConfigQuery());
    }
}
