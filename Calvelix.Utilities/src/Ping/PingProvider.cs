using System.Net.NetworkInformation;

namespace Calvelix.Utilities.Ping
{
    public class PingProvider : IPingProvider
    {
        public async Task<PingResponse> PingAsync(string host, TimeSpan timeout)
        {
            // Fractional milliseconds are truncated, so 1.9 ms becomes 1. Each call uses its own
            // Ping instance, so calls may overlap.
            using var ping = new System.Net.NetworkInformation.Ping();
            var pingResponse = await ping.SendPingAsync(host, (int)timeout.TotalMilliseconds);
            return new PingResponse { Status = pingResponse.Status };
        }
    }

    public record PingResponse
    {
        public IPStatus Status { get; init; }
    }
}
