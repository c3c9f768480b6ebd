/*
 * Connection contract with two Connect overloads. One takes a Location, credentials, DNS
 * addresses, a protocol and an attempt number; the other takes only a ManualLocation. Events
 * report state changes, errors and an integer percentage, and state can also be queried
 * asynchronously.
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
        event EventHandler<VpnStateChangedEventArgs> VpnStateChanged;
        event EventHandler<VpnErrorOccuredEventArgs> VpnErrorOccurred;
        event EventHandler<int> VpnStatePercentageChanged;

        Task Connect(Location location, ServiceCredentials credentials, List<IPAddress> dnsHosts,
            VpnProtocol vpnProtocol, int attempt);

        Task Connect(ManualLocation location);

        Task Disconnect();
        
        Task<VpnStateChangedEventArgs> GetCurrentConnectionState();
    }
}
