/*
 * Turns the static NetworkChange events from System.Net.NetworkInformation into
 * NetworkAvailabilityChanged events on the event aggregator. An availability change forwards the
 * flag from its event args. An address change carries no flag, so the observer asks
 * INetworkAvailabilityChecker for the current state instead.
 */
using System;
using System.Net.NetworkInformation;
using Calvelix.Messaging;
using Calvelix.Service.Common.Network.Events;
using Calvelix.Utilities;

namespace Calvelix.Service.Common.Network.Observers;

public class NetworkAvailabilityObserver
{
    private readonly IEventAggregator _eventAggregator;
    private readonly INetworkAvailabilityChecker _networkAvailabilityChecker;

    public NetworkAvailabilityObserver(IEventAggregator eventAggregator,
        INetworkAvailabilityChecker networkAvailabilityChecker)
    {
        _eventAggregator = eventAggregator;
        _networkAvailabilityChecker = networkAvailabilityChecker;
        _eventAggregator.Subscribe(this);

        // Static events keep this instance reachable for as long as the handlers stay attached.
        NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
        NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
    }

    private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
    {
        // The PublishAsync task goes to Forget instead of being awaited, because the NetworkChange
        // callback is a synchronous void handler.
        _eventAggregator.PublishAsync(new NetworkAvailabilityChanged { IsAvailable = e.IsAvailable }).Forget();
    }

    private void OnNetworkAddressChanged(object sender, EventArgs e)
    {
        _eventAggregator.PublishAsync(new NetworkAvailabilityChanged
            { IsAvailable = _networkAvailabilityChecker.IsAvailable() }).Forget();
    }
}
