using Calvelix.AntivirusLibrary.AntivirusContracts.Models;
using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces
{
    public interface IScannerFoundVirusFilter
    {
        /// <summary>
        /// Filters out all the files that are found from the queue by the scanner.
        /// </summary>
        /// <param name="result">Actual scanned path and the results of it</param>
        /// <returns><c>true</c> if threat should NOT be passed for the user to see, <c>false</c> otherwise</returns>
        bool ShouldBeIgnored(ScanningResult result);
    }
    
    /// <summary>
    /// Has one overload for a path and one for FileData so callers holding either can ask; true
    /// means skip.
    /// </summary>
    public interface IScannerFileSizeFilter
    {
        bool ShouldIgnore(string path);

        bool ShouldIgnore(FileData fileData);
    }
}
