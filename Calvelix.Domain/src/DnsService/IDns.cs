/*
 * Host lookup abstraction that returns an IPHostEntry asynchronously for an address string.
 */
using System.Net;

namespace Calvelix.Domain.DnsService;

public interface IDns
{
    Task<IPHostEntry> GetHostEntryAsync(string address);
}
