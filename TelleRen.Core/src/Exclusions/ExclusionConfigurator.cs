/*
 * Manages scan exclusions in two groups. File path exclusions go straight to the scan exclusion
 * client. URL and address exclusions go to the net protection configuration client, but only when
 * the net protection scanner reports that it is initialized. Otherwise reads return empty arrays
 * and changes are skipped without error, so a caller cannot tell a skipped change from an applied
 * one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Exclusions;
using TelleRen.Core.Contracts.NetProtection;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.Exclusions;

public class ExclusionConfigurator : IExclusionConfigurator
{
    private readonly INetProtectionConfigurationClient _netProtectionConfigurationClient;
    private readonly IScanExclusionClient _exclusionClient;
    private readonly INetProtectionScanner _netProtectionScanner;

    public ExclusionConfigurator(IScanExclusionClient exclusionClient,
        INetProtectionConfigurationClient netProtectionConfigurationClient,
        INetProtectionScanner netProtectionScanner)
    {
        _exclusionClient = exclusionClient;
        _netProtectionConfigurationClient = netProtectionConfigurationClient;
        _netProtectionScanner = netProtectionScanner;
    }

    public async Task AddExcludedPaths(string[] addedPaths)
    {
        // Each path is awaited before the next, so if one call throws, later paths are not added
        // and earlier ones stay added.
        foreach (var path in addedPaths)
        {
            await AddExcludedPath(path);
        }
    }

    public async Task AddExcludedPath(string path)
    {
        await _exclusionClient.AddExcludedPath(path);
    }

    public async Task RemoveExcludedPaths(string[] removedPaths)
    {
        foreach (var path in removedPaths)
        {
            await RemoveExcludedPath(path);
        }
    }

    public async Task RemoveExcludedPath(string removedPath)
    {
        await _exclusionClient.RemoveExcludedPath(removedPath);
    }

    public async Task<string[]> GetExcludedPaths()
    {
        return await _exclusionClient.GetExcludedPaths();
    }

    public async Task<string[]> GetExcludedUrls()
    {
        // IsInitialized is awaited on every call instead of being cached, so allowed URLs show up
        // as soon as the scanner becomes initialized.
        return await _netProtectionScanner.IsInitialized()
            ? (await _netProtectionConfigurationClient.GetAllowedUrls()).ToArray()
            : Array.Empty<string>();
    }

    public async Task<string[]> GetExcludedAddresses()
    {
        return await _netProtectionScanner.IsInitialized() ?
            (await _netProtectionConfigurationClient.GetAllowedAddresses()).ToArray()
            : Array.Empty<string>();
    }

    public async Task AddExcludedUrl(string url)
    {
        await TryConfigureNetProtection(() =>
            _netProtectionConfigurationClient.AddAllowedUrl(url));
    }

    public async Task AddExcludedAddress(string address)
    {
        await TryConfigureNetProtection(() =>
            _netProtectionConfigurationClient.AddAllowedAddress(address));
    }

    public async Task RemoveExcludedUrl(string url)
    {
        await TryConfigureNetProtection(() =>
            _netProtectionConfigurationClient.RemoveAllowedUrl(url));
    }

    public async Task RemoveExcludedAddress(string address)
    {
        await TryConfigureNetProtection(() =>
            _netProtectionConfigurationClient.RemoveAllowedAddress(address));
    }

    /// <summary>
    /// The change is passed as a deferred delegate, so the client call is not even started unless
    /// the scanner reports initialized.
    /// </summary>
    private async Task TryConfigureNetProtection(Func<Task> configure)
    {
        var isInitialized = await _netProtectionScanner.IsInitialized();
        if (isInitialized)
        {
            await configure.Invoke();
        }
    }
}
