/*
 * Answers two MediatR queries from stored settings. The status query combines the license
 * manager's IsExpiring result for the configured renewal window with the current licence type. The
 * type query returns only the type. Both read the type through one private helper, so they map it
 * the same way. The type is read anew from the settings repository on each request, and nothing is
 * cached.
 */
using MediatR;
using TelleRen.Core.Contracts.License;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.AntivirusService.Contracts.License.Responses;
using Calvelix.AntivirusService.Features.License.Mappers;
using Calvelix.AntivirusService.Features.License.Options;
using LicenseType = Calvelix.AntivirusService.Contracts.License.Models.LicenseType;

namespace Calvelix.AntivirusService.Features.License.Queries.Handlers;

public class LicenseStatusQueryHandler : IRequestHandler<LicenseStatusQuery, LicenseStatusResponse>, IRequestHandler<LicenseTypeQuery, LicenseType>
{
    private readonly IAntivirusLicenseManager _licenseManager;
    private readonly IAntivirusSettingsRepository _settingsRepository;
    private readonly AntivirusLicenseOptions _licenseOptions;

    public LicenseStatusQueryHandler(IAntivirusLicenseManager licenseManager, IAntivirusSettingsRepository settingsRepository, AntivirusLicenseOptions licenseOptions)
    {
        _licenseManager = licenseManager;
        _settingsRepository = settingsRepository;
        _licenseOptions = licenseOptions;
    }

    public async Task<LicenseStatusResponse> Handle(LicenseStatusQuery request, CancellationToken cancellationToken)
    {
        // The expiry check and the type lookup are two separate awaited calls, made one after the
        // other; neither depends on the other's result.
        var isExpiring = await _licenseManager.IsExpiring(_licenseOptions.LicenseValidityDaysToStartRenewal);
        var licenseType = await GetLicenseType();

        return new LicenseStatusResponse { IsExpiring = isExpiring, LicenseType = licenseType };
    }

    public async Task<LicenseType> Handle(LicenseTypeQuery request, CancellationToken cancellationToken)
    {
        var licenseType = await GetLicenseType();

        return licenseType;
    }

    /// <summary>
    /// The stored type is mapped with ToExternal, so an undefined stored value makes either query
    /// throw InvalidEnumArgumentException.
    /// </summary>
    private async Task<LicenseType> GetLicenseType()
    {
        var antivirusSettings = await _settingsRepository.GetAntivirusSettings();
        var licenseType = antivirusSettings.CurrentLicenseType.ToExternal();
        return licenseType;
    }
}
