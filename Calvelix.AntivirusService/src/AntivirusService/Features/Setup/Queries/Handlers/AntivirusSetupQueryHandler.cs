/*
 * Answers two mediator queries about the antivirus engine: its current setup state, and the
 * configuration a setup would use. The state is computed synchronously from the installer's
 * installation status and the connector's connection flags, then wrapped in a completed task. The
 * config query sends a nested LicenseTypeQuery through the same mediator, then asks for the root
 * certificate approval, and packs both answers into a SetupConfig.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using TelleRen.Core.Contracts.EngineConnection;
using TelleRen.Core.Contracts.NetProtection;
using TelleRen.Core.Contracts.Setup;
using TelleRen.Core.Contracts.Setup.Models;
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.AntivirusService.Contracts.Setup.Models;
using Calvelix.AntivirusService.Features.License.Queries;

namespace Calvelix.AntivirusService.Features.Setup.Queries.Handlers;

public class AntivirusSetupQueryHandler : IRequestHandler<AntivirusSetupStateQuery, EngineSetupState>,
                                          IRequestHandler<CurrentAntivirusSetupConfigQuery, SetupConfig>
{
    private readonly IAntivirusInstaller              _antivirusInstaller;
    private readonly IAntivirusEngineConnector              _engineConnector;
    private readonly IRootCertificateStatusProvider   _rootCertificateStatusProvider;
    private readonly IMediator                        _mediator;

    public AntivirusSetupQueryHandler(
        IAntivirusInstaller antivirusInstaller,
        IRootCertificateStatusProvider rootCertificateStatusProvider,
        IAntivirusEngineConnector engineConnector,
        IMediator mediator)
    {
        _antivirusInstaller = antivirusInstaller;
        _engineConnector = engineConnector;
        _rootCertificateStatusProvider = rootCertificateStatusProvider;
        _mediator = mediator;
    }

    /// <summary>
    /// Order matters: NotSetup is checked first, so an engine that is absent is never reported
    /// as RepairNeeded even when the connector is also idle.
    /// </summary>
    public Task<EngineSetupState> Handle(AntivirusSetupStateQuery request, CancellationToken cancellationToken)
    {
        var installationStatus = _antivirusInstaller.GetInstallationStatus();

        if (installationStatus == InstallationStatus.NotInstalled)
        {
            return Task.FromResult(EngineSetupState.NotSetup);
        }

        // && binds tighter than ||, so this reads as RepairRequired OR (not connected AND not
        // connecting). An installed engine whose connector is still connecting therefore counts as
        // Setup.
        if (installationStatus == InstallationStatus.RepairRequired ||
            !_engineConnector.IsConnected() && !_engineConnector.IsConnecting())
        {
            return Task.FromResult(EngineSetupState.RepairNeeded);
        }

        // Reached only for an installed status other than RepairRequired, with the connector
        // either connected or connecting.
        return Task.FromResult(EngineSetupState.Setup);
    }

    public async Task<SetupConfig> Handle(CurrentAntivirusSetupConfigQuery request, CancellationToken cancellationToken)
    {
        var licenseType = await GetLicenseType(cancellationToken);
        var isRootCertificateApproved = await _rootCertificateStatusProvider.IsRootCertificateApproved();

        return new SetupConfig
        {
            IsRootCertificateApproved = isRootCertificateApproved,
            LicenseType = licenseType
        };
    }

    /// <summary>
    /// This applies the same None-to-LocalOnly rule as UpdateSetupInitializationManager, so both
    /// paths report the same license type for the same query result.
    /// </summary>
    private async Task<LicenseType> GetLicenseType(CancellationToken cancellationToken)
    {
        var licenseType = await _mediator.Send(new LicenseTypeQuery(), cancellationToken);
        return licenseType == LicenseType.None ? LicenseType.LocalOnly : licenseType;
    }
}
