/*
 * History entry for a found threat: its id, file name, path and threat type as a string, all of
 * which must be set when the record is created.
 */
namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

public record ThreatFoundHistoryItem : ProtectionHistoryItem
{
    public required int ThreatId { get; init; } = default!;
    public required string FileName { get; init; } = default!;
    public required string ThreatPath { get; init; } = default!;
    public required string ThreatType { get; init; } = default!;
}
