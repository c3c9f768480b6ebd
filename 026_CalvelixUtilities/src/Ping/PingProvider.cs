using System.Net.NetworkInformation;

namespace Calvelix.Utilities.Ping
{
    public class PingProvider : IPingProvider
    {
        private readonly System.Net.NetworkInformation.Ping _ping = new System.Net.NetworkInformation.Ping();

        public async Task<PingResponse> PingAsync(string host, TimeSpan timeout)
        {
            // Fractional milliseconds are truncated, so 1.9 ms becomes 1. One Ping instance serves
            // every call, so calls must not overlap.
            var pingResponse = await _ping.SendPingAsync(host, (int)timeout.TotalMilliseconds);
            return new PingResponse { Status = pingResponse.Status };
        }
    }

    public record PingResponse
    {
        public IPStatus Status { get; init; }
    }
}
