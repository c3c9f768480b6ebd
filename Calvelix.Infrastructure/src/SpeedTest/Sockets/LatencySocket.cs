/*
 * Measures the ping round-trip time in milliseconds to a host, reusing one Ping instance across
 * calls and retrying while Send returns null. Cancellation is checked before each attempt, and its
 * exception, like any other failure, is logged and turned into a result of 0.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading;
using NLog;

namespace Calvelix.Infrastructure.SpeedTest.Sockets
{
    public class LatencySocket
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly Ping _pingSender;

        public LatencySocket()
        {
            _pingSender = new Ping();
        }

        public long GetLatency(string url, CancellationToken token)
        {
            try
            {
                PingReply pingReply;

                do
                {
                    token.ThrowIfCancellationRequested();
                    // Each attempt waits up to 5000 ms for a reply.
                    pingReply = _pingSender.Send(url, 5000);
                }
                while (pingReply == null);

                return pingReply?.RoundtripTime ?? 0;
            }
            catch (Exception e)
            {
                Logger.Error(e, $"Issue with LatencySocket for host {url}");
                return 0;
            }
        }
    }
}
