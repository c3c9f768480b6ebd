namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

public record ThreatFoundProtectionHistoryDetails : ProtectionHistoryItemDetails
{
    public int ThreatId { get; init; }

    public string FileName { get; init; }

    public string ThreatPath { get; init; }

    /// <summary>
    /// Free text rather than an enum, so any value is stored.
    /// </summary>
    public string ThreatType { get; init; }
}
