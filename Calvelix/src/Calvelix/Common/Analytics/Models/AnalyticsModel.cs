namespace Calvelix.Common.Analytics.Models;

/// <summary>
///     Represents an analytics model with a defined action, label, and an optional value.
/// </summary>
public record AnalyticsModel
{
    /// <summary>
    ///     Gets the action associated with the analytics engagement.
    /// </summary>
    public required string Action { get; init; }

    /// <summary>
    ///     Gets the label associated with the analytics engagement.
    /// </summary>
    public required string Label { get; init; }

    /// <summary>
    ///     Gets the value associated with the analytics engagement.
    /// </summary>
    public int? Value { get; init; }
}
