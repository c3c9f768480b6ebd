/*
 * Picks which SDN feature, if any, should run for the current VPN connection and exit location,
 * then starts or stops it through the feature runner. Every event handler updates the shared VPN,
 * manual-connection and IP Rotator flags and then calls StartSdnFeature. StartSdnFeature does all
 * its work under one lock, so concurrent events cannot interleave. Each new start cancels the
 * previous run's token and gives the runner a fresh one. The exit-location observer is told
 * whether Multi-Hop is active.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.MultiHop;
using Calvelix.Utilities.Functional;
using NLog;
using LogManager = NLog.LogManager;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork;

public class SdnFeatureManagerNewFramework : ISdnUnitProvider, IDisposable, IHandle<VpnStateChanged>, IHandle<ExitLocationChangedMessage>,
    IHandle<ListenIpRotatorChanged>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly object _lock = new();

    private readonly IExitLocationStateObserver _exitLocationStateObserver;
    private readonly IIpRotatorFeature _ipRotatorFeature;
    private readonly IMultiHopFeature _multiHopFeature;
    private readonly ISdnFeatureRunner _sdnFeatureRunner;

    /// <summary>
    /// Replaced on every feature change, with the old source cancelled first; the runner gets the
    /// token of the newest source.
    /// </summary>
    private CancellationTokenSource? _cancellationTokenSource;
    private ISdnFeature? _currentFeature;
    /// <summary>
    /// The location the current feature was started for; None after a reset.
    /// </summary>
    private Option<Location> _currentLocation;
    private bool _isIpRotatorEnabled;
    private bool _isManualConnection;
    private bool _isVpnOn;

    public SdnFeatureManagerNewFramework(
        IIpRotatorFeature ipRotatorFeature,
        IMultiHopFeature multiHopFeature,
        IExitLocationStateObserver exitLocationStateObserver,
        ISdnFeatureRunner sdnFeatureRunner)
    {
        _ipRotatorFeature = ipRotatorFeature;
        _multiHopFeature = multiHopFeature;
        _exitLocationStateObserver = exitLocationStateObserver;

        _sdnFeatureRunner = sdnFeatureRunner;
    }

    public void Dispose()
    {
        _cancellationTokenSource?.Dispose();
    }

    public Task HandleAsync(ExitLocationChangedMessage message, CancellationToken cancellationToken)
    {
        StartSdnFeature(message.Location);

        return Task.CompletedTask;
    }

    public Task HandleAsync(ListenIpRotatorChanged message, CancellationToken cancellationToken)
    {
        _isIpRotatorEnabled = message.IsOn;
        // Re-evaluates with the stored location; if the feature was reset, that location is None,
        // so this resets again.
        StartSdnFeature(_currentLocation);

        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Reconnecting is ignored, so the running feature and the flags stay as they are until the
        // connection settles.
        if (message.State == VpnState.Reconnecting)
        {
            return Task.CompletedTask;
        }

        // Any state other than Connected counts as off, which makes StartSdnFeature reset the
        // feature.
        _isVpnOn = message.State == VpnState.Connected;
        _isManualConnection = message.IsManualConnection;
        StartSdnFeature(message.Location);

        return Task.CompletedTask;
    }

    public string GetSdnUnit(Location location)
    {
        // Gives an empty string when no feature is running.
        return _currentFeature?.GetSdnUnit(location) ?? string.Empty;
    }

    private void StartSdnFeature(Option<Location> newLocation)
    {
        lock (_lock)
        {
            if (!_isVpnOn || !newLocation.HasValue)
            {
                ResetCurrentFeature();
                return;
            }

            var newFeature = ResolveCurrentFeature(newLocation.Value);

            if (newLocation.Value.IsSdnAvailable == false)
            {
                _logger.Info("SDN is not available in location");
                ResetCurrentFeature();
                return;
            }

            // This is true when the feature or the location Id differs. For example, the same
            // Multi-Hop feature with the same location Id gives false, so the running feature is
            // left alone.
            if (!IsFeatureStarted(newLocation.Value, newFeature))
            {
                _logger.Info("SDN feature is already started, no need to restart");
                return;
            }

            // The observer learns whether Multi-Hop is active before the new run starts.
            _exitLocationStateObserver.Handle(newFeature == _multiHopFeature, newLocation.Value);

            // Must come before the token is read, because it cancels the old run's token and
            // creates the source whose token is used next.
            SetNewCurrentFeature(newLocation, newFeature);
            var token = _cancellationTokenSource!.Token;
            _sdnFeatureRunner.StartSdnFeature(newFeature!, newLocation.Value, token);
        }
    }

    private bool IsFeatureStarted(Location newLocation, ISdnFeature? newFeature)
    {
        return newFeature != _currentFeature ||
               _currentLocation.HasValue == false ||
               _currentLocation.Value.Id != newLocation.Id;
    }

    private void ResetCurrentFeature()
    {
        _logger.Info("Cannot handle SDN functionalty when user is not connected to VPN server.");
        _sdnFeatureRunner.StopSdnFeature();
        // Clears the observer with no Multi-Hop and no location.
        _exitLocationStateObserver.Handle(false, Option<Location>.None);
        SetNewCurrentFeature(Option<Location>.None, null);
    }

    private void SetNewCurrentFeature(Option<Location> location, ISdnFeature? sdnFeature)
    {
        _cancellationTokenSource?.Cancel();
        _cancellationTokenSource = new CancellationTokenSource();
        _currentLocation = location;
        _currentFeature = sdnFeature;
    }

    private ISdnFeature? ResolveCurrentFeature(Location location)
    {
        // A manual connection gets no feature, whatever the IP Rotator setting is.
        if (_isManualConnection)
        {
            _logger.Info("SDN functionalities should not be started for manual connection");
            return null;
        }

        // IP Rotator takes priority over Multi-Hop, but only while the user has it turned on.
        if (_isIpRotatorEnabled && _ipRotatorFeature.IsFeatureAvailableInLocation(location))
        {
            _logger.Info("Resolved SDN feature: IP Rotator.");
            return _ipRotatorFeature;
        }

        if (_multiHopFeature.IsFeatureAvailableInLocation(location))
        {
            _logger.Info("Resolved SDN feature: Multi-Hop.");
            return _multiHopFeature;
        }

        _logger.Info("No SDN feature was resolved.");
        return null;
    }
}
