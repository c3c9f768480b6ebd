/*
 * Server calls to start full, quick or custom scans, stop a scan, check whether scanning is
 * running or allowed, read the latest scan details, and set quick scan paths.
 */
using Calvelix.AntivirusService.Contracts.Models.FileScanner;
using Calvelix.AntivirusService.Contracts.Models.Query;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IScanHubServer
    {
        Task<bool> IsScanning();
        Task StartFullScan();
        Task StartQuickScan();
        Task StartCustomScan(CustomScanRequest request);
        Task StopScan();
        Task<bool> CanScan();
        Task<ScanDetails> GetLatestScanDetails();
        /// <summary>
        /// scanId selects the stored scan whose statistics are returned.
        /// </summary>
        Task<ScanStatistics> GetScanStatistics(int scanId);
        Task SetQuickScanPaths(IEnumerable<string> paths);
        Task AddEmptyScan();
    }
}
