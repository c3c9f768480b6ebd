using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.ApplicationCommunication.Clients;
using Calvelix.Infrastructure.Features.VpnConnection.Adapters;
using Calvelix.Infrastructure.Features.VpnConnection.Clients;
using Calvelix.Infrastructure.Features.VpnConnection.Mappers;
using Calvelix.Utilities.Functional;
using Contract = Calvelix.ServiceContracts.VPN.Models;
using ContractEvents = Calvelix.ServiceContracts.VpnConnection.Events;
using ConnectionChangeIntent = Calvelix.Domain.Analytics.EventsParameters.VpnEvents.ConnectionChangeIntent;

namespace Calvelix.Infrastructure.VPN
{
    /// <summary>
    /// One protocol family's side of the service's VPN connection hub: requests go out through the
    /// connection adapter, and the hub's state, error and percentage messages (from the message
    /// bridge) for this family come back as the IVpnConnection events.
    /// </summary>
    public abstract class VpnConnectionHubClient : IVpnConnection
    {
        /// <summary>
        /// The code the composite connection gives a failed attempt; it moves on to the next one.
        /// </summary>
        private const int FailedRequestErrorCode = 1000;

        private readonly IVpnConnectionAdapter _vpnConnectionAdapter;
        private readonly IVpnConnectionClient _vpnConnectionClient;

        /// <summary>
        /// The connection asked for here last, or last reported for this family; percentage
        /// messages carry only this id.
        /// </summary>
        private Guid _connectionId;

        protected VpnConnectionHubClient(IVpnConnectionAdapter vpnConnectionAdapter,
                                         IVpnConnectionClient vpnConnectionClient,
                                         IVpnMessageBridgeClient vpnMessageBridgeClient)
        {
            _vpnConnectionAdapter = vpnConnectionAdapter;
            _vpnConnectionClient = vpnConnectionClient;
            vpnMessageBridgeClient.MessagePublished += OnMessagePublished;
        }

        public event EventHandler<VpnErrorOccuredEventArgs> VpnErrorOccurred;
        public event EventHandler<VpnStateChangedEventArgs> VpnStateChanged;
        public event EventHandler<int> VpnStatePercentageChanged;

        /// <summary>
        /// The protocol this connection reports when the service holds none of its family.
        /// </summary>
        protected abstract VpnProtocol DefaultProtocol { get; }

        protected abstract bool IsOwnProtocol(Contract.VpnProtocol protocol);

        /// <summary>
        /// The service takes the credentials from the subscription state and the DNS hosts from the
        /// CleanWeb setting that the adapter reads, and picks the port itself, so those arguments
        /// are not sent.
        /// </summary>
        public Task Connect(Location location, ServiceCredentials credentials, List<IPAddress> dnsHosts, VpnProtocol vpnProtocol, int attempt)
        {
            return Connect(location, vpnProtocol);
        }

        public async Task Connect(ManualLocation location)
        {
            _connectionId = Guid.NewGuid();
            var result = await _vpnConnectionAdapter.ConnectManually(_connectionId, location, ConnectionReason.Regular, ConnectionChangeIntent.ManualConnection);
            RaiseErrorIfFailed(result, location.Protocol);
        }

        public async Task Disconnect(bool isReconnectAfterDrop = false)
        {
            var reason = isReconnectAfterDrop ? ConnectionReason.ReconnectAfterDrop : ConnectionReason.Regular;
            await _vpnConnectionAdapter.Disconnect(reason, ConnectionChangeIntent.Unknown);
        }

        public async Task<VpnStateChangedEventArgs> GetCurrentConnectionState()
        {
            var result = await _vpnConnectionClient.GetVpnConnectionState();
            var details = result.IsSuccess ? result.Value.ConnectionDetails : null;

            // A connection of the other family, or none at all, reads as this one disconnected.
            if (details == null || !IsOwnProtocol(details.Protocol))
            {
                return new VpnStateChangedEventArgs(VpnState.Disconnected, DefaultProtocol, Option<Location>.None);
            }

            _connectionId = details.ConnectionId;
            return new VpnStateChangedEventArgs(MapState(result.Value.VpnState), MapProtocol(details.Protocol), VpnMapper.Map(details.Location));
        }

        protected async Task Connect(Location location, VpnProtocol protocol)
        {
            _connectionId = Guid.NewGuid();
            var result = await _vpnConnectionAdapter.Connect(_connectionId, protocol, location, ConnectionReason.Regular, ConnectionChangeIntent.Unknown, isRecovery: false);
            RaiseErrorIfFailed(result, protocol, location);
        }

        private void RaiseErrorIfFailed(Result result, VpnProtocol protocol, Location location = null)
        {
            if (result.IsSuccess)
            {
                return;
            }

            var message = string.Join("; ", result.Errors.Select(e => e.Message));
            VpnErrorOccurred?.Invoke(this, new VpnErrorOccuredEventArgs(FailedRequestErrorCode, message, VpnState.Disconnected, protocol, location));
        }

        private void OnMessagePublished(object sender, object message)
        {
            switch (message)
            {
                case ContractEvents.VpnConnectionStateChanged e when IsOwnProtocol(e.Protocol):
                    _connectionId = e.ConnectionId;
                    VpnStateChanged?.Invoke(this, new VpnStateChangedEventArgs(
                        MapState(e.NewState),
                        MapProtocol(e.Protocol),
                        VpnMapper.Map(e.Location),
                        isDoneWithIntent: e.ChangedWithIntent,
                        connectionReason: EnumMapper.MapByName(e.ConnectionReason, ConnectionReason.Regular),
                        isManualConnection: e.IsManualConnection,
                        previousVpnState: MapState(e.PreviousState)));
                    break;
                case ContractEvents.VpnConnectionErrorOccured e when IsOwnProtocol(e.Protocol):
                    VpnErrorOccurred?.Invoke(this, new VpnErrorOccuredEventArgs(
                        e.ErrorCode,
                        e.ErrorMessage,
                        VpnState.Disconnected,
                        MapProtocol(e.Protocol),
                        VpnMapper.Map(e.Location)));
                    break;
                case ContractEvents.VpnConnectionPercentageChanged e when e.ConnectionId == _connectionId:
                    VpnStatePercentageChanged?.Invoke(this, e.Percentage);
                    break;
            }
        }

        private static VpnState MapState(Contract.VpnState state) =>
            EnumMapper.MapByName(state, VpnState.Disconnected);

        private static VpnProtocol MapProtocol(Contract.VpnProtocol protocol) =>
            EnumMapper.MapByName(protocol, VpnProtocol.Automatic);
    }
}
