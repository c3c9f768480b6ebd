/*
 * Abstraction for pinging a host within a timeout, returning just the reply status.
 */
namespace Calvelix.Utilities.Ping
{
    public interface IPingProvider
    {
        Task<PingResponse> PingAsync(string host, TimeSpan timeout);
    }
}
