/*
 * Abstraction exposing a single awaitable operation that flushes DNS.
 */
namespace Calvelix.Domain.DnsService
{
    public interface IDnsService
    {
        Task FlushDns();
    }
}
