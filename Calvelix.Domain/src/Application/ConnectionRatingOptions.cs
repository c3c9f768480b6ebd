/*
 * Immutable settings of display timings and counts, where nullable overrides for duration and
 * frequency sit beside non-nullable fallback values.
 */
namespace Calvelix.Domain.Application;

public record ConnectionRatingOptions
{
    public TimeSpan DisplayDelay { get; init; }

    public TimeSpan ResponseDisplayTimeout { get; init; }

    public TimeSpan? DisplayDurationOverride { get; init; }

    public int? DisplayFrequencyOverride { get; init; }

    public TimeSpan DisplayDurationFallback { get; init; }

    public int DisplayFrequencyFallback { get; init; }
}
