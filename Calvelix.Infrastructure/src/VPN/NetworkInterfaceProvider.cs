/*
 * Reads all network interfaces on a thread-pool thread. While the read throws
 * NetworkInformationException, it retries every three seconds without limit and logs each failure;
 * any other exception reaches the caller.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using NLog;
using Polly;

namespace Calvelix.Infrastructure.VPN
{
    public class NetworkInterfaceProvider : INetworkInterfaceProvider
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public Task<NetworkInterface[]> GetAll()
        {
            return Policy
                .Handle<Exception>(ex => ex is NetworkInformationException)
                .WaitAndRetryForeverAsync(_ => TimeSpan.FromSeconds(3), (ex, span) => _logger.Error(ex, "Getting network interfaces failed"))
                .ExecuteAsync(() => Task.Run(NetworkInterface.GetAllNetworkInterfaces));
        }
    }
}
