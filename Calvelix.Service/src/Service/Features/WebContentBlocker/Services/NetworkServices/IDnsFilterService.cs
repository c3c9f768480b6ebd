/*
 * Starts, stops and queries the DNS filter, and changes its categories, resolver endpoint and
 * credentials while it runs. Every member is synchronous. SetCategories takes an array of 64-bit
 * flag values, whereas the native setter accepts a single ulong.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Models;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Options;

namespace Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

public interface IDnsFilterService
{
    void Start(DnsFilterSettings settings, DnsFilterOptions options, ServiceCredentials credentials);
    void Stop();
    bool IsRunning();

    void SetCategories(ulong[] webCategoryBitwiseFlags);
    void SetResolverEndpoint(IpEndpoint endpoint);
    void SetCredentials(string username, string password);
    void ClearDnsCache();
}
