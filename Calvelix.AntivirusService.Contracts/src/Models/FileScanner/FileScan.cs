/*
 * Immutable pair of a scanned file's path and its Number, the same values FileScanned carries.
 */
namespace Calvelix.AntivirusService.Contracts.Models.FileScanner
{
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
}
