/*
 * VPN connection states; Connected is 0 and therefore the default value.
 */
namespace Calvelix.Domain.VPN;

public enum VpnState
{
    Connected,
    Connecting,
    Reconnecting,
    Disconnected,
    Disconnecting,
    Disabled
}
