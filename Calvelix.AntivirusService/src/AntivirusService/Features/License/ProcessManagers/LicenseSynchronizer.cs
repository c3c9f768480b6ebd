/*
 * Gives an unlicensed pre-installed product a default Limited licence when the service starts. On
 * ServiceStarted it reads the stored licence type. It goes on only when that type is None, and
 * then only when the installer reports PreInstalled or UpgradedWhilePreInstalled. For any other
 * installation status the stored None is left as it is. Running it again after a save does
 * nothing, because the stored type is no longer None.
 */
using TelleRen.Core.Contracts.Setup;
using TelleRen.Core.Contracts.Setup.Models;
using TelleRen.Persistence.Contracts.License;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.License.ProcessManagers;

public class LicenseSynchronizer : IHandle<ServiceStarted>
{
    /// <summary>
    /// The type written for a qualifying pre-installed product that has no licence.
    /// </summary>
    private const LicenseType DefaultLicenseType = LicenseType.Limited;
    private readonly IAntivirusSettingsRepository _settingsRepository;
    private readonly IAntivirusInstaller _installer;

    public LicenseSynchronizer(IAntivirusSettingsRepository settingsRepository, IAntivirusInstaller installer, IEventAggregator eventAggregator)
    {
        _settingsRepository = settingsRepository;
        _installer = installer;
        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        var antivirusSettings = await _settingsRepository.GetAntivirusSettings();
        var currentLicenseType = antivirusSettings.CurrentLicenseType;
        // Any stored type other than None (unlicensed) is kept, so an existing trial or valid licence is
        // never downgraded to trial.
        if (currentLicenseType != LicenseType.None)
        {
            return;
        }

        var status = _installer.GetInstallationStatus();

        // For example, a status outside these two returns here and the settings keep None, so only
        // pre-installed setups get the default.
        if (status != InstallationStatus.PreInstalled && status != InstallationStatus.UpgradedWhilePreInstalled)
        {
            return;
        }

        await _settingsRepository.SaveCurrentLicenseType(DefaultLicenseType);
    }
}
