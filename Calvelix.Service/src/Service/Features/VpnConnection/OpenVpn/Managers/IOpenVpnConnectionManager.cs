/*
 * Drives OpenVPN connect and disconnect, reporting status changes and errors only through two
 * events; handlers attached late miss earlier raises.
 */
using Calvelix.Vpn;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Managers
{
    public interface IOpenVpnConnectionManager
    {
        event EventHandler<OpenVpnStatusChangedEventArgs> StatusChanged;

        event EventHandler<OpenVpnErrorOccuredEventArgs> ErrorOccured;

        Task Connect(OpenVpnConnection openVpnConnection);

        Task Disconnect();
    }
}
