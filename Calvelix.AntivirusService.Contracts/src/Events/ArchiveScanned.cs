/*
 * Event holding only the number of threats found in a scanned archive.
 */
namespace Calvelix.AntivirusService.Contracts.Events
{
    public class ArchiveScanned
    {
        public int TotalThreatsFound { get; set; }
    }
}
