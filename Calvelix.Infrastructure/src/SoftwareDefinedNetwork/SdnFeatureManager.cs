/*
 * Decides which SDN feature, if any, should run for the current VPN connection and hands it to the
 * runner. VPN state, exit location and IP Rotator toggle messages each update the manager's inputs
 * and then go through StartSdnFeature. Under a lock, StartSdnFeature either resets everything or
 * resolves a feature. In the second case it updates the exit location observer, replaces the
 * cancellation token and starts the runner with that token. Cancelling the previous token on every
 * change is what makes the previous run's self-heal ticks return early. GetSdnUnit exposes the
 * unit of whichever feature is current.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using LogManager = NLog.LogManager;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.MultiHop;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork;

public class SdnFeatureManager :
    ISdnUnitProvider,
    IDisposable,
    IHandle<VpnStateChanged>,
    IHandle<ExitLocationChangedMessage>,
    IHandle<ListenIpRotatorChanged>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IExitLocationStateObserver _exitLocationStateObserver;
    private readonly IIpRotatorFeature _ipRotatorFeature;
    private readonly IMultiHopFeature _multiHopFeature;
    private readonly ISdnFeatureRunner _sdnFeatureRunner;
    /// <summary>
    /// Guards the feature, location and token fields so that StartSdnFeature makes one decision at
    /// a time.
    /// </summary>
    private readonly object _lock = new();
    /// <summary>
    /// Replaced on every feature change. Its token goes to the runner and is cancelled at the next
    /// change.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    private ISdnFeature _currentFeature;
    /// <summary>
    /// Location the current feature was started for; None after a reset.
    /// </summary>
    private Option<Location> _currentLocation;
    private bool _isIpRotatorEnabled;
    private bool _isManualConnection;
    private bool _isVpnOn;

    public SdnFeatureManager(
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
        // Re-evaluates with the last started location. After a reset that location is None, so
        // this only resets again.
        _isIpRotatorEnabled = message.IsOn;
        StartSdnFeature(_currentLocation);
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Connecting is ignored, so a connection in progress neither starts nor resets a feature.
        if (message.State == VpnState.Connecting)
        {
            return Task.CompletedTask;
        }

        // Any state other than Connecting and Connected counts as VPN off and resets the feature.
        _isVpnOn = message.State == VpnState.Connected;
        _isManualConnection = message.IsManualConnection;
        StartSdnFeature(message.Location);
        return Task.CompletedTask;
    }

    public string GetSdnUnit(Location location) =>
        _currentFeature?.GetSdnUnit(location) ?? string.Empty;

    private void StartSdnFeature(Option<Location> newLocation)
    {
        lock (_lock)
        {
            // With no VPN or no location, no feature may run.
            if (!_isVpnOn || !newLocation.HasValue)
            {
                ResetCurrentFeature();
                return;
            }

            // Resolved before the availability check. When the IP Rotator is considered and does
            // not fit the location, IpRotatorFeature reports itself unavailable as a side effect.
            var sdnFeature = ResolveCurrentFeature(newLocation.Value);
            if (!newLocation.Value.IsSdnAvailable)
            {
                _logger.Info("SDN is not available in location");
                ResetCurrentFeature();
                return;
            }

            // IsFeatureStarted is true when something changed: a different feature (including a
            // switch to or from null), no previous location, or another location id. Example: the
            // same feature and the same location id after a repeated message gives false, and the
            // running feature is kept.
            if (!IsFeatureStarted(newLocation.Value, sdnFeature))
            {
                _logger.Info("SDN feature is already started, no need to restart");
                return;
            }

            // Tells the observer whether multi-hop was chosen; for any other feature the observer
            // treats multi-hop as disabled and clears its location.
            _exitLocationStateObserver.Handle(
                sdnFeature == _multiHopFeature,
                newLocation.Value);
            // Must come before reading the token, because it cancels the old run and creates the
            // source for this one.
            SetNewCurrentFeature(newLocation, sdnFeature);
            var cancellationToken = _cancellationTokenSource.Token;
            // A null feature is passed on as well, and the runner then turns SDN off on the
            // server. The returned task is not awaited here.
            _sdnFeatureRunner.StartSdnFeature(sdnFeature, newLocation.Value, cancellationToken);
        }
    }

    private bool IsFeatureStarted(Location newLocation, ISdnFeature newFeature) =>
        newFeature != _currentFeature ||
        !_currentLocation.HasValue ||
        _currentLocation.Value.Id != newLocation.Id;

    /// <summary>
    /// Stops the self-heal timer, clears the observer and cancels the current token. It does not
    /// send a turn-off request itself.
    /// </summary>
    private void ResetCurrentFeature()
    {
        _logger.Info("Cannot handle SDN functionalty when user is not connected to VPN server.");
        _sdnFeatureRunner.StopSdnFeature();
        _exitLocationStateObserver.Handle(false, Option<Location>.None);
        SetNewCurrentFeature(Option<Location>.None, null);
    }

    private void SetNewCurrentFeature(Option<Location> location, ISdnFeature sdnFeature)
    {
        _cancellationTokenSource?.Cancel();
        _cancellationTokenSource = new CancellationTokenSource();
        _currentLocation = location;
        _currentFeature = sdnFeature;
    }

    private ISdnFeature ResolveCurrentFeature(Location location)
    {
        // Manual connections get no feature. The null result still reaches the runner, which turns
        // SDN off.
        if (_isManualConnection)
        {
            _logger.Info("SDN functionalities should not be started for manual connection");
            return null;
        }

        // IP Rotator takes priority over multi-hop when both could apply.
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
