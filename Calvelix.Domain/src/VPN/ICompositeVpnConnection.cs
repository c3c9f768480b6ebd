/*
 * Declares an async VPN connection contract, extending ICurrentProtocolProvider, with connect,
 * manual connect, disconnect and state-query calls plus events for errors, state changes and
 * integer progress.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;

namespace Calvelix.Domain.VPN
{
    public interface ICompositeVpnConnection : ICurrentProtocolProvider
    {
        event EventHandler<VpnErrorOccuredEventArgs> VpnErrorOccured;
        event EventHandler<VpnErrorOccuredEventArgs> VpnErrorOccuredOnConnectionAttempt;

        event EventHandler<VpnStateChangedEventArgs> VpnStateChanged;
        event EventHandler<int> VpnStatePercentageChanged;


        /// <summary>
        /// Takes a cancellation token but, unlike IVpnConnection.Connect, no DNS hosts, protocol or
        /// attempt number.
        /// </summary>
        Task Connect(Location location, ServiceCredentials credentials, CancellationToken token);

        Task ConnectManually(ManualLocation location);

        Task Disconnect(bool isReconnectAfterDrop = false);

        Task<VpnStateChangedEventArgs> GetCurrentConnectionState();
    }
}
