/*
 * Resolves which paths to scan, either by scan type or directly for full and quick scans.
 */
using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.AntivirusService.Scanning.Providers
{
    public interface IScanPathsProvider
    {
        Task<string[]> GetScanPaths(ScanType scanType);

        Task<string[]> GetFullScanPaths();

        Task<string[]> GetQuickScanPaths();
    }
}
