/*
 * When the main VPN screen reports that it has initialized, starts the VPN screen overlay
 * onboarding, unless it was already shown and the user did not ask for it again. It then stores
 * that onboarding happened.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Home.Events;
using Calvelix.OverlayOnboarding.Enums;
using Calvelix.OverlayOnboarding.Service;

namespace Calvelix.OverlayOnboarding.Notifiers;

public class VpnDashboardOnboardingNotifier : IHandle<MainVpnScreenInitialized>
{
    private readonly SettingsStorage _settingsStorage;
    private readonly IOverlayOnboardingService _onboardingService;

    public VpnDashboardOnboardingNotifier(SettingsStorage settingsStorage, IOverlayOnboardingService onboardingService)
    {
        _settingsStorage = settingsStorage;
        _onboardingService = onboardingService;
    }

    public async Task HandleAsync(MainVpnScreenInitialized message, CancellationToken cancellationToken)
    {
        var wasOnboarded = await _settingsStorage.GetWasOnboarded();

        // A manual trigger overrides the stored flag, so the tour can be replayed after it has
        // been saved.
        if (wasOnboarded && !_onboardingService.GetIsTriggeredManually())
            return;

        await _onboardingService.TriggerOnboarding(OverlayOnboardingType.VpnScreen);

        // Saved only after the trigger returns, so if TriggerOnboarding throws, the flag stays
        // unset and the tour runs again on the next initialization.
        await _settingsStorage.SaveWasOnboarded();
    }
}
