/*
 * Declares a single VPN connection contract with two Connect overloads, one for a service location
 * with credentials, DNS hosts, protocol and attempt count and one for a manual location, plus
 * Disconnect, a state query and three events.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;

namespace Calvelix.Domain.VPN
{
    public interface IVpnConnection
    {
        event EventHandler<VpnErrorOccuredEventArgs> VpnErrorOccurred;
        event EventHandler<VpnStateChangedEventArgs> VpnStateChanged;
        event EventHandler<int> VpnStatePercentageChanged;

        Task Connect(Location location, ServiceCredentials credentials, List<IPAddress> dnsHosts, VpnProtocol vpnProtocol, int attempt);

        Task Connect(ManualLocation location);

        Task Disconnect(bool isReconnectAfterDrop = false);

        Task<VpnStateChangedEventArgs> GetCurrentConnectionState();
    }
}
