/*
 * Details record that pairs a scan with a threat count, and both values must be set at creation.
 */
#nullable enable
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace TelleRen.ProtectionHistory.Models;

using Scan = Calvelix.AntivirusService.Contracts.Scanning.Models.Scan;

public record ScanResultDetails : ProtectionHistoryItemDetailsModel
{
    /// <summary>
    /// Resolves through the alias above to the contracts Scan model.
    /// </summary>
    public required Scan Scan { get; init; }

    public required long ThreatCount { get; init; }
}
