/*
 * Declares a network watcher that exposes availability and main and VPN adapter addresses as
 * strings. It has an Initialize step and two change events, one using the
 * System.Net.NetworkInformation address-change delegate.
 */
using Calvelix.Domain.Network.Events;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Calvelix.Domain.Network
{
    public interface INetworkObserver
    {
        bool IsNetworkAvailable { get; }
        string MainAdapterIPv4 { get; }
        string MainAdapterGateway { get; }
        int MainAdapterIPv4InterfaceIndex { get; }
        string VpnAdapterIPv4 { get; }
        Task Initialize();
        event Action<DefaultGatewayChanged> DefaultGatewayChanged;
        NetworkConnectionDetails GetNetworkConnectionDetails();
        NetworkInterface GetMainAdapter();
        event NetworkAddressChangedEventHandler NetworkAddressChanged;
    }
}
