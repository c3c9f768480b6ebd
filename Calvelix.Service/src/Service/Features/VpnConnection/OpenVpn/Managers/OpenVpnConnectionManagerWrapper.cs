using Calvelix.Vpn;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Managers;

/// <summary>
/// A wraper class for <see cref="OpenVpnConnectionManager"/>. Needed for DI supporting multiple instances of vpn.
/// </summary>
public class OpenVpnConnectionManagerWrapper : IOpenVpnConnectionManager
{
    /// <summary>
    /// Each wrapper forwards to exactly one manager instance, so every registered instance drives
    /// its own connection.
    /// </summary>
    private readonly OpenVpnConnectionManager _openVpnConnectionManager;

    public OpenVpnConnectionManagerWrapper(OpenVpnConnectionManager openVpnConnectionManager)
    {
        _openVpnConnectionManager = openVpnConnectionManager;
    }

    public event EventHandler<OpenVpnErrorOccuredEventArgs> ErrorOccured
    {
        // Handlers are attached directly to the manager's event. Subscribing twice through the
        // wrapper attaches the handler twice, and removing it here removes it from the manager.
        add { _openVpnConnectionManager.ErrorOccured += value; }
        remove { _openVpnConnectionManager.ErrorOccured -= value; }
    }

    public event EventHandler<OpenVpnStatusChangedEventArgs> StatusChanged
    {
        add { _openVpnConnectionManager.StatusChanged += value; }
        remove { _openVpnConnectionManager.StatusChanged -= value; }
    }

    /// <summary>
    /// Connect using an <see cref="OpenVpnConnection"/>.
    /// </summary>
    /// <param name="openVpnConnection">Connection parameters to use.</param>
    public async Task Connect(OpenVpnConnection openVpnConnection) => await _openVpnConnectionManager.Connect(openVpnConnection);

    /// <summary>
    /// Disconnect from VPN. No effect if not connected to VPN.
    /// </summary>
    public async Task Disconnect() => await _openVpnConnectionManager.Disconnect();
}
