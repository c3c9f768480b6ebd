/*
 * Supplies excluded paths, kept separately for on-access scanning and for scans.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.ScanExclusions
{
    public interface IScanExclusionsProvider
    {
        Task<string[]> GetExcludedPathsForOnAccess();
        Task<string[]> GetExcludedPathsForScan();
    }
}
