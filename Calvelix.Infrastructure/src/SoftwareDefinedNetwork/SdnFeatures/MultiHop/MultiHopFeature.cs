/*
 * The multi-hop SDN feature routes traffic to the unit of the chosen exit location and reports
 * each step to IExitLocationStateObserver. Through SdnFeatureBase.TurnOn, the observer sees
 * ConnectingToExit before the reroute request and ConnectedToExit or ConnectToExitFailed after the
 * reply. Status checks from IsEnabled map to ConnectedToExit or NotConnected. The observer's own
 * filters drop repeated or out-of-order reports.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.MultiHop;

public class MultiHopFeature : SdnFeatureBase, IMultiHopFeature
{
    private readonly IExitLocationStateObserver _exitLocationStateObserver;

    public MultiHopFeature(IIdacServiceClient client, IExitLocationStateObserver exitLocationStateObserver)
        : base(client)
    {
        _exitLocationStateObserver = exitLocationStateObserver;
    }

    /// <summary>
    /// Applies when the location has a transit location and its connection name differs from the
    /// transit's; a multi-hop location without one has no unit to route to.
    /// </summary>
    public bool IsFeatureAvailableInLocation(Option<Location> location) =>
        location.HasValue &&
        location.Value.TransitLocation.HasValue &&
        location.Value.ConnectionName != location.Value.TransitLocation.Value.ConnectionName;

    /// <summary>
    /// The unit comes from the location itself.
    /// </summary>
    public override string GetSdnUnit(Location location) => location.GetSdnUnit();

    protected override Task HandleCurrentSdnStatus(SdnStatus sdnStatus, Location location, CancellationToken cancellationToken)
    {
        // Any status other than Disabled counts as connected. IsEnabled calls this only after
        // ruling out an Enabled status for another unit.
        _exitLocationStateObserver.Handle(
            location,
            sdnStatus.StatusReplyStatus == StatusReplyStatus.Disabled
                ? MultiHopState.NotConnected
                : MultiHopState.ConnectedToExit);

        return Task.CompletedTask;
    }

    protected override Task HandleRouteToSdnUnitReply(
        Option<ServerReply> serverReply,
        Location location,
        CancellationToken cancellationToken)
    {
        // Skipped when superseded, so an old run cannot overwrite the observer's state.
        if (cancellationToken.IsCancellationRequested)
        {
            return Task.CompletedTask;
        }

        var success = serverReply.HasValue && serverReply.Value.IsSuccess;
        _exitLocationStateObserver.Handle(
            location,
            success
                ? MultiHopState.ConnectedToExit
                : MultiHopState.ConnectToExitFailed);

        return Task.CompletedTask;
    }

    protected override Task HandleRerouteToSdnUnitRequest(Location location, CancellationToken cancellationToken)
    {
        _exitLocationStateObserver.Handle(location, MultiHopState.ConnectingToExit);

        return Task.CompletedTask;
    }
}
