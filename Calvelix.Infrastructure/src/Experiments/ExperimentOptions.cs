/*
 * Fetch tuning values bound from the "Experiment" configuration section; every property is
 * required at initialization.
 */
using System;

namespace Calvelix.Infrastructure.Experiments;

public record ExperimentOptions
{
    public const string ConfigurationSection = "Experiment";
    public required int RetrieveRetryCount { get; init; }
    public required TimeSpan RetrieveRetryInterval { get; init; }
    /// <summary>
    /// Timeout used by the daily timer fetch and by the reconnect fetch.
    /// </summary>
    public required TimeSpan RetrieveExperimentTimeout { get; init; }
    /// <summary>
    /// Timeout used only by the fetch that follows log-in.
    /// </summary>
    public required TimeSpan RetrieveExperimentAfterLogInTimeout { get; init; }
}
