namespace Calvelix.Domain.AlternativeId.Models;

/// <summary>
/// Represents the data structure for a region.
/// </summary>
public record Region
{
    /// <summary>
    /// Two regions with equal Code and Name compare as equal.
    /// </summary>
    public required string Code { get; init; }

    public required string Name { get; init; }
}
