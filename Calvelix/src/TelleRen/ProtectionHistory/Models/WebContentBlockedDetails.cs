/*
 * Immutable history detail for blocked web content, pairing the required URL with its
 * WebContentCategory.
 */
using Calvelix.AntivirusService.Contracts.NetProtection.Models;

namespace TelleRen.ProtectionHistory.Models
{
    public record WebContentBlockedDetails : ProtectionHistoryItemDetailsModel
    {
        public required string Url { get; init; }
        public required WebContentCategory CategoryType { get; init; }
    }
}
