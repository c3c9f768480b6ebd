/*
 * Keeps the last connected location and uses it to open the multi-hop location editor.
 * ExitLocationChangedMessage always overwrites that location, while VpnStateChanged overwrites it
 * only for a Connected state that carries a location. ChangeExitLocation opens the editor on the
 * Vpn router, seeded with that location, and then subscribes to the exit-location observer. The
 * subscribed handler waits through the intermediate multi-hop states, sends analytics once the
 * exit connection is made, and then unsubscribes.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Locations.ViewModels;
using Calvelix.Locations.Enums;
using Calvelix.Infrastructure.SoftwareDefinedNetwork;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace Calvelix.Home.ViewModels;

public class ChangeExitLocationButtonViewModel : 
    AppScreen,
    IHandle<VpnStateChanged>,
    IHandle<ExitLocationChangedMessage>
{
    private readonly LocationsBaseViewModel.Factory _locationsBaseFactory;
    private readonly IExitLocationStateObserver _exitLocationStateObserver;
    private readonly IAppNavigator _appNavigator;
    /// <summary>
    /// Null until one of the handlers receives a location; passed unchanged to the editor factory,
    /// so the editor may open with no location.
    /// </summary>
    private Location _lastConnectedLocation;

    public ChangeExitLocationButtonViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IExitLocationStateObserver exitLocationStateObserver,
        IAppNavigator appNavigator,
        LocationsBaseViewModel.Factory locationsBaseFactory) : base(eventAggregator, analyticsController)
    {
        _exitLocationStateObserver = exitLocationStateObserver;
        _appNavigator = appNavigator;
        _locationsBaseFactory = locationsBaseFactory;
    }

    public Task HandleAsync(ExitLocationChangedMessage message, CancellationToken cancellationToken)
    {
        _lastConnectedLocation = message.Location;
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Other states, and a Connected state with no location, leave the previous value in place,
        // so a disconnect does not clear it.
        if (message.State != VpnState.Connected || !message.Location.HasValue)
        {
            return Task.CompletedTask;
        }

        _lastConnectedLocation = message.Location.Value;
        return Task.CompletedTask;
    }

    public async Task ChangeExitLocation()
    {
        // The observer subscription happens only after OpenScreen completes, so state changes
        // raised while the screen is opening are not seen.
        await _appNavigator.OpenScreen(RouterType.Vpn, _locationsBaseFactory(LocationPurpose.MultiHopLocationEditor, _lastConnectedLocation));
        _exitLocationStateObserver.StateChanged += OnExitLocationChanged;
    }

    private void OnExitLocationChanged(object? _, ExitLocationStateChangedEventArgs args)
    {
        // Returning here keeps the handler subscribed, so it still sees the final state after
        // these intermediate ones.
        if (args.MultiHopState == MultiHopState.NotConnected || args.MultiHopState == MultiHopState.ConnectingToExit)
        {
            return;
        }

        // Both events fire only for ConnectedToExit; the first carries the exit connection name as
        // its parameter.
        if (args.MultiHopState == MultiHopState.ConnectedToExit)
        {
            AnalyticsController.TriggerButtonClickEvent("DynamicMultihopChangeExit", args.ExitConnectionName).Forget();
            AnalyticsController.TriggerButtonClickEvent("DynamicMultihopChangeExitId").Forget();
        }

        // Reached for ConnectedToExit and for any other state not filtered above, so each
        // subscription ends after one non-intermediate change.
        _exitLocationStateObserver.StateChanged -= OnExitLocationChanged;
    }
}
