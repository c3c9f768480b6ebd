/*
 * Returns the active VPN session, or an empty Option when there is none.
 */
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.VPN.Session;

public interface IActiveVpnConnectionProvider
{
    Option<IVpnSession> GetActiveConnection();
}
