/*
 * Retry settings for DNS resolution, which must be set at initialization. The constant holds the
 * name of the configuration section.
 */
using System;

namespace Calvelix.Infrastructure.DnsService;

public record DnsResolveOptions
{
    public const string ConfigurationSection = "DnsResolve";
    
    public required int ResolveRetryCount { get; init; }
    
    public required TimeSpan DefaultResolveRetryInterval { get; init; }
}
