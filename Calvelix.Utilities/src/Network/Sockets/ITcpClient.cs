/*
 * Disposable TCP client: it connects asynchronously with cancellation and then exposes its stream
 * wrapper and receive buffer size.
 */
namespace Calvelix.Utilities.Network.Sockets;

using System;
using System.Threading;
using System.Threading.Tasks;

public interface ITcpClient : IDisposable
{
    bool IsConnected { get; }
    int ReceiveBufferSize { get; }

    Task ConnectAsync(string host, int port, CancellationToken cancellationToken);

    INetworkStreamWrapper GetStream();
}
