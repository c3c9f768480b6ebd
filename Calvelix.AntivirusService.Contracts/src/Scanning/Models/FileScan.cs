/*
 * Pairs a file path with a number; both are get-only and set by the constructor.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

public class FileScan
{
    public FileScan(string filePath, int number)
    {
        FilePath = filePath;
        Number = number;
    }

    public string FilePath { get; }
    
    public int Number { get; }
}
