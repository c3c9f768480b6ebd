/*
 * Holds one detected threat as a mutable entity: where and when it was found, its size and hash,
 * quarantine location, review state and chosen resolution.
 */
namespace TelleRen.Persistence.Contracts.Quarantine;

public class Threat
{
    public int Id { get; set; }

    /// <summary>
    /// Nullable, so a threat can be stored without a linked scan.
    /// </summary>
    public int? ScanId { get; set; }

    public DateTime FoundDate { get; set; }

    public string Name { get; set; }

    public string Path { get; set; }

    public string Type { get; set; }

    public ThreatStatus Status { get; set; }

    public bool IsMarkedForDeletion { get; set; }

    public string QuarantinePath { get; set; }

    public string QuarantineItemId { get; set; }

    public long SizeInBytes { get; set; }

    public bool WasReviewed { get; set; }

    public string Sha256 { get; set; }

    public ThreatResolveAction ResolveAction { get; set; }
}
