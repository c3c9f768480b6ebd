/*
 * Immutable beta-testing settings; both timings are required members, so every instance must set
 * them.
 */
using System;

namespace Calvelix.Features.PublicBetaTesting.Options;

public record BetaTestingOptions
{
    /// <summary>
    /// Configuration section name under which these two values sit.
    /// </summary>
    public const string ConfigurationSection = "BetaTestingOptions";

    public required TimeSpan JoinBetaNotificationDelay { get; init; }
    public required TimeSpan SyncInterval { get; init; }
}
