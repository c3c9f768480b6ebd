/*
 * Disposable TCP client abstraction: cancellable async connect, plus a connected flag.
 */
using System.Net.Sockets;

namespace Calvelix.Utilities.Network;

public interface ITcpClient : IDisposable
{
    bool IsConnected { get; }

    Task ConnectAsync(string host, int port, CancellationToken cancellationToken);
}
