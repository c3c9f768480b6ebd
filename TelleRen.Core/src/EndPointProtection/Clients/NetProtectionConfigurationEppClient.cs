/*
 * Changes net protection settings: cloud URL and local network scanning, the three blocking page
 * paths, and the allowed domain, allowed URL and denied domain lists. The connected client is not
 * created in the constructor; it sits behind a LazyAsync wrapper, and every public method goes
 * through the private Execute or Get helper, which awaits GetOrCreate before forwarding its
 * delegate. So the provider is first asked for a net protection configurator only when one of
 * these methods runs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;
using Calvelix.Utilities;

namespace TelleRen.Core.EndPointProtection.Clients;

public class NetProtectionConfigurationEppClient : INetProtectionConfigurationClient
{
    /// <summary>
    /// Lazily built connected client, read only through GetOrCreate in Execute and Get.
    /// </summary>
    private readonly LazyAsync<ConnectedClient<INetProtectionConfigurator>> _client;
    /// <summary>
    /// Kept so InitializeClient can request the client after construction.
    /// </summary>
    private readonly IConnectedClientProvider _connectedClientProvider;

    public NetProtectionConfigurationEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _connectedClientProvider = connectedClientProvider;
        _client = new LazyAsync<ConnectedClient<INetProtectionConfigurator>>(InitializeClient);
    }

    public async Task ConfigureUrlCloudScanning(bool isEnabled)
    {
        await Execute(c => c.IsUrlCloudScanEnabled = isEnabled);
    }

    public async Task ConfigureLocalNetworkScanning(bool isEnabled)
    {
        await Execute(c => c.LocalNetworkScan = isEnabled);
    }

    public async Task SetOnAucCategoryDetectionBlockingPage(string path)
    {
        await Execute(c => c.BlockingPageOnAucCategoryDetection = path);
    }

    public async Task SetOnBlacklistedBlockingPage(string path)
    {
        await Execute(c => c.BlockingPageOnBlacklisted = path);
    }

    public async Task SetOnFileDetectionBlockingPage(string path)
    {
        await Execute(c => c.BlockingPageOnFileDetection = path);
    }

    public async Task AddDeniedAddress(string domain)
    {
        // Each Add and Remove maps one to one onto the configurator's matching _Add, _Remove and
        // _Get members; nothing here checks for duplicates, missing entries or empty strings.
        await Execute(c => c.DeniedDomains_Add(domain));
    }

    public async Task AddAllowedAddress(string address)
    {
        await Execute(c => c.AllowedDomains_Add(address));
    }

    public async Task AddAllowedUrl(string url)
    {
        await Execute(c => c.AllowedUrls_Add(url));
    }

    public async Task RemoveAllowedAddress(string address)
    {
        await Execute(c => c.AllowedDomains_Remove(address));
    }

    public async Task RemoveAllowedUrl(string url)
    {
        await Execute(c => c.AllowedUrls_Remove(url));
    }

    public async Task<List<string>> GetAllowedAddresses()
    {
        return await Get(c => c.AllowedDomains_Get());
    }

    public async Task<List<string>> GetAllowedUrls()
    {
        return await Get(c => c.AllowedUrls_Get());
    }

    public async Task RemoveDeniedAddress(string domain)
    {
        await Execute(c => c.DeniedDomains_Remove(domain));
    }

    public async Task<List<string>> GetDeniedAddress()
    {
        return await Get(c => c.DeniedDomains_Get());
    }

    /// <summary>
    /// A synchronous lookup wrapped in a completed task to fit the asynchronous factory LazyAsync
    /// takes; no event handlers are attached to this client.
    /// </summary>
    private Task<ConnectedClient<INetProtectionConfigurator>> InitializeClient()
    {
        var client = _connectedClientProvider.ForNetProtectionConfigurator();
        return Task.FromResult(client);
    }

    private async Task Execute(System.Action<INetProtectionConfigurator> action)
    {
        var client = await _client.GetOrCreate();
        await client.Execute(action);
    }

    private async Task<T> Get<T>(System.Func<INetProtectionConfigurator, T> action)
    {
        var client = await _client.GetOrCreate();
        return await client.Get(action);
    }
}
