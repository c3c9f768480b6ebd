/*
 * Handles the setup command in three steps. It first stores the root-certificate approval flag,
 * then stores the license type after mapping it to its persistence form, and finally runs setup
 * with the installer and license paths. The awaits run in sequence, so both settings are saved
 * before setup starts. The cancellation token is not consulted.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.AntivirusService.Features.License.Mappers;
using Calvelix.AntivirusService.Features.Setup.Managers;
using TelleRen.Persistence.Contracts.Settings;

namespace Calvelix.AntivirusService.Features.Setup.Commands.Handlers;

public class SetupAntivirusCommandHandler : IRequestHandler<SetupAntivirusCommand>
{
    private readonly ISetupManager _setupManager;
    private readonly IAntivirusSettingsRepository _settingsRepository;

    public SetupAntivirusCommandHandler(ISetupManager setupManager,
        IAntivirusSettingsRepository settingsRepository)
    {
        _setupManager = setupManager;
        _settingsRepository = settingsRepository;
    }

    public async Task Handle(SetupAntivirusCommand request, CancellationToken cancellationToken)
    {
        await _settingsRepository.SaveIsRootCertApproved(request.IsRootCertificateApproved);
        await _settingsRepository.SaveCurrentLicenseType(LicenseModelMapper.ToPersistence(request.LicenseType));
        await _setupManager.Setup(request.InstallerPath, request.LicensePath);
    }
}
