/*
 * Base class for SDN features: it runs the shared service-client calls in order and lets each
 * subclass react through four abstract hooks. TurnOn resolves the subclass's SDN unit, reports the
 * reroute request, sends it through the client and then hands the reply on. IsEnabled fetches the
 * current status and passes it to the subclass only when it does not point at a different unit.
 * The client field is private, so a subclass that needs the client keeps its own reference.
 */
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures
{
    public abstract class SdnFeatureBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IIdacServiceClient _client;

        protected abstract string GetSdnUnit(Location location);

        protected abstract Task HandleCurrentSdnStatus(
            Contract.Models.SdnStatus sdnStatus,
            Location location,
            CancellationToken cancellationToken);

        protected abstract Task HandleRouteToSdnUnitReply(
            Option<Contract.Models.ServerReply> serverReply,
            Location location,
            CancellationToken cancellationToken);

        protected abstract Task HandleRerouteToSdnUnitRequest(
            Location location,
            CancellationToken cancellationToken);

        protected SdnFeatureBase(IIdacServiceClient client)
        {
            _client = client;
        }

        public async Task TurnOn(Location location, CancellationToken cancellationToken)
        {
            var sdnUnit = GetSdnUnit(location);
            // A null or empty unit ends TurnOn before any hook or client call, so the subclass
            // reports nothing.
            if (string.IsNullOrEmpty(sdnUnit))
            {
                Logger.Error("VPN: MultiHop SDN unit not found");
                return;
            }

            Logger.Info("VPN: MultiHop SDN - start turning on");
            // Each step is awaited in turn, so the subclass always handles the request before it
            // sees the reply.
            await HandleRerouteToSdnUnitRequest(location, cancellationToken);
            var serverReply = await _client.RerouteToSdnUnit(sdnUnit, cancellationToken, null);
            await HandleRouteToSdnUnitReply(serverReply, location, cancellationToken);
        }

        public async Task<bool> IsEnabled(Location location, CancellationToken cancellationToken)
        {
            Contract.Models.SdnStatus status = null;

            var maybeSdnStatus = await _client.GetSdnStatus(cancellationToken);
            // When no status comes back, the method returns true and HandleCurrentSdnStatus is not
            // called.
            if (!maybeSdnStatus.HasValue)
            {
                return true;
            }

            var sdnUnit = GetSdnUnit(location);
            status = maybeSdnStatus.Value;
            // An Enabled status for another unit returns false and skips the hook; for example,
            // unit X enabled while this location resolves to unit Y. A Disabled status still
            // reaches the hook.
            if (status.StatusReplyStatus == Contract.Models.StatusReplyStatus.Enabled &&
                status.CurrentEnabledUnit != sdnUnit)
            {
                return false;
            }

            await HandleCurrentSdnStatus(status, location, cancellationToken);
            // Only Enabled with a matching unit returns true; Disabled and any other status return
            // false after the hook runs.
            return status.StatusReplyStatus == Contract.Models.StatusReplyStatus.Enabled;
        }
    }
}
