using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;
using Calvelix.Domain.SpeedTest;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Infrastructure.SpeedTest.Models;
using Calvelix.Infrastructure.SpeedTest.Sockets;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.SpeedTest
{
    /// <summary>
    /// Measures a location's speed over a web socket to its server (the host that GetHost resolves
    /// from the location's connection name), and its latency with a ping. TimeoutStopwatch bounds a
    /// whole measurement, socket opening included; RunTimeStopwatch times the transfer that the
    /// speed is worked out from.
    /// </summary>
    public class SpeedTestService : ISpeedTestService
    {
        private const int DownloadSize = 25000000;
        private const int UploadSize = 15000000;
        private const int ChunkSize = 100000;
        private static readonly TimeSpan MeasurementTimeout = TimeSpan.FromSeconds(15);
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IHostnameResolver _hostnameResolver;
        private readonly LatencySocket _latencySocket;

        /// <summary>
        /// The parameter names are those the app registers the two stopwatches under.
        /// </summary>
        public SpeedTestService(IHostnameResolver hostnameResolver,
                                LatencySocket latencySocket,
                                IStopwatch TimeoutStopwatch,
                                IStopwatch RunTimeStopwatch)
        {
            _hostnameResolver = hostnameResolver;
            _latencySocket = latencySocket;
            this.TimeoutStopwatch = TimeoutStopwatch;
            this.RunTimeStopwatch = RunTimeStopwatch;
        }

        public IStopwatch TimeoutStopwatch { get; }

        public IStopwatch RunTimeStopwatch { get; }

        /// <summary>
        /// Sends up to UploadSize bytes, or what fits in the timeout, and returns bytes per second;
        /// 0 when the socket does not open.
        /// </summary>
        public async Task<double> GetUploadSpeed(string hostId, CancellationToken token)
        {
            using var webSocket = new ClientWebSocket();
            if (!await Open(webSocket, hostId, token))
            {
                return 0;
            }

            var chunk = new byte[ChunkSize];
            long sent = 0;
            RunTimeStopwatch.Restart();
            while (sent < UploadSize && TimeoutStopwatch.Elapsed < MeasurementTimeout)
            {
                await webSocket.SendAsync(chunk, WebSocketMessageType.Binary, true, token);
                sent += chunk.Length;
            }

            RunTimeStopwatch.Stop();
            return BytesPerSecond(sent);
        }

        /// <summary>
        /// Asks for data and counts what arrives until more than DownloadSize bytes came, the server
        /// closed or the timeout passed; returns bytes per second, 0 when the socket does not open.
        /// </summary>
        public async Task<double> GetDownloadSpeed(string hostId, CancellationToken token)
        {
            using var webSocket = new ClientWebSocket();
            if (!await Open(webSocket, hostId, token))
            {
                return 0;
            }

            var buffer = new byte[ChunkSize];
            long received = 0;
            RunTimeStopwatch.Restart();
            using var timeout = StartTimeout(token);
            try
            {
                var request = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new DownloadRequest()));
                await webSocket.SendAsync(request, WebSocketMessageType.Text, true, timeout.Token);
                while (received <= DownloadSize)
                {
                    var result = await webSocket.ReceiveAsync(buffer, timeout.Token);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }

                    received += result.Count;
                }
            }
            catch (OperationCanceledException) when (!token.IsCancellationRequested)
            {
                // The timeout passed: the speed is what arrived until then.
            }

            RunTimeStopwatch.Stop();
            return BytesPerSecond(received);
        }

        public Task<long> GetLatency(string url, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            return Task.Run(() => _latencySocket.GetLatency(url, token), token);
        }

        /// <summary>
        /// A name that does not resolve is used as the host itself.
        /// </summary>
        public async Task<string> GetHost(string connectionName)
        {
            var address = await _hostnameResolver.ResolveHostname(connectionName);
            return string.IsNullOrEmpty(address) ? connectionName : address;
        }

        /// <summary>
        /// Only the user's cancel is thrown; a socket that fails or does not open in time gives false.
        /// </summary>
        private async Task<bool> Open(ClientWebSocket webSocket, string host, CancellationToken token)
        {
            // The host is the server's address, which its certificate does not name; the test sends
            // no data of the user's.
            webSocket.Options.RemoteCertificateValidationCallback = (_, _, _, _) => true;
            TimeoutStopwatch.Restart();
            using var timeout = StartTimeout(token);
            try
            {
                await webSocket.ConnectAsync(new Uri($"wss://{host}:4443/connection/websocket"), timeout.Token);
                return true;
            }
            catch (Exception e) when (e is WebSocketException || (e is OperationCanceledException && !token.IsCancellationRequested))
            {
                Logger.Warn(e, $"Speed test socket to {host} did not open");
                return false;
            }
        }

        /// <summary>
        /// Cancels at the user's cancel or once the measurement's time is up.
        /// </summary>
        private CancellationTokenSource StartTimeout(CancellationToken token)
        {
            var timeout = CancellationTokenSource.CreateLinkedTokenSource(token);
            var left = MeasurementTimeout - TimeoutStopwatch.Elapsed;
            timeout.CancelAfter(left > TimeSpan.Zero ? left : TimeSpan.Zero);
            return timeout;
        }

        private double BytesPerSecond(long bytes)
        {
            var seconds = RunTimeStopwatch.Elapsed.TotalSeconds;
            return seconds > 0 ? bytes / seconds : 0;
        }
    }
}
