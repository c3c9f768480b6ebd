using System.Text.Json.Serialization;

namespace Calvelix.ServiceContracts.FeaturesAvailability.Models;

/// <summary>
/// Represents an experiment update model
/// </summary>
public record ExperimentUpdateModel
{
    /// <summary>
    /// Gets or sets the experiment name
    /// </summary>
    public required string Name { get; init; }

    /// <summary>
    /// Gets or sets the experiment variant
    /// </summary>
    public required string Variant { get; init; }

    /// <summary>
    /// Gets or sets the experiment config
    /// </summary>
    public required string Config { get; init; }
}
