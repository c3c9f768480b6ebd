/*
 * Carries the two refresh intervals used for protection statistics.
 */
using System;

namespace TelleRen.ProtectionStatistics.Options;

public record StatisticsOptions
{
    public const string ConfigurationSection = "antivirusStatistics";

    /// <summary>
    /// Both properties are required init-only, so every initializer must set them.
    /// </summary>
    public required TimeSpan ProtectionsRefreshInterval { get; init; }
    public required TimeSpan DbUpdateRefreshInterval { get; init; }
}
