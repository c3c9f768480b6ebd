/*
 * Four reasons numbered 0 to 3; Regular is zero and therefore the default value.
 */
namespace Calvelix.Domain.VPN
{
    public enum ConnectionReason
    {
        Regular = 0,
        ReconnectAfterDrop = 1,
        AutoConnect = 2,
        UnsecureNetwork = 3
    }
}
