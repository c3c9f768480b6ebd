/*
 * Event payload pairing a scanned file's name with an int number.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Events;

public class FileScanned
{
    public string FileName { get; set; }

    public int Number { get; set; }
}
