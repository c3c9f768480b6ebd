using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.StateTracking;
using Calvelix.Settings.VpnSettings.AutoConnect.StateTrackers.States;
using Calvelix.Utilities;

namespace Calvelix.Settings.VpnSettings.AutoConnect.ViewModels;

/// <summary>
/// Shows the trusted networks list when it can be used, else what keeps it from being used: no
/// location access, no network, or the internet cut by the kill switch.
/// </summary>
public class TrustedNetworksMainViewModel : Conductor<Screen>
{
    private readonly IStateTracker<TrustedNetworksState> _stateTracker;
    private readonly IViewModelProvider _viewModelProvider;
    private IDisposable? _stateSubscription;

    public TrustedNetworksMainViewModel(IStateTracker<TrustedNetworksState> stateTracker, IViewModelProvider viewModelProvider)
    {
        _stateTracker = stateTracker;
        _viewModelProvider = viewModelProvider;
    }

    /// <summary>
    /// Show is queued on the UI thread because it activates a screen. The subscription does not
    /// await the returned task.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        // DistinctUntilChanged lets a state update whose Status is unchanged through without
        // reactivating the same screen.
        _stateSubscription = _stateTracker.State
            .Select(state => state.Status)
            .DistinctUntilChanged()
            .Subscribe(status => Execute.OnUIThreadAsync(() => Show(status)).Forget());
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Disposing here and subscribing again in OnActivateAsync keeps a reactivated screen from
        // holding two subscriptions.
        _stateSubscription?.Dispose();
        _stateSubscription = null;

        await base.OnDeactivateAsync(close, cancellationToken);
    }

    private Task Show(TrustedNetworksAvailabilityStatus status)
    {
        // Every status not listed here shows the list.
        Screen screen = status switch
        {
            TrustedNetworksAvailabilityStatus.LocationServicesAccessNeeded => _viewModelProvider.GetForView<LocationServiceAccessRequestViewModel>(),
            TrustedNetworksAvailabilityStatus.NetworkUnavailable => _viewModelProvider.GetForView<NoInternetNotificationViewModel>(),
            TrustedNetworksAvailabilityStatus.InternetKilled => _viewModelProvider.GetForView<KillSwitchOnErrorNotificationViewModel>(),
            _ => _viewModelProvider.GetForView<TrustedNetworksListViewModel>()
        };

        return ActivateItemAsync(screen);
    }
}
