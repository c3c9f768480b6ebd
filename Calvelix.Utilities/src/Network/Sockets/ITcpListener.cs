/*
 * Disposable listener: Start must run before clients are accepted asynchronously.
 */
namespace Calvelix.Utilities.Network.Sockets;

using System;
using System.Threading;
using System.Threading.Tasks;

public interface ITcpListener : IDisposable
{
    void Start();

    Task<ITcpClient> AcceptTcpClientAsync(CancellationToken token);
}
