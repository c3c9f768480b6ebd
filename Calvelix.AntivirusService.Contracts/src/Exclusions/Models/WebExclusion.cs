namespace Calvelix.AntivirusService.Contracts.Exclusions.Models;

/// <summary>
/// A saved web exclusion; compared by value, so one rebuilt from an event matches the listed one.
/// </summary>
public record WebExclusion
{
    public int Id { get; init; }

    public string Url { get; init; }

    public string? Domain { get; init; }

    public WebExclusionType Type { get; init; }
}
