/*
 * Reads every network interface on the machine, retrying up to five more times when the call
 * throws NetworkInformationException and logging each retry. Any other exception propagates at
 * once.
 */
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using NLog;
using Polly;

namespace Calvelix.Infrastructure.VPN
{
    public class NetworkInterfaceProvider : INetworkInterfaceProvider
    {
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();

        public async Task<NetworkInterface[]> GetAll()
        {
            return await Policy.Handle<NetworkInformationException>().RetryAsync(5, (exception, retry) => _log.Warn(exception, $"NetworkInformationException retry:{retry}")).ExecuteAsync(()=>Task.FromResult(NetworkInterface.GetAllNetworkInterfaces()));
        }
    }
}
