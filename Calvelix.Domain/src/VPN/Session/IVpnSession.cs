/*
 * A VPN session, identified only by its ConnectionId Guid.
 */
namespace Calvelix.Domain.VPN.Session;

public interface IVpnSession
{
    Guid ConnectionId { get; }
}
