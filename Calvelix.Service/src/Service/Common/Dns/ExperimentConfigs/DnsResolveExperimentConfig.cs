/*
 * Carries experiment-supplied DNS retry count and timeouts that DnsResolveOptionsProvider overlays
 * onto the configured DnsResolveOptions.
 */
using System;

namespace Calvelix.Service.Common.Dns.ExperimentConfigs;

public record DnsResolveExperimentConfig
{
    public required int ResolveRetryCount { get; init; }

    public required TimeSpan DnsResolveTimeoutPerTry { get; init; }

    public required TimeSpan DohResolveTimeout { get; init; }
}
