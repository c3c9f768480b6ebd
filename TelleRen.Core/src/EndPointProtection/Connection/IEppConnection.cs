/*
 * Reports connection changes through events and hands out a connected IEppClient via
 * EnsureConnected.
 */
using TelleRen.Core.EndPointProtection.Connection.Wrappers;

namespace TelleRen.Core.EndPointProtection.Connection;

public interface IEppConnection
{
    event EventHandler<IEppClient> Connected;
    event EventHandler<IEppClient> Disconnected;
    bool IsConnected();
    IEppClient EnsureConnected();
}
