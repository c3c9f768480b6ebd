using System.Net.Sockets;
using Calvelix.Utilities.Network.Sockets;
using ITcpClient = Calvelix.Utilities.Network.Sockets.ITcpClient;

namespace Calvelix.Utilities.Network;

/// <summary>
/// ITcpClientFactory over System.Net.Sockets.TcpClient. Its namespace is 026's
/// (Calvelix.Utilities.Network, where the interfaces stand with no implementation); it stands here
/// until 026 holds it.
/// </summary>
public class TcpClientFactory : ITcpClientFactory
{
    /// <summary>
    /// Each call returns a new, unconnected client that the caller owns and disposes.
    /// </summary>
    public ITcpClient CreateClient() => new SocketTcpClient();

    private sealed class SocketTcpClient : ITcpClient
    {
        private readonly TcpClient _tcpClient = new();

        /// <summary>
        /// Reflects the state as of the last socket operation; it does not probe the connection.
        /// </summary>
        public bool IsConnected => _tcpClient.Connected;

        public int ReceiveBufferSize => _tcpClient.ReceiveBufferSize;

        public Task ConnectAsync(string host, int port, CancellationToken cancellationToken) =>
            _tcpClient.ConnectAsync(host, port, cancellationToken).AsTask();

        /// <summary>
        /// Throws until the client is connected. The wrapper has no Dispose, so the stream is
        /// closed with the client.
        /// </summary>
        public INetworkStreamWrapper GetStream() => new NetworkStreamWrapper(_tcpClient.GetStream());

        public void Dispose() => _tcpClient.Dispose();
    }

    private sealed class NetworkStreamWrapper(NetworkStream stream) : INetworkStreamWrapper
    {
        public Stream Stream => stream;

        public bool DataAvailable => stream.DataAvailable;

        /// <summary>
        /// Can return fewer bytes than count, and returns 0 at end of stream.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count) => stream.Read(buffer, offset, count);
    }
}
