/*
 * Measures download throughput over a secure WebSocket on port 4443 of the given host. Once the
 * socket opens, it starts a stopwatch and sends a serialized DownloadRequest. OnMessage then adds
 * each incoming message's byte count to _totalSize, while the caller spins until more than
 * bufferSize bytes arrive or 15 seconds pass. The result is bytes per second, or 0 if the socket
 * never opens.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;
using Calvelix.Infrastructure.SpeedTest.Helpers;
using Calvelix.Infrastructure.SpeedTest.Models;
using WebSocketSharp;

namespace Calvelix.Infrastructure.SpeedTest.Sockets
{
    public class DownloadSocket
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private long _totalSize;

        public async Task<double> GetSpeed(string url, int bufferSize, CancellationToken token)
        {
            WebSocket webSocket = new WebSocket($"wss://{url}:4443/connection/websocket");
            Stopwatch stopWatch = new Stopwatch();
            _totalSize = 0;

            try
            {
                token.ThrowIfCancellationRequested();
                Subscribe(webSocket, url);
                webSocket.ConnectAsync();

                token.ThrowIfCancellationRequested();
                var result = await webSocket.IsSocketOpen();

                if (!result)
                    return 0;

                stopWatch.Start();
                webSocket.Send(JsonConvert.SerializeObject(new DownloadRequest()));

                // Wait till file is downloaded
                while (_totalSize <= bufferSize)
                {
                    token.ThrowIfCancellationRequested();

                    // On timeout the total is divided by the full 15 s, so 12,000,000 bytes gives
                    // 800,000 bytes per second.
                    if (stopWatch.ElapsedMilliseconds >= 15000)
                    {
                        stopWatch.Stop();
                        return _totalSize / 15D;
                    }
                }

                stopWatch.Stop();

                // For example, 25,000,001 bytes in 5,000 ms gives about 5,000,000 bytes per
                // second.
                return _totalSize / (stopWatch.ElapsedMilliseconds / 1000D);
            }
            finally
            {
                // Runs on every exit, including cancellation and the early return of 0, closing
                // the socket and clearing the counter.
                webSocket.CloseAsync();
                _totalSize = 0;
            }
        }

        private void Subscribe(WebSocket webSocket, string url)
        {
            webSocket.Subscribe(Logger, url);
            webSocket.OnMessage += OnMessage;
        }

        private void OnMessage(object sender, MessageEventArgs e)
        {
            _totalSize += e.RawData.Length;
        }
    }
}
