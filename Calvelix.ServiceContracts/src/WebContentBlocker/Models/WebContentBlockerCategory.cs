namespace Calvelix.ServiceContracts.WebContentBlocker.Models;

public record WebContentBlockerCategory
{
    public required Guid Id { get; init; }
    public required ulong BitwiseFlag { get; init; }
    public required string Name { get; init; }
    public required string Slug { get; init; }

    /// <summary>
    /// True when the category is among the blocked ones of the stored settings.
    /// </summary>
    public bool IsApplied { get; init; }
}
