/*
 * Excluded item given by a file name and a file path.
 */
namespace Calvelix.AntivirusService.Contracts.Models.Persistence
{
    public class Exclusion
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }
}
