namespace Calvelix.AntivirusService.Contracts.Exclusions.Models;

public static class WebExclusionTypeExtensions
{
    /// <summary>
    /// Only a full URL is excluded as a URL in the engine; every other type is an address.
    /// </summary>
    public static bool IsUrlExclusion(this WebExclusionType type) => type == WebExclusionType.Url;
}
