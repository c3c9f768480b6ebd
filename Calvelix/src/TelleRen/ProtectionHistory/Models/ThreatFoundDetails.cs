/*
 * Details record holding only a threat id, which an object initializer must set.
 */
namespace TelleRen.ProtectionHistory.Models;

public record ThreatFoundDetails : ProtectionHistoryItemDetailsModel
{
    public required int ThreatId { get; init; }
}
