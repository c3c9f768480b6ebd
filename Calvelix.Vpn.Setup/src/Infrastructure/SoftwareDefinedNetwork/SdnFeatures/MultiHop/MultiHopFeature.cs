/*
 * Turns the SDN base class's turn-on and status flows into MultiHopState updates for an
 * exit-location observer, and routes to the location's own SDN unit. Availability depends only on
 * the location's transit location and has no side effects. During TurnOn the observer sees
 * ConnectingToExit first, then Enabled or Failed from the reroute reply. IsEnabled passes on
 * Enabled or Disabled from the current status.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.MultiHop
{
    public class MultiHopFeature : SdnFeatureBase, IMultiHopFeature, ISdnFeature
    {
        private readonly IExitLocationStateObserver _exitLocationStateObserver;

        public MultiHopFeature(
            IIdacServiceClient client,
            IExitLocationStateObserver exitLocationStateObserver)
            : base(client)
        {
            _exitLocationStateObserver = exitLocationStateObserver;
        }

        public bool IsFeatureAvailableInLocation(Option<Location> location)
        {
            // A location qualifies only when it has a transit location whose connection name
            // differs from its own. An empty option is never available.
            if (location.HasValue &&
                location.Value.TransitLocation.HasValue)
            {
                // For example, a location whose transit location has the same connection name as
                // itself is not available.
                return location.Value.ConnectionName != location.Value.TransitLocation.Value.ConnectionName;
            }

            return false;
        }

        protected override string GetSdnUnit(Location location) => location.GetSdnUnit();

        protected override Task HandleCurrentSdnStatus(Contract.Models.SdnStatus sdnStatus, Location location, CancellationToken cancellationToken)
        {
            // Any status other than Disabled maps to Enabled. This hook runs only after the base
            // class has ruled out an enabled status that points at a different unit.
            var multiHopStatus = sdnStatus.StatusReplyStatus == Contract.Models.StatusReplyStatus.Disabled
                ? MultiHopState.Disabled
                : MultiHopState.Enabled;

            _exitLocationStateObserver.Handle(location, multiHopStatus);
            return Task.CompletedTask;
        }

        protected override Task HandleRouteToSdnUnitReply(Option<Contract.Models.ServerReply> serverReply, Location location, CancellationToken cancellationToken)
        {
            // On cancellation no Failed state is sent, so the observer keeps the ConnectingToExit
            // state it got when the request started.
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.CompletedTask;
            }

            // A missing reply is treated as an unsuccessful one and reported as Failed.
            var success = serverReply.HasValue && serverReply.Value.IsSuccess;
            _exitLocationStateObserver.Handle(location, success ? MultiHopState.Enabled : MultiHopState.Failed);
            return Task.CompletedTask;
        }

        protected override Task HandleRerouteToSdnUnitRequest(Location location, CancellationToken cancellationToken)
        {
            // This runs before the client call, so the observer shows the connecting state while
            // the reroute is pending.
            _exitLocationStateObserver.Handle(location, MultiHopState.ConnectingToExit);
            return Task.CompletedTask;
        }
    }
}
