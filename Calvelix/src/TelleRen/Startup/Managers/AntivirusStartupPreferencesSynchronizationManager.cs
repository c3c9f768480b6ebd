/*
 * Applies the user's chosen startup protection settings (net protection, realtime protection,
 * scheduled scans) to the antivirus service through Caliburn event handlers. If the hub is not
 * connected when the choice arrives, the settings are saved to a repository instead. When the
 * service later reports that it is available and the repository flags a pending synchronization,
 * the saved settings are applied and then deleted. Both paths share UpdateStartupConfiguration,
 * which configures the three features one after another.
 */
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Startup.Messages;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Features.DynamicOnboarding.Antivirus;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Onboarding.Antivirus;
using Caliburn.Micro;

namespace TelleRen.Startup.Managers;

public class AntivirusStartupPreferencesSynchronizationManager : IHandle<AntivirusProtectionPreferencesSelected>,
                                                                 IHandle<AntivirusServiceAvailabilityChanged>
{
    private readonly IAntivirusHubConnectionManager _antivirusConnectionManager;
    private readonly INetProtectionClient _netProtectionClient;
    private readonly IRealtimeProtectionClient _realtimeProtectionClient;
    private readonly IScheduledScanClient _scheduledScanClient;
    private readonly IAntivirusStartupSettingsRepository _antivirusStartupSettingsRepository;

    public AntivirusStartupPreferencesSynchronizationManager(IAntivirusHubConnectionManager antivirusConnectionManager,
        INetProtectionClient netProtectionClient, IRealtimeProtectionClient realtimeProtectionClient,
        IScheduledScanClient scheduledScanClient,
        IAntivirusStartupSettingsRepository antivirusStartupSettingsRepository)
    {
        _antivirusConnectionManager = antivirusConnectionManager;
        _netProtectionClient = netProtectionClient;
        _realtimeProtectionClient = realtimeProtectionClient;
        _scheduledScanClient = scheduledScanClient;
        _antivirusStartupSettingsRepository = antivirusStartupSettingsRepository;
    }

    /// <summary>
    /// When connected, the settings are applied at once and nothing is stored. Otherwise they are
    /// saved for the availability handler to replay. The cancellation token is not passed to any
    /// call.
    /// </summary>
    public async Task HandleAsync(AntivirusProtectionPreferencesSelected message, CancellationToken cancellationToken)
    {
        var startupPreferences = CreateAntivirusStartupPreferences(message);

        if (IsConnectedToAntivirus())
        {
            await UpdateStartupConfiguration(startupPreferences);

            return;
        }

        // The saved settings are replayed only after an availability event, and only if the
        // repository reports that synchronization is required.
        await _antivirusStartupSettingsRepository.SetAntivirusProtectionStartupPreferences(startupPreferences);
    }

    public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // Events reporting that the service became unavailable are ignored. Every early return in
        // this method leaves any saved settings in place.
        if (!message.IsAvailable)
        {
            return;
        }

        var isSynchronizationRequired =
            await _antivirusStartupSettingsRepository.GetIsAntivirusPreferencesSynchronizationRequired();
        if (!isSynchronizationRequired)
        {
            return;
        }

        var startupPreferences = await _antivirusStartupSettingsRepository.GetAntivirusProtectionStartupPreferences();
        // A null result means there is nothing to apply, even though synchronization was flagged,
        // so nothing is deleted.
        if (startupPreferences == null)
        {
            return;
        }

        await UpdateStartupConfiguration(startupPreferences);
        // Deletion runs only after all three ConfigureStartup calls succeed. If one throws, the
        // settings stay saved and are replayed on the next availability event.
        await _antivirusStartupSettingsRepository.DeleteAntivirusProtectionStartupPreferences();
    }

    private static AntivirusProtectionStartupPreferences CreateAntivirusStartupPreferences(
        AntivirusProtectionPreferencesSelected message)
    {
        // Copies the three flags one to one; for example, true/false/true in the message gives the
        // same three values here.
        return new AntivirusProtectionStartupPreferences
        {
            ShouldStartNetProtection = message.ShouldStartNetProtection,
            ShouldStartRealtimeProtection = message.ShouldStartRealtimeProtection,
            ShouldStartScheduledScans = message.ShouldStartScheduledScans,
        };
    }

    private bool IsConnectedToAntivirus()
    {
        return _antivirusConnectionManager.IsConnected();
    }

    /// <summary>
    /// Each client call is awaited before the next starts. If net protection throws, realtime
    /// protection and scheduled scans are not configured.
    /// </summary>
    private async Task UpdateStartupConfiguration(AntivirusProtectionStartupPreferences startupPreferences)
    {
        await ConfigureNetProtection(startupPreferences.ShouldStartNetProtection);
        await ConfigureRealtimeProtection(startupPreferences.ShouldStartRealtimeProtection);
        await ConfigureScheduledScans(startupPreferences.ShouldStartScheduledScans);
    }


    /// <summary>
    /// Each Configure method passes a single flag to its own client; true or false is forwarded
    /// unchanged as that feature's startup setting.
    /// </summary>
    private async Task ConfigureNetProtection(bool shouldStartNetProtection)
    {
        await _netProtectionClient.ConfigureStartup(shouldStartNetProtection);
    }

    private async Task ConfigureRealtimeProtection(bool shouldStartRealtimeProtection)
    {
        await _realtimeProtectionClient.ConfigureStartup(shouldStartRealtimeProtection);
    }

    private async Task ConfigureScheduledScans(bool shouldStartScheduledScans)
    {
        await _scheduledScanClient.ConfigureStartup(shouldStartScheduledScans);
    }
}
