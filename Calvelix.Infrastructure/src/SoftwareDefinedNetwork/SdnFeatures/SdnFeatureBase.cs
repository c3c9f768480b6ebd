/*
 * Shared flow for SDN features that route the client through a server-side unit. TurnOn resolves
 * the unit for the location, then calls one subclass hook before the reroute request and another
 * with the reply, so subclasses only translate results. IsEnabled reads the server status and
 * decides whether the feature is active for this location's unit. It calls the status hook only
 * when the server is not enabled on some other unit.
 */
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures;

public abstract class SdnFeatureBase
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IIdacServiceClient _client;

    protected SdnFeatureBase(IIdacServiceClient client)
    {
        _client = client;
    }

    public abstract string GetSdnUnit(Location location);

    public async Task TurnOn(Location location, CancellationToken cancellationToken)
    {
        var sdnUnit = GetSdnUnit(location);
        // An empty unit would turn SDN off, so TurnOn stops here without any request or hook.
        if (string.IsNullOrEmpty(sdnUnit))
        {
            _logger.Error("Routing to empty SDN unit is not allowed");
            return;
        }

        _logger.Info("Enabling current SDN feature");
        // The pre-request hook runs first, so listeners see the connecting state before the reply
        // arrives.
        await HandleRerouteToSdnUnitRequest(location, cancellationToken);
        var serverReply =
            await _client.RerouteToSdnUnit(sdnUnit, cancellationToken, null);
        await HandleRouteToSdnUnitReply(serverReply, location, cancellationToken);
    }

    public async Task<bool> IsEnabled(Location location, CancellationToken cancellationToken)
    {
        var sdnStatus = await _client.GetSdnStatus(cancellationToken);
        // A missing status counts as enabled, so a self-heal tick does not re-enable the feature
        // after a failed read.
        if (!sdnStatus.HasValue)
        {
            return true;
        }

        var currentLocationSdnUnit = GetSdnUnit(location);
        var status = sdnStatus.Value;
        // Example: the server is Enabled on unit A while this location needs B. This returns false
        // without calling the hook, and self-heal then calls TurnOn for B.
        if (status.StatusReplyStatus == StatusReplyStatus.Enabled && status.CurrentEnabledUnit != currentLocationSdnUnit)
        {
            return false;
        }

        await HandleCurrentSdnStatus(status, location, cancellationToken);
        // A Disabled status returns false after the hook has run.
        return status.StatusReplyStatus == StatusReplyStatus.Enabled;
    }

    protected abstract Task HandleCurrentSdnStatus(SdnStatus sdnStatus, Location location, CancellationToken cancellationToken);

    protected abstract Task HandleRouteToSdnUnitReply(Option<ServerReply> serverReply, Location location, CancellationToken cancellationToken);

    protected abstract Task HandleRerouteToSdnUnitRequest(Location location, CancellationToken cancellationToken);
}
