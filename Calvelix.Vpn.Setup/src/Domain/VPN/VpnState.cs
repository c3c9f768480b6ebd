/*
 * Connected is zero, so default(VpnState) and uninitialized fields read as Connected.
 */
namespace Calvelix.Domain.VPN
{
    public enum VpnState
    {
        Connected = 0,
        Connecting = 1,
        Disconnected = 2,
        Disconnecting = 3
    }
}
