using System;

namespace Calvelix.Infrastructure.Networking.DnsService.Options;

/// <summary>
/// Bound from the "DnsResolveOptions" configuration section.
/// </summary>
public record DnsResolveOptions
{
    /// <summary>
    /// Retries after the first try; each try runs the DoH lookup and then plain DNS.
    /// </summary>
    public required int ResolveRetryCount { get; init; }

    public required TimeSpan DnsResolveTimeoutPerTry { get; init; }

    public required TimeSpan DohResolveTimeout { get; init; }

    /// <summary>
    /// Bounds for how long DnsClient keeps a cached answer.
    /// </summary>
    public required TimeSpan DnsCacheExpirationMin { get; init; }

    public required TimeSpan DnsCacheExpirationMax { get; init; }

    /// <summary>
    /// How long options merged with the remote experiment stay cached.
    /// </summary>
    public required TimeSpan CachedOptionsExpiration { get; init; }

    /// <summary>
    /// Literal IP addresses of the DNS servers the lookup client asks.
    /// </summary>
    public required string[] DnsServers { get; init; } = [];
}
