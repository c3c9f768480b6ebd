/*
 * Init-only record of one web exclusion; Url is declared non-null, while Domain may be null.
 */
namespace TelleRen.Persistence.Contracts.Exclusions;

public record WebExclusion
{
  public int Id { get; init; }

  public string Url { get; init; } = null!;

  public string? Domain { get; init; }

  public WebExclusionType Type { get; init; }
}
