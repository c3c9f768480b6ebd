/*
 * Returns the active DNS server's endpoint through one asynchronous call.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Providers;

public interface IWebContentBlockerDnsServerProvider
{
    Task<IpEndpoint> GetActiveDnsServer();
}
