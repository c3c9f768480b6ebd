/*
 * Carries one threat's details (paths, scan info, size, hash) as a mutable record, so two
 * instances compare equal only when every property matches.
 */
using System;
using TelleRen.Persistence.Contracts.Scanning;

namespace TelleRen.Persistence.Contracts.Quarantine;

public record ThreatDetailsModel
{
    public int ThreatId { get; set; }
    public string? Name { get; set; }
    public string? Path { get; set; }
    /// <summary>
    /// Non-nullable yet starts as null; the null-forgiving initializer only silences the compiler,
    /// so it holds no value until assigned.
    /// </summary>
    public string Type { get; set; } = null!;
    public bool IsMarkedForDeletion { get; set; }
    public DateTime FoundDate { get; set; }
    public string? QuarantinePath { get; set; }
    public ScanType ScanType { get; set; }
    public bool IsScanScheduled { get; set; }
    public long SizeInBytes { get; set; }
    public bool WasReviewed { get; set; }
    public string? QuarantineItemId { get; set; }
    public string? Sha256 { get; set; }
}
