/*
 * Immutable history detail carrying the required URL of a blocked download.
 */
namespace TelleRen.ProtectionHistory.Models
{
    public record DownloadBlockedDetails : ProtectionHistoryItemDetailsModel
    {
        public required string Url { get; init; }
    }
}
