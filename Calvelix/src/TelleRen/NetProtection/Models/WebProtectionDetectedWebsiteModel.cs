/*
 * Immutable record holding a detected site's URL and its web exclusion type, both required at
 * creation.
 */
using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace TelleRen.NetProtection.Models;

public record WebProtectionDetectedWebsiteModel
{
    public required string Url { get; init; }

    public required WebExclusionType ExclusionType { get; init; }
}
