/*
 * Returns the current VPN protocol synchronously.
 */
namespace Calvelix.Domain.VPN;

public interface ICurrentProtocolProvider
{
    VpnProtocol GetCurrentVpnProtocol();
}
