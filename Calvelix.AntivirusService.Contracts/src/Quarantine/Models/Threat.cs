/*
 * Mutable record for one detected item: where and when it was found, its quarantine data and its
 * resolution. Equality compares every property.
 */
namespace Calvelix.AntivirusService.Contracts.Quarantine.Models;

public record Threat
{
    public int Id { get; set; }
    /// <summary>
    /// Nullable, so a threat may carry no scan id.
    /// </summary>
    public int? ScanId { get; set; }
    public DateTime FoundDate { get; set; }
    public string Name { get; set; }
    public string Path { get; set; }
    public string Type { get; set; }
    public ThreatStatus Status { get; set; }
    public bool IsMarkedForDeletion { get; set; }
    /// <summary>
    /// Nullable, unlike Path.
    /// </summary>
    public string? QuarantinePath { get; set; }
    public string? QuarantineItemId { get; set; }
    public long SizeInBytes { get; set; }
    public bool WasReviewed { get; set; }
    public string? Sha256 { get; set; }
    public ThreatResolveAction ResolveAction { get; set; }
}
