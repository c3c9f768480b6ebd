/*
 * Immutable options record holding two intervals and a byte-size threshold; every property is
 * required, so initializers must set all three.
 */
using System;

namespace Calvelix.AntivirusService.Features.EngineConnection.Options
{
    public record AntivirusEngineAnalyticsOptions
    {
        public const string ConfigurationSection = "EngineAnalytics";

        public required TimeSpan SizeThresholdReachedCheckInterval { get; init; }
        public required TimeSpan SuccessfulEngineConnectionReportInterval { get; init; }

        public required long SizeInBytesThreshold { get; init; }
    }
}
