/*
 * Tip of the VPN screen tour for the recent locations list. It closes itself when the user changes
 * the location search term or first scrolls the locations list. It also tracks whether the generic
 * locations tab is active, as a bindable property.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Locations.Events;
using Calvelix.Locations.Messages;
using Calvelix.OverlayOnboarding.Service;

namespace Calvelix.OverlayOnboarding.UI.VpnScreenOnboarding.ViewModels;

public class RecentLocationsTipViewModel : OverlayOnboardingTip,
    IHandle<LocationSearchTermChangedMessage>, IHandle<LocationsFirstScrolled>, IHandle<LocationsTabChanged>
{
    /// <summary>
    /// Starts true, which assumes the generic tab until a LocationsTabChanged message says
    /// otherwise.
    /// </summary>
    private bool _isGeneralLocationsTabActive = true;

    public RecentLocationsTipViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOverlayOnboardingService overlayOnboardingService)
        : base(eventAggregator, analyticsController, overlayOnboardingService)
    {
        OnboardingType = Enums.OverlayOnboardingType.VpnScreen;
    }

    public bool IsGeneralLocationsTabActive
    {
        get => _isGeneralLocationsTabActive;
        // Caliburn's Set raises a change notification only when the value differs, so bindings
        // update only on a real tab switch.
        set => Set(ref _isGeneralLocationsTabActive, value);
    }

    public async Task HandleAsync(LocationSearchTermChangedMessage message, CancellationToken cancellationToken)
    {
        await TryCloseAsync();
    }

    public async Task HandleAsync(LocationsFirstScrolled message, CancellationToken cancellationToken)
    {
        await TryCloseAsync();
    }

    public Task HandleAsync(LocationsTabChanged message, CancellationToken cancellationToken)
    {
        // Any tab other than LocationType.Generic makes this false.
        IsGeneralLocationsTabActive = message.ActiveTab == LocationType.Generic;

        return Task.CompletedTask;
    }
}
