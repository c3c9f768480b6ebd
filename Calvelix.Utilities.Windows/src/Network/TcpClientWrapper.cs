/*
 * Wraps one owned TcpClient behind ITcpClient, exposing only connecting, connection status and
 * disposal.
 */
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Utilities.Network;

namespace Calvelix.Utilities.Windows.Network
{
    public class TcpClientWrapper : ITcpClient
    {
        private readonly TcpClient _tcpClient = new();

        public async Task ConnectAsync(string host, int port, CancellationToken cancellationToken)
        {
            await _tcpClient.ConnectAsync(host, port, cancellationToken);
        }

        /// <summary>
        /// Reflects the socket state as of the last operation, not a live check of the remote end.
        /// </summary>
        public bool IsConnected => _tcpClient.Connected;

        public void Dispose()
        {
            _tcpClient.Dispose();
        }
    }
}
