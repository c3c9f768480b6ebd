/*
 * Supplies the current licence type in the core enum by reading the antivirus settings on every
 * call and mapping the stored persistence value with ToCore. An undefined stored value makes the
 * call throw.
 */
using TelleRen.Core.Contracts.License;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Features.License.Mappers;

namespace Calvelix.AntivirusService.Features.License.Providers;

public class LicenseTypeProvider : ILicenseTypeProvider
{
    private readonly IAntivirusSettingsRepository _settingsRepository;

    public LicenseTypeProvider(IAntivirusSettingsRepository settingsRepository)
    {
        _settingsRepository = settingsRepository;
    }

    public async Task<LicenseType> GetCurrentLicenseType()
    {
        var settings = await _settingsRepository.GetAntivirusSettings();
        var licenseType = settings.CurrentLicenseType.ToCore();
        return licenseType;
    }
}
