/*
 * Contract that exposes the current VpnProtocol synchronously, the connection state asynchronously
 * and an integer attempts event.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.VPN
{
    public interface ICompositeVpnConnection
    {
        VpnProtocol GetCurrentVpnProtocol();

        Task<VpnStateChangedEventArgs> GetCurrentConnectionState();

        event EventHandler<int> VpnConnectionAttemptsChanged;
    }
}
