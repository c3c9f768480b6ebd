namespace Calvelix.Features.Search.Options;

/// <summary>
/// Read from the "SearchOptions" section: the longest search query kept.
/// </summary>
public record SearchOptions
{
    public int MaxSearchQueryLength { get; init; }
}
