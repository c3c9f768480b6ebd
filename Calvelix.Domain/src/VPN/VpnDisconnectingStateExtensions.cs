/*
 * Predicates over VpnState that treat Disconnecting and Disconnected as one group; the second
 * method is the exact negation of the first.
 */
namespace Calvelix.Domain.VPN;

public static class VpnDisconnectingStateExtensions
{
    public static bool IsDisconnectedOrDisconnecting(this VpnState state)
        => state is VpnState.Disconnecting or VpnState.Disconnected;

    public static bool IsNotDisconnectedOrDisconnecting(this VpnState state)
        => state is not VpnState.Disconnecting and not VpnState.Disconnected;

    public static bool IsDisconnecting(this VpnState state) => state is VpnState.Disconnecting;
}
