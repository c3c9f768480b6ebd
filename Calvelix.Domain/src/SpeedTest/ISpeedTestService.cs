/*
 * Measures upload and download speed against a host id and latency against a URL, each
 * cancellable; GetHost maps a connection name to a host.
 */
namespace Calvelix.Domain.SpeedTest;

public interface ISpeedTestService
{
    Task<double> GetUploadSpeed(string hostId, CancellationToken token);
    Task<double> GetDownloadSpeed(string hostId, CancellationToken token);
    Task<long> GetLatency(string url, CancellationToken token);
    Task<string> GetHost(string connectionName);
}
