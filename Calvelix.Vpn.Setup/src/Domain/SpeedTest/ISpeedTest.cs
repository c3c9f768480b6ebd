/*
 * Measures against a URL under a CancellationToken. Upload and download return doubles
 * asynchronously, with default buffers of 15000000 and 25000000, while latency is a synchronous
 * long.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Domain.SpeedTest
{
    public interface ISpeedTest
    {
        Task<double> GetUploadSpeed(string url, CancellationToken token, int bufferSize = 15000000);

        Task<double> GetDownloadSpeed(string url, CancellationToken token, int bufferSize = 25000000);

        long GetLatency(string url, CancellationToken token);

        Task<string> GetHost(string connectionName);
    }
}
