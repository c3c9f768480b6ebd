/*
 * Checks whether the antivirus licence is close to expiring and, if it is, publishes a
 * LicenseIsExpiring event with the stored licence type. Two events run the same check: the engine
 * connecting and the check interval passing. The constructor subscribes the instance to the event
 * aggregator, so the handlers only run for instances that were constructed. The expiry window
 * comes from the LicenseValidityDaysToStartRenewal option, which the license manager interprets.
 * The licence type is read from the settings repository only when the license manager reports that
 * the licence is expiring. The event mapper elsewhere in this document converts the published
 * event into its contract form.
 */
using TelleRen.Core.Contracts.License;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.License.Events;
using Calvelix.AntivirusService.Features.License.Mappers;
using Calvelix.AntivirusService.Features.License.Options;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.License.ProcessManagers;

public class LicenseExpirationHandler : IHandle<LicenseCheckIntervalPassed>, IHandle<AntivirusEngineConnected>
{
    private readonly IAntivirusLicenseManager _antivirusLicenseManager;
    private readonly IAntivirusSettingsRepository _settingsRepository;
    private readonly AntivirusLicenseOptions _options;
    private readonly IEventAggregator _eventAggregator;

    public LicenseExpirationHandler(IEventAggregator eventAggregator, IAntivirusLicenseManager antivirusLicenseManager, IAntivirusSettingsRepository settingsRepository, AntivirusLicenseOptions options)
    {
        _antivirusLicenseManager = antivirusLicenseManager;
        _settingsRepository = settingsRepository;
        _eventAggregator = eventAggregator;
        _options = options;
        _eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        await NotifyOnLicenseExpiration();
    }

    public async Task HandleAsync(LicenseCheckIntervalPassed message, CancellationToken cancellationToken)
    {
        await NotifyOnLicenseExpiration();
    }

    /// <summary>
    /// A false result from IsExpiring ends the method with no event and no settings read.
    /// </summary>
    private async Task NotifyOnLicenseExpiration()
    {
        var isExpiring = await _antivirusLicenseManager.IsExpiring(_options.LicenseValidityDaysToStartRenewal);
        if (isExpiring)
        {
            await InvokeAntivirusLicenseIsExpiring();
        }
    }

    private async Task InvokeAntivirusLicenseIsExpiring()
    {
        var antivirusSettings = await _settingsRepository.GetAntivirusSettings();
        // The stored persistence type is mapped to the external enum, so an undefined stored value
        // throws here and no event is published.
        var licenseType = antivirusSettings.CurrentLicenseType.ToExternal();
        await _eventAggregator.PublishAsync(new LicenseIsExpiring { LicenseType = licenseType });
    }
}
