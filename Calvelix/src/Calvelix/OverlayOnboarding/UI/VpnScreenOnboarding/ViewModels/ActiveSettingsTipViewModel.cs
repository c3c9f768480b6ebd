/*
 * Tip of the VPN screen tour for the connection metrics area. Its next-step action closes the tip
 * and advances the tour only when recent locations are stored. With an empty list, the
 * recent-locations tip is not requested from here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.OverlayOnboarding.Service;

namespace Calvelix.OverlayOnboarding.UI.VpnScreenOnboarding.ViewModels;

public class ActiveSettingsTipViewModel : OverlayOnboardingTip
{
    private readonly IOverlayOnboardingService _overlayOnboardingService;
    private readonly SettingsStorage _settingsStorage;

    public ActiveSettingsTipViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOverlayOnboardingService overlayOnboardingService,
        SettingsStorage settingsStorage)
        : base(eventAggregator, analyticsController, overlayOnboardingService)
    {
        _settingsStorage = settingsStorage;
        _overlayOnboardingService = overlayOnboardingService;
        OnboardingType = Enums.OverlayOnboardingType.VpnScreen;
    }

    public Func<Task> TriggerNextStepAction => async () =>
    {
        await TryCloseAsync();

        // Any() is true for one or more stored entries, which advances the tour. With zero
        // entries, the tip just stays closed.
        var isRecentLocation = (await _settingsStorage.GetRecentLocations()).Any();

        if (isRecentLocation) await _overlayOnboardingService.TriggerNextOnboardingStep(OnboardingType);
    };
}
