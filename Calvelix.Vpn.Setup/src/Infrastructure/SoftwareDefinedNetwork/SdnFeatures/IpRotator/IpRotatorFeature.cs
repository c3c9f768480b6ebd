/*
 * Reports whether IP rotation is available, and when the next rotation is due, to an
 * IIpRotatorStatus, using the turn-on and status-check flows of the SDN base class. The
 * constructor also subscribes to the client's OnSdnFeatureChanged event, so availability can be
 * withdrawn outside those flows. Availability checks, route replies and feature-change events all
 * report through InvokeIpRotatorAvailabilityChanged, each passing true as its second argument. The
 * reroute-request hook does nothing.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator
{
    public class IpRotatorFeature : SdnFeatureBase, IIpRotatorFeature, ISdnFeature
    {
        private readonly IIdacServiceClient _client;
        private readonly IIpRotatorStatus _ipRotatorStatus;

        public IpRotatorFeature(
            IIdacServiceClient client,
            IIpRotatorStatus ipRotatorStatus)
            : base(client)
        {
            _client = client;
            _ipRotatorStatus = ipRotatorStatus;
            // Initialize runs last, so both fields are already set before
            // OnSdnFeatureChangedHandler can be raised.
            Initialize();
        }

        public bool IsFeatureAvailableInLocation(Option<Location> location)
        {
            // A location qualifies only when it is present, is neither a MultiHop nor a
            // DedicatedIp type, and is not static; only the failing path notifies the status sink.
            // For example, a static location of any type signals false here and then returns
            // false.
            if (location.HasValue &&
                location.Value.Type != LocationType.MultiHop &&
                location.Value.Type != LocationType.DedicatedIp &&
                !location.Value.IsStatic)
            {
                return true;
            }

            _ipRotatorStatus.InvokeIpRotatorAvailabilityChanged(false, true);
            return false;
        }

        protected override string GetSdnUnit(Location location) => "";

        protected override Task HandleCurrentSdnStatus(SdnStatus sdnStatus, Location location, CancellationToken cancellationToken)
        {
            // Only an Enabled status passes the rotation time on, even after cancellation.
            switch (sdnStatus.StatusReplyStatus)
            {
                case StatusReplyStatus.Enabled:
                    _ipRotatorStatus.HandleNextRotationTime(sdnStatus);
                    break;
                default:
                    break;
            }

            return Task.CompletedTask;
        }

        protected override Task HandleRouteToSdnUnitReply(Option<ServerReply> serverReply, Location location, CancellationToken cancellationToken)
        {
            // A cancelled turn-on leaves the reported availability unchanged rather than reporting
            // a failure.
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.CompletedTask;
            }

            // An empty reply counts the same as an unsuccessful one, so availability is reported
            // as false.
            var success = serverReply.HasValue && serverReply.Value.IsSuccess;
            _ipRotatorStatus.InvokeIpRotatorAvailabilityChanged(success, true);
            return Task.CompletedTask;
        }

        protected override Task HandleRerouteToSdnUnitRequest(Location location, CancellationToken cancellationToken) => Task.CompletedTask;

        private void Initialize()
        {
            _client.OnSdnFeatureChanged += OnSdnFeatureChangedHandler;
        }

        private void OnSdnFeatureChangedHandler(object sender, string e)
        {
            // Only an empty-string argument withdraws availability; any other value is ignored.
            if (e == "")
            {
                _ipRotatorStatus.InvokeIpRotatorAvailabilityChanged(false, true);
            }
        }
    }
}
