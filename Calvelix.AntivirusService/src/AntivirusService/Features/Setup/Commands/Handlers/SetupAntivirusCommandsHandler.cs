/*
 * Handles three MediatR commands for the antivirus engine: downloading its installer, setting it
 * up and repairing it. Setup and repair first persist the root-certificate approval and license
 * type, then hand the configured installer path and the request's license path to the setup
 * manager. All three commands read the same installer path from SetupOptions, so the file the
 * download writes is the one setup and repair are given.
 */
using MediatR;

using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Features.Setup.Downloaders;
using Calvelix.AntivirusService.Features.License.Mappers;
using Calvelix.AntivirusService.Features.Setup.Managers;
using Calvelix.AntivirusService.Features.Setup.Options;

namespace Calvelix.AntivirusService.Features.Setup.Commands.Handlers;

public class SetupAntivirusCommandsHandler(ISetupManager setupManager, IAntivirusSettingsRepository settingsRepository,
    IAntivirusInstallerDownloader installerDownloader, SetupOptions setupOptions) : IRequestHandler<SetupAntivirusCommand>,
    IRequestHandler<RepairAntivirusCommand>, IRequestHandler<DownloadEngineInstallerCommand>
{
    public async Task Handle(DownloadEngineInstallerCommand request, CancellationToken cancellationToken)
    {
        await installerDownloader.DownloadTo(setupOptions.InstallerPath);
    }

    public async Task Handle(RepairAntivirusCommand request, CancellationToken cancellationToken)
    {
        // The settings are saved before the repair starts, so they stay persisted even if the
        // repair later throws.
        await settingsRepository.SaveIsRootCertApproved(request.IsRootCertificateApproved);
        await settingsRepository.SaveCurrentLicenseType(request.LicenseType.ToPersistence());

        await setupManager.Repair(setupOptions.InstallerPath, request.LicensePath);
    }

    public async Task Handle(SetupAntivirusCommand request, CancellationToken cancellationToken)
    {
        // Same order as repair: persist the settings first, then run the setup manager.
        await settingsRepository.SaveIsRootCertApproved(request.IsRootCertificateApproved);
        await settingsRepository.SaveCurrentLicenseType(request.LicenseType.ToPersistence());

        await setupManager.Setup(setupOptions.InstallerPath, request.LicensePath);
    }
}
