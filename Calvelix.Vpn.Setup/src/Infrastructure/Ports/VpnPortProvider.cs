/*
 * Supplies the five VPN ports to probe, two UDP and three TCP, each checked through one shared
 * retry policy.
 */
using Calvelix.Domain.Ports;
using Polly;
using System;
using System.Net.Sockets;
using Calvelix.Utilities;
using static Calvelix.Utilities.RetryPolicyExtensions;

namespace Calvelix.Infrastructure.Ports
{
    public class VpnPortProvider : IPortProvider
    {
        private static readonly TimeSpan[] Delay =
        {
            TimeSpan.FromSeconds(0.5),
            TimeSpan.FromSeconds(1.5),
        };

        /// <summary>
        /// A check that throws or returns false is retried twice, after 0.5 s and then 1.5 s; if
        /// the third attempt also fails, the fallback gives false instead of an exception.
        /// </summary>
        private static readonly ISyncPolicy<bool> CheckRetryPolicy = Policy
            .Handle<Exception>()
            .OrResult<bool>(false)
            .WaitAndRetry(Delay)
            .WithFallback(false);

        public Port[] GetPorts()
        {
            return new Port[]
            {
                new UdpPort(51820, CheckRetryPolicy),
                new UdpPort(1194, CheckRetryPolicy),
                new TcpPort(1443, CheckRetryPolicy),
                new TcpPort(443, CheckRetryPolicy),
                new TcpPort(80, CheckRetryPolicy),
            };
        }
    }
}
