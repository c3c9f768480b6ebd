using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Vpn
{
    /// <summary>
    /// Opens the text channel to OpenVPN's management interface.
    /// </summary>
    internal interface IOpenVpnManagementClientFactory
    {
        Task<OpenVpnManagementChannel> ConnectAsync(string host, int port, int processId, TimeSpan timeout, CancellationToken token);
    }

    /// <summary>
    /// OpenVPN opens its management port a moment after it starts, so connecting is retried until the
    /// port answers, the process has exited or the timeout has passed.
    /// </summary>
    internal class OpenVpnManagementClientFactory : IOpenVpnManagementClientFactory
    {
        static readonly TimeSpan RetryInterval = TimeSpan.FromMilliseconds(100);

        readonly WinProcessManager m_processManager;

        public OpenVpnManagementClientFactory(WinProcessManager processManager)
        {
            VerifyArgs.NotNull(processManager, nameof(processManager));
            m_processManager = processManager;
        }

        public async Task<OpenVpnManagementChannel> ConnectAsync(string host, int port, int processId, TimeSpan timeout, CancellationToken token)
        {
            // The deadline is set once, so the timeout covers all attempts. For example, 10 s with
            // 100 ms pauses gives at most about 100 tries.
            var deadline = DateTime.UtcNow + timeout;
            while (true)
            {
                var client = new TcpClient();
                try
                {
                    await client.ConnectAsync(host, port, token).ConfigureAwait(false);
                    return new OpenVpnManagementChannel(client);
                }
                catch (SocketException) when (DateTime.UtcNow < deadline && m_processManager.IsRunning(processId))
                {
                    // A TcpClient cannot be reused after a failed connect, so each attempt uses a
                    // new one.
                    client.Dispose();
                }
                catch
                {
                    client.Dispose();
                    throw;
                }

                // Cancelling the token ends this wait with a TaskCanceledException.
                await Task.Delay(RetryInterval, token).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// One line-based management connection. Writes are serialized, reads come from one reader.
    /// </summary>
    internal sealed class OpenVpnManagementChannel : IDisposable
    {
        readonly TcpClient m_client;
        readonly StreamReader m_reader;
        readonly StreamWriter m_writer;
        readonly SemaphoreSlim m_writeLock = new SemaphoreSlim(1, 1);

        public OpenVpnManagementChannel(TcpClient client)
        {
            m_client = client;
            var stream = client.GetStream();
            m_reader = new StreamReader(stream, Encoding.UTF8);
            // There is no BOM, so the first command reaches OpenVPN without extra leading bytes.
            // AutoFlush sends each command as soon as it is written.
            m_writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
        }

        public ValueTask<string> ReadLineAsync(CancellationToken token) => m_reader.ReadLineAsync(token);

        public async Task SendAsync(string command)
        {
            // The read loop and Disconnect can both send at once, so each line is written whole,
            // one at a time.
            await m_writeLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await m_writer.WriteLineAsync(command).ConfigureAwait(false);
            }
            finally
            {
                m_writeLock.Release();
            }
        }

        public void Dispose()
        {
            // Closing the client also closes the stream under both the reader and the writer.
            m_client.Dispose();
            m_writeLock.Dispose();
        }
    }
}
