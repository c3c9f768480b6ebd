/*
 * Pairs a MessageRpc.Net IMessenger with connect and disconnect events and a timed Connect.
 * IEppClientFactory creates disposable instances.
 */
using MessageRpc.Net;

namespace TelleRen.Core.EndPointProtection.Connection.Wrappers;

public interface IEppClient : IDisposable
{
    event Action<IEppClient>? OnConnected;

    event Action<IEppClient>? OnDisconnected;

    IMessenger Messenger { get; }

    bool CanConnect { get; }

    bool IsConnected();

    void Connect(int timeoutMs);
}

public interface IEppClientFactory
{
    IEppClient Create();
}
