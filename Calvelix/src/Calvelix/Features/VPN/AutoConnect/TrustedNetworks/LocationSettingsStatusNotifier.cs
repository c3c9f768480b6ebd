/*
 * Relays geolocator status changes to the app's event aggregator. It subscribes in the
 * constructor, and on each change it logs the status and republishes it on the UI thread as an
 * Events.LocationServicesStatusChanged. Dispose removes the subscription, and the registration
 * keeps a single shared instance.
 */
using NLog;
using System;
using Caliburn.Micro;
using Calvelix.WinRT.Abstractions.WindowsSettings.LocationService;

namespace Calvelix.Features.VPN.AutoConnect.TrustedNetworks;

public class LocationSettingsStatusNotifier :
    IDisposable
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IEventAggregator _eventAggregator;
    private readonly IGeolocatorWrapper _geolocator;

    public LocationSettingsStatusNotifier(
        IEventAggregator eventAggregator,
        IGeolocatorWrapper geolocator)
    {
        _eventAggregator = eventAggregator;
        _geolocator = geolocator;

        _geolocator.LocationServicesStatusChanged += OnLocationServicesStatusChanged;
    }

    public void Dispose()
    {
        _geolocator.LocationServicesStatusChanged -= OnLocationServicesStatusChanged;
    }

    /// <summary>
    /// The handler is async void because it is attached directly to the event. Only Status is
    /// copied from the wrapper's payload into the app-level event.
    /// </summary>
    private async void OnLocationServicesStatusChanged(
        object sender,
        LocationServicesStatusChanged locationStatusInformation)
    {
        _logger.Info($"Location service status changed: {locationStatusInformation.Status}");
        await _eventAggregator.PublishOnUIThreadAsync(new Events.LocationServicesStatusChanged {Status = locationStatusInformation.Status});
    }

}
