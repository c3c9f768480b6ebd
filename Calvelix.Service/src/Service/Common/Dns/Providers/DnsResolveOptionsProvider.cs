/*
 * Builds the DNS resolve options in effect by overlaying an experiment's config on the options
 * given at construction, and caches the result in an IMemoryCache under a single key. GetOptions
 * reads the cache first and only then asks the mediator for the feature's config.
 * ClearOptionsCache removes that entry, so the next GetOptions call queries the experiment again.
 */
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Caching.Memory;
using Calvelix.Infrastructure.Networking.DnsService.Options;
using Calvelix.Infrastructure.Networking.DnsService.Providers;
using Calvelix.Service.Common.Dns.ExperimentConfigs;
using Calvelix.Service.Features.FeaturesAvailability.Queries;
using Calvelix.Utilities.Extensions;

namespace Calvelix.Service.Common.Dns.Providers;

public class DnsResolveOptionsProvider : IDnsResolveOptionsProvider
{
    private const string CacheKey = "dnsOptions";
    private readonly IMediator _mediator;
    private readonly IMemoryCache _memoryCache;
    private readonly DnsResolveOptions _originalOptions;

    public DnsResolveOptionsProvider(IMediator mediator, DnsResolveOptions originalOptions, IMemoryCache memoryCache)
    {
        _mediator = mediator;
        _originalOptions = originalOptions;
        _memoryCache = memoryCache;
    }


    public void ClearOptionsCache()
    {
        _memoryCache.Remove(CacheKey);
    }

    public async Task<DnsResolveOptions> GetOptions()
    {
        if (_memoryCache.TryGetValue(CacheKey, out DnsResolveOptions cachedOptions))
        {
            return cachedOptions;
        }

        var experimentConfig = await GetDnsOptionsFromExperiment();
        if (experimentConfig is null)
        {
            // With no experiment config, the base options are returned and nothing is cached, so
            // every later call queries the mediator again.
            return _originalOptions;
        }

        // The with expression copies the base options and replaces only these three fields, each
        // passed through GreaterThanZeroOrFallback with the matching base value as its fallback.
        var updatedOptions = _originalOptions with
        {
            ResolveRetryCount = experimentConfig.ResolveRetryCount.GreaterThanZeroOrFallback(
                _originalOptions.ResolveRetryCount),
            DnsResolveTimeoutPerTry = experimentConfig.DnsResolveTimeoutPerTry.GreaterThanZeroOrFallback(
                _originalOptions.DnsResolveTimeoutPerTry),
            DohResolveTimeout = experimentConfig.DohResolveTimeout.GreaterThanZeroOrFallback(
                _originalOptions.DohResolveTimeout)
        };

        // The entry's lifetime comes from CachedOptionsExpiration on the options themselves, so an
        // experiment change is picked up after that span even if ClearOptionsCache is never
        // called.
        _memoryCache.Set(CacheKey, updatedOptions, updatedOptions.CachedOptionsExpiration);

        return updatedOptions;
    }

    private async Task<DnsResolveExperimentConfig> GetDnsOptionsFromExperiment()
    {
        var experimentFeature = await _mediator.Send(
            new FeatureWithConfigQuery<DnsResolveExperimentConfig> { FeatureName = "feature_dns_resolver_configuration_windows" }
        );
        // A null feature result yields null here, which GetOptions treats as having no experiment.
        return experimentFeature?.Config;
    }
}
