/*
 * Supplies DNS resolve options by laying values from an experiment config over the injected
 * defaults, and caches the merged result in IMemoryCache under one key. ClearOptionsCache removes
 * that entry so the next GetOptions call rebuilds it; DnsResolveOptionsManager calls it when
 * experiments change.
 */
using Microsoft.Extensions.Caching.Memory;
using Calvelix.Utilities.Extensions;
using Calvelix.Common.Dns.ExperimentConfigs;
using Calvelix.Domain.Experiments;
using Calvelix.Infrastructure.Networking.DnsService.Options;
using Calvelix.Infrastructure.Networking.DnsService.Providers;

namespace Calvelix.Common.Dns.Providers;

public class DnsResolveOptionsProvider : IDnsResolveOptionsProvider
{
    private const string CacheKey = "dnsOptions";
    
    private readonly IExperimentService _experimentService;
    private readonly DnsResolveOptions _originalOptions;
    private readonly IMemoryCache _memoryCache;

    public DnsResolveOptionsProvider(DnsResolveOptions originalOptions, IExperimentService experimentService, IMemoryCache memoryCache)
    {
        _originalOptions = originalOptions;
        _experimentService = experimentService;
        _memoryCache = memoryCache;
    }

    public void ClearOptionsCache()
    {
        _memoryCache.Remove(CacheKey);
    }

    public async Task<DnsResolveOptions> GetOptions()
    {
        if (_memoryCache.TryGetValue(CacheKey, out DnsResolveOptions cachedValue))
        {
            return cachedValue;
        }
        
        DnsResolveExperimentConfig dnsOptionsFromExperiment = await GetDnsOptionsFromExperiment();

        // With no experiment config the defaults are returned without being cached, so every later
        // call queries the experiment service again until a config appears.
        if (dnsOptionsFromExperiment == null)
        {
            return _originalOptions;
        }
        
        // The with expression copies the defaults and replaces only the three tuning values. Each
        // one takes the experiment value through GreaterThanZeroOrFallback, with the default as
        // the fallback, and CachedOptionsExpiration keeps the default's value.
        DnsResolveOptions options = _originalOptions with
        {
            ResolveRetryCount = dnsOptionsFromExperiment.ResolveRetryCount.GreaterThanZeroOrFallback(_originalOptions.ResolveRetryCount),
            DnsResolveTimeoutPerTry = dnsOptionsFromExperiment.DnsResolveTimeoutPerTry.GreaterThanZeroOrFallback(_originalOptions.DnsResolveTimeoutPerTry),
            DohResolveTimeout = dnsOptionsFromExperiment.DohResolveTimeout.GreaterThanZeroOrFallback(_originalOptions.DohResolveTimeout)
        };
        
        // The merged options live in the cache until they expire or ClearOptionsCache removes
        // them.
        _memoryCache.Set(CacheKey, options, options.CachedOptionsExpiration);
        return options;
    }
    
    private async Task<DnsResolveExperimentConfig> GetDnsOptionsFromExperiment()
    {
        return await _experimentService.GetExperimentConfig<DnsResolveExperimentConfig>("feature_dns_resolver_configuration_windows");
    }
}
