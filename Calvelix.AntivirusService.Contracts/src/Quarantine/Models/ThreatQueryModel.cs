/*
 * A flat, mutable set of fields describing one quarantined item: string identifiers, flags, a
 * found date, a byte size and a ScanType aliased from the scanning contracts.
 */
using System;
using ScanType = Calvelix.AntivirusService.Contracts.Scanning.Models.ScanType;

namespace Calvelix.AntivirusService.Contracts.Quarantine.Models;

public class ThreatQueryModel
{
    public int ThreatId { get; set; }

    /// <summary>
    /// The null! initialisers only silence nullable warnings, so each string stays null until
    /// assigned.
    /// </summary>
    public string Name { get; set; } = null!;

    public string Path { get; set; } = null!;

    public string Type { get; set; } = null!;

    public bool IsMarkedForDeletion { get; set; }

    public DateTime FoundDate { get; set; }

    public string QuarantinePath { get; set; } = null!;

    public ScanType ScanType { get; set; }

    public bool IsScanScheduled { get; set; }

    /// <summary>
    /// A long is used so that sizes above int's range of about 2 GB still fit.
    /// </summary>
    public long SizeInBytes { get; set; }

    public bool WasReviewed { get; set; }

    public string QuarantineItemId { get; set; } = null!;

    public string Sha256 { get; set; } = null!;
}
