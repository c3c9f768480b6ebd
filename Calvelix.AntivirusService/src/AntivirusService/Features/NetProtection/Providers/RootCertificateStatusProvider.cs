using TelleRen.Core.Contracts.NetProtection;
using TelleRen.Persistence.Contracts.Settings;

namespace Calvelix.AntivirusService.Features.NetProtection.Providers;

/// <summary>
/// The user's root certificate decision, as stored by setup or the settings hub.
/// </summary>
public class RootCertificateStatusProvider : IRootCertificateStatusProvider
{
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;

    public RootCertificateStatusProvider(IAntivirusSettingsRepository antivirusSettingsRepository)
    {
        _antivirusSettingsRepository = antivirusSettingsRepository;
    }

    public Task<bool> IsRootCertificateApproved() => _antivirusSettingsRepository.GetIsRootCertificateApproved();
}
