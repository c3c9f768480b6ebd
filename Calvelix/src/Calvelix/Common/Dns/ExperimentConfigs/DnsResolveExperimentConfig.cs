/*
 * Init-only settings for a DNS resolve experiment. The compiler rejects construction unless all
 * three properties are set.
 */
using System;

namespace Calvelix.Common.Dns.ExperimentConfigs
{
    public record DnsResolveExperimentConfig
    {
        public required int ResolveRetryCount { get; init; }
        public required TimeSpan DnsResolveTimeoutPerTry { get; init; }

        public required TimeSpan DohResolveTimeout { get; init; }
    }
}
