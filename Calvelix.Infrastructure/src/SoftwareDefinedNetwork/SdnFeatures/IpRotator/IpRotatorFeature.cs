/*
 * The IP Rotator SDN feature routes traffic to the fixed location rotator unit. It reports
 * availability and the next rotation time to IIpRotatorStatus. SdnFeatureBase drives the calls,
 * and this class adds the location filter, leaves the reroute request hook empty and turns status
 * and reply results into status updates. It also listens to the client, so an SDN unit change to
 * empty marks the rotator unavailable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator;

public class IpRotatorFeature : SdnFeatureBase, IIpRotatorFeature
{
    private readonly IIpRotatorStatus _ipRotatorStatus;
    private readonly IIdacServiceClient _client;

    public IpRotatorFeature(IIdacServiceClient client, IIpRotatorStatus ipRotatorStatus)
        : base(client)
    {
        _client = client;
        _ipRotatorStatus = ipRotatorStatus;
        SubscribeToEvents();
    }

    public bool IsFeatureAvailableInLocation(Option<Location> location)
    {
        // Available only for a present location that is neither static nor multi-hop, whether by
        // type or by flag. Every other case also reports the rotator unavailable as a side effect.
        if (location.HasValue &&
            location.Value.Type != LocationType.Static &&
            location.Value.Type != LocationType.MultiHop &&
            !location.Value.IsStatic)
        {
            return true;
        }

        _ipRotatorStatus.InvokeIpRotatorAvailabilityChanged(false, true);
        return false;
    }

    /// <summary>
    /// The same unit for every location.
    /// </summary>
    public override string GetSdnUnit(Location location) => SdnUnits.LocationRotator;

    protected override Task HandleCurrentSdnStatus(SdnStatus sdnStatus, Location location, CancellationToken cancellationToken)
    {
        // Only an Enabled status carries a rotation time; it is passed on even after
        // cancellation.
        if (sdnStatus.StatusReplyStatus != StatusReplyStatus.Enabled)
        {
            return Task.CompletedTask;
        }

        _ipRotatorStatus.HandleNextRotationTime(sdnStatus);
        return Task.CompletedTask;
    }

    protected override Task HandleRouteToSdnUnitReply(Option<ServerReply> serverReply, Location location, CancellationToken cancellationToken)
    {
        // A superseded run leaves the availability untouched.
        if (cancellationToken.IsCancellationRequested)
        {
            return Task.CompletedTask;
        }

        var success = serverReply.HasValue && serverReply.Value.IsSuccess;
        _ipRotatorStatus.InvokeIpRotatorAvailabilityChanged(success, true);
        return Task.CompletedTask;
    }

    protected override Task HandleRerouteToSdnUnitRequest(Location location, CancellationToken cancellationToken) =>
        Task.CompletedTask;

    private void SubscribeToEvents()
    {
        // Subscribed once in the constructor and never removed. An empty unit from the client
        // means SDN was turned off.
        _client.OnSdnFeatureChanged += (sender, sdnUnit) =>
        {
            if (sdnUnit == string.Empty)
            {
                _ipRotatorStatus.InvokeIpRotatorAvailabilityChanged(false, true);
            }
        };
    }
}
