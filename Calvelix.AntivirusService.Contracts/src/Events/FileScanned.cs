/*
 * Event carrying the name of a scanned file and its Number.
 */
namespace Calvelix.AntivirusService.Contracts.Events
{
    public class FileScanned
    {
        public string FileName { get; set; }
        public int Number { get; set; }
    }
}
